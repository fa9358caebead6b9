/*
 * Runs a timed visitor order. Once the player meets a level, timer, maker and tutorial condition,
 * a server-supplied visitor asks for one or two of the player's most plentiful food items, and a
 * button shows a countdown. Update polls every frame: it creates an order through
 * SetEmergencyOrder when the out-timer is not positive, and hides the button and removes the
 * visitor cat while inactive. OpenEmergencyOrder fills the window from the saved order fields.
 * Check verifies stock and calls the finish endpoint; its success handler removes the items, pays
 * coins, resets the order and fetches the next visitor. A single isConnect flag is shared by both
 * requests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.MonoBehaviour.WWW;

public class EmergencyOrderManager : MonoBehaviour
{
	private const string EmergencyDeviceId = "deviceId";
	private const string EmergencyVisitorId = "visitorId";
	private const int StartLevel = 3; // 開始するレベル
	private const int NumMin = 1;
	public const float InTime = 1080f; // 次のお願い（秒）
	private const float OutTime = 3600f; // お願い失効時間（秒）
	/// <summary>
	/// Percent chance, tested against Random.Range(0, 100), that a new order is skipped after at
	/// least one order was finished today.
	/// </summary>
	private const int restartRate = 50;
	private const int MaxNeedNum = 10;
	private const int MinNeedNum = 5;
	/// <summary>
	/// PlayerPrefs key that is 1 once the player has opened the current order and 0 when a new
	/// order is set; mirrored in the static IsCheck.
	/// </summary>
	private const string CheckKey = "EmergencyOrderManager.VisitorCheckKey";
	/// <summary>
	/// Floor for the coin multiplier in GetCoinNum, reached once five orders were finished today.
	/// </summary>
	private const float minCoinRate = 0.5f;

	[SerializeField]
	private MessageWindow	messageWindow;
	[SerializeField]
	private MessageWindow	successWindow;
	[SerializeField]
	private MessageWindow	failureWindow;
	[SerializeField]
	private GameObject		emergencyButton;
	[SerializeField]
	private UISprite		emergencyButtonImage;
	[SerializeField]
	private UILabel			restTimeButtonLabel;
	[SerializeField]
	private UISprite		emergencyAnimalImage;
	[SerializeField]
	private UILabel			emergencyUserNameLabel;
	[SerializeField]
	private List<UISprite>	needSpriteList		= new List<UISprite> ();
	[SerializeField]
	private List<UILabel>	needNumList			= new List<UILabel> ();
	[SerializeField]
	private List<UILabel>	haveNumList			= new List<UILabel> ();
	[SerializeField]
	private UIGrid			needItemGrid;
	[SerializeField]
	private UILabel			restTimeLabel;
	[SerializeField]
	private List<UILabel>	coinNumLabelList	= new List<UILabel> ();

	[SerializeField]
	private CageManager	cageManager;

	/// <summary>
	/// The visitor candidate fetched from the server, held here until SetEmergencyOrder copies it
	/// into the saved order.
	/// </summary>
	private int		emergencyUserId;
	private int		emergencyAnimalId;
	private string	emergencyUserName	= string.Empty;
	/// <summary>
	/// Cleared after a successful finish so that UpdateRestTime's zero-timer close does not shut
	/// the success window; OpenEmergencyOrder sets it again.
	/// </summary>
	private bool	autoClose			= true;
	private bool	isConnect;
	public static bool IsCheck				= false;

	private int	GetNeedNum () {
		// The int overload of Random.Range excludes its upper bound, so the +1 makes the result
		// range 5 to 10.
		return Random.Range (MinNeedNum, MaxNeedNum+1);
	}

	void Start () {
		// Restores the seen flag before the first Update.
		IsCheck = (PlayerPrefs.GetInt(CheckKey, 0) == 1);
		GetOtherUserData ();
	}

	private void GetOtherUserData () {
		// If a request is in flight or an order is already saved, the visitor cat is re-spawned
		// from saved data; a new visitor is requested only when none is cached and no request is in flight.
		if (isConnect || (SaveData.instance.data.emergencyOrderUserId > 0 && SaveData.instance.data.emergencyOrderOutTimer > 0)) {
			cageManager.CreateVisitorCat (SaveData.instance.data.emergencyOrderAnimalId, SaveData.instance.data.emergencyUserName);
			// With a saved order but no cached candidate and no request pending, control falls
			// through and fetches a candidate for the next order.
			if (isConnect || emergencyUserId > 0) {
				return;
			}
		}
		isConnect = true;
		// The failure callback only clears the flag, so emergencyUserId stays 0 and
		// SetEmergencyOrder keeps returning false until a later fetch succeeds.
		var data = JsonManager.Create (URL.GetVisitor, SuccessGetVisitor, (JsonOperation r) => {
			isConnect = false;
		}, null, EmergencyDeviceId, Global.deviceId);
		data.Start();
	}
	
	private void SuccessGetVisitor (JsonOperation jo) {
		isConnect = false;
		var list = jo.GetJson<FriendManager.FriendInfoJson> ();
		if (list == null || list.friendInfo == null || list.friendInfo.Count == 0) {
			return;
		}
		// Only the first entry of the returned list is used.
		emergencyUserId = list.friendInfo [0].friendId;
		emergencyAnimalId = list.friendInfo [0].iconId;
		emergencyUserName = list.friendInfo[0].GetFriendName ();
	}

	private void ResetOtherUserData () {
		emergencyUserId = 0;
		emergencyAnimalId = 0;
		emergencyUserName = string.Empty;
	}

	public void OpenEmergencyOrder () {
		CageWindowManager.CancelFunctionStatic ();
		PlayerPrefs.SetInt(CheckKey, 1);
		PlayerPrefs.Save ();
		IsCheck = true;
		messageWindow.openFlag = true;
		autoClose = true;
		SetItemSprite (SaveData.instance.data.emergencyOrderMstItemId1, needSpriteList [0]);
		SetItemSprite (SaveData.instance.data.emergencyOrderMstItemId2, needSpriteList [1]);
		// Runs after SetItemSprite because that call may deactivate a sprite, and the grid must
		// lay out again.
		needItemGrid.Reposition ();
		needNumList [0].text = "x" + SaveData.instance.data.emergencyOrderNeedNum1;
		needNumList [1].text = "x" + SaveData.instance.data.emergencyOrderNeedNum2;
		SetHaveNum (SaveData.instance.data.emergencyOrderMstItemId1, haveNumList [0]);
		SetHaveNum (SaveData.instance.data.emergencyOrderMstItemId2, haveNumList [1]);
		var coinNum = GetCoinNum ();
		for (int n = 0, max = coinNumLabelList.Count; n < max; n++) {
			if (coinNumLabelList [n] == null) {
				continue;
			}
			coinNumLabelList [n].text = "x" + coinNum;
		}
	}

	public void CloseEmergencyOrder () {
		messageWindow.openFlag = false;
		successWindow.openFlag = false;
		failureWindow.openFlag = false;
	}

	void Update () {
		if (PostManager.VisitMode) {
			return;
		}
		// The order system runs only at level 3 or above, while the in-timer is not positive, with
		// at least one maker of the first type and after the friend tutorial paper.
		var isActive = (SaveData.instance.GetCurrentLevelNum () >= StartLevel && 
		                SaveData.instance.data.emergencyOrderInTimer <= 0 && 
		                CreateFurniture.MakerNum [0] > 0 && 
		                CityTutorial.GetPaperFlag (CityTutorial.PaperTutorialType.Friend));
		if (isActive && SaveData.instance.data.emergencyOrderOutTimer <= 0) {
			// If no order can be built, for example with no candidate fetched yet, the button is
			// hidden and the visitor cat is deleted this frame.
			isActive = SetEmergencyOrder ();
		}
		if (isActive) {
			CatManager.SetImageNGUI (emergencyButtonImage, SaveData.instance.data.emergencyOrderAnimalId);
			if (string.IsNullOrEmpty (SaveData.instance.data.emergencyUserName)) {
				emergencyUserNameLabel.text = LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
			}else {
				emergencyUserNameLabel.text = SaveData.instance.data.emergencyUserName;
			}
		}
		UpdateRestTime ();
		emergencyButton.SetActive (isActive);
		if (!isActive) {
			cageManager.DeleteVisitorCat ();
		}
	}

	private void UpdateRestTime () {
		// Update calls this before SetActive, so this check sees the button state left by the
		// previous frame.
		if (!emergencyButton.activeInHierarchy) {
			return;
		}
		System.TimeSpan ts = System.TimeSpan.FromSeconds (SaveData.instance.data.emergencyOrderOutTimer);
		if (ts.Ticks <= 0) {
			if (autoClose) {
				CloseEmergencyOrder ();
			}
			return;
		}
		string strTimer = string.Empty;
		// Only timers longer than a day use the day count with a localized suffix; otherwise, for
		// example, 3600 seconds formats as 01:00:00.
		if (ts.Days > 0) {
			strTimer = ts.Days + LocalizationCustom.Get ("143");
		} else {
			strTimer = new System.DateTime (0).Add (ts).ToString ("HH:mm:ss");
		}
		restTimeLabel.text = LocalizationCustom.Get ("780") + strTimer + LocalizationCustom.Get ("781");
		restTimeButtonLabel.text = strTimer;
	}

	public void Check () {
		// Both saved items must be in stock. An item id of 0 counts as met, so a one-item order
		// passes on its empty slot.
		if (CheckNum (SaveData.instance.data.emergencyOrderMstItemId1, SaveData.instance.data.emergencyOrderNeedNum1) && CheckNum (SaveData.instance.data.emergencyOrderMstItemId2, SaveData.instance.data.emergencyOrderNeedNum2)) {
			if (isConnect) {
				return;
			}
			isConnect = true;
			var data = JsonManager.Create (URL.FinishVisitor, SuccessFinishVisitor, (JsonOperation r) => {
				isConnect = false;
			}, null, EmergencyDeviceId, Global.deviceId, EmergencyVisitorId, SaveData.instance.data.emergencyOrderUserId.ToString());
			data.Start();
		} else {
			failureWindow.openFlag = true;
		}
	}

	/// <summary>
	/// Coins are computed after the items are removed but before EmergencyOrderReset and the daily
	/// count increment, since GetCoinNum reads the saved order and emergencyDailyCount.
	/// </summary>
	private void SuccessFinishVisitor (JsonOperation jo) {
		isConnect = false;
		successWindow.openFlag = true;
		autoClose = false;
		cageManager.DeleteVisitorCat ();
		MinusItem ();
		var coinNum = GetCoinNum ();
		if (coinNum > 0) {
			SaveData.instance.data.coinNum += coinNum;
			SaveData.instance.EmergencyOrderReset ();
			SaveData.instance.data.chancePoint++;
			SaveData.instance.data.emergencyDailyCount++;
			// The old coin total is rebuilt as the new total minus the gain and reported next to
			// it.
			BuyDiamondWindow.SendUserItemsData (95, 0, SaveData.instance.data.emergencyDailyCount, 0, 0, SaveData.instance.data.diamondPoint, coinNum, SaveData.instance.data.coinNum - coinNum, SaveData.instance.data.coinNum);
			// Clearing the cached candidate keeps GetOtherUserData from returning early, so it
			// requests a new visitor.
			ResetOtherUserData ();
			GetOtherUserData ();
			SaveData.instance.Save ();
		}
		CityMissionManager.AddMissionProgress (CityMissionManager.MissionType.Visitor, 1);
	}

	private bool SetEmergencyOrder () {
		if (emergencyUserId == 0) {
			return false;
		}
		// After at least one order finished today, half of the attempts reset the order and report
		// failure instead.
		if (SaveData.instance.data.emergencyDailyCount > 0 && Random.Range (0, 100) < restartRate) {
			SaveData.instance.EmergencyOrderReset ();
			return false;
		}
		var list = new List<SaveData.ItemSort> ();
		list.AddRange (SaveData.instance.GetItemCitySort (ORMAccessMst.MstItemCategory.food));
		// Sorts by held count, largest first, so the most plentiful foods are asked for.
		list.Sort ((SaveData.ItemSort a, SaveData.ItemSort b) => {
			return b.num - a.num;
		});
		int setNum = 0;
		var setMaxNum = Random.Range (0, 2) + 1;
		// Per-item cap: a total of 5 to 10 is split over one or two items, for example 7 / 2 = 3
		// by integer division.
		int totalNum = GetNeedNum() / setMaxNum;
		for (int n = 0, max = list.Count; n < max; n++) {
			// Items with an index above 40 are never requested.
			if (list [n] == null || list [n].index > 40) {
				continue;
			}
			if (list [n].num >= NumMin) {
				var num = GetNum (list [n].num);
				if (num <= 0) {
					continue;
				}
				if (num > totalNum) {
					// Example: holding 20 gives GetNum 3 to 5, capped to 3 when totalNum is 3.
					num = totalNum;
				}
				if (setNum == 0) {
					SaveData.instance.data.emergencyOrderMstItemId1 = list [n].index;
					SaveData.instance.data.emergencyOrderNeedNum1 = num;
				} else {
					SaveData.instance.data.emergencyOrderMstItemId2 = list [n].index;
					SaveData.instance.data.emergencyOrderNeedNum2 = num;
				}
				setNum++;
				if (setNum >= setMaxNum) {
					break;
				}
			}
		}
		if (setNum >= 1) {
			// Falls back to animal id 1 when the server gave none.
			if (emergencyAnimalId == 0) {
				emergencyAnimalId = 1;
			}
			SaveData.instance.data.emergencyOrderAnimalId = emergencyAnimalId;
			SaveData.instance.data.emergencyOrderOutTimer = OutTime;
			SaveData.instance.data.emergencyOrderUserId = emergencyUserId;
			SaveData.instance.data.emergencyUserName = emergencyUserName;
			// A new order clears the seen flag so the player is told of it again.
			PlayerPrefs.SetInt (CheckKey, 0);
			PlayerPrefs.Save ();
			IsCheck = false;
			cageManager.CreateVisitorCat (SaveData.instance.data.emergencyOrderAnimalId, SaveData.instance.data.emergencyUserName);
			return true;
		}
		return false;
	}

	private int	GetNum (int num) {
		// Asks for 15 to 25 percent of the held count, rounded up; holding 10 gives 1.5 to 2.5, so
		// 2 or 3.
		return Mathf.CeilToInt (num * (0.15f + Random.value * 0.1f));
	}

	/// <summary>
	/// Chooses the atlas per item and names the sprite "item_" plus the master id; the sprite is
	/// hidden when no master record exists.
	/// </summary>
	public static void SetItemSprite (int mstId, UISprite sprite) {
		var mst = SaveData.instance.GetMstItem (mstId);
		var fg = (mst != null);
		if (fg) {
			sprite.gameObject.SetActive (true);
			sprite.atlas = MainManager.instance.atlasList.GetItemAtlas (mst);
			sprite.spriteName = "item_" + mst.id;
		} else {
			sprite.gameObject.SetActive (false);
		}
	}

	public static void SetHaveNum (int mstId, UILabel label) {
		var mst = SaveData.instance.GetMstItem (mstId);
		var fg = (mst != null);
		if (fg) {
			label.text = SaveData.instance.GetItemCityNum ((ORMAccessMst.MstItemCategory)mst.category, mst.id).ToString ();
		} else {
			label.text = "0";
		}
	}

	public static bool CheckNum (int mstId, int needNum) {
		// An id of 0 counts as met; an id without a master record counts as not met.
		if (mstId == 0) {
			return true;
		}
		var mst = SaveData.instance.GetMstItem (mstId);
		var fg = (mst != null);
		if (fg) {
			return SaveData.instance.GetItemCityNum ((ORMAccessMst.MstItemCategory)mst.category, mst.id) >= needNum;
		} 
		return false;
	}

	private void MinusItem () {
		MinusItem (SaveData.instance.data.emergencyOrderMstItemId1, SaveData.instance.data.emergencyOrderNeedNum1);
		MinusItem (SaveData.instance.data.emergencyOrderMstItemId2, SaveData.instance.data.emergencyOrderNeedNum2);
	}

    public static void MinusItem (int mstId, int needNum) {
        var mst = SaveData.instance.GetMstItem (mstId);
        var fg = (mst != null);
        if (fg) {
            // Removal is an AddItemCity call with the negated count; an id without a master record
            // removes nothing.
            SaveData.instance.AddItemCity((ORMAccessMst.MstItemCategory)mst.category, mst.id, -needNum, false);
        } 
    }

    private int GetCoinNum () {
		var num = (GetCoinNum (SaveData.instance.data.emergencyOrderMstItemId1) * SaveData.instance.data.emergencyOrderNeedNum1 + GetCoinNum (SaveData.instance.data.emergencyOrderMstItemId2) * SaveData.instance.data.emergencyOrderNeedNum2);
		// Each order finished today cuts the payout by 10 percent. Example: two items worth 10
		// coins each give 20, and with a daily count of 2 the multiplier is 0.8, so the pay is 16.
		var mul = 1f - (SaveData.instance.data.emergencyDailyCount * 0.1f);
		if (mul < minCoinRate) {
			mul = minCoinRate;
		}
		num = Mathf.RoundToInt (num * mul);
		if (num < 1) {
			// The payout is never below 1 coin.
			num = 1;
		}
		return num;
	}

	private int GetCoinNum (int mstId) {
		var mst = SaveData.instance.GetMstItem (mstId);
		var fg = (mst != null);
		if (fg) {
			// Per-item value is the master time divided by 7 and rounded; a time of 60 gives 9.
			return Mathf.RoundToInt (mst.time / 7f);
		} 
		return 0;
	}

	private int GetExpNum () {
		return Mathf.CeilToInt (SaveData.instance.GetNextExp () * 0.025f);
	}

	public void Visit () {
		// Opens a visit to the user who placed the saved order, not the cached candidate.
		PostManager.VisitFromUserId (SaveData.instance.data.emergencyOrderUserId, 0);
	}
}
