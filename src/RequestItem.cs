/*
 * One item-request slot. Init locks it when supportNum is below the threshold for its index and
 * shows either a lock or a "remaining to unlock" hint. It then loads the saved request for the
 * slot. Update re-reads that saved data each frame and shows a countdown while a request runs.
 * Select forwards to PostManager, and SelectCheck highlights the slot only when it is the one
 * passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequestItem : MonoBehaviour {
	private PostManager postManager;
	[SerializeField]
	private BoxCollider boxCllider;
	[SerializeField]
	private GameObject selectObject;
	[SerializeField]
	private GameObject lockObject;
	[SerializeField]
	private GameObject conditionObject;
	[SerializeField]
	private GameObject requestObject;
	[SerializeField]
	private UILabel conditionNumLabel;
	[SerializeField]
	private UISprite requestIcon;
	[SerializeField]
	private UILabel restTimeLabel;

	public int index;
	private bool selectFlag;
	private bool lockFlag;

	//アイテム依頼ができる数の開放リスト、ラスト差分の計算あり
	static readonly List<int> LockNumList = new List<int>(){0, 0, 100, 400,};
	/// <summary>
	/// Scans from the highest threshold down and returns the first index whose threshold is met.
	/// With supportNum 150, index 3 (400) fails and index 2 (100) passes, giving 2. With supportNum
	/// 0 it gives 1, because index 1 also needs 0.
	/// </summary>
	public static int GetSlotCount(){
		for (int i = LockNumList.Count - 1; i >= 0; i--) {
			if (LockNumList[i] <= SaveData.instance.data.supportNum) {
				return i;
			}
		}
		return 0;
	}

	private Data data;
	private Mst_Item item;

	[System.Serializable]
	public struct Data {
		public int mstId;
		public int index;
		public float time;
		public bool change;

		public Data(int mstId, int index, float time){
			this.mstId = mstId;
			this.index = index;
			this.time = time;
			this.change = false;
		}

		/// <summary>
		/// Data is a struct, so this edits whichever copy it is called on and returns it; the
		/// caller must store the result. For example, time 30 with Change(45) clamps to 0.
		/// </summary>
		public Data Change(float minusTime){
			time -= minusTime;
			if (time < 0.0f) {
				time = 0.0f;
			}
			change = true;
			return this;
		}
	}

	public bool Init(PostManager postManager, int index, bool prevLockFlag){
		this.postManager = postManager;
		this.index = index;

		// index must be 0 to 3, or the list lookup throws.
		lockFlag = SaveData.instance.data.supportNum < LockNumList[index];

		//次の条件まで
		if (lockObject != null) {
			// The lock shows only when the previous slot is also locked, and the hint only on the
			// first locked slot after an unlocked one, so just the next slot to open shows how far
			// away it is.
			lockObject.SetActive(prevLockFlag && lockFlag);
		}
		if (conditionObject != null) {
			conditionObject.SetActive(!prevLockFlag && lockFlag);
		}
		if (conditionNumLabel != null) {
			// For example, index 3 with supportNum 250 gives 150 followed by the localized suffix.
			// This label is set even on unlocked slots, where its parent object is hidden.
			conditionNumLabel.text = (LockNumList[index] - SaveData.instance.data.supportNum) + LocalizationCustom.Get("772");
		}
			
		//保存してる物から指定
		data = SaveData.instance.GetRequestItemData(index);
		// SetItem changes only the shown item and icon; GetMstId still reports the saved data's
		// id, which Update refreshes each frame.
		SetItem(data.mstId);

		return lockFlag;
	}

	public void SetItem(int mstId){
		item = SaveData.instance.GetMstItem(mstId);

		if (item != null) {
			requestIcon.atlas = MainManager.instance.atlasList.GetItemAtlas(item);
			requestIcon.spriteName = "item_" + item.id;
			requestIcon.gameObject.SetActive(true);
		} else {
			requestIcon.gameObject.SetActive(false);
		}
	}

	public int GetMstId(){
		return data.mstId;
	}

	public int GetSlotId(){	//インデックスはデータベースの存在をサポートされないような値にする
		// Slot 0 is reported as 1.
		return data.index + 1;
	}

	public bool GetSpriteActive(){
		return requestIcon.gameObject.activeInHierarchy;
	}

	void Update(){
		data = SaveData.instance.GetRequestItemData(index);
		float remainingTime = data.time;
		bool request = 0.0f < remainingTime && !lockFlag;
		//依頼中
		if (request) {
			// For example, 3725 seconds gives 1, 2 and 5, shown as "01:02:05".
			int hour = (int)(remainingTime / 3600.0f) % 60;
			int minute = (int)(remainingTime / 60.0f) % 60;
			int seconds = (int)(remainingTime) % 60;
			restTimeLabel.text = hour.ToString("00") + ":" + minute.ToString("00") + ":" + seconds.ToString("00");
		}
		// The collider is off while a request counts down, so the slot cannot be tapped until it
		// ends. A locked slot never shows the countdown.
		boxCllider.enabled = !request;
		requestObject.SetActive(request);
	}

	public void Select(){
		if (lockFlag) {
			return;
		}

		postManager.Select(this);
	}

	public void SelectCheck(RequestItem currentRequestItem){
		selectFlag = currentRequestItem == this;
		selectObject.SetActive(selectFlag);
	}
}
