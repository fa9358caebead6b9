using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装飾品: the decoration spots of the room, in the order CageManager numbers them from 1.
/// </summary>
public class DecorationManager : MonoBehaviour
{
    public List<FurnitureManager> decorationList = new List<FurnitureManager>();

    /// <summary>
    /// With no list set in the scene, the decorations under this object are used in their order.
    /// </summary>
    private void Awake()
    {
        if (decorationList.Count == 0)
        {
            decorationList.AddRange(GetComponentsInChildren<FurnitureManager>(true));
        }
    }
}
