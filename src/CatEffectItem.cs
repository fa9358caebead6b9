/*
 * Shows one effect as a list entry, in one of two modes. InitializeBox shows an action label, and
 * InitializeShop shows a price with a currency icon. Both modes go through InitializeCommon, which
 * caches the effect and its use and possession counts. Click later passes those cached values to
 * the owning window.
 */
using UnityEngine;

public class CatEffectItem : MonoBehaviour
{
	[SerializeField]
	private CatEffectWindow catEffectWindow;

	[SerializeField]
	private UISprite effectSprite;

	[SerializeField]
	private UILabel possessionLabel;

	[SerializeField]
	private GameObject purchaseObject;

	[SerializeField]
	private UISprite moneyTypeSprite;

	[SerializeField]
	private UILabel moneyLabel;

	[SerializeField]
	private UILabel actionLabel;

	private Mst_Cat_Effect mstEffect;

	private int possessionNum;

	private int useNum;

	/// <summary>
	/// Box mode hides the price block. isUse picks one of two button localization keys for the
	/// action label.
	/// </summary>
	public void InitializeBox(Mst_Cat_Effect mstEffect, CatEffectWindow.PossessionEffect possessionEffect, bool isUse)
	{
		purchaseObject.SetActive(false);
		actionLabel.gameObject.SetActive(true);
		InitializeCommon(mstEffect, possessionEffect);
		actionLabel.text = (isUse ? LocalizationCustom.Get("999", LocalizationCustom.LocalizeType.Button) : LocalizationCustom.Get("998", LocalizationCustom.LocalizeType.Button));
	}

	public void InitializeShop(CatEffectWindow.CatEffect catEffect, CatEffectWindow.PossessionEffect possessionEffect, Mst_Cat_Effect mstEffect)
	{
		purchaseObject.SetActive(true);
		// moneyType 0, 1 and 2 each pick a currency sprite. Any other value leaves whatever sprite
		// name was set before.
		switch (catEffect.moneyType)
		{
		case 0:
			moneyTypeSprite.spriteName = "coin";
			break;
		case 1:
			moneyTypeSprite.spriteName = "diamond";
			break;
		case 2:
			moneyTypeSprite.spriteName = "coin_omedeto";
			break;
		}
		moneyLabel.text = catEffect.money.ToString();
		actionLabel.gameObject.SetActive(false);
		InitializeCommon(mstEffect, possessionEffect);
	}

	/// <summary>
	/// The sprite name is built from the id, so id 5 gives "Cat_Effect_5". A null possessionEffect
	/// shows "0/0". Otherwise the label reads use/num, so use 1 and num 3 give "1/3".
	/// </summary>
	private void InitializeCommon(Mst_Cat_Effect mstEffect, CatEffectWindow.PossessionEffect possessionEffect)
	{
		this.mstEffect = mstEffect;
		effectSprite.atlas = MainManager.instance.atlasList.GetCatEffectAtlas(mstEffect);
		effectSprite.spriteName = "Cat_Effect_" + mstEffect.id;
		if (possessionEffect != null)
		{
			useNum = possessionEffect.use;
			possessionNum = possessionEffect.num;
		}
		else
		{
			useNum = 0;
			possessionNum = 0;
		}
		possessionLabel.text = useNum + "/" + possessionNum;
	}

	/// <summary>
	/// Sends the values cached by the last initializer. mstEffect is only set in InitializeCommon,
	/// so one of the two initializers must run first.
	/// </summary>
	public void Click()
	{
		catEffectWindow.ClickEffectItem(mstEffect.id, possessionNum, useNum);
	}
}
