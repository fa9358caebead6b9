/*
 * Holds one puzzle cell's state and draws it. BlockManager sets its type, colour, life and cell;
 * SetType refreshes the sprites, and a tap goes back to the manager's TouchBlock.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パズルのブロック
/// </summary>
public class Block : MonoBehaviour
{
	public UISprite sprite;
	// 鍵、リボン、ラインの矢印、時限爆弾のカウントを重ねる
	public UISprite frontSprite;
	public ParticleSystem particle;

	[HideInInspector] public BlockManager blockManager;
	[HideInInspector] public BlockType type;
	// 変化先の種類. TypeChangeEffectが変化後の絵を出す
	[HideInInspector] public BlockType changeType;
	// 0から始まる色番号
	[HideInInspector] public int blockColor;
	// エネミーの体力、時限爆弾の残りカウント
	[HideInInspector] public int life;
	// 盤面のマス (x = 列, y = 行)
	[HideInInspector] public int x;
	[HideInInspector] public int y;

	void OnClick()
	{
		blockManager.TouchBlock(this);
	}

	public void SetType(BlockType type, int blockColor, int life)
	{
		this.type = type;
		// changeType is reset to the current type; a type change sets it to the target type before
		// calling SetType.
		this.changeType = type;
		this.blockColor = blockColor;
		this.life = life;
		UpdateSprite();
	}

	public void UpdateSprite()
	{
		BlockManager.BlockAttribute attribute = blockManager.blockAttributeList[type];
		// One sprite for the type, or one per colour as TypeChangeEffect reads them.
		List<string> spriteNames = attribute.spriteNames;
		// With more than three names the colour picks the sprite; a single-sprite type always uses
		// index 0.
		sprite.spriteName = spriteNames[spriteNames.Count > 3 ? blockColor : 0];

		// A time bomb shows its remaining count as its overlay; an empty overlay name hides the
		// front sprite.
		string front = type == BlockType.TimeBomb ? "num_" + life : attribute.frontSpriteName;
		frontSprite.gameObject.SetActive(!string.IsNullOrEmpty(front));
		frontSprite.spriteName = front;
		frontSprite.transform.localEulerAngles = type == BlockType.LineY ? Vector3.forward * 90f : Vector3.zero;
	}
}
