/*
 * Runs the city mailbox. The player fills request slots with items and posts them to a server,
 * fulfils other players' requests, collects delivered items and thank-you letters, and visits
 * another player's city. Each server call goes through JsonManager.Create with a success callback
 * and a failure lambda. A bool flag for each call blocks a second call until either callback
 * clears it. The CheckList from CheckPost, CheckRequest or CheckLetter is kept in one field, which
 * Update reads every frame to drive the mailbox flag, its animation and the letter button. Static
 * fields hold the visited city's data and the auto-open choice so they survive the scene load that
 * VisitSuccess starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// Expects the serialized windows, labels and template items below to be assigned in the scene.
/// Each template item is cloned for every row and then hidden.
/// </summary>
public class PostManager : MonoBehaviour
{
	/// <summary>
	/// Set through SetAutoOpen before a scene loads. Start consumes it once: it resets the flag to
	/// false and opens the mailbox instead of only polling the server.
	/// </summary>
	public static bool AutoOpen;

	/*
		依頼箱
	 */

	[Serializable]
	public class ReceiveData
	{
		/// <summary>
		/// Server id of the request, sent back by ReceiveOK through the receive item.
		/// </summary>
		public int requestId;
		public int mstId;
		/// <summary>
		/// Not supplied usefully by the server; Convert fills it from the master item data.
		/// </summary>
		public ORMAccessMst.MstItemCategory category;
		/// <summary>
		/// 1-based slot number; OpenRequestGetItemWindow subtracts 1 to address the locally saved
		/// request slots.
		/// </summary>
		public int slotId;
		public int diamond;
		public int coin;
		public int userId;
		public string userName;
		public int iconId = 1;

		/// <summary>
		/// Overwrites category with the master item's category for mstId. When no master entry
		/// exists, category keeps whatever value it already had.
		/// </summary>
		public void Convert()
		{
			Mst_Item mstItem = SaveData.instance.GetMstItem(mstId);
			if (mstItem != null) {
				category = (ORMAccessMst.MstItemCategory)mstItem.category;
			}
		}

		public int GetCoinNum()
		{
			return coin;
		}

		public string GetUserName()
		{
			// A null or empty name falls back to a fixed placeholder in Japanese or English,
			// picked by the button localization language.
			if (string.IsNullOrEmpty (userName)) {
				return LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
			}
			return userName;
		}

		/// <summary>
		/// LoadReceiveRequestSuccess uses this to drop requests for items that the local master
		/// data does not contain.
		/// </summary>
		public bool CheckExist()
		{
			return SaveData.instance.GetMstItem (mstId) != null;
		}
	}
	/// <summary>
	/// One shape for every mailbox response: the request and letter lists, a result code read by
	/// ReceiveOKSuccess, and daily limits indexed by slot count.
	/// </summary>
	[Serializable]
	public class CheckList
	{
		public List<ReceiveData> request;
		public List<ReceiveData> letter;
		public int result;
		/// <summary>
		/// Indexed by the player's current slot count in SetDailyLimit; with 3 slots the limit read
		/// is dailyLimit[3], the fourth entry.
		/// </summary>
		public List<int> dailyLimit;
	}

	/// <summary>
	/// Form field names sent with the JSON calls; every call includes the device id under this key.
	/// </summary>
	private const string PostDeviceId = "deviceId";
	private const string PostMstId = "mstId";
	private const string PostSlotId = "slotId";

	private const string PostFruit = "fruit";
	private const string PostVegetables = "vegetables";
	private const string PostFood = "food";

	[SerializeField]
	private MessageWindow postmanWindow;
	[SerializeField]
	private MessageWindow requestWindow;
	[SerializeField]
	private MessageWindow notEnoughLevelWindow;

	[SerializeField]
	private List<RequestItem> requestItemList = new List<RequestItem>();
	private RequestItem currentRequestItem;
	//送信中リクエストのスロット番号
	private int requestItemIndex;
	[SerializeField]
	private GameObject materialBox;
	[SerializeField]
	private GameObject recipeBox;
	[SerializeField]
	private RequestBoxItem requestBoxItem;
	[SerializeField]
	private List<RequestBoxItem> requestBoxItemList = new List<RequestBoxItem>();
	[SerializeField]
	private RequestBoxItem requestBoxRecipe;
	[SerializeField]
	private List<RequestBoxItem> requestBoxRecipeList = new List<RequestBoxItem>();
	/// <summary>
	/// Grid spacing for material items, which Create lays out in four columns.
	/// </summary>
	private const float MaterialDistanceX = 110f;
	private const float MaterialDistanceY = 110f;
	/// <summary>
	/// Vertical spacing for recipe items, which Create lays out in a single column.
	/// </summary>
	private const float RecipeDistanceY = 170f;

	/// <summary>
	/// Float value written to a slot by RequestSuccess once a post succeeds.
	/// </summary>
	private const float RequestTime = 21600f;

	/// <summary>
	/// Scratch vector reused by Create for each clone's position.
	/// </summary>
	private Vector3 pos;
	//リクエスト送信中
	private bool request;

	[SerializeField]
	private MessageWindow receiveRequestWindow;
	[SerializeField]
	private MessageWindow receiveRequestOkWindow;
	[SerializeField]
	private MessageWindow receiveRequestNoItemWindow;
	[SerializeField]
	private MessageWindow receiveRequestNoRequestWindow;
	[SerializeField]
	private MessageWindow receiveRequestSuccessWindow;

	[SerializeField]
	private ReceiveItem receiveItemBase;
	private List<ReceiveItem> receiveItemList = new List<ReceiveItem> ();

	[SerializeField]
	private UILabel receiveRequestOkTitle;
	[SerializeField]
	private UISprite receiveRequestItemIcon;
	[SerializeField]
	private UILabel receiveRequestItemNum;
	[SerializeField]
	private UILabel receiveRequestLimitLabel;
	[SerializeField]
	private UILabel receiveRequestErrorText;

	/// <summary>
	/// Vertical spacing between rows in the receive-request list.
	/// </summary>
	private const float ReceiveDiffPosY = 110f;

	private ReceiveItem currentReceiveItem;
	//送信中の受け取りアイテム
	private ReceiveItem sendReceiveItem;

	private List<ReceiveData> receiveDataList = new List<ReceiveData> ();

	/// <summary>
	/// Zero or less makes UpdateReceiveRequest show the text for key 803 instead of a count.
	/// </summary>
	private int dailyLimit;

	//受け取り依頼送信中
	private bool receiveRequest;
	//完了済みフラグ中
	private bool recieveOk;

	/// <summary>
	/// Shown by UpdateFlagObject when mail is pending or the post tutorial is unseen.
	/// </summary>
	[SerializeField]
	private GameObject flagObject;
	[SerializeField]
	private GameObject letterButton;

	/*
		お手紙ボタンを押した時のウィンドウ関係
	 */
	[Serializable]
	public class FurnitureData{
		public int itemId;
		public int identityNo;
		public int x;
		public int y;
		public int r;
		public int maxTime;
		public int nowTime;
		//空白
		public int state09;
		//通算滞在時間
		public int state10;

		/// <summary>
		/// Maps the server's named fields onto Tbl_User_Item slots. x and y go to state01 and
		/// state02, identityNo to state03, maxTime and nowTime to state06 and state07, and r to
		/// state08. state04 and state05 keep the defaults of a new row.
		/// </summary>
		public Tbl_User_Item Convert()
		{
			Tbl_User_Item tbl = new Tbl_User_Item ();
			tbl.item_id = itemId;
			tbl.state03 = identityNo;
			tbl.state01 = x;
			tbl.state02 = y;
			tbl.state08 = r;
			tbl.state06 = maxTime;
			tbl.state07 = nowTime;
			tbl.state09 = state09;
			tbl.state10 = state10;
			return tbl;
		}
	}
	[Serializable]
	public class AnimalData{
		public int catNo;
		public string name;
		public int status01;
		public int status02;
		public int status03;
		public int status04;
		public int status05;
		public int status06;
		public int status07;
		public int status08;

		/// <summary>
		/// catNo becomes item_id and status01 to status08 fill state01 to state08 in order; state09
		/// and state10 keep their defaults.
		/// </summary>
		public Tbl_User_Item Convert()
		{
			Tbl_User_Item tbl = new Tbl_User_Item ();
			tbl.item_id = catNo;
			tbl.state01 = status01;
			tbl.state02 = status02;
			tbl.state03 = status03;
			tbl.state04 = status04;
			tbl.state05 = status05;
			tbl.state06 = status06;
			tbl.state07 = status07;
			tbl.state08 = status08;
			return tbl;
		}
	}
	/// <summary>
	/// Response of the city fetch in VisitFromUserId. VisitSuccess copies its scalar fields into
	/// statics, and GetUserItemList turns its lists into Tbl_User_Item rows for one category at a
	/// time.
	/// </summary>
	[Serializable]
	public class CityData
	{
		public List<FurnitureData> building;
		public List<FurnitureData> decoration;
		public List<FurnitureData> interior;
		public List<FurnitureData> maker;
		public List<FurnitureData> goods;
		public List<FurnitureData> catEffect;
		public List<AnimalData> catExtra;
		public int extension;
		public string userName;
		public string userComment;
		public string extensionFloor;
		public int isFriend;
		public int strokeMax;
		public int voteRewardNum;
		public int result;
		public int sendStampRewardNum;

		/// <summary>
		/// A category type not handled by the switch yields an empty list.
		/// </summary>
		public List<Tbl_User_Item> GetUserItemList(ORMAccess.CategoryType categoryType)
		{
			List<Tbl_User_Item> tempList = new List<Tbl_User_Item> ();
			switch (categoryType) {
			case ORMAccess.CategoryType.Interior:
				tempList.AddRange(ConvertFurniture (interior));
				break;
			case ORMAccess.CategoryType.Decoration:
				tempList.AddRange(ConvertFurniture (decoration));
				break;
			case ORMAccess.CategoryType.Building:
				tempList.AddRange(ConvertFurniture (building));
				break;
			case ORMAccess.CategoryType.Maker:
				tempList.AddRange(ConvertFurniture (maker));
				break;
			case ORMAccess.CategoryType.Goods:
				tempList.AddRange(ConvertFurniture (goods));
				break;
			case ORMAccess.CategoryType.CatEffect:
				tempList.AddRange(ConvertFurniture (catEffect));
				break;
			case ORMAccess.CategoryType.Cat:
				tempList.AddRange(ConvertAnimal (catExtra));
				break;
			}
			return tempList;
		}

		public List<Tbl_User_Item> ConvertFurniture(List<FurnitureData> fDataList)
		{
			// A null list gives an empty list and null entries are skipped, so the result can be
			// shorter than the input.
			if (fDataList == null) {
				return new List<Tbl_User_Item> ();
			}
			List<Tbl_User_Item> newList = new List<Tbl_User_Item> ();
			for (int i = 0, max = fDataList.Count; i < max; i++) {
				if (fDataList [i] == null) {
					continue;
				}
				newList.Add (fDataList[i].Convert());
			}
			return newList;
		}

		public List<Tbl_User_Item> ConvertAnimal(List<AnimalData> aDataList)
		{
			// Same null handling as ConvertFurniture.
			if (aDataList == null) {
				return new List<Tbl_User_Item> ();
			}
			List<Tbl_User_Item> newList = new List<Tbl_User_Item> ();
			for (int i = 0, max = aDataList.Count; i < max; i++) {
				if (aDataList [i] == null) {
					continue;
				}
				newList.Add (aDataList[i].Convert());
			}
			return newList;
		}

		public string GetUserName()
		{
			if (string.IsNullOrEmpty (userName)) {
				return LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
			}
			return userName;
		}

		public string GetUserComment()
		{
			if (string.IsNullOrEmpty (userComment)) {
				// An empty comment falls back to the localized text for key 799.
				return LocalizationCustom.Get("799", LocalizationCustom.LocalizeType.Normal);
			}
			return userComment;
		}
	}
	[SerializeField]
	private MessageWindow requestGetItemWindow;
	[SerializeField]
	private UIPanel requestGetItemPanel;
	[SerializeField]
	private UIScrollView requestGetItemScrollView;
	[SerializeField]
	private RequestGetItem requestGetItemBase;
	/// <summary>
	/// Start x of the delivered-items row; OpenRequestGetItemWindow overrides it when there are
	/// only one or two items.
	/// </summary>
	private const float RequestGetItemStartPosX = -240f;
	private const float RequestGetItemDiffPosX = 160f;
	[SerializeField]
	private List<RequestGetItem> requestGetItemList = new List<RequestGetItem> ();
	[SerializeField]
	private List<ReceiveData> requestGetItemDataList = new List<ReceiveData>();

	[SerializeField]
	private Animator postAnimator;

	//通信確認済みデータ
	private CheckList checkList;
	//確認データ通信押し
	private bool checkPost;
	//確認データ通信押し
	private bool checkRequest;

	[SerializeField]
	private MessageWindow thankYouWindow;
	[SerializeField]
	private UIPanel thankYouScrollPanel;
	[SerializeField]
	private UIScrollView thankYouScrollView;
	[SerializeField]
	private UILabel dearText;
	[SerializeField]
	private LetterItem letterItemBase;
	private const float LetterDiffPosY = 80f;
	[SerializeField]
	private List<LetterItem> letterItemList = new List<LetterItem>();
	[SerializeField]
	private UILabel coinNum;
	[SerializeField]
	private GameObject diamondObject;
	[SerializeField]
	private UILabel diamondNum;

	private bool checkLetter;

	/// <summary>
	/// Minimum player level (5) needed for Click to open the mailbox and for UpdateFlagObject to
	/// show the flag.
	/// </summary>
	private int needLevel
	{
		get{
			return 5;
		}
	}

	void Start()
	{
		// Nothing happens while visiting another city or before tutorial step 30. Otherwise Start
		// either opens the mailbox once, when AutoOpen was set, or only polls the server so the
		// flag can appear.
		if (VisitMode) {
			return;
		}
		if (SaveData.instance.data.tutorial < 30) {
			return;
		}
		if (AutoOpen) {
			AutoOpen = false;
			Click ();
		} else {
			CheckPost ();
		}
	}

	private void Update()
	{
		// Runs every frame. The flag is refreshed from checkList, and the limit label is updated
		// only while the receive window is visible.
		UpdateFlagObject ();
		UpdateReceiveRequest ();
	}

	//押した時
	public void Click ()
	{
		// Guards run in order: visit mode, tutorial below 30, level below needLevel (which opens
		// the level window), an active stationary move, then a feather toy in use. Only after all
		// of them pass is the window opened.
		if (VisitMode) {
			return;
		}
		if (SaveData.instance.data.tutorial < 30) {
			return;
		}
		if(SaveData.instance.GetCurrentLevelNum()<needLevel){
			notEnoughLevelWindow.openFlag = true;
			return;
		}

		if (StationaryMove.NowStationaryMove != null) {
			return;
		}
		if (FeatherToyManager.IsUse) {
			return;
		}

		// Runs asynchronously; on success, CheckRequestSuccess opens the delivered-items window on
		// top of the mailbox if anything arrived.
		CheckRequest ();
		postmanWindow.openFlag = true;
		CityTutorial.OpenPaperTutorialStatic (CityTutorial.PaperTutorialType.Post);
		// Shares the setIconId flag with SetIconId, so the upload is skipped while either one is
		// still in flight.
		SetUserIcon ();
	}

	//依頼ボタンを押した時
	public void OpenRequestWindow()
	{
		// selectEnough is threaded through each RequestItem.Init, so each slot receives the value
		// returned by the previous slot; null slots pass it through unchanged.
		bool selectEnough = false;
		for (int i = 0, max = requestItemList.Count; i < max; i++) {
			if (requestItemList [i] == null) {
				continue;
			}
			selectEnough = requestItemList [i].Init (this, i, selectEnough);
		}
		requestWindow.openFlag = true;
		// Clears any earlier selection and hides both pickers, so the window always opens with no
		// slot selected.
		Reset ();
	}

	//ボックスを開いた時
	public void Select(RequestItem requestItem)
	{
		// Ignored while a post is in flight.
		if (request) {
			return;
		}
		currentRequestItem = requestItem;
		SelectCheck ();
		// Even slot indices (0, 2, ...) choose from plant items shown in a grid; odd indices
		// choose from recipes shown in a column.
		bool material = currentRequestItem.index%2==0;
		materialBox.SetActive (material);
		recipeBox.SetActive (!material);

		if (material) {
			// Previous clones are destroyed and the list emptied before rebuilding, so reopening a
			// slot does not stack duplicate items.
			for (int i = 0, max = requestBoxItemList.Count; i < max; i++) {
				if (requestBoxItemList [i] == null) {
					continue;
				}
				Destroy (requestBoxItemList [i].gameObject);
			}
			requestBoxItemList.Clear ();
			int itemCount = 0;
			Create (requestBoxItemList, requestBoxItem, ORMAccessMst.MstItemCategory.plant, true, ref itemCount);
		} else {
			for (int i = 0, max = requestBoxRecipeList.Count; i < max; i++) {
				if (requestBoxRecipeList [i] == null) {
					continue;
				}
				Destroy (requestBoxRecipeList [i].gameObject);
			}
			requestBoxRecipeList.Clear ();
			int itemCount = 0;
			Create (requestBoxRecipeList, requestBoxRecipe, ORMAccessMst.MstItemCategory.recipe, false, ref itemCount);
		}
	}

	private void SelectCheck()
	{
		for (int i = 0, max = requestItemList.Count; i < max; i++) {
			if (requestItemList [i] == null) {
				continue;
			}
			requestItemList[i].SelectCheck(currentRequestItem);
		}
	}

	//リストに入っている物の生成
	private void Create(List<RequestBoxItem> requestBoxItemList, RequestBoxItem requestBoxItem, ORMAccessMst.MstItemCategory category, bool material, ref int itemCount)
	{
		// The list is indexed by item number minus one, and a zero entry is skipped. For example,
		// a nonzero value at i=4 looks up item 5 of the category.
		List<int> createItemCityData = SaveData.instance.GetItemCityList (category);

		RequestBoxItem item = null;
		Mst_Item mstItem = null;
		for(int i = 0, max = createItemCityData.Count; i < max; i++){
			if (createItemCityData [i] == 0) {
				continue;
			}
			mstItem = SaveData.instance.GetMstItem(category==ORMAccessMst.MstItemCategory.recipe ? ORMAccessMst.MstItemCategory.recipe : (ORMAccessMst.MstItemCategory)category, (i+1));
			//仕様で40以下を処理
			if (mstItem == null || mstItem.id>40) {
				continue;
			}
			item = Instantiate (requestBoxItem);
			item.transform.parent = requestBoxItem.transform.parent;
			item.transform.localScale = requestBoxItem.transform.localScale;
			item.transform.localEulerAngles = requestBoxItem.transform.localEulerAngles;
			pos = requestBoxItem.transform.localPosition;
			// Example: the sixth material (itemCount 5) sits at (5%4)*110 = 110 right and
			// (5/4)*110 = 110 down from the template. The third recipe (itemCount 2) sits 340
			// down.
			if (material) {
				pos.x += (itemCount % 4) * MaterialDistanceX;
				pos.y -= (itemCount / 4) * MaterialDistanceY;
			} else {
				pos.y -= itemCount * RecipeDistanceY;
			}
			item.transform.localPosition = pos;
			item.Init (this, mstItem, material);
			item.gameObject.SetActive (true);
			requestBoxItemList.Add (item);
			itemCount++;
		}
		// The template stays hidden, so only the clones are visible.
		requestBoxItem.gameObject.SetActive (false);
	}

	//要望物の選択
	public void SetRequestItem(Mst_Item mstItem)
	{
		// Stores the chosen item id for the slot locally and updates its display; nothing reaches
		// the server until Request.
		SaveData.instance.SetRequestItemData (currentRequestItem.index, mstItem.id);
		currentRequestItem.SetItem (mstItem.id);
	}

	//依頼ボタンを押した時
	public void Request()
	{
		if (request) {
			return;
		}
		// Needs a selected slot with a positive item id and a visible sprite.
		if (currentRequestItem == null || currentRequestItem.GetMstId() <= 0 || !currentRequestItem.GetSpriteActive()) {
			return;
		}
		request = true;
		// RequestSuccess uses this stored index rather than currentRequestItem, which Reset can
		// clear while the call is pending.
		requestItemIndex = currentRequestItem.index;

		// Failure only clears the flag and leaves the slot's saved data unchanged.
		JsonOperation operation = JsonManager.Create (URL.InsertRequest, RequestSuccess, (JsonOperation r) => {
			request = false;
		}
			, null
			, new object[]{
				PostDeviceId, Global.deviceId,
				PostMstId, currentRequestItem.GetMstId(),
				PostSlotId, currentRequestItem.GetSlotId()
			});
		operation.Start();
	}

	private void RequestSuccess(JsonOperation jo)
	{
		request = false;

		// The float overload of SetRequestItemData records RequestTime for the slot that was sent.
		SaveData.instance.SetRequestItemData (requestItemIndex, RequestTime);

		Reset ();
	}

	public void Reset()
	{
		currentRequestItem = null;
		SelectCheck ();
		materialBox.SetActive (false);
		recipeBox.SetActive (false);
	}

	/*
		受け取り用
	 */

	private const string PostRequestId = "requestId";
	private const string PostIconId = "iconId";
	private const string PostUserId = "userId";

	private void OpenReceiveRequestWindow()
	{
		// Blocks overlapping loads until either callback clears receiveRequest.
		if (receiveRequest) {
			return;
		}
		receiveRequest = true;

		// Sends the player's plant list under both the fruit and vegetables keys, the food list,
		// and the slot count.
		JsonOperation operation = JsonManager.Create (URL.GetRequestList, LoadReceiveRequestSuccess, (JsonOperation r) => {
			receiveRequest = false;
		}
			, null
			, new object[]{
				PostDeviceId, Global.deviceId,
				PostFruit, SaveData.instance.GetItemCitywSortString(ORMAccessMst.MstItemCategory.plant),
				PostVegetables, SaveData.instance.GetItemCitywSortString(ORMAccessMst.MstItemCategory.plant),
				PostFood, SaveData.instance.GetItemCitywSortString(ORMAccessMst.MstItemCategory.food),
				PostSlotCount, RequestItem.GetSlotCount().ToString()
			});
		operation.Start();
	}

	private void LoadReceiveRequestSuccess(JsonOperation jo)
	{
		receiveRequest = false;

		// This local variable shadows the checkList field, so the response does not change the
		// mailbox flag or the letter button.
		CheckList checkList = jo.GetJson<CheckList> ();

		for (int i = 0, max = receiveItemList.Count; i < max; i++) {
			if (receiveItemList [i] == null) {
				continue;
			}
			Destroy (receiveItemList [i].gameObject);
		}
		receiveItemList.Clear ();
		if (checkList != null && checkList.request != null && checkList.request.Count>0) {
			ReceiveItem item = null;
			for (int i = 0, max = checkList.request.Count; i < max; i++) {
				// Null entries and entries whose item is missing from the master data are skipped.
				if (checkList.request [i] == null || !checkList.request [i].CheckExist()) {
					continue;
				}

				checkList.request [i].Convert ();

				item = Instantiate (receiveItemBase);
				item.transform.parent = receiveItemBase.transform.parent;
				// Row i sits i*110 below the template, so a skipped entry leaves its row empty.
				item.transform.localPosition = receiveItemBase.transform.localPosition + Vector3.down * i * ReceiveDiffPosY;
				item.transform.localScale = receiveItemBase.transform.localScale;
				item.transform.localEulerAngles = receiveItemBase.transform.localEulerAngles;
				item.Init (this, checkList.request [i]);
				item.gameObject.SetActive (true);
				receiveItemList.Add (item);
			}
		}
		receiveItemBase.gameObject.SetActive (false);
		// The window opens even when the response is null; it then shows an empty list.
		receiveRequestWindow.openFlag = true;

		if (checkList != null) {
			SetDailyLimit (checkList.dailyLimit);
			UpdateReceiveRequest ();
		}
	}

	private void SetDailyLimit(List<int> limitList)
	{
		// Keeps the previous dailyLimit when the list is null or too short. With 2 slots, a list
		// of 3 entries yields limitList[2].
		int slotCount = RequestItem.GetSlotCount ();
		if (limitList != null && limitList.Count > slotCount) {
			dailyLimit = limitList [slotCount];
		}
	}

	private void UpdateReceiveRequest()
	{
		// Called every frame from Update, but it returns at once while the receive window is
		// hidden.
		if (!receiveRequestWindow.GetWindowActiveInHierarchy ()) {
			return;
		}
		if (dailyLimit > 0) {
			// Japanese text wraps the number between keys 800 and 772; every other language ends
			// with the number.
			if (LocalizationCustom.GetLanguage (LocalizationCustom.LocalizeType.Normal) == "Japanese") {
				receiveRequestLimitLabel.text = LocalizationCustom.Get ("800", LocalizationCustom.LocalizeType.Normal) + dailyLimit + LocalizationCustom.Get ("772", LocalizationCustom.LocalizeType.Normal);
			} else {
				receiveRequestLimitLabel.text = LocalizationCustom.Get ("800", LocalizationCustom.LocalizeType.Normal) + dailyLimit;
			}
		} else {
			receiveRequestLimitLabel.text = LocalizationCustom.Get ("803", LocalizationCustom.LocalizeType.Normal);
		}
		// The label is visible only while the checkList field is non-null.
		receiveRequestLimitLabel.gameObject.SetActive (checkList!=null);
	}

	public void CheckReceiveRequest(ReceiveItem receiveItem, string userName, Mst_Item mstItem, int itemNum)
	{
		// An itemNum of zero or less opens the no-item window and leaves currentReceiveItem
		// unchanged.
		if (itemNum <= 0) {
			receiveRequestNoItemWindow.openFlag = true;
		} else {
			currentReceiveItem = receiveItem;
			receiveRequestOkTitle.text = LocalizationCustom.Get("775", LocalizationCustom.LocalizeType.Normal) + userName + LocalizationCustom.Get("776", LocalizationCustom.LocalizeType.Normal);
			receiveRequestItemIcon.atlas = MainManager.instance.atlasList.GetItemAtlas (mstItem);
			// Sprite names follow the pattern "item_" plus the master item id, looked up in the
			// atlas chosen for that item.
			receiveRequestItemIcon.spriteName = "item_" + mstItem.id;
			receiveRequestItemNum.text = itemNum.ToString ();
			receiveRequestOkWindow.openFlag = true;
		}
	}

	public void ReceiveOK()
	{
		// Blocks a second send until either callback clears recieveOk; a confirmation with no
		// current item does nothing.
		if (recieveOk) {
			return;
		}
		if (currentReceiveItem == null) {
			return;
		}
		recieveOk = true;
		sendReceiveItem = currentReceiveItem;

		JsonOperation operation = JsonManager.Create (URL.ExecuteRequest, ReceiveOKSuccess, (JsonOperation r) => {
			recieveOk = false;
		}
		, null
		, new object[]{
				PostDeviceId, Global.deviceId,
				PostRequestId,currentReceiveItem.GetRequestId().ToString(),
				PostSlotCount, RequestItem.GetSlotCount().ToString()
			});
		operation.Start();
	}

	private void ReceiveOKSuccess(JsonOperation jo)
	{
		recieveOk = false;

		CheckList checkList = jo.GetJson<CheckList> ();
		if (checkList == null) {
			return;
		}

		// Result 0 shows text 793 and result 2 shows text 801 in the no-request window, and result
		// 1 marks the sent item as received. Any other code shows no window, but the limit is
		// still refreshed.
		if (checkList.result == 0 || checkList.result == 2) {
			receiveRequestErrorText.text = checkList.result == 0 ? LocalizationCustom.Get ("793", LocalizationCustom.LocalizeType.Normal) : LocalizationCustom.Get ("801", LocalizationCustom.LocalizeType.Normal);
			receiveRequestNoRequestWindow.openFlag = true;
		} else if (checkList.result == 1) {
			sendReceiveItem.ReceiveSuccess ();
			receiveRequestSuccessWindow.openFlag = true;
		}

		if (checkList != null) {
			SetDailyLimit (checkList.dailyLimit);
			UpdateReceiveRequest ();
		}
	}

	public void CloseReceiveRequest()
	{
		receiveRequestSuccessWindow.openFlag = false;
		receiveRequestOkWindow.openFlag = false;
		receiveRequestNoRequestWindow.openFlag = false;

		int itemCount = 0;
		// Removes the row for currentReceiveItem and steps i and max back so the next row is not
		// skipped. The remaining rows are moved to their new index, which closes the gap.
		for (int i = 0, max = receiveItemList.Count; i < max; i++) {
			if (receiveItemList [i] == null) {
				continue;
			}
			if (receiveItemList [i] == currentReceiveItem) {
				Destroy (receiveItemList [i].gameObject);
				receiveItemList.RemoveAt (i);
				i--;
				max--;
			} else {
				receiveItemList [i].transform.localPosition = receiveItemBase.transform.localPosition + Vector3.down * i * ReceiveDiffPosY;
				receiveItemList [i].SetItemNum ();
			}
		}
		currentReceiveItem = null;
	}

	private void CheckPost()
	{
		// Blocks overlapping polls until either callback clears checkPost.
		if (checkPost) {
			return;
		}
		checkPost = true;

		JsonOperation operation = JsonManager.Create (URL.CheckPost, CheckPostSuccess, (JsonOperation r) => {
			checkPost = false;
		}, null, new object[]{
			PostDeviceId,Global.deviceId
		});
		operation.Start();
	}

	private void CheckPostSuccess(JsonOperation jo)
	{
		checkPost = false;

		// A null response also replaces checkList, which hides the flag and the letter button
		// unless the tutorial override applies.
		checkList = jo.GetJson<CheckList> ();
	}

	private void UpdateFlagObject()
	{
		// The flag shows when requests or letters are pending, or when the post paper tutorial is
		// unseen. Below needLevel it is always hidden, which overrides both.
		bool active = checkList != null && ((checkList.request != null && checkList.request.Count > 0) || (checkList.letter != null && checkList.letter.Count > 0));
		if (!CityTutorial.GetPaperFlag (CityTutorial.PaperTutorialType.Post)) {
			active = true;
		}
		if (needLevel > SaveData.instance.GetCurrentLevelNum()) {
			active = false;
		}

		flagObject.SetActive (active);
		if (postAnimator != null) {
			string stateName = active ? "letter" : "stop";
			// Plays only when the current state differs, so calling this every frame does not
			// restart the animation.
			if (!postAnimator.GetCurrentAnimatorStateInfo (0).IsName (stateName)) {
				postAnimator.Play (stateName);
			}
		}

		//お手紙ボタンを更新する
		bool letterActive = checkList != null && (checkList.letter != null && checkList.letter.Count>0);
		letterButton.SetActive (letterActive);
	}

	private void CheckRequest()
	{
		if (checkRequest) {
			return;
		}
		checkRequest = true;

		JsonOperation operation = JsonManager.Create (URL.CheckRequest, CheckRequestSuccess, (JsonOperation r) => {
			checkRequest = false;
		}, null, new object[]{
			PostDeviceId,Global.deviceId
		});
		operation.Start();
	}

	private void CheckRequestSuccess(JsonOperation jo)
	{
		checkRequest = false;

		// Replaces the shared checkList; OpenRequestGetItemWindow then consumes its request list.
		checkList = jo.GetJson<CheckList> ();
		OpenRequestGetItemWindow ();
	}

	public void OpenRequestGetItemWindow()
	{
		//お届けものがあるなら
		if (checkList != null && checkList.request != null && checkList.request.Count>0) {
			// Old rows are destroyed and the scroll panel reset to its origin before the new items
			// are laid out.
			for (int i = 0, max = requestGetItemList.Count; i < max; i++) {
				if (requestGetItemList [i] == null) {
					continue;
				}
				Destroy (requestGetItemList [i].gameObject);
			}
			requestGetItemList.Clear ();
			requestGetItemPanel.transform.localPosition = Vector3.zero;
			requestGetItemPanel.clipOffset = Vector2.zero;
			// Scrolling is enabled only for more than two items.
			requestGetItemScrollView.enabled = checkList.request.Count > 2;

			RequestGetItem item = null;
			Vector3 pos;
			for (int i = 0, max = checkList.request.Count; i < max; i++) {
				if (checkList.request [i] == null) {
					continue;
				}
				checkList.request [i].Convert ();
				item = Instantiate (requestGetItemBase);
				item.transform.parent = requestGetItemBase.transform.parent;
				item.transform.localScale = requestGetItemBase.transform.localScale;
				item.transform.localEulerAngles = requestGetItemBase.transform.localEulerAngles;
				pos = requestGetItemBase.transform.localPosition;
				// One or two items are centred. One item sits at x=0. Two sit at -80 and +80,
				// because the 160 spacing is added to -80. max counts null entries too.
				if (max <= 2) {
					pos.x = -80f * (max - 1);
				}
				item.transform.localPosition = pos + Vector3.right * i * RequestGetItemDiffPosX;
				item.Init (checkList.request [i]);
				item.gameObject.SetActive (true);
				requestGetItemList.Add (item);
				//受け取った情報を履歴から消すために初期化
				SaveData.instance.SetRequestItemData (checkList.request [i].slotId - 1, 0);
				// Both overloads are reset, clearing the value written by SetRequestItem and the
				// one written by RequestSuccess.
				SaveData.instance.SetRequestItemData (checkList.request [i].slotId - 1, 0f);
			}
			requestGetItemBase.gameObject.SetActive (false);
			requestGetItemWindow.openFlag = true;
			// General save data is written first, then the request slot data.
			SaveData.instance.Save ();
			SaveData.instance.SaveRequestItemDataTransaction ();

			//お届けものを空にする
			checkList.request = new List<ReceiveData>();
		}
	}

	private void OpenThankYouWindow()
	{
		// Blocks overlapping letter fetches until either callback clears checkLetter.
		if (checkLetter) {
			return;
		}
		checkLetter = true;

		JsonOperation operation = JsonManager.Create (URL.CheckLetter, CheckLetterSuccess, (JsonOperation r) => {
			checkLetter = false;
		}, null, new object[]{
			PostDeviceId,Global.deviceId
		});
		operation.Start();
	}

	private void CheckLetterSuccess(JsonOperation jo)
	{
		checkLetter = false;

		// Replaces the shared checkList, so the flag and the letter button follow this response.
		checkList = jo.GetJson<CheckList> ();

		if (checkList != null && checkList.letter != null && checkList.letter.Count>0) {
			dearText.text = LocalizationCustom.Get ("767", LocalizationCustom.LocalizeType.Normal) + SaveData.instance.data.userName + LocalizationCustom.Get ("768", LocalizationCustom.LocalizeType.Normal);
			thankYouScrollPanel.transform.localPosition = Vector3.zero;
			thankYouScrollPanel.clipOffset = Vector2.zero;
			thankYouScrollView.enabled = checkList.letter.Count > 2;

			int coinTotalNum = 0;
			int diamondTotalNum = 0;
			LetterItem item = null;
			for (int i = 0, max = letterItemList.Count; i < max; i++) {
				if (letterItemList [i] == null) {
					continue;
				}
				Destroy (letterItemList [i].gameObject);
			}
			letterItemList.Clear ();

			//同じ人からはまとめちゃうよ
			int itemCount = 0;
			for (int i = 0, max = checkList.letter.Count; i < max; i++) {
				if (checkList.letter [i] == null) {
					continue;
				}
				checkList.letter [i].Convert ();
				// Coins and diamonds are summed over every letter, including letters merged into
				// an earlier sender's row.
				coinTotalNum += checkList.letter [i].GetCoinNum ();
				diamondTotalNum += checkList.letter [i].diamond;

				bool sameUser = false;
				// Linear scan of the rows already created. A row whose GetUserId returns -1 never
				// matches.
				for (int j = 0, jMax = letterItemList.Count; j < jMax; j++) {
					if (letterItemList [j] == null) {
						continue;
					}
					int userId = letterItemList [j].GetUserId ();
					if (userId != -1 && userId == checkList.letter [i].userId) {
						sameUser = true;
						break;
					}
				}

				if (sameUser) {
					continue;
				}
				item = Instantiate (letterItemBase);
				item.transform.parent = letterItemBase.transform.parent;
				// Uses itemCount rather than i, so merged or null letters leave no empty rows.
				item.transform.localPosition = letterItemBase.transform.localPosition + Vector3.down * itemCount * LetterDiffPosY;
				item.transform.localScale = letterItemBase.transform.localScale;
				item.transform.localEulerAngles = letterItemBase.transform.localEulerAngles;
				item.Init (this,checkList.letter [i]);
				item.gameObject.SetActive (true);
				letterItemList.Add (item);
				itemCount++;
			}
			letterItemBase.gameObject.SetActive (false);
			coinNum.text = "x"+coinTotalNum.ToString ();
			// Rewards are added to the save data as soon as the window is filled, and saved below.
			SaveData.instance.data.coinNum += coinTotalNum;

			bool diamondActive = diamondTotalNum > 0;
			diamondObject.SetActive (diamondActive);
			if (diamondActive) {
				diamondNum.text = "x" + diamondTotalNum.ToString ();
				SaveData.instance.data.diamondPoint += diamondTotalNum;
			}
			thankYouWindow.openFlag = true;
			SaveData.instance.Save ();

			// Empties the letters so the next UpdateFlagObject hides the letter button.
			checkList.letter = new List<ReceiveData>();
		}
	}

	/*
		ガチャ用アイコン
	*/

	private static bool setIconId;
	public static void SetIconId()
	{
		// Shares setIconId with SetUserIcon, so only one of the two uploads runs at a time; both
		// callbacks clear the flag.
		if (setIconId) {
			return;
		}
		setIconId = true;

		JsonOperation operation = JsonManager.Create (URL.SetIconId, (JsonOperation r) => {
			setIconId = false;
		}, (JsonOperation r) => {
			setIconId = false;
		}
		, null
		, new object[]{
			PostDeviceId,Global.deviceId,
			PostIconId,SaveData.instance.data.favoriteAnimalId.ToString()
		});
		operation.Start();
	}

	private const string PostSlotCount = "slotCount";
	private const string PostSize = "size";
	private const string PostEffect = "effect";

	public static void SetUserIcon()
	{
		if (setIconId) {
			return;
		}
		setIconId = true;

		int isCatOp = 0;
		int effectId = 0;
		int animalId = SaveData.instance.data.favoriteAnimalId;
		// A favourite animal id of zero or less falls back to 1.
		if (animalId <= 0) {
			animalId = 1;
		}
		int identityNo = SaveData.instance.data.favoriteAnimalIdentityNo;
		Tbl_User_Item tbl = SaveData.instance.oRMAccess.GetDataItemOne (ORMAccess.CategoryType.Cat, animalId, identityNo);
		// size is sent as 1 only when the favourite cat's state05 equals 2.
		if (tbl != null && tbl.state05==2) {
			isCatOp = 1;
		}
		List<Tbl_User_Item> effectList = SaveData.instance.oRMAccess.GetDataItemList (ORMAccess.CategoryType.CatEffect);
		// effectId is the item_id of the first CatEffect row whose state01 and state02 match the
		// cat's item_id and state03. It stays 0 when the cat row is missing or no row matches.
		for (int i = 0, max = effectList.Count; i < max; i++) {
			if (tbl != null && effectList [i].state01 == tbl.item_id && effectList [i].state02 == tbl.state03) {
				effectId = effectList [i].item_id;
				break;
			}
		}

		JsonOperation operation = JsonManager.Create (URL.SetUserIcon, (JsonOperation r) => {
			setIconId = false;
		}, (JsonOperation r) => {
			setIconId = false;
		}
		, null
		, new object[]{
			PostDeviceId,Global.deviceId,
			PostIconId,animalId.ToString(),
			PostSize,isCatOp.ToString(),
			PostEffect,effectId.ToString()
		});
		operation.Start();
	}

	/*
		パブリック領域
	 */

	public enum WindowType{
		Post,
		Friend,
		Ranking,
	}

	/*
		訪問用
	*/

	private const string PostOtherOS = "otherOS";

	/// <summary>
	/// Set by VisitSuccess; Start and Click return at once while it is true.
	/// </summary>
	public static bool VisitMode;
	public static CityData FriendCityData;
	public static int FriendExtension;
	public static string FriendExtensionFloor = string.Empty;
	public static string FriendComment = string.Empty;
	public static bool IsFriend;
	public static int UserId;
	public static int OtherOS;
	public static int StrokeMax;
	public static int VoteRewardNum;
	public static int SendStampRewardNum;
	/// <summary>
	/// True when the city being loaded belongs to the same user id as the previous visit;
	/// VisitSuccess then zeroes StrokeMax.
	/// </summary>
	public static bool SameUser;
	public static bool VoteMode;

	[SerializeField]
	private int debugVistUserId;
	/// <summary>
	/// Marks the mailbox to auto-open, then visits the user id set in the inspector with otherOS 0.
	/// </summary>
	public void DebugVisit()
	{
		SetAutoOpen (PostManager.WindowType.Post);
		VisitFromUserId (debugVistUserId,0);
	}

	private static bool VisitOperation;

	public static void VisitFromUserId(int userId, int otherOS = 0)
	{
		// Ids of zero or less are ignored, as are calls made while a visit fetch is pending.
		if (userId <= 0) {
			return;
		}
		if (VisitOperation) {
			return;
		}
		VisitOperation = true;

		// StrokeAnimal receives the previous UserId and OtherOS before they are overwritten, and
		// SameUser then compares the old id with the new one.
		FriendManager.StrokeAnimal (UserId, OtherOS);
		SameUser = UserId == userId;
		UserId = userId;
		OtherOS = otherOS;
		JsonOperation operation = JsonManager.Create (URL.FGetCityData2, (JsonOperation r) => {
			VisitSuccess(r);
		}, (JsonOperation r) => {
			// Failure only clears VisitOperation, leaving the previous visit's statics as they
			// were.
			VisitOperation = false;
		}
		, null
		, new object[]{
				PostDeviceId,Global.deviceId,
				PostUserId,userId.ToString(),
				PostOtherOS,otherOS
			});
		operation.Start();
	}

	private static void VisitSuccess(JsonOperation jo)
	{
		VisitOperation = false;
		// A null response leaves the other statics and the current scene unchanged.
		FriendCityData = jo.GetJson<CityData> ();

		if (FriendCityData == null) {
			return;
		}
		FriendExtension = FriendCityData.extension;
		FriendExtensionFloor = FriendCityData.extensionFloor;
		FriendComment = FriendCityData.userComment;
		IsFriend = FriendCityData.isFriend == 1;
		StrokeMax = FriendCityData.strokeMax;
		VoteRewardNum = FriendCityData.voteRewardNum;
		SendStampRewardNum = FriendCityData.sendStampRewardNum;
		// The statics are all set before the scene load, so the new scene reads the visited city's
		// values.
		VisitMode = true;
		VoteMode = false;
		if (SameUser) {
			StrokeMax = 0;
		}
		SceneManager2.instance.Load ("Cage");

		//キャット画像更新
		BuyDiamondWindow.SendUserItemsData(92, 0, 0, UserId, 0, 0, 0, SaveData.instance.data.coinNum, SaveData.instance.data.diamondPoint);

		FriendManager.VisitFriend (UserId, OtherOS);
	}

	public static void SetAutoOpen(PostManager.WindowType windowType)
	{
		// At most one of the three flags ends up true, and the others are cleared.
		AutoOpen = windowType == WindowType.Post;
		FriendManager.AutoOpen = windowType == WindowType.Friend;
		RankingManager.AutoOpen = windowType == WindowType.Ranking;
	}

	public static bool GetAutoOpen()
	{
		// True while any of the three managers still has an auto-open pending.
		return AutoOpen || FriendManager.AutoOpen || RankingManager.AutoOpen;
	}
}
