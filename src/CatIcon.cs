/*
 * Drives one icon in a cat list that serves either the cage screen, when cageManager is set, or
 * the skill picker, when catSkillSelectWindow is set. Every frame, Update syncs scrolling, the
 * heart scale, a grey tint and the skill labels. SelectCat handles a tap. On a locked cat it shows
 * a description. In coupling mode it toggles the cat in or out of a two-slot pair list. Otherwise
 * it changes the displayed cat, and then clears the new badge. SelectCatSkill either opens the
 * unlock window or records the cat as the skill user.
 */
using UnityEngine;

public class CatIcon : MonoBehaviour {

	public CageManager cageManager;
	public CatManager catManager;
	public UIDragScrollView dragContents;
    public UISprite iconSprite;
	public UISprite checkSprite;
	public UISprite heartSprite;
	public UISprite lockSprite;
	public UISprite babySprite;
	public UISprite loveSprite;
	public UISprite loveMeterSprite;
	public UISprite newSprite;
	public UILabel loveMaxLabel;
	public UILabel nameLabel;
	public int useFlag;

	void Awake()
	{
	}

	/// <summary>
	/// Captured once in Start, so Update can add the window's heartScale offset to this fixed base
	/// each frame instead of compounding the scale.
	/// </summary>
	public Vector3 defaultHeartScale;
	void Start()
	{
		defaultHeartScale = heartSprite.transform.localScale;	
	}	

	void Update()
	{
		// Evaluates as (cageManager present and status window closed) or skill, so skill icons can
		// always be dragged.
		dragContents.enabled = cageManager && !cageManager.catStatusWindow.catStatusWindow.openFlag || skill;

		if(heartSprite.gameObject.activeSelf)
			heartSprite.transform.localScale =  defaultHeartScale + cageManager.catSelectWindow.heartScale;

		if(!lockSprite.gameObject.activeSelf){
			// Cats below scale 1 cannot be paired, so they are tinted grey while coupling. Locked
			// icons keep whatever colour they already have.
			if(cageManager && cageManager.catSelectWindow.couplingFlag && catManager.scale < 1)
				iconSprite.color = Color.grey;
			else
				iconSprite.color = Color.white;
		}			


		UpdateSkill();	
	}

	public void SelectCat()
	{
		//ステータスウィンドウが開いているときには動かない
		//+cagaManagerがないものはスレッドセンターなので大丈夫	
		if(cageManager && cageManager.catStatusWindow.catStatusWindow.openFlag)return;

		if(lockSprite.gameObject.activeSelf)
		{
			string description = string.Empty;

			Mst_Cat cat = SaveData.instance.GetMstCat(catManager.catNo);

			if(cat == null)
			{
				return;
			}

			description = LocalizationCustom.Get(cat.description, LocalizationCustom.LocalizeType.Normal);

            // A stage number of -2 shows a price text chosen by country and a localized button
            // text. Any other stage shows the cat's own description.
            if (cat.stage_no == -2)
            {
                cageManager.catSelectWindow.valueLabel.text = (Global.country.ToLower() == "jp") ? "￥99" :"＄0.99";

                cageManager.DispCatOpenDescription(LocalizationCustom.Get("604", LocalizationCustom.LocalizeType.Button), true);
            }
            else
            {
                cageManager.DispCatOpenDescription(description, false);
            }
		}
		else
		{
			if(cageManager.catSelectWindow.couplingFlag){
				// This matches the grey tint: cats below scale 1 ignore taps in coupling mode.
				if(catManager.scale < 1)return;	
				if(heartSprite.gameObject.activeSelf)
				{
					cageManager.catSelectWindow.RemoveCouplingCatArray(this);
					heartSprite.gameObject.SetActive(false);
				}
				else
				{
					// Assumes couplingCatList has at least two slots. A cat is added only while
					// one slot is empty; otherwise a message is shown.
					if(cageManager.catSelectWindow.couplingCatList[0] == null ||
						cageManager.catSelectWindow.couplingCatList[1] == null)
					{
						heartSprite.gameObject.SetActive(true);
						cageManager.catSelectWindow.AddCouplingCatArray(this);
					}
					else
						cageManager.DispCatOpenDescription(LocalizationCustom.Get("310", LocalizationCustom.LocalizeType.Normal), false);					
				}
			}
			else
			{
				// Cats whose useFlag is either karikari value are not switched to. A message is
				// shown instead.
				if(useFlag == (int)CatManager.UseFlag.karikari
				   || useFlag == (int)CatManager.UseFlag.karikari2){
					cageManager.DispCatOpenDescription(LocalizationCustom.Get("311", LocalizationCustom.LocalizeType.Normal), false);					
				}
				else {			
					if(cageManager.ChangeCatAtlas(catManager.catNo,catManager.identityNo,catManager.scale,catManager.effectId,null))
					{
						MainManager.instance.updateUserOuchiInfo = true;
					}
				}
			}
			// Runs after every unlocked tap that is not rejected by a status window or by the
			// scale check.
			SetNewSprite();
		}
	}	

	public void SetNewSprite()
	{
		// Only icons with identity number 0 clear the new badge.
		if(catManager != null && catManager.identityNo == 0 &&
			cageManager != null && cageManager.catSelectWindow != null && newSprite != null)
		{
			newSprite.gameObject.SetActive(false);
			// Converts catNo to a zero-based index, so catNo 3 clears flag 2.
			cageManager.catSelectWindow.SetNewFlag(catManager.catNo - 1);
		}
	}

	/// <summary>
	/// A locked skill opens the unlock window for this icon. Otherwise the cat is set on the skill
	/// button, the cat list is closed, and the cat's item id and state03 are saved along with the
	/// static UseCat.
	/// </summary>
	private void SelectCatSkill()
	{
		if (catSkillSelectWindow == null)
		{
			return;
		}

		if (skillLockSprite.gameObject.activeSelf)
		{
			if (catSkillUnlockWindow != null)
			{
				catSkillUnlockWindow.OpenUnlockWindow (this);
			}
		}
		else
		{
			catSkillSelectWindow.catSkillButton.SetCat (item, true);
			catSkillSelectWindow.catSelectWindow.openFlag = false;

			catSkillSelectWindow.SaveSkillCatNo = item.item_id;
			catSkillSelectWindow.SaveSkillCatIdentity = item.state03;

			CatSkillSelectWindow.UseCat = item;
		}
	}

	private void UpdateSkill()
	{

		if (catSkillSelectWindow == null)
		{
			return;
		}

		if (item != null &&
			skillLockSprite != null)
		{
			// The skill counts as locked while item.state07 is zero or below, and skillLockObject
			// mirrors that state.
			skillLockSprite.gameObject.SetActive (item.state07 <= 0);
		}

		if (skillLockObject != null)
		{
			skillLockObject.SetActive (skillLockSprite.gameObject.activeSelf);
		}

		if (baloon != null &&
			catSkillUnlockWindow != null)
		{
			// The balloon stays visible until the unlock window's SaveSkillCatTap becomes true.
			baloon.SetActive (!catSkillUnlockWindow.SaveSkillCatTap);
		}

		
		if(SaveData.instance.skillList != null &&
			mstCat != null)
		{
			
			// Skill ids are 1-based. For example, skill_id 1 reads skillList[0], while 0 or an id
			// past the list's end leaves the label empty.
			if(SaveData.instance.skillList.Count > mstCat.skill_id - 1 &&
				mstCat.skill_id - 1 >= 0)
			{
				if (LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Normal))
				{
					skillNormalLabel.text = SaveData.instance.skillList [mstCat.skill_id - 1].description;
				}
				else
				{
					skillNormalLabel.text = SaveData.instance.skillList [mstCat.skill_id - 1].description_en;
				}
			}
			else
			{
				skillNormalLabel.text = string.Empty;
			}

			if(SaveData.instance.skillList.Count > mstCat.skill_score_id - 1 &&
				mstCat.skill_score_id - 1 >= 0)
			{
				if (LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Normal))
				{
					skillScoreLabel.text = SaveData.instance.skillList [mstCat.skill_score_id - 1].description;
				}
				else
				{
					skillScoreLabel.text = SaveData.instance.skillList [mstCat.skill_score_id - 1].description_en;
				}
			}
			else
			{
				skillScoreLabel.text = string.Empty;
			}

			float skillCoolTime = SaveData.instance.GetSkillCoolTime(item.item_id, item.state03);
			if(skillCoolTime > 0)
			{
				// Splits seconds into hh:mm:ss. For example, 3725 gives hours 1, minutes 62 % 60 =
				// 2 and seconds 5, shown as "01:02:05".
				string time = ((int)((skillCoolTime / 60) / 60) % 60).ToString("00") + ":" + ((int)(skillCoolTime / 60) % 60).ToString("00") + ":" + ((int)skillCoolTime % 60).ToString("00");
				skillRestTimeLabel.text = time;
				skillRestTimeObject.SetActive(true);
			}
			else
			{
				skillRestTimeLabel.text = string.Empty;
				skillRestTimeObject.SetActive(false);
			}
		}
		else
		{
			// Without a skill list or cat master data, all skill texts are cleared and the
			// cooldown object is hidden.
			skillNormalLabel.text = string.Empty;
			skillScoreLabel.text = string.Empty;
			skillRestTimeLabel.text = string.Empty;
			skillRestTimeObject.SetActive(false);
		}
	}

	public CatSkillSelectWindow catSkillSelectWindow;
	public CatSkillUnlockWindow catSkillUnlockWindow;
	public UILabel skillNormalLabel;
	public UILabel skillScoreLabel;
	public GameObject skillRestTimeObject;
	public UILabel skillRestTimeLabel;

	public bool skill;
	public Mst_Cat mstCat;
	public Tbl_User_Item item;
	public UISprite skillLockSprite;
	public GameObject skillLockObject;
	public GameObject baloon;
}
