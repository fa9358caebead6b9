/*
 * Adds experience to the save data, detects a change of user level, and fills the level-up window
 * with the old and new levels plus a centred row of unlock icons. AddExp either opens the window
 * at once or stores a delay in openDelay, which Update counts down before calling LevelUp; both
 * paths play the sound and set the window's open flag. AddExp also stores the new level in
 * currentLevel, which the last method later reads to decide whether to open a URL window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityLevelUpManager : MonoBehaviour
{
	[SerializeField]
	private MessageWindow messageWindow;
	[SerializeField]
	private UILabel text;
	[SerializeField]
	private GameObject noReleaseObject;
	[SerializeField]
	private GameObject releaseObject;
	[SerializeField]
	private GameObject buildingLimit;
	[SerializeField]
	private GameObject treeLimit;
	[SerializeField]
	private GameObject cropLimit;
	[SerializeField]
	private GameObject extensionLimit;
	[SerializeField]
	private UILabel extensionLimitNum;
	private const float OffsetX = 120.0f;
	private float openDelay;
	// 解放レベルのドリーム未進呈用のドリーム所持数.
	private const int diamondVolume = 5;

	private int currentLevel = -1;

	public bool GetWindowActive()
	{
		// With no window assigned, this reports inactive instead of throwing.
		if (messageWindow == null)
		{
			return false;
		}

		return messageWindow.GetWindowActiveInHierarchy();
	}

	public void AddExp(int exp, float openDelay = 0)
	{
		// The level is read before and after adding exp; the window logic below runs only when
		// both records exist and their ids differ.
		Mst_User_Level beforeLevel = SaveData.instance.GetLevel().currentLevel;
		SaveData.instance.data.trainingExp += exp;

		int max = 0;
		// The clamp applies only when GetExpMax reports a maximum; otherwise exp is left as added.
		if (SaveData.instance.GetExpMax(ref max))
		{
			// 最大値補正
			if (SaveData.instance.data.trainingExp > max)
			{
				SaveData.instance.data.trainingExp = max;
			}
		}		

		Mst_User_Level afterLevel = SaveData.instance.GetLevel().currentLevel;
		if (beforeLevel != null
			&& afterLevel != null
			&& beforeLevel.id != afterLevel.id)
		{
			this.currentLevel = afterLevel.id;

			// Takes the new extended_lv only when it rose, e.g. 2 to 3 gives 3 while 3 to 3 gives
			// 0; only whether the result is positive is used below.
			int extensionTime = afterLevel.extended_lv - beforeLevel.extended_lv > 0 ? afterLevel.extended_lv : 0;

			this.buildingLimit.SetActive(false);
			this.treeLimit.SetActive(false);
			this.cropLimit.SetActive(false);
			this.extensionLimit.SetActive(extensionTime > 0);
			this.extensionLimitNum.text = "1";

			// Counts the visible icons so the row can be centred.
			int limitNum = 0;
			if (this.buildingLimit.activeSelf)
			{
				limitNum++;
			}
			if (this.treeLimit.activeSelf)
			{
				limitNum++;
			}
			if (this.cropLimit.activeSelf)
			{
				limitNum++;
			}
			if (this.extensionLimit.activeSelf)
			{
				limitNum++;
			}

			this.text.text = "Lv." + beforeLevel.id + " → Lv." + afterLevel.id + string.Empty;

			if (limitNum > 0)
			{
				this.text.text += "\n" + LocalizationCustom.Get("61");
				this.noReleaseObject.SetActive(false);
				this.releaseObject.SetActive(true);

				Vector3 limitPos = Vector3.zero;
				List<GameObject> limits = new List<GameObject>();
				limits.Add(this.buildingLimit);
				limits.Add(this.treeLimit);
				limits.Add(this.cropLimit);
				limits.Add(this.extensionLimit);
				int index = 0;
	
				// Inactive or missing icons are skipped, and index counts only the shown ones.
				for (int i = 0, max2 = limits.Count; i < max2; i++)
				{
					if (limits[i] == null || limits[i].activeSelf == false)
					{
						continue;
					}

					// Spaces icons 120 units apart around zero: for two icons x is -60 then 60,
					// for three it is -120, 0, 120.
					limitPos.x = -60.0f * (limitNum - 1) + (index * OffsetX);
					index++;

					limits[i].transform.localPosition = limitPos;
				}
			}
			else
			{
				this.noReleaseObject.SetActive(true);
				this.releaseObject.SetActive(false);
			}

			//ウィンドウ演出
			if (openDelay > 0)
			{
				// A positive delay defers opening to Update; a zero or negative one opens the
				// window now.
				this.openDelay = openDelay;
			}
			else
			{
				LevelUp();
			}

			// ショップ通知
			List<Mst_Building> buildingList = SaveData.instance.buildingList;
			bool n = false;
			// The shop notice is turned on if any building unlocks at exactly the new level, and
			// off otherwise.
			for (int i = 0, max2 = buildingList.Count; i < max2; i++)
			{
				if (buildingList[i].release_lv == this.currentLevel)
				{
					n = true;
					break;
				}
			}
			// The diamond bonus after this is added once per call that changes the level, even
			// when several levels are passed at once.
			UINotice.SetNotice(UINoticeType.Shop, n);

			// ドリーム所持数を増やす.
			SaveData.instance.data.diamondPoint += diamondVolume;
		}
	}
	
	void Update()
	{
		// A positive openDelay means an opening is pending; it is reset to 0 so LevelUp fires only
		// once.
		if (this.openDelay > 0)
		{
			this.openDelay -= Time.deltaTime;

			if (this.openDelay <= 0)
			{
				this.openDelay = 0;
				//ウィンドウ演出
				LevelUp();
			}
		}
	}
	
	// レベルアップしたので演出を始める
	void LevelUp()
	{
		// Shared end of both opening paths; it also raises chancePoint to at least 5 without
		// lowering a higher value.
		this.messageWindow.openFlag = true;
		SoundManager.PlaySE("CityLevelUp");

		//タップミッション用レベルを５以上にさせる
		if (SaveData.instance.data.chancePoint < 5)
		{
			SaveData.instance.data.chancePoint = 5;
		}
	}

	public void CheckReview()
	{
		// Does nothing while the feature flag is off.
		if (DiamondShop.ReviewLevel == false)
		{
			return;
		}

		bool isUrl = false;
		int reviewNum = DiamondShop.ReviewLevelNum;
		int next = (DiamondShop.ReviewLevelNo ? DiamondShop.ReviewLevelNoNext : DiamondShop.ReviewLevelNext);

		// Matches the base level and every next-th level after it: with base 10 and next 5, levels
		// 10, 15 and 20 match but 12 does not.
		if (this.currentLevel == reviewNum)
		{
			isUrl = true;
		}
		else if (this.currentLevel > reviewNum && (this.currentLevel - reviewNum) % next == 0)
		{
			isUrl = true;
		}

		if (isUrl)
		{
			// The title is the Japanese one when LocalizationCustom reports Japanese, otherwise
			// the English one.
			CageWindowManager.OpenReviewWindow(DiamondShop.ReviewLevelURL, (LocalizationCustom.Japanese() ? DiamondShop.ReviewLevelTitleJP : DiamondShop.ReviewLevelTitleEN), false);
		}
	}
}
