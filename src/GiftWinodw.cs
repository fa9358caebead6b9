/*
 * A window with two present tabs: unclaimed gifts from GetList and the claimed history from
 * GetHistory, each fetched with the device id. historyFlag records which tab is active. Each tab
 * switch destroys that tab's old rows, hides the other tab's rows and resets the scroll panel to
 * the position captured in Start. The success callback then clones the hidden template
 * indexOriginal into rows through CreateIndex. Start must capture the defaults before its first
 * GetList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ObveZa.MonoBehaviour.WWW.Json;

public class GiftWinodw : MonoBehaviour
{
	/// <summary>
	/// Captured once in Start and restored on every tab switch, so a rebuilt list starts scrolled
	/// to the top.
	/// </summary>
	private Vector3 draggablePanelDefaultPosition;
	private Vector2 draggablePanelDefaultClipOffset;
	
	public UIPanel draggablePanel;
	
	public UISprite giftTabSprite;
	public UISprite recordTabSprite;
	public UISprite newsTabSprite;
	
	public UILabel giftTabLabel;
	public UILabel recordTabLabel;
	
	public MessageWindow messageWindow;
	
	public GiftIndex indexOriginal;
	private List<GiftIndex> indexList = new List<GiftIndex>();
	private List<GiftIndex> indexHistoryList = new List<GiftIndex>();
	
	private JsonOperation jsonOperation;
	
	/// <summary>
	/// Vertical spacing of rows: a row added when the list already holds 2 rows sits 2 × 105 = 210
	/// units below the template.
	/// </summary>
	private const float indexHeight = 105f;
	
	/// <summary>
	/// Starts true so the first GetList passes its guard; true means the history tab is current.
	/// </summary>
	private bool historyFlag = true;
	
	[SerializeField]
	private GameObject presentScroll; // プレゼント処理に使うスクロールビュー
	[SerializeField]
	private GameObject newsScroll; // お知らせに使用するスクロールビュー.

	///////////////////////////////////////
	// クラス宣言.
	///////////////////////////////////////

	[Serializable]
	public class Data
	{
		private int page_max;
		public Present[] present_list;

		[Serializable]
		public class Present
		{
			public int id;
			public int userId;
			public int senderId;
			public int presentType;
			public int elementId;
			public int elementVolume;
			public int isPending;			// 運用のみで使われる.
			public string insertDatetime;
			public string presentGetTime;
			public string userMessage;
		}
	}

	///////////////////////////////////////
	// クラス宣言終わり.
	///////////////////////////////////////

	private void Start(){
		// The template stays hidden and serves only as the source for clones.
		if(indexOriginal.gameObject.activeSelf){
			indexOriginal.gameObject.SetActive(false);
		}
		draggablePanelDefaultPosition	= draggablePanel.transform.localPosition;
		draggablePanelDefaultClipOffset	= draggablePanel.clipOffset;
		
		GetList();
	}
	
	private void ChangeTabColor(){
		// The active tab is white and the others are grey; while presentScroll is inactive, both
		// present tabs are grey.
		giftTabSprite.color		= ((historyFlag || !presentScroll.activeSelf) ? Color.gray : Color.white);
		recordTabSprite.color	= ((!historyFlag || !presentScroll.activeSelf) ? Color.gray : Color.white);
		newsTabSprite.color		= Color.gray;
	}
	
	private void GetList(){
		// Re-selecting the unclaimed tab while it is already showing does nothing, so the list is
		// not refetched.
		if(!historyFlag && presentScroll.activeSelf)return;
		historyFlag = false;
		presentScroll.SetActive(true);
		newsScroll.SetActive(false);
		
		ChangeTabColor();
		
		for(int i = 0; i < indexList.Count; i++){
			Destroy(indexList[i].gameObject);
		}
		indexList.Clear();
		
		// Disabling the spring stops a running scroll animation from moving the panel after the
		// reset below.
		if(draggablePanel.GetComponent<SpringPanel>() != null){
			draggablePanel.GetComponent<SpringPanel>().enabled = false;
		}
		
		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipOffset = draggablePanelDefaultClipOffset;
		
		HideIndexList(indexHistoryList);
		
		jsonOperation = JsonManager.Create(URL.RequestPresentList,
				GetListSuccess
			,	"device_id"	, Global.deviceId
			);
		jsonOperation.Start();
	}
	
	private void GetListSuccess(JsonOperation jo) {
		Data data = jo.GetJson<Data>();
		CreateIndex(data, indexList);
		// A reply that comes after the player has moved to the other tab stays hidden.
		if(historyFlag)HideIndexList(indexList);
		
		int getCount = 0;
		// The badge count is the number of rows without getFlag set.
		for(int i = 0; i < indexList.Count; i++){
			indexList[i].getTimeLabel.text = string.Empty;
			if(!indexList[i].getFlag){
				getCount++;
			}
		}
		
		UINotice.SetNotice(UINoticeType.Present, getCount);
		
		// The flag is set to 1 when the list has rows; it is never cleared here.
		if(indexList.Count > 0) {
			// 少なくともプレゼントアイテムが一つゲットできていない場合 -- 表示-
			PlayerPrefs.SetInt("plesentIconActive", 1);
		}
	}
	
	
	/*
		[受取済み]リスト取得.
	*/
	private void GetHistory(){
		// Mirrors GetList's guard for the history tab.
		if(historyFlag && presentScroll.activeSelf)return;
		historyFlag = true;
		presentScroll.SetActive(true);
		newsScroll.SetActive(false);
		
		ChangeTabColor();
		
		for(int i = 0; i < indexHistoryList.Count; i++){
			Destroy(indexHistoryList[i].gameObject);
		}
		indexHistoryList.Clear();
		
		if(draggablePanel.GetComponent<SpringPanel>() != null){
			draggablePanel.GetComponent<SpringPanel>().enabled = false;
		}
		
		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipOffset = draggablePanelDefaultClipOffset;
		
		HideIndexList(indexList);
		
		jsonOperation = JsonManager.Create(URL.RequestPresentHistory,
			GetHistorySuccess,
			"device_id"	, Global.deviceId
		);
		jsonOperation.Start();
	}
	
	private void GetHistorySuccess(JsonOperation jo) {
		Data data = jo.GetJson<Data>();
		
		CreateIndex(data, indexHistoryList);
		
		for(int i = 0; i < indexHistoryList.Count; i++){
			// Every history row is shown as claimed, and its insert time is cleared so only the
			// get time remains.
			indexHistoryList[i].Hide();
			indexHistoryList[i].insertTimeLabel.text = string.Empty;
		}
		// A reply that comes after the player has switched back to the unclaimed tab stays hidden.
		if(!historyFlag)HideIndexList(indexHistoryList);
	}
	
	private void HideIndexList(List<GiftIndex> hideIndexList){
		for(int i = 0, max = hideIndexList.Count; i < max; i++){
			// Unity's == treats destroyed rows as null, so they are skipped.
			if(hideIndexList[i] == null)continue;
			hideIndexList[i].gameObject.SetActive(false);
		}
	}
	
	private void CreateIndex(Data data, List<GiftIndex> indexList){
		// After the window is destroyed, Unity's == makes this equal null, so a late reply builds
		// no rows.
		if(this == null){
			return;
		}
		
		if(data == null		//nullチェック.
		|| data.present_list == null){
			return;
		}
		
		for(int i = 0; i < data.present_list.Length; i++){
			GiftIndex index				= (GiftIndex)Instantiate(indexOriginal);
			index.transform.parent		= indexOriginal.transform.parent;
			index.transform.localScale	= indexOriginal.transform.localScale;
			// The offset uses the count before Add, so rows stack downward in arrival order.
			index.transform.localPosition = indexOriginal.transform.localPosition + Vector3.down * indexHeight * indexList.Count;
			index.gameObject.SetActive(true);
			index.textLabel.text			= data.present_list[i].userMessage;
			index.insertTimeLabel.text		= data.present_list[i].insertDatetime;
			index.getTimeLabel.text			= data.present_list[i].presentGetTime;
			index.id						= data.present_list[i].id;
			index.presentType				= data.present_list[i].presentType;
			index.elementId					= data.present_list[i].elementId;
			index.elementVolume				= data.present_list[i].elementVolume;
			index.getCountLabel.text		= index.elementVolume.ToString();
			
			BuyDiamondWindow.SetSpriteName(
				index.icon,
				(BuyDiamondWindow.Category)index.presentType,
				index.elementId,
				false
			);
			
			// An empty sprite name means the item type has no icon; the row is shown as not
			// supported and its claim button is removed.
			if(string.IsNullOrEmpty(index.icon.spriteName)){
				BuyDiamondWindow.NotSupport(index.icon, index.textLabel);
				Destroy(index.getButton.gameObject);
			}
			
			indexList.Add(index);
		}
	}
	
	private void ClickOpenButton(){
		giftTabLabel.text = LocalizationCustom.Get("37", LocalizationCustom.LocalizeType.Button);
		recordTabLabel.text = LocalizationCustom.Get("74", LocalizationCustom.LocalizeType.Button);
		
		// Opening always targets the unclaimed tab; if that tab is already showing, GetList's
		// guard makes this call a no-op.
		messageWindow.openFlag = true;
		
		GetList();
	}
}
