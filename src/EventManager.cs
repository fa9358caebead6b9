/*
 * Runs a timed event: it fetches the event definition from the server, keeps a clock tied to
 * server time, and drives a header badge, a top window, reward lists, a ranking view, a random
 * draw after the event item is produced, and a visitor who trades event items for points. Progress
 * is the count in a saved Tbl_Event row. AddProgress raises that count when the event item is
 * produced, and rewards whose thresholds the count has passed are granted when the top window
 * opens. Static state (mstEvent, the clock, Instance) lets other code query the event without a
 * reference, while the scene instance registered in Start owns the UI. Server calls go through
 * CF.Json.JsonController with success and failure callbacks, and isConnect lets only one visitor
 * or ranking request run at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveZa;

/// <summary>
/// Expects one instance in the scene, which Start registers as Instance. Most serialized references
/// below are used without null checks, including every frame in Update, so they must be assigned in
/// the inspector.
/// </summary>
public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Form field names for server requests; each is passed directly before its value in the
	/// JsonController argument list.
	/// </summary>
	private const string PostDeviceId		= "deviceId";
	private const string PostAppVer			= "appVer";
	private const string PostPossesion		= "possesion";
	private const string PostCollectCount	= "collectCount";
	private const string PostEventId		= "eventId";
	private const string PostList			= "list";
	private const string PostId				= "id";

	/// <summary>
	/// The one item id that advances the event: AddProgress ignores every other id, and visitor
	/// requests, the possession label and the draw's recipe are all keyed to it.
	/// </summary>
	public const int						UseItemId = 43;

	/// <summary>
	/// Chance in percent that producing the event item opens the draw window. _AddProgress compares
	/// Random.Range(0, 100), which yields 0 to 99, against it, so 40 of the 100 outcomes succeed.
	/// </summary>
	private const int						GachaPercent = 40;

	/// <summary>
	/// Row of a reward table. In EventCollectRewardList, value is the collected count that unlocks
	/// the reward; in EventRankRewardList, it is the last rank of the bracket that receives it. id
	/// is what Tbl_Event get data stores to mark a reward as claimed.
	/// </summary>
	public class EventReward
	{
		public EventReward(int id, int value, BuyDiamondWindow.Category rewardCategory, int rewardId, int rewardVolume)
		{
			this.id = id;
			this.value = value;
			this.rewardCategory = rewardCategory;
			this.rewardId = rewardId;
			this.rewardVolume = rewardVolume;
		}

		public int					id				{ get; private set; }
		public int					value			{ get; private set; }
		public BuyDiamondWindow.Category	rewardCategory	{ get; private set; }
		public int					rewardId		{ get; private set; }
		public int					rewardVolume	{ get; private set; }
	}
	/// <summary>
	/// Point rewards in ascending value order. GetNextEventCollectRewardList returns the first
	/// entry above the count, so this order must be kept. The value-0 entry can already be claimed
	/// at a count of 0.
	/// </summary>
	private static readonly List<EventReward> EventCollectRewardList = new List<EventReward>
	{
		new EventReward(  1,   0, BuyDiamondWindow.Category.Recipe,		23,		1),
		new EventReward(  2,   1, BuyDiamondWindow.Category.Diamond,	0,		1),
		new EventReward(  3,   3, BuyDiamondWindow.Category.Goods,		902,	1),
		new EventReward(  4,   7, BuyDiamondWindow.Category.Diamond,	0,		1),
		new EventReward(  5,  10, BuyDiamondWindow.Category.Interior,	899,	1),

		new EventReward(  6,  15, BuyDiamondWindow.Category.LifeUp,		0,		1),
		new EventReward(  7,  25, BuyDiamondWindow.Category.Goods,		903,	1),
		new EventReward(  8,  35, BuyDiamondWindow.Category.Diamond,	0,		1),
		new EventReward(  9,  40, BuyDiamondWindow.Category.Hammer,		0,		1),
		new EventReward( 10,  50, BuyDiamondWindow.Category.Goods,		904,	1),
		
		new EventReward( 11,  60, BuyDiamondWindow.Category.LifeUp,		0,		1),
		new EventReward( 12,  70, BuyDiamondWindow.Category.ColorHammer,0,		1),
		new EventReward( 13,  85, BuyDiamondWindow.Category.Goods,		905,	1),
		new EventReward( 14,  95, BuyDiamondWindow.Category.Diamond,	0,		1),
		new EventReward( 15, 105, BuyDiamondWindow.Category.Goods,		911,	1),

		new EventReward( 16, 115, BuyDiamondWindow.Category.Diamond,	0,		1),
		new EventReward( 17, 125, BuyDiamondWindow.Category.Cat,		53,		1),
		new EventReward( 18, 140, BuyDiamondWindow.Category.Goods,		906,	1),
		new EventReward( 19, 155, BuyDiamondWindow.Category.Diamond,	0,		1),
		new EventReward( 20, 165, BuyDiamondWindow.Category.Hammer,		0,		1),

		new EventReward( 21, 180, BuyDiamondWindow.Category.Goods,		907,	1),
		new EventReward( 22, 200, BuyDiamondWindow.Category.Goods,		913,	1),
		new EventReward( 23, 220, BuyDiamondWindow.Category.Diamond,	0,		1),
		new EventReward( 24, 240, BuyDiamondWindow.Category.Goods,		908,	1),
		new EventReward( 25, 270, BuyDiamondWindow.Category.Hammer,		0,		1),

		new EventReward( 26, 300, BuyDiamondWindow.Category.Interior,	900,	1),
		new EventReward( 27, 330, BuyDiamondWindow.Category.Diamond,	0,		2),
		new EventReward( 28, 350, BuyDiamondWindow.Category.ColorHammer,0,		1),
		new EventReward( 29, 390, BuyDiamondWindow.Category.Goods,		909,	1),
		new EventReward( 30, 430, BuyDiamondWindow.Category.LifeUp,		0,		3),

		new EventReward( 31, 480, BuyDiamondWindow.Category.Goods,		912,	1),
		new EventReward( 32, 520, BuyDiamondWindow.Category.Diamond,	0,		2),
		new EventReward( 33, 580, BuyDiamondWindow.Category.Goods,		910,	1),
		new EventReward( 34, 630, BuyDiamondWindow.Category.ColorHammer,0,		1),
		new EventReward( 35, 700, BuyDiamondWindow.Category.Diamond,	0,		2),

		new EventReward( 36, 760, BuyDiamondWindow.Category.Goods,		914,	1),
		new EventReward( 37, 840, BuyDiamondWindow.Category.Diamond,	0,		3),
		new EventReward( 38, 920, BuyDiamondWindow.Category.Interior,	901,	1),
		new EventReward( 39,1000, BuyDiamondWindow.Category.Goods,		897,	1)
	};

	/// <summary>
	/// Ranking rewards grouped by value, with each group contiguous and the groups in ascending
	/// order. CreateRankingRewardNode starts each bracket at the previous group's value plus one,
	/// which gives brackets 1–20, 21–100, 101–300, 301–800 and 801–1500.
	/// </summary>
	private static readonly List<EventReward> EventRankRewardList = new List<EventReward>
	{
		new EventReward(  1,  20, BuyDiamondWindow.Category.Goods,		895,	2),
		new EventReward(  2,  20, BuyDiamondWindow.Category.CatEffect,	36,		3),
		new EventReward(  3,  20, BuyDiamondWindow.Category.Goods,		896,	2),
		new EventReward(  4,  20, BuyDiamondWindow.Category.Interior,	898,	1),

		new EventReward(  8, 100, BuyDiamondWindow.Category.Goods,		895,	1),
		new EventReward(  9, 100, BuyDiamondWindow.Category.CatEffect,	36,		2),
		new EventReward( 10, 100, BuyDiamondWindow.Category.Goods,		896,	1),
		new EventReward( 11, 100, BuyDiamondWindow.Category.Interior,	898,	1),

		new EventReward( 15, 300, BuyDiamondWindow.Category.CatEffect,	36,		1),
		new EventReward( 16, 300, BuyDiamondWindow.Category.Goods,		896,	1),
		new EventReward( 17, 300, BuyDiamondWindow.Category.Interior,	898,	1),

		new EventReward( 21, 800, BuyDiamondWindow.Category.Goods,		896,	1),
		new EventReward( 22, 800, BuyDiamondWindow.Category.Interior,	898,	1),

		new EventReward( 26,1500, BuyDiamondWindow.Category.Interior,	898,	1)
	};

	/// <summary>
	/// Draw table for GetRandomEventGacha. The weights total 85, so entry 4, with weight 20, comes
	/// up in about 20 of 85 draws.
	/// </summary>
	private static readonly List<EventGacha> EventGachaList = new List<EventGacha>
	{
		new EventGacha( 1,  8, 1, 10, 0),
		new EventGacha( 2, 10, 1,  8, 0),
		new EventGacha( 3, 17, 1,  4, 0),
		new EventGacha( 4, 20, 1,  2, 0),
		new EventGacha( 5, 15, 2,  3, 5),
		new EventGacha( 6, 15, 2,  4, 5)
	};

	public class EventGacha
	{
		public int					id;
		public int					weight;
		public int					type;       //1:料理 2:素材
		public int					value_1;    //1:料理の数     2:素材のID
		public int					value_2;    //1:基本的に未使用 2:個数

		public EventGacha(int id, int weight, int type, int value_1, int value_2)
		{
			this.id = id;
			this.weight = weight;
			this.type = type;
			this.value_1 = value_1;
			this.value_2 = value_2;
		}

	}

	public class EventVisitor
	{
		public int					id;
		public int					catId;
		public int					weight;
		public int					requestRate;
		public float				pointRate;

		public EventVisitor(int id, int catId, int weight, int requestRate, float pointRate)
		{
			this.id = id;
			this.catId = catId;
			this.weight = weight;
			this.requestRate = requestRate;
			this.pointRate = pointRate;
		}
	}

	/// <summary>
	/// One option for how many event items must be collected before a visitor can be requested,
	/// chosen with the given weight.
	/// </summary>
	public class VisitorOccurrence
	{
		public int count;
		public int weight;

		public VisitorOccurrence(int count, int weight)
		{
			this.count = count;
			this.weight = weight;
		}
	}

	/// <summary>
	/// Weights sum to 99, so a count of 3 is picked in about 43 of 99 rolls.
	/// </summary>
	private static readonly List<VisitorOccurrence> VisitorOccurrenceList = new List<VisitorOccurrence>
	{
		new VisitorOccurrence(2, 33),
		new VisitorOccurrence(3, 43),
		new VisitorOccurrence(4, 23)
	};

	/// <summary>
	/// Server time at the last sync, paired with the device clock reading taken at the same moment;
	/// the Now property combines the two.
	/// </summary>
	private static DateTime						now;
	private static DateTime						deviceTime;

	/// <summary>
	/// Current event definition, or null when no usable event was received. Null makes IsActive and
	/// IsReceive false and IsFinishTutorial true.
	/// </summary>
	public	static MstEvent						mstEvent						= null;

	/// <summary>
	/// Server time advanced by the device time elapsed since the sync. If the server reported T
	/// when the device read D, then when the device reads D plus 5 minutes, Now yields T plus 5
	/// minutes. Setting it records both readings together.
	/// </summary>
	private static DateTime						Now
	{
		get { return now + (DateTime.Now - deviceTime); }
		set
		{
			now = value;
			deviceTime = DateTime.Now;
		}
	}

	public static bool							IsActive						{ get { return mstEvent != null && mstEvent.EndDatetime > Now; } }

	/// <summary>
	/// When this is true but IsActive is false, UpdateHeader shows the receive state instead of the
	/// active state.
	/// </summary>
	public static bool							IsReceive						{ get { return mstEvent != null && mstEvent.ReceiveDatetime > Now; } }

	/// <summary>
	/// True with no event, or when the saved tutorial id is the current event's id and its phase is
	/// 1; OpenEventTop sends players to the tutorial scene otherwise.
	/// </summary>
	public static bool							IsFinishTutorial				{ get { return mstEvent == null || (mstEvent.id == SaveData.instance.data.eventTutorialId && 1 == SaveData.instance.data.eventTutorialPhase); } }

	/// <summary>
	/// Scene instance set in Start; the static AddProgress forwards UI work to it only when it is
	/// set.
	/// </summary>
	private static EventManager					Instance						= null;

	[SerializeField][HeaderAttribute("ヘッダー")]
	private GameObject							headerButton;

	[SerializeField]
	private GameObject							headerNotice;

	[SerializeField]
	private GameObject							headerVisitorOff;

	[SerializeField]
	private GameObject							headerActive;
	
	[SerializeField]
	private GameObject							headerReceive;

	[SerializeField]
	private UILabel								eventDialogTimeLabel;

	[SerializeField]
	private UILabel								eventUITimeLabel;

	[SerializeField][HeaderAttribute("トップ")]
	private MessageWindow							topWindow;

	[SerializeField]
	private UILabel[]								topCurrentLabels;

	[SerializeField]
	private UILabel								topNextLabel;

	[SerializeField]
	private UISprite								topNextSprite;

	[SerializeField]
	private UILabel								topRewardLabel;

	[SerializeField]
	private UILabel								eventPeriodLabel;

	[SerializeField]
	private GameObject							topNextObject;

	[SerializeField]
	private GameObject							topFinishObject;

	[SerializeField]
	private GameObject[]						visitorOnObjects;

	[SerializeField]
	private GameObject							visitorOffObject;

	[SerializeField]
	private UISprite							visitorCatSprite;

	[SerializeField]
	private UILabel								visitorCommentLabel;

	[SerializeField]
	private UILabel								visitorTimeLabel;

	[SerializeField]
	private UILabel								visitorNeedLabel;

	[SerializeField]
	private UILabel								visitorPointLabel;

	[SerializeField]
	private UILabel								visitorPossesionLabel;

	[SerializeField]
	private UILabel[]							topRankingTexts;
	
	[SerializeField]
	private UILabel[]							topRankPointTexts;

	/// <summary>
	/// 0 or 1, picked each time the top window opens; UpdateVisitor adds one to it to form the last
	/// part of the visitor comment localization key.
	/// </summary>
	private int									visitorCommentIdx;

	/// <summary>
	/// Event row loaded by OpenEventTop. CheckOpenReward and CreatePointRewardNode read it, so the
	/// reward views show the row from the last time the top window opened.
	/// </summary>
	private Tbl_Event							windowTblEvent					= null;

	[SerializeField][HeaderAttribute("遊び方")]
	private MessageWindow						ruleWindow;

	[SerializeField]
	private GameObject[]						rulePageObjects;

	[SerializeField]
	private GameObject							rulePrevButton;

	[SerializeField]
	private GameObject							ruleNextButton;

	[SerializeField]
	private UILabel								rulePageLabel;

	/// <summary>
	/// Zero-based index into rulePageObjects; ClickPrev and ClickNext keep it within that array's
	/// bounds.
	/// </summary>
	private int									rulePage						= 0;

	[SerializeField][HeaderAttribute("報酬")]
	private MessageWindow						rewardWindow;

	[SerializeField]
	private GameObject[]						rewardScrollObjects;

	[SerializeField]
	private GameObject[]						rewardTabFilters;

	[SerializeField]
	private EventRewardItem						pointRewardItemBase;

	[SerializeField]
	private UIGrid								pointRewardItemGrid;

	[SerializeField]
	private EventRewardItem						rankingRewardItemBase;

	[SerializeField]
	private UIGrid								rankingRewardItemGrid;

	/// <summary>
	/// 1 selects the point reward tab and any other value selects the ranking tab. Element i of
	/// rewardScrollObjects and rewardTabFilters belongs to type i + 1.
	/// </summary>
	public int									rewardType						= 1;

	/// <summary>
	/// Pools of cloned reward rows that are reused across refreshes; extra rows are hidden rather
	/// than destroyed.
	/// </summary>
	private List<EventRewardItem>				pointRewardItemList				= new List<EventRewardItem>();

	private List<EventRewardItem>				rankingRewardItemList			= new List<EventRewardItem>();

	[SerializeField][HeaderAttribute("報酬取得")]
	private MessageWindow						getWindow;

	[SerializeField]
	private UISprite							getSpriteBase;

	[SerializeField]
	private UIPanel								getPanel;

	/// <summary>
	/// Parallel to getVolumeLabelList and getNameLabelList: entry i of each list belongs to the
	/// same cloned icon.
	/// </summary>
	private List<UISprite>						getSpriteList					= new List<UISprite>();

	private List<UILabel>						getVolumeLabelList				= new List<UILabel>();

	private List<UILabel>						getNameLabelList				= new List<UILabel>();

	/// <summary>
	/// Horizontal distance between reward icons in the get window.
	/// </summary>
	private const float							getIconSpan						= 150f;

	/// <summary>
	/// Smallest starting x for the first icon, so a long row starts at this x instead of moving
	/// further left.
	/// </summary>
	private const float							leftLimit						= -150f;

	/// <summary>
	/// Maker that produced the last event item. StartCreate cooks the drawn dishes on it, and a
	/// null value keeps the draw from opening.
	/// </summary>
	private FurnitureManager					currentFurniture				= null;

	[SerializeField][HeaderAttribute("くじ")]
	private MessageWindow						startGachaWindow;

	[SerializeField]
	private Animator							gachaAnimator;

	[SerializeField]
	private GameObject							animationFilter;

	[SerializeField][HeaderAttribute("くじ結果(素材)")]
	private MessageWindow						resultPresentWindow;

	[SerializeField]
	private UILabel								presentTitleLabel;

	[SerializeField]
	private UISprite							presentSprite;

	[SerializeField]
	private UILabel								presentNumLabel;

	[SerializeField][HeaderAttribute("くじ結果(料理)")]
	private MessageWindow						resultRecipeWindow;

	[SerializeField]
	private UILabel								recipeTitleLabel;

	[SerializeField]
	private List<UILabel>						recipeVolumeLabel;

	[SerializeField]
	private List<UISprite>						recipeMaterialSprite;

	/// <summary>
	/// Result of the last draw; CheckCreate, StartCreate and CreateByDiamond read value_1 from it
	/// as the dish count.
	/// </summary>
	private EventGacha							currentEventGacha				= null;

	[SerializeField][HeaderAttribute("料理素材足りない")]
	private MessageWindow						notEnoughWindow;

	[SerializeField]
	private List<UISprite>						notEnoughSprite;

	[SerializeField]
	private List<UILabel>						notEnoughLabel;

	[SerializeField]
	private UILabel								needDiamondLabel;

	/// <summary>
	/// Seconds needed to make up the missing materials, as returned by CheckMaterialEnough.
	/// </summary>
	private int									notEnoughTime					= 0;

	/// <summary>
	/// Diamonds charged to skip that wait: one per started 600 seconds.
	/// </summary>
	private int									notEnoughTimeValue				= 0;

	[SerializeField]
	private BuyDiamondWindow					buyDiamondWindow;

	/// <summary>
	/// Horizontal spacing between the shortage icons in the not-enough window.
	/// </summary>
	private const float							notEnoughMaterialDistanceX		= 100f;

	/// <summary>
	/// Minimum number of event items held before CheckCreateVisitor asks the server for a visitor.
	/// </summary>
	private const int							EventVisitorOccurrencePossesion	= 3;

	/// <summary>
	/// Set while a visitor or ranking request is in flight, so a second request is refused. Both
	/// the success and failure callbacks clear it.
	/// </summary>
	private bool								isConnect						= false;

	[SerializeField][HeaderAttribute("来客")]
	private MessageWindow						failureWindow;

	[SerializeField]
	private MessageWindow						successWindow;

	[SerializeField]
	private UILabel								getPointLabel;

	[SerializeField]
	private UISprite							successVisitorSprite;

	[SerializeField][HeaderAttribute("テロップ")]
	private MessageWindow						telopWindow;

	[SerializeField]
	private UILabel								telopLabel;

	/// <summary>
	/// The text moves 480 / telopSpeed units per second, which is 120 with the default of 4.
	/// </summary>
	[SerializeField]
	private float								telopSpeed						= 4f;

	/// <summary>
	/// Set from StartTelop until FinishTelop runs after the ticker window has closed; while set,
	/// new ticker messages are dropped.
	/// </summary>
	private bool								isUseTelop						= false;

	/// <summary>
	/// Passes the ticker text still has to make; UpdateTelop counts it down.
	/// </summary>
	private int									telopLoopCount					= 0;

	/// <summary>
	/// Running UpdateTelop coroutine, kept so CloseTelop can stop it early.
	/// </summary>
	private Coroutine							telopCoroutine					= null;

	[SerializeField][HeaderAttribute("ランキング")]
	private MessageWindow						rankingWindow;

	[SerializeField]
	private RankingIndex						rankingIndexBase;

	[SerializeField]
	private UIGrid								rankingGrid;

	private List<RankingIndex>					rankingIndexList				= new List<RankingIndex>();
	
	/// <summary>
	/// Collects every point reward whose threshold has been reached. For a count of 10, that is ids
	/// 1 to 5 (values 0, 1, 3, 7 and 10).
	/// </summary>
	private static List<EventReward> GetEventCollectRewardListFromCount(int count)
	{
		List<EventReward> ret = new List<EventReward>();
		for(int i = 0, max = EventCollectRewardList.Count; i < max; i++)
		{
			if(EventCollectRewardList[i].value <= count)
			{
				ret.Add(EventCollectRewardList[i]);
			}
		}
		return ret;
	}

	/// <summary>
	/// Returns the first reward above the count, or null once every threshold has been passed. For
	/// a count of 12, it returns id 6 with value 15.
	/// </summary>
	private EventReward GetNextEventCollectRewardList(int count)
	{
		for(int i = 0, max = EventCollectRewardList.Count; i < max; i++)
		{
			if(EventCollectRewardList[i].value > count)
			{
				return EventCollectRewardList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Distinct rank thresholds in first-seen order: 20, 100, 300, 800, 1500.
	/// </summary>
	private List<int> GetRankingValueList()
	{
		List<int> ret = new List<int>();
		for(int i = 0, max = EventRankRewardList.Count; i < max; i++)
		{
			if(false == ret.Contains(EventRankRewardList[i].value))
			{
				ret.Add(EventRankRewardList[i].value);
			}
		}
		return ret;
	}

	/// <summary>
	/// All rewards that share one rank threshold, which together make up the prize set of one
	/// bracket.
	/// </summary>
	private List<EventReward> GetRankingRewardList(int value)
	{
		List<EventReward> ret = new List<EventReward>();
		for(int i = 0, max = EventRankRewardList.Count; i < max; i++)
		{
			if(EventRankRewardList[i].value == value)
			{
				ret.Add(EventRankRewardList[i]);
			}
		}
		return ret;
	}

	/// <summary>
	/// Weighted pick: the roll runs from 0 to one less than the total weight of 99, and each
	/// option's weight is subtracted until the roll falls below the next weight. A roll of 50
	/// passes 33, leaving 17, which is below 43, so the result is 3. The value 10 is returned only
	/// if no option matches.
	/// </summary>
	public static int GetEventVisitorOccurrenceNum()
	{
		int totalWeight = 0;
		for(int i = 0, max = VisitorOccurrenceList.Count; i < max; i++)
		{
			totalWeight += VisitorOccurrenceList[i].weight;
		}

		totalWeight = UnityEngine.Random.Range(0, totalWeight);

		for(int i = 0, max = VisitorOccurrenceList.Count; i < max; i++)
		{
			if(totalWeight < VisitorOccurrenceList[i].weight)
			{
				return VisitorOccurrenceList[i].count;
			}
			totalWeight -= VisitorOccurrenceList[i].weight;
		}
		return 10;
	}

	void Start()
	{
		// Registered first so AddProgress can reach this instance as soon as the scene starts.
		Instance = this;
		for(int i = 0, max = topRankingTexts.Length; i < max; i++)
		{
			topRankingTexts[i].text = "--";
		}
		for(int i = 0, max = topRankPointTexts.Length; i < max; i++)
		{
			topRankPointTexts[i].text = "--";
		}
		// Asks the server for the event definition with the device id and app version; a failed
		// request is ignored, which leaves mstEvent null.
		new CF.Json.JsonController<MstEvent>(ObveZa.MonoBehaviour.WWW.Json.URL.GetEvent, SuccessGetEvent, () => { }, EventManager.PostDeviceId, Global.deviceId, EventManager.PostAppVer, Global.appVer);
	}

	/// <summary>
	/// Accepts the event only when it exists, has a positive id and needs no newer app version;
	/// otherwise it clears mstEvent, which turns every event feature off.
	/// </summary>
	private void SuccessGetEvent(MstEvent _mstEvent)
	{
		if(null == _mstEvent || _mstEvent.id <= 0 || _mstEvent.need_ver > Global.appVer)
		{
			mstEvent = null;
			return;
		}

		mstEvent = _mstEvent;
		// If parsing fails, TryParse sets the out value to its default, so the clock is always
		// reset here.
		DateTime serverDateTime = DateTime.Now;
		DateTime.TryParse(mstEvent.serverDateTime, out serverDateTime);
		Now = serverDateTime;
		
		if(IsActive)
		{
			// A zero occurrence number means the save has no visitor cycle yet, so it is set up
			// before CheckCreateVisitor compares against it.
			if(SaveData.instance.data.eventVisitorOccurrenceNum == 0)
			{
				SaveData.instance.InitializeEventVisitor();
			}
			CheckCreateVisitor();
		}

		if(IsActive || IsReceive)
		{
			// GetEventData creates the saved row if needed; CheckReward then lights the header
			// notice for unclaimed rewards.
			Tbl_Event tblEvent = GetEventData(mstEvent.id);
			if(null == tblEvent) return;

			CheckReward(tblEvent);
		}
	}

	/// <summary>
	/// The header and the visitor panel are refreshed every frame, so countdowns and visitor state
	/// follow the Now clock without timers.
	/// </summary>
	void Update()
	{
		UpdateHeader();
		UpdateVisitor();
	}

	private void UpdateHeader()
	{
		// Hides the header button outside the active and receive phases; the checks against
		// activeSelf avoid calling SetActive every frame.
		if(null == mstEvent || (false == IsActive && false == IsReceive))
		{
			if(null != headerButton && headerButton.activeSelf)
			{
				headerButton.SetActive(false);
			}
			return;
		}
		else if(null != headerButton && false == headerButton.activeSelf)
		{
			headerButton.SetActive(true);
		}

		// Time left until the end while active, otherwise until the receive deadline.
		TimeSpan dt = TimeSpan.Zero;
		if(IsActive)
		{
			dt = mstEvent.EndDatetime - Now;
		}
		else if(IsReceive)
		{
			dt = mstEvent.ReceiveDatetime - Now;
		}

		if(headerActive.activeSelf != IsActive)
		{
			headerActive.SetActive(IsActive);
		}

		if(headerReceive.activeSelf != (false == IsActive && IsReceive))
		{
			headerReceive.SetActive(false == IsActive && IsReceive);
		}

		// Only the largest unit is shown. Two days and three hours shows as 2 followed by the day
		// suffix, and 40 seconds falls through to the last case, which shows 1 with the same
		// suffix as the minutes case.
		string str = string.Empty;
		if(dt.Days > 0)
		{
			str = dt.Days.ToString() + LocalizationCustom.Get("143", LocalizationCustom.LocalizeType.Button);
		}
		else if(dt.Hours > 0)
		{
			str = dt.Hours.ToString() + LocalizationCustom.Get("254", LocalizationCustom.LocalizeType.Button);
		}
		else if(dt.Minutes > 0)
		{
			str = dt.Minutes.ToString() + LocalizationCustom.Get("269", LocalizationCustom.LocalizeType.Button);
		}
		else
		{
			str = "1" + LocalizationCustom.Get("269", LocalizationCustom.LocalizeType.Button);
		}
		
		if(eventUITimeLabel.text != str)
		{
			eventUITimeLabel.text = str;
		}

		string language = LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal);

		// Japanese shows year/month/day; other languages show month/day/year with " (JST)"
		// appended.
		str = (language == "Japanese" ? mstEvent.EndDatetime.ToString("yyy/M/d H:mm") : mstEvent.EndDatetime.ToString("MMM/d/yyy H:mm") + " (JST)");
		
		if(eventDialogTimeLabel.text != str)
		{
			eventDialogTimeLabel.text = str;
		}
	}

	/// <summary>
	/// The top window opens only in the active or receive phase. An asset version update comes
	/// first, then the tutorial while active; both return before the rank request at the end is
	/// sent.
	/// </summary>
	public void OpenEventTop()
	{
		if(false == IsActive && false == IsReceive) return;

		if(AssetBundleLoadManager.CheckUpdateVersion(mstEvent.versionList))
		{
			UpdateWindow.Open();
			return;
		}

		if(IsActive && false == IsFinishTutorial)
		{
			SceneManager2.instance.Load("EventTutorial");
			return;
		}
		else
		{
			// In this branch, IsActive is false or the tutorial is done, so the window also opens
			// in the receive phase.
			topWindow.openFlag = true;

			// StartTelop refuses to start while the top window is open, so any running ticker is
			// closed here.
			CloseTelop();
			
			windowTblEvent = GetEventData(mstEvent.id);
			
			for(int i = 0, max = topCurrentLabels.Length; i < max; i++)
			{
				topCurrentLabels[i].text = windowTblEvent.count.ToString();
			}

			string language = LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal);
			
			eventPeriodLabel.text = LocalizationCustom.Get("1059", LocalizationCustom.LocalizeType.Normal)
								  + (language == "Japanese" ? mstEvent.RewardDatetime.ToString("yyy/M/d") : mstEvent.RewardDatetime.ToString("MMM/d/yyy") + " (JST)")
								  + LocalizationCustom.Get("1060", LocalizationCustom.LocalizeType.Normal);
					
			// Grants every reward the current count has unlocked but that has not been claimed
			// yet, and shows them in the get window.
			CheckOpenReward();
			
			visitorCommentIdx = UnityEngine.Random.Range(0, 2);
			int possesion = SaveData.instance.GetItemCityNumFromItemId(UseItemId);
			visitorPossesionLabel.text = possesion.ToString();

			// The finish panel replaces the next-reward panel once the event is no longer active.
			topFinishObject.SetActive((false == IsActive));

			EventReward nextReward = GetNextEventCollectRewardList(windowTblEvent.count);
			
			// With a count of 12, the next reward is id 6 at value 15, so the label shows 3 and
			// the reward's name with " x1".
			topNextObject.SetActive(null != nextReward && IsActive);

			if(topNextObject.activeSelf)
			{
				BuyDiamondWindow.SetSpriteName(topNextSprite, nextReward.rewardCategory, nextReward.rewardId, false);
				topNextLabel.text = (nextReward.value - windowTblEvent.count).ToString();
				topRewardLabel.text = BuyDiamondWindow.GetItemNameCity(nextReward.rewardCategory, nextReward.rewardId) + " x" + nextReward.rewardVolume.ToString();
			}
		}
		// List value 0 asks only for this device's own rank, which fills the rank and point
		// labels.
		new CF.Json.JsonController<EventRankJson>(ObveZa.MonoBehaviour.WWW.Json.URL.GetEventRank, SuccessGetMyRank, () => { }, EventManager.PostDeviceId, Global.deviceId, EventManager.PostEventId, mstEvent.id, EventManager.PostList, 0);
	}

	/// <summary>
	/// A non-positive selfRank means no placement, so every rank and point label falls back to
	/// "--".
	/// </summary>
	private void SuccessGetMyRank(EventRankJson json)
	{
		if(0 >= json.selfRank)
		{
			for(int i = 0, max = topRankingTexts.Length; i < max; i++)
			{
				topRankingTexts[i].text = "--";
			}
			for(int i = 0, max = topRankPointTexts.Length; i < max; i++)
			{
				topRankPointTexts[i].text = "--";
			}
			return;
		}

		for(int i = 0, max = topRankingTexts.Length; i < max; i++)
		{
			topRankingTexts[i].text = GetRankingText(json.selfRank);
		}
		for(int i = 0, max = topRankPointTexts.Length; i < max; i++)
		{
			topRankPointTexts[i].text = json.selfScore.ToString() + "pt";
		}
	}

	/// <summary>
	/// Ranks 1, 2 and 3 get "st", "nd" and "rd"; higher ranks get "th", so 4 becomes "4th". Zero or
	/// negative ranks give "--".
	/// </summary>
	public static string GetRankingText(int rank)
	{
		string ret = string.Empty;
		if(0 < rank)
		{
			ret = rank.ToString();
			switch (rank)
			{
			case 1:
				ret += "st";
				break;
			case 2:
				ret += "nd";
				break;
			case 3:
				ret += "rd";
				break;
			default:
				ret += "th";
				break;
			}
		}
		else
		{
			ret = "--";
		}
		return ret;
	}

	/// <summary>
	/// Always starts at the first page.
	/// </summary>
	public void OpenRule()
	{
		rulePage = 0;
		SetRulePage();
		ruleWindow.openFlag = true;
	}

	public void ClickPrev()
	{
		if(rulePage - 1 < 0) return;

		rulePage--;
		SetRulePage();
	}

	public void ClickNext()
	{
		if(rulePage + 1 >= rulePageObjects.Length) return;

		rulePage++;
		SetRulePage();
	}

	/// <summary>
	/// Shows only the current page, labels it as 1-based "page/total", and hides the arrow at each
	/// end. Page 0 of 3 shows "1/3" with only the next arrow.
	/// </summary>
	private void SetRulePage()
	{
		for(int i = 0, max = rulePageObjects.Length; i < max; i++)
		{
			rulePageObjects[i].SetActive(rulePage == i);
		}
		rulePageLabel.text = (rulePage + 1).ToString() + "/" + rulePageObjects.Length.ToString();
		rulePrevButton.SetActive(rulePage > 0);
		ruleNextButton.SetActive(rulePage < rulePageObjects.Length - 1);
	}

	public void OpenReward()
	{
		rewardType = 1;
		CreateRewardNode();

		rewardWindow.openFlag = true;
	}

	/// <summary>
	/// ポイント交換 / チャレンジランキング
	/// </summary>
	private void CreateRewardNode()
	{
		// Shows the scroll view for the selected tab and the filter on every other tab, then
		// rebuilds that tab's rows.
		for(int i = 0, max = rewardScrollObjects.Length; i < max; i++)
		{
			rewardScrollObjects[i].SetActive(rewardType == i + 1);
		}

		for(int i = 0, max = rewardTabFilters.Length; i < max; i++)
		{
			rewardTabFilters[i].SetActive(false == (rewardType == i + 1));
		}

		if(rewardType == 1)
		{
			CreatePointRewardNode();
		}
		else
		{
			CreateRankingRewardNode();
		}
	}

	/// <summary>
	/// Lists unclaimed rewards first and claimed ones after, each group in table order, so rewards
	/// that are still pending appear at the top.
	/// </summary>
	private void CreatePointRewardNode()
	{
		List<Tbl_Event.GetData> getList = windowTblEvent.LoadGetData();

		List<EventReward> sortList = new List<EventReward>();
		for(int i = 0, max = EventCollectRewardList.Count; i < max; i++)
		{
			if(false == IsReceivedReward(getList, EventCollectRewardList[i].id))
			{
				sortList.Add(EventCollectRewardList[i]);
			}
		}
		for(int i = 0, max = EventCollectRewardList.Count; i < max; i++)
		{
			if(IsReceivedReward(getList, EventCollectRewardList[i].id))
			{
				sortList.Add(EventCollectRewardList[i]);
			}
		}

		// The template is enabled while clones are made so they copy an active state, then hidden
		// again so it never shows in the grid.
		pointRewardItemBase.gameObject.SetActive(true);

		for(int i = 0, max = sortList.Count; i < max; i++)
		{
			if(pointRewardItemList.Count <= i)
			{
				EventRewardItem item = Instantiate(pointRewardItemBase) as EventRewardItem;
				item.transform.SetParent(pointRewardItemBase.transform.parent, false);
				pointRewardItemList.Add(item);
			}
			// The 1 marks the point list; the claimed flag lets each row show its state.
			pointRewardItemList[i].InitializeCollect(sortList[i], 1, IsReceivedReward(getList, sortList[i].id), UseItemId);
			pointRewardItemList[i].gameObject.SetActive(true);
		}
		for(int i = sortList.Count, max = pointRewardItemList.Count; i < max; i++)
		{
			pointRewardItemList[i].gameObject.SetActive(false);
		}

		pointRewardItemBase.gameObject.SetActive(false);

		pointRewardItemGrid.Reposition();
	}

	/// <summary>
	/// One row per threshold group, built from GetRankingValueList and GetRankingRewardList.
	/// </summary>
	private void CreateRankingRewardNode()
	{
		List<int> valueList = GetRankingValueList();
		List<List<EventReward>> sortList = new List<List<EventReward>>();
		for(int i = 0, max = valueList.Count; i < max; i++)
		{
			sortList.Add(GetRankingRewardList(valueList[i]));
		}

		rankingRewardItemBase.gameObject.SetActive(true);

		for(int i = 0, max = sortList.Count; i < max; i++)
		{
			if(rankingRewardItemList.Count <= i)
			{
				EventRewardItem item = Instantiate(rankingRewardItemBase) as EventRewardItem;
				item.transform.SetParent(rankingRewardItemBase.transform.parent, false);
				rankingRewardItemList.Add(item);
			}
			// The second argument is the bracket's first rank: 1 for the first group, otherwise
			// the previous group's threshold plus one, such as 21 for the group at 100.
			rankingRewardItemList[i].InitializeRanking(sortList[i], (i == 0 ? 1 : sortList[i - 1][0].value + 1));
			rankingRewardItemList[i].gameObject.SetActive(true);
		}
		for(int i = sortList.Count, max = rankingRewardItemList.Count; i < max; i++)
		{
			rankingRewardItemList[i].gameObject.SetActive(false);
		}

		rankingRewardItemBase.gameObject.SetActive(false);

		rankingRewardItemGrid.Reposition();
	}

	/// <summary>
	/// The tab number arrives as a string from the UI and is parsed as an int; choosing the current
	/// tab again does nothing.
	/// </summary>
	public void ClickRewardTab(string type)
	{
		int tabType = int.Parse(type);
		if(rewardType != tabType)
		{
			rewardType = tabType;
			CreateRewardNode();
		}
	}

	/// <summary>
	/// Claimed means the first get-data entry with this reward id has a count above 0; a missing
	/// list or entry means unclaimed.
	/// </summary>
	private bool IsReceivedReward(List<Tbl_Event.GetData> list, int id)
	{
		if(null == list || list.Count == 0) return false;
		for(int i = 0, max = list.Count; i < max; i++)
		{
			if(list[i].rewardId == id) return (list[i].count > 0);
		}
		return false;
	}

	/// <summary>
	/// Grants each reward in order, records its id with a count of 1, then saves the row once.
	/// CheckReward runs after the records are added, so the notice clears.
	/// </summary>
	private void CheckOpenReward()
	{
		if(null == windowTblEvent) return;

		List<EventReward> getRewardList = GetNotReceivedReward(windowTblEvent);

		if(0 == getRewardList.Count) return;

		CreateGetIcon(getRewardList.Count);

		for(int i = 0, max = getRewardList.Count; i < max; i++)
		{
			BuyDiamondWindow.SetSpriteName(getSpriteList[i], getRewardList[i].rewardCategory, getRewardList[i].rewardId, false);

			// Placed-object categories get 130-pixel icons; all others get 90.
			if(getRewardList[i].rewardCategory == BuyDiamondWindow.Category.Building  || 
				getRewardList[i].rewardCategory == BuyDiamondWindow.Category.Maker    ||
				getRewardList[i].rewardCategory == BuyDiamondWindow.Category.Interior ||
				getRewardList[i].rewardCategory == BuyDiamondWindow.Category.Decoration ||
				getRewardList[i].rewardCategory == BuyDiamondWindow.Category.Goods)
			{
				getSpriteList[i].width = 130;
				getSpriteList[i].height = 130;
			}
			else
			{
				getSpriteList[i].width = 90;
				getSpriteList[i].height = 90;
			}

			getVolumeLabelList[i].text = "x" + getRewardList[i].rewardVolume.ToString();
			getNameLabelList[i].text = BuyDiamondWindow.GetItemNameCity(getRewardList[i].rewardCategory, getRewardList[i].rewardId);

			// Adds the reward to the player's inventory before it is marked as claimed.
			BuyDiamondWindow.GetItem(getRewardList[i].rewardCategory, getRewardList[i].rewardId, getRewardList[i].rewardVolume, 0, false);

			windowTblEvent.AddGetData(getRewardList[i].id, 1);
		}

		SaveData.instance.oRMAccess.UpdateEventData(windowTblEvent);

		CheckReward(windowTblEvent);
		
		getWindow.openFlag = true;
	}

	/// <summary>
	/// Starts from the rewards unlocked by the count and removes those whose id appears in the get
	/// data; here any entry with the id counts as claimed, whatever its count. The loop runs
	/// backwards so RemoveAt does not skip the next element.
	/// </summary>
	public static List<EventReward> GetNotReceivedReward(Tbl_Event tblEvent)
	{
		List<Tbl_Event.GetData> getList = tblEvent.LoadGetData();
		List<EventReward> countRewardList = GetEventCollectRewardListFromCount(tblEvent.count);

		for(int i = countRewardList.Count - 1; i >= 0; i--)
		{
			for(int j = 0, maxGetCount = getList.Count; j < maxGetCount; j++)
			{
				if(countRewardList[i].id == getList[j].rewardId)
				{
					countRewardList.RemoveAt(i);
					break;
				}
			}
		}

		return countRewardList;
	}

	private void CreateGetIcon(int count)
	{
		// The row is centred on 0: 3 icons start at -75 × 2 = -150 and sit at -150, 0 and 150.
		// With 5 icons the start would be -300, so it is clamped to -150 and the row reaches 450,
		// with the panel reset to its origin.
		float posX = -1f * (getIconSpan / 2f) * (count - 1);
		if(posX < leftLimit) posX = leftLimit;

		getSpriteBase.gameObject.SetActive(true);

		for(int i = 0, max = count; i < max; i++)
		{
			if(getSpriteList.Count <= i)
			{
				UISprite newSprite = Instantiate(getSpriteBase) as UISprite;
				newSprite.transform.SetParent(getSpriteBase.transform.parent, false);
				getSpriteList.Add(newSprite);

				// Labels are matched by child name. Each clone must contain one "VolumeLabel" and
				// one "NameLabel" for the three lists to stay aligned.
				UILabel[] volumeLabelArray = newSprite.GetComponentsInChildren<UILabel>(true);
				for(int j = 0, maxVolumeLabel = volumeLabelArray.Length; j < maxVolumeLabel; j++)
				{
					if(volumeLabelArray[j].name == "VolumeLabel")
					{
						getVolumeLabelList.Add(volumeLabelArray[j]);
					}
					else if(volumeLabelArray[j].name == "NameLabel")
					{
						getNameLabelList.Add(volumeLabelArray[j]);
					}
				}
			}

			getSpriteList[i].gameObject.SetActive(true);
			getSpriteList[i].transform.SetLocalPositionX(posX + i * getIconSpan);
		}
		for(int i = count, max = getSpriteList.Count; i < max; i++)
		{
			getSpriteList[i].gameObject.SetActive(false);
		}

		getSpriteBase.gameObject.SetActive(false);

		getPanel.transform.SetLocalPositionY(0f);
		getPanel.clipOffset = new Vector2(0f, 0f);
	}

	/// <summary>
	/// Raises and saves the count for the event item while the event is active; the UI follow-up
	/// needs the scene instance.
	/// </summary>
	public static void AddProgress(FurnitureManager furniture, int itemId, int volume = 1)
	{
		if(false == IsActive) return;

		if(itemId != UseItemId) return;

		Tbl_Event tblEvent = GetEventData(mstEvent.id);

		if(null == tblEvent) return;

		tblEvent.count += volume;
		SaveData.instance.oRMAccess.UpdateEventData(tblEvent);
		
		if(null != Instance)
		{
			Instance._AddProgress(furniture, itemId, volume);
		}
	}

	/// <summary>
	/// Refreshes the notice, may open the draw, and counts one collection toward the next visitor,
	/// whatever volume was added.
	/// </summary>
	private void _AddProgress(FurnitureManager furniture, int itemId, int volume = 1)
	{
		Tbl_Event tblEvent = GetEventData(mstEvent.id);

		CheckReward(tblEvent);

		currentFurniture = furniture;
		if(UnityEngine.Random.Range(0, 100) < GachaPercent && null != currentFurniture)
		{
			OpenStartGacha();
		}

		SaveData.instance.data.eventVisitorCollectCount++;
		CheckCreateVisitor();
	}

	/// <summary>
	/// Reads the saved row for the current event, or inserts an empty one and reads it back, so a
	/// non-null mstEvent is needed before calling.
	/// </summary>
	public static Tbl_Event GetEventData(int eventId)
	{
		Tbl_Event tblEvent = SaveData.instance.oRMAccess.GetEventData(mstEvent.id);
		if(null == tblEvent)
		{
			SaveData.instance.oRMAccess.InsertEventData(mstEvent.id);
			tblEvent = SaveData.instance.oRMAccess.GetEventData(mstEvent.id);
		}

		return tblEvent;
	}

	/// <summary>
	/// Lights the header notice while any unlocked reward is still unclaimed.
	/// </summary>
	private void CheckReward(Tbl_Event tblEvent)
	{
		List<EventReward> notReceiveReward = GetNotReceivedReward(tblEvent);

		if(null != headerNotice)
		{
			headerNotice.SetActive(notReceiveReward.Count > 0);
		}
	}

	private void OpenStartGacha()
	{
		startGachaWindow.openFlag = true;
	}

	/// <summary>
	/// Plays Draw from its start, then switches to Idle on the next frame.
	/// </summary>
	IEnumerator InitializeAnimation()
	{
		gachaAnimator.Play("Draw", -1, 0.0f);
		
		yield return null;
		
		gachaAnimator.Play("Idle");
	}

	public void StartGachaAnimation()
	{
		StartCoroutine(UpdateDrawGacha());
	}

	/// <summary>
	/// The filter stays on for the 4.5-second draw. The start window then closes, Draw is rewound
	/// to its first frame, and the result is shown.
	/// </summary>
	IEnumerator UpdateDrawGacha()
	{
		gachaAnimator.Play("Draw");
		animationFilter.SetActive(true);
		yield return new WaitForSeconds(4.5f);
		animationFilter.SetActive(false);
		startGachaWindow.openFlag = false;
		
		gachaAnimator.Play("Draw", -1, 0.0f);
		
		GachaResult();
	}

	/// <summary>
	/// Type 1 offers to cook value_1 dishes and shows the materials needed; type 2 adds value_2 of
	/// plant item value_1 right away and shows it.
	/// </summary>
	private void GachaResult()
	{
		currentEventGacha = GetRandomEventGacha();

		if(null == currentEventGacha) return;

		switch(currentEventGacha.type)
		{
		case 1:
			resultRecipeWindow.openFlag = true;
			recipeTitleLabel.text = LocalizationCustom.Get("1026", LocalizationCustom.LocalizeType.Normal) + currentEventGacha.value_1.ToString() + LocalizationCustom.Get("1044", LocalizationCustom.LocalizeType.Normal);
			SetNeedRecipeInfo(EventManager.UseItemId, currentEventGacha.value_1, recipeMaterialSprite, recipeVolumeLabel);
			break;
		case 2:
			SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.plant, currentEventGacha.value_1, currentEventGacha.value_2, true);
			presentTitleLabel.text = LocalizationCustom.Get("1045", LocalizationCustom.LocalizeType.Normal) + SaveData.instance.GetMstItemName(currentEventGacha.value_1) + LocalizationCustom.Get("1046", LocalizationCustom.LocalizeType.Normal);
			presentNumLabel.text = currentEventGacha.value_2.ToString();

			Mst_Item mstItem = SaveData.instance.GetMstItem(currentEventGacha.value_1);
			presentSprite.atlas = MainManager.instance.atlasList.GetItemAtlas(mstItem);
			presentSprite.spriteName = "item_" + currentEventGacha.value_1.ToString();
			
			resultPresentWindow.openFlag = true;
			break;
		}
	}

	/// <summary>
	/// Same weighted pick as the visitor count. A roll of 30 from 0–84 passes weights 8 and 10,
	/// leaving 12, which is below 17, so it returns id 3: four dishes.
	/// </summary>
	private EventGacha GetRandomEventGacha()
	{
		int totalWeight = 0;
		for(int i = 0, max = EventGachaList.Count; i < max; i++)
		{
			totalWeight += EventGachaList[i].weight;
		}

		totalWeight = UnityEngine.Random.Range(0, totalWeight);

		for(int i = 0, max = EventGachaList.Count; i < max; i++)
		{
			if(totalWeight < EventGachaList[i].weight)
			{
				return EventGachaList[i];
			}
			totalWeight -= EventGachaList[i].weight;
		}
		return null;
	}

	/// <summary>
	/// Requires a type 1 draw in currentEventGacha. If the materials fall short, the not-enough
	/// window shows the diamond cost; otherwise cooking starts at once.
	/// </summary>
	public void CheckCreate()
	{
		notEnoughTime = CheckMaterialEnough(EventManager.UseItemId, currentEventGacha.value_1, notEnoughSprite, notEnoughLabel);

		// A shortage worth 1300 seconds gives ceil(2.17) = 3 diamonds. The -1 returned when there
		// is no recipe also rounds to 0.
		notEnoughTimeValue = Mathf.CeilToInt((float)notEnoughTime / 600f);
		needDiamondLabel.text = "x" + notEnoughTimeValue;

		if(notEnoughTimeValue > 0)
		{
			notEnoughWindow.openFlag = true;
		}
		else
		{
			StartCreate();
		}
	}

	/// <summary>
	/// Needs the maker and its building master. It removes each material's per-dish amount times
	/// the dish count, then sets the maker's timer to the recipe time times the count.
	/// </summary>
	private void StartCreate()
	{
		if(null == currentFurniture || null == currentFurniture.mstBuilding) return;

		Mst_Recipe mstRecipe = SaveData.instance.GetRecipeFromItemId(EventManager.UseItemId);
		if(null == mstRecipe) return;

		List<Mst_Item> needMstItemList = new List<Mst_Item>();
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_1));
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_2));

		List<int> needItemValueList = new List<int>();
		needItemValueList.Add(mstRecipe.need_item_num_1  * currentEventGacha.value_1);
		needItemValueList.Add(mstRecipe.need_item_num_2 * currentEventGacha.value_1);

		for(int i = 0, max = needMstItemList.Count; i < max; i++)
		{
			if(null == needMstItemList[i]) continue;

			SaveData.instance.AddItemCity((ORMAccessMst.MstItemCategory)needMstItemList[i].category, needMstItemList[i].id, -(needItemValueList[i]), true);
		}

		SaveData.BuildingItem buildingItem = SaveData.instance.GetBuildingItem(ORMAccess.CategoryType.Maker, currentFurniture.mstBuilding.id, currentFurniture.identityNo);
		if(null != buildingItem && null != mstRecipe)
		{
			// With a recipe time of 60 and 4 dishes, maxTime and restTime both become 240.
			buildingItem.maxTime = mstRecipe.time * currentEventGacha.value_1;
			buildingItem.restTime = mstRecipe.time * currentEventGacha.value_1;
			buildingItem.createNo = mstRecipe.item_id;
			buildingItem.catIdentityNo = currentEventGacha.value_1;
			buildingItem.SaveBuildingItem();
		}

		currentFurniture.StartCooking();

		resultRecipeWindow.openFlag = false;
	}

	/// <summary>
	/// Proceeds only when CheckCurrency accepts the notEnoughTimeValue diamond cost.
	/// </summary>
	public void CreateByDiamond()
	{
		if(null == buyDiamondWindow) return;

		if(buyDiamondWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, notEnoughTimeValue))
		{
			// The shortages are read before StartCreate removes the materials, so they still
			// reflect the amounts missing at purchase.
			List<int> notEnoughList = GetNotEnoughList(EventManager.UseItemId, currentEventGacha.value_1);

			SaveData.instance.data.diamondPoint -= notEnoughTimeValue;
			StartCreate();
			SaveData.instance.Save();
			SoundManager.PlaySE("UseDiamond");
			notEnoughWindow.openFlag = false;

			if(null != notEnoughList && notEnoughList.Count >= 4)
			{
				BuyDiamondWindow.SendUserItemsData(103, EventManager.UseItemId, currentEventGacha.value_1, notEnoughList[1], notEnoughList[2], notEnoughList[3], notEnoughList[0], notEnoughTimeValue, SaveData.instance.data.diamondPoint);
			}
		}
	}

	/// <summary>
	/// Fills the result window with "needed/held" for each of the two materials; 2 per dish for 4
	/// dishes, with 5 held, shows "8/5".
	/// </summary>
	private void SetNeedRecipeInfo(int itemId, int volume, List<UISprite> spriteList, List<UILabel> labelList)
	{
		Mst_Recipe mstRecipe = SaveData.instance.GetRecipeFromItemId(itemId);
		if(null == mstRecipe) return;

		List<Mst_Item> needMstItemList = new List<Mst_Item>();
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_1));
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_2));

		List<int> needItemValueList = new List<int>();
		needItemValueList.Add(mstRecipe.need_item_num_1  * volume);
		needItemValueList.Add(mstRecipe.need_item_num_2 * volume);
		
		for(int i = 0; i < 2; i++)
		{
			if(needItemValueList.Count <= i ||
				needMstItemList.Count <= i ||
				null == needMstItemList[i]) continue;

			int nowItemCityNum = SaveData.instance.GetItemCityNum((ORMAccessMst.MstItemCategory)needMstItemList[i].category, needMstItemList[i].id);

			labelList[i].text = needItemValueList[i].ToString() + "/" + nowItemCityNum.ToString();
			spriteList[i].atlas = MainManager.instance.atlasList.GetItemAtlas(needMstItemList[i]);
			spriteList[i].spriteName = "item_" + needMstItemList[i].id;
		}
	}

	/// <summary>
	/// 料理作成可能か
	/// </summary>
	private int CheckMaterialEnough(int itemId, int volume, List<UISprite> spriteList, List<UILabel> labelList)
	{
		// Returns the seconds needed to produce the missing materials, or -1 without a recipe, and
		// shows an icon only for materials that fall short. The loop follows spriteList, so it
		// must hold no more than the two materials listed.
		Mst_Recipe mstRecipe = SaveData.instance.GetRecipeFromItemId(itemId);
		if(null == mstRecipe) return -1;

		int allCreateTime = 0;

		List<Mst_Item> needMstItemList = new List<Mst_Item>();
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_1));
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_2));

		List<int> needItemValueList = new List<int>();
		needItemValueList.Add(mstRecipe.need_item_num_1  * volume);
		needItemValueList.Add(mstRecipe.need_item_num_2 * volume);

		int notEnoughNum = 0;

		for(int i = 0, max = spriteList.Count; i < max; i++)
		{
			int nowItemCityNum = SaveData.instance.GetItemCityNum((ORMAccessMst.MstItemCategory)needMstItemList[i].category, needMstItemList[i].id);

			int notEnoughMaterialNum = needItemValueList[i] - nowItemCityNum;
			bool isNotEnough = notEnoughMaterialNum > 0;

			spriteList[i].atlas = MainManager.instance.atlasList.GetItemAtlas(needMstItemList[i]);
			spriteList[i].spriteName = "item_" + needMstItemList[i].id;
			spriteList[i].gameObject.SetActive(isNotEnough);
			// The label shows need minus held, which is zero or negative when enough is held; only
			// the icons of short materials are shown.
			labelList[i].text = "x" + notEnoughMaterialNum;

			if(isNotEnough) 
			{
				notEnoughNum++;

				Mst_Building useIntegratedAdvanced = SaveData.instance.GetMstBuilding(1, 2, needMstItemList[i].type);
				// Each missing material adds the production runs needed times the item's time: 5
				// missing with a create_num of 2 and a time of 120 adds 3 × 120 = 360.
				allCreateTime += Mathf.CeilToInt((float)notEnoughMaterialNum / (float)useIntegratedAdvanced.create_num) * needMstItemList[i].time;
			}
		}

		Vector3 tmpV;
		int notEnoughCount = 0;
		// Visible icons are centred: two sit at -50 and 50, one sits at 0.
		for(int i = 0, max = spriteList.Count; i < max; i++)
		{
			if(spriteList[i].gameObject.activeSelf)
			{
				tmpV = spriteList[i].transform.localPosition;
				tmpV.x = -50f * (notEnoughNum - 1) + notEnoughMaterialDistanceX * notEnoughCount;
				spriteList[i].transform.localPosition = tmpV;

				notEnoughCount++;
			}
		}

		return allCreateTime;
	}

	/// <summary>
	/// Returns four differences, each the needed amount minus the held amount, for recipe slots
	/// 1–4. An empty slot stays 0, and a negative value means more is held than needed.
	/// </summary>
	private List<int> GetNotEnoughList(int itemId, int volume)
	{
		Mst_Recipe mstRecipe = SaveData.instance.GetRecipeFromItemId(itemId);
		if(null == mstRecipe) return null;

		List<Mst_Item> needMstItemList = new List<Mst_Item>();
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_1));
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_2));
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_3));
		needMstItemList.Add(SaveData.instance.GetMstItem(mstRecipe.need_item_id_4));

		List<int> needItemValueList = new List<int>();
		needItemValueList.Add(mstRecipe.need_item_num_1  * volume);
		needItemValueList.Add(mstRecipe.need_item_num_2 * volume);
		needItemValueList.Add(mstRecipe.need_item_num_3 * volume);
		needItemValueList.Add(mstRecipe.need_item_num_4 * volume);

		List<int> notEnoughResult = new List<int>();
		notEnoughResult.Add(0);
		notEnoughResult.Add(0);
		notEnoughResult.Add(0);
		notEnoughResult.Add(0);

		for(int i = 0, max = notEnoughResult.Count; i < max; i++)
		{
			if(null == needMstItemList[i]) continue;

			int nowItemCityNum = SaveData.instance.GetItemCityNum((ORMAccessMst.MstItemCategory)needMstItemList[i].category, needMstItemList[i].id);

			notEnoughResult[i] = needItemValueList[i] - nowItemCityNum;
		}

		return notEnoughResult;
	}

	private void CheckCreateVisitor()
	{
		// Only one visitor at a time, and only after the collect count reaches the occurrence
		// number. With an occurrence number of 3, a count of 2 returns here, and a count of 3
		// continues.
		if(0 != SaveData.instance.data.eventVisitorTblId || SaveData.instance.data.eventVisitorOccurrenceNum > SaveData.instance.data.eventVisitorCollectCount) return;

		int possesion = SaveData.instance.GetItemCityNumFromItemId(UseItemId);
		if(possesion >= EventVisitorOccurrencePossesion)
		{
			CreateVisitor(possesion);
		}
	}

	private void CreateVisitor(int possesion)
	{
		// The guard is shared with ClickRespond and OpenRanking; the failure callback clears it so
		// a later call can retry.
		if(isConnect) return;
		isConnect = true;
		new CF.Json.JsonController<EventVisitorJson>(ObveZa.MonoBehaviour.WWW.Json.URL.CreateEventVisitor, SuccessCreateEventVisitor, () => { isConnect = false; }, EventManager.PostDeviceId, Global.deviceId, EventManager.PostPossesion, possesion, EventManager.PostCollectCount, SaveData.instance.data.eventVisitorCollectCount, EventManager.PostAppVer, Global.appVer);
	}

	private void SuccessCreateEventVisitor(EventVisitorJson json)
	{
		isConnect = false;
		// Slot 1 of the response is the status, and any value other than 1 leaves the save
		// unchanged.
		if(json.GetValue(1) != 1)
		{
			return;
		}

		SaveData.instance.data.eventVisitorTblId = json.GetValue(2);
		SaveData.instance.data.eventVisitorNeedNum = json.GetValue(3);
		SaveData.instance.data.eventVisitorPoint = json.GetValue(4);
		SaveData.instance.data.eventVisitorCatId = json.GetValue(5);
		// The visitor waits 600 seconds, shown as 00:10:00 by UpdateVisitor.
		SaveData.instance.data.eventVisitorTimer = 600f;
		SaveData.instance.data.eventVisitorId = json.GetValue(6);

		// The ticker makes two passes and is skipped if one is already running or the top window
		// is open.
		StartTelop(LocalizationCustom.Get("1082", LocalizationCustom.LocalizeType.Normal), 2);
	}

	/// <summary>
	/// Outside the active period, the visitor panels are hidden and the header's no-visitor marker
	/// is shown. While active, the panels follow whether the save holds a visitor id.
	/// </summary>
	private void UpdateVisitor()
	{
		if(false == IsActive)
		{
			if(visitorOnObjects[0].activeSelf)
			{
				for(int i = 0, max = visitorOnObjects.Length; i < max; i++)
				{
					visitorOnObjects[i].SetActive(false);
				}
			}

			if(visitorOffObject.activeSelf)
			{
				visitorOffObject.SetActive(false);
			}

			if(false == headerVisitorOff.activeSelf)
			{
				headerVisitorOff.SetActive(true);
			}
			return;
		}

		bool isActive = (0 != SaveData.instance.data.eventVisitorTblId);

		if(visitorOnObjects[0].activeSelf != isActive)
		{
			for(int i = 0, max = visitorOnObjects.Length; i < max; i++)
			{
				visitorOnObjects[i].SetActive(isActive);
			}
		}

		if(visitorOffObject.activeSelf != (false == isActive))
		{
			visitorOffObject.SetActive(false == isActive);
		}

		if(headerVisitorOff.activeSelf != (false == isActive))
		{
			headerVisitorOff.SetActive(false == isActive);
		}

		if(false == isActive) return;

		CatManager.SetImageNGUI(visitorCatSprite, SaveData.instance.data.eventVisitorCatId);
		// The comment key is built from the event id, the visitor id and the 1-based comment
		// index.
		visitorCommentLabel.text = LocalizationCustom.Get("ec" + mstEvent.id.ToString() + "_" + SaveData.instance.data.eventVisitorId.ToString() + "_" + (visitorCommentIdx + 1).ToString(), LocalizationCustom.LocalizeType.Normal);
		visitorNeedLabel.text = LocalizationCustom.Get("1055", LocalizationCustom.LocalizeType.Normal) + SaveData.instance.data.eventVisitorNeedNum.ToString() + LocalizationCustom.Get("1056", LocalizationCustom.LocalizeType.Normal);
		visitorPointLabel.text = SaveData.instance.data.eventVisitorPoint.ToString();

		TimeSpan ts = TimeSpan.FromSeconds(SaveData.instance.data.eventVisitorTimer);
		// Adding the span to the zero DateTime lets the timer be formatted as a clock; 600 seconds
		// shows as "00:10:00".
		visitorTimeLabel.text = new System.DateTime(0).Add(ts).ToString("HH:mm:ss");
	}

	/// <summary>
	/// The held count is checked locally first, so a short player sees the failure window without a
	/// server call.
	/// </summary>
	public void ClickRespond()
	{
		int possesion = SaveData.instance.GetItemCityNumFromItemId(UseItemId);
		if(SaveData.instance.data.eventVisitorNeedNum > possesion)
		{
			failureWindow.openFlag = true;
			return;
		}
		if(isConnect) return;
		isConnect = true;
		new CF.Json.JsonController<EventVisitorJson>(ObveZa.MonoBehaviour.WWW.Json.URL.FinishEventVisitor, SuccessFinishEventVisitor, () => { isConnect = false; }, EventManager.PostDeviceId, Global.deviceId, EventManager.PostId, SaveData.instance.data.eventVisitorTblId, EventManager.PostAppVer, Global.appVer);
	}

	private void SuccessFinishEventVisitor(EventVisitorJson json)
	{
		isConnect = false;

		if(json.GetValue(1) != 1)
		{
			return;
		}

		// The needed items are removed only after the server confirms.
		SaveData.instance.AddItemCityFromItemId(UseItemId, -SaveData.instance.data.eventVisitorNeedNum, true);

		int possesion = SaveData.instance.GetItemCityNumFromItemId(UseItemId);
		visitorPossesionLabel.text = possesion.ToString();

		// The cat image is set before InitializeEventVisitor clears the saved visitor, which
		// includes the cat id.
		CatManager.SetImageNGUI(successVisitorSprite, SaveData.instance.data.eventVisitorCatId);

		SaveData.instance.InitializeEventVisitor();

		// Slot 4 is shown as the points gained and slot 3 fills the total point labels, without
		// the "pt" suffix used elsewhere.
		getPointLabel.text = json.GetValue(4).ToString() + "pt";
		for(int i = 0, max = topRankPointTexts.Length; i < max; i++)
		{
			topRankPointTexts[i].text = json.GetValue(3).ToString();
		}

		successWindow.openFlag = true;
	}

	/// <summary>
	/// For a recipe-category event item, it scans the Advanced makers whose color matches the
	/// item's type. The first one found with a building item and state09 equal to 0 opens its
	/// recipe window at once. Otherwise the last match decides: without a building item it opens
	/// the maker box, and with one it moves the camera there. With no match, it opens the
	/// decoration shop.
	/// </summary>
	public void ClickJump()
	{
		topWindow.openFlag = false;

		Mst_Item mstItem = SaveData.instance.GetMstItem(UseItemId);
		if(mstItem != null && mstItem.category == (int)ORMAccessMst.MstItemCategory.recipe)
		{
			List<Tbl_User_Item> userItemList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Maker);

			if(null != userItemList && userItemList.Count > 0)
			{
				int jumpCategoryItem = -1;

				for(int i = 0, max = userItemList.Count; i < max; i++)
				{
					Mst_Building mstMakerItem = SaveData.instance.GetMstBuilding(userItemList[i].item_id);

					if(mstMakerItem != null && mstMakerItem.type == (int)BuyDiamondWindow.MakerType.Advanced) 
					{
						if(mstMakerItem.color == mstItem.type) 
						{
							if(false == SaveData.instance.CheckExistBuildingItem(ORMAccess.CategoryType.Maker, mstMakerItem.id, userItemList[i].state03))
							{
								jumpCategoryItem = 0;
							}
							else
							{
								if(0 == userItemList[i].state09)
								{
									CageWindowManager.OpenRecipeWindow(userItemList[i]);
									CageWindowManager.MoveRecipeCamera(userItemList[i].item_id);
									return;
								}
								else
								{
									jumpCategoryItem = userItemList[i].item_id;
								}
							}
						}
					}
				}

				if(jumpCategoryItem == 0)
				{
					CageWindowManager.OpenBoxWindow(BuyDiamondWindow.Category.Maker, 1);
					return;
				}
				else if(jumpCategoryItem > 0)
				{
					CageWindowManager.MoveRecipeCamera(jumpCategoryItem);
					return;
				}
			}
			CageWindowManager.Instance.shopWindow.baseCategory = BuyDiamondWindow.Category.Decoration;
			CageWindowManager.Instance.shopWindow.selectTab = 1;
			CageWindowManager.Instance.OpenShopWindow();
		}
	}

	public void StartTelop(string text, int loop)
	{
		// Dropped while a message is scrolling or the top window is open.
		if(isUseTelop || topWindow.openFlag) return;

		isUseTelop = true;
		telopLoopCount = loop;

		telopLabel.text = text;
		telopLabel.transform.SetLocalPositionX(240f);

		// The callback list is cleared first so only StartFlowTelop runs, by name, once the window
		// has finished opening.
		telopWindow.openFinishMethodList.Clear();
		telopWindow.openFinishMethodList.Add(new CallMethod(gameObject, "StartFlowTelop"));
		telopWindow.openFlag = true;
	}

	private void StartFlowTelop()
	{
		telopCoroutine = StartCoroutine(UpdateTelop());
	}

	/// <summary>
	/// Each pass moves the text from x 240 until its right edge passes -240. A 200-wide label
	/// travels 680 units, which takes about 5.7 seconds at 120 units per second.
	/// </summary>
	IEnumerator UpdateTelop()
	{
		while(telopLoopCount > 0)
		{
			while(telopLabel.transform.localPosition.x > -240f - telopLabel.width)
			{
				telopLabel.transform.AddLocalPositionX(-480f / telopSpeed * Time.deltaTime);
				yield return null;
			}
			
			telopLoopCount--;
			telopLabel.transform.SetLocalPositionX(240f);
			yield return null;
		}
		CloseTelop();
	}

	/// <summary>
	/// Stops scrolling at once; isUseTelop is cleared only by FinishTelop after the close
	/// animation, so no new message can start during it.
	/// </summary>
	public void CloseTelop()
	{
		if(null != telopCoroutine)
		{
			StopCoroutine(telopCoroutine);
			telopCoroutine = null;
		}

		telopWindow.closeFinishMethodList.Clear();
		telopWindow.closeFinishMethodList.Add(new CallMethod(gameObject, "FinishTelop"));
		telopWindow.openFlag = false;
	}

	private void FinishTelop()
	{
		isUseTelop = false;
	}

	public void OpenRanking()
	{
		if(isConnect) return;
		isConnect = true;
		// List value 1 requests the full table, unlike the self-only request in OpenEventTop.
		new CF.Json.JsonController<EventRankJson>(ObveZa.MonoBehaviour.WWW.Json.URL.GetEventRank, SuccessOpenRanking, () => { isConnect = false; }, EventManager.PostDeviceId, Global.deviceId, EventManager.PostEventId, mstEvent.id, EventManager.PostList, 1);
	}

	/// <summary>
	/// Refreshes the player's own rank, then fills pooled rows in the order received, numbering
	/// them from 1.
	/// </summary>
	private void SuccessOpenRanking(EventRankJson json)
	{
		isConnect = false;
		
		SuccessGetMyRank(json);

		EventRankJson.Rank[] rankList = json.rankList;

		rankingIndexBase.gameObject.SetActive(true);

		for(int i = 0, max = rankList.Length; i < max; i++)
		{
			if(rankingIndexList.Count <= i)
			{
				RankingIndex rankingIndex = Instantiate(rankingIndexBase) as RankingIndex;
				rankingIndex.transform.SetParent(rankingIndexBase.transform.parent, false);
				rankingIndexList.Add(rankingIndex);
			}
			rankingIndexList[i].InitializeEvent(rankList[i], i + 1);
			rankingIndexList[i].gameObject.SetActive(true);
		}
		for(int i = rankList.Length, max = rankingIndexList.Count; i < max; i++)
		{
			rankingIndexList[i].gameObject.SetActive(false);
		}

		rankingIndexBase.gameObject.SetActive(false);

		rankingGrid.Reposition();

		rankingWindow.openFlag = true;
	}

	/// <summary>
	/// Event definition from the server. The date strings are parsed on first access and cached.
	/// default(DateTime) marks "not parsed", so a string that fails to parse is tried again on each
	/// access.
	/// </summary>
	public class MstEvent : CF.Json.JsonBase
	{
		public int						id;
		public int						need_ver;
		public List<AssetBundleLoadManager.VersionDto>	versionList;
		public string					start_datetime;
		private	DateTime				startDatetime;
		public string					end_datetime;
		private	DateTime				endDatetime;
		public string					reward_datetime;
		private	DateTime				rewardDatetime;
		public string					receive_datetime;
		private	DateTime				receiveDatetime;
		private DateTime				currentDatetime;

		public DateTime StartDatetime
		{
			get
			{
				if(startDatetime == default(DateTime))
				{
					System.DateTime.TryParse(start_datetime, out startDatetime);
				}
				return startDatetime;
			}
		}
		public DateTime EndDatetime
		{
			get
			{
				if(endDatetime == default(DateTime))
				{
					System.DateTime.TryParse(end_datetime, out endDatetime);
				}
				return endDatetime;
			}
		}
		public DateTime RewardDatetime
		{
			get
			{
				if(rewardDatetime == default(DateTime))
				{
					System.DateTime.TryParse(reward_datetime, out rewardDatetime);
				}
				return rewardDatetime;
			}
		}
		public DateTime ReceiveDatetime
		{
			get
			{
				if(receiveDatetime == default(DateTime))
				{
					System.DateTime.TryParse(receive_datetime, out receiveDatetime);
				}
				return receiveDatetime;
			}
		}
		public DateTime CurrentDatetime
		{
			get
			{
				if(currentDatetime == default(DateTime))
				{
					System.DateTime.TryParse(serverDateTime, out currentDatetime);
				}
				return currentDatetime;
			}
		}
	}

	/// <summary>
	/// Generic integer response addressed by 1-based slots. SetValue pads with zeros, so
	/// SetValue(3, 7) on an empty list gives [0, 0, 7].
	/// </summary>
	public class EventVisitorJson : CF.Json.JsonBase
	{
		public List<int> valueList = new List<int>();

		public void SetValue(int idx, int value)
		{
			while(valueList.Count < idx)
			{
				valueList.Add(0);
			}
			valueList[idx - 1] = value;
		}

		/// <summary>
		/// A missing list or a slot beyond its end reads as 0.
		/// </summary>
		public int GetValue(int idx)
		{
			if(null == valueList) return 0;

			if(valueList.Count < idx)
			{
				return 0;
			}
			return valueList[idx - 1];
		}
	}

	/// <summary>
	/// Rank response: rankList is the displayed table in rank order, and selfRank and selfScore
	/// describe the requesting device, where a non-positive selfRank means no placement.
	/// </summary>
	[Serializable]
	public class EventRankJson : CF.Json.JsonBase
	{
		[Serializable]
		public class Rank
		{
			public int							userId;
			public int							iconId;
			public int							iconSize;
			public int							iconEffect;
			public int							userScore;
			public string						userName;
			public string						countryCode;
			public string						updateDatetime;
		}
		public Rank[]									rankList;
		public int										selfRank;
		public int										selfScore;
		public int										selfScore2;
	}
}
