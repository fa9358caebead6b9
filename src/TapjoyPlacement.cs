/*
 * Converts Tapjoy currency earned through one placement into diamonds. After a successful connect,
 * one static placement is created. ShowWall shows its content if it is ready; otherwise it
 * requests content and sets Show, so the request-success handler shows it once it arrives.
 * Dismissing content asks for the currency balance, and the balance response credits it as
 * diamonds, spends it on Tapjoy, saves, and posts a user-action record. The static Request and
 * Exchange flags block overlapping content requests and exchanges.
 */
using UnityEngine;
using TapjoyUnity;
using ObveZa.MonoBehaviour.WWW.Json;

public class TapjoyPlacement : MonoBehaviour {

	private static bool Exchange = false;
	private static bool Request = false;
	public static bool Show = false;
	/// <summary>
	/// Shared by all instances and static methods. It stays null until a connect succeeds, so
	/// ShowWall does nothing before then.
	/// </summary>
	private static TJPlacement Placement = null;
	
	void OnEnable () {
		// Adding Event Handlers
		Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
		TJPlacement.OnRequestSuccess += HandleOnRequestSuccess;
		TJPlacement.OnRequestFailure += HandleOnRequestFailure;
		TJPlacement.OnContentShow += HandleOnContentShow;
		TJPlacement.OnContentDismiss += HandleOnContentDismiss;
	}

	void OnDisable () {
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
		TJPlacement.OnRequestSuccess -= HandleOnRequestSuccess;
		TJPlacement.OnRequestFailure -= HandleOnRequestFailure;
		TJPlacement.OnContentShow -= HandleOnContentShow;
		TJPlacement.OnContentDismiss -= HandleOnContentDismiss;
	}

	//------------
	// Callbacks //
	//------------
	// Connect call succeded
	void HandleOnConnectSuccess () {
		// Placement from Tapjoy Dashboard
		Placement = TJPlacement.CreatePlacement ("Insufficient Currency"); 
	}

	void HandleOnConnectFailure () {}

	static void RequestContent() {
		// A call made while a request is pending does nothing. The pending request's success
		// handler still honours Show.
		if(Request) return;
		Request = true;

		if(Placement != null) {
			Placement.RequestContent();
		}
	}
		
	// Callback for successfully requesting placement
	void HandleOnRequestSuccess(TJPlacement placement) {
		Request = false;
		// Show was set by ShowWall when content was not ready, so the content is shown now that it
		// has loaded.
		if(Show) {
			Show = false;
			ShowWall();
		}
	}
	
	void HandleOnRequestFailure(TJPlacement placement, string error) {
		Request = false;
	}

	public static void ShowWall() {
		if(Placement != null) {
			if(Placement.IsContentReady()) {
				Placement.ShowContent();
			} else {
				Show = true;
				RequestContent ();
			}
		}
	}

	void HandleOnContentShow(TJPlacement placement) {
		Show = false;
		// Starts loading the next content as soon as one is shown, so a later ShowWall may find it
		// ready.
		RequestContent ();
	}
	
	// Callback for when placement has been dismissed.
	void HandleOnContentDismiss (TJPlacement placement) {
		// The balance arrives in HandleGetCurrencyBalanceResponse, which turns it into diamonds.
		Tapjoy.GetCurrencyBalance ();
	}

	// --------------------------
	// Virtual Currency Callbacks
	// --------------------------

	public void HandleGetCurrencyBalanceResponse (string currencyName, int balance)
	{ 
		Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
		ExchangeTapPointsToDiamond (balance);
	}

	// Used when the currency server request fails
	public void HandleGetCurrencyBalanceResponseFailure (string error)
	{ 
		Debug.Log ("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
	}

	private void ExchangeTapPointsToDiamond(int tapPoints) {
		// Exchange is cleared only by HandleSpendCurrencyResponse, so balance responses are
		// ignored until the previous spend succeeds.
		if (Exchange) {
			return;
		}
		// Example: a balance of 30 spends 30 on Tapjoy and adds 30 to both diamondPoint and
		// tapJoyPoints. A zero or negative balance does nothing. The local credit happens
		// immediately, without waiting for the spend response.
		if (tapPoints > 0) {
			Exchange = true;
			Tapjoy.SpendCurrency (tapPoints);

			// The values from before the credit are kept so the report can send both the before
			// and after totals.
			int diamondPoint = SaveData.instance.data.diamondPoint;
			int tapJoyPoints = SaveData.instance.data.tapJoyPoints;

			SaveData.instance.data.diamondPoint += tapPoints;
			SaveData.instance.data.tapJoyPoints += tapPoints;
			SaveData.instance.Save();

			MainManager.instance.OpenTapJoyMessage(tapPoints);

			JsonOperation operation = JsonManager.Create(URL.InsertUserAction, "device_id", Global.deviceId, "action_state01", tapPoints.ToString(), "action_state02", diamondPoint.ToString(), "action_state03", SaveData.instance.data.diamondPoint.ToString(), "user_state01", tapJoyPoints.ToString(), "user_state02", SaveData.instance.data.tapJoyPoints.ToString(), "action_category", "101", "app_ver", Post.AppVer);
            operation.Start();
		}
	}

	// Callback occurs when the Spend Currency request succeeds
	public void HandleSpendCurrencyResponse (string currencyName, int balance) 
	{      
		Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
		Exchange = false;
	}
				
	// Used when the spend currency server request fails
	public void HandleSpendCurrencyResponseFailure (string error)  
	{
		Debug.Log ("C#: HandleSpendCurrencyResponseFailure: " + error);
	}
}
