/*
 * Shop entry holding one DiamondInfo. A click registers the item as current on its CoinShop or,
 * failing that, its DiamondShop, and asks that shop to open its confirmation window. BuyCoin
 * passes the info to the coin shop, and DeleteItem greys the entry out.
 */
using UnityEngine;

public class DiamondShopItem : MonoBehaviour
{
    public BuyButtonController buyButtonController;

    public UISprite itemSprite;
    public UISprite saleSprite;

    public UILabel velueLabel;
    public UILabel addNumLabel;
    public UILabel descriptionLabel;

    public int index;

    public CoinShop coinShop;
    public DiamondShop diamondShop;

    public DiamondShop.DiamondInfo diamondInfo;

    [SerializeField]
    private UILabel restTimeLabel;

    [SerializeField]
    private UISprite deleteFillter;
    [SerializeField]
    private BoxCollider collider;

    public double restTime;

    private void BuyCoin()
    {
        // Only the coin shop path buys here; without info or a coin shop nothing happens.
        if (diamondInfo == null || coinShop == null)
        {
            return;
        }
        coinShop.BuyCoin(diamondInfo);
    }

    public void OpenConfirmationWindow()
    {
        // If both shops are set, coinShop takes precedence.
        if (coinShop != null)
        {
            // The item is registered before the window opens, so it is in place when the shop
            // builds the window.
            coinShop.currentDiamondShopItem = this;
            coinShop.OpenConfirmationWindow();
            return;
        }

        if( diamondShop != null )
        {
            diamondShop.currentDiamondShopItem = this;
            diamondShop.OpenConfirmationWindow();
            return;
        }
    }

    private void DeleteItem()
    {
        deleteFillter.gameObject.SetActive( true );
        // Turning off the collider stops the entry from receiving further clicks.
        collider.enabled = false;
    }
}
