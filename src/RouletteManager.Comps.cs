using UnityEngine;

public partial class RouletteManager : MonoBehaviour {

	/// <summary>
	/// ウィンドウを開いている時に隠したいオブジェクト
	/// </summary>
	public GameObject activeFalseObject;

	/// <summary>
	/// 黒いの
	/// </summary>
	public GameObject fillterPanelObject;

	/// <summary>
	/// ルーレットボタン
	/// </summary>
	public GameObject rouletteButtonObject;

	/// <summary>
	/// ルーレットボタンのコライダー
	/// </summary>
	[SerializeField]
	private BoxCollider yesButtonCollider = null;

	/// <summary>
	/// ルーレットボタン動画再生時間前に見せるオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject timeObject = null;

	/// <summary>
	/// ルーレットボタン動画再生時間のラベル
	/// </summary>
	[SerializeField]
	private UILabel timeLabel = null;

	/// <summary>
	/// ルーレットボタン動画再生完了押した時に見せるオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject readyObject = null;

	/// <summary>
	/// ルーレットボタン動画再生ボタンのラベル（再生できません、の時は動画再生時間を表示する）
	/// </summary>
	[SerializeField]
	private UILabel timeAndYesLabel = null;

	/// <summary>
	/// ルーレットボタン動画再生時間スキップウィンドウ
	/// </summary>
	[SerializeField]
	private MessageWindow shorterWindow = null;

	/// <summary>
	/// 動画スキップする事のウィンドウ
	/// </summary>
	[SerializeField]
	private MessageWindow confirmWindow = null;

	/// <summary>
	/// ダイヤウィンドウ
	/// </summary>
	[SerializeField]
	private BuyDiamondWindow buyDiamondWindow = null;

	/// <summary>
	/// Used only to add roulette prizes; the count AddItem returns after adding feeds the report in
	/// GetItem.
	/// </summary>
	[SerializeField]
	private BuyDiamondButton buyDiamondButtonDummy = null;

	/// <summary>
	/// ルーレットボタン短縮ボタンオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject shorterButtonObject = null;

	/// <summary>
	/// ルーレットボタン短縮ダイヤの値段ラベル
	/// </summary>
	[SerializeField]
	private UILabel shorterPayNumLabel = null;

	/// <summary>
	/// ルーレットの猫
	/// </summary>
	public CatManager catIconSprite;

	/// <summary>
	/// ルーレットで出てきたアイテムのウィンドウ
	/// </summary>
	public MessageWindow getItemWindow;

	/// <summary>
	/// ルーレットの説明ウィンドウ
	/// </summary>
	public MessageWindow getItemWindowfirst;

	/// <summary>
	/// ルーレットで出てきたアイテムの画像
	/// </summary>
	public UISprite getItemSprite;

	/// <summary>
	/// ルーレットの説明ウィンドウ
	/// </summary>
	public UISprite getItemSpritefirst ;

	/// <summary>
	/// ルーレットで出てきたアイテムに付く場合のラベル
	/// </summary>
	public UILabel getItemNumLabel;

	/// <summary>
	/// ルーレットの説明ウィンドウ
	/// </summary>
	public UILabel getItemNumLabelfirst;

	/// <summary>
	/// 支払ウィンドウの値段
	/// </summary>
	private int payValue;

	/// <summary>
	/// ルーレットをボタンコライダー
	/// </summary>
	public BoxCollider startButtonCollider;

	/// <summary>
	/// ルーレットのふきだし
	/// </summary>
	public GameObject baloon;

	/// <summary>
	/// ルーレットのふきだしのラベル
	/// </summary>
	public UILabel baloonLabel;

	/// <summary>
	/// ルーレットの項目のベース
	/// </summary>
	public RouletteTarget targetBase;

	/// <summary>
	/// ルーレットの矢印
	/// </summary>
	public UISprite finger;

	/// <summary>
	/// ルーレットのテーブルオブジェクト
	/// </summary>
	public GameObject board;

	/// <summary>
	/// 建物など工事中のスプライト
	/// </summary>
	[SerializeField]
	private GameObject buildingObject = null;

	/// <summary>
	/// 降ってくるアニメの時間
	/// </summary>
	private const float FallTime = 2f;

	/// <summary>
	/// 降ってくる時の最初の位置
	/// </summary>
	private const float FallTop = 400f;

	/// <summary>
	/// 降ってくる間隔
	/// </summary>
	private const float FallDelay = 0.1f;

	/// <summary>
	/// 降っている途中のアニメの数
	/// </summary>
	private int fallCount = 0;

	/// <summary>
	/// Static, so one value is shared by every RouletteManager and survives scene loads.
	/// </summary>
	public static string RoulettePrize;

	/// <summary>
	/// 現在指している番号
	/// </summary>
	public int targetNo = 0;

	/// <summary>
	/// 当たりの番号
	/// </summary>
	public int prizeNo = 0;
	
	/// <summary>
	/// どれだけランダムに止まるのか
	/// </summary>
	public float randomPercentage = 0f;
	
	/// <summary>
	/// 何度で止まるか
	/// </summary>
	public float rotPrizeZ = 0f;
	
	/// <summary>
	/// 何度回転してきたか
	/// </summary>
	public float rotTotal = 0f;
	
	/// <summary>
	/// 停止処理を始める所まで行ったか
	/// </summary>
	public bool minusStart = false;
	
	
	/// <summary>
	/// 頭の矢印が何度指しているのか
	/// </summary>
	public float fingerRotZ = 0f;
	
	/// <summary>
	/// 動き始めたのか
	/// </summary>
	public bool RouletteFlag = false;
	
	/// <summary>
	/// ツイートボタン
	/// </summary>
	public NormalTweetButton tweetButton;
	
	/// <summary>
	/// アンドロイドURL
	/// </summary>
	public const string AndroidURL = "http://android-link.example/UK/S/cxasw";
	
	/// <summary>
	/// IOSのURL
	/// </summary>
	public const string iOSURL = "https://ios-link.example/UK/S/krfhs";
	
	/// <summary>
	/// ルーレットを回せる状態か
	/// </summary>
	public bool rouletteOkFlag = false;
	
	/// <summary>
	/// 最初の生成
	/// </summary>
	public bool createFlag = false;
	
	/// <summary>
	/// 位置計算用
	/// </summary>
	private Vector3 pos;
	
	/// <summary>
	/// 角度計算用
	/// </summary>
	private Vector3 rot;

	/// <summary>
	/// ログインウィンドウ
	/// </summary>
	public MessageWindow loginWindow;

}
