using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 家具ショップ. Lists the mst_building rows of the chosen category (TabItem) and type
/// (TypeTabItem), grouped under a title per shop page (new_flag), and holds the confirmation and
/// new-item windows that ShopItem opens and closes.
/// </summary>
public class ShopWindow : MonoBehaviour
{
	public MessageWindow messageWindow;
	public MessageWindow confirmationWindow;
	public MessageWindow newItemWindow;

	public BuyDiamondWindow.Category baseCategory = BuyDiamondWindow.Category.Building;
	public int selectTab = -1;
	public bool recipeFlag = false;
	public bool buildingFlag = true;
	// 外からカテゴリーを指定して開いた
	public bool nonTab = false;

	public UIScrollView uIScrollView;

	// 確認ウィンドウで選んでいる商品
	public ShopItem currentShopItem;

	[SerializeField] private ShopItem shopItemBase;
	[SerializeField] private ShopTitleItem shopTitleItemBase;
	[SerializeField] private UIGrid itemGrid;
	[SerializeField] private UIPanel itemPanel;
	[SerializeField] private GameObject typeObject;
	[SerializeField] private TypeTabItem typeTabItemBase;
	[SerializeField] private UIGrid typeTabGrid;
	[SerializeField] private GameObject noItemObject;

	// 確認ウィンドウ
	[SerializeField] private UISprite confirmationSprite;
	[SerializeField] private UILabel confirmationNameLabel;
	[SerializeField] private GameObject limitObject;

	private List<ShopItem> shopItemList = new List<ShopItem>();
	private List<ShopTitleItem> shopTitleItemList = new List<ShopTitleItem>();
	private List<TypeTabItem> typeTabItemList = new List<TypeTabItem>();
	// 閉じているページ
	private List<int> closeTitleList = new List<int>();
	private bool created = false;

	private bool initPanel = false;
	private Vector2 panelClipOffsetDefault;
	private Vector3 panelPosDefault;

	/// <summary>
	/// ショップに出ている一番新しいページ (new_flag of the released buildings); CityFooter shows
	/// the shop notice while it is above SaveData's newestShopFlag.
	/// </summary>
	public static int GetNewFlag()
	{
		if (SaveData.instance == null || SaveData.instance.buildingList == null)
		{
			return 0;
		}
		int level = SaveData.instance.GetCurrentLevelNum();
		int newFlag = 0;
		List<Mst_Building> list = SaveData.instance.buildingList;
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i] != null && list[i].release_lv <= level && list[i].new_flag > newFlag)
			{
				newFlag = list[i].new_flag;
			}
		}
		return newFlag;
	}

	/// <summary>
	/// 開く直前 (CageWindowManager.OpenShopWindow): builds the list the first time, refreshes the
	/// names in the current language, and shows the new-item window when a new page is out.
	/// </summary>
	public void SetItemName()
	{
		if (!created)
		{
			CreateShopitemList();
		}
		for (int i = 0, max = shopItemList.Count; i < max; i++)
		{
			if (shopItemList[i] != null && shopItemList[i].gameObject.activeSelf)
			{
				shopItemList[i].SetItemName();
			}
		}

		if (newItemWindow != null && SaveData.instance != null && SaveData.instance.data.newestShopFlag < GetNewFlag())
		{
			newItemWindow.openFlag = true;
		}
	}

	/// <summary>
	/// 新商品ウィンドウを閉じる: the newest page counts as seen.
	/// </summary>
	public void CloseNewItemWindow()
	{
		if (newItemWindow != null)
		{
			newItemWindow.openFlag = false;
		}
		if (SaveData.instance != null)
		{
			SaveData.instance.data.newestShopFlag = GetNewFlag();
			SaveData.instance.Save();
		}
	}

	/// <summary>
	/// カテゴリーを指定して開く.
	/// </summary>
	public void SetTabOpenCity(BuyDiamondWindow.Category category)
	{
		if (category != BuyDiamondWindow.Category.None)
		{
			baseCategory = category;
		}
		selectTab = -1;
		recipeFlag = false;
		buildingFlag = true;
		nonTab = true;
		CreateShopitemList();
		PanelReset();
		if (messageWindow != null)
		{
			messageWindow.openFlag = true;
		}
	}

	/// <summary>
	/// グッズのタブで開く (the cat in a bad mood wants a toy).
	/// </summary>
	public void SetTabOpen()
	{
		SetTabOpenCity(BuyDiamondWindow.Category.Goods);
	}

	/// <summary>
	/// ページのタイトル: folds or unfolds that page.
	/// </summary>
	public void ClickTitleButton(int newFlag)
	{
		if (!closeTitleList.Remove(newFlag))
		{
			closeTitleList.Add(newFlag);
		}
		CreateShopitemList();
	}

	/// <summary>
	/// 商品リストを作る. isJudgeCollaboLabel (a type tab was picked) shows the page titles only on
	/// the "all" tab.
	/// </summary>
	public void CreateShopitemList(bool isJudgeCollaboLabel = false)
	{
		created = true;
		if (SaveData.instance == null)
		{
			return;
		}

		List<Mst_Building> buildingList = new List<Mst_Building>();
		if ((buildingFlag || !recipeFlag) && BuyDiamondWindow.IsFurniture(baseCategory))
		{
			buildingList = SaveData.instance.GetBuildingList(baseCategory);
		}

		CreateTypeTab(buildingList);

		List<Mst_Building> showList = buildingList.FindAll(b => b != null && (selectTab < 0 || b.type == selectTab));
		// 新しいページが上, then by id
		showList.Sort((a, b) => a.new_flag != b.new_flag ? b.new_flag.CompareTo(a.new_flag) : a.id.CompareTo(b.id));

		bool showTitle = !isJudgeCollaboLabel || selectTab < 0;
		int itemCount = 0;
		int titleCount = 0;
		int order = 0;
		int newestShopFlag = SaveData.instance.data.newestShopFlag;
		for (int i = 0, max = showList.Count; i < max; i++)
		{
			Mst_Building building = showList[i];
			if (showTitle && (i == 0 || showList[i - 1].new_flag != building.new_flag))
			{
				ShopTitleItem title = GetCopy(shopTitleItemList, titleCount++, shopTitleItemBase);
				if (title != null)
				{
					title.name = order++.ToString("D4");
					title.Initialize(building.new_flag);
					title.gameObject.SetActive(true);
				}
			}
			if (showTitle && closeTitleList.Contains(building.new_flag))
			{
				continue;
			}

			ShopItem shopItem = GetCopy(shopItemList, itemCount++, shopItemBase);
			if (shopItem == null)
			{
				continue;
			}
			shopItem.name = order++.ToString("D4");
			shopItem.shopWindow = this;
			shopItem.recipeFlag = false;
			shopItem.gameObject.SetActive(true);
			shopItem.Init(building, building.new_flag > newestShopFlag);
		}

		HideRest(shopItemList, itemCount);
		HideRest(shopTitleItemList, titleCount);
		if (shopItemBase != null)
		{
			shopItemBase.gameObject.SetActive(false);
		}
		if (shopTitleItemBase != null)
		{
			shopTitleItemBase.gameObject.SetActive(false);
		}
		if (noItemObject != null)
		{
			noItemObject.SetActive(itemCount == 0);
		}
		if (itemGrid != null)
		{
			itemGrid.Reposition();
		}
	}

	// タイプのタブ: "all" and each type of the category (the same sprites as the box's tabs)
	private void CreateTypeTab(List<Mst_Building> buildingList)
	{
		if (typeTabItemBase == null)
		{
			return;
		}
		List<int> value = new List<int>();
		value.Add(-1);
		for (int i = 0, max = buildingList.Count; i < max; i++)
		{
			if (buildingList[i] != null && value.IndexOf(buildingList[i].type) < 0)
			{
				value.Add(buildingList[i].type);
			}
		}
		value.Sort();

		int categoryIndex = GetTabCategoryIndex();
		typeTabItemBase.gameObject.SetActive(true);
		for (int i = 0, max = value.Count; i < max; i++)
		{
			TypeTabItem typeTabItem = GetCopy(typeTabItemList, i, typeTabItemBase);
			typeTabItem.name = i.ToString("D2");
			typeTabItem.Init(value[i], categoryIndex, selectTab == value[i]);
			typeTabItem.gameObject.SetActive(true);
		}
		HideRest(typeTabItemList, value.Count);
		typeTabItemBase.gameObject.SetActive(false);

		if (typeObject != null)
		{
			typeObject.SetActive(value.Count > 1);
		}
		if (typeTabGrid != null)
		{
			typeTabGrid.Reposition();
		}
	}

	// BoxWindow numbers its category tabs the same way
	private int GetTabCategoryIndex()
	{
		switch (baseCategory)
		{
			case BuyDiamondWindow.Category.Building:	return 1;
			case BuyDiamondWindow.Category.Maker:
			case BuyDiamondWindow.Category.Decoration:	return 2;
			case BuyDiamondWindow.Category.Interior:	return 3;
			case BuyDiamondWindow.Category.Goods:		return 4;
		}
		return 0;
	}

	private T GetCopy<T>(List<T> list, int index, T baseItem) where T : Component
	{
		if (index < list.Count)
		{
			return list[index];
		}
		if (baseItem == null)
		{
			return null;
		}
		T copy = Instantiate(baseItem);
		copy.transform.SetParent(baseItem.transform.parent, false);
		list.Add(copy);
		return copy;
	}

	private void HideRest<T>(List<T> list, int count) where T : Component
	{
		for (int i = count, max = list.Count; i < max; i++)
		{
			if (list[i] != null)
			{
				list[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// リストを先頭に戻す.
	/// </summary>
	public void PanelReset()
	{
		if (itemPanel != null)
		{
			if (!initPanel)
			{
				panelClipOffsetDefault = itemPanel.clipOffset;
				panelPosDefault = itemPanel.transform.localPosition;
				initPanel = true;
			}
			itemPanel.clipOffset = panelClipOffsetDefault;
			itemPanel.transform.localPosition = panelPosDefault;
		}
		if (uIScrollView != null)
		{
			uIScrollView.DisableSpring();
		}
	}

	/// <summary>
	/// 確認ウィンドウ (ShopItem.OpenConfirmationWindow). limit: the room is full, so the piece goes
	/// into the box.
	/// </summary>
	public void OpenConfirmationWindow(UISprite sprite, string itemName, bool recipeFlag, bool limit)
	{
		if (confirmationSprite != null && sprite != null)
		{
			confirmationSprite.atlas = sprite.atlas;
			confirmationSprite.spriteName = sprite.spriteName;
		}
		if (confirmationNameLabel != null)
		{
			confirmationNameLabel.text = itemName;
		}
		if (limitObject != null)
		{
			limitObject.SetActive(limit && !recipeFlag);
		}
		if (confirmationWindow != null)
		{
			confirmationWindow.openFlag = true;
		}
	}

	/// <summary>
	/// ボタン：買う
	/// </summary>
	public void ClickBuy()
	{
		if (currentShopItem == null)
		{
			return;
		}
		currentShopItem.continueFlag = false;
		currentShopItem.SetPriceAndBuy(true);
	}

	/// <summary>
	/// ボタン：続けて買う (after placing one, the same piece is bought again).
	/// </summary>
	public void ClickBuyContinue()
	{
		if (currentShopItem == null)
		{
			return;
		}
		currentShopItem.continueFlag = true;
		currentShopItem.SetPriceAndBuy(true);
	}

	/// <summary>
	/// ボタン：やめる
	/// </summary>
	public void ClickCancel()
	{
		currentShopItem = null;
		if (confirmationWindow != null)
		{
			confirmationWindow.openFlag = false;
		}
	}
}
