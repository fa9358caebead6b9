/*
 * Runs the send-stamp window. It records a recipient, builds a checkable list of default and
 * bought stamps, previews the selected stamp loaded by StampLoader under stampParent, and posts
 * the choice to the server. Stamp shop data is shared through StampShopWindow and fetched only
 * when missing, and the window opens only after the list is built. isConnect blocks overlapping
 * requests, and the preview stays hidden until OpenCompleteSendStamp reports that the window has
 * finished opening.
 */
using System.Collections.Generic;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

public class SendStampManager : MonoBehaviour
{
	[SerializeField] private MessageWindow sendStampWindow = null;

	[SerializeField] private UILabel receiveUserLabel = null;
	[SerializeField] private UILabel sendUserLabel = null;
	[SerializeField] private UISprite favoriteIcon = null;

	[SerializeField] private StampItem stampItemBase = null;
	[SerializeField] private UIGrid scrollGrid = null;
	[SerializeField] private GameObject stampParent = null;

	private int currentStamp;
	private bool isOpenCompleteSendStamp;
	private List<StampItem> stampItemList = new List<StampItem>();
	private int replyUserId;
	private int replyOtherOS;
	/// <summary>
	/// Called after a successful send with whether visitedFlag was 1 and the receiveReward value;
	/// it is null when the window is opened from the header button.
	/// </summary>
	private System.Action<bool, int> finishSendAction;

	public void OpenStampSend(int friendId, int otherOS, string friendName, System.Action<bool, int> action = null)
	{
		replyUserId = friendId;
		replyOtherOS = otherOS;
		finishSendAction = action;
		receiveUserLabel.text = "To " + friendName;
		OpenStampSend();
	}

	/// <summary>
	/// Sends to the user PostManager currently holds, with no completion callback.
	/// </summary>
	public void ClickHeaderStampButton()
	{
		replyUserId = PostManager.UserId;
		replyOtherOS = PostManager.OtherOS;
		finishSendAction = null;
		receiveUserLabel.text = "To " + PostManager.FriendCityData.GetUserName();
		OpenStampSend();
	}

	public void OpenStampSend()
	{
		sendUserLabel.text = "From " + SaveData.instance.data.userName;
		var id = SaveData.instance.data.favoriteAnimalId;
		// Players with no favorite animal show animal 1.
		if (id <= 0)
		{
			id = 1;
		}
		CatManager.SetImageNGUI(favoriteIcon, id);
		// Reset so the preview stays hidden until this open finishes.
		isOpenCompleteSendStamp = false;

		// If the fetch fails, the window does not open; when a fetch is already pending this call
		// returns, and the pending fetch opens the window on success.
		if (StampShopWindow.StampShopData == null)
		{
			if (isConnect)
			{
				return;
			}
			isConnect = true;
			var jo = JsonManager.Create(URL.GetStampShop,
				SuccessGetStampShop,
				(r) => { isConnect = false; },
				null, new object[]{
					PostDeviceId, Global.deviceId
				});
			jo.Start();
		}
		else
		{
			CreateStampList(StampShopWindow.StampShopData);
			sendStampWindow.openFlag = true;
		}
	}

	private void SuccessGetStampShop(JsonOperation jo)
	{
		isConnect = false;
		if (jo == null)
		{
			return;
		}
		var json = jo.GetJson<StampShopWindow.StampShopJson>();
		if (json == null)
		{
			return;
		}
		StampShopWindow.StampShopData = json;
		CreateStampList(json);
		sendStampWindow.openFlag = true;
	}

	private void CreateStampList()
	{
		CreateStampList(StampShopWindow.StampShopData);
	}

	private void CreateStampList(StampShopWindow.StampShopJson stampShopJson)
	{
		if (stampShopJson == null)
		{
			return;
		}
		var defaultStamp = StampShopWindow.GetDefaultStampDto();
		var buyStamp = StampShopWindow.GetStampDto(stampShopJson.buyStampList);
		// The preview is hidden while the list and the preview are rebuilt.
		stampParent.SetActive(false);

		for (int i = 0, max = buyStamp.Count; i < max; i++)
		{
			if (!defaultStamp.Contains(buyStamp[i]))
			{
				defaultStamp.Add(buyStamp[i]);
			}
		}

		// The first stamp that initializes becomes the selection, so the list opens with its first
		// shown item checked; if none initializes, currentStamp stays 0 and SendStamp refuses to
		// send.
		currentStamp = 0;
		stampItemBase.gameObject.SetActive(true);
		for (int i = 0, max = defaultStamp.Count; i < max; i++)
		{
			if (stampItemList.Count <= i)
			{
				var item = Instantiate(stampItemBase);
				item.transform.SetParent(stampItemBase.transform.parent, false);
				item.clickAction = ClickStampItem;
				stampItemList.Add(item);
			}
			if (!stampItemList[i].InitializeList(defaultStamp[i]))
			{
				stampItemList[i].gameObject.SetActive(false);
				continue;
			}
			if (currentStamp == 0)
			{
				currentStamp = stampItemList[i].id;
			}
			stampItemList[i].SetCheck(currentStamp == stampItemList[i].id);
			stampItemList[i].gameObject.SetActive(true);
		}
		for (int i = defaultStamp.Count, max = stampItemList.Count; i < max; i++)
		{
			stampItemList[i].gameObject.SetActive(false);
		}
		stampItemBase.gameObject.SetActive(false);

		// Old previews are destroyed before the selected stamp's prefab is loaded;
		// CreateCurrentStamp adds the new one once it arrives.
		for (int i = stampParent.transform.childCount - 1; i >= 0; i--)
		{
			DestroyObject(stampParent.transform.GetChild(i).gameObject);
		}
		var loader = new StampLoader(URL.AssetBundle);
		loader.Load(currentStamp, CreateCurrentStamp);
	}

	private void CreateCurrentStamp(GameObject prefab)
	{
		if (prefab == null)
		{
			return;
		}
		var stamp = Instantiate(prefab);
		stamp.transform.SetParent(stampParent.transform, false);
		// Turning the parent off first means it is disabled and re-enabled around the new child
		// when it ends up active; it stays hidden until the open has completed and a stamp is
		// selected.
		stampParent.gameObject.SetActive(false);
		stampParent.gameObject.SetActive(isOpenCompleteSendStamp && currentStamp > 0);

		scrollGrid.Reposition();
	}

	/// <summary>
	/// Selecting a stamp swaps the preview and moves the check mark to the clicked id; null pool
	/// entries are skipped.
	/// </summary>
	private void ClickStampItem(int id)
	{
		currentStamp = id;
		for (int i = stampParent.transform.childCount - 1; i >= 0; i--)
		{
			DestroyObject(stampParent.transform.GetChild(i).gameObject);
		}
		var loader = new StampLoader(URL.AssetBundle);
		loader.Load(currentStamp, CreateCurrentStamp);
		for (int i = 0, max = stampItemList.Count; i < max; i++)
		{
			if (stampItemList[i] == null)
			{
				continue;
			}
			stampItemList[i].SetCheck(currentStamp == stampItemList[i].id);
		}
	}

	public void OpenCompleteSendStamp()
	{
		isOpenCompleteSendStamp = true;
		stampParent.gameObject.SetActive(isOpenCompleteSendStamp && currentStamp > 0);
	}

	public void SendStamp()
	{
		// Nothing is sent while a request is pending or when no stamp is selected.
		if (isConnect || currentStamp <= 0)
		{
			return;
		}
		isConnect = true;
		// The argument array alternates form key and value.
		var jo = JsonManager.Create(URL.SendStamp3,
			SendStampSuccess,
			(r) => { isConnect = false; },
			null, new object[]{
				PostDeviceId, Global.deviceId,
				PostFriendId, replyUserId,
				PostOtherOS, replyOtherOS,
				PostStampId, currentStamp
			});
		jo.Start();
	}

	private bool isConnect = false;
	/// <summary>
	/// Form keys used in the requests above.
	/// </summary>
	private const string PostDeviceId = "deviceId";
	private const string PostFriendId = "friendId";
	private const string PostStampId = "stampId";
	private const string PostOtherOS = "otherOS";

	private void SendStampSuccess(JsonOperation jo)
	{
		isConnect = false;
		// A reply that does not parse leaves the window open with the flag already cleared, so the
		// player can retry.
		var api = jo.GetJson<FriendManager.FriendInfoJson>();
		if (api == null)
		{
			return;
		}
		CityMissionManager.AddMissionProgress(CityMissionManager.MissionType.SendStamp, 1);
		sendStampWindow.openFlag = false;
		// The reward window opens only when friend points were earned, showing them as, for
		// example, x3.
		if (api.friendPoint > 0)
		{
			stampRewardWindow.openFlag = true;
			stampRewardLabel.text = "x" + api.friendPoint.ToString();
		}

		if (replyUserId == PostManager.UserId && replyOtherOS == PostManager.OtherOS)
		{
			// -1 is written only when the recipient matches PostManager's current user and OS.
			PostManager.SendStampRewardNum = -1;
		}
		// Clearing the cached shop data makes the next open fetch it again.
		StampShopWindow.StampShopData = null;
		if (finishSendAction != null)
		{
			finishSendAction(api.visitedFlag == 1, api.receiveReward);
		}
	}

	[SerializeField] private MessageWindow stampRewardWindow = null;
	[SerializeField] private UILabel stampRewardLabel = null;

	public void ClickStampShopButton()
	{
		// Passes the parameterless overload, which rebuilds from StampShopWindow.StampShopData as
		// it stands when the callback runs.
		stampShopWindow.Open(CreateStampList);
	}

	[SerializeField] private StampShopWindow stampShopWindow = null;
}
