/*
 * Extends the inherited tweet button: each frame it sets the button caption to a localized string,
 * and on a click it shows an error window when no Twitter app is found or otherwise swaps in
 * English text for non-Japanese users and defers to the base click. When the tweet result callback
 * reports "-1", the device id and the reward type are sent to the tweet service. A reply count
 * from 1 up to limit then grants the reward, which for type 0 is one saved chance point.
 */
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

public class TweetButtonCustom : Cross.Android.TweetButton
{
    [SerializeField]
    private int limit = 0;
    [SerializeField]
    private int type = 0;
    public UILabel buttonLabel = null;
    public MessageWindow errorWindow = null;
    public UILabel errorLabel = null;
    [SerializeField]
    private string textEn = "Enjoy Forest City!!\nhttp://download.example/forest-city\n\n#catroom_game";

    #region MonoBehaviour methods

    void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        buttonLabel.text = LocalizationCustom.Get("460", LocalizationCustom.LocalizeType.Normal);
    }
    #endregion

    #region Original methods

    private void OnClick()
    {
        if(!Application.isPlaying)
        {
            return;
        }
        // With no Twitter app installed the click stops here, so base.OnClick never runs and no
        // tweet callbacks follow.
        if(!Cross.Android.TwitterManager.IsExistApplication)
        {
            errorLabel.text = LocalizationCustom.Get("461", LocalizationCustom.LocalizeType.Normal);
            errorWindow.openFlag = true;
            return;
        }

        if(!LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal))
        {
            // Only non-Japanese users get the text replaced; Japanese users keep whatever text the
            // base class already holds.
            text = textEn;
        }

        base.OnClick();
    }

    /// <summary>
    /// ツイート結果コールバック
    /// </summary>
    /// <param name="result">Result.</param>
    private void TweetResult(string result)
    {
        if (result == "-1")
        {
            Cross.TwitterService.Tweet(
                Global.deviceId,
                type,
                TweetSuccess
                );
        }
    }

    /// <summary>
    /// ツイート履歴取得成功コールバック
    /// </summary>
    /// <param name="jo"></param>
    private void TweetSuccess(JsonOperation jo)
    {
        if (jo == null)
        {
            return;
        }

        var utilityJO = jo.GetJson<UtilityJsonObject>();

        if (utilityJO == null)
        {
            return;
        }

        // The range is inclusive at both ends: with limit 3, counts 1 to 3 grant the reward and 4
        // does not; with the default limit 0 no count passes.
        if (utilityJO.count <= limit &&
            utilityJO.count >= 1)
        {
            PresentIncentive();
        }
    }

    /// <summary>
    /// ツイートインセンティブ贈与
    /// </summary>
    private void PresentIncentive()
    {
        // Only type 0 has a case, so any other type value grants nothing.
        switch (type)
        {
            #region チャンスポイント

            case 0:
                ++SaveData.instance.data.chancePoint;
                SaveData.instance.Save();
                break;

                #endregion //チャンスポイント
        }
    }
    #endregion
}
