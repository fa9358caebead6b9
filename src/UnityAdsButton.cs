/*
 * Drives a rewarded video button and the progress panel beside it. Every frame each button decides
 * its own visibility and cooldown look. After that only the button whose heart type matches the
 * static CurrentHeartType, set by OpenInfo, updates the loading text and the animated heart fill.
 * A reward callback adds one to the heart count and posts a user action record to the server.
 * Update then eases the fill toward the new ratio, and once the fill reaches 1 it calls GetItem.
 * GetItem resets the count, grants the item and can start the Life cooldown. Show and FinishMovie
 * bracket each video via isPlaying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class UnityAdsButton : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance, and Max until some OpenInfo call sets it, so until then no button
    /// passes the heart-type check in Update.
    /// </summary>
    private static DiamondShop.HeartType CurrentHeartType = DiamondShop.HeartType.Max;
    /// <summary>
    /// Fill step per frame, so a bar going from empty to full takes 30 frames.
    /// </summary>
    private const float HeartSpeed = 1.0f / 30f;
    [SerializeField]
    private bool cageHideButton = true;
    [SerializeField]
    private BoxCollider boxCollider = null;
    [SerializeField]
    private GameObject timeObject = null;
    [SerializeField]
    private UILabel timeLabel = null;
    [SerializeField]
    private GameObject buttonObject = null;
    [SerializeField]
    private MessageWindow loadWindow = null;
    [SerializeField]
    private MessageWindow getItemWindow = null;
    [SerializeField]
    private UISprite getItemSprite = null;
    [SerializeField]
    private BuyDiamondWindow.Category category = BuyDiamondWindow.Category.LifeUp;
    [SerializeField]
    private int itemNum = 1;
    [SerializeField]
    private BuyDiamondWindow buyDiamondWindow = null;
    [SerializeField]
    private BuyDiamondButton.ItemType dispItemType = BuyDiamondButton.ItemType.Max;
    [SerializeField]
    private DiamondShop.HeartType heartType = DiamondShop.HeartType.Max;
    [SerializeField]
    private UISprite heartSpriteNameSprite = null;
    [SerializeField]
    private UISprite heartFrameSpriteNameSprite = null;
    [SerializeField]
    private bool frameTransparent = false;
    [SerializeField]
    private MessageWindow infoWindow = null;
    [SerializeField]
    private UISprite heartSprite = null;
    [SerializeField]
    private UISprite heartFrameSprite = null;
    [SerializeField]
    private UILabel titleLabel = null;
    [SerializeField]
    private UILabel infoLabel = null;
    [SerializeField]
    private UILabel restNumLabel = null;
    [SerializeField]
    private string titleLabelKey = "655";
    [SerializeField]
    private string infoLabelKey = "276";
    [SerializeField]
    private string restFrontLabelKey = "277";
    [SerializeField]
    private string restBackLabelKey = "278";
    [SerializeField]
    private string restBack2LabelKey = string.Empty;
    [SerializeField]
    private string restBack3Label = string.Empty;
    /// <summary>
    /// heartPercent is the real count-to-max ratio; heartDispPercent trails it by HeartSpeed per
    /// frame to animate the fill.
    /// </summary>
    private float heartPercent = 0;
    private float heartDispPercent = 0;
    /// <summary>
    /// Static and reset in Start; true only while the fill is still moving and the count has
    /// already reached its maximum.
    /// </summary>
    public static bool AnimationFlag = false;
    [SerializeField]
    private GameObject animationFilter = null;
    private Color halfAlpha = new Color(1f, 1f, 1f, 0.5f);
    [SerializeField]
    private List<UISprite> halfAlphaSpriteList = new List<UISprite>();
    /// <summary>
    /// Together these run the loading dots: one more dot every 20 frames, up to 3, then back to
    /// one.
    /// </summary>
    private const int LoadPointMax = 3;
    private const int LoadPointFrame = 20;
    private int loadCount = 0;
    private float loadWindowTime = 0;
    [SerializeField]
    private bool resultTouchMessageOnly = false;
    [SerializeField]
    private bool resultTouchMessageGetItemOnly = false;
    [SerializeField]
    private TouchMessage resultTouchMessage = null;
    [SerializeField]
    private bool rouletteFlag = false;
    public static bool VideoPlaying = false;
    private bool chartReward = false;
    /// <summary>
    /// Set by GetMediationReward and consumed on the next Update, so the reward is handled inside
    /// the frame loop.
    /// </summary>
    private bool getMediationReward = false;
    /// <summary>
    /// Blocks a second Show until FinishMovie clears it.
    /// </summary>
    private bool isPlaying = false;

    void Start()
    {
        AnimationFlag = false;
    }

    void Update()
    {
        UpdateGetMediationReward();

        if (buttonObject != null)
        {
            //動画ボタン表示判定
            buttonObject.SetActive(DiamondShop.GetUnityAdsActive(heartType));
            // The Cage scene check runs after the availability check, so in that scene it hides
            // the button even when a video is available.
            if(cageHideButton)
            {
                if(SceneManager.GetActiveScene().name == "Cage")
                {
                    buttonObject.SetActive(false);
                }
            }
            // When the linked shop window is open, the button is hidden unless the window shows
            // the item type it is paired with.
            if (dispItemType != BuyDiamondButton.ItemType.Max &&
                buyDiamondWindow != null &&
                buyDiamondWindow.gameObject.activeInHierarchy &&
                buyDiamondWindow.itemType != dispItemType)
            {
                buttonObject.SetActive(false);
            }

            if(buttonObject.activeSelf && halfAlphaSpriteList != null)
            {
                //ユニティ動画残り時間判定
                float lifeVideoTimer = SaveData.instance.data.lifeVideoTimer;

                // The button is usable only when the Life cooldown timer has run out; otherwise it
                // is dimmed, its collider is disabled and the remaining time is shown.
                var active = (lifeVideoTimer <= 0);

                if(timeObject != null)
                {
                    timeObject.SetActive(!active);
                }

                if(!active && timeLabel != null)
                {
                    // Formats seconds as hh:mm:ss, e.g. 3725 gives 3725/3600 = 1 → "01", 3725/60 =
                    // 62 % 60 = 2 → "02" and 3725 % 60 = 5 → "05", so "01:02:05"; the hours wrap
                    // at 60.
                    timeLabel.text = ((int)(lifeVideoTimer / 60 / 60) % 60).ToString("00") + ":" +
                                     ((int)(lifeVideoTimer / 60) % 60).ToString("00") + ":" +
                                     ((int)(lifeVideoTimer) % 60).ToString("00");
                }

                for (int i = 0, max = halfAlphaSpriteList.Count; i < max; ++i)
                {
                    if (halfAlphaSpriteList[i] == null)
                    {
                        continue;
                    }

                    halfAlphaSpriteList[i].color = active ? Color.white : halfAlpha;
                }

                if(boxCollider != null)
                {
                    boxCollider.enabled = active;
                }
            }
        }

        // Everything below concerns the info panel, so only the button whose heart type was chosen
        // in OpenInfo runs it.
        if (CurrentHeartType != heartType)
        {
            return;
        }

        //動画ロード表示
        if (loadWindow != null &&
            loadWindow.gameObject.activeSelf)
        {
            loadWindow.text = "Loading" ;
            // loadCount 0–19 gives one dot, 20–39 two and 40–59 three, then the reset at 60 starts
            // again at one.
            for (int i = 0, max = loadCount / LoadPointFrame + 1; i < max; ++i)
            {
                loadWindow.text += ".";
            }
            ++loadCount;

            if (loadCount >= LoadPointFrame * LoadPointMax)
            {
                loadCount = 0;
            }

            // The window closes itself once the time set when it was opened runs out, even if no
            // result callback arrives.
            loadWindowTime -= Time.deltaTime;

            if (loadWindowTime <= 0)
            {
                loadWindowTime = 0;
                loadWindow.gameObject.SetActive(false);
            }
        }

        //ユニティ動画情報設定
        if (heartSprite != null &&
            heartSprite.gameObject.activeInHierarchy)
        {
            int heartNum = DiamondShop.GetHeartNum(CurrentHeartType);
            int heartMaxNum = DiamondShop.GetUnityAdsHeartMaxNum(CurrentHeartType);
            // E.g. 2 of 3 gives 0.667; the fill then rises by 1/30 each frame and is clamped at
            // the target so it never overshoots.
            heartPercent = (float)heartNum / (float)heartMaxNum;
            bool isNext = false;

            if (heartDispPercent < heartPercent)
            {
                isNext = true;

                heartDispPercent += HeartSpeed;

                if (heartDispPercent >= heartPercent)
                {
                    heartDispPercent = heartPercent;
                }
            }
            else if (heartDispPercent > heartPercent)
            {
                isNext = true;

                heartDispPercent -= HeartSpeed;

                if (heartDispPercent <= heartPercent)
                {
                    heartDispPercent = heartPercent;
                }
            }

            // Reaching a full bar grants the item exactly once, because GetItem sets the count
            // back to 0 and both ratios are zeroed here.
            if (heartDispPercent >= 1)
            {
                isNext = false;

                heartDispPercent = 0;
                heartPercent = 0;

                GetItem();
            }

            heartSprite.fillAmount = heartDispPercent;

            if (titleLabel != null)
            {
                titleLabel.text = LocalizationCustom.Get(titleLabelKey, LocalizationCustom.LocalizeType.Normal);
            }

            if (infoLabel != null)
            {
                infoLabel.text = LocalizationCustom.Get(infoLabelKey, LocalizationCustom.LocalizeType.Normal);
            }

            if (restNumLabel != null)
            {
                // E.g. max 5 and count 2 shows the front text, 3 and the back text; at 0 or below
                // the fixed "279" text is shown instead.
                int restNum = heartMaxNum - heartNum;

                if (restNum > 0)
                {
                    restNumLabel.text = LocalizationCustom.Get(restFrontLabelKey, LocalizationCustom.LocalizeType.Normal) 
                        + restNum 
                        + LocalizationCustom.Get(restBackLabelKey, LocalizationCustom.LocalizeType.Normal);

                    // The second suffix key switches on both extra suffix texts and the item
                    // count.
                    if (!string.IsNullOrEmpty(restBack2LabelKey))
                    {
                        restNumLabel.text += LocalizationCustom.Get(restBack2LabelKey, LocalizationCustom.LocalizeType.Normal);
                        restNumLabel.text += LocalizationCustom.Get(restBack3Label, LocalizationCustom.LocalizeType.Normal);
                        restNumLabel.text += DiamondShop.GetUnityAdsItemNum(CurrentHeartType);
                    }
                }
                else
                {
                    restNumLabel.text = LocalizationCustom.Get("279", LocalizationCustom.LocalizeType.Normal);
                }
            }

            // True only while the bar is still climbing and the count is already at its maximum,
            // i.e. during the final fill before GetItem.
            AnimationFlag = isNext && (heartNum >= heartMaxNum);


            if (animationFilter != null)
            {
                animationFilter.SetActive(AnimationFlag);
            }
        }

        if (VideoPlaying)
        {
            MainManager.instance.DisplayFillter = true;
        }

        // Copies the atlas and sprite name from the optional template sprites, so one prefab can
        // show different heart graphics.
        if (heartSpriteNameSprite != null &&
            heartSprite != null)
        {
            heartSprite.atlas = heartSpriteNameSprite.atlas;
            heartSprite.spriteName = heartSpriteNameSprite.spriteName;
        }
        if (heartFrameSpriteNameSprite != null &&
            heartFrameSprite != null)
        {
            heartFrameSprite.atlas = heartFrameSpriteNameSprite.atlas;
            heartFrameSprite.spriteName = heartFrameSpriteNameSprite.spriteName;
        }
        if (heartFrameSprite != null)
        {
            heartFrameSprite.alpha = frameTransparent ? 0.2f : 1f;
        }
    }

    private void OnClick()
    {
        Show();
    }

    private void Show()
    {
        // Ignores repeated clicks until FinishMovie clears the flag.
        if (isPlaying)
        {
            return;
        }

        isPlaying = true;

        // The end action only raises a flag and the finish action only clears isPlaying; the
        // reward itself is handled later in Update.
        MainManager.instance.SetVideoRiwardEndAction(GetMediationReward);
        MainManager.instance.SetVideoRiwardFinishAction(FinishMovie);
        MainManager.instance.ShowVideoRiward();
    }

    private void UnityAdsPlay()
    {
        UnityAdsManager.Show((ShowResult r) =>
        {
            Debug.Log("Show : " + r);
            if (loadWindow != null)
            {
                loadWindow.gameObject.SetActive(false);
            }

            if (r != ShowResult.Failed)
            {
                SendActionCategoryHistory(106);
            }
        });

        if (loadWindow != null)
        {
            loadWindow.gameObject.SetActive(true);
            loadWindowTime = UnityAdsManager.TimeLimit + 0.5f;
        }
    }

    private void GetItem()
    {
        // Clearing the count and the availability flag first hides the button and restarts
        // progress for this heart type.
        DiamondShop.SetHeartNum(CurrentHeartType, 0);
        DiamondShop.SetUnityAdsActive(CurrentHeartType, false);

        // With category None or a zero item count, only the reset and flag updates below happen.
        if (category != BuyDiamondWindow.Category.None &&
            itemNum > 0)
        {
            BuyDiamondWindow.GetItem(category, 0, itemNum);

            if (getItemWindow != null && getItemSprite != null)
            {
                BuyDiamondWindow.SetSpriteName(getItemSprite, category, 0);
                getItemWindow.openFlag = true;
            }

            // Only the Life type starts the cooldown that greys out the button.
            if (CurrentHeartType == DiamondShop.HeartType.Life)
            {
                SaveData.instance.data.lifeVideoTimer = DiamondShop.GetUnityAdsHeartTime(CurrentHeartType);
            }
        }

        AnimationFlag = false;

        // Not null-checked, unlike the other windows, so this button needs an info window
        // assigned.
        infoWindow.openFlag = false;

        DiamondShop.SetHeartTypeItemGetFlag(CurrentHeartType, true);

        // In get-item-only mode the touch message fires here, when the bar completes, rather than
        // on every reward.
        if (resultTouchMessageGetItemOnly)
        {
            ResultTouchMessageAction();
        }
    }

    private void SendActionCategoryHistory(string actionCategory)
    {
        int actionCategoryInt = int.Parse(actionCategory);

        SendActionCategoryHistory(actionCategoryInt);
    }

    private void SendActionCategoryHistory(int actionCategory)
    {
        // When resultTouchMessageOnly is set, neither the heart count nor the server record
        // changes; only the touch message and roulette steps run.
        if (!resultTouchMessageOnly)
        {
            // This increment is what the info panel then animates toward; reaching the max count
            // triggers GetItem there.
            DiamondShop.SetHeartNum(CurrentHeartType, DiamondShop.GetHeartNum(CurrentHeartType) + 1);
            // Encodes the heart type in the thousands digit, e.g. category 700 with a heart type
            // of numeric value 2 becomes 2700.
            actionCategory += (int)CurrentHeartType * 1000;

            // user_state02 sends the daily count plus one, since this reward is not yet counted in
            // it.
            var jo = JsonManager.Create(
                            URL.InsertUserAction,
                            "device_id",
                            Global.deviceId,
                            "action_state01",
                            DiamondShop.GetUnityAdsHeartMaxNum(CurrentHeartType).ToString(),
                            "action_state02",
                            DiamondShop.GetHeartNum(CurrentHeartType).ToString(),
                            "action_state03",
                            SaveData.instance.data.chancePoint.ToString(),
                            "user_state01",
                            DiamondShop.GetUnityAdsDailyDispNum(CurrentHeartType).ToString(),
                            "user_state02",
                            (DiamondShop.GetUnityAdsDaily(CurrentHeartType) + 1).ToString(),
                            "user_state03",
                            SaveData.instance.data.diamondPoint.ToString(),
                            "action_category",
                            actionCategory.ToString(),
                            "app_ver",
                            Post.AppVer);

            jo.Start();
        }

        if (!resultTouchMessageGetItemOnly)
        {
            ResultTouchMessageAction();
        }

        // Runs on every reward, whatever the two touch-message flags say.
        RouletteOperation();
    }

    private void ResultTouchMessageAction()
    {
        if (resultTouchMessage == null)
        {
            return;
        }

        for (int i = 0; i < resultTouchMessage.sendObjects.Count; ++i)
        {
            if (resultTouchMessage.sendObjects[i].sendObject != null)
            {
                // Targets without a receiver are skipped silently because of DontRequireReceiver.
                resultTouchMessage.sendObjects[i].sendObject.SendMessage(
                    resultTouchMessage.sendObjects[i].methodName,
                    resultTouchMessage.sendObjects[i].stringParam,
                    SendMessageOptions.DontRequireReceiver
                    );
            }
        }
    }

    private void RouletteOperation()
    {
        // Posts a separate record with action category 107 to count a roulette play.
        if (rouletteFlag)
        {
            // ルーレットプレイ数加算
            var jo = JsonManager.Create(
                URL.InsertUserAction,
                "device_id",
                Global.deviceId,
                "action_state01",
                SaveData.instance.data.chancePoint.ToString(),
                "action_state02",
                SaveData.instance.data.diamondPoint.ToString(),
                "action_category",
                 "107",
                "app_ver",
                Post.AppVer);

            jo.Start();
        }
    }

    /* AppLovin動画 */
    public void onAppLovinEventReceived(string ev)
    {
        // The reward event sends category 108; the hidden-after-reward event only loads the next
        // video and grants nothing.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            SendActionCategoryHistory(108);
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            AppLovin.LoadRewardedInterstitial();
        }
    }

    /* AdColony動画 */
    private void OnVideoFinished(bool ad_was_shown)
    {
        if (ad_was_shown)
        {
            SendActionCategoryHistory(109);
        }
    }

    private void ChartboostReward()
    {
        chartReward = true;

        // While a video is still playing the reward stays pending in chartReward instead of being
        // sent now.
        if (!VideoPlaying)
        {
            GetChartboostReward();
        }
    }

    private void GetChartboostReward()
    {
        chartReward = false;
        SendActionCategoryHistory(110);
    }

    public void OpenInfo()
    {
        // Making this button the current one lets its Update drive the loading window and heart
        // panel.
        CurrentHeartType = heartType;

        if (infoWindow != null)
        {
            infoWindow.Open();
        }
    }

    public void GetMediationReward()
    {
        chartReward = false;
        getMediationReward = true;
    }

    private void UpdateGetMediationReward()
    {
        if (getMediationReward)
        {
            getMediationReward = false;

            // The category is 700 plus the saved daily count, so each daily view gets its own code
            // before the heart-type thousands are added.
            SendActionCategoryHistory(700 + (int)SaveData.instance.data.unityAdsDaily);
        }
    }

    private void FinishMovie()
    {
        isPlaying = false;
    }
}
