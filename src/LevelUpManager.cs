/*
 * Runs the level-up flow. LevelUp checks the total stars against the next level's threshold and
 * sets levelUp once. Create fills in the level-up window, grants the next level's diamond or coin
 * reward, raises chancePoint to at least 5, increments the level and saves. Open, Close and Finish
 * show and hide the window behind a blocking panel. CheckUnlock shows the unlock message for the
 * first LevelUnlock entry that matches the current level.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelUpManager : MonoBehaviour
{
	/// <summary>
	/// Each entry describes what unlocks at one level: localization keys for the text and sprite,
	/// an object to show, and a message to send with a string parameter.
	/// </summary>
	[System.Serializable]
	public class LevelUnlock
	{
		public	int level;
		public	string text;
		public	string spriteName;
		public	GameObject dispObject;
		public	bool delete = false;
		public	GameObject sendObject;
		public	string methodName;
		public	string stringParam;
	}

	public	GameObject	activeFalsePanel;

	public	MessageWindow	levelUpWindow;
	public	UILabel			levelText;
	public	UILabel			itemNumText;

	public	UISprite		itemSprite;

	public	bool	levelUp;

	public	MessageWindow	levelUpUnlockWindow;
	
	public	UISprite		unlockItemSprite;

	[SerializeField]
	private	List<LevelUnlock>	levelUnlockList = new List<LevelUnlock>();

	public	void	LevelUp()
	{
		int hasStar = WorldManager.getStageStarsNumAll();
		// Returns early at maximum level, when there is no next level, or when stars fall short,
		// for example 35 stars against a threshold of 40.
		if (SaveData.instance.levelMax ||
			SaveData.instance.nextLevel == null ||
			hasStar < SaveData.instance.nextLevel.star) {
			return;
		}

		// Once levelUp is set, later calls stop here; this class never sets it back to false.
		if(levelUp)
		{
			return;
		}

		SaveData.instance.LoadLevel();
		levelUp = true;
	}

	private	void	Create()
	{
		levelText.text = SaveData.instance.data.level +
						"　→　" + (SaveData.instance.data.level + 1);

		if(SaveData.instance.nextLevel != null) {
			itemNumText.text = "x " + SaveData.instance.nextLevel.item_num;

			// Other item types still show the count, but change neither the sprite nor the saved
			// totals.
			switch((ORMAccessMst.ItemType)SaveData.instance.nextLevel.item_type)
			{
				case ORMAccessMst.ItemType.Diamond:
					itemSprite.spriteName = "diamond";
					SaveData.instance.data.diamondPoint
						+= SaveData.instance.nextLevel.item_num;
					break;
				case ORMAccessMst.ItemType.Coin:
					itemSprite.spriteName = "coin";
					SaveData.instance.data.coinNum
						+= SaveData.instance.nextLevel.item_num;
					break;
			}

			// Tops chancePoint up to 5; higher values are kept.
			if (SaveData.instance.data.chancePoint < 5)
			{
				SaveData.instance.data.chancePoint = 5;
			}
		}else {
			itemNumText.text = "x 0";
			itemSprite.gameObject.SetActive(false);
		}

		SaveData.instance.data.level ++;
		// Saved with the reward, so a reload neither loses the level nor grants the reward again.
		SaveData.instance.Save();

		// LoadLevel runs after the increment and the save, so it sees the new level.
		SaveData.instance.LoadLevel();
	}
	public void Open() {
		activeFalsePanel.SetActive(true);
		levelUpWindow.Open();

		SoundManager.PlaySE("LevelUp");
	}
	public void Close() {
		levelUpWindow.Close();
	}
	public void Finish() {
		activeFalsePanel.SetActive(false);
	}

	private	void	CheckUnlock()
	{
		bool levelUpFlag = false;

		// Unlock messages appear only when newUser is 1 and catFlag is set.
		if(SaveData.instance.data.newUser == 1 &&
			MainManager.instance.catFlag) {
			for(int i=0,max=levelUnlockList.Count;
				i<max;
				i++) {

				if(levelUnlockList[i] == null)
				{
					continue;
				}

				if(levelUnlockList[i].delete)
				{
					continue;
				}

				if(levelUnlockList[i].level == SaveData.instance.data.level) {
					//ロック解除出現
					levelUpFlag = true;

					levelUpUnlockWindow.text =
						LocalizationCustom.Get(levelUnlockList[i].text,
							LocalizationCustom.LocalizeType.Normal);

					string spriteStr =
						LocalizationCustom.Get(levelUnlockList[i].spriteName,
							LocalizationCustom.LocalizeType.Normal);

					// An empty localized sprite name hides the sprite by setting alpha to 0;
					// nothing here restores that alpha.
					if(string.IsNullOrEmpty(spriteStr)){
						unlockItemSprite.alpha = 0;
					}else{
						unlockItemSprite.spriteName = spriteStr;
						unlockItemSprite.MakePixelPerfect();
					}

					if(levelUnlockList[i].dispObject != null)
					{
						levelUnlockList[i].dispObject.SetActive(true);
					}

					if(levelUnlockList[i].sendObject != null)
					{
						// With DontRequireReceiver, a missing method on the target raises no
						// error.
						levelUnlockList[i].sendObject.SendMessage(
							levelUnlockList[i].methodName,
							levelUnlockList[i].stringParam,
							SendMessageOptions.DontRequireReceiver
						);						
					}

					// Only the first matching entry is shown.
					break;
				}
			}
		}

		if(levelUpFlag) {
			levelUpUnlockWindow.openFlag = true;

			// This runs only when an entry matched: it sets the unlock window's openFlag and
			// empties the level-up window's close callbacks.
			levelUpWindow.closeFinishMethodList.Clear();
		}
	}
}
