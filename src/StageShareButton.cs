/*
 * Builds a share message from the inspector-set body text, two localized lines, the player's
 * registered id and store links, and passes it to SocialConnector.Share. It also posts a
 * user-action record to the server, once per component instance. Start copies the store links from
 * DiamondShop so that OnClick can use them.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class StageShareButton : MonoBehaviour {

    private const string tag = "#catroom_game";
    public int stageNo;

    private string AndroidURL = string.Empty;
    private string iOSURL = string.Empty;

    public string bodyText = string.Empty;
    public bool normalStage = true;


    private string Line2 {
        get { return LocalizationCustom.Get("274", LocalizationCustom.LocalizeType.Normal); }
    }

    private string Line3 {
        get { return LocalizationCustom.Get("275", LocalizationCustom.LocalizeType.Normal); }
    }

    private bool send;

    void Start()
    {
        AndroidURL = DiamondShop.ResultSocialURL;
        iOSURL = DiamondShop.ResultSocialURLiOS;
    }

    void OnClick()
    {
        // Nothing is shared or logged unless save data exists and holds a non-empty registered id,
        // because that id is appended to the message.
        if (SaveData.instance == null || SaveData.instance.data == null || string.IsNullOrEmpty(SaveData.instance.data.resisteredId)) {
            return;
        }

		string str = SaveData.instance.data.resisteredId.ToString();
        string text = string.Empty;

        text = bodyText + "\n\n" + Line2;
        text = text + "\n\n" + Line3 + str;

        // The iOS block is added only when an iOS link is set. The Android block is always added,
        // even when its link is empty.
        text += "\n\nAndroid\n" + AndroidURL + (string.IsNullOrEmpty(iOSURL) ? string.Empty : "\n\niOS\n" + iOSURL) + "\n\n#catroom_game";
        SocialConnector.Share(text, string.Empty);

        // The send flag limits the category 201 report to the first click. Later clicks still
        // share but post nothing. action_state02 is 0 for a normal stage and 1 otherwise.
        if (!send) {
            JsonOperation operation = JsonManager.Create(URL.InsertUserAction, "device_id", Global.deviceId, "action_state01", stageNo.ToString(), "action_state02", normalStage ? "0" : "1", "user_state01", SaveData.instance.data.diamondPoint.ToString(), "user_state02", SaveData.instance.data.coinNum.ToString(), "user_state03", WorldManager.getStageStarsNum(WorldManager.Mode.Normal).ToString(), "action_category", "201", "app_ver", Post.AppVer);
            operation.Start();

            send = true;
        }
    }
}
