/*
 * Holds a lock's settings: whether it opens by key or by score, its field shape, grid coordinates,
 * a starting block and lists of blocks and sprites; it has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ロック
/// </summary>
public class LockDoor : MonoBehaviour
{
    public LockType lockType;
    public FieldType fieldType;
    public UISprite lockFieldSpriteBase;
    public int x;
    public int y;
    public Block startBlock;

    /// <summary>
    /// In each mask a 1 marks a cell inside the lock's field and a 0 a cell outside it.
    /// </summary>
    private static readonly int[,] square2Field = new int[2, 2] 
    {
        {1, 1},
        {1, 1},
    };

    private static readonly int[,] square3Field = new int[3, 3] 
    {
        {1, 1, 1},
        {1, 1, 1},
        {1, 1, 1},
    };

    private static readonly int[,] cross3Field = new int[3, 3] 
    {
        {0, 1, 0},
        {1, 1, 1},
        {0, 1, 0},
    };

    private static readonly int[,] cross4Field = new int[5, 5] 
    {
        {1, 0, 1, 0, 1},
        {0, 1, 1, 1, 0},
        {1, 1, 1, 1, 1},
        {0, 1, 1, 1, 0},
        {1, 0, 1, 0, 1},
    };

    /// <summary>
    /// Patterns appear in the same order as the FieldType members, so a FieldType cast to int
    /// indexes its mask.
    /// </summary>
    public static readonly List<int[,]> fieldList = new List<int[,]>()
    {
        square2Field,
        square3Field,
        cross3Field,
        cross4Field,
    };

    public List<UISprite> lockFieldSpriteList = new List<UISprite>();

    public List<Block> effectBlockList = new List<Block>();
    public List<Block> doorBlockList = new List<Block>();

	public int needScore;

    public enum LockType
    {
        Key, // カギ
        Score, // 得点
    }

    public enum FieldType
    {
        Square2, // 2x2
        Square3, // 3x3
        Cross3, // +3x3
        Cross4, // +4x4
    }
}
