/*
 * Runs the daily login bonus. On start, if the tutorial value is 30, it either asks the server for
 * the bonus flags or, for the cat variant, goes straight to the success handler with no data. When
 * bonus_flg is 1 it resets daily counters, raises the login-day totals, grants and shows either
 * the coin/diamond grid reward or the seven-day beginner reward, and grants every event reward.
 * Update fades the logo in; when the fade ends, the message window and particles appear. Closing
 * then steps through one event window per FinishClose call before CloseAll opens the news.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class LoginBonus : MonoBehaviour {

	/// <summary>
	/// Set when a normal login bonus is granted. A later cat-variant instance reads it to decide
	/// whether to show its own panel, then clears it.
	/// </summary>
	public static bool isBonus = false;
	/// <summary>
	/// Number of days in the beginner series, which matches the entry count of BeginnerLoginList.
	/// </summary>
	private const int BeginnerMaxLogin = 7;
	/// <summary>
	/// One beginner-day reward. id is the 1-based day matched against the saved beginner counter.
	/// </summary>
	private class RewardLogin {
		public int id;
		public BuyDiamondWindow.Category rewardType;
		public int rewardId;
		public int volume;

		public RewardLogin(int id, BuyDiamondWindow.Category rewardType, int rewardId, int volume) {
			this.id = id;
			this.rewardType = rewardType;
			this.rewardId = rewardId;
			this.volume = volume;
		}
	}
	/// <summary>
	/// Indexed by position in InitBeginnerLoginBonus, so element i must have id i+1 and line up
	/// with beginnerLoginBonusBases[i].
	/// </summary>
	private readonly List<RewardLogin> BeginnerLoginList = new List<RewardLogin>{
		new RewardLogin(1, BuyDiamondWindow.Category.Goods,    289,   1),
		new RewardLogin(2, BuyDiamondWindow.Category.Goods,    391,   1),
		new RewardLogin(3, BuyDiamondWindow.Category.Goods,    405,   1),
		new RewardLogin(4, BuyDiamondWindow.Category.Interior, 240,   1),
		new RewardLogin(5, BuyDiamondWindow.Category.Interior, 633,   1),
		new RewardLogin(6, BuyDiamondWindow.Category.Goods,    300,   1),
		new RewardLogin(7, BuyDiamondWindow.Category.Goods,    281,   1),
	};

	//開始演出
	public GameObject loginBonusPanel;
	public UISprite loginBonusLogo;
	public bool loginBonusLogoFade;

	//Message
	public MessageWindow messageWindow; 

	//Disp Filter
	public GameObject dispFilter; 

	//Prticle
	public GameObject bonusParticle;

    //キャットフラグ
    public bool catBonusFlag;
	
	//実装用
	public UILabel totalLabel;
	public UILabel continueLabel;
	public UILabel itemLabel;

	public UISprite getItemSprite;
	public UILabel  getItemNumLabel;

	[SerializeField]
	private NewsManager newsManager = null;
	
	//ボーナスフラグ

	private LoginBonusFlag loginBonusFlag;

	/// <summary>
	/// Copied from the server's is_renzoku. A value of 1 extends the consecutive-login streak;
	/// anything else restarts it at 1.
	/// </summary>
	private static int continueFlag;

	//Bonus Base
	public LoginBonusBase bonusBase;
	/// <summary>
	/// Clones of bonusBase made by InitLoginBonus, laid out row by row so that list position equals
	/// bonusIndex.
	/// </summary>
	private List<LoginBonusBase> bonusList = new List<LoginBonusBase>();

	//Bonus setting
	public Vector3 offsetPos;
	public int bonusTotalY;							//表示行数

	/// <summary>
	/// Set by InitLoginBonus from save data. Which grid cell is highlighted is (continueDay - 1)
	/// modulo the item count.
	/// </summary>
	public int continueDay;							//連日ボーナス取得日数
	public int totalDay;							//合計受け取り日数

	private Vector3 pos;

	/// <summary>
	/// Set when a reward cell or icon is highlighted. ResultFadeFinish reads it to turn the
	/// particles on.
	/// </summary>
	private bool particleFlag;

	//アイテム種類構成
	private readonly List<string> spriteItemNames = new List<string>{"diamond", "coin"};
	/// <summary>
	/// Same order as spriteItemNames: index 0 is the diamond size and index 1 is the coin size.
	/// </summary>
	private readonly List<Vector2> spriteScls = new List<Vector2>{new Vector2(50,50), new Vector2(50,50)};

	//初心者用追加アイテム
	[SerializeField]
	private MessageWindow beginnerMessageWindow = null;
	[SerializeField]
	private MessageWindow beginnerImageWindow = null;
	[SerializeField]
	private UILabel beginnerItemLabel = null;
	[SerializeField]
	private UISprite beginnerItemSprite = null;
	[SerializeField]
	private LoginBonusBase[] beginnerLoginBonusBases = null;
	[SerializeField]
	private GameObject beginnerBonusParticle = null;
	/// <summary>
	/// Makes ResultFadeFinish open the beginner window instead of the normal message window.
	/// </summary>
	private bool isBeginner;

	//イベントログインボーナス配布
	[SerializeField]
	private MessageWindow			eventMessageWindow = null;
	[SerializeField]
	private UILabel[]				eventTitleLabels = null;
	[SerializeField]
	private UILabel					eventItemLabel = null;
	[SerializeField]
	private UISprite				eventItemSprite = null;
	[SerializeField]
	private LoginBonusBase			eventLoginBonusBase = null;
	/// <summary>
	/// Pool of event reward icons. CreateEventBonusIcon grows it only when needed and hides any
	/// spare icons.
	/// </summary>
	private List<LoginBonusBase>	eventLoginBonusList = new List<LoginBonusBase>();
	[SerializeField]
	private GameObject				eventBonusParticle = null;

	//どのボーナスまで受け取ったか
	private int eventBonusId;

	//アイコンレイアウト用定数
	private const int eventIconMax = 8;
	private const int eventIconTwinNum = 4;
	private const float eventIconSpan = 90f;

	//--------------------------------------
	//	move
	//--------------------------------------
	private RewardLogin GetBeginnerLogin(int id) {
		// Linear search by id. Returns null when no entry has that id, for example a counter of 8
		// or more.
		for (int i = 0, max = BeginnerLoginList.Count; i < max; i++) {
			if (BeginnerLoginList[i].id == id)	return BeginnerLoginList[i];
		}
		return null;
	}

	// Use this for initialization
	void Start () {
		// Starts hidden and may fire the server request, so the success callback can arrive in a
		// later frame.
		InitOpenAnimation();
	}
	
	// Update is called once per frame
	void Update () {
		// Only does work while loginBonusLogoFade is true, which Open sets.
		UpdateOpenAnimation();
	}

	//Bonus
	public void InitOpenAnimation() {
		// Everything starts hidden with the logo transparent. Only a granted bonus opens the panel
		// later.
		loginBonusPanel.SetActive(false);
		dispFilter.gameObject.SetActive(false);
        if (catBonusFlag)
        {
            loginBonusLogo.spriteName = "cat_bonus_tx";
        }
		loginBonusLogo.alpha = 0;
		loginBonusLogoFade = false;
		// Any tutorial value other than 30 stops here, so no flags are fetched and no bonus is
		// shown.
		if (SaveData.instance.data.tutorial != 30)	return;

		if (!catBonusFlag)
        {
			// Success and failure are both callbacks. The failure handler is empty, so a failed
			// request leaves the panel closed.
			JsonManager.Create(URL.UtilFlags, LoginBonusFlagSuccess, LoginBonusFlaggFailure, null
				, "device_id",  Global.deviceId, "app_ver", 78.ToString(), "country_code", Global.country.ToLower()
			).Start();
        }
        else
        {
            // With null data, bonusFlg stays 0, so the cat panel opens only if isBonus was set by
            // an earlier normal bonus.
            LoginBonusFlagSuccess(null);
        }

	}

	//Bonus
	private void UpdateOpenAnimation() {
		if(loginBonusLogoFade){
			// Alpha rises by frame time, so the fade from 0 to 1 takes about one second, for
			// example 60 frames at 1/60 s each.
			loginBonusLogo.alpha += Time.deltaTime;
			if(loginBonusLogo.color.a >= 1) {
				loginBonusLogoFade = false;
				ResultFadeFinish();
			}
		}
	}
	
	//ボーナスログイン処理(サーバから)

	[System.Serializable]
	public class LoginBonusFlag {

		/// <summary>
		/// One event bonus series sent by the server. count is how many rewards of the series have
		/// been received, counting the current one.
		/// </summary>
		public class EventBonus {
			public int id;					// フラグID
			public string reward_info;		// 報酬情報
			public string title_jp;			// タイトル(日本語)
			public string title_en;			// タイトル(英語)
			public int count;				// 報酬受け取り回数
			public int need_ver;			// 必要バージョン

			/// <summary>
			/// Filled lazily from reward_info on first access and cached after that.
			/// </summary>
			private List<SaleManager.ItemInfo> rewardList;

			public List<SaleManager.ItemInfo> RewardList {
				get {
					if (rewardList != null)	return rewardList;
					rewardList = new List<SaleManager.ItemInfo>();
					// reward_info is a comma-separated list of category_itemNo_itemNum triples.
					// For example, "2_15_3,1_40_1" yields two entries. Empty entries and entries
					// with fewer than three parts are skipped.
					string[] itemInfoDataList = reward_info.Split(',');
					if (itemInfoDataList != null) {
						for (int i = 0, maxI = itemInfoDataList.Length; i < maxI; ++i) {
							if (string.IsNullOrEmpty(itemInfoDataList[i]))	continue;
							string[] itemInfoData = itemInfoDataList[i].Split('_');
							bool isError = false;
							isError = false;
							if (itemInfoData != null && 3 <= itemInfoData.Length
							&&  (!string.IsNullOrEmpty(itemInfoData[0]))
							&&  (!string.IsNullOrEmpty(itemInfoData[1]))
							&&  (!string.IsNullOrEmpty(itemInfoData[2]))) {
								int category = 0;
								int itemNo = 0;
								int itemNum = 0;
								// The OR of the three TryParse results means an entry is added
								// when at least one part parses. Any part that fails to parse
								// becomes 0.
								isError |= int.TryParse(itemInfoData[0], out category);
								isError |= int.TryParse(itemInfoData[1], out itemNo);
								isError |= int.TryParse(itemInfoData[2], out itemNum);
								if (isError) {
									rewardList.Add(new SaleManager.ItemInfo((BuyDiamondWindow.Category)category, itemNo, itemNum));
								}
							}
						}
					}
					return rewardList;
				}
			}

			/// <summary>
			/// count is 1-based. With count 3 and five rewards, this returns RewardList[2]. It
			/// returns null when count is larger than the list size.
			/// </summary>
			public SaleManager.ItemInfo CurrentReward {
				get {
					if (RewardList == null || RewardList.Count < count)	return null;
					return RewardList[count - 1];
				}
			}
		}

		public int bonus_flg;             //現在のログインボーナスフラグ
		public int is_renzoku;            //継続フラグ
		public bool eof;

		/// <summary>
		/// Used by GetEventLoginBonus to grant rewards and by CheckEventLoginBonus to show them one
		/// series at a time.
		/// </summary>
		public List<EventBonus> event_bonus;
		public int roulette_haba_type = 1;    // ルーレット継続報酬の変化仕様  1:現行 2:月またげ
	}

	//★  成功時会話
	//id : {"event_bonus":[],"is_renzoku":1,"bonus_flg":1}

	//★ 成功時会話
	private void LoginBonusFlagSuccess(JsonOperation jo) {

		//ボーナスフラグ通信
		int bonusFlg = 0;		// ログインボーナスを受け取ったか

		//商品リスト取得
		DiamondShop.SetLoginBonusList();

		// ログインボーナス情報読み込み
		if (jo != null) {
			// Kept in a field because the event bonus steps run after this callback returns.
			loginBonusFlag = jo.GetJson<LoginBonusFlag>();
			bonusFlg = loginBonusFlag.bonus_flg;
			continueFlag = loginBonusFlag.is_renzoku;

		}
		//ログインボーナスの演出挿入
		if(bonusFlg == 1){

			// Only this branch runs the daily reset. Every counter below is cleared or stepped
			// once for each granted bonus.
			isBonus = true;

			//----------------------------うながされるボタン処理更新
			SaveData.instance.data.friendStrokeGetNum = 0;
			// The next comment refers to SaveData, but this call resets the DiamondShop ads state
			// instead.
			DiamondShop.InitUnityAdsDailyAll();

			//FacebookInvite
			SaveData.instance.data.facebookInviteNum = 0;

			//レース
			SaveData.instance.data.raceDaily = 0;

			//Support
			SaveData.instance.data.dailySupportNum = 0;
			//ニュース
			MainManager.NewsLaterDay--;

			//ログインボーナスパネル開く
			InitLoginBonus();
			// InitLoginBonus must run before Open, because it grants the reward, fills the labels
			// and sets particleFlag and isBeginner, which the fade's end relies on.
			Open();
			AlbumManager.IsReward = true;
			UINotice.SetNotice(UINoticeType.Album, 1);
			//消滅都市討伐の達成制限をリセット
			SaveData.instance.data.emergencyDailyCount = 0;
			// パラダイス達成報酬受け取りをリセットする
			SaveData.instance.data.isGetParadiseReward = false;
			//ログインで達成のネトミが進んでいない場合はセットする
			CityMissionManager.AddMissionProgress(CityMissionManager.MissionType.Login, 1);
			// イベントログインボーナスを可能な限り受け取る
			GetEventLoginBonus();
		}
        else if (catBonusFlag && isBonus)
        {
            // Cleared so the cat panel is shown only once for each normal bonus.
            isBonus = false;
            InitLoginBonus();
            Open();
        }
		else {
			// No bonus today, so the news window opens directly unless it has already been opened.
			if(!NewsManager.InitializeOpen){
				newsManager.Open();
			}
		}
	}
	
	//★　失敗時会話
	private void LoginBonusFlaggFailure(JsonOperation jo) {

	}
	
	//ログインボーナスパネル開く
	public 	void Open() {

		// Ignores repeated calls while the fade is running, so the sound and panel activation
		// happen only once.
		if(loginBonusLogoFade) return ;
		
		loginBonusLogoFade = true;
		loginBonusPanel.SetActive(true);
		dispFilter.gameObject.SetActive(true);
		
		//サウンド
		SoundManager.PlaySE("LoginBonus");
	}
	
	//演出終了
	private void ResultFadeFinish(){

		// isBeginner is set by InitBeginnerLoginBonus in the same login, which picks which window
		// opens after the fade.
		if(!isBeginner){
			messageWindow.Open();
		}else{
			beginnerMessageWindow.Open();
		}

		// All three particle objects are switched on together. Their positions were set earlier by
		// the matching Init or Check method.
		if(particleFlag){
			bonusParticle.SetActive(true);
			beginnerBonusParticle.SetActive(true);
			eventBonusParticle.SetActive(true);
		}
	}
	
	
	//ログインボーナス取得表示
	public void InitLoginBonus(){

		// Items per row is found by integer division. For example, 7 items over 2 rows gives 3
		// columns, so 6 cells are built.
		int bonusIndex = 0;
		int xNum = DiamondShop.LoginBonusItemList.Count / bonusTotalY;

		//パーティクルフラグ
		particleFlag = false;

		//連続ログイン日数チェック
        if (catBonusFlag)
        {
            // The cat and normal variants keep separate streak and total counters in save data.
            if (continueFlag == 1)
            {
                SaveData.instance.data.continueLoginTotalCat += 1;
            }
            else
            {
                SaveData.instance.data.continueLoginTotalCat = 1;
            }
            continueDay = SaveData.instance.data.continueLoginTotalCat;

            //累計受け取り日数を増やす
            SaveData.instance.data.totalLoginDayCat += 1;

            totalDay = SaveData.instance.data.totalLoginDayCat;
        }else
        {
            if (continueFlag == 1)
            {
                SaveData.instance.data.continueLoginTotal += 1;
            }
            else
            {
                SaveData.instance.data.continueLoginTotal = 1;
            }
            continueDay = SaveData.instance.data.continueLoginTotal;

            //累計受け取り日数を増やす
            SaveData.instance.data.totalLoginDay += 1;

            totalDay = SaveData.instance.data.totalLoginDay;
		}


		//初心者7日目までは別途専用のログインボーナスを配布
		if (!catBonusFlag && (SaveData.instance.data.totalLoginDay <= BeginnerMaxLogin || (
			SaveData.instance.data.beginnerLoginBonus > 0 && SaveData.instance.data.beginnerLoginBonus < BeginnerLoginList.Count
		))) {
			// Returning here skips the coin or diamond reward on these days. The condition covers
			// the first 7 total login days, and also a beginner series that has started but is not
			// finished (counter 1 to 6), so all 7 items are handed out. The cat bonus never takes
			// this branch, so each gift goes out once a day.
			InitBeginnerLoginBonus();
			return;
		}
		
		// The labels show the streak and total just updated above. They are set only for the grid
		// path, since the beginner path returns before this.
		continueLabel.text = LocalizationCustom.Get("351",LocalizationCustom.LocalizeType.Normal) + continueDay + LocalizationCustom.Get("352",LocalizationCustom.LocalizeType.Normal);
		totalLabel.text    = LocalizationCustom.Get("353",LocalizationCustom.LocalizeType.Normal) + totalDay    + LocalizationCustom.Get("354",LocalizationCustom.LocalizeType.Normal);
		//ログインボーナステーブルをもとにアイテムを生成
		for(int j = 0; j < bonusTotalY; j++){
			for(int i = 0; i < xNum; i++){
				//ボーナスマス生成
				bonusList.Add(Instantiate(bonusBase) as LoginBonusBase);
				bonusIndex = i + (j * xNum);

				pos = Vector3.zero;
				// Columns are centred on the template. With xNum 5, i minus floor(2.5) gives
				// offsets -2 to 2 times offsetPos.x.
				pos.x = (float)(offsetPos.x * (i - System.Math.Floor((double)xNum / 2.0f))) + bonusBase.transform.localPosition.x;
				// The row offset is negated, so row 0 is above the template and later rows go
				// downward.
				pos.y = (float)(offsetPos.y * -(j - System.Math.Floor((double)bonusTotalY / 2.0f))) + bonusBase.transform.localPosition.y;
				pos.z = offsetPos.z;

				bonusList[bonusIndex].transform.parent        = bonusBase.transform.parent;
				bonusList[bonusIndex].transform.localScale    = bonusBase.transform.localScale;
				bonusList[bonusIndex].transform.localRotation = bonusBase.transform.localRotation;
				bonusList[bonusIndex].transform.localPosition = pos;

				bonusList[bonusIndex].name = "bonus_" + i + "_" + j;

				//以前受け取ったボーナスフィルター
				if(bonusIndex > (continueDay - 1) % DiamondShop.LoginBonusItemList.Count){
					bonusList[bonusIndex].filter.gameObject.SetActive(false);
					bonusList[bonusIndex].check.SetActive(false);
					Destroy(bonusList[bonusIndex].icon.gameObject.GetComponent<BreathMove>());
				}
				else if(bonusIndex == (continueDay - 1) % DiamondShop.LoginBonusItemList.Count){
					//今回受け取ったボーナスハイライト(エフェクト？)
					bonusList[bonusIndex].filter.gameObject.SetActive(false);
					// Today's cell is the one at (continueDay - 1) % itemCount. For example, with
					// continueDay 9 and 7 items, it is cell 1.
					bonusList[bonusIndex].check.SetActive(true);
					bonusList[bonusIndex].frame.spriteName = "login_bonus_frame_2";
					// This is where the grid reward is actually added to the save data, and it
					// happens once when today's cell is reached.
					presentBonus(DiamondShop.LoginBonusItemList[bonusIndex]);
					pos = bonusList[bonusIndex].transform.localPosition;
					pos.z = -100;
					bonusParticle.transform.localPosition = pos;
					// The particle is moved to today's cell at z -100.
					particleFlag = true;
				}else{
					bonusList[bonusIndex].check.SetActive(false);
					Destroy(bonusList[bonusIndex].icon.gameObject.GetComponent<BreathMove>());
				}

				if(bonusIndex < DiamondShop.LoginBonusItemList.Count){
					// A diamond item uses the diamond sprite and size, and any other item uses the
					// coin sprite and size.
					int spriteNameIndex = (DiamondShop.LoginBonusItemList[bonusIndex].diamond)?0:1;
					bonusList[bonusIndex].icon.gameObject.SetActive(true);
					bonusList[bonusIndex].icon.spriteName = spriteItemNames[spriteNameIndex];
					bonusList[bonusIndex].icon.SetDimensions((int)spriteScls[spriteNameIndex].x, (int)spriteScls[spriteNameIndex].y);

					if(bonusList[bonusIndex].desLabel != null){
						bonusList[bonusIndex].desLabel.text = string.Empty;
						if(LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal)){
							bonusList[bonusIndex].desLabel.text = DiamondShop.LoginBonusItemList[bonusIndex].des;
						}else{
							bonusList[bonusIndex].desLabel.text = DiamondShop.LoginBonusItemList[bonusIndex].desEn;
						}
					}
				}

			}
		}

		// The template is hidden after cloning so that only the generated cells remain on screen.
		bonusBase.gameObject.SetActive(false);

	}
	
	//---------------------ログインボーナスパネル終了処理
	private void FinishClose(){
		// While an event window can still be shown, the panel stays open. Each later close comes
		// back here until CheckEventLoginBonus returns false.
		if( CheckEventLoginBonus() ) {
			return;
		}
		CloseAll();
	}

	public void CloseAll() {
		// Ends the bonus flow and hands over to the news window if it has not opened yet.
		loginBonusPanel.SetActive(false);
		dispFilter.gameObject.SetActive(false);
		if(!NewsManager.InitializeOpen){
			newsManager.Open();
		}
	}

	//受け取りアイテム情報からログインボーナス商品決める
	private void presentBonus(DiamondShop.LoginBonusItem item){

		string itemName = string.Empty;

		//表示テキスト生成
		if(item.diamond){
			// The reward is added straight to the saved diamonds or coins, and the save below
			// writes it to disk.
			SaveData.instance.data.diamondPoint += item.itemNum;
			itemName = GetDiamondText(item.itemNum);
			if(getItemSprite != null){
				getItemSprite.spriteName = spriteItemNames[0];
			}
		}else{
			SaveData.instance.data.coinNum += item.itemNum;
			itemName = GetCoinText(item.itemNum);
			if(getItemSprite != null){
				getItemSprite.spriteName = spriteItemNames[1];
			}
		}

		// The sprite and count labels are optional and skipped when null. itemLabel is always
		// written.
		if(getItemNumLabel != null){
			getItemNumLabel.text = "x" + item.itemNum;
		}

		//描写
		itemLabel.text =  itemName;
	
		//セーブデータ保存
		SaveData.instance.Save();

	}

	/// <summary>
	/// Joins localized pieces around the amount. The coin version differs only in the item-name
	/// key.
	/// </summary>
	private string GetDiamondText(int itemNum){
		return LocalizationCustom.Get("355",LocalizationCustom.LocalizeType.Normal)
			+ LocalizationCustom.Get("49",LocalizationCustom.LocalizeType.Normal)
			+ LocalizationCustom.Get("356",LocalizationCustom.LocalizeType.Normal)
			+ itemNum
			+ LocalizationCustom.Get("357",LocalizationCustom.LocalizeType.Normal);
	}
	
	private string GetCoinText(int itemNum){
		return LocalizationCustom.Get("355",LocalizationCustom.LocalizeType.Normal)
			+ LocalizationCustom.Get("85",LocalizationCustom.LocalizeType.Normal)
			+ LocalizationCustom.Get("356",LocalizationCustom.LocalizeType.Normal)
			+ itemNum
			+ LocalizationCustom.Get("357",LocalizationCustom.LocalizeType.Normal);
	}

	//ビギナーログインボーナス初期化
	private void InitBeginnerLoginBonus(){
		//ビギナーログイン処理用
		isBeginner = true;

		// The counter is raised before lookup, so the first beginner login gets day 1 and each
		// later one the next day.
		SaveData.instance.data.beginnerLoginBonus++;

		// GetBeginnerLogin returns null for a counter with no matching id.
		RewardLogin rewardLogin = GetBeginnerLogin(SaveData.instance.data.beginnerLoginBonus);

		//alert
		beginnerItemLabel.text = GetItemText(rewardLogin);

		//反映
		BuyDiamondWindow.GetItem(rewardLogin.rewardType, rewardLogin.rewardId, rewardLogin.volume, 0, false);

		//アイテム描画
		BuyDiamondWindow.SetSpriteName(beginnerItemSprite, rewardLogin.rewardType, rewardLogin.rewardId, false);

		// Every beginner slot is redrawn. The check mark appears only on today's slot, the frame
		// on today's and later slots, and the particle sits on today's slot.
		for (int i = 0, max = beginnerLoginBonusBases.Length; i < max; i++) {
			BuyDiamondWindow.SetSpriteName(beginnerLoginBonusBases[i].icon, BeginnerLoginList[i].rewardType, BeginnerLoginList[i].rewardId, false);
			beginnerLoginBonusBases[i].check.SetActive(BeginnerLoginList[i].id == rewardLogin.id);
			beginnerLoginBonusBases[i].frame.gameObject.SetActive(BeginnerLoginList[i].id >= rewardLogin.id);
			beginnerLoginBonusBases[i].filter.gameObject.SetActive(false);
			beginnerLoginBonusBases[i].desLabel.text = System.String.Empty;
			if (BeginnerLoginList[i].id == rewardLogin.id) {
				beginnerBonusParticle.transform.SetLocalPosition(beginnerLoginBonusBases[i].transform.localPosition);
			}
		}

		//パーティクルフラグ
		particleFlag = true;

	}

	//アイテム文言取得
	private string GetItemText(RewardLogin rewardLogin){
		return GetItemText(rewardLogin.rewardType, rewardLogin.rewardId, rewardLogin.volume);
	}

	//アイテム文言取得
	private string GetItemText(BuyDiamondWindow.Category category, int itemNo, int volume) {

		// Builds the same localized sentence as the coin and diamond texts, with the item name
		// taken from the category and item number.
		return LocalizationCustom.Get("355",LocalizationCustom.LocalizeType.Normal)
			+ BuyDiamondWindow.GetItemNameCity(category, itemNo)
			+ LocalizationCustom.Get("356",LocalizationCustom.LocalizeType.Normal)
			+ volume
			+ LocalizationCustom.Get("357",LocalizationCustom.LocalizeType.Normal);
	}

	//ビギナーログインのクローズ
	public void FinishBeginnerClose(){
		//チュートリアルが終わる前なら常設ボーナスのコンテンツ開放までチュートリアルを中断
		if(SaveData.instance.data.beginnerLoginBonus > 1 ){
			// After the first beginner day, closing goes straight on to the event windows or
			// CloseAll.
			FinishClose();
		}
		else{
			// On the first beginner day, an explanation image window is shown first. Its close
			// handler, FinishBeginnerImageClose, continues the flow.
			beginnerImageWindow.openFlag = true ;
		}
	}

	/// <summary>
	/// This is the close handler for the beginner image window, and it resumes the normal close
	/// chain.
	/// </summary>
	public void FinishBeginnerImageClose(){
		FinishClose();
	}

	//持ち回りでログインボーナスを付与するか判断し、あれば処理する
	private void GetEventLoginBonus() {

		// Does nothing when there were no flags, as in the cat path, or when no event series was
		// sent.
		if (loginBonusFlag == null || loginBonusFlag.event_bonus == null || loginBonusFlag.event_bonus.Count == 0) {
			return;
		}

		// Every series' current reward is granted at login, before any event window is displayed.
		// CheckEventLoginBonus only shows them afterwards.
		for (int i = 0, max = loginBonusFlag.event_bonus.Count; i < max; ++i) {
			SaleManager.ItemInfo data = loginBonusFlag.event_bonus[i].CurrentReward;
			if (data != null) {
				BuyDiamondWindow.GetItem(data.category, data.itemNo, data.itemNum, 0, false);
			}
		}
	}

	public bool CheckEventLoginBonus() {
		// eventBonusId is the next series to show. The method returns false once every series has
		// been shown.
		if (loginBonusFlag == null
		||  loginBonusFlag.event_bonus == null
		||  loginBonusFlag.event_bonus.Count <= eventBonusId) {
			return false;
		}

		LoginBonusFlag.EventBonus eventBonus = loginBonusFlag.event_bonus[eventBonusId];
		SaleManager.ItemInfo currentReward = eventBonus.CurrentReward;
		// A series with no current reward, an empty list or more than eight rewards is not shown.
		// Returning false here ends the event chain at that series.
		if (currentReward == null)	return false;

		List<SaleManager.ItemInfo> rewardList = eventBonus.RewardList;
		if (rewardList == null || rewardList.Count == 0 || eventIconMax < rewardList.Count)	return false;
		// The Japanese title is used only when the language is Japanese, otherwise the English
		// one.
		string title = (LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal) == "Japanese") ? eventBonus.title_jp : eventBonus.title_en;
		// スペース挿入（2.5から始めたタイトルだけ"\n"で改行しないといけないので、悲しい判定処理）
		title = title.Replace("\\n", "\n");

		// Turns the two-character sequence backslash-n from the server into a real line break for
		// every title label.
		for (int i = 0, max = eventTitleLabels.Length; i < max; ++i) {
			eventTitleLabels[i].text = title;
		}
		// Icons must exist and be positioned before the loop below indexes eventLoginBonusList.
		CreateEventBonusIcon(rewardList.Count);

		//alert
		eventItemLabel.text = GetItemText(currentReward.category, currentReward.itemNo, currentReward.itemNum);

		//アイテム描画
		BuyDiamondWindow.SetSpriteName(eventItemSprite, currentReward.category, currentReward.itemNo, false);

		for (int i = 0, max = rewardList.Count; i < max; ++i) {
			BuyDiamondWindow.SetSpriteName(eventLoginBonusList[i].icon, rewardList[i].category, rewardList[i].itemNo, false);
			// Rewards already received, at indices up to count-1, are checked. Frames show from
			// the current reward onward. For example, with count 3, icons 0 to 2 are checked and
			// frames appear from icon 2.
			eventLoginBonusList[i].check.SetActive(i <= eventBonus.count - 1);
			eventLoginBonusList[i].frame.gameObject.SetActive(i >= eventBonus.count - 1);
			eventLoginBonusList[i].filter.gameObject.SetActive(false);
			eventLoginBonusList[i].desLabel.text = System.String.Empty;
			// The particle ends up on the last checked icon, which is the current reward.
			if (eventLoginBonusList[i].check.activeSelf) {
				eventBonusParticle.transform.SetLocalPosition(eventLoginBonusList[i].transform.localPosition);
			}
		}

		//パーティクルフラグ
		particleFlag = true;

		// The event window is opened through its flag, and the panel stays up until its close
		// calls FinishClose again.
		eventMessageWindow.openFlag = true;
		// Moves on to the next series for the next FinishClose.
		eventBonusId++;

		return true;
	}

	private void CreateEventBonusIcon(int count) {
		// Row sizes. Above four icons, the larger half goes on the top row, so 7 icons becomes
		// rows of 4 and 3.
		List<int> list = new List<int>();
		//４個より多いならアイコンを２行にする
		if (eventIconTwinNum < count) {
			int left = count / 2;
			list.Add(count - left);
			list.Add(left);
		} else {
			list.Add(count);
		}

		int index = 0;
		// The template is turned on only while clones are made, then hidden again at the end.
		eventLoginBonusBase.gameObject.SetActive(true);
		for (int i = 0, max = list.Count; i < max; ++i) {
			// Rows are spaced 90 apart and centred vertically. Two rows sit at y 45 and -45, and a
			// single row at 0.
			float oy = (eventIconSpan / 2) * (list.Count - 1) - eventIconSpan * i;
			for (int j = 0, max2 = list[i]; j < max2; ++j) {
				//生成されている数が足りないときに足す
				if (eventLoginBonusList.Count <= index) {
					// New clones are made only when the pool is smaller than the icon index
					// reached, so clones from earlier calls are reused.
					LoginBonusBase obj = UnityEngine.Object.Instantiate(eventLoginBonusBase);
					// Passing false keeps the clone's local transform, so positions are set
					// relative to the shared parent.
					obj.transform.SetParent(eventLoginBonusBase.transform.parent, false);
					eventLoginBonusList.Add(obj);
				}
				eventLoginBonusList[index].gameObject.SetActive(true);
				// Icons in a row are centred. Four icons sit at x -135, -45, 45 and 135, and three
				// at -90, 0 and 90.
				float ox = -eventIconSpan * (list[i] - 1) / 2 + eventIconSpan * j;
				eventLoginBonusList[index].transform.SetLocalPosition(ox, oy);
				++index;
			}
		}
		//表示されない分は非表示に
		for (int i = count, max = eventLoginBonusList.Count; i < max; ++i) {
			// Pool entries beyond this series' reward count are hidden.
			eventLoginBonusList[i].gameObject.SetActive(false);
		}
		// The template itself never shows, only its clones.
		eventLoginBonusBase.gameObject.SetActive(false);
	}
}
