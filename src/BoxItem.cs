using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 箱（持ち物）の1マス. Holds one kind of furniture, item or feather toy; tapping it takes a copy
/// out to place in the room (or sells it in the box's sale mode). A box with none of the three is
/// the "take off the floor interior" button of the interior tab.
/// </summary>
public class BoxItem : MonoBehaviour
{
	public BoxWindow boxWindow;

	public Mst_Building mstBuilding;
	public Mst_Item mstItem;
	public Mst_Feather_Toy mstFeatherToy;

	[SerializeField] private UISprite itemSprite;
	[SerializeField] private UILabel itemNumLabel;
	[SerializeField] private CreateFurniture createFurniture;
	[SerializeField] private ExtensionManager extensionManager;

	// 持っている数 (furniture: copies in the box)
	private int itemNum;
	// 取り出した家具
	private FurnitureManager currentFurniture;

	/// <summary>
	/// 初期化. userItemList is the user's rows of the tab (the copies with use_flag Get are counted);
	/// items and toys pass their count in num, the interior removal button its kind.
	/// </summary>
	public void Init(List<Tbl_User_Item> userItemList, int num)
	{
		itemNum = num;
		string spriteName = string.Empty;

		if (mstBuilding != null)
		{
			itemNum = 0;
			if (userItemList != null)
			{
				for (int i = 0, max = userItemList.Count; i < max; i++)
				{
					if (userItemList[i] != null && userItemList[i].item_id == mstBuilding.id && userItemList[i].use_flag == (int)ORMAccess.UseFlagType.Get)
					{
						itemNum++;
					}
				}
			}
			spriteName = FurnitureManager.GetBuildingSpriteName(mstBuilding, false);
			if (itemSprite != null && MainManager.instance != null)
			{
				itemSprite.atlas = MainManager.instance.atlasList.GetBuildingAtlas(mstBuilding);
			}
		}
		else if (mstItem != null)
		{
			spriteName = "item_" + mstItem.id;
			if (itemSprite != null && MainManager.instance != null)
			{
				itemSprite.atlas = MainManager.instance.atlasList.GetItemAtlas(mstItem);
			}
		}
		else if (mstFeatherToy != null)
		{
			spriteName = FeatherToyManager.GetImageNameNGUI(mstFeatherToy.id);
		}
		else
		{
			// 内装を外すボタン
			spriteName = "shop_icon_remove_" + num;
		}

		if (itemSprite != null)
		{
			itemSprite.spriteName = spriteName;
		}
		if (itemNumLabel != null)
		{
			itemNumLabel.text = (userItemList != null || mstItem != null || mstFeatherToy != null) ? "x" + itemNum : string.Empty;
		}
	}

	public void Clear()
	{
		mstBuilding = null;
		mstItem = null;
		mstFeatherToy = null;
		itemNum = 0;
		currentFurniture = null;
		if (itemNumLabel != null)
		{
			itemNumLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// タップ
	/// </summary>
	public void OnClick()
	{
		if (boxWindow != null && !boxWindow.IsPlacement)
		{
			// 売却モード
			if (mstBuilding != null)
			{
				boxWindow.OpenSaleVolume(mstBuilding, itemNum);
			}
			return;
		}

		if (mstBuilding != null)
		{
			TakeOutBuilding();
		}
		else if (mstFeatherToy != null)
		{
			if (itemNum <= 0 || FeatherToyManager.Instance == null)
			{
				return;
			}
			FeatherToyManager.Instance.SetFeatherToy(mstFeatherToy);
			CloseBox();
		}
		else if (mstItem == null)
		{
			// 床の内装を外す: the next floor tapped gives its interior back to the box
			ExtensionManager.IsRemoveFloorInterior = true;
			CloseBox();
		}
	}

	// 家具を1つ取り出して置く
	private void TakeOutBuilding()
	{
		if (itemNum <= 0 || SaveData.instance == null)
		{
			return;
		}

		ORMAccessMst.BuildingCategory buildingCategory = (ORMAccessMst.BuildingCategory)mstBuilding.category;
		ORMAccess.CategoryType categoryType = (ORMAccess.CategoryType)(mstBuilding.category + 2);
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(categoryType, ORMAccess.UseFlagType.Get, mstBuilding.id);
		if (list == null || list.Count == 0)
		{
			return;
		}
		int identityNo = list[0].state03;

		if (buildingCategory == ORMAccessMst.BuildingCategory.interior)
		{
			if (extensionManager != null)
			{
				extensionManager.SetInterior(mstBuilding, identityNo, this);
				CloseBox();
			}
			return;
		}

		if (CreateFurniture.CheckLimit(buildingCategory, mstBuilding.type))
		{
			// 部屋がいっぱい
			if (boxWindow != null && boxWindow.limitWindow != null)
			{
				boxWindow.limitWindow.openFlag = true;
			}
			return;
		}

		if (createFurniture == null)
		{
			return;
		}
		currentFurniture = createFurniture.Create(buildingCategory, mstBuilding.id, identityNo, null, this);
		if (currentFurniture != null)
		{
			CloseBox();
		}
	}

	private void CloseBox()
	{
		if (boxWindow != null)
		{
			boxWindow.Close();
		}
	}

	/// <summary>
	/// 置けた (the row is already Cage1): the piece starts working and is counted in the room.
	/// </summary>
	public void SetSuccess()
	{
		if (currentFurniture != null)
		{
			currentFurniture.SetUseItem(true);
			CreateFurniture.AddFurnitureNum(currentFurniture.buildingCategory, 1, currentFurniture);
		}
		if (SaveData.instance != null)
		{
			SaveData.instance.Save();
		}
	}

	/// <summary>
	/// 置き終わった: back to the box to place the next one.
	/// </summary>
	public void FinishWork(Vector3 pos)
	{
		currentFurniture = null;
		if (boxWindow != null)
		{
			boxWindow.Create();
		}
	}

	/// <summary>
	/// やめた: the copy stays in the box.
	/// </summary>
	public void SetCancel()
	{
		currentFurniture = null;
		if (boxWindow != null)
		{
			boxWindow.Create();
		}
	}
}
