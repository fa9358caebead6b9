/*
 * A button that is shown only for the Japanese normal locale and checks that the Line application
 * is installed before passing the click to its base class. When the base class reports a result,
 * it sends the device id and type to LineService. If the reply's count is between 1 and limit, it
 * grants a reward and saves it.
 */
using UnityEngine;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;

public class LineSendMessageButtonCustom : Cross.Android.LineSendMessageButton
{
    /// <summary>
    /// Highest server count that still earns a reward; with the default 0 no reply qualifies,
    /// because count must also be at least 1.
    /// </summary>
    [SerializeField]
    int limit = 0;

    /// <summary>
    /// Sent to the server with each message; it also selects the reward in PresentIncentive, where
    /// only 0 grants anything.
    /// </summary>
    [SerializeField]
    int type = 0;

    public UILabel buttonLabel = null;
    public MessageWindow errorWindow = null;
    public UILabel errorLabel = null;

    void Start()
    {
        if (Application.isPlaying == false)
        {
            return;
        }

        // Hides the button outside the Japanese normal locale, so Update then stops running for
        // it.
        if (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) == false)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Application.isPlaying == false)
        {
            return;
        }

        // Runs every frame, so the label follows a locale change made while the button is active.
        buttonLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? "トーク" : "Talk";
    }

    override protected void OnClick()
    {
        if (Application.isPlaying == false)
        {
            return;
        }

        // Shows the error window and returns early, so base.OnClick never runs when the
        // application is missing.
        if (Cross.Android.LineManager.IsExistApplication == false)
        {
            errorLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? "インストールしてないよ！" : "Not installed!";
            errorWindow.openFlag = true;
            return;
        }

        base.OnClick();
    }

    override protected void LineResult(string result)
    {
        // The result string is not read; every result sends the same device id and type.
        LineService.SendMessage(Global.deviceId, type, LineSuccess, null, null);
    }

    void LineSuccess(JsonOperation jo)
    {
        if (jo == null)
        {
            return;
        }

        UtilityJsonObject jsonInfo = jo.GetJson<UtilityJsonObject>();

        if (jsonInfo == null)
        {
            return;
        }

        // With limit 3, counts 1 to 3 grant a reward, while 0 and 4 do not.
        if (jsonInfo.count <= limit && jsonInfo.count >= 1)
        {
            PresentIncentive();
        }
    }

    void PresentIncentive()
    {
        switch(type)
        {
            case 0:
                SaveData.instance.data.chancePoint++;
                SaveData.instance.Save();
                break;
        }
    }
}
