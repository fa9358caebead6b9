/*
 * Shows a review prompt, storing its URL and whether it concerns harvesting. Each button closes
 * the window and sets either DiamondShop.ReviewHarvestNo or ReviewLevelNo: OpenURL and No set it
 * true, Later sets it false.
 */
using UnityEngine;

public class ReviewWindow : MonoBehaviour {
	[SerializeField]
	private MessageWindow messageWindow;
	[SerializeField]
	private UILabel message;
	private bool harvest;
	private string url = string.Empty;

	public void OpenReviewWindow(string url, string messageText, bool harvest){
		if (messageWindow == null) {
			return;
		}

		this.url = url;

		messageWindow.openFlag = true;
		if (message != null) {
			message.text = messageText;
		}
		this.harvest = harvest;
	}

	public void OpenURL(){
		// An empty URL does nothing, so no point is given and the window stays open.
		if (string.IsNullOrEmpty(url)) {
			return;
		}

		// The point is saved before the browser opens.
		SaveData.instance.data.diamondPoint++;	//禁止処理と両方あると連打で厳しいか
		SaveData.instance.Save();

		Application.OpenURL(url);

		SetLaterNo(true);
	}

	public void Later(){
		SetLaterNo(false);
	}

	public void No(){
		SetLaterNo(true);
	}

	private void SetLaterNo(bool no){
		if (messageWindow != null) {
			messageWindow.openFlag = false;
		}
		if (harvest) {
			DiamondShop.ReviewHarvestNo = no;
		} else {
			DiamondShop.ReviewLevelNo = no;
		}
	}
}
