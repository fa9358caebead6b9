/*
 * Shows the no-life window at most once while a flag persisted in PlayerPrefs is set. It opens
 * only when chance points are spent and a random roll passes the ad slot's percentage. It also
 * hides the ad icon while the Tapjoy message window is open and restores it afterwards.
 */
using System;
using UnityEngine;

public class NoLifeWindow : MonoBehaviour
{
	public static bool NoLifeFlag
	{
		get
		{
			// The flag is stored as 1 or 0, and a missing key reads as false.
			return PlayerPrefs.GetInt("NoLifeFlagKey", 0) == 1;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("NoLifeFlagKey", 1);
			}
			else
			{
				PlayerPrefs.SetInt("NoLifeFlagKey", 0);
			}
		}
	}

	private void Start()
	{
		// Once the flag is set, later starts skip everything below, including enabling appButton.
		if (NoLifeWindow.NoLifeFlag)
		{
			return;
		}
		this.tapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[0].show);
		this.adFlag = MainManager.instance.GetAdFlag(22);
		// Roll 0 to 99 against the ad percentage: a percentage of 30 opens the window on rolls 0
		// to 29, which is a 30% chance.
		if (SaveData.instance.data.chancePoint <= 0 && this.adFlag != null && UnityEngine.Random.Range(0, 100) < this.adFlag.percentage)
		{
			this.noLifeWindow.openFlag = true;
			// The flag is set as soon as the window opens, so it will not open again until the
			// flag is set back to false.
			NoLifeWindow.NoLifeFlag = true;
			if (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal))
			{
				this.titleLabel.text = "ライフが回復するまでの\nひまつぶしに";
			}
			else
			{
				this.titleLabel.text = "No Life!!";
			}
			if (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button))
			{
				this.moreObject.SetActive(true);
			}
			else
			{
				this.moreObject.SetActive(false);
			}
			this.tweetButtonLabel.text = MainManager.instance.GetTweetButtonLabel();
		}
		if (this.appButton != null)
		{
			this.appButton.SetActive(true);
		}
	}

	private void Update()
	{
		if (MainManager.instance.tapJoyMessageWindow != null)
		{
			if (this.adIcon.activeSelf && MainManager.instance.tapJoyMessageWindow.openFlag)
			{
				this.FinishAdIcon();
				// tapJoyFlag records that this component hid the icon, so only this component
				// restores it when the Tapjoy window closes.
				this.tapJoyFlag = true;
			}
			if (this.tapJoyFlag && !this.adIcon.activeSelf && !MainManager.instance.tapJoyMessageWindow.openFlag)
			{
				this.InitAdIcon();
				this.tapJoyFlag = false;
			}
		}
	}

	private void Life()
	{
		this.FinishAdIcon();
		this.lifePointBuyButton.OpenBuyWindow();
	}

	private void InitAdIcon()
	{
		this.adIcon.SetActive(true);
	}

	private void FinishAdIcon()
	{
		this.adIcon.SetActive(false);
	}

	public BuyDiamondButton lifePointBuyButton;

	public MessageWindow noLifeWindow;

	public UILabel titleLabel;

	public UILabel facebookButtonLabel;

	public UILabel tweetButtonLabel;

	public GameObject moreObject;

	public GameObject tapJoyObject;

	public GameObject appButton;

	private const string NoLifeFlagKey = "NoLifeFlagKey";

	private bool tapJoyFlag;

	private MainManager.AdList.Ad adFlag;

	public GameObject adIcon;
}
