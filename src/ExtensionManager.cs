using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 部屋の拡張と内装. Shows the floors the player has extended to, draws the wallpaper, and runs
/// the interior choice: an interior bought in the shop or taken from the box is tried on a wall,
/// a floor or a painting slot, then kept (FinishInterior) or given up (CancelInterior).
/// </summary>
public class ExtensionManager : MonoBehaviour
{
	public static ExtensionManager Instance { get; private set; }

	// 内装を選んでいる
	public static bool SelectInterior = false;
	// 床の内装を外している
	public static bool IsRemoveFloorInterior = false;
	// 内装の置き場所が決まった
	public static bool IsInteriorSelected { get; private set; }

	public FloorManager[] floorManagers;
	[SerializeField] private WallPaintingManager[] wallPaintingManagers;
	[SerializeField] private SpriteRenderer[] wallSpriteRenderers;

	private const string interiorPath = "Sprite/Interior/building_";

	// Mst_Building.type of an interior
	private const int TypeWall = 1;		// 壁紙
	private const int TypeFloor = 2;	// 床
	private const int TypeFence = 3;	// 柵
	private const int TypePainting = (int)BoxWindow.WType.MagicMirror;	// 絵

	// 床の大きさ (the same diamond FurnitureManager tests floors with)
	private static readonly Vector3 FloorHalfWidth = new Vector3(474f, 0f, 0f);
	private static readonly Vector3 FloorHalfHeight = new Vector3(0f, 240f, 0f);

	// 選んでいる内装
	private Mst_Building currentInterior;
	private int currentIdentityNo;
	private ShopItem currentShopItem;
	private BoxItem currentBoxItem;
	private FloorManager selectFloor;
	private WallPaintingManager selectPainting;

	/// <summary>
	/// 作成 (CageManager, before the furniture).
	/// </summary>
	public void CreateInstance()
	{
		Instance = this;
		SelectInterior = false;
		IsRemoveFloorInterior = false;
		IsInteriorSelected = false;
		Set();
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// 床・壁を描き直す (also when an extension has been built).
	/// </summary>
	public void Set()
	{
		List<int> releaseList = SaveData.instance.GetExtensionFloorList(PostManager.VisitMode);
		if (releaseList.IndexOf(1) < 0)
		{
			// 1階はいつもある
			releaseList.Add(1);
		}

		if (floorManagers != null)
		{
			for (int i = 0, max = floorManagers.Length; i < max; i++)
			{
				if (floorManagers[i] != null)
				{
					floorManagers[i].Initialize(releaseList);
				}
			}
		}
		if (wallPaintingManagers != null)
		{
			for (int i = 0, max = wallPaintingManagers.Length; i < max; i++)
			{
				if (wallPaintingManagers[i] != null)
				{
					wallPaintingManagers[i].Initialize(releaseList);
				}
			}
		}
		ResetWallSprite();
	}

	private void ResetWallSprite()
	{
		List<Tbl_User_Item> itemList = FloorManager.GetInteriorList(0);
		int wallId = -1;
		for (int i = 0, max = itemList.Count; i < max; i++)
		{
			Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(ORMAccessMst.BuildingCategory.interior, itemList[i].item_id);
			if (mstBuilding != null && mstBuilding.type == TypeWall)
			{
				wallId = mstBuilding.id;
				break;
			}
		}
		SetWallSprite(wallId);
	}

	private void SetWallSprite(int buildingId)
	{
		if (wallSpriteRenderers == null)
		{
			return;
		}
		Sprite sprite = buildingId > 0 ? Resources.Load<Sprite>(interiorPath + buildingId) : null;
		for (int i = 0, max = wallSpriteRenderers.Length; i < max; i++)
		{
			if (wallSpriteRenderers[i] != null && sprite != null)
			{
				wallSpriteRenderers[i].sprite = sprite;
			}
		}
	}

	/// <summary>
	/// 床の矢印 (the album's floor choice and the vote mode use them too).
	/// </summary>
	public void SetFloorArrow(bool active)
	{
		if (floorManagers == null)
		{
			return;
		}
		for (int i = 0, max = floorManagers.Length; i < max; i++)
		{
			if (floorManagers[i] != null)
			{
				floorManagers[i].SetArrow(active);
			}
		}
	}

	private void SetPaintingArrow(bool active)
	{
		if (wallPaintingManagers == null)
		{
			return;
		}
		for (int i = 0, max = wallPaintingManagers.Length; i < max; i++)
		{
			if (wallPaintingManagers[i] != null && wallPaintingManagers[i].isRelease)
			{
				wallPaintingManagers[i].SetArrowObject(active);
			}
		}
	}

	#region 内装

	/// <summary>
	/// ショップで買う内装を試す. The price is taken when it is kept (ShopItem.BuySuccess).
	/// </summary>
	public void SetInterior(Mst_Building building, int identityNo, ShopItem shopItem)
	{
		StartInterior(building, identityNo);
		currentShopItem = shopItem;
	}

	/// <summary>
	/// 箱から出した内装を試す.
	/// </summary>
	public void SetInterior(Mst_Building building, int identityNo, BoxItem boxItem)
	{
		StartInterior(building, identityNo);
		currentBoxItem = boxItem;
	}

	private void StartInterior(Mst_Building building, int identityNo)
	{
		currentInterior = building;
		currentIdentityNo = identityNo;
		currentShopItem = null;
		currentBoxItem = null;
		selectFloor = null;
		selectPainting = null;
		IsRemoveFloorInterior = false;
		SelectInterior = building != null;
		IsInteriorSelected = false;
		if (building == null)
		{
			return;
		}

		switch (building.type)
		{
			case TypeWall:
				// 壁紙は部屋全体: it is tried on at once
				SetWallSprite(building.id);
				IsInteriorSelected = true;
				break;
			case TypePainting:
				SetPaintingArrow(true);
				break;
			default:
				SetFloorArrow(true);
				break;
		}
	}

	/// <summary>
	/// 床を選んだ (FloorManager.Click).
	/// </summary>
	public void SelectFloor(FloorManager floorManager)
	{
		if (!SelectInterior || currentInterior == null || floorManager == null
			|| currentInterior.type == TypeWall || currentInterior.type == TypePainting)
		{
			return;
		}
		if (selectFloor != null && selectFloor != floorManager)
		{
			selectFloor.ResetSprite();
		}
		selectFloor = floorManager;
		if (currentInterior.type == TypeFence)
		{
			floorManager.SetFenceSprite(currentInterior.id);
		}
		else
		{
			floorManager.SetFloorSprite(currentInterior.id);
		}
		IsInteriorSelected = true;
	}

	/// <summary>
	/// 絵を掛ける場所を選んだ (WallPaintingManager.Click).
	/// </summary>
	public void SelectWallPainting(WallPaintingManager wallPaintingManager)
	{
		if (!SelectInterior || currentInterior == null || wallPaintingManager == null || currentInterior.type != TypePainting)
		{
			return;
		}
		if (selectPainting != null && selectPainting != wallPaintingManager)
		{
			selectPainting.ResetSprite();
		}
		selectPainting = wallPaintingManager;
		wallPaintingManager.SetPaintingSprite(currentInterior);
		IsInteriorSelected = true;
	}

	/// <summary>
	/// 決定: the interior that was there goes back into the box and the new one is kept.
	/// </summary>
	public void FinishInterior()
	{
		if (!SelectInterior || !IsInteriorSelected || currentInterior == null)
		{
			return;
		}

		int floorId = 0;
		int floorIndex = 0;
		if (currentInterior.type == TypePainting)
		{
			floorId = selectPainting.floorId;
			floorIndex = selectPainting.floorIndex;
		}
		else if (currentInterior.type != TypeWall)
		{
			floorId = selectFloor.floorId;
		}

		// 前の内装は箱へ
		List<Tbl_User_Item> itemList = SaveData.instance.oRMAccess.GetInteriorDataList(floorId);
		for (int i = 0, max = itemList.Count; i < max; i++)
		{
			Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(ORMAccessMst.BuildingCategory.interior, itemList[i].item_id);
			if (mstBuilding != null && mstBuilding.type == currentInterior.type && itemList[i].state02 == floorIndex)
			{
				SaveData.instance.oRMAccess.UpdateInteriorData(itemList[i].item_id, itemList[i].state03, 0, ORMAccess.UseFlagType.Get);
			}
		}

		Mst_Building building = currentInterior;
		int identityNo = currentIdentityNo;
		ShopItem shopItem = currentShopItem;
		BoxItem boxItem = currentBoxItem;
		EndInterior();

		// A shop interior is paid for and its row written here, then put in its place.
		if (shopItem != null)
		{
			shopItem.BuySuccess();
		}
		SaveData.instance.oRMAccess.UpdateInteriorData(building.id, identityNo, floorId, ORMAccess.UseFlagType.Cage1, floorIndex);
		if (boxItem != null)
		{
			boxItem.SetSuccess();
			boxItem.FinishWork(Vector3.zero);
		}

		if (MainManager.instance != null)
		{
			MainManager.instance.updateUserOuchiInfo = true;
		}
		Set();
	}

	/// <summary>
	/// やめる: everything tried on is put back.
	/// </summary>
	public void CancelInterior()
	{
		ShopItem shopItem = currentShopItem;
		BoxItem boxItem = currentBoxItem;
		EndInterior();
		Set();

		if (shopItem != null)
		{
			shopItem.BuyCancel();
		}
		if (boxItem != null)
		{
			boxItem.SetCancel();
		}
	}

	private void EndInterior()
	{
		SelectInterior = false;
		IsInteriorSelected = false;
		SetFloorArrow(false);
		SetPaintingArrow(false);
		currentInterior = null;
		currentShopItem = null;
		currentBoxItem = null;
		selectFloor = null;
		selectPainting = null;
	}

	/// <summary>
	/// 床の内装を外す: the floor and fence of the tapped floor go back into the box.
	/// </summary>
	public void RemoveFloorInterior(FloorManager floorManager)
	{
		IsRemoveFloorInterior = false;
		if (floorManager == null)
		{
			return;
		}
		List<Tbl_User_Item> itemList = SaveData.instance.oRMAccess.GetInteriorDataList(floorManager.floorId);
		for (int i = 0, max = itemList.Count; i < max; i++)
		{
			Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(ORMAccessMst.BuildingCategory.interior, itemList[i].item_id);
			if (mstBuilding != null && (mstBuilding.type == TypeFloor || mstBuilding.type == TypeFence))
			{
				SaveData.instance.oRMAccess.UpdateInteriorData(itemList[i].item_id, itemList[i].state03, 0, ORMAccess.UseFlagType.Get);
			}
		}
		floorManager.ResetSprite();
		if (MainManager.instance != null)
		{
			MainManager.instance.updateUserOuchiInfo = true;
		}
	}

	#endregion

	/// <summary>
	/// 床の上か (any floor that is shown).
	/// </summary>
	public bool IsCheckInsideFloor(Vector3 pos)
	{
		if (floorManagers == null)
		{
			return false;
		}
		for (int i = 0, max = floorManagers.Length; i < max; i++)
		{
			if (floorManagers[i] == null || !floorManagers[i].isRelease)
			{
				continue;
			}
			Vector3 floorPos = floorManagers[i].transform.localPosition;
			if (HittestPointPolygon(floorPos - FloorHalfWidth, floorPos + FloorHalfHeight, floorPos + FloorHalfWidth, floorPos - FloorHalfHeight, pos))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 点が四角形 a-b-c-d (convex, either winding) の中にあるか; x and y only, and a point on an
	/// edge counts as inside.
	/// </summary>
	public static bool HittestPointPolygon(Vector3 a, Vector3 b, Vector3 c, Vector3 d, Vector3 point)
	{
		Vector3[] corners = { a, b, c, d };
		int side = 0;
		for (int i = 0; i < corners.Length; i++)
		{
			Vector3 start = corners[i];
			Vector3 end = corners[(i + 1) % corners.Length];
			float cross = (end.x - start.x) * (point.y - start.y) - (end.y - start.y) * (point.x - start.x);
			if (cross == 0f)
			{
				continue;
			}
			int sign = cross > 0f ? 1 : -1;
			if (side == 0)
			{
				side = sign;
			}
			else if (side != sign)
			{
				return false;
			}
		}
		return true;
	}
}
