/*
 * A single present row. Clicking it sends this row's present id and the device id to the claim
 * endpoint; on success it grants the item through BuyDiamondWindow.GetItem and marks the row
 * claimed with Hide. The isConnect flag blocks further claims until a success or failure reply
 * arrives.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class GiftIndex : MonoBehaviour {
	public UILabel textLabel;
	public UILabel insertTimeLabel;
	public UILabel getTimeLabel;
	public UILabel getCountLabel;
	public UISprite icon;
	public UISprite background;
	public TouchMessage getButton;
	public int id			= 0;
	public int presentType	= 0;
	public int elementId	= 0;
	public int elementVolume= 0;
	public int isPending	= 0;
	
	public bool getFlag = false;
	
	private JsonOperation jsonOperation;
	
	private bool isConnect = false;
	
	private void Start(){
		UILabel label = null;
		if(getButton != null){
			label = getButton.GetComponentInChildren<UILabel>();
		}
		if(label != null){
			label.text = LocalizationCustom.Get("302", LocalizationCustom.LocalizeType.Button);
		}
	}
	
	private void Update(){
	}
	
	private void OnClick(){
		GetGift();
	}
	
	private void GetGift(){
		if(isConnect)return;
		isConnect = true;
		
		jsonOperation = JsonManager.Create(URL.RequestPresentItem
			,	delegate(JsonOperation jo) {
					BuyDiamondWindow.GetItem(
						(BuyDiamondWindow.Category)presentType,
						elementId,
						elementVolume,
						0,
						false
					);
					Hide();
					isConnect = false;
				}
			,	delegate(JsonOperation jo) {
					isConnect = false;
				}
			,	null
			,	"device_id"	, Global.deviceId
			,	"present_id", id.ToString()
			);
		jsonOperation.Start();
		
		// The present badge drops by one as soon as the request starts, before any reply, so a
		// failed claim still lowers it.
		UINotice.SetNoticeMinusOne(UINoticeType.Present);
	}
	
	public void Hide(){
		// The claimed look is a half-grey tint with the button removed; GiftWinodw also applies it
		// to every history row.
		icon.color			= new Color(0.5f, 0.5f, 0.5f, 1.0f);
		background.color	= new Color(0.5f, 0.5f, 0.5f, 1.0f);
		Destroy(getButton.gameObject);
		getFlag = true;	// 受取済み.
	}
}
