/*
 * Handles visiting other players' homes in two request steps and runs the friend heart meter shown
 * during a visit. OpenVisitWindow fetches the list of users to visit and lays out one cloned
 * VisitUserButton per user. Clicking one leads to SetVisitCage, which fetches that user's home
 * layout into the static userOuchiInfo, sets VisitMode and reloads the Cage scene. Static fields
 * such as VisitMode, UserId, FriendName and the stroke value outlive that scene load, which is how
 * the reloaded instance knows it is in a visit. While visiting, AddFriendStrokeValue raises the
 * meter, and UpdateFriendHeart, polled every frame, pays out a heart when it fills, while fewer
 * than three have been earned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using static ORMAccess;

public class VisitManager : MonoBehaviour {

	/// <summary>
	/// Id of the last requested home, kept static for the action logs sent after the scene reload;
	/// it is -1 until a visit is requested.
	/// </summary>
	private static int UserId = -1;

	[SerializeField]
	private List<VisitUserButton> visitUserButtonList = new List<VisitUserButton>();
	
	[SerializeField]
	private UILabel visitWindowTitleLabel;
	
	[SerializeField]
	private UILabel visitWindowNotesLabel;
	
	public MessageWindow visitWindow;
	
	public MessageWindow visitErrorWindow;
	
	public MessageWindow visitDesWindow;
	
	[SerializeField]
	private UILabel visitDesWindowTitleLabel;
	
	[SerializeField]
	private VisitUserButton visitUserButton;
	
	[SerializeField]
	private UISprite levelLockSprite;
	
	string VisitFirstFlagKey = "VisitFirstFlagKey";
	
	[SerializeField]
	private GameObject finger;
	
	/// <summary>
	/// Persists in PlayerPrefs; the setter only ever writes 1, so assigning false does nothing and
	/// the flag stays set once raised.
	/// </summary>
	private bool VisitFirstFlag {
		
		get {
			
			return PlayerPrefs.GetInt(VisitFirstFlagKey, 0) == 1;
		}
		set {
			
			if(value == true)
				PlayerPrefs.SetInt(VisitFirstFlagKey, 1);
		}
	}
	
	/// <summary>
	/// Guard the list request and the home request; each is cleared by both its success and failure
	/// callbacks.
	/// </summary>
	private bool visitUserLoad;
	private bool visitLoad;

	public static bool VisitMode;

	/// <summary>
	/// Grid for the cloned user buttons: two per row, 210 apart horizontally, with rows 180 apart
	/// going down.
	/// </summary>
	private const int Row = 2;
	private const float Scale = 1f;
	private const float DistanceX = 210f;
	private const float DistanceY = 180f;
	private Vector3 pos;
	private VisitUser visitUser;

	public class VisitUser {
		
		public List<UserInfo> userList;

		public class UserInfo {
			
			public int userId;
			public string userName;
			public int catId;
			public int bedId;
		}
	}
	
	public static UserOuchiInfo userOuchiInfo;
	public static string FriendName = string.Empty;

	public class Cats {
		
		public int id;
		public int s;
	}
	
	public class Item {
		
		public int id;
		public int x;
		public int y;
	}
	
	public class UserOuchiInfo {
		
		public Cats[] cats;
		public Item bowl;
		public Item curtain;
		public Item dangle;
		public Item floor;
		public Item food;
		public Item house;
		public Item mat;
		public Item toy;
		public Item trimmer;
		public Item wall;
		public Item window;
		public Item[] decoration;
		public Item wheel;
		public Item slider;
		public Item swing;
	}
	
	void Start() {
		
		// Turns a null name into an empty string so the label never receives null.
		if(string.IsNullOrEmpty(FriendName)) {
			FriendName = string.Empty;
		}
		friendName.text = FriendName;
		
		friendHeader.SetActive(VisitMode);
		// The meter is shown only while fewer than three hearts have been earned, the same cap
		// that AddFriendStrokeValue and UpdateFriendHeart check.
		fliendMeterAndHeartObject.SetActive((SaveData.instance.data.friendStrokeGetNum < 3));
		
		levelLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 13);
		
		// The explanation window opens once ever: only on a visit before any heart has been
		// earned, after which the flag stays set.
		if(VisitFirstFlag == false) {
			
			if(VisitMode == true && SaveData.instance.data.friendStrokeGetNum <= 0) {
				
				VisitFirstFlag = true;
				
				visitDesWindowTitleLabel.text = LocalizationCustom.Get("346", LocalizationCustom.LocalizeType.Normal);
				visitDesWindow.openFlag = true;
			}
		}
		
		if(finger != null) {
			finger.SetActive(VisitMode == false && FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.Visit) == true);
		}
	}
	
	void Update() {

		UpdateFriendHeart();
	}
	
	public void OpenVisitWindow() {
		
		// Ignored while the window is already visible or a list request is pending.
		if(visitWindow.window.gameObject.activeSelf == true || visitUserLoad == true)
			return;
		
		LoadVisitList();
		
		FingerPrefs.ClearAt(FingerPrefs.FingerType.Visit);
	}
	
	private void LoadVisitList() {
		
		visitUserLoad = true;
		
		List<string> data = new List<string>();
		
		// Request parameters alternate between key and value.
		data.Add("device_id");
		data.Add(Global.deviceId);
		
		JsonOperation jo = JsonManager.Create(URL.LoadOuchiUserList, LoadVisitListSuccess, LoadVisitListFailure, null, data.ToArray());
		
		jo.Start();
	}
	
	private void LoadVisitListSuccess(JsonOperation jo) {
		
		visitUser = jo.GetJson<VisitUser>();
		
		// A null parse result or an empty list is handled as a failure and shows the error window.
		if(visitUser == null || visitUser.userList == null || visitUser.userList.Count <= 0) {
			
			LoadVisitListFailure(jo);
			return;
		}
		
		for(int i = 0, max = visitUserButtonList.Count; i < max; i++) {
			
			if(visitUserButtonList[i] == null) {
				
				continue;
			}
			
			// Buttons from an earlier load are destroyed before the list is cleared and rebuilt.
			Destroy(visitUserButtonList[i].gameObject);
		}
		
		visitWindowTitleLabel.text = LocalizationCustom.Get("347", LocalizationCustom.LocalizeType.Normal);
		visitWindowNotesLabel.text = LocalizationCustom.Get("348", LocalizationCustom.LocalizeType.Normal);	
		
		visitWindow.text = LocalizationCustom.Get("349", LocalizationCustom.LocalizeType.Normal);
		visitWindow.openFlag = true;
		
		visitUserLoad = false;
		
		// The template is activated so that its clones start active, and it is hidden again after
		// the loop.
		visitUserButton.gameObject.SetActive(true);
		
		visitUserButtonList.Clear();
		VisitUserButton visitUserAddScript = null;
		float x = -105f;
		float y = visitUserButton.transform.localPosition.y;
		
		for(int i = 0, max = visitUser.userList.Count; i < max; i++) {
			
			if(visitUser.userList[i] == null) {
				
				continue;
			}
			
			visitUserAddScript = (VisitUserButton)Instantiate(visitUserButton);
			
			visitUserAddScript.transform.name = "VisitUserButton " + i;
			visitUserAddScript.transform.parent = visitUserButton.transform.parent;
			visitUserAddScript.transform.localScale = visitUserButton.transform.localScale * Scale;
			visitUserAddScript.transform.localEulerAngles = visitUserButton.transform.localEulerAngles;
			
			pos = visitUserButton.transform.localPosition;
			// Position uses the list index, so a skipped null entry leaves a gap. With x = -105,
			// index 0 sits at (-105, y), index 1 at (105, y) and index 2 at (-105, y - 180).
			pos.x = x + DistanceX * (i % Row);
			pos.y = y - DistanceY * (i / Row);
			visitUserAddScript.transform.localPosition = pos;

			visitUserAddScript.userName.text = visitUser.userList[i].userName;
			visitUserAddScript.userId = visitUser.userList[i].userId;
			
			// Out-of-range ids are not copied, leaving the button's default of 1; cats accept 1 to
			// CatManager.CatMax and beds accept 1 to 22.
			if(visitUser.userList[i].catId > 0 && visitUser.userList[i].catId <= CatManager.CatMax) {
				
				visitUserAddScript.catId = visitUser.userList[i].catId;
			}
			
			if(visitUser.userList[i].bedId > 0 && visitUser.userList[i].bedId <= 22) {
				
				visitUserAddScript.bedId = visitUser.userList[i].bedId;
			}
			
			visitUserButtonList.Add(visitUserAddScript);
		}
		
		visitUserButton.gameObject.SetActive(false);
		
		Debug.Log("訪問List取得成功");
	}
	
	private void LoadVisitListFailure(JsonOperation jo) {
		
		visitUserLoad = false;
		
		visitErrorWindow.text = LocalizationCustom.Get("350", LocalizationCustom.LocalizeType.Normal);
		visitErrorWindow.openFlag = true;
		
		Debug.Log("訪問List取得失敗");
	}
	
	public void SetVisitCage(int userId) {

		// Blocks repeated clicks until the home request returns.
		if(visitLoad == true)
			return;
			
		visitLoad = true;
		
		LoadUserOuchiInfo(userId);
	}
	
	public void SetVisitReturnCage() {
		
		VisitMode = false;
		// Restores the dress-up setting saved when the visit began.
		CageManager.DressUpScene = CageManager.DressUpScenePrev;

		SceneManager2.instance.Load("Cage");
	}
	
	public void LoadUserOuchiInfo(int userId) {
		
		List<string> data = new List<string>();
		
		// Stored before the request so that the success handler and the heart payout can log this
		// id.
		UserId = userId;
		
		data.Add("device_id");
		data.Add(Global.deviceId);
		
		data.Add("ouchi_user_id");
		data.Add(userId.ToString());
		
		JsonOperation jo = JsonManager.Create(URL.LoadUserOuchiInfo, LoadUserOuchiInfoSuccess, LoadUserOuchiInfoFailure, null, data.ToArray());

		jo.Start();
	}
	
	public void LoadUserOuchiInfoSuccess(JsonOperation jo) {
		
		visitLoad = false;
		
		userOuchiInfo = jo.GetJson<UserOuchiInfo>();

		// A null parse result goes to the failure path, which clears userOuchiInfo and shows the
		// error window.
		if(userOuchiInfo == null) {
			
			LoadUserOuchiInfoFailure(jo);
			return;
		}
		
		VisitMode = true;
		
		// Saves the current dress-up setting for SetVisitReturnCage and turns it off for the
		// visit.
		CageManager.DressUpScenePrev = CageManager.DressUpScene;
		CageManager.DressUpScene = false;
		
		// The meter starts empty on each visit, and a heart can be earned again.
		FriendStrokeValue = 0;
		FriendHeartGet = false;
		
		var actionLog = JsonManager.Create(URL.InsertUserAction, "device_id", Global.deviceId,
			"action_state01", UserId.ToString(),
			"action_state02", SaveData.instance.data.chancePoint.ToString(),
			"action_state03", SaveData.instance.data.friendStrokeGetNum.ToString(),
			"action_category", "103",
			"app_ver", Post.AppVer);

		actionLog.Start();
		
		// The scene loads last, after VisitMode and userOuchiInfo are set, so the new scene's
		// Start sees visit mode.
		SceneManager2.instance.Load("Cage");
		
		Debug.Log("訪問Load成功");
	}
	
	public void LoadUserOuchiInfoFailure(JsonOperation jo) {
		
		visitLoad = false;
		
		userOuchiInfo = null;
		
		visitErrorWindow.text = LocalizationCustom.Get("350", LocalizationCustom.LocalizeType.Normal);
		visitErrorWindow.openFlag = true;
		
		Debug.Log("訪問Load失敗");
	}
	
	public static Item GetItemInfo(CategoryType category) {
		
		if(userOuchiInfo == null) {
			
			return null;
		}
		
		switch(category) {
			
		default:
			
			return null;
		}
	}
	
	public enum StrokeType {
		
		Stroke,		//なでる
		Eat,		//食事
	}
	
	[SerializeField]
	private GameObject friendHeader;
	
	[SerializeField]
	private UILabel friendName;

	[SerializeField]
	private GameObject fliendMeterAndHeartObject;
	
	[SerializeField]
	private GameObject friendHeartMeterObject;
	
	[SerializeField]
	private UISprite friendStrokeMeterSprite;
	
	[SerializeField]
	private UISprite friendHeartSprite;
	
	[SerializeField]
	private GameObject friendHeartParticle;
	
	[SerializeField]
	private GameObject friendHeartScale;
	
	[SerializeField]
	private UISprite getItemSprite;
	
	[SerializeField]
	private UILabel getItemName;
	
	[SerializeField]
	private MessageWindow getItemWindow;
	
	public static float FriendStrokeValue;
	private const float FriendStrokeValueMax = 1000f;
	private static bool FriendHeartGet;

	/// <summary>
	/// Each stroke adds 100 and each meal 200 toward the 1000 maximum, so ten strokes or five meals
	/// fill it. Nothing is added once three hearts have been earned or while the current heart is
	/// being paid out.
	/// </summary>
	public static void AddFriendStrokeValue(StrokeType strokeType) {

		if(SaveData.instance.data.friendStrokeGetNum >= 3)
			return;

		if(FriendHeartGet == true)
			return;

		switch(strokeType) {

		case StrokeType.Stroke:

			FriendStrokeValue += 100f;

			break;
		case StrokeType.Eat:

			FriendStrokeValue += 200f;

			break;
		}
	}
	
	void UpdateFriendHeart() {

		if(SaveData.instance.data.friendStrokeGetNum >= 3)
			return;
		
		if(FriendHeartGet == false) {
			// The meter follows FriendStrokeValue only until a heart is earned; after that it
			// keeps its last fill.
			friendStrokeMeterSprite.fillAmount = FriendStrokeValue / FriendStrokeValueMax;
		}
		
		// FriendHeartGet makes the payout run once per fill; it is cleared only when a new visit
		// loads.
		if(friendStrokeMeterSprite.fillAmount >= 1f && FriendHeartGet == false) {
			
			FriendHeartGet = true;
			
			SaveData.instance.data.chancePoint++;
			SaveData.instance.data.friendStrokeGetNum++;
			
			SaveData.instance.Save();
			
			FriendStrokeValue = 0;

			var actionLog = JsonManager.Create(URL.InsertUserAction, "device_id", Global.deviceId,
				"action_state01", UserId.ToString(),
				"action_state02", SaveData.instance.data.chancePoint.ToString(),
				"action_state03", SaveData.instance.data.friendStrokeGetNum.ToString(),
				"action_category", "104",
				"app_ver", Post.AppVer);

			actionLog.Start();
			
			getItemSprite.gameObject.SetActive(false);
			friendHeartParticle.SetActive(true);
			
			// Scale factor that makes the heart match the item icon's width; for example, an icon
			// 100 wide and a heart 50 wide give 2.
			float j = (float)getItemSprite.width / (float)friendHeartSprite.width;
			
			// When the move finishes, iTween calls TweenEnd on this object.
			iTween.MoveTo(friendHeartSprite.gameObject, iTween.Hash("x", getItemSprite.gameObject.transform.position.x,
				"y", getItemSprite.gameObject.transform.position.y,
				"time", 1.25f,
				"oncomplete", "TweenEnd",
				"oncompletetarget", gameObject,
				"easetype", iTween.EaseType.easeInOutCubic));
			
			iTween.ScaleTo(friendHeartScale.gameObject, iTween.Hash("x", j,
				"y", j,
				"z", j,
				"time", 1.25f,
				"easetype", iTween.EaseType.easeInOutCubic));
		}
	}
	
	/// <summary>
	/// Opens the reward window once the heart has reached the item icon.
	/// </summary>
	private void TweenEnd() {
		
		getItemWindow.openFlag = true;
		
		getItemName.text = LocalizationCustom.Get("301", LocalizationCustom.LocalizeType.Normal);
	}
	
	/// <summary>
	/// Reparents the particle onto the item icon so it stays visible once the heart is hidden. The
	/// meter then shrinks away, both waiting and animating for the reward window's auto-close time.
	/// </summary>
	private void OpenFinish() {
		
		getItemSprite.gameObject.SetActive(true);
		
		friendHeartParticle.transform.parent = getItemSprite.gameObject.transform;
		
		friendHeartSprite.gameObject.SetActive(false);
		
		iTween.ScaleTo(friendHeartMeterObject, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"z", 0f,
			"delay", getItemWindow.autoCloseTime,
			"time", getItemWindow.autoCloseTime,
			"easetype", iTween.EaseType.easeInBack));
	}
	
	public void PlaySpecialAd(string indexString) {
		
		// int.Parse throws on text that is not an integer.
		var idx = int.Parse(indexString);
		MainManager.instance.PlaySpecialAd(idx);
	}
}
