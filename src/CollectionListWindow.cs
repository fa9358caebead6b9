/*
 * Runs the collection screens. Static tables map each collection id to three count thresholds and
 * a reward row. The window turns saved counts into ranks 0 to 3, shows flower, food and
 * furniture-color lists with details, and grants rewards for ranks not yet claimed. Counts live in
 * SaveData under the collection category and claimed ranks under collectionRank, both keyed by
 * collection id: ConvertToCollectionId derives it from item ids, and furniture colors use 40 +
 * color. Start records the instance, recounts owned furniture with SetFurniture, then UpdateFlag
 * lights a badge wherever a reached rank exceeds the claimed one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectionListWindow : MonoBehaviour
{
	/// <summary>
	/// Thresholds for one collection id: a count at or above rankNVolume reaches rank N. rewardId
	/// selects the CollectionReward row granted as ranks are claimed.
	/// </summary>
	public class CollectionRank
	{
		public int itemId;

		public int rewardId;

		public int rank1Volume;

		public int rank2Volume;

		public int rank3Volume;

		public CollectionRank()
		{
		}

		public CollectionRank(int itemId, int rewardId, int rank1Volume, int rank2Volume, int rank3Volume)
		{
			this.itemId = itemId;
			this.rewardId = rewardId;
			this.rank1Volume = rank1Volume;
			this.rank2Volume = rank2Volume;
			this.rank3Volume = rank3Volume;
		}
	}

	/// <summary>
	/// One reward row holding a category, item and volume for each of the three ranks. Rows are
	/// found by rewardId through GetCollectionReward.
	/// </summary>
	public class CollectionReward
	{
		public class Reward
		{
			public BuyDiamondWindow.Category rankCategory;

			public int rankItem;

			public int rankVolume;

			public Reward(BuyDiamondWindow.Category rankCategory, int rankItem, int rankVolume)
			{
				this.rankCategory = rankCategory;
				this.rankItem = rankItem;
				this.rankVolume = rankVolume;
			}
		}

		public int rewardId;

		public BuyDiamondWindow.Category rank1Category;

		public int rank1Item;

		public int rank1Volume;

		public BuyDiamondWindow.Category rank2Category;

		public int rank2Item;

		public int rank2Volume;

		public BuyDiamondWindow.Category rank3Category;

		public int rank3Item;

		public int rank3Volume;

		/// <summary>
		/// Builds a new three-entry array on every access, so index i holds the reward for rank i +
		/// 1. The reward loops index it by claimed rank: claimed 1 and reached 3 read indices 1 and
		/// 2.
		/// </summary>
		public Reward[] rewards
		{
			get
			{
				return new Reward[3]
				{
					new Reward(rank1Category, rank1Item, rank1Volume),
					new Reward(rank2Category, rank2Item, rank2Volume),
					new Reward(rank3Category, rank3Item, rank3Volume)
				};
			}
		}

		public CollectionReward()
		{
		}

		public CollectionReward(int rewardId, BuyDiamondWindow.Category rank1Category, int rank1Item, int rank1Volume, BuyDiamondWindow.Category rank2Category, int rank2Item, int rank2Volume, BuyDiamondWindow.Category rank3Category, int rank3Item, int rank3Volume)
		{
			this.rewardId = rewardId;
			this.rank1Category = rank1Category;
			this.rank1Item = rank1Item;
			this.rank1Volume = rank1Volume;
			this.rank2Category = rank2Category;
			this.rank2Item = rank2Item;
			this.rank2Volume = rank2Volume;
			this.rank3Category = rank3Category;
			this.rank3Item = rank3Item;
			this.rank3Volume = rank3Volume;
		}
	}

	/// <summary>
	/// Set in Start. The static wrappers do nothing while it is null, so calls arriving before the
	/// window has started are dropped.
	/// </summary>
	private static CollectionListWindow Instance = null;

	/// <summary>
	/// Ranks run from 0 to this value; GetRank returns at most 3, and the list totals multiply
	/// entry counts by the literal 3.
	/// </summary>
	public const int MaxRank = 3;

	/// <summary>
	/// Matches the id boundary 40 that the methods write as a literal: ids above it are shifted by
	/// ConvertToCollectionId, and 40 + color forms the furniture ids 41 to 56.
	/// </summary>
	public const int OldItemNum = 40;

	/// <summary>
	/// Keyed by collection id. Ids 1 to 20 share reward row 1 and 21 to 40 share row 2, with
	/// thresholds stepping down across each block. Ids 41 to 56 are the sixteen furniture colors,
	/// each with its own reward row 3 to 18 and thresholds 5, 10 and 14.
	/// </summary>
	public static readonly List<CollectionRank> CollectionRankList = new List<CollectionRank>
	{
		new CollectionRank(1, 1, 15, 75, 150),
		new CollectionRank(2, 1, 15, 75, 150),
		new CollectionRank(3, 1, 15, 75, 150),
		new CollectionRank(4, 1, 15, 75, 150),
		new CollectionRank(5, 1, 15, 75, 150),
		new CollectionRank(6, 1, 10, 50, 100),
		new CollectionRank(7, 1, 10, 50, 100),
		new CollectionRank(8, 1, 10, 50, 100),
		new CollectionRank(9, 1, 10, 50, 100),
		new CollectionRank(10, 1, 10, 50, 100),
		new CollectionRank(11, 1, 5, 30, 60),
		new CollectionRank(12, 1, 5, 30, 60),
		new CollectionRank(13, 1, 5, 30, 60),
		new CollectionRank(14, 1, 5, 30, 60),
		new CollectionRank(15, 1, 5, 30, 60),
		new CollectionRank(16, 1, 3, 15, 50),
		new CollectionRank(17, 1, 3, 15, 50),
		new CollectionRank(18, 1, 3, 15, 50),
		new CollectionRank(19, 1, 3, 15, 50),
		new CollectionRank(20, 1, 3, 15, 50),
		new CollectionRank(21, 2, 10, 50, 100),
		new CollectionRank(22, 2, 10, 50, 100),
		new CollectionRank(23, 2, 10, 50, 100),
		new CollectionRank(24, 2, 10, 50, 100),
		new CollectionRank(25, 2, 10, 50, 100),
		new CollectionRank(26, 2, 5, 30, 60),
		new CollectionRank(27, 2, 5, 30, 60),
		new CollectionRank(28, 2, 5, 30, 60),
		new CollectionRank(29, 2, 5, 30, 60),
		new CollectionRank(30, 2, 5, 30, 60),
		new CollectionRank(31, 2, 3, 15, 50),
		new CollectionRank(32, 2, 3, 15, 50),
		new CollectionRank(33, 2, 3, 15, 50),
		new CollectionRank(34, 2, 3, 15, 50),
		new CollectionRank(35, 2, 3, 15, 50),
		new CollectionRank(36, 2, 3, 15, 50),
		new CollectionRank(37, 2, 3, 15, 50),
		new CollectionRank(38, 2, 3, 15, 50),
		new CollectionRank(39, 2, 3, 15, 50),
		new CollectionRank(40, 2, 3, 15, 50),
		new CollectionRank(41, 3, 5, 10, 14),
		new CollectionRank(42, 4, 5, 10, 14),
		new CollectionRank(43, 5, 5, 10, 14),
		new CollectionRank(44, 6, 5, 10, 14),
		new CollectionRank(45, 7, 5, 10, 14),
		new CollectionRank(46, 8, 5, 10, 14),
		new CollectionRank(47, 9, 5, 10, 14),
		new CollectionRank(48, 10, 5, 10, 14),
		new CollectionRank(49, 11, 5, 10, 14),
		new CollectionRank(50, 12, 5, 10, 14),
		new CollectionRank(51, 13, 5, 10, 14),
		new CollectionRank(52, 14, 5, 10, 14),
		new CollectionRank(53, 15, 5, 10, 14),
		new CollectionRank(54, 16, 5, 10, 14),
		new CollectionRank(55, 17, 5, 10, 14),
		new CollectionRank(56, 18, 5, 10, 14)
	};

	/// <summary>
	/// Rows 1 and 2 give diamonds at every rank. Rows 3 to 18, used by the furniture colors, give
	/// coins at ranks 1 and 2 and a single Goods item at rank 3, whose building name
	/// OpenFurnitureDetail shows.
	/// </summary>
	public static readonly List<CollectionReward> CollectionRewardList = new List<CollectionReward>
	{
		new CollectionReward(1, BuyDiamondWindow.Category.Diamond, 1, 1, BuyDiamondWindow.Category.Diamond, 1, 1, BuyDiamondWindow.Category.Diamond, 1, 2),
		new CollectionReward(2, BuyDiamondWindow.Category.Diamond, 1, 1, BuyDiamondWindow.Category.Diamond, 1, 2, BuyDiamondWindow.Category.Diamond, 1, 3),
		new CollectionReward(3, BuyDiamondWindow.Category.Coin, 2, 78, BuyDiamondWindow.Category.Coin, 2, 195, BuyDiamondWindow.Category.Goods, 502, 1),
		new CollectionReward(4, BuyDiamondWindow.Category.Coin, 2, 162, BuyDiamondWindow.Category.Coin, 2, 405, BuyDiamondWindow.Category.Goods, 503, 1),
		new CollectionReward(5, BuyDiamondWindow.Category.Coin, 2, 324, BuyDiamondWindow.Category.Coin, 2, 810, BuyDiamondWindow.Category.Goods, 504, 1),
		new CollectionReward(6, BuyDiamondWindow.Category.Coin, 2, 648, BuyDiamondWindow.Category.Coin, 2, 1620, BuyDiamondWindow.Category.Goods, 505, 1),
		new CollectionReward(7, BuyDiamondWindow.Category.Coin, 2, 1080, BuyDiamondWindow.Category.Coin, 2, 2700, BuyDiamondWindow.Category.Goods, 506, 1),
		new CollectionReward(8, BuyDiamondWindow.Category.Coin, 2, 1620, BuyDiamondWindow.Category.Coin, 2, 4050, BuyDiamondWindow.Category.Goods, 507, 1),
		new CollectionReward(9, BuyDiamondWindow.Category.Coin, 2, 2268, BuyDiamondWindow.Category.Coin, 2, 5670, BuyDiamondWindow.Category.Goods, 508, 1),
		new CollectionReward(10, BuyDiamondWindow.Category.Coin, 2, 3024, BuyDiamondWindow.Category.Coin, 2, 7560, BuyDiamondWindow.Category.Goods, 509, 1),
		new CollectionReward(11, BuyDiamondWindow.Category.Coin, 2, 3888, BuyDiamondWindow.Category.Coin, 2, 9720, BuyDiamondWindow.Category.Goods, 510, 1),
		new CollectionReward(12, BuyDiamondWindow.Category.Coin, 2, 4860, BuyDiamondWindow.Category.Coin, 2, 12150, BuyDiamondWindow.Category.Goods, 511, 1),
		new CollectionReward(13, BuyDiamondWindow.Category.Coin, 2, 5940, BuyDiamondWindow.Category.Coin, 2, 14850, BuyDiamondWindow.Category.Goods, 512, 1),
		new CollectionReward(14, BuyDiamondWindow.Category.Coin, 2, 7128, BuyDiamondWindow.Category.Coin, 2, 17820, BuyDiamondWindow.Category.Goods, 513, 1),
		new CollectionReward(15, BuyDiamondWindow.Category.Coin, 2, 8424, BuyDiamondWindow.Category.Coin, 2, 21060, BuyDiamondWindow.Category.Goods, 514, 1),
		new CollectionReward(16, BuyDiamondWindow.Category.Coin, 2, 9828, BuyDiamondWindow.Category.Coin, 2, 24570, BuyDiamondWindow.Category.Goods, 515, 1),
		new CollectionReward(17, BuyDiamondWindow.Category.Coin, 2, 11340, BuyDiamondWindow.Category.Coin, 2, 28350, BuyDiamondWindow.Category.Goods, 516, 1),
		new CollectionReward(18, BuyDiamondWindow.Category.Coin, 2, 12960, BuyDiamondWindow.Category.Coin, 2, 32400, BuyDiamondWindow.Category.Goods, 517, 1)
	};

	[SerializeField]
	private MessageWindow categoryWindow;

	/// <summary>
	/// Badges set by UpdateFlag when any flower, food or furniture entry has a reached rank above
	/// its claimed rank. Their active states also drive the shared collection notice.
	/// </summary>
	[SerializeField]
	private GameObject planterFlag;

	[SerializeField]
	private GameObject foodFlag;

	[SerializeField]
	private GameObject furnitureFlag;

	[SerializeField]
	private MessageWindow listWindow;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UISprite itemIcon;

	[SerializeField]
	private UILabel itemLabel;

	[SerializeField]
	private UILabel rankLabel;

	/// <summary>
	/// Template row cloned on demand into collectionListItemList. It is activated only while the
	/// list is built, so clones start active, and hidden again afterwards.
	/// </summary>
	[SerializeField]
	private CollectionListItem collectionListItemBase;

	[SerializeField]
	private UIGrid scrollGrid;

	[SerializeField]
	private MessageWindow detailWindow;

	[SerializeField]
	private UILabel itemNamelabel;

	[SerializeField]
	private UISprite itemSprite;

	[SerializeField]
	private UILabel currentLabel;

	[SerializeField]
	private UILabel nextLabel;

	[SerializeField]
	private UISprite harvestSprite;

	[SerializeField]
	private UILabel harvestLabel;

	/// <summary>
	/// One star per rank; OpenDetail shows the first currentRank of them.
	/// </summary>
	[SerializeField]
	private GameObject[] rankStars;

	[SerializeField]
	private GameObject completeObject;

	/// <summary>
	/// Rank of the entry last shown by OpenDetail or OpenFurnitureDetail, read afterwards by
	/// OpenDetailComplete.
	/// </summary>
	private int currentRank;

	[SerializeField]
	private MessageWindow rewardWindow;

	[SerializeField]
	private UIGrid rewardGrid;

	/// <summary>
	/// Parallel slot arrays for the reward popup. Each reward step fills one slot per granted rank,
	/// up to three, and hides the leftover slots.
	/// </summary>
	[SerializeField]
	private UISprite[] rewardSprites;

	[SerializeField]
	private UILabel[] rewardLabels;

	/// <summary>
	/// Shown in the reward popup when any granted reward is a building, maker, interior, decoration
	/// or goods item.
	/// </summary>
	[SerializeField]
	private GameObject buildingObject;

	[SerializeField]
	private MessageWindow funitureListWindow;

	[SerializeField]
	private UILabel funitureItemLabel;

	[SerializeField]
	private UILabel funitureRankLabel;

	[SerializeField]
	private CollectionListItem funitureCollectionListItemBase;

	[SerializeField]
	private UIGrid funitureScrollGrid;

	[SerializeField]
	private MessageWindow funitureDetailWindow;

	[SerializeField]
	private UILabel furnitureItemNamelabel;

	[SerializeField]
	private UISprite furnitureItemSprite;

	[SerializeField]
	private UILabel furnitureNextLabel;

	[SerializeField]
	private GameObject[] furnitureRankStars;

	[SerializeField]
	private GameObject furnitureCompleteObject;

	/// <summary>
	/// Index i pairs with the i-th building returned for the selected color. The sprite name
	/// carries an _on suffix when that building is owned.
	/// </summary>
	[SerializeField]
	private UISprite[] categoryIcons;

	[SerializeField]
	private UISprite furnitureRewardIcon;

	[SerializeField]
	private UILabel furnitureRewardLabel;

	[SerializeField]
	private UILabel furnitureRewardName;

	[SerializeField]
	private GameObject furnitureLeftObject;

	[SerializeField]
	private GameObject furnitureClearObject;

	/// <summary>
	/// Pools of row instances reused across openings. Entries beyond the current list are hidden
	/// rather than destroyed.
	/// </summary>
	private List<CollectionListItem> collectionListItemList = new List<CollectionListItem>();

	private List<CollectionListItem> furnitureCollectionListItemList = new List<CollectionListItem>();

	/// <summary>
	/// SetFurniture runs before UpdateFlag so the furniture badge is computed from fresh per-color
	/// counts.
	/// </summary>
	private void Start()
	{
		Instance = this;
		SetFurniture();
		UpdateFlag();
	}

	public static void UpdateFlagStatic()
	{
		if (Instance != null)
		{
			Instance.UpdateFlag();
		}
	}

	/// <summary>
	/// Item ids 1 to 40 map to themselves. Ids from 41 up move past the furniture range 41 to 56:
	/// 41 becomes 57 and 45 becomes 61. Shifted ids have no row in CollectionRankList, so their
	/// rank lookups return null and give rank 0.
	/// </summary>
	public static int ConvertToCollectionId(int itemId)
	{
		if (itemId >= 41)
		{
			itemId += 16;
		}
		return itemId;
	}

	/// <summary>
	/// Runs three scans that each stop at the first entry whose reached rank exceeds its claimed
	/// rank, sets the matching badge, then sets the collection notice if any badge is active.
	/// Example: a count of 80 against thresholds 15, 75 and 150 reaches rank 2, so a claimed rank
	/// of 1 lights the badge.
	/// </summary>
	public void UpdateFlag()
	{
		List<Mst_Item> list = null;
		list = SaveData.instance.GetMstItemList(ORMAccessMst.MstItemCategory.plant);
		bool flag = false;
		int i = 0;
		for (int count = list.Count; i < count; i++)
		{
			CollectionRank collectionRank = GetCollectionRank(ConvertToCollectionId(list[i].id));
			int itemCityNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collection, ConvertToCollectionId(list[i].id));
			int itemCityNum2 = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collectionRank, ConvertToCollectionId(list[i].id));
			int rank = GetRank(collectionRank, itemCityNum);
			if (itemCityNum2 < rank)
			{
				flag = true;
				break;
			}
		}
		planterFlag.SetActive(flag);
		list = SaveData.instance.GetMstItemList(ORMAccessMst.MstItemCategory.food);
		flag = false;
		int j = 0;
		for (int count2 = list.Count; j < count2; j++)
		{
			// Food entries above 40 are left out, matching the filter in OpenList.
			if (list[j].id <= 40)
			{
				CollectionRank collectionRank2 = GetCollectionRank(ConvertToCollectionId(list[j].id));
				int itemCityNum3 = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collection, ConvertToCollectionId(list[j].id));
				int itemCityNum4 = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collectionRank, ConvertToCollectionId(list[j].id));
				int rank2 = GetRank(collectionRank2, itemCityNum3);
				if (itemCityNum4 < rank2)
				{
					flag = true;
					break;
				}
			}
		}
		foodFlag.SetActive(flag);
		flag = false;
		// The sixteen furniture colors use collection ids 41 to 56 directly, without
		// ConvertToCollectionId.
		for (int k = 0; k < 16; k++)
		{
			int num = 40 + k + 1;
			CollectionRank collectionRank3 = GetCollectionRank(num);
			int itemCityNum5 = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collection, num);
			int itemCityNum6 = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collectionRank, num);
			int rank3 = GetRank(collectionRank3, itemCityNum5);
			if (itemCityNum6 < rank3)
			{
				flag = true;
				break;
			}
		}
		furnitureFlag.SetActive(flag);
		UINotice.SetNotice(UINoticeType.Collection, planterFlag.activeSelf || foodFlag.activeSelf || furnitureFlag.activeSelf);
	}

	public static void SetFurnitureStatic()
	{
		if (Instance != null)
		{
			Instance.SetFurniture();
		}
	}

	/// <summary>
	/// For each color 1 to 16, counts the owned buildings of that color and stores the count as the
	/// collection value for id 40 + color. A master category of 2 is looked up as Decoration and
	/// anything else as Building. An identity number above 0 counts as owned.
	/// </summary>
	public void SetFurniture()
	{
		for (int i = 0; i < 16; i++)
		{
			List<Mst_Building> mstBuildingFromColor = SaveData.instance.GetMstBuildingFromColor(i + 1);
			int num = 0;
			int j = 0;
			for (int count = mstBuildingFromColor.Count; j < count; j++)
			{
				// Null entries in the color list are skipped and not counted.
				if (mstBuildingFromColor[j] != null)
				{
					ORMAccess.CategoryType category = ORMAccess.CategoryType.Building;
					if (mstBuildingFromColor[j].category == 2)
					{
						category = ORMAccess.CategoryType.Decoration;
					}
					if (MainManager.instance.GetIdentityNo(category, mstBuildingFromColor[j].id) > 0)
					{
						num++;
					}
				}
			}
			int itemId = 40 + i + 1;
			SaveData.instance.SetItemCity(ORMAccessMst.MstItemCategory.collection, itemId, num, true);
		}
	}

	/// <summary>
	/// Linear scan of CollectionRankList; returns the first row with the id, or null when none
	/// matches.
	/// </summary>
	public static CollectionRank GetCollectionRank(int itemId)
	{
		int i = 0;
		for (int count = CollectionRankList.Count; i < count; i++)
		{
			if (CollectionRankList[i].itemId == itemId)
			{
				return CollectionRankList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Tests thresholds from highest to lowest, so the first match is the highest rank reached.
	/// With 15, 75 and 150, a count of 75 returns 2 and a count of 14 returns 0. A null row gives
	/// 0.
	/// </summary>
	public static int GetRank(CollectionRank collectionRank, int currentNum)
	{
		if (collectionRank == null)
		{
			return 0;
		}
		if (collectionRank.rank3Volume <= currentNum)
		{
			return 3;
		}
		if (collectionRank.rank2Volume <= currentNum)
		{
			return 2;
		}
		if (collectionRank.rank1Volume <= currentNum)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Returns how many more are needed for the next rank, or 0 once rank 3 is reached or the row
	/// is null. With 15, 75 and 150: a count of 0 needs 15, 20 needs 55, and 80 needs 70.
	/// </summary>
	public static int GetNextNeed(CollectionRank collectionRank, int currentNum)
	{
		if (collectionRank == null)
		{
			return 0;
		}
		if (collectionRank.rank3Volume <= currentNum)
		{
			return 0;
		}
		if (collectionRank.rank2Volume <= currentNum)
		{
			return collectionRank.rank3Volume - currentNum;
		}
		if (collectionRank.rank1Volume <= currentNum)
		{
			return collectionRank.rank2Volume - currentNum;
		}
		return collectionRank.rank1Volume - currentNum;
	}

	/// <summary>
	/// Returns the distance to the rank 3 threshold whatever the current rank, and 0 at or beyond
	/// it. With thresholds 5, 10 and 14, a count of 6 returns 8.
	/// </summary>
	public static int GetLastNeed(CollectionRank collectionRank, int currentNum)
	{
		if (collectionRank == null)
		{
			return 0;
		}
		if (collectionRank.rank3Volume <= currentNum)
		{
			return 0;
		}
		return collectionRank.rank3Volume - currentNum;
	}

	/// <summary>
	/// Linear scan of CollectionRewardList by rewardId; returns null if no row matches.
	/// </summary>
	public static CollectionReward GetCollectionReward(int rewardId)
	{
		int i = 0;
		for (int count = CollectionRewardList.Count; i < count; i++)
		{
			if (CollectionRewardList[i].rewardId == rewardId)
			{
				return CollectionRewardList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Calls CageWindowManager.CancelFunctionStatic, opens the category window, then triggers the
	/// Collection paper tutorial.
	/// </summary>
	public void Open()
	{
		CageWindowManager.CancelFunctionStatic();
		categoryWindow.openFlag = true;
		CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Collection);
	}

	/// <summary>
	/// int.TryParse leaves 0 on failure, so an unparsable or "0" category shows the flower list.
	/// Any other number shows food items with id up to 40.
	/// </summary>
	public void OpenList(string category)
	{
		int result = 0;
		int.TryParse(category, out result);
		List<Mst_Item> list = null;
		if (result == 0)
		{
			list = SaveData.instance.GetMstItemList(ORMAccessMst.MstItemCategory.plant);
			titleLabel.text = "Flower Collection";
			itemIcon.atlas = MainManager.instance.atlasList.itemAtlas;
			itemIcon.spriteName = "item_1";
		}
		else
		{
			List<Mst_Item> mstItemList = SaveData.instance.GetMstItemList(ORMAccessMst.MstItemCategory.food);
			list = new List<Mst_Item>();
			int i = 0;
			for (int count = mstItemList.Count; i < count; i++)
			{
				if (mstItemList[i].id <= 40)
				{
					list.Add(mstItemList[i]);
				}
			}
			titleLabel.text = "Food Collection";
			itemIcon.atlas = MainManager.instance.atlasList.itemAtlas;
			itemIcon.spriteName = "item_21";
		}
		// num counts rows whose Initialize returned true, and num2 sums those rows' ranks, feeding
		// the item and rank totals.
		int num = 0;
		int num2 = 0;
		// The template is active while cloning so each clone inherits an active state; it is
		// hidden again after the loop.
		collectionListItemBase.gameObject.SetActive(true);
		int j = 0;
		for (int count2 = list.Count; j < count2; j++)
		{
			if (list[j].id <= 40)
			{
				// Rows are pooled by list index and created only when the pool is shorter than the
				// index.
				if (collectionListItemList.Count <= j)
				{
					CollectionListItem collectionListItem = UnityEngine.Object.Instantiate(collectionListItemBase);
					collectionListItem.transform.SetParent(collectionListItemBase.transform.parent, false);
					collectionListItemList.Add(collectionListItem);
				}
				if (collectionListItemList[j].Initialize(list[j]))
				{
					num++;
					num2 += collectionListItemList[j].rank;
				}
				collectionListItemList[j].gameObject.SetActive(true);
			}
		}
		// Pooled rows past the current list length, left from a longer earlier list, are hidden.
		int k = list.Count;
		for (int count3 = collectionListItemList.Count; k < count3; k++)
		{
			collectionListItemList[k].gameObject.SetActive(false);
		}
		collectionListItemBase.gameObject.SetActive(false);
		scrollGrid.Reposition();
		itemLabel.text = num + "/" + list.Count;
		// Each entry can reach three ranks, so 20 entries give a rank total out of 60.
		rankLabel.text = num2 + "/" + list.Count * 3;
		listWindow.openFlag = true;
	}

	/// <summary>
	/// A row flagged isReward first goes through OpenReward, which grants pending rewards and
	/// reinitializes the row. The detail fields are then filled from the saved count.
	/// </summary>
	public void OpenDetail(CollectionListItem collectionListItem)
	{
		if (!(collectionListItem == null) && collectionListItem.mstItem != null)
		{
			if (collectionListItem.isReward)
			{
				OpenReward(collectionListItem);
			}
			Mst_Item mstItem = collectionListItem.mstItem;
			int itemCityNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collection, ConvertToCollectionId(mstItem.id));
			CollectionRank collectionRank = GetCollectionRank(ConvertToCollectionId(mstItem.id));
			currentRank = GetRank(collectionRank, itemCityNum);
			int nextNeed = GetNextNeed(collectionRank, itemCityNum);
			itemNamelabel.text = mstItem.GetName();
			itemSprite.spriteName = "item_" + mstItem.id;
			itemSprite.atlas = MainManager.instance.atlasList.GetItemAtlas(mstItem);
			currentLabel.text = itemCityNum.ToString();
			// Shows key 861 with the remaining count while a next rank exists, and key 452 once
			// rank 3 is reached.
			if (nextNeed > 0)
			{
				nextLabel.text = LocalizationCustom.Get("861") + " " + nextNeed;
			}
			else
			{
				nextLabel.text = LocalizationCustom.Get("452");
			}
			// Looks up the harvest source building with 1 as the second argument for item category
			// 2 and 2 for any other category, plus the item type. The sprite keeps its previous
			// value if no building is found.
			Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(1, (mstItem.category != 2) ? 2 : 1, mstItem.type);
			if (mstBuilding != null)
			{
				harvestSprite.spriteName = "building_" + mstBuilding.id;
				harvestSprite.atlas = MainManager.instance.atlasList.GetBuildingAtlas(mstBuilding);
			}
			harvestLabel.text = LocalizationCustom.Get((mstItem.category != 2) ? "857" : "858");
			int i = 0;
			for (int num = rankStars.Length; i < num; i++)
			{
				rankStars[i].SetActive(i < currentRank);
			}
			// The complete marker starts hidden; OpenDetailComplete shows it only when currentRank
			// is 3.
			completeObject.SetActive(false);
			detailWindow.openFlag = true;
		}
	}

	public void OpenDetailComplete()
	{
		completeObject.SetActive(currentRank >= 3);
	}

	/// <summary>
	/// Grants every rank reached but not yet claimed, reading rewards[i] for i from the claimed
	/// rank up to the reached rank minus one. For example, claimed 0 and reached 2 grants entries 0
	/// and 1. The reached rank comes from the row's own collectionRank and currentNum, while the
	/// claimed rank is read from SaveData.
	/// </summary>
	private void OpenReward(CollectionListItem collectionListItem)
	{
		int rank = GetRank(collectionListItem.collectionRank, collectionListItem.currentNum);
		int itemCityNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collectionRank, ConvertToCollectionId(collectionListItem.mstItem.id));
		if (rank > itemCityNum && rank != 0)
		{
			CollectionReward collectionReward = GetCollectionReward(collectionListItem.collectionRank.rewardId);
			int num = 0;
			buildingObject.SetActive(false);
			for (int i = itemCityNum; i < rank; i++)
			{
				CollectionReward.Reward reward = collectionReward.rewards[i];
				rewardSprites[num].gameObject.SetActive(true);
				if (reward != null)
				{
					BuyDiamondWindow.SetSpriteName(rewardSprites[num], reward.rankCategory, reward.rankItem, false);
					rewardLabels[num].text = "x" + reward.rankVolume;
					BuyDiamondWindow.GetItem(reward.rankCategory, reward.rankItem, reward.rankVolume, 0, false);
					// Once any granted reward is in one of these categories, the object stays
					// shown for later rewards in the loop, because its current state is ORed in.
					buildingObject.SetActive(buildingObject.activeSelf || reward.rankCategory == BuyDiamondWindow.Category.Building || reward.rankCategory == BuyDiamondWindow.Category.Maker || reward.rankCategory == BuyDiamondWindow.Category.Interior || reward.rankCategory == BuyDiamondWindow.Category.Decoration || reward.rankCategory == BuyDiamondWindow.Category.Goods);
				}
				num++;
			}
			int j = num;
			for (int num2 = rewardSprites.Length; j < num2; j++)
			{
				rewardSprites[j].gameObject.SetActive(false);
			}
			rewardGrid.Reposition();
			rewardWindow.openFlag = true;
			// Raising the claimed rank by the difference makes it equal the reached rank, so a
			// second call finds nothing pending. The row and badges are then refreshed to match.
			SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.collectionRank, ConvertToCollectionId(collectionListItem.mstItem.id), rank - itemCityNum);
			collectionListItem.Initialize(collectionListItem.mstItem);
			UpdateFlag();
		}
	}

	/// <summary>
	/// Static entry point; the count is dropped when no window instance exists.
	/// </summary>
	public static void AddCollect(int itemId, int addNum)
	{
		if (Instance != null)
		{
			Instance.Add(itemId, addNum);
		}
	}

	/// <summary>
	/// Adds to the count under the converted collection id, then reruns UpdateFlag so a newly
	/// reached rank lights its badge at once.
	/// </summary>
	public void Add(int itemId, int addNum)
	{
		SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.collection, ConvertToCollectionId(itemId), addNum);
		UpdateFlag();
	}

	/// <summary>
	/// Uses the same pooling and totals as OpenList, but over the fixed sixteen colors. Each row is
	/// initialized with its color number 1 to 16, and the rank total is out of 48.
	/// </summary>
	public void OpenFurnitureList()
	{
		int num = 0;
		int num2 = 0;
		funitureCollectionListItemBase.gameObject.SetActive(true);
		for (int i = 0; i < 16; i++)
		{
			if (furnitureCollectionListItemList.Count <= i)
			{
				CollectionListItem collectionListItem = UnityEngine.Object.Instantiate(funitureCollectionListItemBase);
				collectionListItem.transform.SetParent(funitureCollectionListItemBase.transform.parent, false);
				furnitureCollectionListItemList.Add(collectionListItem);
			}
			if (furnitureCollectionListItemList[i].Initialize(i + 1))
			{
				num++;
				num2 += furnitureCollectionListItemList[i].rank;
			}
			furnitureCollectionListItemList[i].gameObject.SetActive(true);
		}
		int j = 16;
		for (int count = furnitureCollectionListItemList.Count; j < count; j++)
		{
			furnitureCollectionListItemList[j].gameObject.SetActive(false);
		}
		funitureCollectionListItemBase.gameObject.SetActive(false);
		funitureScrollGrid.Reposition();
		funitureItemLabel.text = num + "/" + 16;
		funitureRankLabel.text = num2 + "/" + 16 * 3;
		funitureListWindow.openFlag = true;
	}

	/// <summary>
	/// Shows one color's progress toward rank 3 using GetLastNeed rather than the next rank. The
	/// goal shown is the last element of the reward row, which is the rank 3 reward, with its
	/// building name when one is found.
	/// </summary>
	public void OpenFurnitureDetail(CollectionListItem collectionListItem)
	{
		if (!(collectionListItem == null))
		{
			if (collectionListItem.isReward)
			{
				OpenFurnitureReward(collectionListItem);
			}
			int num = 40 + collectionListItem.buildingColor;
			int itemCityNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collection, num);
			CollectionRank collectionRank = GetCollectionRank(num);
			currentRank = GetRank(collectionRank, itemCityNum);
			int lastNeed = GetLastNeed(collectionRank, itemCityNum);
			CollectionReward collectionReward = GetCollectionReward(collectionListItem.collectionRank.rewardId);
			CollectionReward.Reward reward = collectionReward.rewards[collectionReward.rewards.Length - 1];
			BuyDiamondWindow.SetSpriteName(furnitureRewardIcon, reward.rankCategory, reward.rankItem, false);
			Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(reward.rankCategory, reward.rankItem);
			if (mstBuilding != null)
			{
				furnitureRewardName.text = mstBuilding.GetName();
			}
			List<Mst_Building> mstBuildingFromColor = SaveData.instance.GetMstBuildingFromColor(collectionListItem.buildingColor);
			int i = 0;
			for (int count = mstBuildingFromColor.Count; i < count; i++)
			{
				if (mstBuildingFromColor[i] != null)
				{
					ORMAccess.CategoryType category = ORMAccess.CategoryType.Building;
					if (mstBuildingFromColor[i].category == 2)
					{
						category = ORMAccess.CategoryType.Decoration;
					}
					// The _on suffix is stripped and then re-added only for owned buildings, so
					// reused icons show current ownership.
					string spriteName = categoryIcons[i].spriteName;
					spriteName = spriteName.Replace("_on", string.Empty);
					if (MainManager.instance.GetIdentityNo(category, mstBuildingFromColor[i].id) > 0)
					{
						spriteName += "_on";
					}
					categoryIcons[i].spriteName = spriteName;
				}
			}
			furnitureItemNamelabel.text = LocalizationCustom.Get("fc" + collectionListItem.buildingColor);
			furnitureItemSprite.spriteName = "Furniture_Icon_" + collectionListItem.buildingColor;
			// While rank 3 is still ahead, shows the remaining count and key 893. At rank 3, hides
			// the left counter and shows the clear marker with key 894.
			if (lastNeed > 0)
			{
				furnitureNextLabel.text = lastNeed.ToString();
				furnitureRewardLabel.text = LocalizationCustom.Get("893");
				furnitureLeftObject.SetActive(true);
				furnitureClearObject.SetActive(false);
			}
			else
			{
				furnitureRewardLabel.text = LocalizationCustom.Get("894");
				furnitureLeftObject.SetActive(false);
				furnitureClearObject.SetActive(true);
			}
			int j = 0;
			// The loop bound comes from rankStars, so furnitureRankStars needs at least as many
			// entries.
			for (int num2 = rankStars.Length; j < num2; j++)
			{
				furnitureRankStars[j].SetActive(j < currentRank);
			}
			furnitureCompleteObject.SetActive(false);
			funitureDetailWindow.openFlag = true;
		}
	}

	/// <summary>
	/// Follows the same claim-and-grant flow as OpenReward, but takes the collection id as 40 + the
	/// row's buildingColor instead of a converted item id, and reinitializes the row by color.
	/// </summary>
	private void OpenFurnitureReward(CollectionListItem collectionListItem)
	{
		int num = 40 + collectionListItem.buildingColor;
		int rank = GetRank(collectionListItem.collectionRank, collectionListItem.currentNum);
		int itemCityNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.collectionRank, num);
		if (rank > itemCityNum && rank != 0)
		{
			CollectionReward collectionReward = GetCollectionReward(collectionListItem.collectionRank.rewardId);
			int num2 = 0;
			buildingObject.SetActive(false);
			for (int i = itemCityNum; i < rank; i++)
			{
				CollectionReward.Reward reward = collectionReward.rewards[i];
				rewardSprites[num2].gameObject.SetActive(true);
				if (reward != null)
				{
					BuyDiamondWindow.SetSpriteName(rewardSprites[num2], reward.rankCategory, reward.rankItem, false);
					rewardLabels[num2].text = "x" + reward.rankVolume;
					BuyDiamondWindow.GetItem(reward.rankCategory, reward.rankItem, reward.rankVolume, 0, false);
					buildingObject.SetActive(buildingObject.activeSelf || reward.rankCategory == BuyDiamondWindow.Category.Building || reward.rankCategory == BuyDiamondWindow.Category.Maker || reward.rankCategory == BuyDiamondWindow.Category.Interior || reward.rankCategory == BuyDiamondWindow.Category.Decoration || reward.rankCategory == BuyDiamondWindow.Category.Goods);
				}
				num2++;
			}
			int j = num2;
			for (int num3 = rewardSprites.Length; j < num3; j++)
			{
				rewardSprites[j].gameObject.SetActive(false);
			}
			rewardGrid.Reposition();
			rewardWindow.openFlag = true;
			SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.collectionRank, num, rank - itemCityNum);
			collectionListItem.Initialize(collectionListItem.buildingColor);
			UpdateFlag();
		}
	}
}
