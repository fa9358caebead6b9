/*
 * Matches a banner object's active state to DiamondShop.BannerDisp. While the banner should be
 * hidden, it calls the ad controller's forced banner close about once per second from Update. Set
 * arms this. forceTimer starts at zero, so the first close fires during Set's own call.
 */
using Cross.Android.Ad;
using UnityEngine;
using UnityEngine.UI;

public class BannerAdCheck : MonoBehaviour {

    [SerializeField]
    private GameObject adBanner = null;
    [SerializeField]
    private AdController adController = null;
    private bool updateClose = false;

    private const float ForceTime = 1.0f;
    private float forceTimer = 0.0f;
    
    public void Set() {
        bool adBannerActive = DiamondShop.BannerDisp;
        //バナー非表示なら非表示に
        if (adBanner != null && adBanner.activeSelf != adBannerActive) {
            adBanner.SetActive(adBannerActive);
        }
        updateClose = ! adBannerActive;
        ForceClose();
    }

    private void ForceClose() {
        if (updateClose && adController != null) {
            forceTimer -= Time.deltaTime;
            if (forceTimer <= 0) {
                forceTimer = ForceTime;
                adController.ForceBannerClose();
            }
        }
    }

    void Update () {
        ForceClose();
    }
}
