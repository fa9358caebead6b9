/*
 * On click, shows the Tapjoy placement only if DiamondShop's reward list reaches this button's
 * place index.
 */
using UnityEngine;

public class TapjoyShowOfferButton : MonoBehaviour {
    [SerializeField]
    private DiamondShop.TapjoyPlace tapjoyPlace;

    void OnClick()
    {
        if (DiamondShop.TapjoyAndCARewardList.Count <= (int)tapjoyPlace)
            return;
        TapjoyPlacement.ShowWall();
    }
}
