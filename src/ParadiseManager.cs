/*
 * Runs the shared plaza scene. Start reads the static ParadiseStatus, which must already hold
 * data, and uses it to set up several things: the player's own cat (announced through
 * NetworkPlayer), each area from the building list, and thirty local bot cats. Remote players
 * enter through CreateCat, MoveCat, ReceiveMessage and DeleteCat, which find cats in netCatList by
 * network id, while each BotCat runs its own timers from this component's Update. Sent messages,
 * screenshots and shares add to pointCount, which SendPoint flushes every 30 seconds; the reply
 * goes to SetPoint to redraw the gauge and to NetworkPlayer.SetPoint for other players. Start must
 * run first, since it sets Instance, myCat and isConstruct, which the other methods read.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa;
using JALNEDOR.Json;

/// <summary>
/// 楽園管理
/// </summary>
public class ParadiseManager : MonoBehaviour
{
	/// <summary>
	/// 送受信するメッセージの種類
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// These values match the type codes that SendMessage, ReceiveMessage and the bot switch
		/// use as plain ints: 1 stamp, 2 text, 3 emotion.
		/// </summary>
		Stamp = 1,
		Text = 2,
		Emotion = 3,
	}

	/// <summary>
	/// Botの人数
	/// </summary>
	const int BotNum = 30;
	/// <summary>
	/// Botを消す人数
	/// </summary>
	const int BotDeleteNum = 60;
	/// <summary>
	/// 楽園の上限
	/// </summary>
	public const float PlazaTop = 240f;
	/// <summary>
	/// 楽園の下限
	/// </summary>
	public const float PlazaBottom = -720f;
	/// <summary>
	/// 楽園の右限
	/// </summary>
	public const float PlazaRight = 948f;
	/// <summary>
	/// 楽園の左限
	/// </summary>
	public const float PlazaLeft = -948f;

	#region JSON
	/// <summary>
	/// Shared across scenes and read directly by Start. SetPoint and SuccessAddParadisePoint change
	/// its point field in place, so it always holds the highest point value shown so far.
	/// </summary>
	public static ParadiseStatusJson ParadiseStatus = null;
	/// <summary>
	/// Server reply shape. It is used both for the initial status and as the response type of the
	/// point-adding request in SendPoint.
	/// </summary>
	public class ParadiseStatusJson : JsonBase
	{
		/// <summary>楽園スタート用</summary>
		public int pointId = 0;
		
		/// <summary>建造するモノ</summary>
		public List<ParadiseBuildingStatus> buildingStatusList;
		
		/// <summary>お手伝いポイント</summary>
		public int point = 0;
		/// <summary>上限</summary>
		public int limit = 0;
		/// <summary>次のレベルアップまで</summary>
		public int levelUp = 0;

		/// <summary>次の建物iD</summary>
		public int nextBuilding = 0;

		/// <summary>報酬タイプ</summary>
		public int rewardType = 0;
		/// <summary>報酬量</summary>
		public int rewardVolume = 0;

		/// <summary>電車</summary>
		public List<ParadiseTrainManager.MstParadiseTrainDto> paradiseTrain;
	}

	/// <summary>
	/// Serializable so the JSON helper and the inspector can fill the list entries.
	/// </summary>
	[System.Serializable]
	public class ParadiseBuildingStatus
	{
		/// <summary>建物ID</summary>
		public int id;

		/// <summary>建物のレベル  1～９　レベル０は工事中を意味する</summary>
		public int level;

		/// <summary>完成時刻　0000-1-1 00:00:00 は工事中を意味する</summary>
		public string finishDatetime;

		/// <summary>
		/// Cache for the parsed finishDatetime. It stays at default until the first successful
		/// parse.
		/// </summary>
		private System.DateTime datetime;
		public System.DateTime FinishDatetime {
			get {
				// Parses only while the cache is still default. A string that fails to parse
				// leaves it default, so each later read tries again and returns default.
				if(datetime == default(System.DateTime)){
					System.DateTime.TryParse(finishDatetime, out datetime);
				}
				return datetime;
			}
		}
	}
	#endregion

	#region BotCat
	/// <summary>
	/// 猫用Bot
	/// </summary>
	public class BotCat
	{
		/// <summary>
		/// The parent that a bot cat returns to after leaving an area; Start sets it to the same
		/// parent the real cats use.
		/// </summary>
		public Transform areaParent;
		public ParadiseCatManager cat;
		public ParadiseAreaBase[] paradiseAreas;

		/// <summary>
		/// Seconds left until the next random message; counts down in MessageAction.
		/// </summary>
		private float messageCount;
		/// <summary>
		/// Seconds left until the next area decision; counts down in AreaAction.
		/// </summary>
		private float areaCount;
		/// <summary>
		/// Stamp ids for bots run from 1 to StampMax, because Random.Range with ints excludes its
		/// upper bound.
		/// </summary>
		private const int StampMax = 8;

		/// <summary>
		/// Null until the first Update. Update uses that null state to run the initial SetMessage
		/// and SetArea once.
		/// </summary>
		private System.Action messageAction;
		private System.Action areaAction;

		/// <summary>
		/// 猫の更新
		/// </summary>
		public void Update()
		{
			// On the first call both actions are null, so the message timer gets its first delay
			// and an area choice is made at once. Later calls only tick the timers.
			if(messageAction != null)
			{
				messageAction();
			}
			else
			{
				// With init set, no message is shown now; only the first delay is drawn. This
				// keeps new bots from all speaking in the same frame.
				SetMessage(true);
			}

			if(areaAction != null)
			{
				areaAction();
			}
			else
			{
				SetArea();
			}
		}

		/// <summary>
		/// メッセージの動き
		/// </summary>
		private void MessageAction()
		{
			// Counts down by real frame time, so the delay is in seconds whatever the frame rate.
			messageCount -= Time.deltaTime;
			if(messageCount <= 0f)
			{
				SetMessage();
			}
		}

		/// <summary>
		/// メッセージの再生成
		/// </summary>
		/// <param name="init">If set to <c>true</c> init.</param>
		private void SetMessage(bool init = false)
		{
			if(!init){
				// Draws 0 to 3. Case 0 has no branch, so about one draw in four shows nothing but
				// still resets the timer.
				switch(Random.Range(0, 4))
				{
				case 1:// スタンプ8種類
					cat.ShowStamp(Random.Range(0, StampMax) + 1);
					break;
				case 2:// 文章
					// TextNum bounds the text ids, so this picks 1..TextNum. A null result skips
					// showing anything.
					var text = SendMessageWindow.GetParadiseText(Random.Range(0, SendMessageWindow.TextNum) + 1);
					if(text != null)
					{
						// Uses the player's chosen language (1 or 2, set in Start) rather than the
						// bot's country.
						cat.ShowText(text.Get(SaveData.instance.data.paradiseLanguage));
					}
					break;
				case 3:// 絵文字18種類
					// Emotion ids 1 to 18. This is the same upper limit ShowEmotion enforces on
					// ids from remote players.
					cat.ShowEmotion(Random.Range(0, 18) + 1);
					break;
				}
				// The float overload of Random.Range includes both ends, so the next message comes
				// between 10 and 60 seconds later.
				messageCount = Random.Range(10f, 60f);
			}
			else
			{
				// The first message delay is capped by SendPointSpan (30 seconds) instead of 60,
				// so bots start talking sooner after the scene opens.
				messageCount = Random.Range(10f, SendPointSpan);
			}

			// Set in both branches, so from now on Update only ticks MessageAction.
			messageAction = MessageAction;
		}

		/// <summary>
		/// エリアの動き
		/// </summary>
		private void AreaAction()
		{
			areaCount -= Time.deltaTime;
			if(areaCount <= 0f)
			{
				SetArea();
			}
		}

		/// <summary>
		/// エリアの再生成
		/// </summary>
		private void SetArea()
		{
			// Assigned first, so the timer keeps running even if no area is chosen below.
			areaAction = AreaAction;
			
			// 使用中なら終了
			for(int i = 0; i < paradiseAreas.Length; i++)
			{
				// Releases the area the bot currently uses, if any, before a new one is picked.
				// The loop stops at the first match, so a cat is assumed to use at most one area.
				if(paradiseAreas[i].CheckUse(cat))
				{
					paradiseAreas[i].FinishUse(cat);
					// Reparenting with worldPositionStays false keeps the coordinates from
					// GetRandomPos in the plaza's local space.
					cat.transform.SetParent(areaParent, false);
					Vector3 pos = GetRandomPos();
					cat.transform.SetLocalPosition(pos);
					cat.ChangeMotion(CatManager.MotionType.FinishCare);
					break;
				}
			}

			// 新しく使用
			int ran = Random.Range(-1, paradiseAreas.Length);
			// The int draw runs from -1 to Length-1. A result of -1 means the bot simply wanders.
			// An area is also skipped if it is level 0, locked, under construction, or has one or
			// fewer empty slots.
			if(ran < 0 || paradiseAreas[ran].buildingStatus.level == 0 || paradiseAreas[ran].isLock || paradiseAreas[ran].isConstruct || paradiseAreas[ran].GetEmptyNum() <= 1)
			{
				// While idle, the bot reconsiders after 20 to 40 seconds.
				areaCount = Random.Range(20f, 40f);
			}
			else
			{
				// While using an area, the bot stays 20 to 60 seconds. The next SetArea releases
				// it through the loop above.
				paradiseAreas[ran].StartUse(cat);
				areaCount = Random.Range(20f, 60f);
			}
		}
	}
	#endregion

	#region 通常
	/// <summary>
	/// 実インスタンス
	/// </summary>
	public static ParadiseManager Instance;

	/// <summary>
	/// ドラッグしてスクロールさせるコンポーネント
	/// </summary>
	[SerializeField]
	private TouchMove touchMove;

	/// <summary>
	/// 背景（エリアの基本座標）
	/// </summary>
	[SerializeField]
	private GameObject background;

	/// <summary>
	/// ネコの生成元
	/// </summary>
	[SerializeField]
	private ParadiseCatManager catBase;
	/// <summary>
	/// マイキャット
	/// </summary>
	[System.NonSerialized]
	public ParadiseCatManager myCat;

	/// <summary>
	/// ネコ・テキストを入れるオブジェクト（見た目の手前後ろで出す）
	/// </summary>
	[SerializeField]
	private Transform sortingOrderParent;

	/// <summary>
	/// エリア一覧
	/// </summary>
	[SerializeField]
	private ParadiseAreaBase[] paradiseAreas;

	/// <summary>
	/// 工事中のエリアオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject constructionAreaObject;

	/// <summary>
	/// ロック中のエリアオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject lockAreaObject;

	/// <summary>
	/// ゲージ
	/// </summary>
	[SerializeField]
	private UISprite pointGauge;

	/// <summary>
	/// ポイントテキスト
	/// </summary>
	[SerializeField]
	private UILabel pointLabel;

	/// <summary>
	/// ターゲットアイコン
	/// </summary>
	[SerializeField]
	private GameObject targetObject;

	/// <summary>
	/// チャレンジ中オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject challengeObject;

	/// <summary>
	/// チャレンジ完了オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject completeObject;

	/// <summary>
	/// ターゲットアイコン
	/// </summary>
	[SerializeField]
	private UISprite nextBuildingSprite;

	/// <summary>
	/// ポイント保持用　送った時にクリア
	/// </summary>
	private int pointCount = 0;

	/// <summary>
	/// ポイント保持用　送る時に使う
	/// </summary>
	private int pointCountWork = 0;

	/// <summary>ポイント間隔</summary>
	private const float targetLength = 360f;

	/// <summary>
	/// ポイント追加回数　送ったらクリア
	/// </summary>
	private int pointAddCount = 0;

	/// <summary>
	/// ポイント追加回数　送る時に使う
	/// </summary>
	private int pointAddCountWork = 0;

	/// <summary>
	/// 工事中に表示させないオブジェクト一覧
	/// </summary>
	[SerializeField]
	private GameObject[] constructionHideObjects;

	/// <summary>
	/// 工事中オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject constructionObject;

	/// <summary>
	/// いずれかのエリアが工事中かどうか
	/// </summary>
	private bool isConstruct = false;

	/// <summary>
	/// 開始ウィンドウ
	/// </summary>
	[SerializeField]
	private MessageWindow startUseWindow;

	/// <summary>
	/// メッセージテキスト
	/// </summary>
	[SerializeField]
	private UILabel startUseLabel;

	/// <summary>
	/// スキル画面エリアのアイコン
	/// </summary>
	[SerializeField]
	private UISprite[] areaFacilitySprites;

	/// <summary>
	/// 終了窓
	/// </summary>
	[SerializeField]
	private MessageWindow finishUseWindow;

	/// <summary>
	/// ポイント送信間隔
	/// </summary>
	const float SendPointSpan = 30f;

	/// <summary>
	/// ポイント送信間隔
	/// </summary>
	private float sendPointCount = 0f;

	/// <summary>
	/// ポイント達成ウィンドウ
	/// </summary>
	[SerializeField]
	private MessageWindow pointAchievementWindow;

	/// <summary>
	/// ポイント達成ウィンドウアイコン
	/// </summary>
	[SerializeField]
	private UISprite pointAchievementSprite;

	/// <summary>
	/// ポイント目標ウィンドウ
	/// </summary>
	[SerializeField]
	private MessageWindow targetNameWindow;

	/// <summary>
	/// 名前
	/// </summary>
	[SerializeField]
	private UILabel targetNameLabel;

	/// <summary>
	/// 電車（電光掲示板を表示し、電車選択する）
	/// </summary>
	[SerializeField]
	private ParadiseTrainManager trainManager;

	/// <summary>
	/// エフェクト
	/// </summary>
	[SerializeField]
	private CatEffectWindow catEffectWindow;

	/// <summary>
	/// ヘルプマネージャー　通常用リストと初心者用リストを持つ
	/// </summary>
	[SerializeField]
	private HelpManager helpManager;
	/// <summary>
	/// ヘルプステータス
	/// </summary>
	[SerializeField]
	private List<HelpManager.HelpStatus> initialHelpStatus = new List<HelpManager.HelpStatus>();
	/// <summary>
	/// Help pages shown by ClickHelp. initialHelpStatus is shown only on a first visit, from Start.
	/// </summary>
	[SerializeField]
	private List<HelpManager.HelpStatus> normalHelpStatus = new List<HelpManager.HelpStatus>();

	/// <summary>
	/// ネットワーク中
	/// </summary>
	public static bool isNetwork = false;

	/// <summary>
	/// 送信済みフラグ
	/// </summary>
	private bool isSendPoint = false;

	/// <summary>
	/// 終了しているかどうか
	/// </summary>
	private bool isExit = false;

	/// <summary>
	/// 再接続中
	/// </summary>
	private bool isReconnect = false;

	/// <summary>
	/// ローディングウィンドウ
	/// </summary>
	[SerializeField]
	private MessageWindow loadingWindow;

	/// <summary>
	/// 接続失敗ウィンドウ
	/// </summary>
	[SerializeField]
	private MessageWindow failedLoadWindow;

	/// <summary>
	/// 肉球エフェクト
	/// </summary>
	[SerializeField]
	private ParadisePadEffect padEffectBase;

	/// <summary>
	/// UIカメラ
	/// </summary>
	[SerializeField]
	private Camera uiCamera;

	/// <summary>
	/// エフェクトの終点
	/// </summary>
	[SerializeField]
	private GameObject effectTargetObject;

	/// <summary>
	/// 現在使っているエリア
	/// </summary>
	private ParadiseAreaBase currentParadiseArea;

	/// <summary>
	/// シェアを開いたかどうか
	/// </summary>
	private bool isShare = false;


	/// <summary>
	/// LapからのBot猫
	/// </summary>
	private List<BotCat> BotCatList = new List<BotCat>();

	/// <summary>
	/// 他プレイヤーの猫
	/// </summary>
	private List<ParadiseCatManager> netCatList = new List<ParadiseCatManager>();

	/// <summary>
	/// サーバー時間
	/// </summary>
	private System.DateTime serverTime = System.DateTime.Now;

	/// <summary>
	/// サーバー時間を取得したときのデバイス時刻
	/// </summary>
	private System.DateTime deviceTime = System.DateTime.Now;

	/// <summary>
	/// 現在の時刻
	/// </summary>
	private System.DateTime currentTime
	{
		// Estimates server time as the last server timestamp plus the device time elapsed since it
		// arrived. For example, if the setter ran five minutes ago, this returns the server time
		// plus five minutes.
		get
		{
			return serverTime + (System.DateTime.Now - deviceTime);
		}
		set
		{
			// The setter records both the server value and the device clock together, so the
			// getter's difference starts at zero.
			serverTime = value;
			deviceTime = System.DateTime.Now;
		}
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		// Set first so other components can reach this manager through Instance during the rest of
		// setup.
		Instance = this;

		// FirstTimeならば
		if(SaveData.instance.data.paradiseLanguage == 0)
		{
			// paradiseLanguage 0 means it was never set. It becomes 1 for a Japanese button locale
			// and 2 for any other, matching the ids passed to ParadiseText.Get.
			if(LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Button) == "Japanese")
			{
				SaveData.instance.data.paradiseLanguage = 1;
			}
			else
			{
				SaveData.instance.data.paradiseLanguage = 2;
			}

			// The beginner help list opens only on this first visit. ClickHelp later swaps in the
			// normal list.
			helpManager.helpStatusList = initialHelpStatus;
			helpManager.OpenHelp();
		}
		// The saved point id only ever moves up to the server's value, never down.
		if(SaveData.instance.data.paradisePointId < ParadiseStatus.pointId)
		{
			SaveData.instance.data.paradisePointId = ParadiseStatus.pointId;
		}

		// 報酬
		ParadiseRewardWindow.rewardType = ParadiseStatus.rewardType;
		// Copies the reward data into static fields so the reward window can read it without
		// holding a reference to this manager.
		ParadiseRewardWindow.rewardVolume = ParadiseStatus.rewardVolume;
		ParadiseRewardWindow.pointId = ParadiseStatus.pointId;
		
		// 移動範囲を設定
		touchMove.SetMoveLimit(background.transform.localScale.y / 2f + background.transform.localPosition.y, -background.transform.localScale.y / 2f + background.transform.localPosition.y,
		                       background.transform.localScale.x / 2f + background.transform.localPosition.x, -background.transform.localScale.x / 2f + background.transform.localPosition.x);
		// The scroll limits are the background's edges in local space: center plus or minus half
		// its scale. For example, a y scale of 1920 at y -240 gives a top of 720 and a bottom of
		// -1200.
		touchMove.SetSize(8f, 18f);

		int catId = SaveData.instance.data.favoriteAnimalId;
		// A missing or invalid favorite id falls back to cat 1. CreateCat applies the same floor
		// to remote cats.
		if(catId <= 0) catId = 1;
		int identity = SaveData.instance.data.favoriteAnimalIdentityNo;
		var identityData = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catId, identity);
		int size = 0;
		// When state05 is 2 on the favorite's record, the cat is small. It is sent to the network
		// as size code 1 and drawn at scale 0.7.
		if(identityData != null && identityData.state05 == 2)
		{
			size = 1;
		}
		// ネットワーク設定
		catBase.gameObject.SetActive(false);
		// catBase is only a template. It is hidden above so that each copy, including this one, is
		// switched on by hand after setup.
		myCat = Instantiate<ParadiseCatManager>(catBase);
		myCat.transform.SetParent(catBase.transform.parent, false);
		myCat.catNo = catId;
		myCat.identityNo = -1;
		myCat.ChangeInfo(-1, -1, 0, 0);
		myCat.SetCityLove(0);
		myCat.scale = 1f;
		myCat.gameObject.SetActive(true);
		myCat.name = "MyCat";
		// The player's cat uses the real network id. Bots use negative ids, so lookups by netId
		// never hit a bot.
		myCat.networkId = (int)NetworkPlayer.GetNetworkId();
		myCat.gameObject.SetActive(true);
		myCat.isMyCat = true;
		myCat.SetUIObject();

		// 大きさ
		if(size == 1)
		{
			myCat.scale = 0.7f;
		}
		else
		{
			myCat.scale = 1f;
		}
		
		myCat.SetMyCatObject(true);

		// エフェクトを設定
		var catEffectList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect);
		// Gives the player's cat the first CatEffect record whose state01 and state02 match the
		// favorite cat's id and identity number. With no match, no effect is set.
		for(int i = 0, max = catEffectList.Count; i < max; i++)
		{
			if(catEffectList[i].state01 == SaveData.instance.data.favoriteAnimalId && catEffectList[i].state02 == SaveData.instance.data.favoriteAnimalIdentityNo)
			{
				myCat.SetCatEffect(catEffectList[i].item_id);
				break;
			}
		}

		// The player's cat and the camera start at the same random point inside the plaza.
		Vector3 pos = GetRandomPos();
		myCat.transform.SetLocalPosition(pos);
		touchMove.camera.transform.SetLocalPosition(pos.x, pos.y);


		// サーバー通信
		string name = SaveData.instance.data.userName;
		// Falls back to a localized placeholder name. SetCatEffect and CreateCat use the same
		// fallback when they re-announce the cat.
		if(string.IsNullOrEmpty(name))name = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
		// Announces this cat to other players. Size is sent as a code (0 or 1) rather than as the
		// scale.
		NetworkPlayer.CreateCat(myCat.catNo, size, myCat.effectId, myCat.transform.localPosition, Global.country, name);


		// 現在の時刻
		System.DateTime currentTime = System.DateTime.Now;
		// TryParse overwrites the local value in all cases, so the stored time is the parsed
		// server timestamp or the default on failure.
		System.DateTime.TryParse(ParadiseStatus.serverDateTime, out currentTime);
		// Goes through the property setter, which also records the device clock for later
		// elapsed-time estimates.
		this.currentTime = currentTime;

		// エリア生成
		for(int i = 0, max = paradiseAreas.Length; i < max; i++)
		{
			for(int j = 0, jMax = ParadiseStatus.buildingStatusList.Count; j < jMax; j++)
			{
				if(paradiseAreas[i].buildingId == ParadiseStatus.buildingStatusList[j].id)
				{
					// Initialize is called before the OR, so every matching area is initialized
					// even after an earlier one has reported construction. isConstruct becomes
					// true if any of them does.
					isConstruct = paradiseAreas[i].Initialize(ParadiseStatus.buildingStatusList[j], currentTime, constructionAreaObject, lockAreaObject) || isConstruct;
					// Only the first building entry with a matching id is used. An area with no
					// matching entry is never initialized.
					break;
				}
			}
		}

		// 工事中ならなにか表示しない
		for(int i = 0, max = constructionHideObjects.Length; i < max; i++)
		{
			// While anything is under construction, these objects hide and constructionObject
			// shows in their place.
			constructionHideObjects[i].SetActive(!isConstruct);
		}

		// 工事中
		constructionObject.SetActive(isConstruct);

		// ポイント
		SetPoint(ParadiseStatus.point, true);
		if(!isConstruct)
		{
			// Other players hear the point total only when nothing is under construction.
			NetworkPlayer.SetPoint(ParadiseStatus.point);
		}


		// Bot生成
		for(int i = 0, max = BotNum; i < max; i++)
		{
			ParadiseCatManager myCat = Instantiate<ParadiseCatManager>(catBase);
			myCat.transform.SetParent(catBase.transform.parent, false);
			// Bot cat numbers are drawn from 1 to BotNum (30).
			myCat.catNo = Random.Range(0, BotNum) + 1;
			myCat.identityNo = -1;
			myCat.ChangeInfo(-1, -1, 0, 0);
			myCat.SetCityLove(0);
			myCat.scale = 1f;
			myCat.gameObject.SetActive(true);
			myCat.name = "BotCat " + (i + 1).ToString();

			// 表示の最後にする
			myCat.networkId = -(i + 1);
			myCat.transform.SetLocalPosition(pos);

			myCat.isMyCat = false;
			myCat.SetUIObject();

			// サイズ
			myCat.transform.SetLocalPosition(GetRandomPos());
			// About one bot in five is small (0.7), matching the scale used for size code 1.
			if(Random.Range(0, 5) == 0)
			{
				myCat.scale = 0.7f;
			}
			else
			{
				myCat.scale = 1f;
			}
			myCat.SetMyCatObject(false);

			// プロフィール設定
			int randomCountry = Random.Range(0, 6) + 1;
			string country = string.Empty;

			switch(randomCountry)
			{
			case 1:
				country = "JP";
				break;
			case 2:
				country = "US";
				break;
			case 3:
				country = "RU";
				break;
			case 4:
				country = "ES";
				break;
			case 5:
				country = "FR";
				break;
			case 6:
				country = "DE";
				break;
			}

			name = NameInputWindow.GetRandomName(randomCountry == 1);

			// About one bot in five gets a random effect id from 1 to 16.
			if(Random.Range(0, 5) == 0)
			{
				myCat.SetCatEffect(Random.Range(0, 16) + 1);
			}

			myCat.SetProfile(country, name);

			// 格納
			BotCat botCat = new BotCat();
			// Every bot shares this manager's paradiseAreas array, so area occupancy set by bots,
			// remote cats and the player is all tracked in the same ParadiseAreaBase objects.
			botCat.cat = myCat;
			botCat.paradiseAreas = paradiseAreas;
			botCat.areaParent = catBase.transform.parent;

			BotCatList.Add(botCat);
		}

		// When the player equips an effect in the effect window, SetCatEffect runs and
		// re-announces the cat.
		catEffectWindow.equipAction = SetCatEffect;

		// Prepares the paw-print effect pool before any message can trigger CreatePadEffect.
		InitializeEffect();

		trainManager.Initialize(ParadiseStatus.paradiseTrain);
	}

	/// <summary>
	/// 猫の生成（ネットワーク用）
	/// </summary>
	/// <param name="netId">Net identifier.</param>
	/// <param name="catId">Cat identifier.</param>
	/// <param name="size">Size.</param>
	/// <param name="effectId">Effect identifier.</param>
	/// <param name="pos">Position.</param>
	/// <param name="country">Country.</param>
	/// <param name="name">Name.</param>
	public void CreateCat(uint netId, int catId, int size, int effectId, Vector3 pos, string country, string name)
	{
		// 既存のチェック
		for(int i = 0, max = netCatList.Count; i < max; i++)
		{
			// 新規作成も含む
			if(netCatList[i].networkId == netId)
			{
				// A repeat CreateCat for a known id only moves the cat and refreshes its effect.
				// This is how SetCatEffect's re-announcement reaches other players without
				// creating a duplicate cat.
				netCatList[i].SetTouchVelocity(pos);
				netCatList[i].SetCatEffect(effectId);
				return;
			}
		}

		ParadiseCatManager cat = Instantiate<ParadiseCatManager>(catBase);
		cat.transform.SetParent(catBase.transform.parent, false);
		cat.catNo = catId;
		if(cat.catNo <= 0)
		{
			// Guards against an invalid cat number from the sender, just as Start does for the
			// local favorite.
			cat.catNo = 1;
		}
		cat.identityNo = -1;
		cat.ChangeInfo(-1, -1, 0, 0);
		cat.SetCityLove(0);
		cat.scale = 1f;
		cat.gameObject.SetActive(true);
		cat.name = "NetCat " + netId.ToString();
		cat.networkId = (int)netId;
		cat.transform.SetLocalPosition(pos);

		cat.isMyCat = false;
		cat.SetUIObject();

		cat.SetProfile(country, name);
		// 大きさ
		if(size == 1)
		{
			// Size code 1 maps back to the 0.7 scale that Start and the bots use.
			cat.scale = 0.7f;
		}
		else
		{
			cat.scale = 1f;
		}

		cat.SetMyCatObject(false);

		cat.SetCatEffect(effectId);

		netCatList.Add(cat);

		// サーバー通信（初期化用）
		string name2 = SaveData.instance.data.userName;
		if(string.IsNullOrEmpty(name2)) name2 = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
		// Re-announces the player's own cat each time a new remote cat appears, so the newcomer
		// also learns about this player. The size code is rebuilt from the scale.
		NetworkPlayer.CreateCat(myCat.catNo, myCat.scale == 0.7f ? 1 : 0, myCat.effectId, myCat.transform.localPosition, Global.country, name2);

		// 人数が多いなら削除
		if(netCatList.Count + BotCatList.Count > BotDeleteNum)
		{
			DeleteBotCat();
		}
	}

	/// <summary>
	/// 猫削除（Bot用）
	/// </summary>
	private void DeleteBotCat()
	{
		// Picks the bot to remove at random.
		int index = Random.Range(0, BotCatList.Count);

		for(int i = 0, max = paradiseAreas.Length; i < max; i++)
		{
			// Frees the bot's area slot first, so the area's occupancy does not keep a destroyed
			// cat.
			if(paradiseAreas[i].CheckUse(BotCatList[index].cat))
			{
				paradiseAreas[i].FinishUse(BotCatList[index].cat);
				break;
			}
		}

		// The cat's UI objects are deleted before the GameObject is destroyed and before the list
		// entry is removed.
		BotCatList[index].cat.DeleteUIObject();
		Destroy(BotCatList[index].cat.gameObject);
		BotCatList.RemoveAt(index);
	}

	/// <summary>
	/// ランダム座標取得
	/// </summary>
	/// <returns>The random position.</returns>
	public static Vector3 GetRandomPos()
	{
		Vector3 pos = Vector3.zero;

		// Rejection sampling: it draws points in the bounding rectangle until CheckOutPlaza
		// accepts one. The loop has no retry limit.
		while(true)
		{
			// With floats, Random.Range includes both ends, so x falls in [-948, 948] and y in
			// [-720, 240].
			pos.x = Random.Range(PlazaLeft, PlazaRight);
			pos.y = Random.Range(PlazaBottom, PlazaTop);

			// 楽園からでないなら
			if(CheckOutPlaza(pos))break;
		}

		return pos;
	}
	
	/// <summary>
	/// 範囲外かどうかのチェック
	/// </summary>
	/// <returns><c>true</c>, if out plaza was checked, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	public static bool CheckOutPlaza(Vector3 pos)
	{
		// Tests the point against a diamond with corners at left (-948, -240), bottom (0, -720),
		// right (948, -240) and top (0, 240). GetRandomPos keeps a sample only when this returns
		// true.
		return ExtensionManager.HittestPointPolygon(
			new Vector3(PlazaLeft, -240f),
			new Vector3(0f, PlazaBottom),
			new Vector3(PlazaRight, -240f),
			new Vector3(0f, PlazaTop),
			pos
		);
	}


	/// <summary>
	/// 猫の更新
	/// </summary>
	void Update()
	{
		sendPointCount += Time.deltaTime;
		// SendPoint resets the counter on every call, even when it sends nothing, so sends are
		// tried at most once every 30 seconds.
		if(sendPointCount >= SendPointSpan){
			SendPoint();
		}

		// Bot timers advance only from here, so bots pause whenever this component is disabled.
		for(int i = 0, max = BotCatList.Count; i < max; i++)
		{
			BotCatList[i].Update();
		}
	}

	/// <summary>
	/// ズームをクリック
	/// </summary>
	public void ClickZoom()
	{
		// Converts the cat's world position into the local space of the cat container before
		// asking touchMove to zoom there.
		Vector3 pos = catBase.transform.parent.InverseTransformPoint(myCat.transform.position);
		touchMove.SetZoomIn(pos);
		
		myCat.SetMyCatObject(true);
	}

	/// <summary>
	/// ポイントを送る
	/// </summary>
	private void SendPoint()
	{
		// Reset before the early return, so a skipped send still waits a full span before the next
		// try.
		sendPointCount = 0f;

		// 送信中　または　0回ならば送信しない
		if(isSendPoint || pointCount == 0){
			return;
		}

		isSendPoint = true;
		// The pending counts move into the Work fields and the live counters restart from zero, so
		// new points are counted apart from the batch being sent.
		pointCountWork = pointCount;
		pointCount = 0;

		pointAddCountWork = pointAddCount;
		pointAddCount = 0;

		new JsonController<ParadiseStatusJson>(ObveZa.MonoBehaviour.WWW.Json.URL.AddParadisePoint, SuccessAddParadisePoint,
		() => {
			// On failure the batch is added back. For example, if 5 were sent and 2 more arrived
			// meanwhile, pointCount becomes 7 for the next try.
			isSendPoint = false;
			pointCount += pointCountWork;
			pointCountWork = 0;

			pointAddCount += pointAddCountWork;
			pointAddCountWork = 0;
		},
		"device_id", Global.deviceId,
		"os", 0,
		"add", pointCountWork,
		"count", pointAddCountWork,
		"network", isNetwork ? 0 : 1);
	}

	/// <summary>
	/// ポイントを送った返事　更新
	/// </summary>
	/// <param name="json">JSON.</param>
	private void SuccessAddParadisePoint(ParadiseStatusJson json)
	{
		// On success the batch is dropped because the server has counted it. The in-flight flag
		// clears before the reply is checked, so an empty reply does not block later sends.
		isSendPoint = false;
		pointCountWork = 0;
		pointAddCountWork = 0;

		if(json == null) return;
		// A reply without a positive pointId changes nothing on screen.
		if(json.pointId <= 0) return;

		// SetPoint ignores a value that is not higher than the stored one, so a stale reply cannot
		// move the gauge back.
		SetPoint(json.point);

		// 他の人にも送る
		NetworkPlayer.SetPoint(json.point);
	}

	/// <summary>
	/// ポイントを設定
	/// </summary>
	/// <param name="point">Point.</param>
	public void SetPoint(int point, bool init = false)
	{
		// 減っていたり、工事中なら何もしない
		if(ParadiseStatus.point >= point || isConstruct)
		{
			if(!init){
				return;
			}
		}

		// The unclamped value is stored, so the achievement check below and later comparisons use
		// the real total.
		ParadiseStatus.point = point;

		// 一定以上は何もしない
		if(point > ParadiseStatus.limit) point = ParadiseStatus.limit;

		// With point 150 and levelUp 300, the rate is 0.5 and the label reads 150/300.
		float rate = (float)point / (float)ParadiseStatus.levelUp;

		pointGauge.fillAmount = rate;
		pointLabel.text = point.ToString() + "/" + ParadiseStatus.levelUp.ToString();
		// Places the target marker at limit/levelUp of the 360-unit gauge length. For example, a
		// limit of 200 against a levelUp of 300 puts it at x = 240.
		targetObject.transform.SetLocalPositionX((float)ParadiseStatus.limit / (float)ParadiseStatus.levelUp * targetLength);

		// 土台の表示を更新
		challengeObject.SetActive(point < ParadiseStatus.limit);
		completeObject.SetActive(point >= ParadiseStatus.limit);

		// 目標の建物を更新
		SetFacilityIcon(ParadiseStatus.nextBuilding, nextBuildingSprite);

		// Opens the achievement window once per pointId. Saving the id stops it from opening again
		// when later replies meet the same threshold.
		if(ParadiseStatus.levelUp <= ParadiseStatus.point && SaveData.instance.data.paradiseAchievementId < ParadiseStatus.pointId){
			pointAchievementWindow.openFlag = true;
			SetFacilityIcon(ParadiseStatus.nextBuilding, pointAchievementSprite);
			SaveData.instance.data.paradiseAchievementId = ParadiseStatus.pointId;
		}
	}

	#region Exit
	/// <summary>
	/// カジノに戻るを押した
	/// </summary>
	public void ClickExit()
	{
		Exit();
	}
	
	/// <summary>
	/// ポーズから戻るを押した
	/// </summary>
	public void ExitFromPause()
	{
		// Leaving from pause is allowed only while the network flag is set. Otherwise this does
		// nothing.
		if(!isNetwork)
		{
			return;
		}

		Exit(true);
	}

	public void Exit(bool reconnect = false)
	{
		// While a reconnect is in progress, every exit call is ignored.
		if(isReconnect)
		{
			return;
		}

		// 終了してなければ
		if(!isExit)
		{
			isExit = true;

			NetworkPlayer.DeleteCat();
			if(NetworkManagerCustom.Instance != null)
			{
				NetworkManagerCustom.Instance.Disconnect();
			}

			// ポイント通信
			if(pointCount > 0){
				new JsonController<ParadiseStatusJson>(ObveZa.MonoBehaviour.WWW.Json.URL.AddParadisePoint, r => { },
				() => { },
				"device_id", Global.deviceId,
				"os", 0,
				"add", pointCount,
				"count", pointAddCount,
				"network", isNetwork ? 0 : 1);
			}
		}

		// 戻るを押した場合
		if(isShare && reconnect)
		{
			isShare = false;
			isReconnect = true;
			loadingWindow.openFlag = true;
			// 再接続
			if(NetworkManagerCustom.Instance != null)
			{
				// The callback passed here shows the failure window. The method then returns
				// without loading a scene, leaving the loading window open.
				NetworkManagerCustom.Instance.FindInternetMatch(() => {
					loadingWindow.openFlag = false;
					failedLoadWindow.openFlag = true;
				});
				return;
			}
		}

		// Every path that does not return early for a reconnect ends by loading the Cage scene.
		SceneManager2.instance.Load("Cage");
	}
	#endregion


	/// <summary>
	/// ネットワークプレイヤー削除（猫の削除）
	/// </summary>
	/// <param name="netId">Net identifier.</param>
	public void DeleteCat(uint netId)
	{
		for(int i = 0, max = netCatList.Count; i < max; i++)
		{
			if(netCatList[i].networkId == netId)
			{
				for(int j = 0, jMax = paradiseAreas.Length; j < jMax; j++)
				{
					// Releases the leaving player's area slot before the cat is destroyed.
					if(paradiseAreas[j].CheckUse(netCatList[i]))
					{
						paradiseAreas[j].FinishUse(netCatList[i]);
						break;
					}
				}

				netCatList[i].DeleteUIObject();
				Destroy(netCatList[i].gameObject);
				netCatList.RemoveAt(i);
				// Breaks right after RemoveAt, so the loop never uses the shifted indices or the
				// cached count.
				break;
			}
		}
	}

	#region Message
	/// <summary>
	/// 送信（自分のメッセージを送る）
	/// </summary>
	public void SendMessage(int type, int id, int value)
	{
		// The message is sent to others before it is shown locally. Any type is sent, but only
		// types 1 to 3 show something and earn a point.
		NetworkPlayer.SendMessage(type, id, value);

		// 自分で表示
		switch(type)
		{
		case 1:
			myCat.ShowStamp(id);
			// Each shown message adds one point to send and one to the action count.
			pointCount++;
			pointAddCount++;
			break;
		case 2:
			SendMessageWindow.ParadiseText text = SendMessageWindow.GetParadiseText(id);
			if(text != null){
				myCat.ShowText(text.Get(SaveData.instance.data.paradiseLanguage));
			}
			pointCount++;
			pointAddCount++;
			break;
		case 3:
			myCat.ShowEmotion(id);
			pointCount++;
			pointAddCount++;
			break;
		}

		// The paw effect plays for every type. CreatePadEffect itself skips it while anything is
		// under construction.
		CreatePadEffect(myCat.transform.position);
	}

	/// <summary>
	/// 受け取り（相手のメッセージを受け取る）
	/// </summary>
	/// <param name="netId">Net identifier.</param>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="value">Value.</param>
	public void ReceiveMessage(uint netId, int type, int id, int value)
	{
		Debug.Log("Player:" + netId.ToString() + "Type:" + type.ToString() + " Id:" + id.ToString() + " Value:" + value.ToString());

		// Type codes not in 1 to 3 are logged and ignored.
		switch(type)
		{
		case 1:
			ShowStamp(netId, id, value);
			break;
		case 2:
			ShowText(netId, id, value);
			break;
		case 3:
			ShowEmotion(netId, id, value);
			break;
		}
	}

	/// <summary>
	/// テキストの表示
	/// </summary>
	/// <param name="netId">Net identifier.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="value">Value.</param>
	private void ShowText(uint netId, int id, int value)
	{
		for(int i = 0, max = netCatList.Count; i < max; i++)
		{
			if(netCatList[i].networkId == netId)
			{
				SendMessageWindow.ParadiseText text = SendMessageWindow.GetParadiseText(id);
				if(text == null){
					// An unknown text id falls back to text 1. If that is also missing, only the
					// paw effect plays.
					text = SendMessageWindow.GetParadiseText(1);
				}

				if(text != null){
					netCatList[i].ShowText(text.Get(SaveData.instance.data.paradiseLanguage));
				}

				CreatePadEffect(netCatList[i].transform.position);
				break;
			}
		}
	}
	/// <summary>
	/// スタンプの表示
	/// </summary>
	/// <param name="netId">Net identifier.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="value">Value.</param>
	private void ShowStamp(uint netId, int id, int value)
	{
		// 多すぎるなら1に変更
		if(value > 78)
		{
			id = 1;
		}

		// Messages from ids not in netCatList, including the negative bot ids, show nothing.
		for(int i = 0, max = netCatList.Count; i < max; i++)
		{
			if(netCatList[i].networkId == netId)
			{
				netCatList[i].ShowStamp(id);
				CreatePadEffect(netCatList[i].transform.position);
				break;
			}
		}
	}
	/// <summary>
	/// エモーションの表示
	/// </summary>
	/// <param name="netId">Net identifier.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="value">Value.</param>
	private void ShowEmotion(uint netId, int id, int value)
	{
		// 多すぎるなら1に変更
		if(id > 18)
		{
			id = 1;
		}
		for(int i = 0, max = netCatList.Count; i < max; i++)
		{
			if(netCatList[i].networkId == netId)
			{
				netCatList[i].ShowEmotion(id);
				CreatePadEffect(netCatList[i].transform.position);
				break;
			}
		}
	}

	/// <summary>
	/// 自分が移動した
	/// </summary>
	/// <param name="localPos"></param>
	public void MoveMyCat(Vector3 localPos)
	{
		// Only forwards the position. The local cat's movement is handled elsewhere.
		NetworkPlayer.MoveCat(localPos);
	}
	/// <summary>
	/// ほかの猫移動
	/// </summary>
	/// <param name="netId">Net identifier.</param>
	/// <param name="localPosition">Transform.</param>
	public void MoveCat(uint netId, Vector3 localPosition)
	{
		for(int i = 0, max = netCatList.Count; i < max; i++)
		{
			if(netCatList[i].networkId == netId)
			{
				// Remote cats get a target for their movement rather than a teleport, so they move
				// toward the received position.
				netCatList[i].SetTouchVelocity(localPosition);
				break;
			}
		}
	}
	#endregion

	#region Eria
	/// <summary>
	/// エリアをクリック
	/// </summary>
	/// <param name="paradiseArea"></param>
	public void ClickAreaObject(ParadiseAreaBase paradiseArea)
	{
		// Locked or constructing areas cannot be clicked. Otherwise the area is saved for the
		// start and finish buttons.
		if(paradiseArea.isLock)
		{
			return;
		}

		if(paradiseArea.isConstruct)
		{
			return;
		}

		currentParadiseArea = paradiseArea;

		// Uses the params overload to set every skill-screen icon to the same building sprite.
		SetFacilityIcon(paradiseArea.buildingId, areaFacilitySprites);

		// 使用中ならTrue
		if(paradiseArea.isUse)
		{
			finishUseWindow.openFlag = true;
		}
		else
		{
			// Building ids that GetFacilityText does not know show an empty label.
			startUseLabel.text = GetFacilityText(paradiseArea.buildingId);
			// メッセージは一緒
			startUseWindow.openFlag = true;
		}
	}

	/// <summary>
	/// 開始ボタンを押した
	/// </summary>
	public void ClickStartUse()
	{
		for(int i = 0, max = paradiseAreas.Length; i < max; i++)
		{
			// Releases whatever area the player's cat is already in before it joins the selected
			// one.
			if(paradiseAreas[i].CheckUse(myCat))
			{
				paradiseAreas[i].FinishUserUse(myCat);
				break;
			}
		}
		
		// Relies on currentParadiseArea from the last ClickAreaObject call.
		currentParadiseArea.StartUserUse(myCat);
		startUseWindow.openFlag = false;
		myCat.SetMyCatObject(true);
	}

	/// <summary>
	/// 終了ボタンを押した
	/// </summary>
	public void ClickFinishUse()
	{
		currentParadiseArea.FinishUserUse(myCat);
		// Back in the plaza container, the cat is placed at a random point and the camera jumps
		// there, as at scene start.
		myCat.transform.SetParent(catBase.transform.parent, false);

		Vector3 pos = GetRandomPos();
		myCat.transform.SetLocalPosition(pos);
		myCat.ChangeMotion(CatManager.MotionType.FinishCare);
		touchMove.camera.transform.SetLocalPosition(pos.x, pos.y);

		finishUseWindow.openFlag = false;
		myCat.SetMyCatObject(true);
	}

	/// <summary>
	/// 施設のアイコンを変える
	/// </summary>
	/// <param name="id"></param>
	/// <param name="uiSprites"></param>
	private void SetFacilityIcon(int id, params UISprite[] uiSprites)
	{
		for(int i = 0, max = uiSprites.Length; i < max; i++)
		{
			// The sprite name is built from the building id, for example id 3 gives
			// paradise_building_icon_3.
			uiSprites[i].spriteName = "paradise_building_icon_" + id.ToString();
		}
	}

	/// <summary>
	/// 施設名
	/// </summary>
	/// <returns></returns>
	/// <param name="id"></param>
	private string GetFacilityText(int id)
	{
		// Several building ids share one description key; any other id returns an empty string.
		switch(id)
		{
		case 1:
		case 6:
			return LocalizationCustom.Get("980", LocalizationCustom.LocalizeType.Button);
		case 2:
		case 4:
		case 5:
			return LocalizationCustom.Get("981", LocalizationCustom.LocalizeType.Button);
		case 3:
		case 8:
			return LocalizationCustom.Get("982", LocalizationCustom.LocalizeType.Button);
		case 7:
			return LocalizationCustom.Get("983", LocalizationCustom.LocalizeType.Button);
		}

		return string.Empty;
	}
	#endregion

	#region CatEffect
	/// <summary>
	/// 猫のエフェクトを操作
	/// </summary>
	/// <param name="catId"></param>
	/// <param name="catIdentityNo"></param>
	/// <param name="effectId"></param>
	private void SetCatEffect(int catId, int catIdentityNo, int effectId)
	{
		// After the effect is set locally, the cat is announced again, and CreateCat on other
		// clients updates the effect of the existing cat.
		myCat.SetCatEffect(effectId);

		// サーバー通信
		string name = SaveData.instance.data.userName;
		if(string.IsNullOrEmpty(name))name = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
		// The size code is rebuilt from the scale, because only the scale is stored on the cat.
		NetworkPlayer.CreateCat(myCat.catNo, myCat.scale == 0.7f ? 1 : 0, myCat.effectId, myCat.transform.localPosition, Global.country, name);
	}
	#endregion

	#region SNS
	/// <summary>
	/// 保存した
	/// </summary>
	public void ScreenShot()
	{
		// ポイント追加
		pointCount += 2;
		pointAddCount++;
	}

	/// <summary>
	/// シェアした
	/// </summary>
	public void Share()
	{
		// シェアしたフラグ
		isShare = true;
		// ポイント追加
		pointCount += 3;
		pointAddCount++;
	}
	#endregion

	#region Help
	/// <summary>
	/// ヘルプを展開
	/// </summary>
	public void ClickHelp()
	{
		// Swaps in the normal help list before opening; the beginner list is used only from Start.
		helpManager.helpStatusList = normalHelpStatus;
		helpManager.OpenHelp();
	}
	#endregion

	#region Target
	/// <summary>
	/// アイコンを開く
	/// </summary>
	public void ClickTargetIcon()
	{
		string name = string.Empty;
		// Maps each next-building id to its name key. Any other id leaves the label empty but
		// still opens the window.
		switch(ParadiseStatus.nextBuilding)
		{
		case 1:
			name = LocalizationCustom.Get("973", LocalizationCustom.LocalizeType.Button);
			break;
		case 2:
			name = LocalizationCustom.Get("975", LocalizationCustom.LocalizeType.Button);
			break;
		case 3:
			name = LocalizationCustom.Get("977", LocalizationCustom.LocalizeType.Button);
			break;
		case 4:
			name = LocalizationCustom.Get("976", LocalizationCustom.LocalizeType.Button);
			break;
		case 5:
			name = LocalizationCustom.Get("972", LocalizationCustom.LocalizeType.Button);
			break;
		case 6:
			name = LocalizationCustom.Get("974", LocalizationCustom.LocalizeType.Button);
			break;
		case 7:
			name = LocalizationCustom.Get("979", LocalizationCustom.LocalizeType.Button);
			break;
		case 8:
			name = LocalizationCustom.Get("978", LocalizationCustom.LocalizeType.Button);
			break;
		}

		targetNameLabel.text = name;
		targetNameWindow.openFlag = true;
	}
	#endregion

	#region Effect
	/// <summary>
	/// 座標を設定
	/// </summary>
	private Vector3 effectTargetPos = Vector3.zero;

	/// <summary>
	/// エフェクトを登録しておく
	/// </summary>
	private List<ParadisePadEffect> padEffectList = new List<ParadisePadEffect>();
	/// <summary>
	/// 初期化
	/// </summary>
	private void InitializeEffect()
	{
		// The end point of every paw effect, stored in the template's local space so it matches
		// the start points from CreatePadEffect.
		effectTargetPos = padEffectBase.transform.InverseTransformPoint(effectTargetObject.transform.position);

		// 最大生成数5個
		for(int i = 0, max = 5; i < max; i++)
		{
			ParadisePadEffect pad = Instantiate<ParadisePadEffect>(padEffectBase);
			pad.transform.SetParent(padEffectBase.transform.parent, false);
			pad.gameObject.SetActive(false);
			padEffectList.Add(pad);
		}
	}

	/// <summary>
	/// 肉球を生成
	/// </summary>
	/// <param name="startWorldPos"></param>
	private void CreatePadEffect(Vector3 startWorldPos)
	{
		// No paw effects are shown while any area is under construction, the same state that hides
		// the point UI.
		if(isConstruct)
		{
			return;
		}

		// Worldで作る（親が回転しているので）
		Vector3 viewPortPoint = Camera.main.WorldToViewportPoint(startWorldPos);
		// The plaza camera and the UI camera differ, so the position passes through viewport
		// coordinates to land at the same screen spot in UI world space. Z is then flattened to 0.
		viewPortPoint = uiCamera.ViewportToWorldPoint(viewPortPoint);
		startWorldPos = new Vector3(viewPortPoint.x, viewPortPoint.y, 0f);

		Vector3 startPos = padEffectBase.transform.InverseTransformPoint(startWorldPos);

		// A random control point within 150 units of the origin on each axis varies the path of
		// each effect.
		Vector3 middlePos = new Vector3(Random.Range(-150f, 150f), Random.Range(-150f, 150f));
		ParadisePadEffect padEffect = GetPadEffect();
		// Each effect flies from the cat's screen position through the random point to the target,
		// with 1f as its first argument.
		padEffect.Initialize(1f, startPos, middlePos, effectTargetPos);
	}

	/// <summary>
	/// 肉球のエフェクトを追加で取得
	/// </summary>
	/// <returns></returns>
	private ParadisePadEffect GetPadEffect()
	{
		// Returns the first pooled effect that is not in use, so effects are reused in list order.
		for(int i = 0, max = padEffectList.Count; i < max; i++)
		{
			// 使われていないなら返す
			if(!padEffectList[i].isUse)
			{
				return padEffectList[i];
			}
		}
		
		// 追加
		ParadisePadEffect pad = Instantiate<ParadisePadEffect>(padEffectBase);
		pad.transform.SetParent(padEffectBase.transform.parent, false);
		pad.gameObject.SetActive(false);
		padEffectList.Add(pad);
		return pad;
	}
	#endregion
	#endregion
}
