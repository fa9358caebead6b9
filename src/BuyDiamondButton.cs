using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 購入ボタン. itemList holds, for each ItemType, what is bought, its price and its money; a
/// button opens BuyDiamondWindow for its type, and furniture from the shop is bought at once.
/// </summary>
public class BuyDiamondButton : MonoBehaviour
{
	/// <summary>
	/// 商品. The value is the index into itemList (Heart reads itemList[1], TrainingLevelManager
	/// itemList[18], CollectionRoulette itemList[19]).
	/// </summary>
	public enum ItemType
	{
		LifeUp				= 1,	// ハート全回復
		HammerOne			= 2,
		Shuffle				= 3,
		ContinueTicket		= 4,
		EventContinueTicket	= 5,
		StagePlayUnlock		= 6,
		Building			= 7,	// ショップの家具 (addNum = building id)
		Maker				= 8,
		Decoration1			= 9,
		Interior			= 10,
		Goods				= 11,
		Bomb				= 12,	// パズルのアイテム (ReadyWindowのStageItem)
		Cross				= 13,
		Rainbow				= 14,
		GuildCreate			= 15,	// ギルド作成 (the price is the one GuildManager shows, from the server)
		TrainingStamina		= 18,	// なでなでスタミナ回復
		CollectionGacha		= 19,
		DressUpGacha		= 20,
		DressCapacity		= 21,	// 着せ替えの上限 +1 (the price is DiamondShop.DressCapacityPrice)
		Max					= 22,
	}

	/// <summary>
	/// 支払うお金. Masters number their moneyType the other way (0 coin, 1 diamond), so callers
	/// convert. item is a price paid with something else.
	/// </summary>
	public enum CurrencyType
	{
		Diamond	= 0,
		Coin	= 1,
		item	= 2,
		diamond	= Diamond,
		DIAMOND	= Diamond,
		COIN	= Coin,
	}

	/// <summary>
	/// itemList の1件.
	/// </summary>
	public class BuyItem
	{
		public BuyDiamondWindow.Category category;
		public int itemPrice;
		public CurrencyType currency;
		// 付与する数 (furniture: the building id)
		public int addNum;
		public string itemSpriteName;

		public BuyItem(BuyDiamondWindow.Category category, int itemPrice, CurrencyType currency, int addNum, string itemSpriteName)
		{
			this.category = category;
			this.itemPrice = itemPrice;
			this.currency = currency;
			this.addNum = addNum;
			this.itemSpriteName = itemSpriteName;
		}
	}

	public static BuyItem[] itemList = CreateItemList();

	public ItemType itemType = ItemType.Max;
	public BuyDiamondWindow buyDiamondWindow;

	// 購入後に呼ぶ処理 (e.g. the gacha draw or the stamina recovery)
	public GameObject successTarget;
	public string successMethodName;

	private static BuyItem[] CreateItemList()
	{
		BuyItem[] list = new BuyItem[(int)ItemType.Max];
		list[(int)ItemType.LifeUp]				= new BuyItem(BuyDiamondWindow.Category.LifeUp, 5, CurrencyType.Diamond, 5, "life_0");
		list[(int)ItemType.HammerOne]			= new BuyItem(BuyDiamondWindow.Category.Hammer, 10, CurrencyType.Diamond, 1, "shop_icon_hammer_1");
		list[(int)ItemType.Shuffle]				= new BuyItem(BuyDiamondWindow.Category.None, DiamondShop.ShuffleDefaultPrice, CurrencyType.Diamond, 1, "shop_icon_shuffle_1");
		list[(int)ItemType.ContinueTicket]		= new BuyItem(BuyDiamondWindow.Category.None, 10, CurrencyType.Diamond, 1, "shop_icon_continue_1");
		list[(int)ItemType.EventContinueTicket]	= new BuyItem(BuyDiamondWindow.Category.None, 10, CurrencyType.Diamond, 1, "shop_icon_continue_1");
		list[(int)ItemType.StagePlayUnlock]		= new BuyItem(BuyDiamondWindow.Category.None, 10, CurrencyType.Diamond, 1, "shop_icon_unlock_1");
		list[(int)ItemType.Building]			= new BuyItem(BuyDiamondWindow.Category.Building, 0, CurrencyType.Coin, 0, string.Empty);
		list[(int)ItemType.Maker]				= new BuyItem(BuyDiamondWindow.Category.Maker, 0, CurrencyType.Coin, 0, string.Empty);
		list[(int)ItemType.Decoration1]			= new BuyItem(BuyDiamondWindow.Category.Decoration, 0, CurrencyType.Coin, 0, string.Empty);
		list[(int)ItemType.Interior]			= new BuyItem(BuyDiamondWindow.Category.Interior, 0, CurrencyType.Coin, 0, string.Empty);
		list[(int)ItemType.Goods]				= new BuyItem(BuyDiamondWindow.Category.Goods, 0, CurrencyType.Coin, 0, string.Empty);
		list[(int)ItemType.Bomb]				= new BuyItem(BuyDiamondWindow.Category.Bomb, 10, CurrencyType.Diamond, 1, "shop_icon_bomb_1");
		list[(int)ItemType.Cross]				= new BuyItem(BuyDiamondWindow.Category.Cross, 10, CurrencyType.Diamond, 1, "shop_icon_cross_1");
		list[(int)ItemType.Rainbow]				= new BuyItem(BuyDiamondWindow.Category.Rainbow, 10, CurrencyType.Diamond, 1, "shop_icon_rainbow_1");
		list[(int)ItemType.GuildCreate]			= new BuyItem(BuyDiamondWindow.Category.None, 0, CurrencyType.Coin, 1, string.Empty);
		list[(int)ItemType.TrainingStamina]		= new BuyItem(BuyDiamondWindow.Category.None, 5, CurrencyType.Diamond, 1, "shop_icon_stamina_1");
		list[(int)ItemType.CollectionGacha]		= new BuyItem(BuyDiamondWindow.Category.None, 300, CurrencyType.Diamond, 1, "shop_icon_gacha_1");
		list[(int)ItemType.DressUpGacha]		= new BuyItem(BuyDiamondWindow.Category.None, 300, CurrencyType.Diamond, 1, "shop_icon_gacha_2");
		list[(int)ItemType.DressCapacity]		= new BuyItem(BuyDiamondWindow.Category.None, DiamondShop.DressCapacityPriceDefault, CurrencyType.Diamond, 1, "shop_icon_dress_capacity_1");
		return list;
	}

	public static BuyItem GetBuyItem(ItemType type)
	{
		int index = (int)type;
		return (index >= 0 && index < itemList.Length) ? itemList[index] : null;
	}

	/// <summary>
	/// 値段の更新 (DiamondShop, from the server's product info).
	/// </summary>
	public static void UpdatePrice(ItemType type, int price, bool diamond)
	{
		BuyItem buyItem = GetBuyItem(type);
		if (buyItem == null)
		{
			return;
		}
		buyItem.itemPrice = price;
		buyItem.currency = diamond ? CurrencyType.Diamond : CurrencyType.Coin;
	}

	public static int GetPriceButton(ItemType type)
	{
		BuyItem buyItem = GetBuyItem(type);
		return buyItem != null ? buyItem.itemPrice : 0;
	}

	public static CurrencyType GetCurrencyType(ItemType type)
	{
		BuyItem buyItem = GetBuyItem(type);
		return buyItem != null ? buyItem.currency : CurrencyType.Diamond;
	}

	/// <summary>
	/// 持っている数.
	/// </summary>
	public static int GetItemPossession(ItemType type)
	{
		if (SaveData.instance == null || SaveData.instance.data == null)
		{
			return 0;
		}
		switch (type)
		{
			case ItemType.ContinueTicket:
			case ItemType.EventContinueTicket:
				return SaveData.instance.data.continuePoint;
			case ItemType.CollectionGacha:
				return SaveData.instance.data.collectionGachaTicket;
			case ItemType.DressUpGacha:
				return SaveData.instance.data.dressGachaTicket;
		}
		BuyItem buyItem = GetBuyItem(type);
		return buyItem != null ? BuyDiamondWindow.GetItemNum(buyItem.category, 0) : 0;
	}

	/// <summary>
	/// 商品の説明 ("buydesc" + type; "\n" in the text breaks the line).
	/// </summary>
	public static string GetDescriptionText(ItemType type)
	{
		return LocalizationCustom.Get("buydesc" + (int)type, LocalizationCustom.LocalizeType.Normal);
	}

	public static string GetDescriptionTextNonNewLine(ItemType type)
	{
		return GetDescriptionText(type).Replace("\n", string.Empty);
	}

	/// <summary>
	/// 購入する. Shop furniture has been checked by ShopItem already and is bought at once; any
	/// other item opens the purchase window.
	/// </summary>
	public void OpenBuyWindow()
	{
		BuyItem buyItem = GetBuyItem(itemType);
		if (buyItem != null && BuyDiamondWindow.IsFurniture(buyItem.category))
		{
			MinusPrice();
			BuySccessItem();
			return;
		}

		if (buyDiamondWindow != null)
		{
			buyDiamondWindow.Open(this);
		}
	}

	/// <summary>
	/// 値段を払う.
	/// </summary>
	public void MinusPrice()
	{
		BuyItem buyItem = GetBuyItem(itemType);
		if (buyItem == null || SaveData.instance == null || SaveData.instance.data == null)
		{
			return;
		}
		switch (buyItem.currency)
		{
			case CurrencyType.Coin:
				SaveData.instance.data.coinNum -= buyItem.itemPrice;
				break;
			case CurrencyType.Diamond:
				SaveData.instance.data.diamondPoint -= buyItem.itemPrice;
				break;
		}
		SaveData.instance.Save();
	}

	/// <summary>
	/// 購入成功: gives the item and calls the success method.
	/// </summary>
	public void BuySccessItem()
	{
		BuyItem buyItem = GetBuyItem(itemType);
		if (buyItem != null && buyItem.category != BuyDiamondWindow.Category.None && SaveData.instance != null)
		{
			if (BuyDiamondWindow.IsFurniture(buyItem.category))
			{
				BuyFurniture(buyItem);
			}
			else
			{
				BuyDiamondWindow.GetItem(buyItem.category, 0, buyItem.addNum);
				if (buyItem.category == BuyDiamondWindow.Category.LifeUp)
				{
					Heart.BuyHeartAnimeFlag = true;
				}
			}
			SaveData.instance.Save();
		}

		if (successTarget != null && !string.IsNullOrEmpty(successMethodName))
		{
			successTarget.SendMessage(successMethodName, SendMessageOptions.DontRequireReceiver);
		}
	}

	// ショップの家具: placed in the room (the shop has put it there), or into the box when the
	// room is full
	private static void BuyFurniture(BuyItem buyItem)
	{
		int buildingId = buyItem.addNum;
		ORMAccess.UseFlagType useFlag = ORMAccess.UseFlagType.Cage1;
		Mst_Building building = SaveData.instance.GetMstBuilding(buildingId);
		if (building != null && buyItem.category != BuyDiamondWindow.Category.Interior
			&& CreateFurniture.CheckLimit((ORMAccessMst.BuildingCategory)building.category, building.type))
		{
			useFlag = ORMAccess.UseFlagType.Get;
		}
		BuyDiamondWindow.GetItem(buyItem.category, buildingId, 1, 0, false, useFlag);
	}

	/// <summary>
	/// アイテムを加える. For a counted item (money, hearts, puzzle items) itemId is the amount of
	/// one unit and num the units, as the roulette and the friend shop send them; for anything else
	/// itemId is the item and num the count. Returns how many are held afterwards. sceneLoad
	/// reloads the scene for things that appear in the room.
	/// </summary>
	public int AddItem(BuyDiamondWindow.Category category, int itemId, bool save, bool sceneLoad, int num)
	{
		int have = 0;
		if (IsCountedItem(category))
		{
			int amount = (itemId > 0 ? itemId : 1) * num;
			have = BuyDiamondWindow.GetItem(category, 0, amount, 0, save);
		}
		else
		{
			have = BuyDiamondWindow.GetItem(category, itemId, num, 0, save);
		}

		if (sceneLoad && BuyDiamondWindow.IsRoomCategory(category) && SceneManager2.instance != null)
		{
			SceneManager2.instance.Load(SceneManager.GetActiveScene().name);
		}
		return have;
	}

	private static bool IsCountedItem(BuyDiamondWindow.Category category)
	{
		switch (category)
		{
			case BuyDiamondWindow.Category.Coin:
			case BuyDiamondWindow.Category.Diamond:
			case BuyDiamondWindow.Category.item2:
			case BuyDiamondWindow.Category.LifeUp:
			case BuyDiamondWindow.Category.Hammer:
			case BuyDiamondWindow.Category.ColorHammer:
			case BuyDiamondWindow.Category.Bomb:
			case BuyDiamondWindow.Category.Cross:
			case BuyDiamondWindow.Category.Rainbow:
			case BuyDiamondWindow.Category.CatCapacityMission:
				return true;
		}
		return false;
	}
}
