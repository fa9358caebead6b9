/*
 * Moves an object to a fixed position when the banner ad is not shown, and asks the main manager
 * to refresh banner handling. Awake copies the inspector switch into the static ForceHide, does
 * the move, and then makes that request. SetBanner updates the same static flag and repeats the
 * request.
 */
using UnityEngine;

public class BannerAdBalance : MonoBehaviour
{
    /// <summary>
    /// バナー広告表示時に移動したい位置
    /// </summary>
    public Vector3 newPosition;
    /// <summary>
    /// iPhoneは移動しない
    /// </summary>
    public GameObject iPhoneBalanceObject = null;

    [HideInInspector]
    public bool success = false;

    [HideInInspector]
    public Vector3 differencePos;


    // 強制非表示スイッチ
    [SerializeField]
    bool forceHide = false;

    public static bool ForceHide = false;

    void Awake() {
      ForceHide = forceHide;

      if (!DiamondShop.BannerDisp) {

        /*
         * iPhoneは移動だけしないように、先に元に戻しておく。
         */
        if (iPhoneBalanceObject != null) {
            iPhoneBalanceObject.transform.localPosition = Vector3.zero;
        }

        /* 
         * マイナス分を加算
         * 下ががUIのAnchorにより不安定な場合があるので、固定値で
         */
        differencePos = newPosition - gameObject.transform.localPosition;

        // differencePos is newPosition minus the old position; for example, moving from (0,-50,0)
        // to (0,-100,0) gives (0,-50,0).
        gameObject.transform.localPosition = newPosition;

        success = true;
      }

      if (MainManager.instance != null) {
        MainManager.instance.SetBannerAdCheck();
        MainManager.instance.SetIOSBanner(DiamondShop.BannerDisp);
      }
    }

    /// <summary>
    /// バナー広告の表示を切り替える
    /// </summary>
    /// <param name="bannerActive"></param>
    public static void SetBanner(bool bannerActive) {
      // Only the static flag changes here; the serialized forceHide keeps its inspector value and
      // is copied again on the next Awake.
      ForceHide = !bannerActive;
      if (MainManager.instance != null) {
        MainManager.instance.SetBannerAdCheck();
        MainManager.instance.SetIOSBanner(DiamondShop.BannerDisp);
      }
    }
}
