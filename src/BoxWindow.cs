/*
 * Drives the box window that lists what the player owns, in placement mode or sale mode, split
 * into top category tabs (Type) and sub-tabs built from TypeTabItem. Create reads baseType,
 * selectTab and isPlacement, builds the sub-tab row, then fills one of two pooled BoxItem lists:
 * CreateBuildingNode for buildings, or CreateItemNode for food and medicine. Both grow their pool
 * through GetBoxItemCopy and hide surplus entries. SetTab and SetMode change that state and
 * rebuild, so every change of category, sub-tab or mode goes through Create. In sale mode,
 * OpenSaleVolume, UpdateSaleSlider, OpenSaleConfirmation and SaleBuilding run in that order; they
 * share saleBuilding, saleNum and saleNumMax, and SaleBuilding ends with another rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxWindow : MonoBehaviour
{
	/// <summary>
	/// Top-level box categories. Create switches on the value, and the int values double as indexes
	/// into tabBackSpriteList when marking the active tab.
	/// </summary>
	public enum Type
	{
		Building = 0,
		Decoration = 1,
		Goods = 2,
		Interior = 3,
		Item = 4,
		Max = 5,
	}

	// Interior types (Mst_Building.type) that the tabs name.
	public enum WType
	{
		MagicMirror = 4,	// 絵
	}

	/// <summary>
	/// Current top-level category. It is changed only through the SetTab overloads, which rebuild
	/// the list afterwards.
	/// </summary>
	[SerializeField] private Type baseType;
	[SerializeField] private MessageWindow messageWindow;
	/// <summary>
	/// Pool of entries for food and medicine items. It is grown by GetBoxItemCopy and reused across
	/// rebuilds; nothing here destroys its entries.
	/// </summary>
	[SerializeField] private List<BoxItem> materialItemList = new List<BoxItem>();
	/// <summary>
	/// Template cloned for new material entries. Its position is the grid origin, and it is left
	/// inactive after each build.
	/// </summary>
	[SerializeField] private BoxItem materialItem;
	/// <summary>
	/// Pool for building entries, used the same way as materialItemList. Each build hides whichever
	/// of the two pools it does not fill.
	/// </summary>
	[SerializeField] private List<BoxItem> buildingItemList = new List<BoxItem>();
	[SerializeField] private BoxItem buildingItem;
	/// <summary>
	/// True only for the Item category. It selects which pool, template and grid spacing are used.
	/// </summary>
	private bool material;
	private Vector4 itemBoxViewBaseClipRegion;
	private Vector3 pos;
	/// <summary>
	/// Column and row spacing of the grid in GetBoxItemCopy. Both pairs are equal, so both pools
	/// lay out the same.
	/// </summary>
	private const float distanceX = 105f;
	private const float distanceY = 105f;
	private const float materialDistanceX = 105f;
	private const float materialDistanceY = 105f;

	/// <summary>
	/// Suffix of the active top tab's sprite name. Create strips it from every tab and re-adds it
	/// to one.
	/// </summary>
	private const string TabOnName = "_on";

	/// <summary>
	/// Sub-tab value the list is filtered by. It is compared with building types, item tab values
	/// or the All value, and matched against each tab's value to mark the selected one.
	/// </summary>
	public int selectTab = -1;
	[SerializeField] private GameObject typeObject;
	[SerializeField] private TypeTabItem typeTabItemBase;
	[SerializeField] private UIPanel typeTabDraggablePanel;
	[SerializeField] private UIGrid typeTabGrid;
	[SerializeField] private List<UISprite> tabBackSpriteList = new List<UISprite>();
	[SerializeField] private GameObject placementCover;
	[SerializeField] private GameObject saleCover;
	[SerializeField] private GameObject noItemObject;
	[SerializeField] private UIPanel itemBoxViewPanel;
	[SerializeField] private UIScrollView itemBoxScrollView;
	/// <summary>
	/// Set after the first InitScrollView call, which records the defaults in the two fields below;
	/// later calls restore them.
	/// </summary>
	private bool initScrollView;
	private Vector2 panelClipOffsetDefault;
	private Vector3 panelPosDefault;

	public MessageWindow limitWindow;
	public MessageWindow limitValueWindow;
	[SerializeField] private UILabel[] buildingLimitLabels;

	/// <summary>
	/// Category of the current tab, set in Create. Its int value is converted to an ORMAccess
	/// category type by a fixed offset, both there and in SaleBuilding.
	/// </summary>
	public BuyDiamondWindow.Category baseCategory = BuyDiamondWindow.Category.None;

	/// <summary>
	/// Pool of sub-tab buttons cloned from typeTabItemBase. It grows to the largest count needed
	/// and hides the extras.
	/// </summary>
	private List<TypeTabItem> typeTabItemList = new List<TypeTabItem>();

	/// <summary>
	/// Fraction of the coin price paid back per sold copy in GetSaleMoney.
	/// </summary>
	private const float saleRate = 0.2f;

	[SerializeField] private MessageWindow saleVolumeWindow;
	[SerializeField] private UISlider saleSlider;
	[SerializeField] private UISprite[] buildingSprites;
	[SerializeField] private UILabel buildingNameLabel;
	[SerializeField] private UILabel[] buildingPriceLabels;
	[SerializeField] private UILabel[] saleNumLabels;
	/// <summary>
	/// Number of copies to sell, from 1 to saleNumMax, driven by the slider.
	/// </summary>
	int saleNum;
	int saleNumMax;
	Mst_Building saleBuilding;
	[SerializeField] private MessageWindow saleConfirmationWindow;

	/// <summary>
	/// True for placement mode, false for sale mode. It is reset to true on Start and by
	/// SetTab(category, itemId).
	/// </summary>
	private bool isPlacement = true;

	public bool IsPlacement
	{
		get
		{
			return isPlacement;
		}
	}

	/// <summary>
	/// Takes the mode as number text: "0" selects placement and any other number selects sale. Text
	/// that does not parse leaves the mode unchanged and skips the rebuild.
	/// </summary>
	public void SetMode(string value)
	{
		int index = 0;
		if (!int.TryParse(value, out index)) { return; }
		isPlacement = index == 0;
		Create();
	}

	void Start()
	{
		isPlacement = true;
		Create();
	}

	/// <summary>
	/// Refreshes the owned/limit labels every frame, so they follow changes made elsewhere without
	/// a rebuild.
	/// </summary>
	void Update()
	{
		UpdateLimit();
	}

	public void Create()
	{
		Create(true);
	}

	// isDetailRefresh and isReSelected come with a type tab pick; every call rebuilds the whole list,
	// so they change nothing.
	public void Create(bool windowOpen = true, bool changeType = false, bool isDetailRefresh = false, bool isReSelected = false)
	{
		// The Item category has no sale mode; its tab back sprite is hidden below. This jumps to
		// Building, and that SetTab call runs Create again with the new type.
		if (baseType == Type.Item && !isPlacement)
		{
			SetTab(Type.Building);
			return;
		}

		// The cover shown is the one for the mode not in use: placement mode shows saleCover, and
		// sale mode shows placementCover.
		placementCover.SetActive(!isPlacement);
		saleCover.SetActive(isPlacement);
		tabBackSpriteList[(int)Type.Item].gameObject.SetActive(isPlacement);
		if (!isPlacement)
		{
			//チュートリアル：壊す
			CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.BuildingSale);
		}

		List<int> data = new List<int>();
		int itemNum = 0;
		int categoryIndex = 0;
		int currentIndex = 0;
		baseCategory = BuyDiamondWindow.Category.None;
		switch (baseType)
		{
			case Type.Building:
				baseCategory = BuyDiamondWindow.Category.Building;
				material = false;
				categoryIndex = 1;
				break;
			case Type.Decoration:
				baseCategory = BuyDiamondWindow.Category.Decoration;
				material = false;
				categoryIndex = 2;
				break;
			case Type.Interior:
				baseCategory = BuyDiamondWindow.Category.Interior;
				material = false;
				categoryIndex = 3;
				//チュートリアル：整理する
				CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Tidy);
				break;
			case Type.Goods:
				baseCategory = BuyDiamondWindow.Category.Goods;
				material = false;
				categoryIndex = 4;
				break;
			case Type.Item:
				baseCategory = BuyDiamondWindow.Category.Food;
				categoryIndex = 5;//アイテム
				if (selectTab > 8)
				{
					selectTab -= 8;
				}
				List<Mst_Item> list = SaveData.instance.mstItemList;
				for (int i = 0, max = list.Count; i < max; ++i)
				{
					data.Add(SaveData.instance.GetItemCityNumFromItemId(list[i].id));
				}

				itemNum = data.Count;
				material = true;
				break;
		}

		//所持建物ソートに利用する
		List<Tbl_User_Item> userItemList = new List<Tbl_User_Item>();
		// Builds the sub-tab values for buildings from master data. Decoration also shows Maker
		// pieces, so its owned list and its tab list both include the Maker category.
		if (!material)
		{
			// Same offset conversion SaleBuilding uses; the result picks which owned-item table is
			// read.
			ORMAccess.CategoryType categoryBuildingType = (ORMAccess.CategoryType)((int)baseCategory - 41 + 1);

			userItemList.Clear();
			if (categoryBuildingType == ORMAccess.CategoryType.Decoration)
			{
				userItemList.AddRange(SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Maker));
			}
			userItemList.AddRange(SaveData.instance.oRMAccess.GetDataItemList(categoryBuildingType));
			// Walks backwards so RemoveAt does not shift entries still to be checked. Copies sold
			// earlier stay in storage with the Sell flag and are left out here.
			for (int i = userItemList.Count - 1; i >= 0; i--)
			{
				if (userItemList[i].use_flag == (int)ORMAccess.UseFlagType.Sell)
				{
					userItemList.RemoveAt(i);
				}
			}

			// Count after sold copies are removed; CreateBuildingNode walks this many entries.
			itemNum = userItemList.Count;
			List<Mst_Building> mstBuildList = null;
			List<int> value = new List<int>();
			value.Add((int)ORMAccessMst.BuildingType.All);
			value.Add((int)ORMAccessMst.BuildingType.NoType);
			if (baseCategory == BuyDiamondWindow.Category.Decoration)
			{
				mstBuildList = SaveData.instance.GetBuildingList(BuyDiamondWindow.Category.Maker);
				for (int i = 0, max = mstBuildList.Count; i < max; ++i)
				{
					if (value.IndexOf(mstBuildList[i].type) < 0)
					{
						value.Add(mstBuildList[i].type);
					}
				}
			}

			// Number of distinct Maker types added above, and 0 for every other category.
			// Decoration types are shifted past them so the two sets of tabs do not collide; e.g.
			// with 3 Maker types, Decoration type 1 gets tab value 4.
			currentIndex = value.Count - 2;
			mstBuildList = SaveData.instance.GetBuildingList(baseCategory);
			for (int i = 0, max = mstBuildList.Count; i < max; ++i)
			{
				if (value.IndexOf(mstBuildList[i].type + currentIndex) < 0)
				{
					value.Add(mstBuildList[i].type + currentIndex);
				}
			}
			// Building also gets a DogTrunk tab, under which CreateBuildingNode lists feather
			// toys.
			if (baseCategory == BuyDiamondWindow.Category.Building)
			{
				value.Add((int)ORMAccessMst.BuildingType.DogTrunk);
			}

			typeObject.SetActive(true);
			// Sorted so the tab order follows the tab values, not the order in which they were
			// found.
			value.Sort();

			// Reuses pooled tab buttons and clones more only when the pool is shorter than needed.
			// The button whose value equals selectTab is marked selected.
			for (int i = 0, max = value.Count; i < max; ++i)
			{
				if (typeTabItemList.Count <= i)
				{
					TypeTabItem obj = Instantiate(typeTabItemBase) as TypeTabItem;
					obj.transform.SetParent(typeTabItemBase.transform.parent, false);
					typeTabItemList.Add(obj);
				}

				typeTabItemList[i].Init(value[i], categoryIndex, selectTab == value[i]);
				typeTabItemList[i].gameObject.SetActive(true);
			}

			// Hides pool entries left over from a category that had more tabs.
			for (int i = value.Count, max = typeTabItemList.Count; i < max; ++i)
			{
				typeTabItemList[i].gameObject.SetActive(false);
			}

			typeTabGrid.Reposition();
		}
		else
		{
			// Items always get the same three tabs: All, processing and medicine. CreateItemNode
			// maps these to food and medicine.
			List<int> value = new List<int>();
			value.Add((int)ORMAccessMst.BuildingType.All);
			value.Add((int)ORMAccessMst.BuildingType.proccessing);
			value.Add((int)ORMAccessMst.BuildingType.medicine);

			typeObject.SetActive(true);
			for (int i = 0, max = value.Count; i < max; ++i)
			{
				if (typeTabItemList.Count <= i)
				{
					TypeTabItem obj = Instantiate(typeTabItemBase) as TypeTabItem;
					obj.transform.SetParent(typeTabItemBase.transform.parent, false);
					typeTabItemList.Add(obj);
				}

				typeTabItemList[i].Init(value[i], categoryIndex, selectTab == value[i]);
				typeTabItemList[i].gameObject.SetActive(true);
			}

			for (int i = value.Count, max = typeTabItemList.Count; i < max; ++i)
			{
				typeTabItemList[i].gameObject.SetActive(false);
			}

			typeTabGrid.Reposition();
		}

		//各タブのアイテム作成
		int itemCount = 0;
		if (!material)
		{
			itemCount = CreateBuildingNode(itemNum, userItemList, currentIndex);
		}
		else
		{
			itemCount = CreateItemNode();
		}

		// Strips the on-suffix from every top tab and re-adds it only to the one whose index
		// equals baseType. E.g. with baseType Goods (2), only tabBackSpriteList[2] ends in the
		// suffix. Null slots are skipped.
		string spriteName = string.Empty;
		for (int i = 0, max = tabBackSpriteList.Count; i < max; ++i)
		{
			if (tabBackSpriteList[i] == null) continue;
			spriteName = tabBackSpriteList[i].spriteName;
			spriteName = spriteName.Replace(TabOnName, string.Empty);
			if ((int)baseType == i)
			{
				spriteName += TabOnName;
			}
			tabBackSpriteList[i].spriteName = spriteName;
		}

		noItemObject.SetActive(itemCount == 0);

		// Scrolls back to the start on every rebuild after the first.
		InitScrollView();

		//所持数／所持上限
		UpdateLimit();

		// With false, the list is rebuilt but the windows' open flags are left untouched.
		if (windowOpen)
		{
			OpenCode();

			//チュートリアル：箱を開ける
			CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Box);
		}
	}

	/// <summary>
	/// Fills the building pool for the current selectTab and returns the number of entries shown.
	/// Entries come in this order: Interior fixed entries, feather toys, then one entry per
	/// distinct owned building that passes the tab filter. Pool slots are taken by the running
	/// index itemCount, and surplus entries and the other pool are hidden at the end.
	/// </summary>
	private int CreateBuildingNode(int itemNum, List<Tbl_User_Item> userItemList, int currentIndex)
	{
		List<Tbl_User_Item> caterpillarList = new List<Tbl_User_Item>();
		// On the NoType tab, buildings with a copy flagged Cage1 are shown whatever their type.
		// This collects those copies, including Maker ones for Decoration.
		if (selectTab == (int)ORMAccessMst.BuildingType.NoType)
		{
			if (baseCategory == BuyDiamondWindow.Category.Decoration)
			{
				caterpillarList.AddRange(SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Maker, ORMAccess.UseFlagType.Cage1));
			}

			caterpillarList.AddRange(SaveData.instance.oRMAccess.GetDataItemList(
				SaveData.instance.oRMAccess.ConvertToCategoryType(baseCategory), ORMAccess.UseFlagType.Cage1));
		}

		// Only called when material is false, so list is buildingItemList and noUseList is the
		// material pool.
		List<BoxItem> list = material ? materialItemList : buildingItemList;
		List<BoxItem> noUseList = !material ? materialItemList : buildingItemList;
		for (int i = 0, max = list.Count; i < max; ++i)
		{
			if (list[i] == null) continue;
			list[i].Clear();
		}
		BoxItem copyBoxItem = material ? materialItem : buildingItem;
		// The template is active while entries are built and is switched off again before
		// returning.
		copyBoxItem.gameObject.SetActive(true);

		BoxItem boxItem = null;
		bool foundItem = false;
		int itemCount = 0;
		int num = 0;

		//インテリア内の床とカーペットと家具のタブ
		if ((int)baseType == (int)BoxWindow.Type.Interior)
		{
			if (selectTab == (int)ORMAccessMst.BuildingType.Floor||
				selectTab == (int)ORMAccessMst.BuildingType.NoType ||
				selectTab == (int)ORMAccessMst.BuildingType.All ||
				selectTab == (int)ORMAccessMst.BuildingType.other)
			{
				if (selectTab == (int)ORMAccessMst.BuildingType.NoType ||
					selectTab == (int)ORMAccessMst.BuildingType.All)
				{
					boxItem = GetBoxItemCopy(list, itemCount, copyBoxItem);
					// Cleared so a reused pool entry carries nothing over from its earlier use.
					boxItem.mstBuilding = null;
					boxItem.mstItem = null;
					boxItem.mstFeatherToy = null;
					boxItem.Init(null, (int)ORMAccessMstBuilding.ItemType.Floor);
					boxItem.gameObject.SetActive(true);
					itemCount++;
				}

				if (selectTab == (int)ORMAccessMst.BuildingType.Floor ||
					selectTab == (int)ORMAccessMst.BuildingType.NoType ||
					selectTab == (int)ORMAccessMst.BuildingType.All)
				{
					boxItem = GetBoxItemCopy(list, itemCount, copyBoxItem);
					boxItem.mstBuilding = null;
					boxItem.mstItem = null;
					boxItem.mstFeatherToy = null;
					boxItem.Init(null, (int)ORMAccessMstBuilding.ItemType.Carpet);
					boxItem.gameObject.SetActive(true);
					itemCount++;
				}

				if (selectTab == (int)ORMAccessMst.BuildingType.other ||
					selectTab == (int)ORMAccessMst.BuildingType.NoType ||
					selectTab == (int)ORMAccessMst.BuildingType.All)
				{
					boxItem = GetBoxItemCopy(list, itemCount, copyBoxItem);
					boxItem.mstBuilding = null;
					boxItem.mstItem = null;
					boxItem.mstFeatherToy = null;
					boxItem.Init(null, (int)ORMAccessMstBuilding.ItemType.Sofa);
					boxItem.gameObject.SetActive(true);
					itemCount++;
				}
			}
		}

		//PSバードトイ用
		if ((int)baseType == (int)BoxWindow.Type.Building)
		{
			if (selectTab == (int)ORMAccessMst.BuildingType.DogTrunk ||
				selectTab == (int)ORMAccessMst.BuildingType.All)
			{
				List<int> ret = SaveData.instance.GetItemCityList(ORMAccessMst.MstItemCategory.featherToy);
				for (int i = 0, max = ret.Count; i < max; ++i)
				{
					if (ret[i] <= 0) continue;

					boxItem = GetBoxItemCopy(list, itemCount, copyBoxItem);
					boxItem.mstBuilding = null;
					boxItem.mstItem = null;
					boxItem.mstFeatherToy = SaveData.instance.GetFeatherToyFromId(i + 1);
					boxItem.Init(new List<Tbl_User_Item>(), ret[i]);
					boxItem.gameObject.SetActive(true);
					itemCount++;
				}
			}
		}

		// Makes one pass per owned copy. Several copies of the same building collapse into one
		// entry, because a copy is skipped whenever any entry in the pool already holds its
		// building id.
		for (int i = 0, max = itemNum; i < max; ++i)
		{
			foundItem = false;
			num = 0;
			if (!material && userItemList.Count > i && userItemList[i] != null)
			{
				for (int j = 0, max2 = list.Count; j < max2; ++j)
				{
					if (list[j] == null) continue;
					if (list[j].mstBuilding != null && list[j].mstBuilding.id == userItemList[i].item_id)
					{
						foundItem = true;
						break;
					}
				}
			}

			if (foundItem) continue;

			// Takes the slot at itemCount without counting it. When a continue below skips the
			// candidate, the slot stays uncounted and the next candidate overwrites it.
			boxItem = GetBoxItemCopy(list, itemCount, copyBoxItem);
			if (!material && userItemList.Count > i && userItemList[i] != null)
			{
				boxItem.mstBuilding = SaveData.instance.GetMstBuilding(userItemList[i].item_id);
				// Owned copies whose id has no master building are dropped.
				if (boxItem.mstBuilding == null)
				{
					continue;
				}

				boxItem.mstFeatherToy = null;
				int type = boxItem.mstBuilding.type;
				if (boxItem.mstBuilding.category == (int)ORMAccessMst.BuildingCategory.decoration)
				{
					// Only Decoration-category buildings get the offset added, as their tabs do in
					// Create. Maker pieces compare their raw type against selectTab.
					type += currentIndex;
				}

				bool cat = false;
				if (selectTab == (int)ORMAccessMst.BuildingType.NoType)
				{
					for (int j = 0, max2 = caterpillarList.Count; j < max2; ++j)
					{
						if (caterpillarList[j].item_id == boxItem.mstBuilding.id)
						{
							cat = true;
							break;
						}
					}
				}

				// An entry stays when its shifted type equals selectTab, when All is picked, or
				// when it is a caged building on the NoType tab. E.g. selectTab 4 with
				// currentIndex 3 keeps Decoration type 1 only.
				if (type != selectTab && selectTab != (int)ORMAccessMst.BuildingType.All && cat == false)
				{
					continue;
				}
			}
			// For buildings, Init receives the whole owned list with num 0.
			boxItem.Init(userItemList, num);
			boxItem.gameObject.SetActive(true);
			itemCount++;
		}

		// Hides surplus pool entries from the end; e.g. with 10 pooled and 7 filled, indexes 9, 8
		// and 7 are hidden.
		for (int i = 1, max = list.Count - itemCount; i <= max; ++i)
		{
			if (list == null || list.Count - i < 0 || list.Count <= list.Count - i || list[list.Count - i] == null) continue;
			list[list.Count - i].gameObject.SetActive(false);
		}

		if (noUseList != null)
		{
			for (int i = 0, max = noUseList.Count; i < max; ++i)
			{
				if (noUseList[i] == null) continue;
				noUseList[i].gameObject.SetActive(false);
			}
		}
		copyBoxItem.gameObject.SetActive(false);

		return itemCount;
	}

	/// <summary>
	/// Fills the material pool with the food and medicine held in the city, filtered by the three
	/// item tabs, and returns the count shown. Pooling, hiding and the template work as in
	/// CreateBuildingNode.
	/// </summary>
	private int CreateItemNode()
	{
		List<Mst_Item> list = SaveData.instance.mstItemList;
		List<Mst_Item> itemList = new List<Mst_Item>();
		// Food is kept unless the medicine tab is picked, and medicine unless the processing tab
		// is. So processing shows food only, medicine shows medicine only, and any other tab, such
		// as All, shows both.
		for (int i = 0, max = list.Count; i < max; ++i)
		{
			if (selectTab != (int)ORMAccessMst.BuildingType.medicine && list[i].category == (int)ORMAccessMst.MstItemCategory.food)
			{
				itemList.Add(list[i]);
			}
			if (selectTab != (int)ORMAccessMst.BuildingType.proccessing && list[i].category == (int)ORMAccessMst.MstItemCategory.medicine)
			{
				itemList.Add(list[i]);
			}
		}

		// data[i] is the held count for itemList[i]; the two lists stay index-aligned.
		List<int> data = new List<int>();
		for (int i = 0, max = itemList.Count; i < max; ++i)
		{
			data.Add(SaveData.instance.GetItemCityNumFromItemId(itemList[i].id));
		}

		List<BoxItem> daytaList = material ? materialItemList : buildingItemList;
		List<BoxItem> noUseList = !material ? materialItemList : buildingItemList;
		for (int i = 0, max = daytaList.Count; i < max; ++i)
		{
			if (daytaList[i] == null) continue;
			daytaList[i].Clear();
		}
		BoxItem copyBoxItem = material ? materialItem : buildingItem;
		copyBoxItem.gameObject.SetActive(true);

		BoxItem boxItem = null;
		bool foundItem = false;
		int itemCount = 0;
		int num = 0;

		for (int i = 0, max = data.Count; i < max; ++i)
		{
			foundItem = false;
			num = 0;
			if (data.Count > i)
			{
				num = data[i];
				// Items with no copies held are not listed.
				if (num <= 0)
				{
					foundItem = true;
				}
			}
			if (foundItem) continue;

			boxItem = GetBoxItemCopy(daytaList, itemCount, copyBoxItem);
			boxItem.mstItem = itemList[i];
			boxItem.Init(new List<Tbl_User_Item>(), num);
			boxItem.gameObject.SetActive(true);
			itemCount++;
		}

		for (int i = 1, max = daytaList.Count - itemCount; i <= max; ++i)
		{
			if (daytaList == null || daytaList.Count - i < 0 || daytaList.Count <= daytaList.Count - i || daytaList[daytaList.Count - i] == null) continue;
			daytaList[daytaList.Count - i].gameObject.SetActive(false);
		}

		if (noUseList != null)
		{
			for (int i = 0, max = noUseList.Count; i < max; ++i)
			{
				if (noUseList[i] == null) continue;
				noUseList[i].gameObject.SetActive(false);
			}
		}
		copyBoxItem.gameObject.SetActive(false);

		return itemCount;
	}

	/// <summary>
	/// Returns the pooled entry at index itemCount, creating it when the pool has no such index.
	/// itemCount must equal the number already filled, as both callers pass, so each new entry is
	/// appended at its own index.
	/// </summary>
	private BoxItem GetBoxItemCopy(List<BoxItem> list, int itemCount, BoxItem baseItem)
	{
		BoxItem boxItem = null;
		if (list.Count < itemCount + 1)
		{
			boxItem = Instantiate(baseItem) as BoxItem;
			boxItem.transform.parent = baseItem.transform.parent;
			boxItem.transform.localScale = baseItem.transform.localScale;
			boxItem.transform.localEulerAngles = baseItem.transform.localEulerAngles;
			boxItem.boxWindow = this;

			// Lays entries out in a four-column grid from the template's position, set only when
			// an entry is created; reused entries keep their place. E.g. itemCount 5 lies in
			// column 1, row 1: x + 105, y − 105.
			pos = baseItem.transform.localPosition;
			if (material)
			{
				pos.x += (itemCount % 4) * materialDistanceX;
				pos.y -= (itemCount / 4) * materialDistanceY;
			}
			else
			{
				pos.x += (itemCount % 4) * distanceX;
				pos.y -= (itemCount / 4) * distanceY;
			}
			boxItem.transform.localPosition = pos;
			boxItem.gameObject.SetActive(true);

			list.Add(boxItem);
		}
		else
		{
			boxItem = list[itemCount];
		}
		return boxItem;
	}

	/// <summary>
	/// Top-tab handler that takes the Type as number text. Text that does not parse gives 0, which
	/// is Building. Picking the current tab does nothing.
	/// </summary>
	public void SetTab(string indexString)
	{
		int index = 0;
		int.TryParse(indexString, out index);
		Type t = (Type)index;
		if (t == baseType) { return; }
		SetTab(t);
	}

	/// <summary>
	/// Opens on a given category, with itemId used as the sub-tab value, always in placement mode.
	/// Maker opens under Decoration unchanged; Decoration values are shifted by the number of
	/// distinct Maker types, matching the tab values Create builds. Other categories only set the
	/// mode.
	/// </summary>
	public void SetTab(BuyDiamondWindow.Category category, int itemId)
	{
		isPlacement = true;
		switch (category)
		{
			case BuyDiamondWindow.Category.Decoration:
				List<Mst_Building> mstBuildList = SaveData.instance.GetBuildingList(ORMAccessMst.BuildingCategory.maker);
				List<int> value = new List<int>();
				for (int i = 0, max = mstBuildList.Count; i < max; ++i)
				{
					if (value.IndexOf(mstBuildList[i].type) < 0)
					{
						value.Add(mstBuildList[i].type);
					}
				}
				itemId += value.Count;
				SetTab(Type.Decoration, itemId);
				break;
			case BuyDiamondWindow.Category.Building:
				SetTab(Type.Building, itemId);
				break;
			case BuyDiamondWindow.Category.Interior:
				SetTab(Type.Interior, itemId);
				break;
			case BuyDiamondWindow.Category.Maker:
				SetTab(Type.Decoration, itemId);
				break;
			case BuyDiamondWindow.Category.Goods:
				SetTab(Type.Goods, itemId);
				break;
		}
	}

	/// <summary>
	/// Sets category and sub-tab and rebuilds, even when neither changed.
	/// </summary>
	public void SetTab(Type type, int tab)
	{
		baseType = type;
		selectTab = tab;
		Create();
	}

	/// <summary>
	/// Rebuilds only when the category changes, and clears the sub-tab to -1.
	/// </summary>
	public void SetTab(Type type)
	{
		if (baseType != type)
		{
			baseType = type;
			selectTab = -1;
			Create();
		}
	}

	/// <summary>
	/// Raises the open flag of the list window and the limit window; Close lowers both. Either
	/// window may be unassigned.
	/// </summary>
	public void OpenCode()
	{
		if (messageWindow != null)
		{
			messageWindow.openFlag = true;
		}
		if (limitValueWindow != null)
		{
			limitValueWindow.openFlag = true;
		}
	}

	public void Close()
	{
		if (messageWindow != null)
		{
			messageWindow.openFlag = false;
		}
		if (limitValueWindow != null)
		{
			limitValueWindow.openFlag = false;
		}
	}

	/// <summary>
	/// The first call records the panel's clip offset and position as the list start. Later calls
	/// put them back and stop any spring motion, so each rebuild starts at the top.
	/// </summary>
	private void InitScrollView()
	{
		if (itemBoxViewPanel != null)
		{
			if (!initScrollView)
			{
				panelClipOffsetDefault = itemBoxViewPanel.clipOffset;
				panelPosDefault = itemBoxViewPanel.transform.localPosition;
			}
			else
			{
				itemBoxViewPanel.clipOffset = panelClipOffsetDefault;
				itemBoxViewPanel.transform.localPosition = panelPosDefault;
				if (itemBoxScrollView != null)
				{
					itemBoxScrollView.DisableSpring();
				}
			}
		}

		initScrollView = true;
	}

	void UpdateLimit()
	{
		CreateFurniture.SetLimitLabel(buildingLimitLabels);
	}

	/// <summary>
	/// Moves the sub-tab strip to a fixed scroll spot. In NGUI a scrolled panel's position and clip
	/// offset move by opposite amounts, so x is set to -190 and 190 together to keep them
	/// consistent.
	/// </summary>
	public void ResetCategoryPanel()
	{
		Vector2 clipOffset = typeTabDraggablePanel.clipOffset;
		clipOffset.x = 190f;
		typeTabDraggablePanel.clipOffset = clipOffset;
		Vector3 localPosition = typeTabDraggablePanel.transform.localPosition;
		localPosition.x = -190f;
		typeTabDraggablePanel.transform.localPosition = localPosition;
	}


	/// <summary>
	/// The price per copy is rounded before multiplying. E.g. money 13 gives 2.6, rounded to 3, so
	/// 4 copies pay 12, not 10. A missing building pays 0.
	/// </summary>
	private int GetSaleMoney(Mst_Building mstBuilsing, int itemNum)
	{
		if (mstBuilsing == null) return 0;
		return Mathf.RoundToInt(mstBuilsing.money * saleRate) * itemNum;
	}

	/// <summary>
	/// First step of selling: checks that the building can be sold, and shows a message when none
	/// are held. Otherwise it fills the volume window for itemNum copies, with the slider at its
	/// start, which means 1 copy.
	/// </summary>
	public void OpenSaleVolume(Mst_Building mstBuilding, int itemNum)
	{
		if (mstBuilding == null) { return; }
		if (!CheckSale(mstBuilding)) { return; }

		if (itemNum <= 0)
		{
			limitWindow.textMesh.text = LocalizationCustom.Get("927", LocalizationCustom.LocalizeType.Normal);
			limitWindow.openFlag = true;
			return;
		}

		saleBuilding = mstBuilding;
		for (int i = 0, max = buildingSprites.Length; i < max; ++i)
		{
			buildingSprites[i].atlas = MainManager.instance.atlasList.GetBuildingAtlas(mstBuilding);
			buildingSprites[i].spriteName = FurnitureManager.GetBuildingSpriteName(mstBuilding, false);
		}
		buildingNameLabel.text = mstBuilding.GetName(LocalizationCustom.LocalizeType.Normal);
		saleNumMax = itemNum;
		saleNum = 1;
		saleSlider.value = 0f;
		// One slider step per copy, so the steps land on whole counts in UpdateSaleSlider.
		saleSlider.numberOfSteps = itemNum;
		SetSaleInfo();
		saleVolumeWindow.openFlag = true;
	}

	public void UpdateSaleSlider()
	{
		// Maps slider 0..1 to 1..saleNumMax; e.g. saleNumMax 5 and value 0.5 give 0.5 × 4 + 1 = 3.
		saleNum = Mathf.RoundToInt((saleSlider.value * (saleNumMax - 1)) + 1);
		SetSaleInfo();
	}

	/// <summary>
	/// Writes the count and the total coin value to every label in each set.
	/// </summary>
	private void SetSaleInfo()
	{
		for (int i = 0, max = saleNumLabels.Length; i < max; ++i)
		{
			saleNumLabels[i].text = "x" + saleNum;
		}
		for (int i = 0, max = buildingPriceLabels.Length; i < max; ++i)
		{
			buildingPriceLabels[i].text = GetSaleMoney(saleBuilding, saleNum).ToString();
		}
	}

	public void OpenSaleConfirmation()
	{
		// Second step: rechecks the count range and the building before asking for confirmation.
		if (saleNum <= 0 || saleNum > saleNumMax) { return; }
		if (saleBuilding == null) { return; }
		if (!CheckSale(saleBuilding)) { return; }

		saleConfirmationWindow.openFlag = true;
	}

	/// <summary>
	/// Final step, after confirmation. Reads the held copies (Get flag) of saleBuilding from the
	/// current category's table, and returns if fewer than saleNum remain.
	/// </summary>
	public void SaleBuilding()
	{
		ORMAccess.CategoryType categoryType = (ORMAccess.CategoryType)((int)baseCategory - 41 + 1);
		List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList(categoryType, ORMAccess.UseFlagType.Get, saleBuilding.id);
		if (items == null || items.Count < saleNum) { return; }

		// Sorts by state03, highest first, so the copies with the largest state03 are the ones
		// flagged as sold.
		items.Sort((Tbl_User_Item a, Tbl_User_Item b) =>
		{
			if (a.state03 > b.state03)
			{
				return -1;
			}
			if (a.state03 < b.state03)
			{
				return 1;
			}
			return 0;
		});
		// Each sold copy is flagged Sell and saved rather than removed; Create leaves Sell copies
		// out.
		for (int i = 0, max = saleNum; i < max; ++i)
		{
			items[i].use_flag = (int)ORMAccess.UseFlagType.Sell;
			SaveData.instance.oRMAccess.UpdateUserItem(items[i]);
		}
		// Coins are added once for the whole batch, with the same rounding as the preview.
		SaveData.instance.data.coinNum += GetSaleMoney(saleBuilding, saleNum);

		// The report passes the unit and total price, plus the coin balance before the sale (now
		// minus total) and after it.
		BuyDiamondWindow.SendUserItemsData(99, saleBuilding.id, 0, saleNum, GetSaleMoney(saleBuilding, 1), SaveData.instance.data.diamondPoint, GetSaleMoney(saleBuilding, saleNum), SaveData.instance.data.coinNum - GetSaleMoney(saleBuilding, saleNum), SaveData.instance.data.coinNum);

		saleVolumeWindow.openFlag = false;
		saleConfirmationWindow.openFlag = false;
		// Rebuilds the list; copies now flagged Sell are dropped by the filter in Create.
		Create();
	}

	/// <summary>
	/// 売却できる施設か
	/// </summary>
	/// <param name="building">Building.</param>
	public static bool CheckSale(Mst_Building building)
	{
		// Used by OpenSaleVolume and OpenSaleConfirmation. Only coin-priced buildings with a
		// positive price outside the Bed category can be sold.
		if (building == null) return false;
		//箱やベッドは売却不可能
		if (building.category == (int)ORMAccessMst.BuildingCategory.Bed) { return false; }
		if (building.money_type != (int)MainManager.MoneyType.Coin) { return false; }
		if (building.money <= 0) { return false; }
		return true;
	}
}
