/*
 * Shows an item received from another user, with its icon and the sender's name, and credits one
 * of that item to the city stock. Visit jumps to the sender by user id.
 */
using UnityEngine;

public class RequestGetItem : MonoBehaviour {
	[SerializeField]
	private UISprite itemIcon;
	[SerializeField]
	private UILabel nameLabel;

	private PostManager.ReceiveData receiveData;

	public void Init(PostManager.ReceiveData receiveData){
		this.receiveData = receiveData;

		itemIcon.atlas = MainManager.instance.atlasList.GetItemAtlas(SaveData.instance.GetMstItem(receiveData.mstId));
		itemIcon.spriteName = "item_" + receiveData.mstId;

		nameLabel.text = receiveData.GetUserName();

		// The credit happens on every Init call, so initialising twice with the same data adds
		// two.
		SaveData.instance.AddItemCity(receiveData.category, receiveData.mstId, 1, false);
	}

	public void Visit(){
		if (receiveData == null) {
			return;
		}

		PostManager.VisitFromUserId(receiveData.userId, 0);
	}
}
