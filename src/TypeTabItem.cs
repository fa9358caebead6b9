/*
 * Tab button that picks its sprite from a tab id and category, and on click switches the selected
 * tab of its shop window, or of its box window if no shop is set. Init must run first so tabId is
 * set.
 */
using UnityEngine;

public class TypeTabItem : MonoBehaviour {
	[SerializeField]
	private UISprite tabSprite;
	/// <summary>
	/// Only -1 and 0 use fixed sprite names; any other id is combined with the category.
	/// </summary>
	private int tabId;
	[SerializeField]
	private ShopWindow shopWindow;	//	ショップウィンドウ
	[SerializeField]
	private BoxWindow boxWindow;	//	宝箱ウィンドウ

//****************************************************************
	/// <summary>
	/// TypeTabItem クラスの初期化
	/// </summary>
	/// <param name="tabId">タブID</param>
	/// <param name="category">取り扱いカテゴリ</param>
	/// <param name="selected">選択されたかどうか</param>
//****************************************************************
	public void Init(int tabId, int category, bool selected){
		this.tabId = tabId;
		string spriteName = "bt_detail_tab_";
		if(tabId == -1){ spriteName += "all"; }
		else if(tabId == 0){ spriteName += "use"; }
		else{ spriteName += category.ToString() + "_" + tabId.ToString(); }

		if(selected){ spriteName += "_on"; }
		// Only the fixed tabs get "_en", added after "_on", e.g. "bt_detail_tab_all_on_en".
		if (tabId <= 0)
		{
			if (LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal) != "Japanese")
				spriteName += "_en";
		}
		tabSprite.spriteName = spriteName;
	}

//****************************************************************
	/// <summary>
	/// タブが選ばれた際に呼び出す処理
	/// </summary>
//****************************************************************
	public void OnClick(){
		if(shopWindow != null){ OnClickShop(); }	//	ショップ場合の処理
		else if(boxWindow != null){ OnClickBox(); }	//	宝箱の場合の処理
	}

//****************************************************************
	/// <summary>
	/// ショップで選ばれたとき
	/// </summary>
//****************************************************************
	private void OnClickShop(){
		// Clicking the tab that is already selected skips the rebuild and the sound.
		if(shopWindow.selectTab != tabId){
			shopWindow.selectTab = tabId;
			shopWindow.CreateShopitemList(isJudgeCollaboLabel : true);
			shopWindow.PanelReset();
			SoundManager.PlaySE("ChangeShopCategory");
		}
		// This check runs even when the tab did not change.
		if(shopWindow.nonTab && shopWindow.messageWindow != null){
			shopWindow.messageWindow.openFlag = true;
		}
	}

//****************************************************************
	/// <summary>
	/// 宝箱で選ばれたとき
	/// </summary>
//****************************************************************
	private void OnClickBox(){
		if(boxWindow.selectTab != tabId){
			boxWindow.selectTab = tabId;
			boxWindow.Create(isDetailRefresh:true, isReSelected:true);
			SoundManager.PlaySE("ChangeShopCategory");
		}
	}
}
