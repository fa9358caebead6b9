/*
 * Runs one achievement row in the UI. Every frame it asks the manager to fill the row from its
 * achievement data, and for play-time achievements it rewrites the progress label in whole hours.
 * GetItem grants the reward once and shows it in the manager's item window. It then swaps the
 * claim button for the cleared label, stores the next id for this achievement type and passes the
 * row back to the manager's frame list.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class AchieveBase : MonoBehaviour {
	public AchieveManager.Achieve achieve;
	public AchieveManager achieveManager;
	public UISprite frameSprite;
	public UISprite itemSprite;
	public UILabel itemLabel;
	public UILabel clearLabel;
	public UILabel conditionLabel;
	public UILabel conditionNumLabel;
	public UILabel getButtonLabel;
	public GameObject getButton;

	public bool lockFlag;
	public bool clearFlag;
	public bool getFlag;

	public bool getItem;

	private void GetItem() {
		// getItem blocks a second grant, and nothing here resets it.
		if(getItem) return;
		getItem = true;
		BuyDiamondWindow.GetItem(achieve.itemCategory, achieve.itemId, achieve.itemNum, 0, true);
		BuyDiamondWindow.SetSpriteName(achieveManager.getItemSprite, achieve.itemCategory, achieve.itemId, false);
		achieveManager.getItemNum.text = "x" + achieve.itemNum;
		achieveManager.getItemWindow.openFlag = true;
		clearLabel.gameObject.SetActive(true);
		getButton.SetActive(false);
		// Stores the id after this one as the saved id for this achievement type.
		AchieveManager.SetAchieveSaveId(achieve.achieveType, achieve.id+1);
		achieveManager.InsertAchieveFrameList(this);
	}

	void Update() {
		if(achieve == null) return ;

		//実績コンポーネントの内容をセット
		achieveManager.SetAchieveFrameContents(this, achieve);

		//プレイ時間の内容だけ変わるので更新
		if (achieve.achieveType == AchieveManager.AchieveType.PlayTime) {
			if (clearFlag) {
				conditionNumLabel.text = achieve.conditionNum + LocalizationCustom.Get("254", LocalizationCustom.LocalizeType.Normal);
			} else {
				System.TimeSpan timespan = new System.TimeSpan(0, 0, 0, 0, 0);
				timespan = System.TimeSpan.FromSeconds((int)SaveData.instance.data.playTime);

				// Total hours are days times 24 plus hours, with minutes and seconds dropped. For
				// example, 93,600 s is 1 day 2 h, which gives 26.
				float Time = timespan.Hours;

				if (timespan.Days > 0) Time += (float)timespan.Days * 24;

				conditionNumLabel.text = Time + "/" + achieve.conditionNum + LocalizationCustom.Get("254", LocalizationCustom.LocalizeType.Normal);
			}
		}
	}



}
