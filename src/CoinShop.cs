/*
 * Lays out the coin packs of the shared coinInfoList as a two-column grid of DiamondShopItem
 * clones each time the object is enabled, reusing clones from earlier builds and hiding any left
 * over. Buying takes two steps: OpenConfirmationWindow fills the confirmation window from
 * currentDiamondShopItem, then ClickBuy passes that same pack to BuyCoin. BuyCoin checks the
 * diamonds through BuyDiamondWindow, swaps them for coins, saves, plays a sound and sends a
 * purchase log, so currentDiamondShopItem must be set before either button acts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コインショップ: coins bought with diamonds. The packs come with the product info
/// (DiamondShop, coinList): num coins for valueJP diamonds. Built like DiamondShop's list, one
/// DiamondShopItem per pack.
/// </summary>
public class CoinShop : MonoBehaviour
{
	// 購入ログの種類
	private const int LogCodeCoin = 96;

	/// <summary>
	/// Static, so every CoinShop shows the same packs; null entries are skipped when building the
	/// grid.
	/// </summary>
	public static List<DiamondShop.DiamondInfo> coinInfoList = new List<DiamondShop.DiamondInfo>();

	[HideInInspector]
	public DiamondShopItem currentDiamondShopItem = null;

	[SerializeField] private BuyDiamondWindow buyDiamondWindow;
	[SerializeField] private DiamondShopItem coinShopItemBase;
	[SerializeField] private MessageWindow confirmationWindow;
	[SerializeField] private UISprite confirmationSprite;
	[SerializeField] private UILabel confirmationNumLabel;
	[SerializeField] private UILabel confirmationPriceLabel;

	private const float DistanceX = 202f;
	private const float DistanceY = 205f;
	private List<DiamondShopItem> coinShopItemList = new List<DiamondShopItem>();

	void OnEnable()
	{
		Create();
	}

	/// <summary>
	/// 商品を並べる (two to a row).
	/// </summary>
	private void Create()
	{
		if (coinShopItemBase == null)
		{
			return;
		}
		coinShopItemBase.gameObject.SetActive(true);
		// Counts the items actually shown, which differs from i once null packs are skipped, so
		// grid slots stay packed with no gaps.
		int create = 0;
		for (int i = 0, max = coinInfoList.Count; i < max; i++)
		{
			if (coinInfoList[i] == null) { continue; }

			DiamondShopItem shopItem = null;
			// Clones from an earlier enable are reused in order, and new ones are made only when
			// there are more packs than clones.
			if (create < coinShopItemList.Count)
			{
				shopItem = coinShopItemList[create];
			}
			else
			{
				shopItem = Instantiate(coinShopItemBase);
				shopItem.transform.SetParent(coinShopItemBase.transform.parent, false);
				Vector3 pos = coinShopItemBase.transform.localPosition;
				// Slot 3, for example, gets x + 202 and y − 205, which is the right column of the
				// second row; slot 0 sits on the template's own position.
				pos.x += DistanceX * (create % 2);
				pos.y -= DistanceY * (create / 2);
				shopItem.transform.localPosition = pos;
				coinShopItemList.Add(shopItem);
			}
			// The number follows the pack's place in coinInfoList, so it can skip values where
			// null packs were passed over.
			shopItem.name = "CoinShopItem_" + (i + 1);
			shopItem.coinShop = this;
			shopItem.diamondShop = null;
			shopItem.index = coinInfoList[i].index;
			shopItem.diamondInfo = coinInfoList[i];
			shopItem.itemSprite.spriteName = coinInfoList[i].itemSpriteName;
			shopItem.saleSprite.gameObject.SetActive(coinInfoList[i].saleFlag);
			shopItem.addNumLabel.text = "x" + coinInfoList[i].num;
			shopItem.velueLabel.text = coinInfoList[i].valueJP.ToString();
			// The Japanese description is used only when Global.country is exactly "JP", and an
			// empty description hides its label.
			shopItem.descriptionLabel.text = Global.country == "JP" ? coinInfoList[i].descriptionJP : coinInfoList[i].descriptionEN;
			shopItem.descriptionLabel.gameObject.SetActive(!string.IsNullOrEmpty(shopItem.descriptionLabel.text));
			shopItem.gameObject.SetActive(true);
			create++;
		}
		// With 6 clones and only 4 packs, clones 4 and 5 are hidden rather than destroyed, ready
		// for a later build.
		for (int i = create, max = coinShopItemList.Count; i < max; i++)
		{
			coinShopItemList[i].gameObject.SetActive(false);
		}
		// The template is hidden last so it never shows as a pack of its own.
		coinShopItemBase.gameObject.SetActive(false);
	}

	/// <summary>
	/// 確認ウィンドウ (DiamondShopItem.OpenConfirmationWindow sets currentDiamondShopItem).
	/// </summary>
	public void OpenConfirmationWindow()
	{
		if (currentDiamondShopItem == null || currentDiamondShopItem.diamondInfo == null)
		{
			return;
		}
		DiamondShop.DiamondInfo info = currentDiamondShopItem.diamondInfo;
		if (confirmationSprite != null)
		{
			confirmationSprite.spriteName = info.itemSpriteName;
		}
		if (confirmationNumLabel != null)
		{
			confirmationNumLabel.text = "x" + info.num;
		}
		if (confirmationPriceLabel != null)
		{
			confirmationPriceLabel.text = info.valueJP.ToString();
		}
		if (confirmationWindow != null)
		{
			confirmationWindow.openFlag = true;
		}
	}

	/// <summary>
	/// ボタン：確認ウィンドウの「買う」
	/// </summary>
	public void ClickBuy()
	{
		if (currentDiamondShopItem != null)
		{
			// A null diamondInfo gets through this check but is stopped by BuyCoin's own null
			// check.
			BuyCoin(currentDiamondShopItem.diamondInfo);
		}
	}

	/// <summary>
	/// コインを買う: the pack's price in diamonds is paid and its coins added; with too few
	/// diamonds the diamond shop opens instead.
	/// </summary>
	public void BuyCoin(DiamondShop.DiamondInfo info)
	{
		if (info == null || SaveData.instance == null)
		{
			return;
		}
		// Nothing is paid or changed when the window is missing or the check fails.
		if (buyDiamondWindow == null || !buyDiamondWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, info.valueJP))
		{
			return;
		}

		// Taken before the purchase so the log can carry the coin count both before and after.
		int coinBefore = SaveData.instance.data.coinNum;
		SaveData.instance.data.diamondPoint -= info.valueJP;
		SaveData.instance.data.coinNum += info.num;
		SaveData.instance.Save();
		SoundManager.PlaySE("UseDiamond");

		BuyDiamondWindow.SendUserItemsData(LogCodeCoin, info.index, 0, info.num, SaveData.instance.data.diamondPoint, 0, info.valueJP, coinBefore, SaveData.instance.data.coinNum);

		// The window is closed only after a purchase succeeds; on an early return it stays open.
		if (confirmationWindow != null)
		{
			confirmationWindow.openFlag = false;
		}
	}
}
