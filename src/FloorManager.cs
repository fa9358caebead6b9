using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 部屋の床1枚. Draws the floor and fence interiors set on it, shows the selection arrow, and
/// passes a tap to ExtensionManager while an interior is being chosen or taken off.
/// </summary>
public class FloorManager : MonoBehaviour
{
	// 床ID (1 is the first floor, extensions count up)
	public int floorId;

	[SerializeField] private SpriteRenderer floorSpriteRenderer;
	[SerializeField] private SpriteRenderer[] fenceSpriteRenderers;
	[SerializeField] private GameObject arrowObject;

	private const string interiorPath = "Sprite/Interior/building_";
	private const int TypeFloor = 2;	// 床
	private const int TypeFence = 3;	// 柵

	public bool isRelease { get; private set; }

	/// <summary>
	/// 解放されている床だけ表示する (the first floor always is).
	/// </summary>
	public void Initialize(List<int> releaseId)
	{
		isRelease = floorId <= 1 || releaseId.Contains(floorId);
		gameObject.SetActive(isRelease);
		SetArrow(false);
		if (isRelease)
		{
			ResetSprite();
		}
	}

	public void SetArrow(bool active)
	{
		if (arrowObject != null)
		{
			arrowObject.SetActive(active && isRelease);
		}
	}

	/// <summary>
	/// 保存されている内装で描き直す (a friend's when visiting).
	/// </summary>
	public void ResetSprite()
	{
		List<Tbl_User_Item> itemList = GetInteriorList(floorId);
		int floor = -1;
		int fence = -1;
		for (int i = 0, max = itemList.Count; i < max; i++)
		{
			Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(ORMAccessMst.BuildingCategory.interior, itemList[i].item_id);
			if (mstBuilding == null)
			{
				continue;
			}
			// The first floor and the first fence found are the ones shown.
			if (mstBuilding.type == TypeFloor && floor < 0)
			{
				floor = mstBuilding.id;
			}
			else if (mstBuilding.type == TypeFence && fence < 0)
			{
				fence = mstBuilding.id;
			}
		}
		SetFloorSprite(floor);
		SetFenceSprite(fence);
	}

	/// <summary>
	/// この床に置いてある内装 (use_flag 0).
	/// </summary>
	public static List<Tbl_User_Item> GetInteriorList(int floorId)
	{
		List<Tbl_User_Item> itemList = null;
		if (PostManager.VisitMode && PostManager.FriendCityData != null)
		{
			itemList = PostManager.FriendCityData.GetUserItemList(ORMAccess.CategoryType.Interior);
			// Backwards so RemoveAt does not skip entries.
			for (int i = itemList.Count - 1; i >= 0; i--)
			{
				if (itemList[i].state01 != floorId || itemList[i].use_flag != 0)
				{
					itemList.RemoveAt(i);
				}
			}
		}
		else if (SaveData.instance != null)
		{
			itemList = SaveData.instance.oRMAccess.GetInteriorDataList(floorId);
		}
		return itemList != null ? itemList : new List<Tbl_User_Item>();
	}

	/// <summary>
	/// 床の絵 (-1 leaves the plain floor).
	/// </summary>
	public void SetFloorSprite(int buildingId)
	{
		if (floorSpriteRenderer != null)
		{
			floorSpriteRenderer.sprite = buildingId > 0 ? Resources.Load<Sprite>(interiorPath + buildingId) : null;
		}
	}

	public void SetFenceSprite(int buildingId)
	{
		if (fenceSpriteRenderers == null)
		{
			return;
		}
		Sprite sprite = buildingId > 0 ? Resources.Load<Sprite>(interiorPath + buildingId) : null;
		for (int i = 0, max = fenceSpriteRenderers.Length; i < max; i++)
		{
			if (fenceSpriteRenderers[i] != null)
			{
				fenceSpriteRenderers[i].sprite = sprite;
			}
		}
	}

	/// <summary>
	/// タップ
	/// </summary>
	public void Click()
	{
		if (PostManager.VisitMode || ExtensionManager.Instance == null)
		{
			return;
		}
		if (ExtensionManager.SelectInterior)
		{
			ExtensionManager.Instance.SelectFloor(this);
		}
		else if (ExtensionManager.IsRemoveFloorInterior)
		{
			ExtensionManager.Instance.RemoveFloorInterior(this);
		}
	}
}
