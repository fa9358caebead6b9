using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// アイテム購入ウィンドウ. BuyDiamondButton.OpenBuyWindow opens it for one item; its statics give
/// every reward (GetItem), draw every reward icon (SetSpriteName) and send the item log.
/// </summary>
public class BuyDiamondWindow : MonoBehaviour
{
	/// <summary>
	/// 報酬・商品のカテゴリー. The numbers are what the server sends (presents, roulette e_cat,
	/// login bonus), so they are fixed. Cat to CatEffect are ORMAccess.CategoryType + 40 (BoxWindow
	/// and MainManager convert by that offset), and 31 to 69 are the things that appear in the
	/// room (RouletteManager gives those with a scene reload). The lower-case names are the
	/// roulette tables' names for the same numbers.
	/// </summary>
	public enum Category
	{
		None			= 0,

		Coin			= 1,	// コイン
		Money			= Coin,
		Hammer			= 2,	// パズルのアイテム
		ColorHammer		= 3,
		Bomb			= 4,
		LifeUp			= 5,	// ハート
		heart			= LifeUp,
		Cross			= 6,
		Rainbow			= 7,

		Food			= 11,	// 食べ物・植物 (mst_item)
		Recipe			= 12,	// レシピ
		FeatherToy		= 13,	// 猫じゃらし
		CatCapacityMission	= 14,	// 猫の配置上限 +1

		Diamond			= 21,	// ダイヤ
		DIA				= Diamond,
		item			= Diamond,
		item2			= 22,	// ルーレットのもう一つの景品 (given as diamonds)
		ShopItemCoin	= 23,	// 値段のアイコン
		ShopItemCheese	= 24,

		Post			= 31,	// 旧版の部屋の物 (no store in this version)
		Hurdle			= 32,
		Wheel			= 33,

		Cat				= 41,	// 猫
		cat				= Cat,
		Building		= 42,	// 家具
		Maker			= 43,
		Decoration		= 44,
		Interior		= 45,
		Goods			= 46,
		Shop			= 47,
		Order			= 48,
		Slide			= 51,
		Swing			= 52,
		CatEffect		= 60,	// ネコパワー

		collection		= 71,	// 図鑑 (collection to comic: given on the roulette's scene change)
		Collection		= 73,
		cds				= Collection,
		DressUpGacha	= 75,	// 着せかえ (itemId = DressUp.Type, num = item number)
		comic			= 79,
	}

	/// <summary>
	/// 値段の通貨 (moneyType of the masters and the friend shop).
	/// </summary>
	public enum MoneyType
	{
		Coin		= 0,
		Gold		= 1,	// ダイヤ
		WaterDrop	= 2,	// フレンドポイント
	}

	/// <summary>
	/// メーカーの種類 (Mst_Building.type of a maker; 1 kitchen and 2 planter are
	/// Global.MakerBuildingCategory).
	/// </summary>
	public enum MakerType
	{
		Advanced	= 3,	// 上級メーカー: makes the items of its colour
	}

	// 部屋に置く物 (given with a scene reload by the roulette)
	private const int RoomCategoryMin = 31;
	private const int RoomCategoryMax = 69;
	// ORMAccess.CategoryType = Category - 40
	private const int CategoryTypeOffset = 40;

	private const string TabNewKey = "ShopTabNewFlag_";
	private static readonly Color GrayColor = new Color(0.4f, 0.4f, 0.4f, 1f);

	// 今開いている商品
	public BuyDiamondButton.ItemType itemType = BuyDiamondButton.ItemType.Max;

	// お金が足りない時
	public BuyCheckWindow checkWindow;

	[SerializeField] private MessageWindow messageWindow;
	[SerializeField] private UISprite itemSprite;
	[SerializeField] private UILabel itemNumLabel;
	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private UISprite currencySprite;
	[SerializeField] private UILabel priceLabel;

	private BuyDiamondButton currentButton;

	#region ウィンドウ

	/// <summary>
	/// 購入確認を開く (BuyDiamondButton.OpenBuyWindow).
	/// </summary>
	public void Open(BuyDiamondButton button)
	{
		if (button == null)
		{
			return;
		}
		currentButton = button;
		itemType = button.itemType;

		BuyDiamondButton.BuyItem buyItem = BuyDiamondButton.GetBuyItem(itemType);
		if (itemSprite != null && buyItem != null && !string.IsNullOrEmpty(buyItem.itemSpriteName))
		{
			itemSprite.spriteName = buyItem.itemSpriteName;
		}
		if (itemNumLabel != null)
		{
			itemNumLabel.text = buyItem != null && buyItem.addNum > 1 ? "x" + buyItem.addNum : string.Empty;
		}
		if (descriptionLabel != null)
		{
			descriptionLabel.text = BuyDiamondButton.GetDescriptionText(itemType);
		}
		if (currencySprite != null)
		{
			currencySprite.spriteName = BuyDiamondButton.GetCurrencyType(itemType) == BuyDiamondButton.CurrencyType.Coin ? "coin" : "diamond";
		}
		if (priceLabel != null)
		{
			priceLabel.text = BuyDiamondButton.GetPriceButton(itemType).ToString();
		}

		if (messageWindow != null)
		{
			messageWindow.openFlag = true;
		}
	}

	/// <summary>
	/// ボタン：購入. The price is taken and the item given only when the money is there; otherwise
	/// the shop of that money opens.
	/// </summary>
	public void ClickBuy()
	{
		if (currentButton == null)
		{
			return;
		}
		if (!CheckCurrency(true, itemType))
		{
			return;
		}

		currentButton.MinusPrice();
		currentButton.BuySccessItem();
		if (BuyDiamondButton.GetCurrencyType(itemType) == BuyDiamondButton.CurrencyType.Diamond)
		{
			SoundManager.PlaySE("UseDiamond");
		}

		Close();
	}

	/// <summary>
	/// ボタン：やめる
	/// </summary>
	public void ClickCancel()
	{
		Close();
	}

	private void Close()
	{
		currentButton = null;
		itemType = BuyDiamondButton.ItemType.Max;
		if (messageWindow != null)
		{
			messageWindow.openFlag = false;
		}
	}

	/// <summary>
	/// 商品の値段が払えるか.
	/// </summary>
	public bool CheckCurrency(bool openShop, BuyDiamondButton.ItemType type)
	{
		return CheckCurrency(openShop, BuyDiamondButton.GetCurrencyType(type), BuyDiamondButton.GetPriceButton(type));
	}

	/// <summary>
	/// お金が足りているか. Only checks: the caller takes the price itself once the purchase goes
	/// through. When the money is short and openShop is set, the coin or diamond shop opens.
	/// </summary>
	public bool CheckCurrency(bool openShop, BuyDiamondButton.CurrencyType currencyType, int price)
	{
		if (price <= GetCurrencyNum(currencyType))
		{
			return true;
		}

		if (openShop && checkWindow != null && currencyType != BuyDiamondButton.CurrencyType.item)
		{
			checkWindow.SetCurrencyType(currencyType);
			checkWindow.ClickCheckWindow();
		}
		return false;
	}

	private static int GetCurrencyNum(BuyDiamondButton.CurrencyType currencyType)
	{
		if (SaveData.instance == null || SaveData.instance.data == null)
		{
			return 0;
		}
		switch (currencyType)
		{
			case BuyDiamondButton.CurrencyType.Coin:
				return SaveData.instance.data.coinNum;
			case BuyDiamondButton.CurrencyType.Diamond:
				return SaveData.instance.data.diamondPoint;
		}
		// 物で払う値段は持ち物がわからないので足りない扱い
		return 0;
	}

	#endregion

	#region アイテム付与

	/// <summary>
	/// 部屋に置く物か (31 to 69).
	/// </summary>
	public static bool IsRoomCategory(Category category)
	{
		return (int)category >= RoomCategoryMin && (int)category <= RoomCategoryMax;
	}

	/// <summary>
	/// 家具か (a Tbl_User_Item row of ORMAccess.CategoryType = category - 40).
	/// </summary>
	public static bool IsFurniture(Category category)
	{
		return category == Category.Building || category == Category.Maker || category == Category.Decoration
			|| category == Category.Interior || category == Category.Goods;
	}

	/// <summary>
	/// アイテムを付与する. num copies of itemId go to the store of the category: the save data for
	/// money and puzzle items, the city item lists for food, recipes and toys, Tbl_User_Item for
	/// cats, furniture (into the box) and cat powers. The return value is how many the player holds
	/// afterwards. scale is the size of a given cat; save writes the save file at once.
	/// </summary>
	public static int GetItem(Category category, int itemId, int num = 1, int scale = 0, bool save = false)
	{
		return GetItem(category, itemId, num, scale, save, ORMAccess.UseFlagType.Get);
	}

	/// <summary>
	/// The same with the use_flag a new furniture row gets (Get = in the box, Cage1 = placed).
	/// </summary>
	public static int GetItem(Category category, int itemId, int num, int scale, bool save, ORMAccess.UseFlagType furnitureUseFlag)
	{
		if (SaveData.instance == null || SaveData.instance.data == null)
		{
			return 0;
		}

		int have = 0;
		switch (category)
		{
			case Category.Coin:
			case Category.ShopItemCoin:
				SaveData.instance.data.coinNum += num;
				have = SaveData.instance.data.coinNum;
				break;
			case Category.Diamond:
			case Category.item2:
			case Category.ShopItemCheese:
				SaveData.instance.data.diamondPoint += num;
				have = SaveData.instance.data.diamondPoint;
				break;
			case Category.LifeUp:
				SaveData.instance.data.chancePoint += num;
				have = SaveData.instance.data.chancePoint;
				break;
			case Category.Hammer:
				SaveData.instance.data.hammerPoint += num;
				have = SaveData.instance.data.hammerPoint;
				break;
			case Category.Bomb:
				SaveData.instance.data.bombPoint += num;
				have = SaveData.instance.data.bombPoint;
				break;
			case Category.Cross:
				SaveData.instance.data.crossPoint += num;
				have = SaveData.instance.data.crossPoint;
				break;
			case Category.Rainbow:
			case Category.ColorHammer:
				// 色をまとめて消すアイテム: the same stock as the rainbow
				SaveData.instance.data.rainbowPoint += num;
				have = SaveData.instance.data.rainbowPoint;
				break;
			case Category.CatCapacityMission:
				SaveData.instance.data.catCapacityAdd += num;
				have = SaveData.instance.GetCatCapacity();
				break;

			case Category.Food:
				SaveData.instance.AddItemCityFromItemId(itemId, num, true);
				have = SaveData.instance.GetItemCityNumFromItemId(itemId);
				break;
			case Category.Recipe:
			{
				Mst_Recipe recipe = GetRecipe(itemId);
				if (recipe != null)
				{
					SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.recipe, recipe.id, 1, true);
					have = 1;
				}
				break;
			}
			case Category.FeatherToy:
				SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.featherToy, itemId, num, true);
				have = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.featherToy, itemId);
				break;

			case Category.Cat:
				for (int i = 0; i < num; i++)
				{
					if (MainManager.instance != null)
					{
						MainManager.instance.GetCatGift(ORMAccess.CategoryType.Cat, itemId, scale);
					}
					else
					{
						bool sold;
						int identityNo = GetIdentityNo(ORMAccess.CategoryType.Cat, itemId, out sold);
						SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, itemId, 0, 0, identityNo, scale, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);
					}
				}
				SaveData.instance.LoadUserCat();
				have = CountRows(ORMAccess.CategoryType.Cat, itemId);
				break;

			case Category.Building:
			case Category.Maker:
			case Category.Decoration:
			case Category.Interior:
			case Category.Goods:
			case Category.CatEffect:
			{
				ORMAccess.CategoryType categoryType = ToCategoryType(category);
				for (int i = 0; i < num; i++)
				{
					bool sold;
					int identityNo = GetIdentityNo(categoryType, itemId, out sold);
					// ネコパワーは箱に入らない: it is held unequipped (state01 0)
					ORMAccess.UseFlagType useFlag = category == Category.CatEffect ? ORMAccess.UseFlagType.Get : furnitureUseFlag;
					if (sold)
					{
						SaveData.instance.oRMAccess.UpdateDataItem(categoryType, itemId, identityNo, useFlag);
					}
					else
					{
						SaveData.instance.oRMAccess.InsertDataItem(categoryType, itemId, 0, 0, identityNo, 0, 0, 0, 0, 0, 0, 0, useFlag);
					}
				}
				have = CountRows(categoryType, itemId);
				break;
			}

			case Category.Collection:
			{
				List<int> list = SaveData.instance.collectionNumList;
				if (list == null || itemId <= 0)
				{
					break;
				}
				while (list.Count < itemId)
				{
					list.Add(0);
				}
				// A prize row gives a piece with a count of 0: that is one piece.
				list[itemId - 1] += (num > 0 ? num : 1);
				have = list[itemId - 1];
				break;
			}
			case Category.DressUpGacha:
				have = AddDress((DressUp.Type)itemId, num);
				break;

			default:
				// 対応していないカテゴリー
				return 0;
		}

		if (save)
		{
			SaveData.instance.Save();
		}
		return have;
	}

	/// <summary>
	/// 持っている数 (the same stores as GetItem).
	/// </summary>
	public static int GetItemNum(Category category, int itemId)
	{
		if (SaveData.instance == null || SaveData.instance.data == null)
		{
			return 0;
		}
		switch (category)
		{
			case Category.Coin:
				return SaveData.instance.data.coinNum;
			case Category.Diamond:
				return SaveData.instance.data.diamondPoint;
			case Category.LifeUp:
				return SaveData.instance.data.chancePoint;
			case Category.Hammer:
				return SaveData.instance.data.hammerPoint;
			case Category.Bomb:
				return SaveData.instance.data.bombPoint;
			case Category.Cross:
				return SaveData.instance.data.crossPoint;
			case Category.Rainbow:
			case Category.ColorHammer:
				return SaveData.instance.data.rainbowPoint;
			case Category.Food:
				return SaveData.instance.GetItemCityNumFromItemId(itemId);
			case Category.FeatherToy:
				return SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.featherToy, itemId);
		}
		return 0;
	}

	/// <summary>
	/// ORMAccess.CategoryType of a room category (Cat to CatEffect).
	/// </summary>
	public static ORMAccess.CategoryType ToCategoryType(Category category)
	{
		return (ORMAccess.CategoryType)((int)category - CategoryTypeOffset);
	}

	/// <summary>
	/// 次の個体番号. A sold copy's number is used again (and sold is set); otherwise the highest
	/// number plus 1, as MainManager.GetIdentityNoWithUseFlagSell does.
	/// </summary>
	private static int GetIdentityNo(ORMAccess.CategoryType categoryType, int itemId, out bool sold)
	{
		sold = false;
		int identityNo = 0;
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(categoryType, itemId);
		if (list == null)
		{
			return identityNo;
		}
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i] == null)
			{
				continue;
			}
			if (list[i].use_flag == (int)ORMAccess.UseFlagType.Sell)
			{
				sold = true;
				return list[i].state03;
			}
			if (identityNo <= list[i].state03)
			{
				identityNo = list[i].state03 + 1;
			}
		}
		return identityNo;
	}

	private static int CountRows(ORMAccess.CategoryType categoryType, int itemId)
	{
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(categoryType, itemId);
		int count = 0;
		if (list != null)
		{
			for (int i = 0, max = list.Count; i < max; i++)
			{
				if (list[i] != null && list[i].use_flag != (int)ORMAccess.UseFlagType.Sell)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// A reward names a recipe by the food it makes or by the recipe id.
	/// </summary>
	private static Mst_Recipe GetRecipe(int itemId)
	{
		Mst_Recipe recipe = SaveData.instance.GetRecipeFromItemId(itemId);
		if (recipe == null && SaveData.instance.mstRecipeList != null)
		{
			recipe = SaveData.instance.mstRecipeList.Find(r => r != null && r.id == itemId);
		}
		return recipe;
	}

	// 着せかえ: a worn item is kept negative
	private static int AddDress(DressUp.Type type, int itemNo)
	{
		List<int> list = null;
		switch (type)
		{
			case DressUp.Type.head:		list = SaveData.instance.headDressList;		break;
			case DressUp.Type.face:		list = SaveData.instance.faceDressList;		break;
			case DressUp.Type.clothes:	list = SaveData.instance.clothesDressList;	break;
		}
		if (list == null || itemNo <= 0)
		{
			return 0;
		}
		while (list.Count < itemNo)
		{
			list.Add(0);
		}
		list[itemNo - 1] += list[itemNo - 1] < 0 ? -1 : 1;
		return Mathf.Abs(list[itemNo - 1]);
	}

	#endregion

	#region 表示

	/// <summary>
	/// 報酬のアイコン. Sets the atlas and sprite of the category's item and returns the sprite
	/// name, which is empty for a category this version cannot give. gray darkens a locked reward.
	/// </summary>
	public static string SetSpriteName(UISprite sprite, Category category, int itemId, bool gray = false)
	{
		if (sprite == null)
		{
			return string.Empty;
		}

		string spriteName;
		if (category == Category.Cat)
		{
			CatManager.SetImageNGUI(sprite, itemId);
			spriteName = sprite.spriteName;
		}
		else
		{
			UIAtlas atlas = GetItemAtlas(category, itemId);
			if (atlas != null)
			{
				sprite.atlas = atlas;
			}
			spriteName = GetItemSpriteName(category, itemId);
			sprite.spriteName = spriteName;
		}

		Color color = gray ? GrayColor : Color.white;
		color.a = sprite.alpha;
		sprite.color = color;
		return spriteName;
	}

	/// <summary>
	/// 報酬のスプライト名 (empty when the category has no icon).
	/// </summary>
	public static string GetItemSpriteName(Category category, int itemId)
	{
		switch (category)
		{
			case Category.Coin:
			case Category.ShopItemCoin:
				return "coin";
			case Category.Diamond:
			case Category.item2:
			case Category.ShopItemCheese:
				return "diamond";
			case Category.LifeUp:
				return "life_0";
			case Category.Hammer:
				return "shop_icon_hammer_1";
			case Category.ColorHammer:
				return "shop_icon_colorhammer_1";
			case Category.Bomb:
				return "shop_icon_bomb_1";
			case Category.Cross:
				return "shop_icon_cross_1";
			case Category.Rainbow:
				return "shop_icon_rainbow_1";
			case Category.CatCapacityMission:
				return "shop_icon_cat_1";

			case Category.Food:
				return "item_" + itemId;
			case Category.Recipe:
			{
				Mst_Recipe recipe = SaveData.instance != null ? GetRecipe(itemId) : null;
				return recipe != null ? "item_" + recipe.item_id : string.Empty;
			}
			case Category.FeatherToy:
				return FeatherToyManager.GetImageNameNGUI(itemId);

			case Category.Building:
			case Category.Maker:
			case Category.Decoration:
			case Category.Interior:
			case Category.Goods:
				return FurnitureManager.GetBuildingSpriteName((ORMAccessMst.BuildingCategory)((int)category - (int)Category.Building), itemId, false);
			case Category.CatEffect:
				return CatEffectWindow.SpriteName + itemId;

			case Category.Collection:
				// 図鑑は4つずつ並ぶ: id 6 is the second row, second column
				return itemId > 0 ? CollectionItem.ImageName + ((itemId - 1) / 4 + 1) + "_" + ((itemId - 1) % 4 + 1) : string.Empty;
			case Category.DressUpGacha:
				return "dress_" + ((DressUp.Type)itemId).ToString();
		}
		return string.Empty;
	}

	private static UIAtlas GetItemAtlas(Category category, int itemId)
	{
		if (MainManager.instance == null || MainManager.instance.atlasList == null)
		{
			return null;
		}
		AtlasList atlasList = MainManager.instance.atlasList;
		switch (category)
		{
			case Category.Food:
				return atlasList.GetItemAtlas(SaveData.instance != null ? SaveData.instance.GetMstItem(itemId) : null);
			case Category.Recipe:
			{
				Mst_Recipe recipe = SaveData.instance != null ? GetRecipe(itemId) : null;
				return atlasList.GetItemAtlas(recipe != null ? SaveData.instance.GetMstItem(recipe.item_id) : null);
			}
			case Category.Building:
			case Category.Maker:
			case Category.Decoration:
			case Category.Interior:
			case Category.Goods:
			{
				Mst_Building building = SaveData.instance != null ? SaveData.instance.GetMstBuilding(itemId) : null;
				return building != null ? atlasList.GetBuildingAtlas(building) : atlasList.GetBuildingAtlas(itemId);
			}
			case Category.CatEffect:
				return atlasList.GetCatEffectAtlas(SaveData.instance != null ? SaveData.instance.GetMstCatEffect(itemId) : null);
			case Category.Collection:
				return atlasList.collectionAtlas;
		}
		return atlasList.normalSprite != null ? atlasList.normalSprite.atlas : null;
	}

	/// <summary>
	/// 報酬の名前.
	/// </summary>
	public static string GetItemNameCity(Category category, int itemId)
	{
		switch (category)
		{
			case Category.Coin:
			case Category.ShopItemCoin:
				return LocalizationCustom.Get("85", LocalizationCustom.LocalizeType.Normal);
			case Category.Diamond:
			case Category.item2:
			case Category.ShopItemCheese:
				return LocalizationCustom.Get("49", LocalizationCustom.LocalizeType.Normal);
			case Category.LifeUp:
				return LocalizationCustom.Get("301", LocalizationCustom.LocalizeType.Normal);
		}

		if (SaveData.instance != null)
		{
			switch (category)
			{
				case Category.Food:
					return SaveData.instance.GetMstItemName(itemId);
				case Category.Recipe:
				{
					Mst_Recipe recipe = GetRecipe(itemId);
					return recipe != null ? recipe.GetName(LocalizationCustom.LocalizeType.Normal) : string.Empty;
				}
				case Category.FeatherToy:
				{
					Mst_Feather_Toy toy = SaveData.instance.GetFeatherToyFromId(itemId);
					return toy != null ? LocalizationCustom.Get(toy.name, LocalizationCustom.LocalizeType.Normal) : string.Empty;
				}
				case Category.Cat:
					return SaveData.instance.GetMstCat(itemId).GetName(LocalizationCustom.LocalizeType.Normal);
				case Category.Building:
				case Category.Maker:
				case Category.Decoration:
				case Category.Interior:
				case Category.Goods:
				{
					Mst_Building building = SaveData.instance.GetMstBuilding(itemId);
					return building != null ? building.GetName(LocalizationCustom.LocalizeType.Normal) : string.Empty;
				}
			}
		}

		// パズルのアイテムなど: "category" + number
		return LocalizationCustom.Get("category" + (int)category, LocalizationCustom.LocalizeType.Normal);
	}

	/// <summary>
	/// サーバーに送る家具データのキー (building, maker, decoration, interior, goods ...).
	/// </summary>
	public static string GetItemPost(Category category)
	{
		switch (category)
		{
			case Category.Building:		return "building";
			case Category.Maker:		return "maker";
			case Category.Decoration:	return "decoration";
			case Category.Interior:		return "interior";
			case Category.Goods:		return "goods";
			case Category.Shop:			return "shop";
			case Category.Order:		return "order";
			case Category.CatEffect:	return "cat_effect";
		}
		return string.Empty;
	}

	/// <summary>
	/// このバージョンで受け取れないプレゼント.
	/// </summary>
	public static void NotSupport(UISprite icon, UILabel textLabel)
	{
		if (icon != null)
		{
			icon.spriteName = string.Empty;
		}
		if (textLabel != null)
		{
			textLabel.text = LocalizationCustom.Get("notsupport", LocalizationCustom.LocalizeType.Normal);
		}
	}

	#endregion

	#region ショップのタブ

	/// <summary>
	/// ショップのタブに新しい家具があるか: a released building of the category whose new_flag is
	/// above the one last seen on that tab.
	/// </summary>
	public static bool GetTabIsNew(Category category)
	{
		return GetNewestFlag(category) > PlayerPrefs.GetInt(TabNewKey + (int)category, 0);
	}

	/// <summary>
	/// タブを見た: remembers the newest new_flag of the category.
	/// </summary>
	public static void UpdateTabKeyValue(Category category)
	{
		PlayerPrefs.SetInt(TabNewKey + (int)category, GetNewestFlag(category));
		PlayerPrefs.Save();
	}

	private static int GetNewestFlag(Category category)
	{
		if (SaveData.instance == null || !IsFurniture(category))
		{
			return 0;
		}
		int level = SaveData.instance.GetCurrentLevelNum();
		int newest = 0;
		List<Mst_Building> list = SaveData.instance.GetBuildingList(category);
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i] != null && list[i].release_lv <= level && list[i].new_flag > newest)
			{
				newest = list[i].new_flag;
			}
		}
		return newest;
	}

	#endregion

	#region ログ

	/// <summary>
	/// アイテムのログをサーバーに送る (/history/insertUserItems). code is the log kind (a Category
	/// number, or 55 toy, 57 cat power, 88 shortening, 94 friend shop, 98 sticker, 99 sale ...);
	/// the eight values follow the caller's order: app type or id, item id, volume, an extra value,
	/// payment effect, payment value, money before and money after.
	/// </summary>
	public static void SendUserItemsData(int code, int appType, int itemId, int itemVolume, int itemValue, int paymentEffect, int paymentValue, int before, int after)
	{
		JsonOperation jo = JsonManager.Create(URL.InsertUserItems, null, null, null, new string[] {
			Post.DeviceID, Global.deviceId,
			Post.ItemCategory, code.ToString(),
			"app_type", appType.ToString(),
			Post.ItemId, itemId.ToString(),
			"item_volume", itemVolume.ToString(),
			Post.ItemRank, itemValue.ToString(),
			"payment_effect", paymentEffect.ToString(),
			"payment_value", paymentValue.ToString(),
			Post.CoinBefore, before.ToString(),
			Post.CoinAfter, after.ToString(),
			Post.AppVerStr, Post.AppVer });
		if (jo != null)
		{
			jo.Start();
		}
	}

	#endregion
}
