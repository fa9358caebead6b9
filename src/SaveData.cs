/*
 * Keeps the one persistent SaveData. Awake reads the XML file. The master lists and the
 * user-database lists fill lazily through LoadIfNeeded, the first time a list property is read
 * once the accessors have database managers. Update runs every in-game timer each frame;
 * InitBuildingItem and InitSaleRestTime apply time the app was closed. City item counts are held
 * in itemCityList and written to Tbl_Data_Str rows either at once or with the next Save. Timers of
 * furniture, sales and skills reach the database only through SaveOtherData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// セーブデータ. Lives on a persistent object of the Start scene, next to the four ORMAccess
/// components it links. The player's state (data and the lists beside it) is written as XML to
/// SaveData.xml under persistentDataPath by Save and read back when the game starts; what the
/// player owns stays in the user database, and the running timers of furniture, sales and cat
/// skills are written back there by SaveOtherData. The master data is the bundled database with
/// the server's rows laid over it (a server row replaces the bundled row of the same id).
/// </summary>
public class SaveData : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and cleared when that object is destroyed; static helpers such as
	/// StaminaTime and BuildingItem.SaveBuildingItem check it for null before use.
	/// </summary>
	public static SaveData instance { get; private set; }

	private const string FileName = "SaveData.xml";
	/// <summary>
	/// Built once by GetSerializer and reused by every Save and Load.
	/// </summary>
	private static XmlSerializer serializer = null;

	//トレーニングのスタミナ1つの回復時間（秒）の初期値
	private const int DefaultStaminaTime = 300;
	//猫の配置上限の初期値
	private const int DefaultCatCapacity = 3;
	//お願い枠の数
	private const int RequestItemMax = 4;
	//急ぎのお願いの次の来客までの時間（秒）
	private const float EmergencyOrderInTime = EmergencyOrderManager.InTime;

	/// <summary>
	/// LoadIfNeeded waits until oRMAccessMst, and then oRMAccess, has a dbManager; oRMAccessSrv may
	/// be missing, in which case Merge uses the bundled rows alone.
	/// </summary>
	public ORMAccess oRMAccess;
	public ORMAccessMst oRMAccessMst;
	public ORMAccessSrv oRMAccessSrv;
	public ORMAccessDeviceId oRMAccessDeviceId;

	#region ## Enum ##

	/// <summary>
	/// ローカルプッシュの種類 (the notification id).
	/// </summary>
	public enum LocalPushNoticeType
	{
		/// <summary>
		/// HamsterTimer is 1, so the kinds that follow take 2 to 8 in the order listed.
		/// </summary>
		HamsterTimer = 1,			// ライフ回復
		FurnitureRecoveryLvUp,		// 家具の回復
		LongPlaySupport,			// 久しぶりのプレイ
		Alert,						// お知らせ
		Cool,						// お世話の終了
		Kitchen,					// 料理の完成
		Planter,					// 収穫
		BabyNursery,				// ベビールーム
	}

	/// <summary>
	/// 設定で切り替える通知.
	/// </summary>
	public enum HarvestNotificationType
	{
		/// <summary>
		/// The values 0 to 3 are appended to HarvestNotificationKey to name each PlayerPrefs
		/// setting, so reordering them would move the saved settings to other kinds.
		/// </summary>
		Cool,					// お世話の終了
		Kitchen,				// 料理の完成
		Planter,				// 収穫
		StageClearAfterCage,	// ステージクリア後にお部屋へ戻る
	}

	/// <summary>
	/// 着せ替えアイテムの状態.
	/// </summary>
	public enum UseFlag
	{
		/// <summary>
		/// Worn items show in the dress lists as negative counts rather than as these values;
		/// SetDress takes Use to wear an item and any other value to take it off.
		/// </summary>
		Have,	// 持っている
		Use,	// 着ている
	}

	/// <summary>
	/// 猫のごきげん (Tbl_User_Item.state08 of a cat). It worsens step by step while the cat
	/// stays in a cage without care.
	/// </summary>
	public enum FeelingType
	{
		/// <summary>
		/// UpdateFeelingTime raises a caged cat one step each time its timer runs out and stops at
		/// Disease, so the order of these values is the order of worsening.
		/// </summary>
		Normal = 0,
		Bad,
		Disease,
	}

	/// <summary>
	/// お願いの行き先 (state03 of an order row).
	/// </summary>
	public enum BuildingArrayType
	{
		/// <summary>
		/// CreateNewOrder places every new order at Home.
		/// </summary>
		Home = 0,	// お部屋の家具
		Shop,		// お店
	}

	#endregion

	#region ## Subclass ##

	/// <summary>
	/// 保存する状態. Every field is written to the save file.
	/// </summary>
	[Serializable]
	[XmlType("UserData")]	// RequestItem.Data is also "Data"
	public class Data
	{
		// ユーザー
		public int user_id = 0;
		public string deviceId = string.Empty;
		public string resisteredId = string.Empty;
		public string userName = string.Empty;
		public string comment = string.Empty;
		public int favoriteAnimalId = 1;
		public int favoriteAnimalIdentityNo = 1;
		public int newUser = 0;
		public int adUser = 0;
		public int isPurchase = 0;
		public int badgeNum = 0;
		public bool inviteCodeFlag = false;
		public int facebookInviteNum = 0;

		// お金
		public int coinNum = 1000;
		/// <summary>
		/// A new save starts with these amounts, since Load builds a fresh Data when there is no
		/// readable file.
		/// </summary>
		public int diamondPoint = 20;
		public int tapJoyPoints = 0;

		// ライフ・ステージ
		public int chancePoint = 5;
		public int addChance = 0;
		public float addChanceTimer = 1800f;
		public float stageFreeTimer = 0f;
		public float lifeVideoTimer = 0f;
		public int challengeStageId = 0;
		public float challengeStageTimer = 0f;
		public int level = 1;
		public List<int> stageStars = new List<int>();
		public int hammerPoint = 0;
		public int bombPoint = 0;
		public int crossPoint = 0;
		public int rainbowPoint = 0;
		public int continuePoint = 0;

		// トレーニング・シティ
		public int trainingExp = 0;
		public float trainingStaminaTimer = 0f;
		public float strokeFreeTimer = 0f;
		/// <summary>
		/// Zero means the server has sent no value; StaminaTime then falls back to
		/// DefaultStaminaTime.
		/// </summary>
		public int staminaTime = 0;
		public int tutorial = 0;
		public int paper = 0;
		public bool cageStartFlag = false;
		public bool isStartMission = false;
		/// <summary>
		/// Floor ids joined by '_'; GetExtensionFloorList also splits on ',' and drops repeats and
		/// entries that are not numbers.
		/// </summary>
		public string extensionFloor = string.Empty;
		public int dustNum = 0;
		public float dustTimer = 0f;
		public int couplingFree = 0;
		public int catCapacityAdd = 0;		// 増えた猫の配置上限

		// ログイン
		public long loginTime = 0;
		/// <summary>
		/// loginTime and logoutTime hold DateTime ticks; Load sets both to the same moment for a
		/// new save, so it starts with no offline time.
		/// </summary>
		public long logoutTime = 0;
		public int loginTotal = 0;
		public int playTime = 0;
		public int totalLoginDay = 0;
		public int totalLoginDayCat = 0;
		public int continueLoginTotal = 0;
		public int continueLoginTotalCat = 0;
		public int beginnerLoginBonus = 0;
		public int incentiveParam = 0;
		public int alwaysOpenNews = 0;

		// 1日ごとの回数
		public int dailySupportNum = 0;
		public int supportNum = 0;
		public int friendStrokeGetNum = 0;
		public int raceDaily = 0;
		public int emergencyDailyCount = 0;
		public int unityAdsDaily = 0;
		public int unityAdsHeartNum = 0;
		public int unityAdsStaminaDaily = 0;
		public int unityAdsStaminaNum = 0;
		public int unityAdsDiseaseDaily = 0;
		public int unityAdsDiseaseNum = 0;
		public float rouletteVideoTimer = 0f;
		public int rouletteVideoShorter = 0;

		// ガチャ・着せ替え・図鑑
		public int gachaFree = 0;
		public int dressGachaTicket = 0;
		public int collectionGachaTicket = 0;
		public float collectionGachaTimer = 0f;
		public int dressCapacity = 1;
		/// <summary>
		/// The '_'-joined snapshot written by SaveCollectionNumList; SaveCollectionNumListPadding
		/// fills it from collectionNumList while it is still empty.
		/// </summary>
		public string collectionNum = string.Empty;

		// 新着
		public int newestShopFlag = 0;
		public int newestFriendShopFlag = 0;
		public int newestStampShopFlag = 0;
		public int newestEffectShopFlag = 0;

		// 急ぎのお願い
		public int emergencyOrderUserId = 0;
		public string emergencyUserName = string.Empty;
		public int emergencyOrderAnimalId = 0;
		public int emergencyOrderMstItemId1 = 0;
		public int emergencyOrderNeedNum1 = 0;
		public int emergencyOrderMstItemId2 = 0;
		public int emergencyOrderNeedNum2 = 0;
		/// <summary>
		/// The arrival timer counts down to the next visitor and is clamped at zero; the out timer
		/// counts down to the current visitor leaving. MinusEmergencyOrder runs both.
		/// </summary>
		public float emergencyOrderInTimer = 0f;
		public float emergencyOrderOutTimer = 0f;
		public int emergencyCareAnimalId = 0;
		public int emergencyCareAnimalIdentityNo = 0;
		public float emergencyCareTimer = 0f;

		// ベビールーム
		public int babyId = 0;
		public int babyCount = 0;
		public int babyCareType = 0;
		public int babyCareCount = 0;
		/// <summary>
		/// babyRestTime counts down in InitBabyCare; when it reaches zero with a care type set,
		/// babyCareFinish becomes true.
		/// </summary>
		public float babyRestTime = 0f;
		public bool babyCareFinish = false;

		// イベント
		public int eventTutorialId = 0;
		public int eventTutorialPhase = 0;
		public int eventVisitorTblId = 0;
		public int eventVisitorId = 0;
		public int eventVisitorCatId = 0;
		public int eventVisitorNeedNum = 0;
		public int eventVisitorPoint = 0;
		public float eventVisitorTimer = 0f;
		public int eventVisitorCollectCount = 0;
		/// <summary>
		/// Reset from EventManager.GetEventVisitorOccurrenceNum each time InitializeEventVisitor
		/// clears the visitor.
		/// </summary>
		public int eventVisitorOccurrenceNum = 0;

		// パラダイス
		public int paradiseLanguage = 0;
		public int paradisePointId = 0;
		public int paradiseAchievementId = 0;
		/// <summary>
		/// Set by ParadiseRewardWindow once a reward has been given; it clears the flag again when
		/// a visit brought no reward.
		/// </summary>
		public bool isGetParadiseReward = false;
		/// <summary>
		/// Sent as it stands under Post.TrainReward by SaveServerItemCityList; a null value is sent
		/// as an empty string.
		/// </summary>
		public string trainReward = string.Empty;

		// 設定
		public bool muteFlag = false;
		public bool muteSEFlag = false;
		public bool notificationFlag = true;
		public bool pushNotificationFlag = true;
		/// <summary>
		/// These switches are saved in the file, while the per-kind harvest notification settings
		/// live in PlayerPrefs.
		/// </summary>
		public bool babyNotificationFlag = true;
	}

	/// <summary>
	/// イベント・難しいステージの星 (one entry per stage, in order).
	/// </summary>
	[Serializable]
	public class StageStarsData
	{
		/// <summary>
		/// Each list holds one star count per stage, in stage order; JoinStars writes each count as
		/// one digit.
		/// </summary>
		public List<int> eventStage1 = new List<int>();
		public List<int> difficult = new List<int>();
	}

	/// <summary>
	/// 家具の生産・お世話の状態. itemNo and identityNo name the furniture's Tbl_User_Item row;
	/// createNo is what it makes (the food item, or the cat being cared for) and catIdentityNo
	/// the count made (or the cared cat's identity number).
	/// </summary>
	public class BuildingItem
	{
		public ORMAccess.CategoryType categoryType;
		public int itemNo;
		public int identityNo;
		/// <summary>
		/// Counts down in Update and InitBuildingItem only while positive, so it can end a little
		/// below zero; SaveBuildingItem writes it as at least 0.
		/// </summary>
		public float restTime;
		public float maxTime;
		public int createNo;
		public int catIdentityNo;

		/// <summary>
		/// The parameter order (restTime before createNo and maxTime) differs from the field order,
		/// so AddBuildingItems passes state07, state09 and state06 in that order.
		/// </summary>
		public BuildingItem(ORMAccess.CategoryType categoryType, int itemNo, int identityNo, float restTime, int createNo, float maxTime)
		{
			this.categoryType = categoryType;
			this.itemNo = itemNo;
			this.identityNo = identityNo;
			this.restTime = restTime;
			this.createNo = createNo;
			this.maxTime = maxTime;
		}

		/// <summary>
		/// データベースに書き込む (state06 max time, state07 rest time, state09 what it makes,
		/// state04 count or cat identity).
		/// </summary>
		public void SaveBuildingItem()
		{
			if (SaveData.instance == null || SaveData.instance.oRMAccess == null)
			{
				return;
			}
			ORMAccess access = SaveData.instance.oRMAccess;
			// Times are truncated to whole seconds: a rest time of 12.7 is stored as 12, and a
			// negative one as 0.
			access.UpdateCityRestTimeAndFoodNo(categoryType, itemNo, identityNo, (int)maxTime, (int)Math.Max(restTime, 0f), createNo);
			access.UpdateDataState(categoryType, itemNo, identityNo, 4, catIdentityNo);
		}
	}

	/// <summary>
	/// シティアイテムの所持数 (index is the master item id).
	/// </summary>
	public class ItemSort
	{
		/// <summary>
		/// index is the position in the counts list plus one, which makes it the master item id.
		/// </summary>
		public int index;
		public int num;

		public ItemSort(int index, int num)
		{
			this.index = index;
			this.num = num;
		}
	}

	/// <summary>
	/// シティレベル: the level reached with the current exp and the one after it (null at the top).
	/// </summary>
	public class Level
	{
		/// <summary>
		/// GetLevel sets currentLevel to the first master row when the exp is below every level,
		/// and leaves nextLevel null when no row needs more exp.
		/// </summary>
		public Mst_User_Level currentLevel;
		public Mst_User_Level nextLevel;
	}

	/// <summary>
	/// 猫ごとのタイマー.
	/// </summary>
	[Serializable]
	public class CatTime
	{
		/// <summary>
		/// A cat is identified by catNo (its item id) together with identityNo, because several
		/// rows can share one item id.
		/// </summary>
		public int catNo;
		public int identityNo;
		public float time;
	}

	/// <summary>
	/// セーブファイルの中身.
	/// </summary>
	[Serializable]
	public class SaveFile
	{
		public Data data = new Data();
		public StageStarsData stageStarsData = new StageStarsData();
		public List<int> collectionNumList = new List<int>();
		public List<int> headDressList = new List<int>();
		public List<int> faceDressList = new List<int>();
		public List<int> clothesDressList = new List<int>();
		public List<int> dialogOkIdList = new List<int>();
		public List<int> dialogNoIdList = new List<int>();
		/// <summary>
		/// Request slots, padded up to RequestItemMax entries by GetRequestItemData.
		/// </summary>
		public List<RequestItem.Data> requestItemList = new List<RequestItem.Data>();
		/// <summary>
		/// Mood timers of caged cats and the wait before a cat can be stroked again. Both are kept
		/// in the file, unlike the skill cool times, which come from and go back to the database.
		/// </summary>
		public List<CatTime> feelingTimeList = new List<CatTime>();
		public List<CatTime> strokeCoolTimeList = new List<CatTime>();
	}

	/// <summary>
	/// A sale row's rest time, read from state05 and written back by SaveOtherData together with
	/// the row's use flag.
	/// </summary>
	private class SaleTime
	{
		public int itemNo;
		public int identityNo;
		public int useFlag;
		public float restTime;
	}

	#endregion

	#region ## Member variable ##

	/// <summary>
	/// Replaced whole by Load; the properties below read through it, so they always return the
	/// lists of the file currently loaded.
	/// </summary>
	private SaveFile saveFile = new SaveFile();

	public Data data { get { return saveFile.data; } }
	public StageStarsData stageStarsData { get { return saveFile.stageStarsData; } }
	public List<int> collectionNumList { get { return saveFile.collectionNumList; } }
	public List<int> headDressList { get { return saveFile.headDressList; } }
	public List<int> faceDressList { get { return saveFile.faceDressList; } }
	public List<int> clothesDressList { get { return saveFile.clothesDressList; } }

	//旧セーブデータのユーザー（旧版から引き継いだときだけ）
	public tbl_user oldUser = null;

	//ログイン中になでた・ごはんをあげた回数
	public int loginStrokeNum = 0;
	public int loginEatNum = 0;

	//広告用の経過時間
	public float minusTime = 0f;
	public float diamondMinusTime = 0f;
	//ダイアショップを開いたときのサーバー時間
	public DateTime diamondServerNowTime = DateTime.Now;

	//ステージの星レベル
	public Mst_Level currentLevel = null;
	public Mst_Level nextLevel = null;
	/// <summary>
	/// levelMax stays false while the level master is empty, so a master that is not loaded never
	/// reads as the top level.
	/// </summary>
	public bool levelMax = false;

	// マスターデータ
	private bool mstLoaded = false;
	/// <summary>
	/// The underscore lists are filled by LoadMstData; the properties below call LoadIfNeeded
	/// first, so the first read anywhere triggers the load.
	/// </summary>
	private List<Mst_Cat> _mst_catList = new List<Mst_Cat>();
	private List<Mst_Item> _mstItemList = new List<Mst_Item>();
	private List<Mst_Recipe> _mstRecipeList = new List<Mst_Recipe>();
	private List<Mst_Stage_Item> _mstStageItemList = new List<Mst_Stage_Item>();
	private List<Mst_Building> _buildingList = new List<Mst_Building>();
	private List<Mst_Skill> _skillList = new List<Mst_Skill>();
	private List<Mst_Training> _trainingList = new List<Mst_Training>();
	private List<Mst_Collection> _mst_collectionList = new List<Mst_Collection>();
	private List<Mst_Level> mstLevelList = new List<Mst_Level>();
	private List<Mst_User_Level> mstUserLevelList = new List<Mst_User_Level>();
	private List<Mst_Feather_Toy> mstFeatherToyList = new List<Mst_Feather_Toy>();
	private List<Mst_Cat_Effect> mstCatEffectList = new List<Mst_Cat_Effect>();

	public List<Mst_Cat> mst_catList { get { LoadIfNeeded(); return _mst_catList; } }
	public List<Mst_Item> mstItemList { get { LoadIfNeeded(); return _mstItemList; } }
	public List<Mst_Recipe> mstRecipeList { get { LoadIfNeeded(); return _mstRecipeList; } }
	public List<Mst_Stage_Item> mstStageItemList { get { LoadIfNeeded(); return _mstStageItemList; } }
	public List<Mst_Building> buildingList { get { LoadIfNeeded(); return _buildingList; } }
	public List<Mst_Skill> skillList { get { LoadIfNeeded(); return _skillList; } }
	public List<Mst_Training> trainingList { get { LoadIfNeeded(); return _trainingList; } }
	public List<Mst_Collection> mst_collectionList { get { LoadIfNeeded(); return _mst_collectionList; } }

	// ユーザーデータ（データベースから）
	private bool userLoaded = false;
	private List<Tbl_User_Item> _tbl_user_catList = new List<Tbl_User_Item>();
	private List<BuildingItem> _buildingData = new List<BuildingItem>();
	/// <summary>
	/// One list of counts per category. LoadItemCityAll fills it for every category, and
	/// GetItemCityList reads a missing category on demand.
	/// </summary>
	private Dictionary<ORMAccessMst.MstItemCategory, List<int>> itemCityList = new Dictionary<ORMAccessMst.MstItemCategory, List<int>>();
	// Categories whose counts changed without being written (AddItemCity with save false).
	private HashSet<ORMAccessMst.MstItemCategory> itemCityUnsaved = new HashSet<ORMAccessMst.MstItemCategory>();
	private List<SaleTime> saleTimeList = new List<SaleTime>();
	/// <summary>
	/// Built from each cat's state06 by LoadUserCat; unlike the stroke timers, these are not in the
	/// save file.
	/// </summary>
	private List<CatTime> skillCoolTimeList = new List<CatTime>();
	//最後に読み書きした state06（これと違えば、ほかの処理が書き込んだ新しいクールタイム）
	private Dictionary<long, int> skillCoolTimeSaved = new Dictionary<long, int>();

	public List<Tbl_User_Item> tbl_user_catList { get { LoadIfNeeded(); return _tbl_user_catList; } }
	public List<BuildingItem> buildingData { get { LoadIfNeeded(); return _buildingData; } }

	#endregion

	#region ## Unity ##

	void Awake()
	{
		// The first instance is kept across scenes; a later copy removes itself.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// Only the file is read here; the databases are loaded later through LoadIfNeeded, which
		// waits until the accessors have a dbManager.
		Load();
	}

	void Start()
	{
		// A second try at loading, after every Awake in the scene has run.
		LoadIfNeeded();
	}

	void OnDestroy()
	{
		// A copy that destroyed itself in Awake must not clear the instance that is being kept.
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// 時間経過: the timers that run while the game is open.
	/// </summary>
	void Update()
	{
		float deltaTime = Time.deltaTime;

		// The database-backed timers run only once user data is loaded; the file-backed timers
		// below run from the start.
		if (userLoaded)
		{
			for (int i = 0, max = _buildingData.Count; i < max; i++)
			{
				// Only a running timer counts down; GetMinRestTime ignores anything at or below
				// zero.
				if (_buildingData[i].restTime > 0f)
				{
					_buildingData[i].restTime -= deltaTime;
				}
			}
			MinusSaleRestTime(deltaTime);
			MinusCatTime(skillCoolTimeList, deltaTime);
			UpdateFeelingTime(deltaTime);
		}
		// Stroke timers are in the save file, so they run even before the databases are loaded.
		MinusCatTime(saveFile.strokeCoolTimeList, deltaTime);
		InitRequestItemData(deltaTime);

		if (data.collectionGachaTimer > 0f)
		{
			data.collectionGachaTimer = Math.Max(data.collectionGachaTimer - deltaTime, 0f);
		}

		MinusEmergencyOrder(deltaTime);
		MinusEmergencyCare(deltaTime);
		InitBabyCare(deltaTime);
		MinusEventVisitor(deltaTime);
	}

	#endregion

	#region ## Save / Load ##

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FileName); }
	}

	/// <summary>
	/// セーブ: writes the save file.
	/// </summary>
	public void Save()
	{
		// Pads the collection snapshot and writes the city counts changed with save false, so
		// those counts reach the database with each Save.
		SaveCollectionNumListPadding();
		foreach (ORMAccessMst.MstItemCategory category in itemCityUnsaved)
		{
			SaveItemCityList(category);
		}
		// Cleared after writing; SaveItemCity adds a category back when it changes again.
		itemCityUnsaved.Clear();
		try
		{
			string path = FilePath;
			// Makes sure the folder exists before the temporary file is written.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + ".tmp";
			// UTF-8 without a byte-order mark; Load reads the file back as UTF-8.
			using (StreamWriter writer = new StreamWriter(temp, false, new UTF8Encoding(false)))
			{
				GetSerializer().Serialize(writer, saveFile);
			}
			// Written whole first and then moved, so a save cut short never leaves half a file.
			File.Copy(temp, path, true);
			File.Delete(temp);
		}
		catch (Exception e)
		{
			// A failed save is only logged; the state stays in memory and the next Save tries
			// again.
			Debug.LogError("セーブ失敗 : " + e.Message);
		}
	}

	/// <summary>
	/// 実行中のタイマー（家具・セール・スキル）をデータベースに書き込んでからセーブする.
	/// </summary>
	public void SaveOtherData()
	{
		// Database timers are written only after they have been loaded, so a save made before that
		// never writes the empty in-memory lists over database rows.
		if (userLoaded && oRMAccess != null)
		{
			for (int i = 0, max = _buildingData.Count; i < max; i++)
			{
				_buildingData[i].SaveBuildingItem();
			}
			for (int i = 0, max = saleTimeList.Count; i < max; i++)
			{
				oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Sale, saleTimeList[i].itemNo, saleTimeList[i].identityNo,
					(int)Math.Max(saleTimeList[i].restTime, 0f), (ORMAccess.UseFlagType)saleTimeList[i].useFlag);
			}
			for (int i = 0, max = skillCoolTimeList.Count; i < max; i++)
			{
				// Whole seconds, never negative.
				int time = (int)Math.Max(skillCoolTimeList[i].time, 0f);
				oRMAccess.UpdateSkillRestTime(ORMAccess.CategoryType.Cat, skillCoolTimeList[i].catNo, skillCoolTimeList[i].identityNo, time);
				// Recorded as the last value written, so the next LoadUserCat sees state06
				// unchanged and keeps the running time instead of starting a new one.
				skillCoolTimeSaved[CatKey(skillCoolTimeList[i].catNo, skillCoolTimeList[i].identityNo)] = time;
			}
		}
		Save();
	}

	/// <summary>
	/// セーブファイルの読み込み. Without a file (or with one that can't be read) the game
	/// starts from a new save.
	/// </summary>
	private void Load()
	{
		SaveFile loaded = null;
		string path = FilePath;
		if (File.Exists(path))
		{
			try
			{
				using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
				{
					// The 'as' cast gives null if the root is not a SaveFile, and that is handled
					// like a missing file.
					loaded = GetSerializer().Deserialize(reader) as SaveFile;
				}
			}
			catch (Exception e)
			{
				// A file that can't be read is logged, and the game starts from a new save; the
				// old file stays until the next Save overwrites it.
				Debug.LogError("ロード失敗 : " + e.Message);
			}
		}

		if (loaded == null)
		{
			loaded = new SaveFile();
			// A new save counts its offline time from now.
			loaded.data.loginTime = DateTime.Now.Ticks;
			loaded.data.logoutTime = DateTime.Now.Ticks;
		}
		// Guards against a file that leaves data or stageStarsData null, because the properties
		// and timers read them without checks.
		if (loaded.data == null)
		{
			loaded.data = new Data();
		}
		if (loaded.stageStarsData == null)
		{
			loaded.stageStarsData = new StageStarsData();
		}
		saveFile = loaded;
	}

	private static XmlSerializer GetSerializer()
	{
		if (serializer == null)
		{
			serializer = new XmlSerializer(typeof(SaveFile));
		}
		return serializer;
	}

	/// <summary>
	/// マスターデータとデータベースの内容を読み込む（初回のみ）. Waits until the databases are
	/// linked.
	/// </summary>
	private void LoadIfNeeded()
	{
		// Master data comes first, and user data waits on mstLoaded because LoadLevel reads the
		// level master.
		if (!mstLoaded && oRMAccessMst != null && oRMAccessMst.dbManager != null)
		{
			LoadMstData();
		}
		if (!userLoaded && mstLoaded && oRMAccess != null && oRMAccess.dbManager != null)
		{
			// Set before the loaders run, so the list properties they read (such as
			// tbl_user_catList in LoadStrokeCoolTimeCat) do not start the load again.
			userLoaded = true;
			// Cats are loaded before LoadStrokeCoolTimeCat, which keeps only the stroke timers of
			// cats in this list.
			LoadUserCat();
			LoadBuildingItem();
			LoadItemCityAll();
			LoadSaleRestTime();
			LoadStrokeCoolTimeCat();
			LoadLevel();
		}
	}

	/// <summary>
	/// マスターデータの読み込み: the bundled rows with the server's rows laid over them.
	/// </summary>
	public void LoadMstData()
	{
		if (oRMAccessMst == null)
		{
			return;
		}
		// LoadIfNeeded calls this only once, but it is public and can be called again to reload
		// every master list.
		mstLoaded = true;

		_mst_catList = Merge(oRMAccessMst.GetMstCatAll(), ORMAccessSrv.Category.Cat, s => new Mst_Cat(s), m => m.id);
		_mstItemList = Merge(oRMAccessMst.GetMstItemAll(), ORMAccessSrv.Category.Item, s => new Mst_Item(s), m => m.id);
		_mstRecipeList = Merge(oRMAccessMst.GetMstRecipeAll(), ORMAccessSrv.Category.Recipe, s => new Mst_Recipe(s), m => m.id);
		_mstStageItemList = Merge(oRMAccessMst.GetMstStageItemAll(), ORMAccessSrv.Category.StageItem, s => new Mst_Stage_Item(s), m => m.id);
		// There is no bundled table for cat effects, so the list is made of server rows alone.
		mstCatEffectList = Merge(new List<Mst_Cat_Effect>(), ORMAccessSrv.Category.CatEffect, s => new Mst_Cat_Effect(s), m => m.id);
		LoadBuildingList();

		_skillList = oRMAccessMst.GetMstSkillAll();
		_trainingList = oRMAccessMst.GetMstTrainingAll();
		_mst_collectionList = oRMAccessMst.GetMstCollectionAll();
		mstLevelList = oRMAccessMst.GetMstLevelAll();
		mstUserLevelList = oRMAccessMst.GetMstUserLevelAll();
		mstFeatherToyList = oRMAccessMst.GetMstFeatherToyAll();

		// Runs after the collection master is loaded, so the snapshot gets one entry per
		// collection.
		SaveCollectionNumListPadding();
		// Recomputes the star-level fields now that mstLevelList is filled.
		LoadLevel();
	}

	/// <summary>
	/// 建物マスターの読み込み.
	/// </summary>
	public void LoadBuildingList()
	{
		if (oRMAccessMst == null)
		{
			return;
		}
		_buildingList = Merge(oRMAccessMst.GetMstBuildingAll(), ORMAccessSrv.Category.Building, s => new Mst_Building(s), m => m.id);
	}

	private List<T> Merge<T>(List<T> bundled, ORMAccessSrv.Category category, Func<Mst_Srv, T> create, Func<T, int> getId)
	{
		// Copied, so the bundled list passed in is not changed.
		List<T> list = new List<T>(bundled);
		if (oRMAccessSrv == null)
		{
			return list;
		}

		List<Mst_Srv> srvList = oRMAccessSrv.GetMstSrv(category);
		for (int i = 0, max = srvList.Count; i < max; i++)
		{
			T mst;
			try
			{
				// A server row that its constructor can't parse throws FormatException; that row
				// is skipped, and the bundled row with its id, if any, stays.
				mst = create(srvList[i]);
			}
			catch (FormatException)
			{
				Debug.LogError(category + " " + srvList[i].id + " : 読み込めないデータ");
				continue;
			}

			// The search runs over the growing list, so when two server rows share an id, the
			// later one wins.
			int index = list.FindIndex(m => getId(m) == srvList[i].id);
			if (index >= 0)
			{
				list[index] = mst;
			}
			else
			{
				list.Add(mst);
			}
		}
		// Sorted by id after merging. Example: bundled ids 1, 2, 3 with server rows 5 and 2 give
		// 1, the server's 2, 3, 5.
		list.Sort((a, b) => getId(a).CompareTo(getId(b)));
		return list;
	}

	#endregion

	#region ## Time ##

	/// <summary>
	/// トレーニングのスタミナ1つの回復時間（秒）. The server's value when it has sent one.
	/// </summary>
	public static int StaminaTime
	{
		get
		{
			if (instance != null && instance.data != null && instance.data.staminaTime > 0)
			{
				return instance.data.staminaTime;
			}
			return DefaultStaminaTime;
		}
	}

	/// <summary>
	/// 秒を "00:00:00" に.
	/// </summary>
	public static string TimeConvertToString(int time)
	{
		if (time < 0)
		{
			time = 0;
		}
		// Example: 3725 seconds gives 01:02:05. Hours do not wrap, so 360000 seconds shows as
		// 100:00:00.
		return (time / 3600).ToString("00") + ":" + (time / 60 % 60).ToString("00") + ":" + (time % 60).ToString("00");
	}

	/// <summary>
	/// 回復したトレーニングのスタミナ.
	/// </summary>
	public int TrainingStamina
	{
		// Whole points recovered. Example: with the default 300 seconds, a timer of 750 gives 2.
		get { return (int)(data.trainingStaminaTimer / StaminaTime); }
	}

	/// <summary>
	/// スタミナが満タンか.
	/// </summary>
	public bool StaminaMax()
	{
		// The training level number starts at 1, so it is shifted to an index; a level outside the
		// master counts as full.
		int index = TrainingLevelManager.ChangeLevelNum() - 1;
		if (index < 0 || index >= trainingList.Count)
		{
			return true;
		}
		return TrainingStamina >= trainingList[index].stamina;
	}

	/// <summary>
	/// 家具の時間を進める（アプリを閉じていた時間）.
	/// </summary>
	public void InitBuildingItem(float diffTime)
	{
		List<BuildingItem> list = buildingData;
		for (int i = 0, max = list.Count; i < max; i++)
		{
			// As in Update, a running timer may end slightly below zero.
			if (list[i].restTime > 0f)
			{
				list[i].restTime -= diffTime;
			}
		}
	}

	public void InitSaleRestTime(float diffTime)
	{
		// Loads saleTimeList first, so the offline time is not applied to a list that is still
		// empty.
		LoadIfNeeded();
		MinusSaleRestTime(diffTime);
	}

	private void MinusSaleRestTime(float diffTime)
	{
		for (int i = 0, max = saleTimeList.Count; i < max; i++)
		{
			if (saleTimeList[i].restTime > 0f)
			{
				// Clamped at zero, unlike the furniture rest times.
				saleTimeList[i].restTime = Math.Max(saleTimeList[i].restTime - diffTime, 0f);
			}
		}
	}

	private static void MinusCatTime(List<CatTime> list, float diffTime)
	{
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i].time > 0f)
			{
				list[i].time = Math.Max(list[i].time - diffTime, 0f);
			}
		}
	}

	/// <summary>
	/// お願い枠の時間を進める.
	/// </summary>
	public void InitRequestItemData(float diffTime)
	{
		List<RequestItem.Data> list = saveFile.requestItemList;
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i].time > 0f)
			{
				// Change returns a new value, which is stored back into the list; editing the
				// element in place would not stick.
				list[i] = list[i].Change(diffTime);
			}
		}
	}

	/// <summary>
	/// 急ぎのお願いの時間を進める. When the visitor's time runs out the order is dropped and the
	/// next visitor comes after the usual wait.
	/// </summary>
	public void MinusEmergencyOrder(float diffTime)
	{
		if (data.emergencyOrderInTimer > 0f)
		{
			data.emergencyOrderInTimer = Math.Max(data.emergencyOrderInTimer - diffTime, 0f);
		}
		if (data.emergencyOrderOutTimer > 0f)
		{
			// Unlike the arrival timer, this one is not clamped; reaching zero or less ends the
			// order through EmergencyOrderReset.
			data.emergencyOrderOutTimer -= diffTime;
			if (data.emergencyOrderOutTimer <= 0f)
			{
				EmergencyOrderReset();
			}
		}
	}

	/// <summary>
	/// 急ぎのお願いを終わらせて、次の来客まで待つ.
	/// </summary>
	public void EmergencyOrderReset()
	{
		data.emergencyOrderUserId = 0;
		data.emergencyUserName = string.Empty;
		data.emergencyOrderAnimalId = 0;
		data.emergencyOrderMstItemId1 = 0;
		data.emergencyOrderNeedNum1 = 0;
		data.emergencyOrderMstItemId2 = 0;
		data.emergencyOrderNeedNum2 = 0;
		data.emergencyOrderOutTimer = 0f;
		// Starts the wait for the next visitor at EmergencyOrderManager.InTime seconds.
		data.emergencyOrderInTimer = EmergencyOrderInTime;
	}

	/// <summary>
	/// 急ぎのお世話の時間を進める. When it runs out the cat no longer needs it.
	/// </summary>
	public void MinusEmergencyCare(float diffTime)
	{
		if (data.emergencyCareTimer <= 0f)
		{
			return;
		}
		data.emergencyCareTimer -= diffTime;
		if (data.emergencyCareTimer <= 0f)
		{
			// Cleared along with the timer, so no cat stays marked as needing care.
			data.emergencyCareTimer = 0f;
			data.emergencyCareAnimalId = 0;
			data.emergencyCareAnimalIdentityNo = 0;
		}
	}

	/// <summary>
	/// ベビールームの時間を進める. A care session that runs out is marked finished for the city.
	/// </summary>
	public void InitBabyCare(float diffTime)
	{
		if (data.babyRestTime <= 0f)
		{
			return;
		}
		data.babyRestTime -= diffTime;
		if (data.babyRestTime <= 0f)
		{
			data.babyRestTime = 0f;
			// A care type of 0 means no session was running, so nothing is marked finished.
			if (data.babyCareType != 0)
			{
				data.babyCareFinish = true;
			}
		}
	}

	/// <summary>
	/// イベントの来客の時間を進める. A visitor whose time runs out leaves.
	/// </summary>
	public void MinusEventVisitor(float diffTime)
	{
		// A table id of 0 means no visitor, and a timer at zero means none is counting down.
		if (data.eventVisitorTblId == 0 || data.eventVisitorTimer <= 0f)
		{
			return;
		}
		data.eventVisitorTimer -= diffTime;
		if (data.eventVisitorTimer <= 0f)
		{
			// Clears the visitor and draws how many items to collect before the next one comes.
			InitializeEventVisitor();
		}
	}

	/// <summary>
	/// イベントの来客をリセットし、次の来客までに集める数を決める.
	/// </summary>
	public void InitializeEventVisitor()
	{
		data.eventVisitorTblId = 0;
		data.eventVisitorId = 0;
		data.eventVisitorCatId = 0;
		data.eventVisitorNeedNum = 0;
		data.eventVisitorPoint = 0;
		data.eventVisitorTimer = 0f;
		data.eventVisitorCollectCount = 0;
		data.eventVisitorOccurrenceNum = EventManager.GetEventVisitorOccurrenceNum();
	}

	#endregion

	#region ## Master data ##

	public Mst_Cat GetMstCat(int catId)
	{
		Mst_Cat mst = mst_catList.Find(m => m.id == catId);
		// Like ORMAccessMst.GetMstCat, a missing cat gives an empty row.
		return mst != null ? mst : new Mst_Cat();
	}

	public Mst_Cat_Effect GetMstCatEffect(int id)
	{
		// Cat effects have no lazy property, so the load is started here; GetFeatherToyFromId does
		// the same.
		LoadIfNeeded();
		return mstCatEffectList.Find(m => m.id == id);
	}

	public Mst_Item GetMstItem(int id)
	{
		return mstItemList.Find(m => m.id == id);
	}

	/// <summary>
	/// The item of this id, only when it is of this category. For a recipe, id is the recipe's (as
	/// the owned-recipe list is indexed) and the item is the dish it makes.
	/// </summary>
	public Mst_Item GetMstItem(ORMAccessMst.MstItemCategory category, int id)
	{
		if (category == ORMAccessMst.MstItemCategory.recipe)
		{
			Mst_Recipe recipe = mstRecipeList.Find(m => m.id == id);
			return recipe != null ? GetMstItem(recipe.item_id) : null;
		}
		Mst_Item mst = GetMstItem(id);
		// Example: asking for category plant with the id of a food item gives null.
		return (mst != null && mst.category == (int)category) ? mst : null;
	}

	public List<Mst_Item> GetMstItemList(ORMAccessMst.MstItemCategory category)
	{
		return mstItemList.FindAll(m => m.category == (int)category);
	}

	public string GetMstItemName(int id)
	{
		Mst_Item mst = GetMstItem(id);
		return mst != null ? mst.GetName(LocalizationCustom.LocalizeType.Normal) : string.Empty;
	}

	public string GetMstItemName(ORMAccessMst.MstItemCategory category, int id)
	{
		Mst_Item mst = GetMstItem(category, id);
		return mst != null ? mst.GetName(LocalizationCustom.LocalizeType.Normal) : string.Empty;
	}

	/// <summary>
	/// 持ち物の種類 → シティアイテムの種類.
	/// </summary>
	public ORMAccessMst.MstItemCategory GetMstItemCategory(ORMAccess.CategoryType categoryType)
	{
		switch (categoryType)
		{
			case ORMAccess.CategoryType.Fruit:
			case ORMAccess.CategoryType.Vegetables:
				return ORMAccessMst.MstItemCategory.plant;
			case ORMAccess.CategoryType.Maker:
			case ORMAccess.CategoryType.RecipeFood:
				return ORMAccessMst.MstItemCategory.food;
		}
		// Any other kind has no city counts.
		return ORMAccessMst.MstItemCategory.None;
	}

	/// <summary>
	/// その料理を作るレシピ.
	/// </summary>
	public Mst_Recipe GetRecipeFromItemId(int itemId)
	{
		return mstRecipeList.Find(m => m.item_id == itemId);
	}

	public Mst_Building GetMstBuilding(int id)
	{
		return buildingList.Find(m => m.id == id);
	}

	public Mst_Building GetMstBuilding(ORMAccessMst.BuildingCategory category, int id)
	{
		return buildingList.Find(m => m.id == id && m.category == (int)category);
	}

	/// <summary>
	/// A reward's shop category (Building..Goods) names the building category in the same order.
	/// </summary>
	public Mst_Building GetMstBuilding(BuyDiamondWindow.Category category, int id)
	{
		// The shop category's offset from Building becomes the building category: Building itself
		// maps to 0 and the next category to 1.
		return GetMstBuilding((ORMAccessMst.BuildingCategory)((int)category - (int)BuyDiamondWindow.Category.Building), id);
	}

	/// <summary>
	/// 種類・タイプ・色で探す (for example the planter of a plant's variety).
	/// </summary>
	public Mst_Building GetMstBuilding(int category, int type, int color)
	{
		return buildingList.Find(m => m.category == category && m.type == type && m.color == color);
	}

	public List<Mst_Building> GetMstBuildingFromColor(int color)
	{
		return buildingList.FindAll(m => m.color == color);
	}

	public List<Mst_Building> GetBuildingList(ORMAccessMst.BuildingCategory category)
	{
		return buildingList.FindAll(m => m.category == (int)category);
	}

	public List<Mst_Building> GetBuildingList(BuyDiamondWindow.Category category)
	{
		if (oRMAccess == null)
		{
			return new List<Mst_Building>();
		}
		ORMAccess.CategoryType categoryType = oRMAccess.ConvertToCategoryType(category);
		// Max is taken to mean no matching kind, which gives an empty list.
		if (categoryType == ORMAccess.CategoryType.Max)
		{
			return new List<Mst_Building>();
		}
		// The building category is the kind's offset from CategoryType.Building.
		return GetBuildingList((ORMAccessMst.BuildingCategory)((int)categoryType - (int)ORMAccess.CategoryType.Building));
	}

	public Mst_Feather_Toy GetFeatherToyFromId(int id)
	{
		LoadIfNeeded();
		return mstFeatherToyList.Find(m => m.id == id);
	}

	/// <summary>
	/// スキルの説明（index is skill id - 1）.
	/// </summary>
	public string GetSkillDescription(int index)
	{
		if (index < 0 || index >= skillList.Count || skillList[index] == null)
		{
			return string.Empty;
		}
		// Japanese players see the description column; all others see description_en.
		return LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? skillList[index].description : skillList[index].description_en;
	}

	/// <summary>
	/// ステージで解放されるレシピを追加する. Recipes without a condition are there from the start;
	/// the others come once enough stages are cleared. A newly added recipe is marked new.
	/// </summary>
	public void CheckStageItemRecipe()
	{
		// The number of cleared stages is the number of entries in data.stageStars.
		int clearStage = data.stageStars.Count;
		bool change = false;

		List<Mst_Recipe> recipes = mstRecipeList;
		for (int i = 0, max = recipes.Count; i < max; i++)
		{
			if (recipes[i].condition_id == (int)Mst_Recipe.ConditionType.None
				|| (recipes[i].condition_id == (int)Mst_Recipe.ConditionType.Stage && recipes[i].condition_num <= clearStage))
			{
				// change becomes true if any recipe was added; UnlockRecipe skips recipes that are
				// already owned or new.
				change |= UnlockRecipe(recipes[i].id);
			}
		}

		List<Mst_Stage_Item> stageItems = mstStageItemList;
		for (int i = 0, max = stageItems.Count; i < max; i++)
		{
			// A stage item with recipe 1 unlocks its recipe_id once its stage number is within the
			// cleared count.
			if (stageItems[i].recipe == 1 && stageItems[i].stage <= clearStage)
			{
				change |= UnlockRecipe(stageItems[i].recipe_id);
			}
		}

		if (change)
		{
			// Written once at the end, and only when something was added.
			SaveItemCityList(ORMAccessMst.MstItemCategory.recipe);
		}
	}

	private bool UnlockRecipe(int recipeId)
	{
		// Any nonzero value, owned (positive) or new (negative), means the recipe is already
		// there.
		if (recipeId <= 0 || GetItemCityNum(ORMAccessMst.MstItemCategory.recipe, recipeId) != 0)
		{
			return false;
		}
		// Stored as a negative number to mark it new, and ClearItemCityNew turns it positive.
		// Example: recipe 7 is stored as -7.
		SetItemCityValue(ORMAccessMst.MstItemCategory.recipe, recipeId, -recipeId);
		return true;
	}

	#endregion

	#region ## Level ##

	/// <summary>
	/// 星レベルの読み込み (currentLevel, nextLevel and levelMax for data.level).
	/// </summary>
	public void LoadLevel()
	{
		// A level id missing from the master leaves currentLevel null.
		currentLevel = mstLevelList.Find(m => m.id == data.level);
		nextLevel = mstLevelList.Find(m => m.id == data.level + 1);
		levelMax = mstLevelList.Count > 0 && nextLevel == null;
	}

	/// <summary>
	/// 持っている星の数から星レベルを決める.
	/// </summary>
	public void SetLevelFromStar(bool load)
	{
		int stars = WorldManager.getStageStarsNumAll();
		int level = 1;
		for (int i = 0, max = mstLevelList.Count; i < max; i++)
		{
			// Takes the highest level id whose star requirement is met. Example: rows 1, 2, 3
			// needing 0, 10 and 30 stars give level 2 for 15 stars.
			if (mstLevelList[i].star <= stars && mstLevelList[i].id > level)
			{
				level = mstLevelList[i].id;
			}
		}
		// A level is never taken away.
		if (level > data.level)
		{
			data.level = level;
		}
		// With load false, currentLevel, nextLevel and levelMax keep their old values until
		// LoadLevel is called.
		if (load)
		{
			LoadLevel();
		}
	}

	/// <summary>
	/// シティレベル (from data.trainingExp; exp in the master is the total needed for the level).
	/// </summary>
	public Level GetLevel()
	{
		LoadIfNeeded();
		Level level = new Level();
		for (int i = 0, max = mstUserLevelList.Count; i < max; i++)
		{
			// The rows are taken to be in ascending exp, so currentLevel ends as the last row
			// reached and nextLevel as the smallest exp above. Example: rows at 0, 100 and 250 exp
			// with 120 exp give the 100 row as current and the 250 row as next.
			if (mstUserLevelList[i].exp <= data.trainingExp)
			{
				level.currentLevel = mstUserLevelList[i];
			}
			else if (level.nextLevel == null || mstUserLevelList[i].exp < level.nextLevel.exp)
			{
				level.nextLevel = mstUserLevelList[i];
			}
		}
		if (level.currentLevel == null && mstUserLevelList.Count > 0)
		{
			// When the exp is below every row, the first row counts as the current level.
			level.currentLevel = mstUserLevelList[0];
		}
		return level;
	}

	public int GetCurrentLevelNum()
	{
		Level level = GetLevel();
		return level.currentLevel != null ? level.currentLevel.id : 1;
	}

	/// <summary>
	/// 次のレベルに必要な経験値（最大レベルでは今のレベルの値）.
	/// </summary>
	public int GetNextExp()
	{
		Level level = GetLevel();
		if (level.nextLevel != null)
		{
			return level.nextLevel.exp;
		}
		return level.currentLevel != null ? level.currentLevel.exp : 0;
	}

	/// <summary>
	/// 経験値の上限 (the top level's exp). False when there is no level data.
	/// </summary>
	public bool GetExpMax(ref int max)
	{
		LoadIfNeeded();
		if (mstUserLevelList.Count <= 0)
		{
			return false;
		}
		// max starts at 0, so negative exp values never lower it.
		max = 0;
		for (int i = 0, count = mstUserLevelList.Count; i < count; i++)
		{
			max = Math.Max(max, mstUserLevelList[i].exp);
		}
		return true;
	}

	#endregion

	#region ## Stage ##

	/// <summary>
	/// ステージの星をデータベースに保存.
	/// </summary>
	public void StageSave(int type, int stageNo, int stars)
	{
		if (oRMAccess != null)
		{
			oRMAccess.UpdateStage(type, stageNo, stars);
		}
	}

	public string JoinNormalStageStars()
	{
		return JoinStars(data.stageStars);
	}

	public string JoinEventStageStars()
	{
		return JoinStars(stageStarsData.eventStage1);
	}

	public string JoinDifficultStageStars()
	{
		return JoinStars(stageStarsData.difficult);
	}

	// One digit per stage.
	private static string JoinStars(List<int> stars)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0, max = stars.Count; i < max; i++)
		{
			// One character per stage, with a value above 9 written as 9. Example: stars [3, 2,
			// 12] join to 329.
			builder.Append(Mathf.Clamp(stars[i], 0, 9));
		}
		return builder.ToString();
	}

	/// <summary>
	/// パズルのアイテム (slot 0 hammer, 1 bomb, 2 cross, 3 rainbow, 4 continue).
	/// </summary>
	public void SetUserItems(int index, int value)
	{
		switch (index)
		{
			case 0: data.hammerPoint = value; break;
			case 1: data.bombPoint = value; break;
			case 2: data.crossPoint = value; break;
			case 3: data.rainbowPoint = value; break;
			case 4: data.continuePoint = value; break;
		}
	}

	public string JoinUserItems()
	{
		// Same slot order as SetUserItems. Example: points 1, 0, 2, 0, 3 give 1_0_2_0_3.
		return data.hammerPoint + "_" + data.bombPoint + "_" + data.crossPoint + "_" + data.rainbowPoint + "_" + data.continuePoint;
	}

	#endregion

	#region ## Cat ##

	/// <summary>
	/// 持っている猫の読み込み (sold cats are left out).
	/// </summary>
	public void LoadUserCat()
	{
		if (oRMAccess == null)
		{
			return;
		}
		// Sold cats are dropped, so lookups through tbl_user_catList see only cats that are still
		// owned.
		_tbl_user_catList = oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat).FindAll(c => c.use_flag != (int)ORMAccess.UseFlagType.Sell);

		// スキルのクールタイム (state06, seconds left). The running time is kept unless state06
		// was changed since it was last read or written, which starts a new cool time.
		List<CatTime> coolTimes = new List<CatTime>();
		for (int i = 0, max = _tbl_user_catList.Count; i < max; i++)
		{
			Tbl_User_Item cat = _tbl_user_catList[i];
			long key = CatKey(cat.item_id, cat.state03);
			CatTime coolTime = skillCoolTimeList.Find(c => c.catNo == cat.item_id && c.identityNo == cat.state03);
			int saved;
			// Example: a cat read with state06 60 has counted down to 45. If state06 is still 60
			// on reload, 45 is kept; if another writer set 300, a new 300-second timer starts.
			if (coolTime == null || !skillCoolTimeSaved.TryGetValue(key, out saved) || saved != cat.state06)
			{
				coolTime = new CatTime { catNo = cat.item_id, identityNo = cat.state03, time = cat.state06 };
			}
			skillCoolTimeSaved[key] = cat.state06;
			coolTimes.Add(coolTime);
		}
		// The list is rebuilt from the owned cats, so cats no longer owned lose their cool-time
		// entries here.
		skillCoolTimeList = coolTimes;
	}

	private static long CatKey(int catNo, int identityNo)
	{
		// The item id goes in the high 32 bits and the identity number in the low 32 bits as
		// unsigned, so a negative identity does not spill into the high bits.
		return ((long)catNo << 32) | (uint)identityNo;
	}

	/// <summary>
	/// 猫の配置上限.
	/// </summary>
	public int GetCatCapacity()
	{
		return DefaultCatCapacity + data.catCapacityAdd;
	}

	/// <summary>
	/// 使用状態の変更（データベースと読み込み済みの猫）.
	/// </summary>
	public void UpdateItemUseFlag(ORMAccess.CategoryType categoryType, int itemNo, int identityNo, ORMAccess.UseFlagType useFlagType)
	{
		if (oRMAccess != null)
		{
			oRMAccess.UpdateDataItem(categoryType, itemNo, identityNo, useFlagType);
		}
		if (categoryType == ORMAccess.CategoryType.Cat)
		{
			// For cats, the in-memory row is updated as well; other kinds are changed only in the
			// database.
			Tbl_User_Item cat = tbl_user_catList.Find(c => c.item_id == itemNo && c.state03 == identityNo);
			if (cat != null)
			{
				cat.use_flag = (int)useFlagType;
			}
		}
	}

	/// <summary>
	/// 交配が終わった猫がいるか.
	/// </summary>
	public bool couplingFinish
	{
		get { return tbl_user_catList.Exists(c => c.use_flag == (int)ORMAccess.UseFlagType.CouplingEnd); }
	}

	/// <summary>
	/// スキルの残りクールタイム（秒）.
	/// </summary>
	public float GetSkillCoolTime(int catNo, int identityNo)
	{
		LoadIfNeeded();
		CatTime coolTime = skillCoolTimeList.Find(c => c.catNo == catNo && c.identityNo == identityNo);
		return coolTime != null ? coolTime.time : 0f;
	}

	/// <summary>
	/// なでるまでの待ち時間の読み込み: keeps the entries of the cats still owned.
	/// </summary>
	public void LoadStrokeCoolTimeCat()
	{
		List<Tbl_User_Item> cats = tbl_user_catList;
		// Removes the stroke timers of cats that are no longer in the owned list, such as sold
		// ones.
		saveFile.strokeCoolTimeList.RemoveAll(t => !cats.Exists(c => c.item_id == t.catNo && c.state03 == t.identityNo));
	}

	/// <summary>
	/// なでるまでの待ち時間がなければ作る.
	/// </summary>
	public void CheckAndAddStrokeCoolTimeCat(int catNo, int identityNo)
	{
		if (!saveFile.strokeCoolTimeList.Exists(t => t.catNo == catNo && t.identityNo == identityNo))
		{
			saveFile.strokeCoolTimeList.Add(new CatTime { catNo = catNo, identityNo = identityNo, time = 0f });
		}
	}

	/// <summary>
	/// ケージに入れた猫のごきげんの時間を始める.
	/// </summary>
	public void CageInFeelingTimeCat(int catNo, int identityNo)
	{
		// A cat that already has a timer keeps it, so caging it again does not restart the
		// countdown.
		if (saveFile.feelingTimeList.Exists(t => t.catNo == catNo && t.identityNo == identityNo))
		{
			return;
		}
		saveFile.feelingTimeList.Add(new CatTime { catNo = catNo, identityNo = identityNo, time = GetFeelingTime() });
	}

	public void CageOutFeelingTimeCat(int catNo, int identityNo)
	{
		saveFile.feelingTimeList.RemoveAll(t => t.catNo == catNo && t.identityNo == identityNo);
	}

	private static float GetFeelingTime()
	{
		// The base time plus a random whole number from 0 to FeelingRandomTime; the + 1 is there
		// because Random.Range with int arguments excludes the upper bound.
		return DiamondShop.FeelingTime + UnityEngine.Random.Range(0, DiamondShop.FeelingRandomTime + 1);
	}

	/// <summary>
	/// ケージの猫のごきげんが時間とともに下がる.
	/// </summary>
	private void UpdateFeelingTime(float deltaTime)
	{
		List<CatTime> list = saveFile.feelingTimeList;
		for (int i = 0, max = list.Count; i < max; i++)
		{
			list[i].time -= deltaTime;
			if (list[i].time > 0f)
			{
				continue;
			}
			// A new random period starts as soon as the timer ends, so a cat worsens by at most
			// one step per period.
			list[i].time = GetFeelingTime();

			int catNo = list[i].catNo;
			int identityNo = list[i].identityNo;
			Tbl_User_Item cat = _tbl_user_catList.Find(c => c.item_id == catNo && c.state03 == identityNo);
			// A cat already at Disease stays there, though its timer keeps restarting.
			if (cat != null && cat.state08 < (int)FeelingType.Disease)
			{
				cat.state08++;
				oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.StateType.FeelingTime, cat.state08);
			}
		}
	}

	/// <summary>
	/// ケージにこのごきげんの猫がいるか.
	/// </summary>
	public bool CheckExistFeelingType(FeelingType feelingType)
	{
		// Cage1 and any higher use flag count as being in a cage.
		return tbl_user_catList.Exists(c => c.use_flag >= (int)ORMAccess.UseFlagType.Cage1 && c.state08 == (int)feelingType);
	}

	/// <summary>
	/// 猫を手に入れたことをサーバーに送る.
	/// </summary>
	public void SendGetCatData(int itemNo, int identityNo, int scale, ORMAccess.CategoryType categoryType)
	{
		// Sent without callbacks, so the result is not checked here.
		JsonOperation jo = JsonManager.Create(URL.InsertUserItems, null, null, null, new string[] {
			Post.DeviceID, Global.deviceId,
			Post.ItemCategory, ((int)categoryType).ToString(),
			Post.ItemId, itemNo.ToString(),
			Post.UserValue1, identityNo.ToString(),
			Post.UserValue2, scale.ToString() });
		if (jo != null)
		{
			jo.Start();
		}
	}

	#endregion

	#region ## Building ##

	/// <summary>
	/// 家具の生産状態の読み込み (furniture and makers owned).
	/// </summary>
	public void LoadBuildingItem()
	{
		if (oRMAccess == null)
		{
			return;
		}
		// Rebuilt from the database, so in-memory rest times that were not written by
		// SaveOtherData are replaced.
		_buildingData = new List<BuildingItem>();
		AddBuildingItems(ORMAccess.CategoryType.Building);
		AddBuildingItems(ORMAccess.CategoryType.Maker);
	}

	private void AddBuildingItems(ORMAccess.CategoryType categoryType)
	{
		List<Tbl_User_Item> items = oRMAccess.GetDataItemList(categoryType);
		for (int i = 0, max = items.Count; i < max; i++)
		{
			if (items[i].use_flag == (int)ORMAccess.UseFlagType.Sell)
			{
				continue;
			}
			// The rest time comes from state07, the product from state09 and the max time from
			// state06, the same fields SaveBuildingItem writes.
			BuildingItem item = new BuildingItem(categoryType, items[i].item_id, items[i].state03, items[i].state07, items[i].state09, items[i].state06);
			item.catIdentityNo = items[i].state04;
			_buildingData.Add(item);
		}
	}

	public BuildingItem GetBuildingItem(ORMAccess.CategoryType categoryType, int itemNo, int identityNo)
	{
		return buildingData.Find(b => b.categoryType == categoryType && b.itemNo == itemNo && b.identityNo == identityNo);
	}

	public BuildingItem GetBuildingItem(ORMAccess.CategoryType categoryType, int itemNo)
	{
		// Without an identity number, the first matching piece is returned.
		return buildingData.Find(b => b.categoryType == categoryType && b.itemNo == itemNo);
	}

	public bool CheckExistBuildingItem(ORMAccess.CategoryType categoryType, int itemNo, int identityNo)
	{
		return GetBuildingItem(categoryType, itemNo, identityNo) != null;
	}

	/// <summary>
	/// 家具の生産状態を追加. A piece already there is kept as it is.
	/// </summary>
	public void AddBuildingItem(ORMAccess.CategoryType categoryType, int itemNo, int identityNo, int restTime, int createNo, int maxTime)
	{
		if (CheckExistBuildingItem(categoryType, itemNo, identityNo))
		{
			return;
		}
		buildingData.Add(new BuildingItem(categoryType, itemNo, identityNo, restTime, createNo, maxTime));
	}

	public void RemoveBuildingItem(ORMAccess.CategoryType categoryType, int itemNo, int identityNo)
	{
		buildingData.RemoveAll(b => b.categoryType == categoryType && b.itemNo == itemNo && b.identityNo == identityNo);
	}

	/// <summary>
	/// 初期家具: places the piece when none of it is owned yet. True when it was added.
	/// </summary>
	public bool GetDefaultItem(ORMAccess.CategoryType categoryType, int itemNo, Vector2 pos, bool addBuildingItem = true, bool save = true)
	{
		if (oRMAccess == null)
		{
			return false;
		}
		List<Tbl_User_Item> items = oRMAccess.GetDataItemList(categoryType, itemNo);
		// Only rows that are not sold count as owned, so a default piece that was sold is placed
		// again.
		if (items != null && items.Exists(i => i.use_flag != (int)ORMAccess.UseFlagType.Sell))
		{
			return false;
		}

		// The default piece always gets identity number 1.
		const int identityNo = 1;
		oRMAccess.InsertDataItem(categoryType, itemNo, (int)pos.x, (int)pos.y, identityNo, 0, (int)ORMAccess.State05Type.Use, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Cage1);
		if (addBuildingItem)
		{
			AddBuildingItem(categoryType, itemNo, identityNo, 0, 0, 0);
		}
		if (save)
		{
			Save();
		}
		return true;
	}

	/// <summary>
	/// お世話中の家具の残り時間（いちばん早く終わるもの、なければ0）.
	/// </summary>
	public float GetCareBuildingItemRestTime()
	{
		return GetMinRestTime(b => b.categoryType == ORMAccess.CategoryType.Building && b.createNo > 0);
	}

	/// <summary>
	/// キッチン・プランターの残り時間（いちばん早く終わるもの、なければ0）.
	/// </summary>
	public float GetMakerBuildingItemRestTime(int makerType)
	{
		return GetMinRestTime(b =>
		{
			if (b.categoryType != ORMAccess.CategoryType.Maker || b.createNo <= 0)
			{
				return false;
			}
			Mst_Building mst = GetMstBuilding(b.itemNo);
			return mst != null && mst.type == makerType;
		});
	}

	private float GetMinRestTime(Predicate<BuildingItem> match)
	{
		float rest = 0f;
		List<BuildingItem> list = buildingData;
		for (int i = 0, max = list.Count; i < max; i++)
		{
			// Gives the smallest positive rest time among the matches. Example: 30, 0 and 12 give
			// 12, and 0 when all are finished.
			if (list[i].restTime > 0f && match(list[i]) && (rest <= 0f || list[i].restTime < rest))
			{
				rest = list[i].restTime;
			}
		}
		return rest;
	}

	/// <summary>
	/// この猫がお世話中か.
	/// </summary>
	public bool CheckRunCare(Tbl_User_Item catData)
	{
		if (catData == null)
		{
			return false;
		}
		// A building whose createNo is the cat's item id and whose catIdentityNo is its identity
		// number counts as caring for that cat.
		return buildingData.Exists(b => b.categoryType == ORMAccess.CategoryType.Building && b.createNo == catData.item_id && b.catIdentityNo == catData.state03);
	}

	/// <summary>
	/// 受けているお願い.
	/// </summary>
	public List<Tbl_User_Item> GetRunOrderList()
	{
		if (oRMAccess == null)
		{
			return new List<Tbl_User_Item>();
		}
		return oRMAccess.GetDataItemList(ORMAccess.CategoryType.Order);
	}

	/// <summary>
	/// 拡張床 (data.extensionFloor, or the visited friend's when visiting): floor ids joined by
	/// '_'.
	/// </summary>
	public List<int> GetExtensionFloorList(bool visitMode)
	{
		string floors = visitMode ? PostManager.FriendExtensionFloor : data.extensionFloor;
		List<int> list = new List<int>();
		if (string.IsNullOrEmpty(floors))
		{
			return list;
		}
		// Both '_' and ',' split the ids. Example: "3_5,5__x" gives 3 and 5, dropping the empty
		// entry, the repeat and the non-number.
		string[] values = floors.Split(new char[] { '_', ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < values.Length; i++)
		{
			int floorId;
			if (int.TryParse(values[i], out floorId) && list.IndexOf(floorId) < 0)
			{
				list.Add(floorId);
			}
		}
		return list;
	}

	public int GetExtensionFloorCount()
	{
		return GetExtensionFloorList(false).Count;
	}

	#endregion

	#region ## Sale ##

	/// <summary>
	/// セールの残り時間の読み込み (state05 of the sale rows).
	/// </summary>
	public void LoadSaleRestTime()
	{
		if (oRMAccess == null)
		{
			return;
		}
		saleTimeList = new List<SaleTime>();
		List<Tbl_User_Item> items = oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale);
		for (int i = 0, max = items.Count; i < max; i++)
		{
			saleTimeList.Add(new SaleTime { itemNo = items[i].item_id, identityNo = items[i].state03, useFlag = items[i].use_flag, restTime = items[i].state05 });
		}
	}

	#endregion

	#region ## City item ##

	/// <summary>
	/// シティアイテムの所持数. The list is indexed by master item id - 1; a recipe is its id when
	/// owned, minus its id while still new, and 0 when not owned.
	/// </summary>
	public List<int> GetItemCityList(ORMAccessMst.MstItemCategory category)
	{
		LoadIfNeeded();
		List<int> list;
		// A category not yet in the cache is read from the database on first use.
		if (!itemCityList.TryGetValue(category, out list))
		{
			list = LoadItemCityListFromDatabase(category);
			itemCityList[category] = list;
		}
		return list;
	}

	public int GetItemCityNum(ORMAccessMst.MstItemCategory category, int id)
	{
		List<int> list = GetItemCityList(category);
		// Ids start at 1, and an id past the end of the list reads as 0.
		return (0 < id && id <= list.Count) ? list[id - 1] : 0;
	}

	public int GetItemCityNumFromItemId(int itemId)
	{
		Mst_Item mst = GetMstItem(itemId);
		// The item's master category picks the counts list, and the item id is used as the index
		// directly.
		return mst != null ? GetItemCityNum((ORMAccessMst.MstItemCategory)mst.category, itemId) : 0;
	}

	/// <summary>
	/// 所持数を増減 (never below 0). A recipe that is added is marked new.
	/// </summary>
	public void AddItemCity(ORMAccessMst.MstItemCategory category, int id, int num, bool save = true)
	{
		if (id <= 0)
		{
			return;
		}
		if (category == ORMAccessMst.MstItemCategory.recipe)
		{
			if (num > 0)
			{
				// Adding a recipe that is already owned or new changes nothing; removing one sets
				// it to 0 whatever its value was.
				UnlockRecipe(id);
			}
			else if (num < 0)
			{
				SetItemCityValue(category, id, 0);
			}
		}
		else
		{
			// Example: 3 owned with num -5 gives 0, not -2.
			SetItemCityValue(category, id, Math.Max(GetItemCityNum(category, id) + num, 0));
		}
		SaveItemCity(category, save);
	}

	public void AddItemCityFromItemId(int itemId, int num, bool save)
	{
		Mst_Item mst = GetMstItem(itemId);
		if (mst != null)
		{
			AddItemCity((ORMAccessMst.MstItemCategory)mst.category, itemId, num, save);
		}
	}

	public void SetItemCity(ORMAccessMst.MstItemCategory category, int id, int num, bool save)
	{
		if (id <= 0)
		{
			return;
		}
		SetItemCityValue(category, id, num);
		SaveItemCity(category, save);
	}

	/// <summary>
	/// Writes the counts now, or (save false) with the next Save.
	/// </summary>
	private void SaveItemCity(ORMAccessMst.MstItemCategory category, bool save)
	{
		if (save)
		{
			SaveItemCityList(category);
		}
		else
		{
			// Save writes every category collected here.
			itemCityUnsaved.Add(category);
		}
	}

	/// <summary>
	/// 新着マークを消す.
	/// </summary>
	public void ClearItemCityNew(ORMAccessMst.MstItemCategory category, int id)
	{
		int value = GetItemCityNum(category, id);
		if (value < 0)
		{
			// Example: a new recipe stored as -7 becomes 7.
			SetItemCityValue(category, id, -value);
			SaveItemCityList(category);
		}
	}

	/// <summary>
	/// 持っているアイテム（多い順ではなく id 順）.
	/// </summary>
	public List<ItemSort> GetItemCitySort(ORMAccessMst.MstItemCategory category)
	{
		List<int> list = GetItemCityList(category);
		List<ItemSort> sort = new List<ItemSort>();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i] > 0)
			{
				sort.Add(new ItemSort(i + 1, list[i]));
			}
		}
		return sort;
	}

	/// <summary>
	/// 持っているアイテムの id を多い順に '_' でつないだもの.
	/// </summary>
	public string GetItemCitywSortString(ORMAccessMst.MstItemCategory category)
	{
		List<ItemSort> sort = GetItemCitySort(category);
		// Most owned first, with ties going to the lower id. Example: counts id1:2, id2:5, id3:2
		// give 2_1_3.
		sort.Sort((a, b) => b.num != a.num ? b.num - a.num : a.index - b.index);
		StringBuilder builder = new StringBuilder();
		for (int i = 0, max = sort.Count; i < max; i++)
		{
			if (i > 0)
			{
				builder.Append('_');
			}
			builder.Append(sort[i].index);
		}
		return builder.ToString();
	}

	/// <summary>
	/// データベースから読み直す.
	/// </summary>
	public void LoadItemCityList(ORMAccessMst.MstItemCategory category)
	{
		itemCityList[category] = LoadItemCityListFromDatabase(category);
	}

	private void LoadItemCityAll()
	{
		itemCityList.Clear();
		// Walks every category value from plant up to just before None, one step at a time.
		for (ORMAccessMst.MstItemCategory category = ORMAccessMst.MstItemCategory.plant; category < ORMAccessMst.MstItemCategory.None; category++)
		{
			itemCityList[category] = LoadItemCityListFromDatabase(category);
		}
	}

	/// <summary>
	/// サーバーに保存していた所持数で置き換える (an empty string leaves the list as it is).
	/// </summary>
	public void RestoreItemCityList(ORMAccessMst.MstItemCategory category, string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		itemCityList[category] = ParseItemCity(value);
		SaveItemCityList(category);
	}

	/// <summary>
	/// サーバーに送る所持数.
	/// </summary>
	public void SaveServerItemCityList(ref List<string> @params)
	{
		// Key i goes with the category of value i + 1, so this array follows the MstItemCategory
		// order.
		string[] keys = { Post.CityPlant, Post.CityFood, Post.CityRecipe, Post.CityCollection, Post.CityCollectionRank, Post.CityFeatherToy, Post.CityMission };
		for (int i = 0; i < keys.Length; i++)
		{
			@params.Add(keys[i]);
			@params.Add(JoinItemCity(GetItemCityList((ORMAccessMst.MstItemCategory)(i + 1))));
		}
		@params.Add(Post.TrainReward);
		@params.Add(data.trainReward == null ? string.Empty : data.trainReward);
	}

	private void SetItemCityValue(ORMAccessMst.MstItemCategory category, int id, int value)
	{
		List<int> list = GetItemCityList(category);
		// The list grows with zeros up to the id. Example: setting id 5 on [a, b] gives [a, b, 0,
		// 0, value].
		while (list.Count < id)
		{
			list.Add(0);
		}
		list[id - 1] = value;
	}

	// Tbl_Data_Str の Id: 10 + category
	private static int GetItemCityDataId(ORMAccessMst.MstItemCategory category)
	{
		// Example: the category of value 3 is stored in row 13.
		return 10 + (int)category;
	}

	private List<int> LoadItemCityListFromDatabase(ORMAccessMst.MstItemCategory category)
	{
		if (oRMAccess == null)
		{
			return new List<int>();
		}
		Tbl_Data_Str row = oRMAccess.GetDataStr(GetItemCityDataId(category));
		return ParseItemCity(row != null ? row.Data : null);
	}

	private void SaveItemCityList(ORMAccessMst.MstItemCategory category)
	{
		if (oRMAccess == null)
		{
			return;
		}
		int id = GetItemCityDataId(category);
		string value = JoinItemCity(GetItemCityList(category));
		// GetDataStr gives an empty row (Id 0) when there is none yet.
		Tbl_Data_Str row = oRMAccess.GetDataStr(id);
		if (row != null && row.Id == id)
		{
			oRMAccess.UpdateDataStr2(id, value);
		}
		else
		{
			oRMAccess.InsertDataStr2(id, value);
		}
	}

	private static List<int> ParseItemCity(string value)
	{
		List<int> list = new List<int>();
		if (string.IsNullOrEmpty(value))
		{
			return list;
		}
		string[] values = value.Split('_');
		for (int i = 0; i < values.Length; i++)
		{
			int num;
			// An entry that is not a number reads as 0, so each position still lines up with its
			// id.
			list.Add(int.TryParse(values[i], out num) ? num : 0);
		}
		return list;
	}

	private static string JoinItemCity(List<int> list)
	{
		// Gives the same '_' format that ParseItemCity reads.
		return string.Join("_", list);
	}

	#endregion

	#region ## Harvest ##

	private const string HarvestCountKey = "SaveData.HarvestCountKey";
	private const string HarvestNotificationKey = "SaveData.HarvestNotificationKey";

	/// <summary>
	/// 収穫回数を数え、決まった回数でレビューをお願いする.
	/// </summary>
	public void AddHarvestCount()
	{
		// Counted in PlayerPrefs rather than the save file.
		int count = PlayerPrefs.GetInt(HarvestCountKey, 0) + 1;
		PlayerPrefs.SetInt(HarvestCountKey, count);

		if (!DiamondShop.ReviewHarvest)
		{
			return;
		}

		int reviewNum = DiamondShop.ReviewHarvestNum;
		int next = DiamondShop.ReviewHarvestNo ? DiamondShop.ReviewHarvestNoNext : DiamondShop.ReviewHarvestNext;
		// Asks at reviewNum harvests and then every next harvests, where next depends on
		// DiamondShop.ReviewHarvestNo. Example: reviewNum 10 and next 20 ask at 10, 30 and 50;
		// with next 0 it asks only once.
		if (count == reviewNum || (count > reviewNum && next > 0 && (count - reviewNum) % next == 0))
		{
			CageWindowManager.OpenReviewWindow(DiamondShop.ReviewHarvestURL,
				LocalizationCustom.Japanese() ? DiamondShop.ReviewHarvestTitleJP : DiamondShop.ReviewHarvestTitleEN, true);
		}
	}

	/// <summary>
	/// 通知の設定 (on unless turned off).
	/// </summary>
	public bool GetHarvestNotification(HarvestNotificationType type)
	{
		// A missing key defaults to 1, so each notification is on until it is turned off.
		return PlayerPrefs.GetInt(HarvestNotificationKey + (int)type, 1) == 1;
	}

	#endregion

	#region ## Request ##

	/// <summary>
	/// お願い枠 (index 0 to 3).
	/// </summary>
	public RequestItem.Data GetRequestItemData(int index)
	{
		List<RequestItem.Data> list = saveFile.requestItemList;
		// Fills missing slots with empty ones numbered by position, never beyond RequestItemMax.
		while (list.Count <= index && list.Count < RequestItemMax)
		{
			list.Add(new RequestItem.Data(0, list.Count, 0f));
		}
		// An index outside 0 to 3 gets a fresh slot that is not kept in the list.
		return (0 <= index && index < list.Count) ? list[index] : new RequestItem.Data(0, index, 0f);
	}

	/// <summary>
	/// お願いするアイテム.
	/// </summary>
	public void SetRequestItemData(int index, int mstId)
	{
		RequestItem.Data item = GetRequestItemData(index);
		// An out-of-range index is ignored, after GetRequestItemData has padded the list.
		if (index < 0 || index >= saveFile.requestItemList.Count)
		{
			return;
		}
		item.mstId = mstId;
		item.change = true;
		// The edited copy is stored back into the list so the change is kept.
		saveFile.requestItemList[index] = item;
	}

	/// <summary>
	/// 次にお願いできるまでの時間.
	/// </summary>
	public void SetRequestItemData(int index, float time)
	{
		RequestItem.Data item = GetRequestItemData(index);
		if (index < 0 || index >= saveFile.requestItemList.Count)
		{
			return;
		}
		item.time = time;
		item.change = true;
		saveFile.requestItemList[index] = item;
	}

	/// <summary>
	/// 変更したお願い枠をまとめて保存.
	/// </summary>
	public void SaveRequestItemDataTransaction()
	{
		List<RequestItem.Data> list = saveFile.requestItemList;
		for (int i = 0, max = list.Count; i < max; i++)
		{
			RequestItem.Data item = list[i];
			// Clears every change mark, then saves the slots with the file.
			item.change = false;
			list[i] = item;
		}
		Save();
	}

	#endregion

	#region ## Dress ##

	private List<int> GetDressList(DressUp.Type type)
	{
		switch (type)
		{
			case DressUp.Type.head: return saveFile.headDressList;
			case DressUp.Type.face: return saveFile.faceDressList;
			case DressUp.Type.clothes: return saveFile.clothesDressList;
		}
		return null;
	}

	/// <summary>
	/// 着せ替えアイテムの所持数 (negative while worn).
	/// </summary>
	public int GetDress(DressUp.Type type, int itemNo)
	{
		List<int> list = GetDressList(type);
		return (list != null && 0 < itemNo && itemNo <= list.Count) ? list[itemNo - 1] : 0;
	}

	/// <summary>
	/// 着る・脱ぐ. Only one item of a kind is worn, so wearing one takes off the other.
	/// </summary>
	public void SetDress(DressUp.Type type, int itemNo, UseFlag useFlag)
	{
		List<int> list = GetDressList(type);
		// An item with a count of 0 is not owned, so it can't be worn or taken off.
		if (list == null || itemNo <= 0 || itemNo > list.Count || list[itemNo - 1] == 0)
		{
			return;
		}

		if (useFlag == UseFlag.Use)
		{
			for (int i = 0, max = list.Count; i < max; i++)
			{
				// Making every value positive takes off whatever was worn, and then the chosen
				// item turns negative. Example: [2, -1, 3], wearing item 3, gives [2, 1, -3].
				list[i] = Mathf.Abs(list[i]);
			}
			list[itemNo - 1] = -list[itemNo - 1];
		}
		else
		{
			list[itemNo - 1] = Mathf.Abs(list[itemNo - 1]);
		}
		Save();
	}

	/// <summary>
	/// 着ているアイテム番号 (0 for none).
	/// </summary>
	public int GetUseDress(DressUp.Type type)
	{
		List<int> list = GetDressList(type);
		if (list == null)
		{
			return 0;
		}
		// The first negative entry is the worn item, and its position plus one is the item number.
		int index = list.FindIndex(n => n < 0);
		return index >= 0 ? index + 1 : 0;
	}

	public bool CheckDressUse(DressUp.Type type)
	{
		return GetUseDress(type) > 0;
	}

	/// <summary>
	/// 着ているアイテムの数.
	/// </summary>
	public int GetDressUseNum()
	{
		int num = 0;
		if (CheckDressUse(DressUp.Type.head)) num++;
		if (CheckDressUse(DressUp.Type.face)) num++;
		if (CheckDressUse(DressUp.Type.clothes)) num++;
		return num;
	}

	#endregion

	#region ## Collection ##

	/// <summary>
	/// 図鑑の所持数を data.collectionNum に残す (what the collection window compares with next
	/// time).
	/// </summary>
	public void SaveCollectionNumList()
	{
		SaveCollectionNumListPadding();
		// Example: collection counts [1, 0, 3] are kept as 1_0_3.
		data.collectionNum = string.Join("_", collectionNumList);
		Save();
	}

	// One entry per collection in the master; a new save's snapshot starts as the same list.
	private void SaveCollectionNumListPadding()
	{
		// Padded with zeros to the master's size; before LoadMstData the master list is empty, so
		// nothing is added.
		while (saveFile.collectionNumList.Count < _mst_collectionList.Count)
		{
			saveFile.collectionNumList.Add(0);
		}
		if (saveFile.data != null && string.IsNullOrEmpty(saveFile.data.collectionNum) && saveFile.collectionNumList.Count > 0)
		{
			saveFile.data.collectionNum = string.Join("_", saveFile.collectionNumList);
		}
	}

	#endregion

	#region ## Dialog ##

	/// <summary>
	/// 一度だけのお知らせで OK を押したか.
	/// </summary>
	public bool GetDialogOkIdList(int id)
	{
		return saveFile.dialogOkIdList.Contains(id);
	}

	public bool GetDialogNoIdList(int id)
	{
		return saveFile.dialogNoIdList.Contains(id);
	}

	public void SaveDialogOkIdList(int id, bool save)
	{
		// An id that is already recorded is not added again.
		if (!saveFile.dialogOkIdList.Contains(id))
		{
			saveFile.dialogOkIdList.Add(id);
		}
		if (save)
		{
			Save();
		}
	}

	public void SaveDialogNoIdList(int id)
	{
		if (!saveFile.dialogNoIdList.Contains(id))
		{
			saveFile.dialogNoIdList.Add(id);
		}
		Save();
	}

	#endregion
}
