/*
 * Runs the stamp shop window. A server catalog is fetched into the static StampShopData, which the
 * static lookup helpers read and which each successful fetch or purchase response replaces. Open
 * shows the shop list, filtered by the currency tab the player picks. Clicking an entry loads a
 * preview of its first stamp and opens the confirm window. Buying posts the shop id to the server,
 * deducts the price from the local save, logs the sale and rebuilds the list. isConnect stops a
 * second shop fetch or purchase from starting while one is outstanding.
 */
using UnityEngine;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;

public class StampShopWindow : MonoBehaviour
{
	/// <summary>
	/// Stays null until a fetch succeeds; while it is null the static lookups return null, an empty
	/// list or 0.
	/// </summary>
	public static StampShopJson StampShopData = null;
	const int newItemVersion = 9;

	/// <summary>
	/// 広場の言語 (SaveData.data.paradiseLanguage): 0 is not chosen yet.
	/// </summary>
	public enum StampLanguageType
	{
		Japanese = 1,
		English,
		Russian,
		Spanish,
		French,
		German,
	}

	[SerializeField] private MessageWindow listWindow;
	[SerializeField] private UILabel coinLabel;
	[SerializeField] private UILabel diamondLabel;
	[SerializeField] private UILabel friendCoinLabel;

	[SerializeField] private StampItem stampItemBase;
	[SerializeField] private UIGrid scrollGrid;
	[SerializeField] private UIPanel scrollPanel;

	[SerializeField] private UISprite[] allTabSprites;
	[SerializeField] private UILabel allTabLabel;
	[SerializeField] private UISprite[] diamondTabSprites;
	[SerializeField] private UILabel diamondTabLabel;
	[SerializeField] private UISprite[] friendCoinTabSprites;
	[SerializeField] private UILabel friendCoinTabLabel;
	[SerializeField] private UISprite[] coinTabSprites;
	[SerializeField] private UILabel coinTabLabel;

	private List<StampItem> stampItemList = new List<StampItem>();
	private Color defaultTabLabelColor = Color.white;
	private Color defaultTabLabelEffectColor = Color.white;
	/// <summary>
	/// -1 selects the all tab; other values are compared with StampShopDto.moneyType, so 0 is
	/// coins, 1 is diamonds and 2 is friend coins.
	/// </summary>
	private int currentTab = -1;
	/// <summary>
	/// Set by Open(Action) and invoked after a successful purchase, before the list is rebuilt.
	/// </summary>
	System.Action buyResult;
	
	[SerializeField] private GameObject[] noticeObjects;

	//購入
	[SerializeField] private MessageWindow confirmWindow;
	[SerializeField] private UISprite moneyTypeSprite;
	[SerializeField] private UILabel moneyLabel;
	[SerializeField] private GameObject stampParent;
	[SerializeField] private GameObject animationObject;
	private StampShopDto currentStampShop = null;
	private StampLoader stampLoader = null;

	[SerializeField] private BuyDiamondWindow buyDiamondWindow;

	/// <summary>
	/// Cleared by the success and failure callbacks of the Open fetch and of the purchase; the
	/// request made in Start never touches it.
	/// </summary>
	bool isConnect = false;
	const string PostDeviceId = "deviceId";
	const string PostMstShopId = "mstShopId";

	[SerializeField] private MessageWindow buyFailureWindow;


	public static StampDto GetStampDto(int id) {
		if (StampShopData == null) {
			return null;
		}
		List<StampDto> stampList = StampShopData.stampList;
		for (int i = 0, max = stampList.Count; i < max; i++) {
			if (stampList[i].id == id) {
				return stampList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Results follow the order of the requested ids, and ids with no match are skipped. Duplicate
	/// ids repeat, e.g. ids [5,3,5] with 3 and 5 in the catalog gives [dto5, dto3, dto5].
	/// </summary>
	public static List<StampDto> GetStampDto(List<int> id) {
		if (StampShopData == null) {
			return new List<StampDto>();
		}
		List<StampDto> _stampDtoList = new List<StampDto>();
		List<StampDto> stampList = StampShopData.stampList;
		for (int i = 0, max = id.Count; i < max; i++) {
			for (int k = 0, max2 = stampList.Count; k < max2; k++) {
				if (stampList[k].id == id[i]) {
					_stampDtoList.Add(stampList[k]);
				}
			}
		}
		return _stampDtoList;
	}

	/// <summary>
	/// Any nonzero isDefault counts as a default stamp.
	/// </summary>
	public static List<StampDto> GetDefaultStampDto() {
		if (StampShopData == null) {
			return new List<StampDto>();
		}
		List<StampDto> _stampDtoList = new List<StampDto>();
		List<StampDto> stampList = StampShopData.stampList;
		for (int i = 0, max = stampList.Count; i < max; i++) {
			if (stampList[i].isDefault != 0) {
				_stampDtoList.Add(stampList[i]);
			}
		}
		return _stampDtoList;
	}

	// Shop
	public static StampShopDto GetStampShopDto(int id) {
		if (StampShopData == null) {
			return null;
		}
		List<StampShopDto> stampShopList = StampShopData.stampShopList;
		for (int i = 0, max = stampShopList.Count; i < max; i++) {
			if (stampShopList[i].id == id) {
				return stampShopList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the highest shop id, or 0 when the catalog is empty or not loaded; SetNoticeObject
	/// compares it with the saved flag.
	/// </summary>
	public static int GetNewestShopId() {
		if (StampShopData == null) {
			return 0;
		}
		int id = 0;
		List<StampShopDto> stampShopList = StampShopData.stampShopList;
		for (int i = 0, max = stampShopList.Count; i < max; i++) {
			if (id < stampShopList[i].id) {
				id = stampShopList[i].id;
			}
		}
		return id;
	}

    /// <summary>
    /// The setter recolours all four tabs on every assignment, even when the value is unchanged.
    /// </summary>
    private int CurrentTab
	{
		get { return this.currentTab; }
		set
		{
			this.currentTab = value;
			SetTabColor(allTabSprites, allTabLabel, currentTab == -1);
			SetTabColor(diamondTabSprites, diamondTabLabel, currentTab == 1);
			SetTabColor(friendCoinTabSprites, friendCoinTabLabel, currentTab == 2);
			SetTabColor(coinTabSprites, coinTabLabel, currentTab == 0);
		}
	}

	/// <summary>
	/// Unselected labels are the stored defaults multiplied by gray, so they are darkened rather
	/// than replaced.
	/// </summary>
	void SetTabColor(UISprite[] tabSprites, UILabel tabLabel, bool selected) {
		for (int i = 0, max = tabSprites.Length; i < max; i++) {
			tabSprites[i].color = selected == true ? Color.white : Color.gray;
		}
		tabLabel.color = selected == true ? defaultTabLabelColor : defaultTabLabelColor * Color.gray;
		tabLabel.effectColor = selected == true ? defaultTabLabelEffectColor : defaultTabLabelEffectColor * Color.gray;
	}

	/// <summary>
	/// The default label colours must be captured before any tab change, because SetTabColor
	/// derives the grayed colours from them. This fetch only feeds the notice badge, and its
	/// failure is ignored.
	/// </summary>
	void Start() {
		defaultTabLabelColor = this.allTabLabel.color;
		defaultTabLabelEffectColor = this.allTabLabel.effectColor;
		JsonOperation json = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.GetStampShop,
			(JsonOperation r) => {
				if (r == null) {
					return;
				}
				StampShopJson stampShopJson = r.GetJson<StampShopJson>();
				if (stampShopJson == null) {
					return;
				}
				StampShopData = stampShopJson;
				SetNoticeObject();
			},
			(JsonOperation r) => {
				// Fail
				return;
			},
			null,
			PostDeviceId, Global.deviceId);
		json.Start();
	}

	/// <summary>
	/// The badge shows when the catalog has a newer shop id than the saved one. A saved value of 0
	/// or less is seeded with the newest id and the badge stays hidden. E.g. saved 12 and newest 15
	/// shows it; saved 0 becomes 15 and hides it.
	/// </summary>
	void SetNoticeObject() {
		bool useFlag = (SaveData.instance.data.newestStampShopFlag < GetNewestShopId());
		if (SaveData.instance.data.newestStampShopFlag <= 0) {
			SaveData.instance.data.newestStampShopFlag = GetNewestShopId();
			useFlag = false;
		}

		for (int i = 0, max = noticeObjects.Length; i < max; i++) {
			if (noticeObjects[i] != null) {
				noticeObjects[i].SetActive(useFlag);
			}
		}
	}

	/// <summary>
	/// Opens at once if the catalog is loaded, otherwise fetches it first. Calls made while that
	/// fetch is pending return without sending a second request.
	/// </summary>
	public void Open() {
		CurrentTab = -1;
		if (StampShopData != null) {
			Open(null);
		} else {
			if (isConnect == true) {
				return;
			}
			isConnect = true;
			JsonOperation json = JsonManager.Create(
                    ObveZa.MonoBehaviour.WWW.Json.URL.GetStampShop,
				SuccessGetStampShop,
				(JsonOperation r) => { isConnect = false; },
				null,
				PostDeviceId, Global.deviceId);
			json.Start();
		}
	}

	void SuccessGetStampShop(JsonOperation jo) {
		isConnect = false;
		if (jo == null) {
			return;
		}
		StampShopJson stampShopJson = jo.GetJson<StampShopJson>();
		if (stampShopJson == null) {
			return;
		}
		StampShopData = stampShopJson;
		Open(null);
	}

	/// <summary>
	/// StampShopData must not be null, since its versionList is read first. Saving the newest id
	/// before SetNoticeObject runs makes the badge hide.
	/// </summary>
	public void Open(System.Action buyResult) {
		this.buyResult = buyResult;

		//最新のアセットバンドルバージョン以下だと開けないようにする
		if(AssetBundleLoadManager.CheckUpdateVersion(StampShopData.versionList) == true) {
			UpdateWindow.Open();
			return;
		}

		CurrentTab = -1;
		SaveData.instance.data.newestStampShopFlag = GetNewestShopId();

		SetNoticeObject();

		CreateList();
		listWindow.openFlag = true;
	}

	/// <summary>
	/// The value arrives as a string. Non-numeric values and reselecting the current tab leave the
	/// list unchanged.
	/// </summary>
	public void ChangeTab(string value) {
		int intValue = 0;
		if (int.TryParse(value, out intValue) == true && this.CurrentTab != intValue) {
			this.CurrentTab = intValue;
			CreateList();
		}
	}

	/// <summary>
	/// Reuses pooled StampItem clones. The template is activated only while it is cloned and is
	/// hidden again at the end.
	/// </summary>
	void CreateList() {
		coinLabel.text = SaveData.instance.data.coinNum.ToString();
		diamondLabel.text = SaveData.instance.data.diamondPoint.ToString();
		friendCoinLabel.text = StampShopData.friendCoin.ToString();
		int count = 0;
		stampItemBase.gameObject.SetActive(true);

		List<StampShopDto> stampShopList = StampShopData.stampShopList;
		// Sorts the shared catalog list in place: isBuy 0 before isBuy 1, then by ascending id.
		// E.g. (7, bought), (5, not), (3, not) orders as 3, 5, 7.
		stampShopList.Sort((StampShopDto a, StampShopDto b) => {
			//未入手を特に先に表示
			if (a.isBuy == 0 && b.isBuy == 1) {
				return -1;
			}
			if (b.isBuy == 0 && a.isBuy == 1) {
				return 1;
			}

			if (a.id < b.id) {
				return -1;
			} else if (a.id > b.id) {
				return 1;
			} else {
				return 0;
			}
		});

		for (int i = 0, max = stampShopList.Count; i < max; i++) {
			// On any tab but all, entries whose moneyType differs are skipped.
			if (CurrentTab != -1 && CurrentTab != stampShopList[i].moneyType) {
				continue;
			}
			// The pool grows only when count reaches its size; false keeps each clone's local
			// transform under the template's parent.
			if (stampItemList.Count <= count) {
				StampItem item = GameObject.Instantiate<StampItem>(stampItemBase);
				item.transform.SetParent(stampItemBase.transform.parent, false);
				item.clickAction = ClickStampItem;
				stampItemList.Add(item);
			}
			// A rejected entry does not advance count, so the same pooled item is tried with the
			// next entry.
			if (stampItemList[count].InitializeShop(stampShopList[i]) == false) {
				continue;
			}
			stampItemList[count].gameObject.SetActive(true);
			count++;
		}
		// Hides the pooled items left over from a longer earlier list.
		for (int i = count, max = stampItemList.Count; i < max; i++) {
			stampItemList[i].gameObject.SetActive(false);
		}
		stampItemBase.gameObject.SetActive(false);
		scrollGrid.Reposition();
		// Moves the scroll view back to its start after the grid changes.
		scrollPanel.transform.SetLocalPositionY(145.5f);
		scrollPanel.clipOffset = new Vector2(0f, -4.5f);
	}

	/// <summary>
	/// Previews only the first id in the comma-separated stampId; an unknown shop id or an empty
	/// list opens nothing.
	/// </summary>
	void ClickStampItem(int id) {
		currentStampShop = GetStampShopDto(id);
		if (currentStampShop == null) {
			return;
		}
		List<int> stampIdList = ConvertToIntList(currentStampShop.stampId);
		if (stampIdList == null || stampIdList.Count == 0) {
			return;
		}

		CreateStamp(stampIdList[0]);

		switch (currentStampShop.moneyType) {
			case 0:
				moneyTypeSprite.spriteName = "coin";
				break;
			case 1:
				moneyTypeSprite.spriteName = "diamond";
				break;
			case 2:
				//無料
				moneyTypeSprite.spriteName = "coin_omedeto";
				break;
		}
		moneyLabel.text = currentStampShop.money.ToString();

		StampDto stampDto = GetStampDto(stampIdList[0]);
		// GetStampDto's result is used without a null check, so the stamp id must exist in
		// stampList.
		animationObject.SetActive(stampDto.animation == 0 ? false : true);//0はアニメーションなし

		confirmWindow.openFlag = true;
	}

	/// <summary>
	/// Children are removed back to front so the indices stay valid. The loader is created once and
	/// reused; the loaded object is added only when the asynchronous load returns a non-null
	/// result.
	/// </summary>
	void CreateStamp(int stampid) {

		//一旦削除する
		for (int i = stampParent.transform.childCount - 1; i >= 0; i--) {
			GameObject.DestroyObject(stampParent.transform.GetChild(i).gameObject);
		}

		//次に生成する
		if (stampLoader == null) {
			stampLoader = new StampLoader(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle);
		}
		stampLoader.Load(stampid, (GameObject r) => {
			if (r == null) {
				return;
			}
			GameObject _go = GameObject.Instantiate(r);
			_go.transform.SetParent(stampParent.transform,false);
		});
	}

	public void ClickBuyButton() {
		if (isConnect == true || currentStampShop == null) {
			return;
		}

		isConnect = true;

		// Free entries skip the balance check. Diamond prices map to currency type 0 and coin
		// prices to 1 for CheckCurrency; if it fails, the flag is cleared and nothing is sent.
		if (currentStampShop.moneyType != 2) {
			int value = (currentStampShop.moneyType == 1) ? 0 : 1;
			if (!buyDiamondWindow.CheckCurrency(true, (BuyDiamondButton.CurrencyType)value, currentStampShop.money)) {
				isConnect = false;
				return;
			}
		}

		JsonOperation json = JsonManager.Create(
			ObveZa.MonoBehaviour.WWW.Json.URL.BuyStampShop,
			BuyStampShopSuccess,
			(JsonOperation r) => { isConnect = false; },
			null,
			PostDeviceId, Global.deviceId,
			PostMstShopId, currentStampShop.id.ToString());
		json.Start();
	}

	/// <summary>
	/// The response replaces the whole catalog, including the isBuy flags the list sorts on.
	/// </summary>
	void BuyStampShopSuccess(JsonOperation jo) {
		isConnect = false;
		if (jo == null) {
			return;
		}
		StampShopJson stampShopJson = jo.GetJson<StampShopJson>();

		if (stampShopJson == null) {
			return;
		}

		StampShopData = stampShopJson;

		confirmWindow.openFlag = false;

		// resultId 2 shows the failure window and skips the deduction, the callback and the
		// rebuild.
		if (stampShopJson.resultId == 2) {
			//購入ミーステ対応
			buyFailureWindow.openFlag = true;
			return;
		} 

		// The price is deducted from the local save, and the old balance, the new balance and the
		// other currency are logged. E.g. 500 coins and a price of 120 give oldMoney 500, newMoney
		// 380 and otherMoney equal to diamondPoint.
		if (currentStampShop.moneyType != 2) {

			int oldMoney = 0;
			int newMoney = 0;
			//通貨のマイナスのみ行う
			int otherMoney = 0;
			if (currentStampShop.moneyType == 0) {
				oldMoney = SaveData.instance.data.coinNum;
				SaveData.instance.data.coinNum -= currentStampShop.money;
				newMoney = SaveData.instance.data.coinNum;
				otherMoney = SaveData.instance.data.diamondPoint;

			} else if (currentStampShop.moneyType == 1) {
				oldMoney = SaveData.instance.data.diamondPoint;
				SaveData.instance.data.diamondPoint -= currentStampShop.money;
				newMoney = SaveData.instance.data.diamondPoint;
				otherMoney = SaveData.instance.data.coinNum;
			}

			BuyDiamondWindow.SendUserItemsData((int)Cross.SendLog.SkuCategoryIndex.Sticker/*98*/,
												currentStampShop.id,
												currentStampShop.moneyType,
												currentStampShop.money,
												otherMoney,
												0/*payment_effect*/,
												currentStampShop.money/*payment_value*/,
												oldMoney,
												newMoney);
		}

		if (buyResult != null) {
			buyResult();
		}
		CreateList();
	}

	/// <summary>
	/// Keeps only the parts that parse as int, e.g. "3,x,5" gives [3,5]. Null or empty input gives
	/// an empty list, never null.
	/// </summary>
	List<int> ConvertToIntList(string str) {
		if (string.IsNullOrEmpty(str)) {
			return new List<int>();
		}
		string[] strSplit = str.Split(new char[] { ',' });
		List<int> intList = new List<int>();
		for (int i = 0, max = strSplit.Length; i < max; i++) {
			int num = 0;
			if (int.TryParse(strSplit[i], out num) == true) {
				intList.Add(num);
			}
		}
		return intList;
	}

	#region Class
	public class StampDto
	{
		public int id;
		public string name;
		//0:通常、1:PK、2：パーツ、3：アニメーション
		public int category;
		//0:クリック+抜き取りあり、1:クリックのみ、抜き取りなし
		public int type;
		//0:入手、非入手　1:常に入手状態
		public int isDefault;
		//0:アニメーション無し、1:長押しアニメーション
		public int animation;
		//0:サウンド無し、単音:○、ループ：◎
		public int sound;
		//必要なアプリバージョン 201611251がきたら、v2.1.1
		public int needVer;
	}

	/// <summary>
	/// isBuy 0 marks an entry not yet bought, which is sorted first. moneyType picks both the tab
	/// and the currency charged.
	/// </summary>
	public class StampShopDto
	{
		public int id;
		public string name;
		public string stampId;
		//0:スタンプ、1:パーツ、2:サウンド、3:PK
		public int category;
		//イベントなどで使用可能
		public int type;
		//0:コイン、1:テイオウ、2:無料
		public int moneyType;
		public int money;
		//必要なアプリバージョン 201611251がきたら、v2.1.1
		public int needVer;
		public int isBuy;
	}

	/// <summary>
	/// Parsed from both the shop fetch and the purchase responses; resultId is checked only after a
	/// purchase.
	/// </summary>
	public class StampShopJson
	{
		public List<StampDto> stampList;
		public List<int> buyStampList;
		public List<StampShopDto> stampShopList;
		public int friendCoin;
		public int resultId;
		public List<AssetBundleLoadManager.VersionDto> versionList;
	}
	#endregion

}
