/*
 * Runs the collection and costume gacha draws from a table of weighted reward rows. CreateTarget
 * turns the static roulette_list into Category groups for one gacha id. TouchStart then picks a
 * group and a piece inside it by weight, sets up the ball and item visuals, and calls GetItem to
 * grant and report the prize. Update watches the animator and calls FinishGachaAnimation, which
 * either reopens the purchase window or reloads the scene and leaves a static flag for the next
 * instance. Prices, currencies, free draws and tickets are shared through PlayerPrefs-backed
 * statics and SaveData, and LoadCollectionRoulette can replace the table from the server.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using ObveZa.MonoBehaviour.WWW.Json;
using System;
using System.IO;

/// <summary>
/// The current draw lives in categoryList, prizeNo, pieceListNo and gachaId from the tap that
/// starts it until the animation end that closes it.
/// </summary>
public class GachaTest : MonoBehaviour
{
	/* ガチャの次のアニメーション開始(の分母)秒数 */
	const float GachaNextTime = 0.55f;
	/* ガチャアイテム待機秒数(の分母) */
	const float GachaItemTime = 0.3f;

	/* ガチャボールの色名 */
	const string BallSpriteName = "gacha_4";
	/* ガチャボールのスプライト数 */
	const int BallSpriteNum = 3;

	/* ガチャID:コレクション */
	const int GachaIDCollection = 1;
	/* ガチャID:着せ替え */
	const int GachaIDDressUp = 3;

	/* チュートリアル中の着せ替えアイテム上限番号 */
	const int TutorialLimitNo = 10;

	/* 最初にガチャ結果を推移して開く */
	public static bool GachaWindowOpenFlag = false;
	/* 最初にガチャ結果を推移して開く用変数 */
	bool gachaWindowOpenFlag = false;

	/// <summary>
	/// Its layer-0 state is replayed from the start on every draw. Update ends the draw when
	/// normalizedTime reaches 1. The object stays inactive between draws, so that end check does
	/// nothing then.
	/// </summary>
	[SerializeField]
	Animator gachaAnimator; 			// ガチャ演出を再生するAnimator

	/// <summary>
	/// Faded to alpha 0 when a draw starts and again when it ends.
	/// </summary>
	[SerializeField]
	UISprite gachaItemSprite = null; 	// ガチャアイテムの画像

	/// <summary>
	/// Shows "x" and the drawn amount, only for non-costume prizes whose amount is above zero.
	/// </summary>
	[SerializeField]
	UILabel gachaItemNum = null; 		// ガチャアイテムの個数

	/// <summary>
	/// After a draw, collectionItem or dressUpItem is active, chosen by whether the drawn piece is
	/// a costume.
	/// </summary>
	[SerializeField]
	GameObject collectionItem;          // コレクション表示

	[SerializeField]
	UISprite collectionItemSprite;      // コレクションの表示アイテム画像

	[SerializeField]
	GameObject dressUpItem;					// 着せ替え表示

	/// <summary>
	/// Window reopened after each draw. While its openFlag is set, Update reopens it once the free
	/// collection cooldown reaches zero.
	/// </summary>
	[SerializeField]
	MessageWindow messageWindow;		// ガチャ結果表示ウィンドウ

	[SerializeField]
	UILabel collectionLabel;     // ボタン アイテム使用文字

	[SerializeField]
	UILabel dressUpLabel;        // ボタン アイテム使用文字

	/// <summary>
	/// Made active when the drawn item is not yet owned, judged before GetItem grants it.
	/// </summary>
	[SerializeField]
	public GameObject newSprite;       // 入手時に新アイテムかどうか

	/// <summary>
	/// Used only at the end of a costume draw.
	/// </summary>
	[SerializeField]
	CageManager cageManager;

	/// <summary>
	/// Groups built by CreateTarget for the current gachaId, sorted by p_id. TouchStart draws an
	/// index into this list, and Update, GetItem and FinishGachaAnimation read that same entry, so
	/// it must keep the drawn group until the draw has ended.
	/// </summary>
	public List<Category> categoryList = new List<Category>();

	public float randomPercentage;
	/// <summary>
	/// Index of the drawn group in categoryList.
	/// </summary>
	public int prizeNo = 0;
	/// <summary>
	/// Index of the drawn piece inside the parallel lists of categoryList[prizeNo].
	/// </summary>
	public int pieceListNo = 0;

	/// <summary>
	/// Filled by UpdateGachaPrice and hidden by OpenCollectionRouletteWindow for free or ticket
	/// draws.
	/// </summary>
	public UILabel priceLabel;
	public UILabel priceLabelDress;

	public BuyDiamondButton collectionRouletteButton;     // コレクションボタン
	public BuyDiamondButton dressUpButton;                // 着せ替えボタン

	public UILabel coinNum;     // コイン

	/// <summary>
	/// Reparented under dressUpItem by costume draws. While it is active, Update keeps its slots
	/// matching the drawn piece.
	/// </summary>
	public HamsterAnimation hamsterAnimation;

	/// <summary>
	/// Gacha id from the last CreateTarget call. GetItem reports and spends only for ids 1 and 3,
	/// and ball colors count only groups whose r_id equals it.
	/// </summary>
	public int gachaId = 0;
	/// <summary>
	/// Large ball whose sprite follows the drawn piece's rarity.
	/// </summary>
	public UISprite ballSprite;
	/// <summary>
	/// Element i shows a ball of rarity i+1 when that rarity exists among the current groups, and
	/// otherwise a random rarity that does exist.
	/// </summary>
	public List<UISprite> ballSpriteList = new List<UISprite>();

	/// <summary>
	/// One row of the reward table. A piece_id of 0 marks a price row whose weight is the price. A
	/// positive piece_id marks a drawable piece, grouped with rows of the same piece_id. A negative
	/// piece_id marks a row that stands in for group -piece_id when that group ends up empty.
	/// </summary>
	[System.Serializable]
	public class RouletteList
	{
		public int id;
		/// <summary>
		/// CreateTarget reads only rows whose gacca_id equals the requested id.
		/// </summary>
		public int gacca_id;
		public int piece_id;
		/// <summary>
		/// Weight of this piece inside its group. A single -1 leaves the group with a non-positive
		/// total, which GetItem treats as using the group share only.
		/// </summary>
		public int piece_weight;
		public string   name;
		/// <summary>
		/// Group weight, read from a group's first row; on piece_id 0 rows it is the price instead.
		/// </summary>
		public int    weight;
		/// <summary>
		/// Cast to BuyDiamondWindow.Category. Rows with 73 are filtered by collection size, rows
		/// with 75 by costume limits, and rows with 41 by ownership.
		/// </summary>
		public int    e_cat;
		public int    e_id;
		/// <summary>
		/// Amount granted; for costume rows it is the item number inside the slot given by e_id.
		/// </summary>
		public int    e_vol;
		/// <summary>
		/// Ball rarity 1 to 4. Other values are skipped when marking ball colors and fall back to
		/// the default ball sprite.
		/// </summary>
		public int    rare;
		public RouletteList(){}
	}

	/// <summary>
	/// Shape of the server reply, a single gacca_list array of rows, read through jo.GetJson in
	/// LoadCollectionRouletteSuccess.
	/// </summary>
	[System.Serializable]
	public class LoadRouletteList
	{
		public List<RouletteList> gacca_list = new List<RouletteList>();
		public LoadRouletteList() {}
	}

	/// <summary>
	/// One drawable group. p_weight, category, itemId, itemNum, rare and rowId are parallel lists with one
	/// entry per piece. percentage is the group weight taken from its first row.
	/// </summary>
	[System.Serializable]
	public class Category
	{
		/// <summary>
		/// Table id of the group's first row.
		/// </summary>
		public int    id     = 1;
		/// <summary>
		/// Gacha id of the group, compared with gachaId when picking ball colors.
		/// </summary>
		public int r_id   = 1;
		/// <summary>
		/// piece_id shared by the group's rows. Substitute groups store the positive value, so
		/// sorting places them where the missing group would be.
		/// </summary>
		public int p_id   = -1;
		public List<int> p_weight = new List<int>();
		public List<BuyDiamondWindow.Category> category = new List<BuyDiamondWindow.Category>();
		public List<int> itemId = new List<int>();
		public List<int> itemNum= new List<int>();
		public List<int> rare   = new List<int>();
		public List<int> rowId  = new List<int>();
		/// <summary>
		/// Group weight; TouchStart and GetItem truncate it to int before summing.
		/// </summary>
		public float    percentage;
		public Category() { }
	}

	/// <summary>
	/// Built-in reward table, used as is until LoadCollectionRouletteSuccess swaps in a non-empty
	/// server list. It holds rows for gacha ids 1, 2, 3 and 101 to 103, and the whole list is also
	/// handed to WheelGame. A group whose first row has weight 0 is not picked while the running
	/// total is positive, because 0 is never greater than a value drawn from 0 upward.
	/// </summary>
	public static List<RouletteList> roulette_list = new List<RouletteList>()
	{
		new RouletteList(){id=1 , gacca_id=1,weight=300, piece_id=0,piece_weight=-1,name="ガチャ価格",e_cat= 1, e_id=-1, e_vol=-1, rare=-1},
		new RouletteList(){id=2 , gacca_id=1,weight=10  , piece_id=1,piece_weight=30 ,name="コレクション",e_cat=73, e_id= 5,	e_vol= 0, rare= 2},
		new RouletteList(){id=3 , gacca_id=1,weight=10  , piece_id=1,piece_weight=25 ,name="コレクション",e_cat=73, e_id= 6, e_vol= 0, rare= 2},
		new RouletteList(){id=4 , gacca_id=1,weight=10  , piece_id=1,piece_weight=15 ,name="コレクション",e_cat=73, e_id= 7, e_vol= 0, rare= 2},
		new RouletteList(){id=5 , gacca_id=1,weight=10  , piece_id=1,piece_weight=10 ,name="コレクション",e_cat=73, e_id= 8, e_vol= 0, rare= 2},
		new RouletteList(){id=6 , gacca_id=1,weight=0   , piece_id=2,piece_weight=-1 ,name="コイン",e_cat= 1,	e_id=-1, e_vol= 100,rare= 1},
		new RouletteList(){id=7 , gacca_id=1,weight=20  , piece_id=3,piece_weight=15 ,name="コレクション",e_cat=73, e_id=15, e_vol= 0, rare= 2},
		new RouletteList(){id=8 , gacca_id=1,weight=20  , piece_id=3,piece_weight=10 ,name="コレクション",e_cat=73, e_id=16, e_vol= 0, rare= 2},
		new RouletteList(){id=9 , gacca_id=1,weight=20  , piece_id=3,piece_weight=10 ,name="コレクション",e_cat=73, e_id=17, e_vol= 0, rare= 2},
		new RouletteList(){id=10, gacca_id=1,weight=20  , piece_id=3,piece_weight=10 ,name="コレクション",e_cat=73, e_id=18, e_vol= 0, rare= 2},
		new RouletteList(){id=11, gacca_id=1,weight=20  , piece_id=3,piece_weight=35,name="コレクション",e_cat=73, e_id=14, e_vol= 0, rare= 2},
		new RouletteList(){id=12, gacca_id=1,weight=0   , piece_id=4,piece_weight=-1 ,name="コイン",e_cat= 1,	e_id=-1, e_vol= 300,rare= 1},
		new RouletteList(){id=13, gacca_id=1,weight=14  , piece_id=5,piece_weight=20 ,name="コレクション",e_cat=73, e_id= 19, e_vol= 0, rare= 2},
		new RouletteList(){id=14, gacca_id=1,weight=0   , piece_id=6,piece_weight=-1 ,name="ハート",e_cat= 5, e_id=-1, e_vol= 3,  rare= 1},
		new RouletteList(){id=15, gacca_id=1,weight=10  , piece_id=7,piece_weight=20 ,name="コレクション",e_cat=73, e_id= 20, e_vol= 0, rare= 2},
		new RouletteList(){id=16, gacca_id=1,weight=0   , piece_id=8,piece_weight=-1 ,name="チーズ",e_cat=21, e_id=-1, e_vol= 1,  rare= 1},
		new RouletteList(){id=17, gacca_id=1,weight=0   , piece_id=-1,piece_weight=-1 ,name="チーズ",e_cat=21, e_id=-1, e_vol= 1,  rare= 1},
		new RouletteList(){id=18, gacca_id=1,weight=0   , piece_id=-3,piece_weight=-1 ,name="チーズ",e_cat=21, e_id=-1, e_vol= 1,  rare= 1},
		new RouletteList(){id=19, gacca_id=1,weight=0   , piece_id=-5,piece_weight=-1 ,name="チーズ",e_cat=21, e_id=-1, e_vol= 2,  rare= 1},
		new RouletteList(){id=20, gacca_id=1,weight=0   , piece_id=-7,piece_weight=-1 ,name="チーズ",e_cat=21, e_id=-1, e_vol= 2,  rare= 1},
		new RouletteList(){id=21, gacca_id=1,weight=10  , piece_id=1,piece_weight=10 ,name="コレクション",e_cat=73, e_id=21, e_vol= 0, rare= 2},
		new RouletteList(){id=22, gacca_id=1,weight=10  , piece_id=1,piece_weight=10 ,name="コレクション",e_cat=73, e_id=22, e_vol= 0, rare= 2},
		new RouletteList(){id=23, gacca_id=1,weight=20  , piece_id=3,piece_weight=10 ,name="コレクション",e_cat=73, e_id=23, e_vol= 0, rare= 2},
		new RouletteList(){id=24, gacca_id=1,weight=20  , piece_id=3,piece_weight=10 ,name="コレクション",e_cat=73, e_id=24, e_vol= 0, rare= 2},
		new RouletteList(){id=25, gacca_id=1,weight=14  , piece_id=5,piece_weight=20 ,name="コレクション",e_cat=73, e_id=25, e_vol= 0, rare= 2},
		new RouletteList(){id=26, gacca_id=1,weight=14  , piece_id=5,piece_weight=20 ,name="コレクション",e_cat=73, e_id=26, e_vol= 0, rare= 2},
		new RouletteList(){id=27, gacca_id=1,weight=14  , piece_id=5,piece_weight=20 ,name="コレクション",e_cat=73, e_id=27, e_vol= 0, rare= 2},
		new RouletteList(){id=28, gacca_id=1,weight=14  , piece_id=5,piece_weight=20 ,name="コレクション",e_cat=73, e_id=28, e_vol= 0, rare= 2},
		new RouletteList(){id=29, gacca_id=1,weight=10  , piece_id=7,piece_weight=20 ,name="コレクション",e_cat=73, e_id=29, e_vol= 0, rare= 2},
		new RouletteList(){id=30, gacca_id=1,weight=10  , piece_id=7,piece_weight=20 ,name="コレクション",e_cat=73, e_id=30, e_vol= 0, rare= 2},
		new RouletteList(){id=31, gacca_id=1,weight=10  , piece_id=7,piece_weight=20 ,name="コレクション",e_cat=73, e_id=31, e_vol= 0, rare= 2},
		new RouletteList(){id=32, gacca_id=1,weight=10  , piece_id=7,piece_weight=20 ,name="コレクション",e_cat=73, e_id=32, e_vol= 0, rare= 2},
		new RouletteList(){id=33, gacca_id=1,weight=1   , piece_id=9,piece_weight=-1 ,name="ハムスター",e_cat=41, e_id=38, e_vol= 0, rare= 4},
		new RouletteList(){id=34, gacca_id=1,weight=1   , piece_id=-9,piece_weight=-1 ,name="チーズ",e_cat=21, e_id=-1, e_vol= 10, rare= 1},
		new RouletteList(){id=35, gacca_id=1,weight=0   , piece_id=10,piece_weight=-1 ,name="コイン",e_cat=1, e_id=-1, e_vol= 200, rare= 1},
		new RouletteList(){id=36, gacca_id=1,weight=20   , piece_id=11,piece_weight=25 ,name="コレクション",e_cat=73, e_id=1, e_vol= 0, rare= 2},
		new RouletteList(){id=37, gacca_id=1,weight=20   , piece_id=11,piece_weight=25 ,name="コレクション",e_cat=73, e_id=2, e_vol= 0, rare= 2},
		new RouletteList(){id=38, gacca_id=1,weight=20   , piece_id=11,piece_weight=25 ,name="コレクション",e_cat=73, e_id=3, e_vol= 0, rare= 2},
		new RouletteList(){id=39, gacca_id=1,weight=20   , piece_id=11,piece_weight=25 ,name="コレクション",e_cat=73, e_id=4, e_vol= 0, rare= 2},
		new RouletteList(){id=40, gacca_id=1,weight=15   , piece_id=12,piece_weight=30 ,name="コレクション",e_cat=73, e_id=9, e_vol= 0, rare= 2},
		new RouletteList(){id=41, gacca_id=1,weight=15   , piece_id=12,piece_weight=25 ,name="コレクション",e_cat=73, e_id=10, e_vol= 0, rare= 2},
		new RouletteList(){id=42, gacca_id=1,weight=15   , piece_id=12,piece_weight=15 ,name="コレクション",e_cat=73, e_id=11, e_vol= 0, rare= 2},
		new RouletteList(){id=43, gacca_id=1,weight=15   , piece_id=12,piece_weight=10 ,name="コレクション",e_cat=73, e_id=12, e_vol= 0, rare= 2},
		new RouletteList(){id=44, gacca_id=1,weight=15   , piece_id=12,piece_weight=5 ,name="コレクション",e_cat=73, e_id=13, e_vol= 0, rare= 2},

		new RouletteList(){id=45, gacca_id=2,weight=15  , piece_id=0,piece_weight=-1,name="着せ替えガチャ値段",e_cat=21, e_id=-1, e_vol=-1, rare=-1},
		new RouletteList(){id=46, gacca_id=2,weight=10  , piece_id=1,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=1, rare=3},
		new RouletteList(){id=47, gacca_id=2,weight=10  , piece_id=2,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=2, rare=3},
		new RouletteList(){id=48, gacca_id=2,weight=10  , piece_id=3,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=3, rare=3},
		new RouletteList(){id=49, gacca_id=2,weight=10  , piece_id=4,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=4, rare=3},
		new RouletteList(){id=50, gacca_id=2,weight=10  , piece_id=5,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=5, rare=3},
		new RouletteList(){id=51, gacca_id=2,weight=10  , piece_id=6,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=6, rare=3},
		new RouletteList(){id=52, gacca_id=2,weight=10  , piece_id=7,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=7, rare=3},
		new RouletteList(){id=53, gacca_id=2,weight=10  , piece_id=8,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=8, rare=3},
		new RouletteList(){id=54, gacca_id=2,weight=10  , piece_id=9,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=9, rare=3},
		new RouletteList(){id=55, gacca_id=2,weight=10  , piece_id=10,piece_weight=-1,name="頭",e_cat=75, e_id=0,	e_vol=10, rare=3},
		new RouletteList(){id=56, gacca_id=2,weight=10  , piece_id=11,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=1, rare=4},
		new RouletteList(){id=57, gacca_id=2,weight=10  , piece_id=12,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=2, rare=4},
		new RouletteList(){id=58, gacca_id=2,weight=10  , piece_id=13,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=3, rare=4},
		new RouletteList(){id=59, gacca_id=2,weight=10  , piece_id=14,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=4, rare=4},
		new RouletteList(){id=60, gacca_id=2,weight=10  , piece_id=15,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=5, rare=4},
		new RouletteList(){id=61, gacca_id=2,weight=10  , piece_id=16,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=6, rare=4},
		new RouletteList(){id=62, gacca_id=2,weight=10  , piece_id=17,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=7, rare=4},
		new RouletteList(){id=63, gacca_id=2,weight=10  , piece_id=18,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=8, rare=4},
		new RouletteList(){id=64, gacca_id=2,weight=10  , piece_id=19,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=9, rare=4},
		new RouletteList(){id=65, gacca_id=2,weight=10  , piece_id=20,piece_weight=-1,name="服",e_cat=75, e_id=1,	e_vol=10, rare=4},
		new RouletteList(){id=66, gacca_id=2,weight=10  , piece_id=21,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=1, rare=2},
		new RouletteList(){id=67, gacca_id=2,weight=10  , piece_id=22,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=2, rare=2},
		new RouletteList(){id=68, gacca_id=2,weight=10  , piece_id=23,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=3, rare=2},
		new RouletteList(){id=69, gacca_id=2,weight=10  , piece_id=24,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=4, rare=2},
		new RouletteList(){id=70, gacca_id=2,weight=10  , piece_id=25,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=5, rare=2},
		new RouletteList(){id=71, gacca_id=2,weight=10  , piece_id=26,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=6, rare=2},
		new RouletteList(){id=72, gacca_id=2,weight=10  , piece_id=27,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=7, rare=2},
		new RouletteList(){id=73, gacca_id=2,weight=10  , piece_id=28,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=8, rare=2},
		new RouletteList(){id=74, gacca_id=2,weight=10  , piece_id=29,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=9, rare=2},
		new RouletteList(){id=75, gacca_id=2,weight=10  , piece_id=30,piece_weight=-1,name="顔",e_cat=75, e_id=2,	e_vol=10, rare=2},

		new RouletteList(){id=101, gacca_id=101,weight=100  , piece_id=0,piece_weight=0,name="初級Wheel値段",e_cat=1, e_id=0, e_vol=0, rare=0},
		new RouletteList(){id=102, gacca_id=102,weight=300 , piece_id=0,piece_weight=0,name="中級Wheel値段",e_cat=1, e_id=0, e_vol=0, rare=0},
		new RouletteList(){id=103, gacca_id=103,weight=500 , piece_id=0,piece_weight=0,name="上級Wheel値段",e_cat=1, e_id=0, e_vol=0, rare=0},

		new RouletteList(){id=104, gacca_id=101,weight=10  , piece_id=1,piece_weight=-1,name="コイン",e_cat=1, e_id=-1, e_vol=300, rare=-1},
		new RouletteList(){id=105, gacca_id=101,weight=10  , piece_id=1,piece_weight=-1,name="チーズ",e_cat=21, e_id=-1, e_vol=3, rare=-1},
		new RouletteList(){id=106, gacca_id=102,weight=10  , piece_id=1,piece_weight=-1,name="コイン",e_cat=1, e_id=-1, e_vol=500, rare=-1},
		new RouletteList(){id=107, gacca_id=102,weight=10  , piece_id=1,piece_weight=-1,name="チーズ",e_cat=21, e_id=-1, e_vol=4, rare=-1},
		new RouletteList(){id=108, gacca_id=103,weight=10  , piece_id=1,piece_weight=-1,name="コイン",e_cat=1, e_id=-1, e_vol=700, rare=-1},
		new RouletteList(){id=109, gacca_id=103,weight=10  , piece_id=1,piece_weight=-1,name="チーズ",e_cat=21, e_id=-1, e_vol=5, rare=-1},

		new RouletteList(){id=150, gacca_id=101,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=1, rare=-1},
		new RouletteList(){id=151, gacca_id=102,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=2, rare=-1},
		new RouletteList(){id=152, gacca_id=103,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=3, rare=-1},
		new RouletteList(){id=153, gacca_id=101,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=2, rare=-1},
		new RouletteList(){id=154, gacca_id=101,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=3, rare=-1},
		new RouletteList(){id=155, gacca_id=102,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=3, rare=-1},
		new RouletteList(){id=156, gacca_id=102,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=4, rare=-1},
		new RouletteList(){id=157, gacca_id=103,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=4, rare=-1},
		new RouletteList(){id=158, gacca_id=103,weight=10  , piece_id=1,piece_weight=-1,name="ハート",e_cat=5, e_id=-1, e_vol=5, rare=-1},


		//着せ替えガチャ
		new RouletteList(){id=159, gacca_id=3,weight=15  , piece_id=0,piece_weight=-1,name="着せ替えガチャ値段",e_cat=21, e_id=-1, e_vol=-1, rare=-1},
		new RouletteList(){id=160, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=1, rare=3},
		new RouletteList(){id=161, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=2, rare=3},
		new RouletteList(){id=162, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=3, rare=3},
		new RouletteList(){id=163, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=4, rare=3},
		new RouletteList(){id=164, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=5, rare=3},
		new RouletteList(){id=165, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=6, rare=3},
		new RouletteList(){id=166, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=7, rare=3},
		new RouletteList(){id=167, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=8, rare=3},
		new RouletteList(){id=168, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=9, rare=3},
		new RouletteList(){id=169, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=10, rare=3},
		new RouletteList(){id=170, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=11, rare=3},
		new RouletteList(){id=171, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=12, rare=3},
		new RouletteList(){id=172, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=13, rare=3},
		new RouletteList(){id=173, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=14, rare=3},
		new RouletteList(){id=174, gacca_id=3,weight=33  , piece_id=1,piece_weight=1,name="頭",e_cat=75, e_id=0,	e_vol=15, rare=3},
		new RouletteList(){id=175, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=1, rare=4},
		new RouletteList(){id=176, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=2, rare=4},
		new RouletteList(){id=177, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=3, rare=4},
		new RouletteList(){id=178, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=4, rare=4},
		new RouletteList(){id=179, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=5, rare=4},
		new RouletteList(){id=180, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=6, rare=4},
		new RouletteList(){id=181, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=7, rare=4},
		new RouletteList(){id=182, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=8, rare=4},
		new RouletteList(){id=183, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=9, rare=4},
		new RouletteList(){id=184, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=10, rare=4},
		new RouletteList(){id=185, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=11, rare=4},
		new RouletteList(){id=186, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=12, rare=4},
		new RouletteList(){id=187, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=13, rare=4},
		new RouletteList(){id=188, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=14, rare=4},
		new RouletteList(){id=189, gacca_id=3,weight=33  , piece_id=2,piece_weight=1,name="服",e_cat=75, e_id=1,	e_vol=15, rare=4},
		new RouletteList(){id=190, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=1, rare=2},
		new RouletteList(){id=191, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=2, rare=2},
		new RouletteList(){id=192, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=3, rare=2},
		new RouletteList(){id=193, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=4, rare=2},
		new RouletteList(){id=194, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=5, rare=2},
		new RouletteList(){id=195, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=6, rare=2},
		new RouletteList(){id=196, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=7, rare=2},
		new RouletteList(){id=197, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=8, rare=2},
		new RouletteList(){id=198, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=9, rare=2},
		new RouletteList(){id=199, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=10, rare=2},
		new RouletteList(){id=200, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=11, rare=2},
		new RouletteList(){id=201, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=12, rare=2},
		new RouletteList(){id=202, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=13, rare=2},
		new RouletteList(){id=203, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=14, rare=2},
		new RouletteList(){id=204, gacca_id=3,weight=33  , piece_id=3,piece_weight=1,name="顔",e_cat=75, e_id=2,	e_vol=15, rare=2},

		new RouletteList(){id=205, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=33, e_vol= 0, rare= 2},
		new RouletteList(){id=206, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=34, e_vol= 0, rare= 2},
		new RouletteList(){id=207, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=35, e_vol= 0, rare= 2},
		new RouletteList(){id=208, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=36, e_vol= 0, rare= 2},
		new RouletteList(){id=209, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=37, e_vol= 0, rare= 2},
		new RouletteList(){id=210, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=38, e_vol= 0, rare= 2},
		new RouletteList(){id=211, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=39, e_vol= 0, rare= 2},
		new RouletteList(){id=212, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=40, e_vol= 0, rare= 2},
		new RouletteList(){id=213, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=41, e_vol= 0, rare= 2},
		new RouletteList(){id=214, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=42, e_vol= 0, rare= 2},
		new RouletteList(){id=215, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=43, e_vol= 0, rare= 2},
		new RouletteList(){id=216, gacca_id=1,weight=10  , piece_id=13,piece_weight=10 ,name="コレクション",e_cat=73, e_id=44, e_vol= 0, rare= 2},

		new RouletteList(){id=217, gacca_id=3,weight=1  , piece_id=4,piece_weight=-1 ,name="ハムスター",e_cat=41, e_id=50, e_vol= 0, rare= 4},

	};

	//ガチャの値段
	public const int DefaultRoulettePrice = 300;
	/// <summary>
	/// PlayerPrefs key, so the price survives restarts; UpdateGachaPrice overwrites it from the
	/// table.
	/// </summary>
	public const string RoulettePriceKey = "RoulettePriceKey";
	/// <summary>
	/// Collection draw price, 300 until a price row sets it.
	/// </summary>
	public static int RoulettePrice
	{
		get { return PlayerPrefs.GetInt(RoulettePriceKey, GachaTest.DefaultRoulettePrice); }
		set { PlayerPrefs.SetInt(RoulettePriceKey, value); }
	}

	public const string CollectionPayItemKey = "CollectionPayItemKey";
	/// <summary>
	/// Stored inverted: true is saved as 0, and the default stored value 1 reads as false. With
	/// nothing saved, the collection gacha therefore uses the Diamond currency and the DIA sprite;
	/// true selects Coin and the Money sprite.
	/// </summary>
	public static bool CollectionPayItem
	{
		get { return PlayerPrefs.GetInt(CollectionPayItemKey, 1) == 0; }
		set { PlayerPrefs.SetInt(CollectionPayItemKey, (value) ? 0 : 1); }
	}

	//着せ替えの値段
	public const int DefaultDressRoulettePrice = 15;
	public const string DressRoulettePriceKey = "DressRoulettePrice";
	/// <summary>
	/// Costume draw price, 15 until the gacca_id 2 price row sets it.
	/// </summary>
	public static int DressRoulettePrice
	{
		get { return PlayerPrefs.GetInt(DressRoulettePriceKey, GachaTest.DefaultDressRoulettePrice); }
		set { PlayerPrefs.SetInt(DressRoulettePriceKey, value); }
	}

	public const string DressPayItemKey = "DressPayItemKey";
	/// <summary>
	/// Same inverted storage, but here the default 0 reads as true, so with nothing saved the
	/// costume gacha uses Coin.
	/// </summary>
	public static bool DressPayItem
	{
		get { return PlayerPrefs.GetInt(DressPayItemKey, 0) == 0; }
		set { PlayerPrefs.SetInt(DressPayItemKey, (value) ? 0 : 1); }
	}

	void Start()
	{
		// Kept hidden until TouchStart replays it, so FinishGachaAnimation ignores the end check
		// in Update before the first draw.
		gachaAnimator.gameObject.SetActive(false);

		//最初にガチャ結果を推移して開く
		gachaWindowOpenFlag = GachaWindowOpenFlag;
		// Takes the request FinishGachaAnimation left before a scene reload and clears the static
		// at once, so only this new instance opens the window, on its first Update.
		GachaWindowOpenFlag = false;
	}
	public UISprite payItemSprite;
	public UISprite payItemSpriteDress;
	public UISprite gachaFree;
	public UISprite collectionGachaFree;

	public UISprite ticketCollectionSprite;
	public UILabel ticketCollectionNumLabel;
	public UISprite ticketDressSprite;
	public UILabel ticketDressNumLabel;
	public UILabel freeTimeLabel;

	public GameObject collectionFreeNumObject; 
	/// <summary>
	/// Set by OpenCollectionRouletteWindow when a free collection draw is available. GetItem clears
	/// it and restarts the cooldown, and while it is true Update does not reopen the window.
	/// </summary>
	public static bool FreeCollection = false;
	/// <summary>
	/// Set when a collection ticket will pay for the next draw; GetItem spends one ticket and
	/// clears it. It is never true together with FreeCollection, because the ticket flag requires
	/// the free flag to be false.
	/// </summary>
	public static bool TicketUseCollection = false;
	/// <summary>
	/// Costume counterpart of TicketUseCollection, spending dressGachaTicket.
	/// </summary>
	public static bool TicketUseDress = false;

	/// <summary>
	/// Per-frame refresh: labels from SaveData, the free-draw timer, end-of-animation detection,
	/// the costume preview and any pending window open.
	/// </summary>
	void Update()
	{
		if (coinNum != null)
		{
			// Re-read every frame, so coin changes made elsewhere show without extra calls.
			coinNum.text = SaveData.instance.data.coinNum.ToString();
		}

		// The free marker shows only when the cooldown has reached 0 and
		// DiamondShop.CollectionGachaTime is above 0.
		if (collectionFreeNumObject != null)
		{
			//クールタイムが来ている、かつガチャがレベルで解放されている
			collectionFreeNumObject.SetActive(SaveData.instance.data.collectionGachaTimer <= 0.0f && DiamondShop.CollectionGachaTime > 0);
		}

		if(freeTimeLabel != null)
		{
			//クールタイムがあれば時間を表示 かつガチャがレベルで解放されている
			freeTimeLabel.gameObject.SetActive(SaveData.instance.data.collectionGachaTimer > 0.0f && DiamondShop.CollectionGachaTime > 0);
			// Seconds left on the cooldown, split into two-digit hours, minutes and seconds; for
			// example, 3725 gives 01:02:05.
			float time = SaveData.instance.data.collectionGachaTimer;
			freeTimeLabel.text = ((int)(time/60/60) % 60).ToString("00") 
				+ ":" + ((int)(time/60) % 60).ToString("00") 
				+ ":" + ((int)time % 60).ToString("00");

			//ウィンドウが開いていてクールタイムが来ていたら自動で開く
			if(FreeCollection == false && messageWindow != null && messageWindow.openFlag 
				&& SaveData.instance.data.collectionGachaTimer <= 0.0f && DiamondShop.CollectionGachaTime > 0)
			{
				// Reopening sets FreeCollection to true, which stops this branch from firing again
				// on later frames.
				OpenCollectionRouletteWindow();
			}
		}
		
		//アニメーション後の動き
		if( gachaAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
		{
			// True on every frame once normalizedTime reaches 1. FinishGachaAnimation acts only
			// while the animator object is active and then deactivates it, so each draw ends once.
			FinishGachaAnimation();
		}
		
		//回し続ける
		if(hamsterAnimation != null && hamsterAnimation.gameObject.activeInHierarchy)
		{
			// Previews the drawn costume: the slot matching itemId gets itemNum and the other two
			// get 0. For example, itemId 1 with itemNum 7 shows item 7 in slot 1 only. This reads
			// categoryList[prizeNo] every frame while the hamster is active.
			for( DressUp.Type i = 0; (int)i < 3; ++i )
			{
				hamsterAnimation.ChangeDressItemNo(i, ( (int)i == categoryList[prizeNo].itemId[pieceListNo]) ? categoryList[prizeNo].itemNum[pieceListNo] : 0);
			}
		}

		if (gachaWindowOpenFlag)
		{
			// Pending open carried across a scene reload; OpenCollectionRouletteWindow clears the
			// flag, so this runs once.
			OpenCollectionRouletteWindow();
		}

		if(ticketCollectionNumLabel != null)
		{
			// Refreshed every frame, so a ticket spent in GetItem shows at once.
			ticketCollectionNumLabel.text = SaveData.instance.data.collectionGachaTicket.ToString();
		}
		if(ticketDressNumLabel != null)
		{
			ticketDressNumLabel.text = SaveData.instance.data.dressGachaTicket.ToString();
		}

	}
	/**
	 * ガチャ実行後の見た目設定
	 */
	public void CollectionGacha()
	{
		// Both entry points pass the gacha id as text, which TouchStart parses back to an int.
		TouchStart( ((int)GachaIDCollection).ToString() );
	}
	public void DressUpGacha()
	{
		TouchStart( ((int)GachaIDDressUp).ToString() );
	}
	/// <summary>
	/// Runs one draw: rebuild the groups, draw a group and then a piece, set the New marker, color
	/// the balls, grant the item and start the animation. The order matters: everything after the
	/// draw reads prizeNo and pieceListNo, and the New check runs before GetItem grants the item.
	/// </summary>
	void TouchStart( string gachaNo )
	{
		//gacha_numから取得
		CreateTarget(int.Parse(gachaNo));

		// Sum of group weights, each truncated to int.
		int categoryAllPercentage = 0;
		for( int i = 0; i < categoryList.Count; i++ )
		{
			if(categoryList[i] == null){ continue; }
			categoryAllPercentage += (int)categoryList[i].percentage;
		}

		prizeNo = 0;
		// Weighted pick by a shrinking total. Group i wins when its weight beats a random value in
		// [0, remaining); otherwise its weight is removed from the total. With weights 30, 20 and
		// 50, group 0 wins 30 of 100 times, group 1 wins 20/70 of the remaining 70 (that is, 20),
		// and group 2 the rest. If none wins, prizeNo stays 0.
		for (int i = 0; i < categoryList.Count; i++)
		{
			if(categoryList[i] == null){ continue; }
			if (categoryList[i].percentage > UnityEngine.Random.Range( 0, categoryAllPercentage))
			{
				prizeNo = i;
				break;
			}
			categoryAllPercentage -= (int)categoryList[i].percentage;
		}

		int pieceAllWeight = 0;
		// Leaves without granting or animating anything when CreateTarget produced no groups.
		if(categoryList == null || categoryList.Count <= prizeNo)
		{
			return;
		}
		for (int i = 0; i < categoryList[prizeNo].p_weight.Count; i++)
		{
			pieceAllWeight += categoryList[prizeNo].p_weight[i];
		}
		pieceListNo = 0;
		// The same shrinking-total pick over piece weights. A one-piece group always ends at index
		// 0, including one whose only weight is -1.
		for (int i = 0; i < categoryList[prizeNo].p_weight.Count; i++)
		{
			if (categoryList[prizeNo].p_weight[i] > UnityEngine.Random.Range(0, pieceAllWeight))
			{
				pieceListNo = i;
				break;
			}
			pieceAllWeight -= categoryList[prizeNo].p_weight[i];
		}

		//最初に「New」かどうかをみる
		if(SaveData.instance != null && SaveData.instance.data != null && newSprite != null)
		{
			if(categoryList[prizeNo].category[pieceListNo] == BuyDiamondWindow.Category.Collection)
			{
				//もっている数が0ならNew
				if(SaveData.instance.collectionNumList != null 
					&& SaveData.instance.collectionNumList.Count > (categoryList[prizeNo].itemId[pieceListNo] - 1)
					&& (categoryList[prizeNo].itemId[pieceListNo] - 1) >= 0)
				{
					// collectionNumList is indexed by item id minus 1, so item 5 reads index 4. A
					// count of 0 or less means not yet owned; ids outside the list hide the
					// marker.
					bool isNew = SaveData.instance.collectionNumList[categoryList[prizeNo].itemId[pieceListNo] - 1] <= 0;
					newSprite.SetActive(isNew);
				}
				else
				{
					newSprite.SetActive(false);
				}
			}
			else if(categoryList[prizeNo].category[pieceListNo] == BuyDiamondWindow.Category.DressUpGacha)
			{
				//もっていみ数が0ならNew
				int num = SaveData.instance.GetDress((DressUp.Type)categoryList[prizeNo].itemId[pieceListNo],
				                             categoryList[prizeNo].itemNum[pieceListNo]);
				// GetDress gives the owned count for that slot and item number; only zero counts
				// as New.
				bool isNew = Math.Abs(num) <= 0;
				newSprite.SetActive(isNew);
			}
			else
			{
				newSprite.SetActive(false);
			}
		}

		//ボールの色フラグ 順番
		List<bool> ballColor = new List<bool>();
		// One flag per rarity 1 to 4, stored at index rarity-1.
		for(int i = 0; i < 4; i++)
		{
			ballColor.Add(false);
		}


		// Marks which rarities occur in any piece of the current gacha. Values below 1 or above 4,
		// such as -1, are skipped.
		for (int i = 0; i < categoryList.Count; i++)
		{
			if(categoryList[i] == null){ continue; }
			if(this.gachaId != categoryList[i].r_id) { continue; }
			// 色をみる
			for(int j = 0; j < categoryList[i].rare.Count; j++ )
			{
				if(categoryList[i].rare[j] <= 0 || categoryList[i].rare[j] > ballColor.Count) continue;

				ballColor[categoryList[i].rare[j]-1] = true;
			}
		}
		// Rarities present, in ascending order; flags for 2 and 4 give [2, 4].
		List<int> ballNoList = new List<int>();
		for(int i = 0; i < ballColor.Count; i++)
		{
			if(ballColor[i] == true)
			{
				ballNoList.Add(i+1);
			}
		}
		
		// Decorative balls: a slot whose rarity exists keeps its own color, and the others copy a
		// random present rarity. Slots past index 3 always take a random present rarity.
		for(int i = 0; i < ballSpriteList.Count; i++)
		{
			if(ballSpriteList[i] == null){ continue; }
			//出る色は自分の色、それ以外は出る色からランダムにする
			if(ballColor.Count > i)
			{
				if(ballColor[i] == true)
				{
					ballSpriteList[i].spriteName = SetBallSprite(i+1);
				}
				else
				{
					ballSpriteList[i].spriteName = SetBallSprite(ballNoList[UnityEngine.Random.Range(0,ballNoList.Count)]);
				}
			}
			else
			{
				ballSpriteList[i].spriteName = SetBallSprite(ballNoList[UnityEngine.Random.Range(0,ballNoList.Count)]);
			}
			
			
		}

		// The prize is granted and reported here, before the animation starts.
		this.GetItem();

		//アイテムの画像を非表示する
		if(gachaItemSprite != null)
		{
			gachaItemSprite.alpha = 0;
		}

		// For a costume prize the hamster is reparented under dressUpItem with unit scale and zero
		// local position, so it sits in that frame; Update then dresses it.
		if(categoryList[prizeNo].category[pieceListNo] == BuyDiamondWindow.Category.DressUpGacha)
		{
			hamsterAnimation.transform.parent = dressUpItem.transform;
			hamsterAnimation.transform.localScale = Vector3.one;
			hamsterAnimation.transform.localPosition = Vector3.zero;
			dressUpItem.SetActive(true);
			collectionItem.SetActive(false);
			hamsterAnimation.gameObject.SetActive(true);
			hamsterAnimation.ChangeMotion(CatManager.MotionType.None);
		}
		else
		{
			dressUpItem.SetActive(false);
			collectionItem.SetActive(true);
		}

		if(ballSprite != null)
		{
			// The large ball shows the drawn piece's rarity through SetBallSprite.
			ballSprite.spriteName = SetBallSprite(categoryList[prizeNo].rare[pieceListNo]);
		}

		if(collectionItemSprite)
		{
			BuyDiamondWindow.SetSpriteName(collectionItemSprite, categoryList[prizeNo].category[pieceListNo], categoryList[prizeNo].itemId[pieceListNo], false);
		}

		if(gachaItemNum)
		{
			gachaItemNum.text = "x" + categoryList[prizeNo].itemNum[pieceListNo];
			// For costumes itemNum is an item number rather than a count, so the amount label
			// stays hidden.
			gachaItemNum.gameObject.SetActive((categoryList[prizeNo].itemNum[pieceListNo] > 0 && !(categoryList[prizeNo].category[pieceListNo] == BuyDiamondWindow.Category.DressUpGacha)));
		}

		if(gachaAnimator)
		{
			gachaAnimator.gameObject.SetActive(true);
			// Replays the current layer-0 state from normalized time 0, so each draw restarts the
			// animation and Update's end check waits for this replay to reach 1.
			AnimatorStateInfo fooAnimatorStateInfo = gachaAnimator.GetCurrentAnimatorStateInfo(0);
			gachaAnimator.Play(fooAnimatorStateInfo.fullPathHash, 0, 0.0f);
		}

		SoundManager.PlaySE("Gacha");


	}
	/// <summary>
	/// Maps rarity to a ball sprite name; rarity 1 and any unlisted value share BallSpriteName.
	/// </summary>
	string SetBallSprite( int rare )
	{
		switch(rare)
		{
			case 1: return GachaTest.BallSpriteName;
			case 2: return "gacha_4_3";
			case 3: return "gacha_4_2";
			case 4: return "gacha_4_1";
			default: return GachaTest.BallSpriteName;
		}
	}
	/**
	 * ガチャのルーレット情報を取得する。
	 */
	public static void LoadCollectionRoulette()
	{
		// The request carries the device id as a name followed by its value.
		List<string> list = new List<string>();
		list.Add("device_id");
		list.Add(Global.deviceId);
		// Cleared before the request; WheelGame receives the table on both success and failure.
		WheelGame.PriceFlag = false;
		JsonOperation jo = JsonManager.Create(URL.LoadGaccaList, LoadCollectionRouletteSuccess, LoadCollectionRouletteFailure, null,list.ToArray());
		jo.Start();
	}

	static void LoadCollectionRouletteSuccess(JsonOperation jo) {
		LoadRouletteList getRouletteList = jo.GetJson<LoadRouletteList>();
		// A missing reply or list is handled like a failed request, keeping the current table.
		if(getRouletteList == null || getRouletteList.gacca_list == null) {
			LoadCollectionRouletteFailure(jo);
			return;
		}
		// A non-empty list replaces the whole table; an empty list leaves both the table and
		// WheelGame untouched.
		if (getRouletteList != null && getRouletteList.gacca_list.Count > 0) {
			if(roulette_list != null || roulette_list.Count > 0)
			{
				roulette_list.Clear();
			}
			// Rebinds the static to the server list, which later CreateTarget and UpdateGachaPrice
			// calls read.
			roulette_list = getRouletteList.gacca_list;

			WheelGame.LoadGameInformarionPrizeAndPrize(roulette_list);
		}
	}
	
	static void LoadCollectionRouletteFailure(JsonOperation jo) {
		// Passes on whatever table is loaded: the built-in one, unless an earlier load replaced
		// it.
		WheelGame.LoadGameInformarionPrizeAndPrize(roulette_list);
	}
	

	/// <summary>
	/// Recomputes prices and free and ticket state for both buttons, then opens the window.
	/// Clearing both open flags first keeps Update from calling this again on every frame.
	/// </summary>
	void OpenCollectionRouletteWindow()
	{
		GachaWindowOpenFlag = false;
		gachaWindowOpenFlag = false;

		// Runs first so the itemPrice values written below use the latest table prices.
		UpdateGachaPrice();

		int itemNo = (int)BuyDiamondButton.ItemType.CollectionGacha;
		if(BuyDiamondButton.itemList[itemNo] != null && payItemSprite != null)
		{
			// A draw is free only after the cooldown has elapsed and when the cooldown length is
			// positive. A ticket counts only when the draw is not free, so a free draw never
			// spends a ticket.
			bool freeFlag = (SaveData.instance.data.collectionGachaTimer <= 0.0f && DiamondShop.CollectionGachaTime > 0);
			bool ticketFlag = (freeFlag == false && SaveData.instance.data.collectionGachaTicket > 0);

			FreeCollection = freeFlag;
			TicketUseCollection = ticketFlag;

			if(freeFlag || ticketFlag)
			{
				// A free or ticket draw is priced at 0, and the currency still follows
				// CollectionPayItem.
				BuyDiamondButton.itemList[itemNo].itemPrice = 0;
				BuyDiamondButton.itemList[itemNo].currency = CollectionPayItem ? BuyDiamondButton.CurrencyType.Coin : BuyDiamondButton.CurrencyType.Diamond;
			}
			else
			{
				BuyDiamondButton.itemList[itemNo].itemPrice = GachaTest.RoulettePrice;
				BuyDiamondButton.itemList[itemNo].currency = CollectionPayItem ? BuyDiamondButton.CurrencyType.Coin : BuyDiamondButton.CurrencyType.Diamond;
			}

			// Button visuals: a free draw shows the free badge and currency icon, a ticket draw
			// shows only the ticket icon, and a paid draw shows the price label and currency icon.
			if(collectionGachaFree != null)
			{
				collectionGachaFree.gameObject.SetActive(freeFlag && !ticketFlag);
			}
			if(priceLabel != null)
			{
				priceLabel.gameObject.SetActive(!freeFlag && !ticketFlag);
			}

			if (collectionLabel != null)
			{
				collectionLabel.text = BuyDiamondButton.GetDescriptionText(BuyDiamondButton.ItemType.CollectionGacha);
			}

			if(payItemSprite != null)
			{
				payItemSprite.gameObject.SetActive(!ticketFlag);
			}
			if(ticketCollectionSprite != null)
			{
				ticketCollectionSprite.gameObject.SetActive(!freeFlag && ticketFlag);
			}

			// Currency icon: the Money sprite when CollectionPayItem is true, and the DIA sprite
			// otherwise.
			payItemSprite.spriteName = BuyDiamondWindow.SetSpriteName( payItemSprite ,
			                                                          (CollectionPayItem ? BuyDiamondWindow.Category.Money : BuyDiamondWindow.Category.DIA),
			                                                          -1, false );
		}

		itemNo = (int)BuyDiamondButton.ItemType.DressUpGacha;
		if(BuyDiamondButton.itemList[itemNo] != null && payItemSpriteDress != null)
		{
			// The costume gacha has a single free draw, tracked by gachaFree == 0 rather than by a
			// timer; GetItem sets it to 1 once used.
			bool freeFlag = (SaveData.instance.data.gachaFree == 0);
			bool ticketFlag = (freeFlag == false && SaveData.instance.data.dressGachaTicket > 0);

			// There is no static free flag for costumes; GetItem reads gachaFree directly.
			TicketUseDress = ticketFlag;

			if(freeFlag || ticketFlag)
			{
				BuyDiamondButton.itemList[itemNo].itemPrice = 0;
				BuyDiamondButton.itemList[itemNo].currency = DressPayItem ? BuyDiamondButton.CurrencyType.Coin : BuyDiamondButton.CurrencyType.Diamond;
			}
			else
			{
				BuyDiamondButton.itemList[itemNo].itemPrice = GachaTest.DressRoulettePrice;
				BuyDiamondButton.itemList[itemNo].currency = DressPayItem ? BuyDiamondButton.CurrencyType.Coin : BuyDiamondButton.CurrencyType.Diamond;
			}

			// Same badge, label and icon rules as the collection button.
			if(gachaFree != null)
			{
				gachaFree.gameObject.SetActive(freeFlag && !ticketFlag);
			}
			if(priceLabelDress != null)
			{
				priceLabelDress.gameObject.SetActive(!freeFlag && !ticketFlag);
			}

			if (dressUpLabel != null)
			{
				dressUpLabel.text = BuyDiamondButton.GetDescriptionText(BuyDiamondButton.ItemType.DressUpGacha);
			}

			if(payItemSpriteDress != null)
			{
				payItemSpriteDress.gameObject.SetActive(!ticketFlag);
			}
			if(ticketDressSprite != null)
			{
				ticketDressSprite.gameObject.SetActive(!freeFlag && ticketFlag);
			}

			payItemSpriteDress.spriteName = BuyDiamondWindow.SetSpriteName( payItemSpriteDress ,
			                                                          (DressPayItem ? BuyDiamondWindow.Category.Money : BuyDiamondWindow.Category.DIA),
			                                                          -1, false );
		}

		messageWindow.Open();
	}

	/// <summary>
	/// Copies the price rows (piece_id 0) into the persisted prices: weight becomes the price, and
	/// e_cat 21 sets the pay-item flag. Only gacca_id 1 and 2 rows are read, and when several rows
	/// match, the last one wins. The built-in table gives 300 with the flag false for collection
	/// and 15 with the flag true for costumes.
	/// </summary>
	void UpdateGachaPrice()
	{
		for( int i = 0; i < roulette_list.Count; ++i )
		{
			if(roulette_list[i] == null){ continue; }
			if( roulette_list[i].piece_id == 0 )
			{
				if(roulette_list[i].gacca_id == 1)
				{
					GachaTest.RoulettePrice = roulette_list[i].weight;
					GachaTest.CollectionPayItem = (roulette_list[i].e_cat == 21 ? true : false);
				}
				else if(roulette_list[i].gacca_id == 2)
				{
					GachaTest.DressRoulettePrice = roulette_list[i].weight;
					GachaTest.DressPayItem = (roulette_list[i].e_cat == 21 ? true : false);
				}
			}
		}

		// The label shows "x" and the price, for example "x300".
		if(priceLabel)
		{
			priceLabel.text = "x" + GachaTest.RoulettePrice.ToString();
		}

		if(priceLabelDress)
		{
			priceLabelDress.text = "x" + GachaTest.DressRoulettePrice.ToString();
		}
	}

	/// <summary>
	/// 当たったアイテムを付与し、結果を送信する
	/// </summary>
	void GetItem()
	{
		// Grants the drawn piece through BuyDiamondWindow; the returned getNum is reported with
		// the draw.
		int getNum = BuyDiamondWindow.GetItem(categoryList[prizeNo].category[pieceListNo], categoryList[prizeNo].itemId[pieceListNo], categoryList[prizeNo].itemNum[pieceListNo], 0, false);

		//当選確率(千分率)を求める
		float allPercentage = 0.0f;
		// Per-mille chance of this exact piece: group share times piece share times 1000. Group
		// weight 10 of 200 with piece weight 30 of 100 gives 10/200 × 0.3 × 1000 = 15. When the
		// piece weights sum to 0 or less, as for a one-piece group with weight -1, only the group
		// share counts; for example, 1 of 200 gives 5.
		for (int i = 0; i < categoryList.Count; i++)
		{
			allPercentage += (int)categoryList[i].percentage;
		}
		float pieceAllWeight = 0.0f;
		for (int i = 0; i < categoryList[prizeNo].p_weight.Count; i++)
		{
			pieceAllWeight += categoryList[prizeNo].p_weight[i];
		}
		float rate = 0.0f;
		if (pieceAllWeight <= 0.0f)
		{
			rate = categoryList[prizeNo].percentage / allPercentage * 1000.0f;
		}
		else
		{
			rate = categoryList[prizeNo].percentage / allPercentage * (categoryList[prizeNo].p_weight[pieceListNo] / pieceAllWeight) * 1000.0f;
		}

		// Collection draws report code 5 and costume draws code 6. Each report carries currency
		// code 1 for Coin and 21 otherwise, the truncated rate, and the price set when the window
		// opened. Other gacha ids grant but report and spend nothing.
		if (gachaId == GachaIDCollection)
		{
			int itemNo = (int)BuyDiamondButton.ItemType.CollectionGacha;
			// The reported row id is the id of the table row the drawn piece came from.
			BuyDiamondWindow.SendUserItemsData((int)categoryList[prizeNo].category[pieceListNo], 5,
			                                   categoryList[prizeNo].itemId[pieceListNo], categoryList[prizeNo].itemNum[pieceListNo], getNum,
			                                   (BuyDiamondButton.itemList[itemNo].currency == BuyDiamondButton.CurrencyType.Coin ? 1 : 21),
			                                   categoryList[prizeNo].rowId[pieceListNo], (int)rate, BuyDiamondButton.itemList[itemNo].itemPrice);

			// At most one of these two branches runs, since the window sets the ticket flag only
			// when the draw is not free. Each change is saved at once.
			if (TicketUseCollection)
			{
				TicketUseCollection = false;
				SaveData.instance.data.collectionGachaTicket--;
				SaveData.instance.Save();
			}
			if (FreeCollection)
			{
				FreeCollection = false;
				// Restarts the cooldown at the full DiamondShop.CollectionGachaTime.
				SaveData.instance.data.collectionGachaTimer = DiamondShop.CollectionGachaTime;
				SaveData.instance.Save();
			}
		}
		else if (gachaId == GachaIDDressUp)
		{
			int itemNo = (int)BuyDiamondButton.ItemType.DressUpGacha;
			BuyDiamondWindow.SendUserItemsData((int)categoryList[prizeNo].category[pieceListNo], 6,
			                                   categoryList[prizeNo].itemId[pieceListNo], categoryList[prizeNo].itemNum[pieceListNo], getNum,
			                                   (BuyDiamondButton.itemList[itemNo].currency == BuyDiamondButton.CurrencyType.Coin ? 1 : 21),
			                                   categoryList[prizeNo].rowId[pieceListNo], (int)rate, BuyDiamondButton.itemList[itemNo].itemPrice);

			// Spends one costume ticket when the window chose ticket payment, and saves.
			if (TicketUseDress)
			{
				TicketUseDress = false;
				SaveData.instance.data.dressGachaTicket--;
				SaveData.instance.Save();
			}
			// The free costume draw is used: the next ones cost DressRoulettePrice.
			if (SaveData.instance.data.gachaFree == 0)
			{
				SaveData.instance.data.gachaFree = 1;
				SaveData.instance.Save();
			}
		}
	}

	/// <summary>
	/// Rebuilds categoryList for one gacha id in two passes over roulette_list, then sorts it by
	/// p_id. The first pass skips price and substitute rows, drops rows the player cannot receive,
	/// and merges rows with the same piece_id into one group. The second pass adds a substitute row
	/// only when its group was not built. With an empty table the previous groups are kept, though
	/// gachaId still changes.
	/// </summary>
	public void CreateTarget( int rouletteNum )
	{
		this.gachaId = rouletteNum;
		if (roulette_list != null && roulette_list.Count > 0)
		{
			categoryList.Clear();
			Category cat = null;
			int catNo = -1;
			// Collection rows are filtered by size only when save data and its collection list
			// exist.
			bool collectFlag = (SaveData.instance != null && SaveData.instance.collectionNumList != null);
			for (int i = 0; i < roulette_list.Count; ++i)
			{
				if(roulette_list[i] == null){ continue; }

				//ガチャIDが違う場合
				if(rouletteNum != roulette_list[i].gacca_id){ continue; }
				
				//ピースidが0はガチャ価格
				if(roulette_list[i].piece_id == 0) { continue; }

				if(roulette_list[i].piece_id < 0){ continue; }

				//コレクションの数が足りない場合は除外する
				if(collectFlag && roulette_list[i].e_cat == 73 
				   && SaveData.instance.collectionNumList.Count < roulette_list[i].e_id) 
				{
					// A collection item is dropped while its id exceeds the collection list size;
					// a list of 32 entries drops e_id 33 to 44.
					continue;
				}

				//着せ替えの頭のレベルに足りない場合
				if(roulette_list[i].e_cat == 75 && SaveData.instance != null && SaveData.instance.data != null)
				{
					//チュートリアル中は上限番号を超えるものを除外する
					if(CageManager.DressUpTutorialFlag > 0 && roulette_list[i].e_vol > TutorialLimitNo)
					{
						// During the costume tutorial, item numbers above TutorialLimitNo (10) are
						// dropped, so e_vol 11 to 15 never appear.
						continue;
					}
					if(roulette_list[i].e_id >= 3)
					{
						// Only slots 0 to 2 are kept, so the next check indexes TypeItemMax with
						// those values alone.
						continue;
					}
					if(roulette_list[i].e_id < 3 && roulette_list[i].e_vol > DressUp.TypeItemMax[roulette_list[i].e_id])
					{
						// Item numbers beyond the slot's current maximum in DressUp.TypeItemMax
						// are dropped.
						continue;
					}
				}

				// Hamster rows are dropped in the costume tutorial and when the player already has
				// a cat with the same item_id. The substitute row can then fill the empty group:
				// in the built-in table, row 34 (piece_id -9) replaces group 9.
				if(roulette_list[i].e_cat == 41){
					//チュートリアル中の着せ替えガチャではハムスターを除外する
					if(CageManager.DressUpTutorialFlag > 0 && gachaId == GachaIDDressUp){ continue; }
					//ハムスターを取る場合、取得済みならはずれに
					bool haveFlag = false;
					for(int j = 0; j < SaveData.instance.tbl_user_catList.Count; j++){
						if(SaveData.instance.tbl_user_catList[j] == null) continue;
						if(SaveData.instance.tbl_user_catList[j].item_id == roulette_list[i].e_id){
							haveFlag = true; break;
						}
					}
					if(haveFlag){ continue; }
				}
				//ピースIDがなければ新規
				cat = new Category();
				catNo = -1;
				// Linear search for a group with the same piece_id; rows are appended in table
				// order, so pieceListNo follows that order.
				for (int j = 0; j < categoryList.Count; ++j)
				{
					if(categoryList[j] == null){ continue; }
					if(roulette_list[i].piece_id == categoryList[j].p_id)
					{
						catNo = j;
						break;
					}
				}
				if(catNo == -1)
				{
					// A new group takes its id, gacha id and weight from its first row; weights on
					// later rows of the same group are not read.
					cat.id = roulette_list[i].id;
					cat.r_id = roulette_list[i].gacca_id;
					cat.p_id = roulette_list[i].piece_id;
					cat.rowId.Add(roulette_list[i].id);
					cat.p_weight.Add(roulette_list[i].piece_weight);
					cat.category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
					cat.itemId.Add(roulette_list[i].e_id);
					cat.itemNum.Add(roulette_list[i].e_vol);
					cat.percentage = roulette_list[i].weight;
					cat.rare.Add (roulette_list[i].rare);
					categoryList.Add(cat);
				}
				else
				{
					// These six lists must stay the same length, because one index, pieceListNo,
					// reads all of them.
					categoryList[catNo].p_weight.Add(roulette_list[i].piece_weight);
					categoryList[catNo].category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
					categoryList[catNo].itemId.Add(roulette_list[i].e_id);
					categoryList[catNo].itemNum.Add(roulette_list[i].e_vol);
					categoryList[catNo].rare.Add( roulette_list[i].rare );
					categoryList[catNo].rowId.Add(roulette_list[i].id);
				}
			}
		}
		//割合が最初のルーレットとは違い、「忘れ物」
		for (int i = 0; i < roulette_list.Count; ++i)
		{
			if(roulette_list[i] == null){ continue; }
			if(rouletteNum != roulette_list[i].gacca_id) continue;
			// Substitute rows: piece_id -k fills in for group k. The check below sees every group
			// built so far, including substitutes added earlier in this loop, so several rows with
			// the same negative id add only the first one in table order.
			if(roulette_list[i].piece_id < 0)
			{
				//同じものを既に登録してたら何もしない(配列にアイテムがあったら違う)
				bool existFlag = false;
				for (int j = 0; j < categoryList.Count; ++j)
				{
					if(categoryList[j] == null){ continue; }
					if((categoryList[j].p_id * -1) == roulette_list[i].piece_id)
					{
						existFlag = true;
						break;
					}
				}

				if(existFlag == false)
				{
					Category cat = new Category();
					cat.id = roulette_list[i].id;
					cat.r_id = roulette_list[i].gacca_id;
					// Stored as a positive value so the sort places it where group k would have
					// been.
					cat.p_id = roulette_list[i].piece_id * -1;
					cat.rowId.Add(roulette_list[i].id);
					cat.p_weight.Add(roulette_list[i].piece_weight);
					cat.category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
					cat.itemId.Add(roulette_list[i].e_id);
					cat.itemNum.Add(roulette_list[i].e_vol);
					cat.percentage = roulette_list[i].weight;
					cat.rare.Add (roulette_list[i].rare);
					categoryList.Add(cat);
				}
			}		
		}

		// Orders groups by ascending p_id, which fixes the order TouchStart walks them in.
		categoryList.Sort( (cat1, cat2) => cat1.p_id - cat2.p_id);

	}

	/// <summary>
	/// 画面を押したらガチャ演出を飛ばす
	/// </summary>
	void TouchSkipObject()
	{
		// Ignores taps before any draw has produced groups.
		if(categoryList == null || categoryList.Count <= prizeNo)
		{
			return;
		}
		if( gachaAnimator != null && gachaAnimator.gameObject.activeSelf )
		{
			// Taps before GachaNextTime (0.55) of the animation are ignored, so the opening part
			// always plays.
			if(gachaAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < GachaTest.GachaNextTime)
			{
				return;
			}
			
			FinishGachaAnimation();
		}
		
		
	}

	/// <summary>
	/// Deactivating the animator first makes later calls from Update and from taps return early
	/// until the next TouchStart, so each draw is finished once.
	/// </summary>
	private void FinishGachaAnimation()
	{
		if (gachaAnimator != null && gachaAnimator.gameObject.activeSelf)
		{
			gachaAnimator.gameObject.SetActive(false);


			//31〜69のカテゴリはシーンを読み直してからウィンドウを開く
			bool esaWindow = ((int)categoryList[prizeNo].category[pieceListNo] >= 31 
			                  && (int)categoryList[prizeNo].category[pieceListNo] <= 69);

			// For categories 31 to 69 the scene is reloaded, and the static flag asks the next
			// instance's Start and Update to open the window; every other prize reopens the window
			// in place.
			if(esaWindow)
			{
				SceneManager2.instance.Load (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
				GachaWindowOpenFlag = true;
				
			}
			else
			{
				OpenCollectionRouletteWindow();
			}



			//アニメーションの後、ダイアアニメーションは非アクティブにする
			if(gachaItemSprite != null)
			{
				gachaItemSprite.alpha = 0;
			}

			if(gachaId == GachaIDDressUp)
			{
				// After a costume draw, cageManager.SetDressFinger is called with 2.
				cageManager.SetDressFinger(2);
			}
		}
	}

	void TouchCage()
	{
		// Loads the scene named "Cage".
		SceneManager2.instance.Load("Cage");
	}
}
