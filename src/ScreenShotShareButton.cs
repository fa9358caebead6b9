/*
 * On click, passes the prepared text, url and image path to SocialConnector.Share, then sends a
 * user-action record with the user's diamonds, coins and Normal-mode star count. Finally it tells
 * albumManager, if one is set, that sharing has finished.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class ScreenShotShareButton : MonoBehaviour
{
    [SerializeField]
    private AlbumManager albumManager;

    public string text = string.Empty;
    public string url = string.Empty;
    public string textureUrl = string.Empty;

    void OnClick()
    {
        // ScreenShotButton.CaptureEnd fills these three fields before the button is shown.
        SocialConnector.Share(text, url, textureUrl);

        JsonOperation jam1 = JsonManager.Create(URL.InsertUserAction,
                     "device_id", Global.deviceId,
                     "user_state01", SaveData.instance.data.diamondPoint.ToString(),
                     "user_state02", SaveData.instance.data.coinNum.ToString(),
                     "user_state03", WorldManager.getStageStarsNum(WorldManager.Mode.Normal).ToString(),
                     "action_category", "105",
                     "app_ver", Post.AppVer);

        jam1.Start();

        if (albumManager != null)
        {
            albumManager.FinishShare();
        }
    }
}
