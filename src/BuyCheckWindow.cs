/*
 * Sets up a purchase prompt for one currency, then on click opens the matching shop and hides the
 * banner ad. SetCurrencyType should run before ClickCheckWindow, since both read the stored
 * currency type.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuyCheckWindow : MonoBehaviour
{
	[SerializeField]
	private MessageWindow coinShopWindow;

	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private UILabel label;

	private BuyDiamondButton.CurrencyType currencyType;

	public MessageWindow messageWindow;

	public DiamondShop diamondShopWindow;

	public void SetCurrencyType(BuyDiamondButton.CurrencyType type)
	{
		this.currencyType = type;
		if (this.sprite != null)
		{
			// Any currency other than Diamond gets the coin icon.
			this.sprite.spriteName = ((this.currencyType != BuyDiamondButton.CurrencyType.Diamond) ? "shop_icon_coin_1" : "shop_icon_diamond_1");
		}
		if (this.label != null)
		{
			// Joins three localized strings, with the middle one chosen by currency type.
			this.label.text = LocalizationCustom.Get("645", LocalizationCustom.LocalizeType.Normal) + LocalizationCustom.Get((this.currencyType != BuyDiamondButton.CurrencyType.Diamond) ? "85" : "49", LocalizationCustom.LocalizeType.Normal) + LocalizationCustom.Get("646", LocalizationCustom.LocalizeType.Normal);
		}
	}

	public void ClickCheckWindow()
	{
		if (this.currencyType == BuyDiamondButton.CurrencyType.Diamond)
		{
			if (this.diamondShopWindow != null)
			{
				this.diamondShopWindow.OpenOrConnect();
				this.HideAd();
			}
		}
		else if (this.coinShopWindow != null)
		{
			// The coin path sets a flag on the window instead of calling a method.
			this.coinShopWindow.openFlag = true;
			this.HideAd();
		}
	}

	public void HideAd()
	{
		// The ad state is stored and the banner turned off only in the scene named Stage.
		if (SceneManager.GetActiveScene().name == "Stage")
		{
			StageModeManager.StageAdForceHide = BannerAdBalance.ForceHide;
			BannerAdBalance.SetBanner(false);
		}
	}
}
