/*
 * Drives the header shown while visiting another player's home. Each frame it copies visit state
 * held in PostManager onto its buttons, and it can return the player home or run floor voting.
 * Voting goes through ChangeVoteMode to show the floor arrows, SelectVoteFloor to pick and preview
 * a floor, then VoteFloor to send the request. The success handler shows the reward, closes the
 * windows and toggles vote mode back. The isConnect flag is shared by VoteFloor and both request
 * callbacks so that only one vote request is in flight.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class VisitHeader : MonoBehaviour {

	[SerializeField]
	private UILabel visitUserNameLabel;

	[SerializeField]
	private GameObject addFriendButton;

	[SerializeField]
	private GameObject evaluationButton;

	[SerializeField]
	private GameObject evaluationReward;

	[SerializeField]
	private GameObject stampButton;

	[SerializeField]
	private GameObject stampReward;

	[SerializeField]
	private TweenPosition[] tweens;

	[SerializeField]
	private MessageWindow popularityWindow;

	[SerializeField]
	private MessageWindow finishVoteWindow;

	[SerializeField]
	private PopularityFloorItem[] popularityFloorItems;

	[SerializeField]
	private UILabel voteRewardLabel;

	private int voteFloorId;

	private const string PostDeviceId = "deviceId";
	private const string PostFriendId = "friendId";
	private const string PostFloorId = "floorId";
	private const string PostOtherOS = "otherOS";

	private bool isConnect;

	[SerializeField]
	private StampShopWindow stampShopWindow;

	private void Start() {

		// Outside visit mode the header hides itself and the name label is never filled.
		gameObject.SetActive(PostManager.VisitMode);

		if(PostManager.VisitMode) {

			visitUserNameLabel.text = PostManager.FriendCityData.GetUserName();
		}
	}

	public void ReturnMyHome() {

		// Runs before UserId is reset to 0 below, since it passes the visited user's id.
		FriendManager.StrokeAnimal(PostManager.UserId, PostManager.OtherOS);

		PostManager.UserId = 0;
		PostManager.VisitMode = false;

		if(ShareroomManager.ShareroomMode) {

			SceneManager2.instance.Load("Shareroom");

		} else if(ShowroomManager.ShowroomMode) {

			SceneManager2.instance.Load("Showroom");

		} else {

			SceneManager2.instance.Load("Cage");
		}
	}

	private void Update() {

		if(PostManager.VisitMode) {

			addFriendButton.SetActive(!PostManager.IsFriend);

			// A reward count of -1 hides the button, 0 shows it without the reward badge, and any
			// positive count shows both; the stamp pair follows the same rule.
			evaluationButton.SetActive(PostManager.VoteRewardNum >= 0);

			evaluationReward.SetActive(PostManager.VoteRewardNum > 0);

			stampButton.SetActive(PostManager.SendStampRewardNum >= 0);

			stampReward.SetActive(PostManager.SendStampRewardNum > 0);
		}
	}

	public void ChangeVoteMode() {

		PostManager.VoteMode = !PostManager.VoteMode;

		for(int i = 0, max = tweens.Length; i < max; i++) {

			// Each tween plays forward when entering vote mode and back when leaving it.
			tweens[i].Play(PostManager.VoteMode);
		}

		if(ExtensionManager.Instance != null) {

			ExtensionManager.Instance.SetFloorArrow(PostManager.VoteMode);
		}
	}

	public void SelectVoteFloor(int floorId) {

		voteFloorId = floorId;

		var extensionList = SaveData.instance.GetExtensionFloorList(true);

		for(int i = 0, max = popularityFloorItems.Length; i < max; i++) {

			// A floor counts as released when it appears in the extension list; only the chosen
			// floor's item gets 1, every other item gets 0.
			var release = extensionList.IndexOf(popularityFloorItems[i].floorId) >= 0;

			popularityFloorItems[i].SetInfo(release, floorId == popularityFloorItems[i].floorId ? 1 : 0);
		}

		popularityWindow.openFlag = true;
	}

	public void VoteFloor() {

		if(isConnect) {

			return;
		}

		isConnect = true;

		// The trailing arguments are key/value pairs; the failure callback only clears isConnect
		// so the player can vote again.
		var jsonOperation = JsonManager.Create(
			URL.VoteFloor2,
			ClearPopularitySuccess,
			r => isConnect = false,
			null,
			PostDeviceId, Global.deviceId,
			PostFriendId, PostManager.UserId,
			PostOtherOS, PostManager.OtherOS,
			PostFloorId, voteFloorId
		);

		jsonOperation.Start();
	}

	private void ClearPopularitySuccess(JsonOperation jo) {

		isConnect = false;

		StampShopWindow.StampShopData = null;

		voteRewardLabel.gameObject.SetActive(PostManager.VoteRewardNum > 0);

		if(voteRewardLabel.gameObject.activeSelf) {

			// Read before the count is set to -1 below, so a count of 3 shows "x3".
			voteRewardLabel.text = "x" + PostManager.VoteRewardNum.ToString();
		}

		PostManager.VoteRewardNum = -1;

		popularityWindow.openFlag = false;
		finishVoteWindow.openFlag = true;

		// Toggles vote mode again, turning it off when the vote was started from vote mode.
		ChangeVoteMode();
	}

	public void OpenStampShop() {

		stampShopWindow.Open();
	}
}
