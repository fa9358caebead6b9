using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ObveZa;
using CF.Purchase;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
#if TAPJOY
using Tapjoy;
#endif

public class DiamondShop : MonoBehaviour 
{
    [SerializeField]
    private MessageWindow messageWindow;
    public DiamondShopItem diamondShopItemBase;
    public DiamondShopItem itemPack;
    public GameObject rewardObject;
    public GameObject tapJoyObject;

    private const float DistanceX = 202f;
    private const float DistanceY = 205f;
    private Vector3 pos;
    static private bool RewardDispFlag = false;
    static private bool RewardTopFlag = false;
    static public List<TapjoyAndCAReward> TapjoyAndCARewardList = new List<TapjoyAndCAReward>() 
    {
        new TapjoyAndCAReward(false, 0, TapjoyPlace.DiamondShop),      // タップジョイ サイトインセンティブ リワードフラグ（ダイヤ購入画面）
        new TapjoyAndCAReward(false, 0, TapjoyPlace.NoLife),           // タップジョイ,CA サイトインセンティブ リワードフラグ（チャンスポイントがない場合）
        new TapjoyAndCAReward(false, 0, TapjoyPlace.StageSelect),      // タップジョイ,CA サイトインセンティブ リワードフラグ（ステージ選択画面)
        new TapjoyAndCAReward(false, 0, TapjoyPlace.FurnitureShop),    // タップジョイ,CA サイトインセンティブ リワードフラグ（家具購入で足りない時)
        new TapjoyAndCAReward(false, 0, TapjoyPlace.NormalShop),       // タップジョイ,CA サイトインセンティブ リワードフラグ（用品購入で足りない時)
        new TapjoyAndCAReward(false, 0, TapjoyPlace.CoinShop),         // タップジョイ,CA サイトインセンティブ リワードフラグ（コインで購入で足りない時)
        new TapjoyAndCAReward(false, 0, TapjoyPlace.DiamondShopBar),   // タップジョイ,CA サイトインセンティブ リワードフラグ（ダイヤショップバナー）
    };
    static public int ItemPackPriceJp = 99;
    static public string ItemPackPriceEn = "0.99";
    static public int ItemPackNum = 1;
    static public string ItemPackDesJp = string.Empty;
    static public string ItemPackDesEn = string.Empty;
    static public bool ItemPackFlag = false;
    static public bool ItemPackTopFlag = true;

    public class TapjoyAndCAReward
    {
        public bool show;
        public int caRewardPercentage;
        public TapjoyPlace tapjoyPlace;
        public TapjoyAndCAReward(bool show, int caRewardPercentage, TapjoyPlace tapjoyPlace)
        {
            this.show = show;
            this.caRewardPercentage = caRewardPercentage;
            this.tapjoyPlace = tapjoyPlace;
        }
    }

    public enum TapjoyPlace
    {
        DiamondShop     = 0,
        NoLife          = 1,
        StageSelect     = 2,
        FurnitureShop   = 3,
        NormalShop      = 4,
        CoinShop        = 5,
        DiamondShopBar  = 6,
    }

    static private void InitTapjoyAndCAReward()
    {
        for (int i = 0, max = TapjoyAndCARewardList.Count; i < max; i++)
        {
            if (TapjoyAndCARewardList[i] == null) { continue; }
            TapjoyAndCARewardList[i].show = false;
            TapjoyAndCARewardList[i].caRewardPercentage = 0;
        }
    }

    //**************************************************************************************************
    //広告表示ステージ
    private const string AdDispStageKey = "AdDispStageKey";
    static public int AdDispStage
    {
        get { return PlayerPrefs.GetInt(AdDispStageKey, 99999); }
        set { PlayerPrefs.SetInt(AdDispStageKey, value); }
    }

    private const string BannerAdDispStageKey = "BannerAdDispStageKey";
    static public int BannerAdDispStage
    {
        get { return PlayerPrefs.GetInt(BannerAdDispStageKey, 99999); }
        set { PlayerPrefs.SetInt(BannerAdDispStageKey, value); }
    }

    //イベント管理
    static public bool EventButtonActive = false;
    static public bool WeeklyEventButtonActive = false;
    static public bool BattleEventButtonActive = false;
    static public bool DifficultStageButtonActive = false;       //難関ステージ解放ボタンがでているか
    static public bool DifficultStageFree = false;               //難関ステージが無料か
    static public bool VisitButtonActive = false;                //訪問ボタンがでているか（新規ゲーム中の人にはでない、0.7.9にも出ない）
    static public bool RaceButtonActive = false;

    //広告非表示決済ユーザー管理
    private const string AdUserNoKey    = "AdUserNoKey";
    static private int AdUserNo
    {
        get { return PlayerPrefs.GetInt(AdUserNoKey, -1); }
        set { PlayerPrefs.SetInt(AdUserNoKey, value); }
    }
    static public bool AdUserCheck
    {
        get
        {
            if (SaveData.instance == null)
            {
                return false;
            }
            if (SaveData.instance.data == null)
            {
                return false;
            }
            if (SaveData.instance.data.adUser == AdUserNo)
            {
                return true;
            }
            return false;
        }
    }

    static public int ResultFooterAdPercentage = 0;
    static public int ResultFooterNormalPercentage = 0;
    static public int ResultFooterAdNum = 0;
    static public int ResultFooterNormalNum = 0;
    static public int ResultHeaderPercentage = 0;
    static public int ResultHeaderNum = 0;
    static public bool RouletteTwitterFlag = false;
    static public bool ResultSocialFlag = false;
    static public string ResultSocialURL = string.Empty;
    static public string ResultSocialURLiOS = string.Empty;
    static public bool SaleFlag = false;
    static public bool CoinSaleFlag = false;

    static private bool[] HeartTypeItemGetFlag = new bool[(int)HeartType.Max];

    //アイテム＆ハート回復
    public enum HeartType
    {
        Life        = 0,
        Stamina     = 1,
        Disease     = 2,
        Max         = 3,
    }

    const string UnityAdsTypeKey            = "UnityAdsTypeKey";
    const string UnityAdsDailyDispNumKey    = "UnityAdsDailyDispNumKey";
    const string UnityAdsHeartMaxNumKey     = "UnityAdsHeartMaxNumKey";
    const string UnityAdsHeartTimeKey       = "UnityAdsHeartTimeKey";
    private const string UnityAdsStartKey   = "UnityAdsStartKey";
    private enum UnityAdsType
    {
        None    = 0,
        //皆の毎日noのやーつ
        Daily   = 1,
        Start = 2,
        //最初だけの
        AnyTime = 3,
        Max     = 4,
    }
    static private UnityAdsType GetUnityAdsType(HeartType heartType)
    {
        return (UnityAdsType)PlayerPrefs.GetInt(UnityAdsTypeKey + heartType.ToString(), (int)UnityAdsType.None);
    }
    static private void SetUnityAdsType(HeartType heartType, UnityAdsType unityAdsType)
    {
        PlayerPrefs.SetInt(UnityAdsTypeKey + heartType.ToString(), (int)unityAdsType);
    }

    static public int GetUnityAdsDailyDispNum(HeartType heartType)
    {
        return PlayerPrefs.GetInt(UnityAdsDailyDispNumKey + heartType.ToString(), 1);
    }
    static private void SetUnityAdsDailyDispNum(HeartType heartType, int value)
    {
        PlayerPrefs.SetInt(UnityAdsDailyDispNumKey + heartType.ToString(), value);
    }

    static public int GetUnityAdsHeartMaxNum(HeartType heartType)
    {
        return PlayerPrefs.GetInt(UnityAdsHeartMaxNumKey + heartType.ToString(), 3);
    }
    static private void SetUnityAdsHeartMaxNum(HeartType heartType, int value)
    {
        PlayerPrefs.SetInt(UnityAdsHeartMaxNumKey + heartType.ToString(), value);
    }

    static public int GetUnityAdsHeartTime(HeartType heartType)
    {
        return PlayerPrefs.GetInt(UnityAdsHeartTimeKey + heartType.ToString(), 10800);
    }
    static private void SetUnityAdsHeartTime(HeartType heartType, int value)
    {
        PlayerPrefs.SetInt(UnityAdsHeartTimeKey + heartType.ToString(), value);
    }
    static private bool GetUnityAdsStart(HeartType heartType)
    {
        return PlayerPrefs.GetInt(UnityAdsStartKey + heartType.ToString(), 0) == 0 ? true : false;
    }
    static private void SetUnityAdsStart(HeartType heartType, bool value)
    {
        PlayerPrefs.SetInt(UnityAdsStartKey + heartType.ToString(), value ? 0 : 1);
    }

    //ハートを回復する広告の表示の条件（各回復タイプをURLで変更できる）
    static public bool GetUnityAdsActive(HeartType heartType)
    {
        if (GetNoDispSpecialFlag(heartType)){ return false; }
        UnityAdsType unityAdsType = GetUnityAdsType(heartType);
        int unityAdsDailyDispNum = GetUnityAdsDailyDispNum(heartType);
        bool unityAdsStart = GetUnityAdsStart(heartType);

        if (unityAdsType == UnityAdsType.AnyTime)
        {
            return true;
        }
        if (unityAdsType == UnityAdsType.Daily && GetUnityAdsDaily(heartType) < unityAdsDailyDispNum)
        {
            return true;
        }
        if (unityAdsType == UnityAdsType.Start && unityAdsStart)
        {
            return true;
        }
        return false;
    }
    static public void SetUnityAdsActive(HeartType heartType, bool value)
    {
        if (value){ return; }   //trueから対応してない。
        UnityAdsType unityAdsType = GetUnityAdsType(heartType);
        int unityAdsDailyDispNum = GetUnityAdsDailyDispNum(heartType);
        bool unityAdsStart = GetUnityAdsStart(heartType);

        if (unityAdsType == UnityAdsType.Daily && GetUnityAdsDaily(heartType) < unityAdsDailyDispNum)
        {
            SetUnityAdsDaily(heartType, GetUnityAdsDaily(heartType) + 1);
            SaveData.instance.Save();
        }
        if (unityAdsType == UnityAdsType.Start && unityAdsStart)
        {
            SetUnityAdsStart(heartType, false);
        }
    }
    static public bool GetUnityAdsActiveAll()
    {
        for (int i = 0; i < (int)HeartType.Max; i++)
        {
            if (GetUnityAdsActive((HeartType)i))
            {
                return true;
            }
        }
        return false;
    }

    static public int GetUnityAdsDaily(HeartType heartType)
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return 999; //表示しないのでOK。データがなくておかしいデータを保存されるとまずいので
        }
        switch (heartType)
        {
            case HeartType.Life:    { return SaveData.instance.data.unityAdsDaily; }
            case HeartType.Stamina: { return SaveData.instance.data.unityAdsStaminaDaily; }
            case HeartType.Disease: { return SaveData.instance.data.unityAdsDiseaseDaily; }
        }
        return 999;
    }
    static private void SetUnityAdsDaily(HeartType heartType, int value)
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }
        switch (heartType)
        {
            case HeartType.Life:    { SaveData.instance.data.unityAdsDaily = value; break; }
            case HeartType.Stamina: { SaveData.instance.data.unityAdsStaminaDaily = value; break; }
            case HeartType.Disease: { SaveData.instance.data.unityAdsDiseaseDaily = value; break; }
        }
    }
    static public void InitUnityAdsDailyAll()
    {
        for (int i = 0; i < (int)HeartType.Max; i++)
        {
            SetUnityAdsDaily((HeartType)i, 0);
        }
    }

    static public int GetHeartNum(HeartType heartType)  //ハートを回復する数
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return 0;
        }
        switch (heartType)
        {
            case HeartType.Life:    { return SaveData.instance.data.unityAdsHeartNum; }
            case HeartType.Stamina: { return SaveData.instance.data.unityAdsStaminaNum; }
            case HeartType.Disease: { return SaveData.instance.data.unityAdsDiseaseNum; }
        }
        return 0;
    }
    static public void SetHeartNum(HeartType heartType, int heartNum)
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }
        switch (heartType)
        {
            case HeartType.Life:    { SaveData.instance.data.unityAdsHeartNum = heartNum; break; }
            case HeartType.Stamina: { SaveData.instance.data.unityAdsStaminaNum = heartNum; break; }
            case HeartType.Disease: { SaveData.instance.data.unityAdsDiseaseNum = heartNum; break; }
        }
    }

    static private bool GetNoDispSpecialFlag(HeartType heartType)
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return true;        //表示しない
        }
        switch (heartType)
        {
            case HeartType.Life:    //ライフ回復の広告は、チャンスポイント消費が0個のときは出ない
            {
                if (SaveData.instance.data.chancePoint >= 1)
                {
                    return true;        //表示しない
                }
                break;
            }
            case HeartType.Stamina: //スタミナ回復の広告は、スタミナが満タンのときは出ない
            {
                if (SaveData.instance.StaminaMax())
                {
                    return true;        //表示しない
                }
                break;
            }
            case HeartType.Disease: //病気回復の広告は、ネコ部屋に病気のネコがいないときはでない
            {
                if (!SaveData.instance.CheckExistFeelingType(SaveData.FeelingType.Disease))
                {
                    return true;        //表示しない
                }
                break;
            }
        }
        return false;   //表示する
    }

    static public bool GetHeartTypeItemGetFlag(HeartType heartType)
    {
        int heartTypeInt = (int)heartType;
        if (HeartTypeItemGetFlag == null || HeartTypeItemGetFlag.Length <= heartTypeInt)
        {
            return false;
        }
        return HeartTypeItemGetFlag[heartTypeInt];
    }
    static public void SetHeartTypeItemGetFlag(HeartType heartType, bool value)
    {
        int heartTypeInt = (int)heartType;
        if (HeartTypeItemGetFlag == null || HeartTypeItemGetFlag.Length <= heartTypeInt)
        {
            return;
        }
        HeartTypeItemGetFlag[heartTypeInt] = value;
    }

    static public int GetUnityAdsItemNum(HeartType heartType)
    {
        switch (heartType)
        {
            case HeartType.Life:    { return 0; }
            case HeartType.Stamina: { return RecoveryStaminaVideoValue; }
            case HeartType.Disease: { return 0; }
        }
        return 0;
    }

    static public bool FacebookFlag = false;

    private const string StageClearAfterCageKey = "StageClearAfterCageKey";
    static public bool StageClearAfterCage
    {
        get { return SaveData.instance.GetHarvestNotification(SaveData.HarvestNotificationType.StageClearAfterCage); }
    }

    private const string BannerDispKey = "BannerDispKey";
    private const string BannerNoDispAdUserKey = "BannerNoDispAdUserKey";
    static public bool BannerDisp
    {
        get
        {
            bool disp = PlayerPrefs.GetInt(BannerDispKey, 0) == 0 && BannerNoDispAdUser == false && SceneManager.GetActiveScene().name == "Stage" && BannerAdBalance.ForceHide == false;
            if (SaveData.instance != null && SaveData.instance.data.stageStars != null && SaveData.instance.data.stageStars.Count < (BannerAdDispStage - 1))
            {
                disp = false;
            }
            return disp;
        }
        set
        {
            PlayerPrefs.SetInt(BannerDispKey, value ? 0 : 1);
        }
    }
    static private bool BannerNoDispAdUser
    {
        get
        {
            return PlayerPrefs.GetInt(BannerNoDispAdUserKey, 0) == 1 && SaveData.instance != null && SaveData.instance.data != null && SaveData.instance.data.isPurchase != 0;
        }
        set
        {
            PlayerPrefs.SetInt(BannerNoDispAdUserKey, value ? 1 : 0);
        }
    }

    public const int StageUnlockDiamondDefaultNum = 10;
    private const string StageUnlockDiamondNumKey = "StageUnlockDiamondNumKey";
    static public int StageUnlockDiamondNum
    {
        get
        {
            return PlayerPrefs.GetInt(StageUnlockDiamondNumKey, StageUnlockDiamondDefaultNum);
        }
        set
        {
            PlayerPrefs.SetInt(StageUnlockDiamondNumKey, value);
        }
    }
    private const string StageUnlockDiamondKey = "StageUnlockDiamondKey";
    static public bool StageUnlockDiamond
    {
        get
        {
            return PlayerPrefs.GetInt(StageUnlockDiamondKey, 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(StageUnlockDiamondKey, value ? 0 : 1);
        }
    }
    private const string StageUnlockSaleKey = "StageUnlockSaleKey";
    static public bool StageUnlockSale
    {
        get
        {
            return PlayerPrefs.GetInt(StageUnlockSaleKey, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(StageUnlockSaleKey, value ? 1 : 0);
        }
    }

    //----------

    //FreeStag
    public const int FreeStageDefaultTime = 3600;
    private const string FreeStageTimeKey = "FreeStageTimeKey";
    static public int FreeStageTime
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStageTimeKey, FreeStageDefaultTime);
        }
        set
        {
            PlayerPrefs.SetInt(FreeStageTimeKey, value);
        }
    }
    public const int FreeStageDefaultPrice = 30;
    private const string FreeStagePriceKey = "FreeStagePriceKey";
    static public int FreeStagePrice
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStagePriceKey, FreeStageDefaultPrice);
        }
        set
        {
            PlayerPrefs.SetInt(FreeStagePriceKey, value);
        }
    }
    private const string FreeStagePriceTypeDiamondKey = "FreeStagePriceTypeDiamondKey";
    static public bool FreeStagePriceTypeDiamond
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStagePriceTypeDiamondKey, 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(FreeStagePriceTypeDiamondKey, value ? 0 : 1);
        }
    }
    private const string FreeStageKey = "FreeStageKey";
    static public bool FreeStage
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStageKey, 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(FreeStageKey, value ? 0 : 1);
        }
    }

    public const int FreeStrokeDefaultTime = 120;
    private const string FreeStrokeTimeKey = "FreeStrokeTimeKey";
    static public int FreeStrokeTime
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStrokeTimeKey, FreeStrokeDefaultTime);       //120
        }
        set
        {
            PlayerPrefs.SetInt(FreeStrokeTimeKey, value);
        }
    }
    public const int FreeStrokeDefaultPrice = 30;
    private const string FreeStrokePriceKey = "FreeStrokePriceKey";
    static public int FreeStrokePrice
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStrokePriceKey, FreeStrokeDefaultPrice);
        }
        set
        {
            PlayerPrefs.SetInt(FreeStrokePriceKey, value);
        }
    }
    private const string FreeStrokePriceTypeDiamondKey = "FreeStrokePriceTypeDiamondKey";
    static public bool FreeStrokePriceTypeDiamond
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStrokePriceTypeDiamondKey, 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(FreeStrokePriceTypeDiamondKey, value ? 0 : 1);
        }
    }
    private const string FreeStrokeKey = "FreeStrokeKey";
    static public bool FreeStroke
    {
        get
        {
            return PlayerPrefs.GetInt(FreeStrokeKey, 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(FreeStrokeKey, value ? 0 : 1);
        }
    }

    private const string MixTimeDefault = "8_100&4_50&2_20&1_10";
    private const string MixTimeDefaultKey = "MixTimeDefaultKey";
    static private List<MagniTime> magniTimeList = new List<MagniTime>();
    private const string MixTimeMagniKey = "MixTimeMagniKey";   //ミックスが遅くなる倍率
    private const string MixTimeUseKey = "MixTimeUseKey";
    public class MagniTime
    {
        public int time;
        public int magni;
        public MagniTime(int time, int magni)
        {
            this.time = time;
            this.magni = magni;
        }
    }

    static private string MixTime
    {
        get
        {
            return PlayerPrefs.GetString(MixTimeDefaultKey, MixTimeDefault);
        }
        set
        {
            PlayerPrefs.SetString(MixTimeDefaultKey, value);
        }
    }
    static public float MixTimeMagni
    {
        get
        {
            return PlayerPrefs.GetFloat(MixTimeMagniKey, 1.0f);
        }
        set
        {
            PlayerPrefs.SetFloat(MixTimeMagniKey, value);
        }
    }
    static private bool MixTimeUse
    {
        get
        {
            return PlayerPrefs.GetInt(MixTimeUseKey, 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(MixTimeUseKey, value ? 0 : 1);
        }
    }
    static public void GetMixTime(int index, out int time, out int magni)
    {
        time = 0;
        magni = 0;
        SetMixTime();
        if (magniTimeList != null && magniTimeList.Count > index && index >= 0)
        {
            time = magniTimeList[index].time;
            magni = magniTimeList[index].magni;
        }
    }
    private static void SetMixTime()
    {
        string[] strArray = MixTime.Split('&');
        string[] strArray2 = null;
        bool b = false;
        int time = 0;
        int magni = 0;
        magniTimeList.Clear();
        if (strArray != null)
        {
            for (int i = 0; i < strArray.Length; i++)
            {
                if (string.IsNullOrEmpty(strArray[i])){ continue; }
                strArray2 = strArray[i].Split('_');
                b = false;
                if (strArray2 != null && strArray2.Length >= 2 &&
                    !string.IsNullOrEmpty(strArray2[0]) && !string.IsNullOrEmpty(strArray2[1]))
                {
                    b |= TryPerceInt(strArray2[0], out time);
                    b |= TryPerceInt(strArray2[1], out magni);
                    if (b)
                    {
                        magniTimeList.Add(new MagniTime(time, magni));
                    }
                }
            }
        }
    }

    public const int DressUpDefaultUnlockLevel = 10;
    private const string DressUpUnlockLevelKey = "DressUpUnlockLevelKey";
    static public int DressUpUnlockLevel
    {
        get { return PlayerPrefs.GetInt(DressUpUnlockLevelKey, 10); }
        set { PlayerPrefs.SetInt(DressUpUnlockLevelKey, value); }
    }
    public const int DressCapacityPriceDefault = 10;
    private const string DressCapacityPriceKey = "DressCapacityPriceKey";
    static public int DressCapacityPrice
    {
        get { return PlayerPrefs.GetInt(DressCapacityPriceKey, 10); }
        set { PlayerPrefs.SetInt(DressCapacityPriceKey, value); }
    }
    private const string DressCapacityPriceTypeDiamondKey = "DressCapacityPriceTypeDiamondKey";
    static public bool DressCapacityPriceTypeDiamond
    {
        get { return PlayerPrefs.GetInt(DressCapacityPriceTypeDiamondKey, 0) == 0; }
        set { PlayerPrefs.SetInt(DressCapacityPriceTypeDiamondKey, value ? 0 : 1); }
    }

    private const int StaminaPlusSecDefault = 1;
    private const string StaminaPlusSecKey = "StaminaPlusSecKey";
    static public int StaminaPlusSec
    {
        get { return PlayerPrefs.GetInt(StaminaPlusSecKey, StaminaPlusSecDefault); }
        set { PlayerPrefs.SetInt(StaminaPlusSecKey, value); }
    }

    private const string VideoCoinStageKey = "VideoCoinStageKey";      // ステージ終了時、を攻略したらでる
    static public int VideoCoinStage
    {
        get { return PlayerPrefs.GetInt(VideoCoinStageKey, 0); }
        set { PlayerPrefs.SetInt(VideoCoinStageKey, value); }
    }
    private const string VideoCoinDispKey = "VideoCoinDispKey";        //0非表示、1表示
    static public int VideoCoinDisp
    {
        get { return PlayerPrefs.GetInt(VideoCoinDispKey, 0); }
        set { PlayerPrefs.SetInt(VideoCoinDispKey, value); }
    }
    private const string VideoCoinParcentKey = "VideoCoinParcentKey";
    static public int VideoCoinParcent
    {
        get { return PlayerPrefs.GetInt(VideoCoinParcentKey, 0); }
        set { PlayerPrefs.SetInt(VideoCoinParcentKey, value); }
    }
    private const string VideoDiamondParcentKey = "VideoDiamondParcentKey";
    static public int VideoDiamondParcent
    {
        get { return PlayerPrefs.GetInt(VideoDiamondParcentKey, 0); }
        set { PlayerPrefs.SetInt(VideoDiamondParcentKey, value); }
    }
    private const string VideoCoinKey = "VideoCoinKey";      
    static public bool VideoCoin
    {
        get { return PlayerPrefs.GetInt(VideoCoinKey, 0) == 1; }
        set { PlayerPrefs.SetInt(VideoCoinKey, value ? 1 : 0); }
    }

    private const string ReviewHarvestNumKey = "ReviewHarvestNumKey";     //収穫時、強制かおすすめかを決定
    static public int ReviewHarvestNum
    {
        get { return PlayerPrefs.GetInt(ReviewHarvestNumKey, 9999999); }
        set { PlayerPrefs.SetInt(ReviewHarvestNumKey, value); }
    }
    private const string ReviewHarvestNextKey = "ReviewHarvestNextKey";      //強制の場合繰り返し周期
    static public int ReviewHarvestNext
    {
        get { return PlayerPrefs.GetInt(ReviewHarvestNextKey, 9999999); }      // 強制レビュー周期,
        set { PlayerPrefs.SetInt(ReviewHarvestNextKey, value); }
    }
    private const string ReviewHarvestNoNextKey = "ReviewHarvestNoNextKey";      //おすすめの場合の繰り返し周期
    static public int ReviewHarvestNoNext
    {
        get { return PlayerPrefs.GetInt(ReviewHarvestNoNextKey, 9999999); }      //おすすめ  レビュー周期
        set { PlayerPrefs.SetInt(ReviewHarvestNoNextKey, value); }
    }
    private const string ReviewHarvestURLKey = "ReviewHarvestURLKey";
    static public string ReviewHarvestURL
    {
        get { return PlayerPrefs.GetString(ReviewHarvestURLKey, string.Empty); }     //おすすめＵＲＬ
        set { PlayerPrefs.SetString(ReviewHarvestURLKey, value); }
    }
    private const string ReviewHarvestTitleJPKey = "ReviewHarvestTitleJPKey";
    static public string ReviewHarvestTitleJP
    {
        get { return PlayerPrefs.GetString(ReviewHarvestTitleJPKey, string.Empty); }     //ダイアログに表示する文字
        set { PlayerPrefs.SetString(ReviewHarvestTitleJPKey, value); }
    }
    private const string ReviewHarvestTitleENKey = "ReviewHarvestTitleENKey";
    static public string ReviewHarvestTitleEN
    {
        get { return PlayerPrefs.GetString(ReviewHarvestTitleENKey, string.Empty); }     //ダイアログに表示する文字
        set { PlayerPrefs.SetString(ReviewHarvestTitleENKey, value); }
    }
    private const string ReviewHarvestKey = "ReviewHarvestKey";      //強制
    static public bool ReviewHarvest
    {
        get { return PlayerPrefs.GetInt(ReviewHarvestKey, 0) == 1; }
        set { PlayerPrefs.SetInt(ReviewHarvestKey, value ? 1 : 0); }
    }
    private const string ReviewHarvestNoKey = "ReviewHarvestNoKey";     //おすすめ
    static public bool ReviewHarvestNo
    {
        get { return PlayerPrefs.GetInt(ReviewHarvestNoKey, 1) == 1; }
        set { PlayerPrefs.SetInt(ReviewHarvestNoKey, value ? 1 : 0); }
    }

    private const string ReviewLevelNumKey = "ReviewLevelNumKey";     //ステージ終了時、強制かおすすめかを決定
    static public int ReviewLevelNum
    {
        get { return PlayerPrefs.GetInt(ReviewLevelNumKey, 9999999); }
        set { PlayerPrefs.SetInt(ReviewLevelNumKey, value); }
    }
    private const string ReviewLevelNextKey = "ReviewLevelNextKey";      //強制の場合繰り返し周期
    static public int ReviewLevelNext
    {
        get { return PlayerPrefs.GetInt(ReviewLevelNextKey, 9999999); }
        set { PlayerPrefs.SetInt(ReviewLevelNextKey, value); }
    }
    private const string ReviewLevelNoNextKey = "ReviewLevelNoNextKey";  //おすすめの場合の繰り返し周期
    static public int ReviewLevelNoNext
    {
        get { return PlayerPrefs.GetInt(ReviewLevelNoNextKey, 9999999); }
        set { PlayerPrefs.SetInt(ReviewLevelNoNextKey, value); }
    }
    private const string ReviewLevelURLKey = "ReviewLevelURLKey";
    static public string ReviewLevelURL
    {
        get { return PlayerPrefs.GetString(ReviewLevelURLKey, string.Empty); }
        set { PlayerPrefs.SetString(ReviewLevelURLKey, value); }
    }
    private const string ReviewLevelTitleJPKey = "ReviewLevelTitleJPKey";
    static public string ReviewLevelTitleJP
    {
        get { return PlayerPrefs.GetString(ReviewLevelTitleJPKey, string.Empty); }     //ダイアログに表示する文字
        set { PlayerPrefs.SetString(ReviewLevelTitleJPKey, value); }
    }
    private const string ReviewLevelTitleENKey = "ReviewLevelTitleENKey";
    static public string ReviewLevelTitleEN
    {
        get { return PlayerPrefs.GetString(ReviewLevelTitleENKey, string.Empty); }     //ダイアログに表示する文字
        set { PlayerPrefs.SetString(ReviewLevelTitleENKey, value); }
    }
    private const string ReviewLevelKey = "ReviewLevelKey";      //強制
    static public bool ReviewLevel
    {
        get { return PlayerPrefs.GetInt(ReviewLevelKey, 0) == 1; }
        set { PlayerPrefs.SetInt(ReviewLevelKey, value ? 1 : 0); }
    }
    private const string ReviewLevelNoKey = "ReviewLevelNoKey";     //おすすめ
    static public bool ReviewLevelNo
    {
        get { return PlayerPrefs.GetInt(ReviewLevelNoKey, 1) == 1; }
        set { PlayerPrefs.SetInt(ReviewLevelNoKey, value ? 1 : 0); }
    }

    private const string LoginBonusItemDefault = "1_100_ _ &1_100_ _ &1_100_ _ &1_100_ _ &1_100_ _ &1_100_ _ &1_300_+200_+200";

    private const string LoginBonusItemKey = "LoginBonusItemKey";      //サーバーから来たデータ
    static private string LoginBonusItemString
    {
        get { return PlayerPrefs.GetString(LoginBonusItemKey, LoginBonusItemDefault); }
        set { PlayerPrefs.SetString(LoginBonusItemKey, value); }
    }

    static public List<LoginBonusItem> LoginBonusItemList = new List<LoginBonusItem>();
    public class LoginBonusItem
    {
        //静的な情報
        public bool diamond;        //ダイヤかコインか
        public int itemNum;         //アイテム数
        public string des;          //見出し
        public string desEn;        //英語版
        public LoginBonusItem(bool diamond, int itemNum, string des, string desEn)
        {
            this.diamond = diamond;
            this.itemNum = itemNum;
            this.des = des;
            this.desEn = desEn;
        }
    }
    static public List<LoginBonusItem> SetLoginBonusList()
    {
        string[] strArray = LoginBonusItemString.Split('&');
        string[] strArray2 = null;
        bool b = false;
        int diamond = 0;
        int itemNum = 0;
        string des  = string.Empty;
        string desEn = string.Empty;
        LoginBonusItemList.Clear();
        if (strArray != null)
        {
            for (int i = 0; i < strArray.Length; i++)
            {
                if (string.IsNullOrEmpty(strArray[i])) { continue; }
                strArray2 = strArray[i].Split('_');
                b = false;
                if (strArray2 != null && strArray2.Length >= 4 &&
                    !string.IsNullOrEmpty(strArray2[0]) && !string.IsNullOrEmpty(strArray2[1]) && !string.IsNullOrEmpty(strArray2[2]) && !string.IsNullOrEmpty(strArray2[3]))
                {
                    b |= TryPerceInt(strArray2[0], out diamond);
                    b |= TryPerceInt(strArray2[1], out itemNum);
                    des = strArray2[2];
                    desEn = strArray2[3];
                    if (b)
                    {
                        LoginBonusItemList.Add(new LoginBonusItem(diamond == 0, itemNum, des, desEn));
                    }
                }
            }
        }
        return null;
    }

    private const int FeelingDefaultTime = 3600;
    private const string FeelingTimeKey = "FeelingTimeKey";
    static public int FeelingTime
    {
        get { return PlayerPrefs.GetInt(FeelingTimeKey, FeelingDefaultTime); }    //3600
        set { PlayerPrefs.SetInt(FeelingTimeKey, value); }
    }
    private const int DiseaseDefaultTime = 432000;
    private const string DiseaseTimeKey = "DiseaseTimeKey";
    static public int DiseaseTime
    {
        get { return PlayerPrefs.GetInt(DiseaseTimeKey, DiseaseDefaultTime); }    //432000
        set { PlayerPrefs.SetInt(DiseaseTimeKey, value); }
    }
    private const int FeelingDefaultRandomTime = 600;
    private const string FeelingRandomTimeKey = "FeelingRandomTimeKey";
    static public int FeelingRandomTime
    {
        get { return PlayerPrefs.GetInt(FeelingRandomTimeKey, FeelingDefaultRandomTime); }    //600
        set { PlayerPrefs.SetInt(FeelingRandomTimeKey, value); }
    }
    private const string FeelingDefaultExpAndCoin = "1_1";
    private const string FeelingExpAndCoinKey = "FeelingExpAndCoinKey";
    static private string FeelingExpAndCoinString
    {
        get { return PlayerPrefs.GetString(FeelingExpAndCoinKey, FeelingDefaultExpAndCoin); }
        set { PlayerPrefs.SetString(FeelingExpAndCoinKey, value); }
    }
    public struct ExpAndCoin
    {
        public int exp;
        public int coin;
        public ExpAndCoin(int exp, int coin)
        {
            this.exp = exp;
            this.coin = coin;
        }
    }
    static public ExpAndCoin FeelingExpAndCoin
    {
        get
        {
            int exp = 0;
            int coin = 0;
            string[] strArray = FeelingExpAndCoinString.Split('_');
            if (strArray != null)
            {
                for (int i = 0; i < strArray.Length; i++)
                {
                    if (string.IsNullOrEmpty(strArray[i])) { continue; }
                    switch (i)
                    {
                        case 0: { TryPerceInt(strArray[0], out exp); break; }
                        case 1: { TryPerceInt(strArray[1], out coin); break; }
                    }
                }
            }
            return new ExpAndCoin(exp, coin);
        }
    }

    public const int MedicinePriceDefault = 3;
    private const string MedicinePriceKey = "MedicinePriceKey";
    static public int MedicinePrice
    {
        get { return PlayerPrefs.GetInt(MedicinePriceKey, MedicinePriceDefault); }
        set { PlayerPrefs.SetInt(MedicinePriceKey, value); }
    }
    private const string MedicinePriceTypeDiamondKey = "MedicinePriceTypeDiamondKey";
    static public bool MedicinePriceTypeDiamond
    {
        get { return PlayerPrefs.GetInt(MedicinePriceTypeDiamondKey, 0) == 0; }
        set { PlayerPrefs.SetInt(MedicinePriceTypeDiamondKey, value ? 0 : 1); }
    }
    //レース回数(難易度毎のレース報酬)
    private const int RaceDailyDefault = 3;
    private const string RaceDailyKey = "RaceDailyKey";
    static public int RaceDaily
    {
        get { return PlayerPrefs.GetInt(RaceDailyKey, RaceDailyDefault); }
        set { PlayerPrefs.SetInt(RaceDailyKey, value); }
    }

    private const string RacePointEasyDefault = "15&8&3&1";
    private const string RacePointNormalDefault = "30&16&6&1";
    private const string RacePointHardDefault = "45&24&9&1";

    private const string RacePointEasyKey = "RacePoint_Easy_Key";
    static public string RacePointEasy
    {
        get { return PlayerPrefs.GetString(RacePointEasyKey, RacePointEasyDefault); }
        set { PlayerPrefs.SetString(RacePointEasyKey, value); }
    }

    private const string RacePointNormalKey = "RacePoint_Normal_Key";
    static public string RacePointNormal
    {
        get { return PlayerPrefs.GetString(RacePointNormalKey, RacePointNormalDefault); }
        set { PlayerPrefs.SetString(RacePointNormalKey, value); }
    }

    private const string RacePointHardKey = "RacePoint_Hard_Key";
    static public string RacePointHard
    {
        get { return PlayerPrefs.GetString(RacePointHardKey, RacePointHardDefault); }
        set { PlayerPrefs.SetString(RacePointHardKey, value); }
    }

    private const int ChartboostParcentDefault = 0;
    private const string ChartboostParcentKey = "ChartboostParcentKey";
    static public int ChartboostParcent
    {
        get { return PlayerPrefs.GetInt(ChartboostParcentKey, ChartboostParcentDefault); }
        set { PlayerPrefs.SetInt(ChartboostParcentKey, value); }
    }

    public const int HeartDefaultPrice = 25;
    private const string HeartPriceKey = "HeartPriceKey";
    static private int HeartPrice
    {
        get { return PlayerPrefs.GetInt(HeartPriceKey, 25); }
        set { PlayerPrefs.SetInt(HeartPriceKey, value); }
    }
    private const string HeartPriceTypeDiamondKey = "HeartPriceTypeDiamondKey";
    static private bool HeartPriceTypeDiamond
    {
        get { return PlayerPrefs.GetInt(HeartPriceTypeDiamondKey, 0) == 0; }
        set { PlayerPrefs.SetInt(HeartPriceTypeDiamondKey, value ? 0 : 1); }
    }
    private const string HeartSaleKey = "HeartSaleKey";
    static public bool HeartSale
    {
        get { return PlayerPrefs.GetInt(HeartSaleKey, 0) == 1; }
        set { PlayerPrefs.SetInt(HeartSaleKey, value ? 1 : 0); }
    }

    public const int HammerDefaultPrice = 20;
    private const string HammerPriceKey = "HammerPriceKey";
    static private int HammerPrice
    {
        get { return PlayerPrefs.GetInt(HammerPriceKey, HammerDefaultPrice); }
        set { PlayerPrefs.SetInt(HammerPriceKey, value); }
    }
    private const string HammerPriceTypeDiamondKey = "HammerPriceTypeDiamondKey";
    static private bool HammerPriceTypeDiamond
    {
        get { return PlayerPrefs.GetInt(HammerPriceTypeDiamondKey, 0) == 0; }
        set { PlayerPrefs.SetInt(HammerPriceTypeDiamondKey, value ? 0 : 1); }
    }
    private const string HammerSaleKey = "HammerSaleKey";
    static public bool HammerSale
    {
        get { return PlayerPrefs.GetInt(HammerSaleKey, 0) == 1; }
        set { PlayerPrefs.SetInt(HammerSaleKey, value ? 1 : 0); }
    }

    public const int ShuffleDefaultPrice = 13;
    private const string ShufflePriceKey = "ShufflePriceKey";
    static private int ShufflePrice
    {
        get { return PlayerPrefs.GetInt(ShufflePriceKey, ShuffleDefaultPrice); }  //シャッフルを課金で通常25ダイヤ→13ダイヤで購入
        set { PlayerPrefs.SetInt(ShufflePriceKey, value); }
    }
    private const string ShufflePriceTypeDiamondKey = "ShufflePriceTypeDiamondKey";
    static private bool ShufflePriceTypeDiamond
    {
        get { return PlayerPrefs.GetInt(ShufflePriceTypeDiamondKey, 0) == 0; }
        set { PlayerPrefs.SetInt(ShufflePriceTypeDiamondKey, value ? 0 : 1); }
    }
    private const string ShuffleSaleKey = "ShuffleSaleKey";
    static public bool ShuffleSale
    {
        get { return PlayerPrefs.GetInt(ShuffleSaleKey, 0) == 1; }
        set { PlayerPrefs.SetInt(ShuffleSaleKey, value ? 1 : 0); }
    }

    public const int ContinueDefaultPrice = 25;
    private const string ContinuePriceKey = "ContinuePriceKey";
    static private int ContinuePrice
    {
        get { return PlayerPrefs.GetInt(ContinuePriceKey, 25); }
        set { PlayerPrefs.SetInt(ContinuePriceKey, value); }
    }
    private const string ContinuePriceTypeDiamondKey = "ContinuePriceTypeDiamondKey";
    static private bool ContinuePriceTypeDiamond
    {
        get { return PlayerPrefs.GetInt(ContinuePriceTypeDiamondKey, 0) == 0; }
        set { PlayerPrefs.SetInt(ContinuePriceTypeDiamondKey, value ? 0 : 1); }
    }
    private const string ContinueSaleKey = "ContinueSaleKey";
    static public bool ContinueSale
    {
        get { return PlayerPrefs.GetInt(ContinueSaleKey, 0) == 1; }
        set { PlayerPrefs.SetInt(ContinueSaleKey, value ? 1 : 0); }
    }

    static public bool RecoveryStaminaFlag = true;
    public const int RecoveryStaminaDefaultPrice = 8;
    private const string RecoveryStaminaPriceKey = "RecoveryStaminaPriceKey";
    static public int RecoveryStaminaPrice
    {
        get { return PlayerPrefs.GetInt(RecoveryStaminaPriceKey, RecoveryStaminaDefaultPrice); }
        set { PlayerPrefs.SetInt(RecoveryStaminaPriceKey, value); }
    }
    private const string RecoveryStaminaPriceTypeDiamondKey = "RecoveryStaminaPriceTypeDiamondKey";
    static private bool RecoveryStaminaPriceTypeDiamond
    {
        get { return PlayerPrefs.GetInt(RecoveryStaminaPriceTypeDiamondKey, 0) == 0; }
        set { PlayerPrefs.SetInt(RecoveryStaminaPriceTypeDiamondKey, value ? 0 : 1); }
    }
    private const string RecoveryStaminaSaleKey = "RecoveryStaminaSaleKey";
    static private bool RecoveryStaminaSale
    {
        get { return PlayerPrefs.GetInt(RecoveryStaminaSaleKey, 0) == 1; }
        set { PlayerPrefs.SetInt(RecoveryStaminaSaleKey, value ? 1 : 0); }
    }
    private const int RecoveryStaminaVideoDefaultValue = 10;
    private const string RecoveryStaminaVideoValueKey = "RecoveryStaminaVideoValueKey";
    static public int RecoveryStaminaVideoValue
    {
        get { return PlayerPrefs.GetInt(RecoveryStaminaVideoValueKey, RecoveryStaminaVideoDefaultValue); }
        set { PlayerPrefs.SetInt(RecoveryStaminaVideoValueKey, value); }
    }

    //アイテム達
    private const int CollectionGachaDefaultTime = 0;
    private const string CollectionGachaTimeKey = "CollectionGachaTimeKey";
    static public int CollectionGachaTime
    {
        get { return PlayerPrefs.GetInt(CollectionGachaTimeKey, CollectionGachaDefaultTime); }
        set { PlayerPrefs.SetInt(CollectionGachaTimeKey, value); }
    }

    static public bool StrokeCoinFlag = true;

    //----------

    [SerializeField]
    private GameObject shopTapJoyObject;
    [SerializeField]
    private UILabel shopTapJoyLabel;
    private const string ShopTapjoyKey = "ShopTapjoyKey";
    static public bool ShopTapjoy
    {
        get { return PlayerPrefs.GetInt(ShopTapjoyKey, 0) == 1; }
        set { PlayerPrefs.SetInt(ShopTapjoyKey, value ? 1 : 0); }
    }
    private const string ShopTapjoyTopKey = "ShopTapjoyTopKey";
    static public bool ShopTapjoyTop
    {
        get { return PlayerPrefs.GetInt(ShopTapjoyTopKey, 0) == 0; }
        set { PlayerPrefs.SetInt(ShopTapjoyTopKey, value ? 0 : 1); }
    }
    private const string ShopTapjoyJPKey = "ShopTapjoyJPKey";
    static public string ShopTapjoyJP       //ボタンの文字
    {
        get { return PlayerPrefs.GetString(ShopTapjoyJPKey, "FREE"); }
        set { PlayerPrefs.SetString(ShopTapjoyJPKey, value); }
    }
    private const string ShopTapjoyENKey = "ShopTapjoyENKey";
    static public string ShopTapjoyEN       //ボタンの文字（英語）
    {
        get { return PlayerPrefs.GetString(ShopTapjoyENKey, "FREE"); }
        set { PlayerPrefs.SetString(ShopTapjoyENKey, value); }
    }

    private const int AdFurikunParcentDefault = 0;
    private const string AdFurikunParcentKey = "AdFurikunParcentKey";
    static public int AdFurikunParcent
    {
        get { return PlayerPrefs.GetInt(AdFurikunParcentKey, AdFurikunParcentDefault); }
        set { PlayerPrefs.SetInt(AdFurikunParcentKey, value); }
    }
    static public int AdColonyParcent = 0;
    static public int AppLovinParcent = 0;
    static public int UnityAdsParcent = 0;
    static public bool GachaButtonFlag = true;
    static public bool InviteButtonFlag = false;

    static public bool ShowroomFlag = false;
    static public int ShowroomNoticeSpan = -1;
    static public bool MissionFlag = false;

    //ネコの部屋ルーレット
    private const string CatRoomRouletteTimeKey = "CatRoomRouletteTimeKey";
    public static int CatRoomRouletteTime
    {
        get { return PlayerPrefs.GetInt(CatRoomRouletteTimeKey, 0); }
        set { PlayerPrefs.SetInt(CatRoomRouletteTimeKey, value); }
    }
    private const string CatRoomRouletteShorterKey = "CatRoomRouletteShorterKey";
    public static int CatRoomRouletteShorter
    {
        get { return PlayerPrefs.GetInt(CatRoomRouletteShorterKey, 1800); }
        set { PlayerPrefs.SetInt(CatRoomRouletteShorterKey, value); }
    }
    public static bool CatRoomRouletteActive = false;
    public static int CatRoomRouletteGaccaId = 1;

    private const string TwitterKey = "DiamondShop.TwitterKey";
    private const string DefaultTwitterURL = "https://twitter.com/example_app";
    public static string TwitterURL
    {
        get { return PlayerPrefs.GetString(TwitterKey, DefaultTwitterURL); }
        set { PlayerPrefs.SetString(TwitterKey, value); }
    }
    private const string FacebookKey = "DiamondShop.FacebookKey";
    private const string DefaultFacebookURL = "https://www.facebook.com/exampleapp/";
    public static string FacebookURL
    {
        get { return PlayerPrefs.GetString(FacebookKey, DefaultFacebookURL); }
        set { PlayerPrefs.SetString(FacebookKey, value); }
    }

    # region スーパークラス(アイテムクラス)

    static public List<DiamondInfo> diamondInfoList = new List<DiamondInfo>();

    public class DiamondInfo
    {
        public string productId;
        public int valueJP;
        public string valueEN;
        public int num;
        public string descriptionJP;
        public string descriptionEN;
        public string itemSpriteName;
        public int index;
        public string successMethodName;
        public bool saleFlag;
        public DateTime end;    //あと何秒ボタンが表示されるか計算するためのもの
        public int mstProductId;

        public DiamondInfo(string productId, int valueJP, string valueEN, int num, string descriptionJP, string descriptionEN, string itemSpriteName, int index, string successMethodName, bool saleFlag, int mstProductId = 0)
        {
            this.productId = productId;
            this.valueJP = valueJP;
            this.valueEN = valueEN;
            this.num = num;
            this.descriptionJP = descriptionJP;
            this.descriptionEN = descriptionEN;
            this.itemSpriteName = itemSpriteName;
            this.index = index;
            this.successMethodName = successMethodName;
            this.saleFlag = saleFlag;
            this.mstProductId = mstProductId;
        }
    }

    # endregion スーパークラス(アイテムクラス)


    bool createComplete = false;
    bool connect = false;
    bool openWindow = false;
    Action connectSuccessAction = null;

    void Start()
    {
        tapJoyObject.SetActive(TapjoyAndCARewardList[0].show);
    }

    public void Open()
    {
        OpenOrConnect();
    }
    public void OpenOrConnect()
    {
        if (diamondInfoList != null && diamondInfoList.Count > 0)
        {
            Create();
            messageWindow.openFlag = true;
        }
        else
        {             
            if (PurchaseManager.IsInitialized == PurchaseManager.InitializeStatus.Complete)
            {
                Connect();
            }
            else
            {
                MainManager.instance.InitPurchase(Connect);
            }            
        }
    }

    private void Create()
    {
        if (createComplete) { return; }

        DiamondShopItem shopItem = null;
        int create = 0;   //購入できるアイテムを生成したか
        if (shopTapJoyObject != null)
        {
            shopTapJoyObject.SetActive(DiamondShop.ShopTapjoy);
            if (DiamondShop.ShopTapjoyTop && shopTapJoyObject.activeInHierarchy)
            {
                shopTapJoyObject.transform.localPosition = diamondShopItemBase.transform.localPosition;
                pos = shopTapJoyObject.transform.localPosition;
                pos.x += DistanceX;
                diamondShopItemBase.transform.localPosition = pos;
                create++;
            }
        }
        diamondShopItemBase.gameObject.SetActive(true);
        for (int i = 0, max = diamondInfoList.Count; i < max; i++)
        {
            if (diamondInfoList[i] == null){ continue; }
            shopItem = Instantiate(diamondShopItemBase);
            shopItem.transform.parent = diamondShopItemBase.transform.parent;
            shopItem.transform.localScale = diamondShopItemBase.transform.localScale;
            shopItem.transform.localEulerAngles = diamondShopItemBase.transform.localEulerAngles;
            pos = diamondShopItemBase.transform.localPosition;
            pos.x += (DistanceX * (create % 2));
            pos.y -= (DistanceY * (create / 2));
            shopItem.transform.localPosition = pos;
            shopItem.name = "DiamondShopItem_" + (i + 1);
            shopItem.buyButtonController.productIdentifier = diamondInfoList[i].productId;
            shopItem.index = diamondInfoList[i].index;
            shopItem.itemSprite.spriteName = diamondInfoList[i].itemSpriteName;
            shopItem.saleSprite.gameObject.SetActive(diamondInfoList[i].saleFlag);
            shopItem.addNumLabel.text = "x" + diamondInfoList[i].num;
            shopItem.velueLabel.text = Global.country == "JP" ? "￥" + diamondInfoList[i].valueJP : "＄" + diamondInfoList[i].valueEN;
            shopItem.descriptionLabel.text = Global.country == "JP" ? diamondInfoList[i].descriptionJP : diamondInfoList[i].descriptionEN;
            shopItem.descriptionLabel.gameObject.SetActive(!string.IsNullOrEmpty(shopItem.descriptionLabel.text));
            shopItem.diamondInfo = diamondInfoList[i];
            TimeSpan timeSpan = diamondInfoList[i].end - SaveData.instance.diamondServerNowTime;
            shopItem.restTime = timeSpan.TotalSeconds;
            create++;
        }
        diamondShopItemBase.gameObject.SetActive(false);
        if (!DiamondShop.ShopTapjoyTop)
        {
            pos = diamondShopItemBase.transform.localPosition;
            pos.x += (DistanceX * (create % 2));
            pos.y -= (DistanceY * (create / 2));
            shopTapJoyObject.transform.localPosition = pos;
        }

        createComplete = true;
    }

    public void Connect()
    {
        ConnectSelect(openWindow: true);
    }
    public void ConnectSelect(bool openWindow, Action connectSuccessAction = null) // openWindowは、購入したり交換したり、強制的にショップを開く時にも使用するためにbool型
    {
        if (connect) { return; }
        connect = true;
        this.openWindow = openWindow;
        this.connectSuccessAction = connectSuccessAction;
        JsonOperation jo = JsonManager.Create(URL.GetMstProduct, ConnectSuccess,
        (JsonOperation r) =>
        {
            connect = false;
        }, null, new string[] { "deviceId", Global.deviceId, "categoryId", "1" });
        jo.Start();
    }

    private void ConnectSuccess(JsonOperation jo)
    {
        connect = false;
        MstProductJson json = jo.GetJson<MstProductJson>();
        if (json != null)
        {
            diamondInfoList.Clear();
            for (int i = 0, max = json.mstProduct.Count; i < max; i++)
            {
                if (json.mstProduct[i] == null) { continue; }
                if (json.mstProduct[i].needVer > 78) { continue; }
                diamondInfoList.Add(
                    new DiamondInfo(
                        productId: json.mstProduct[i].productId,
                        valueJP: json.mstProduct[i].priceJp,
                        valueEN: json.mstProduct[i].price,
                        num: json.mstProduct[i].volume,
                        descriptionJP: json.mstProduct[i].descriptionJp,
                        descriptionEN: json.mstProduct[i].description,
                        itemSpriteName: json.mstProduct[i].spriteName,
                        index: i,
                        successMethodName: "BuySuccessDiamond",
                        saleFlag: json.mstProduct[i].deleteFlg == 2,
                        mstProductId: json.mstProduct[i].id
                        ));
                if (json.mstProduct[i].deleteFlg == 2)
                {
                    DiamondShop.SaleFlag = true;
                }
            }
            SaveData.instance.diamondServerNowTime = json.nowTime;
            SaveData.instance.diamondMinusTime = 0;

            Create();

            if (openWindow)
            {
                messageWindow.openFlag = true;
            }

            if (connectSuccessAction != null)
            {
                connectSuccessAction();
                connectSuccessAction = null;
            }
        }
    }

    [System.Serializable]
    public class ProductInfo
    {
        public List<ProductData> productList;
        public List<ProductData> othersList;
        public List<ProductData> coinList;

        [System.Serializable]
        public class ProductData
        {
            public int id;
            public string productId;
            public string name;
            public string spriteName;
            public int volume;
            public int priceJp;
            public string price;
            public string descriptionJp;
            public string description;
            public int deleteFlg;
            public int categoryId;
        }
    }

    [System.Serializable]
    public class MstProductDto
    {
        public int id;
        public string productId;
        public int productType;
        public int weekday;
        public DateTime dayStart;
        public DateTime dayEnd;
        public DateTime start;
        public DateTime end;
        public int needVer;
        public string name;
        public string spriteName;
        public int volume;
        public int priceJp;
        public string price;
        public string descriptionJp;
        public string description;
        public int deleteFlg;
    }
    [System.Serializable]
	public class MstProductJson 
    {
        public DateTime nowTime;
		public List<MstProductDto> mstProduct = new List<MstProductDto> ();
	}


    static private bool firstLoad = true;
    static public void LoadProductInfo()
    {
        if (firstLoad)
        {
            InitFlag();
            for (int i = 0; i < (int)HeartType.Max; i++)
            {
                SetUnityAdsStart((HeartType)i, true);
            }
            firstLoad = false;
        }

        JsonOperation jo = JsonManager.Create(URL.LoadProductInfo, SuccessLoadProductInfo, FailureLoadProductInfo, null, "device_id", Global.deviceId);
        jo.Start();
    }

    void Update()
    {
        if (shopTapJoyLabel != null)
        {
            shopTapJoyLabel.text = (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button) ? ShopTapjoyJP : ShopTapjoyEN);
        }
    }

    static private void InitFlag()
    {
        RewardDispFlag = false;
        RewardTopFlag = false;
        ItemPackFlag = false;
        InitTapjoyAndCAReward();
        EventButtonActive = false;
        WeeklyEventButtonActive = false;
        BattleEventButtonActive = false;
        RaceButtonActive = false;
        DifficultStageButtonActive = false;
        DifficultStageFree = false;
        VisitButtonActive = false;
        RouletteTwitterFlag = false;
        AdUserNo = -1;
        ResultSocialFlag = false;
        ResultSocialURL = string.Empty;
        ResultSocialURLiOS = string.Empty;
        FacebookFlag = false;
        ResultFooterAdPercentage = 0;
        ResultFooterNormalPercentage = 0;
        ResultFooterAdNum = 0;
        ResultFooterNormalNum = 0;
        ResultHeaderPercentage = 0;
        ResultHeaderNum = 0;
        ContactManager.ContactFlag = false;
        StrokeCoinFlag = true;
        GachaButtonFlag = true;
        InviteButtonFlag = false;
        CatRoomRouletteActive = false;

        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.LifeUp, HeartPrice, HeartPriceTypeDiamond);
        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.HammerOne, HammerPrice, HammerPriceTypeDiamond);
        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.Shuffle, ShufflePrice, ShufflePriceTypeDiamond);
        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.ContinueTicket, ContinuePrice, ContinuePriceTypeDiamond);
        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.EventContinueTicket, ContinuePrice, ContinuePriceTypeDiamond);
        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.StagePlayUnlock, StageUnlockDiamondNum, true);
        BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.TrainingStamina, RecoveryStaminaPrice, RecoveryStaminaPriceTypeDiamond);
    }

    static private void SuccessLoadProductInfo(JsonOperation jo)
    {
        InitFlag();

        ProductInfo json = jo.GetJson<ProductInfo>();
        if (json == null) { return; }

        CoinSaleFlag = false;
        if (json.coinList != null && json.coinList.Count > 0)
        {
            CoinShop.coinInfoList.Clear();
            for (int i = 0, max = json.coinList.Count; i < max; i++)
            {
                if (json.coinList[i] == null) { continue; }
                CoinShop.coinInfoList.Add(
                    new DiamondInfo(
                        productId: json.coinList[i].productId,
                        valueJP: json.coinList[i].priceJp,
                        valueEN: json.coinList[i].price,
                        num: json.coinList[i].volume,
                        descriptionJP: json.coinList[i].descriptionJp,
                        descriptionEN: json.coinList[i].description,
                        itemSpriteName: json.coinList[i].spriteName,
                        index: i,
                        successMethodName: string.Empty,
                        saleFlag: json.coinList[i].deleteFlg == 2
                        ));
                if (json.coinList[i].deleteFlg == 2)
                {
                    CoinSaleFlag = true;
                }
            }
        }

        if (json.othersList != null && json.othersList.Count > 0)
        {
            for (int i = 0, max = json.othersList.Count; i < max; i++)
            {
                if (json.othersList[i] == null) { continue; }
                if (json.othersList[i].id == 101)   // id 101の一番上：リワード表示と、初回購入時トップ表示
                {
                    RewardDispFlag = true;
                    RewardTopFlag = json.othersList[i].volume != 0;
                }
                else if (json.othersList[i].id == 108)// ID108の一番上：バナー広告を表示し始めるステージ
                {
                    if (!AdUserCheck)
                    {
                        AdDispStage = json.othersList[i].volume;
                        BannerAdDispStage = json.othersList[i].priceJp;
                    }
                }
                else if (json.othersList[i].id == 109)// ID109の一番上：
                { EventButtonActive = true; }
                else if (json.othersList[i].id == 110)// ID110の一番上：volumeは、ウィークリーイベントボタンを表示するか　priceは、バトルイベントボタンを表示するか　price 0（表示する）、1（表示しない）に変更するか、
                {
                    WeeklyEventButtonActive = json.othersList[i].volume == 0;
                    BattleEventButtonActive = json.othersList[i].priceJp == 0;
                }
                else if (json.othersList[i].id == 111)// ID111の一番上：難関ステージ関連
                { DifficultStageButtonActive = true; DifficultStageFree = json.othersList[i].volume != 0; }
                else if (json.othersList[i].id == 112)// ID112の一番上：ネコ部屋の訪問ボタンを表示するか
                { if(json.othersList[i].volume == 0 || json.othersList[i].volume <= 78) { VisitButtonActive = true; } }
                else if (json.othersList[i].id == 113)// ID113の一番上：広告非表示を決済したか
                {
                    AdUserNo = json.othersList[i].priceJp;

                    if (AdUserCheck)
                    {
                        AdDispStage = json.othersList[i].volume;
                    }
                }
                else if (json.othersList[i].id == 114)// ID114の一番上：ネコの称号ボタン通常出現
                { ResultFooterNormalPercentage = json.othersList[i].volume; ResultFooterNormalNum = json.othersList[i].priceJp; }
                else if (json.othersList[i].id == 115)// ID115の一番上：ネコの称号ボタン動画で出現
                { ResultFooterAdPercentage = json.othersList[i].volume; ResultFooterAdNum = json.othersList[i].priceJp; }
                else if (json.othersList[i].id == 116)// ID116の一番上：ルーレットツイートボタンを表示するか
                { RouletteTwitterFlag = json.othersList[i].volume != 0; }
                else if (json.othersList[i].id == 117)// ID117の一番上：リザルトソーシャルボタン
                {
                    if (json.othersList[i].volume != 0)
                    { ResultSocialFlag = true; }

                    ResultSocialURL = json.othersList[i].descriptionJp;
                    ResultSocialURLiOS = json.othersList[i].description;
                }
                else if (json.othersList[i].id == 118)// ID118の一番上：ライフ回復動画
                {
                    HeartType heartType = HeartType.Life;
                    if (json.othersList[i].volume >= 0 && json.othersList[i].volume < (int)UnityAdsType.Max)
                    {
                        SetUnityAdsType(heartType, (UnityAdsType)json.othersList[i].volume);
                    }
                    if (json.othersList[i].priceJp > 0)
                    {
                        SetUnityAdsDailyDispNum(heartType, json.othersList[i].priceJp);
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            SetUnityAdsHeartMaxNum(heartType, num);
                        }
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].productId))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].productId, out num))
                        {
                            SetUnityAdsHeartTime(heartType, num);
                        }
                    }
                }
                else if (json.othersList[i].id == 119)// ID119の一番上：facebookを表示するか
                { if(json.othersList[i].volume == 0 || json.othersList[i].volume <= 78) { FacebookFlag = true; } }
                else if (json.othersList[i].id == 121)// ID121の一番上：リザルトヘッダー
                { ResultHeaderPercentage = json.othersList[i].volume; ResultHeaderNum = json.othersList[i].priceJp; }
                else if (json.othersList[i].id == 122)// ID122の一番上：お問合せメッセージ表示
                { ContactManager.ContactFlag = true; ContactManager.MAIL_ADRESS = json.othersList[i].descriptionJp; }
                else if (json.othersList[i].id == 123)// ID123の一番上：1つのスタミナ回復時間
                {
                    if (SaveData.instance != null && SaveData.instance.data != null)
                    {
                        SaveData.instance.data.staminaTime = json.othersList[i].priceJp;
                    }
                }
                else if (json.othersList[i].id == 124)// ID124の一番上：スタミナ回復料金、動画のスタミナ回復量
                {
                    RecoveryStaminaPrice = json.othersList[i].priceJp;
                    RecoveryStaminaPriceTypeDiamond = json.othersList[i].volume == 0;
                    RecoveryStaminaSale = json.othersList[i].deleteFlg == 2;
                    RecoveryStaminaFlag = json.othersList[i].volume != -1;
                    BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.TrainingStamina, RecoveryStaminaPrice, RecoveryStaminaPriceTypeDiamond);
                }
                else if (json.othersList[i].id == 125)// ID125の一番上：収穫画面のコイン回収数表示
                { StrokeCoinFlag = json.othersList[i].volume != 0; }
                else if (json.othersList[i].id == 127)// ID127の一番上： Chartboost,Unity,
                { UnityAdsParcent = json.othersList[i].volume; ChartboostParcent = json.othersList[i].priceJp; }

                else if (json.othersList[i].id == 128)// ID128の一番上： AdColony
                { AdColonyParcent = json.othersList[i].volume; }
                else if (json.othersList[i].id == 129)// ID129の一番上： AppLovin
                { AppLovinParcent = json.othersList[i].volume; }
                else if (json.othersList[i].id == 130)// ID130の一番上： ガチャボタン
                { GachaButtonFlag = true; }
                else if (json.othersList[i].id == 131)// ID131の一番上： 招待ボタン
                { InviteButtonFlag = true; }
                else if (json.othersList[i].id == 132)// ID132の一番上： バナー広告表示
                {
                    if (Global.country.ToLower() == "jp")
                    {
                        BannerDisp = json.othersList[i].volume == 0;
                    }
                    else if (Global.country.ToLower() == "tw")
                    {
                        BannerDisp = json.othersList[i].priceJp == 0;
                    }
                    else if (!string.IsNullOrEmpty(json.othersList[i].price))
                    {
                        int val = 0;
                        if (int.TryParse(json.othersList[i].price, out val))
                        {
                            BannerDisp = val == 0;
                        }
                    }

                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp)) {
                        int num = 1;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            BannerNoDispAdUser = num == 1;
                        }
                    }
                }
                else if (json.othersList[i].id == 133)// ID133の一番上： ステージ解禁動画ダイヤ数と、料金
                {
                    StageUnlockDiamondNum = json.othersList[i].volume;
                    StageUnlockDiamond = json.othersList[i].priceJp == 0;
                    StageUnlockSale = json.othersList[i].deleteFlg == 2;
                    BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.StagePlayUnlock, StageUnlockDiamondNum, true);
                }
                else if (json.othersList[i].id == 134)// ID134の一番上： Free ステージ設定
                {
                    FreeStagePrice =  json.othersList[i].volume;
                    FreeStageTime = json.othersList[i].priceJp;
                    if (!string.IsNullOrEmpty(json.othersList[i].price))
                    {
                        int val = 0;
                        if (int.TryParse(json.othersList[i].price, out val))
                        {
                            FreeStagePriceTypeDiamond = val == 0;
                        }
                    }

                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp)) {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            FreeStage = num == 0;
                        }
                    }
                }
                else if (json.othersList[i].id == 135)// ID135の一番上： Free なでなで設定
                {
                    FreeStrokePrice = json.othersList[i].volume;
                    FreeStrokeTime = json.othersList[i].priceJp;
                    if (!string.IsNullOrEmpty(json.othersList[i].price))
                    {
                        int val = 0;
                        if (int.TryParse(json.othersList[i].price, out val))
                        {
                            FreeStrokePriceTypeDiamond = val == 0;
                        }
                    }

                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp)) {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            FreeStroke = num == 0;
                        }
                    }
                }
                else if (json.othersList[i].id == 136)// ID136の一番上： MixTime 
                {
                    MixTime = json.othersList[i].descriptionJp;
                    MixTimeUse = json.othersList[i].priceJp == 0;
                    if (!string.IsNullOrEmpty(json.othersList[i].price))
                    {
                        float val = 0.0f;
                        if (float.TryParse(json.othersList[i].price, out val))
                        {
                            MixTimeMagni = val;
                        }
                    }
                }
                else if (json.othersList[i].id == 137)// ID137の一番上： DressUp 
                {
                    DressUpUnlockLevel = json.othersList[i].volume;
                } 
                else if (json.othersList[i].id == 138)// ID138の一番上： DressUp 
                {
                    DressCapacityPrice = json.othersList[i].volume;
                    DressCapacityPriceTypeDiamond = json.othersList[i].priceJp == 0;
                }
                else if (json.othersList[i].id == 139)// ID139の一番上： StaminaPlusSec
                {
                    StaminaPlusSec = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 140)// ID140の一番上： ログインボーナス
                {
                    LoginBonusItemString = json.othersList[i].descriptionJp;
                }
                else if (json.othersList[i].id == 141)// ID141の一番上： ネコの気分と病気
                {
                    if (!string.IsNullOrEmpty(json.othersList[i].spriteName)) {
                        int feelingRandomTime = 0;
                        if (int.TryParse(json.othersList[i].spriteName, out feelingRandomTime))
                        {
                            FeelingRandomTime = feelingRandomTime;
                        }
                    }
                    FeelingTime = json.othersList[i].volume;
                    DiseaseTime = json.othersList[i].priceJp;
                    FeelingExpAndCoinString = json.othersList[i].price;

                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            MedicinePrice = num;
                        }
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].description))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].description, out num))
                        {
                            MedicinePriceTypeDiamond = num == 0;
                        }
                    }
                }
                else if (json.othersList[i].id == 142)// ID142の一番上： レースのデイリー挑戦回数
                {   //78 >= priceJp:表示
                    RaceButtonActive = 78 >= json.othersList[i].priceJp;
                    RaceDaily = json.othersList[i].volume;

                    RacePointEasy = json.othersList[i].price;
                    RacePointNormal = json.othersList[i].descriptionJp;
                    RacePointHard = json.othersList[i].description;
                }
                else if (json.othersList[i].id == 143)// ID143の一番上： ハート回復料金
                {
                    HeartPrice = json.othersList[i].volume;
                    HeartPriceTypeDiamond = json.othersList[i].priceJp == 0;
                    HeartSale = json.othersList[i].deleteFlg == 2;
                    BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.LifeUp, HeartPrice, HeartPriceTypeDiamond);
                }
                else if (json.othersList[i].id == 144)// ID144の一番上： ハンマー料金
                {
                    HammerPrice = json.othersList[i].volume;
                    HammerPriceTypeDiamond = json.othersList[i].priceJp == 0;
                    HammerSale = json.othersList[i].deleteFlg == 2;
                    BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.HammerOne, HammerPrice, HammerPriceTypeDiamond);
                }
                else if (json.othersList[i].id == 145)// ID145の一番上： シャッフル料金
                {
                    ShufflePrice = json.othersList[i].volume;
                    ShufflePriceTypeDiamond = json.othersList[i].priceJp == 0;
                    ShuffleSale = json.othersList[i].deleteFlg == 2;
                    BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.Shuffle, ShufflePrice, ShufflePriceTypeDiamond);
                }
                else if (json.othersList[i].id == 146)// ID146の一番上： ロストチャンスチケット料金
                {
                    ContinuePrice = json.othersList[i].volume;
                    ContinuePriceTypeDiamond = json.othersList[i].priceJp == 0;
                    ContinueSale = json.othersList[i].deleteFlg == 2;
                    BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.ContinueTicket, ContinuePrice, ContinuePriceTypeDiamond);
                    BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.EventContinueTicket, ContinuePrice, ContinuePriceTypeDiamond);
                }
                else if (json.othersList[i].id == 147)// ID147の一番上：スタミナ回復動画
                {
                    HeartType heartType = HeartType.Stamina;
                    if (json.othersList[i].volume >= 0 && json.othersList[i].volume < (int)UnityAdsType.Max)
                    {
                        SetUnityAdsType(heartType, (UnityAdsType)json.othersList[i].volume);
                    }
                    if (json.othersList[i].priceJp > 0)
                    {
                        SetUnityAdsDailyDispNum(heartType, json.othersList[i].priceJp);
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            SetUnityAdsHeartMaxNum(heartType, num);
                        }
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].productId))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].productId, out num))
                        {
                            RecoveryStaminaVideoValue = num;
                        }
                    }
                }
                else if (json.othersList[i].id == 148)// ID148の一番上：病気回復動画
                {
                    HeartType heartType = HeartType.Disease;
                    if (json.othersList[i].volume >= 0 && json.othersList[i].volume < (int)UnityAdsType.Max)
                    {
                        SetUnityAdsType(heartType, (UnityAdsType)json.othersList[i].volume);
                    }
                    if (json.othersList[i].priceJp > 0)
                    {
                        SetUnityAdsDailyDispNum(heartType, json.othersList[i].priceJp);
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            SetUnityAdsHeartMaxNum(heartType, num);
                        }
                    }
                }
                else if (json.othersList[i].id == 149)// ID149の一番上：ガチャ再生時間
                { CollectionGachaTime = json.othersList[i].volume; }
                else if (json.othersList[i].id == 151)// ID151の一番上： 
                {
                    VideoCoinStage = json.othersList[i].volume;
                    VideoCoinDisp = json.othersList[i].priceJp;
                    if (!string.IsNullOrEmpty(json.othersList[i].price)) {
                        int parcent = 0;
                        if (int.TryParse(json.othersList[i].price, out parcent))
                        {
                            VideoCoinParcent = parcent;
                        }
                    }

                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp)) {
                        int videoCoin = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out videoCoin))
                        {
                            VideoCoin = videoCoin == 1;
                        }
                    }

                    if (!string.IsNullOrEmpty(json.othersList[i].spriteName)) {
                        int parcent = 0;
                        if (int.TryParse(json.othersList[i].spriteName, out parcent))
                        {
                            VideoDiamondParcent = parcent;
                        }
                    }
                }
                else if (json.othersList[i].id == 152)// ID152の一番上： 
                {
                    ReviewHarvestNum = json.othersList[i].volume;
                    ReviewHarvestNext = json.othersList[i].priceJp;
                    if (!string.IsNullOrEmpty(json.othersList[i].price)) {
                        int noNext = 0;
                        if (int.TryParse(json.othersList[i].price, out noNext))
                        {
                            ReviewHarvestNoNext = noNext;
                        }
                    }
                    ReviewHarvestURL = json.othersList[i].productId;
                    ReviewHarvestTitleJP = json.othersList[i].descriptionJp;
                    ReviewHarvestTitleEN = json.othersList[i].description;
                    if (!string.IsNullOrEmpty(json.othersList[i].spriteName)) {
                        int flag = 0;
                        if (int.TryParse(json.othersList[i].spriteName, out flag))
                        {
                            ReviewHarvest = flag == 1;
                        }
                    }
                }
                else if (json.othersList[i].id == 153)// ID153の一番上： 
                {
                    ReviewLevelNum = json.othersList[i].volume;
                    ReviewLevelNext = json.othersList[i].priceJp;
                    if (!string.IsNullOrEmpty(json.othersList[i].price)) {
                        int noNext = 0;
                        if (int.TryParse(json.othersList[i].price, out noNext))
                        {
                            ReviewLevelNoNext = noNext;
                        }
                    }
                    ReviewLevelURL = json.othersList[i].productId;
                    ReviewLevelTitleJP = json.othersList[i].descriptionJp;
                    ReviewLevelTitleEN = json.othersList[i].description;
                    if (!string.IsNullOrEmpty(json.othersList[i].spriteName)) {
                        int flag = 0;
                        if (int.TryParse(json.othersList[i].spriteName, out flag))
                        {
                            ReviewLevel = flag == 1;
                        }
                    }
                }
                else if (json.othersList[i].id == 154)// ID154の一番上： SinAd
                {
                    AdFurikunParcent = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 155)// ID155の一番上：ショールーム機能を追加
                {
                    ShowroomFlag = json.othersList[i].volume > 0;
                    ShowroomNoticeSpan = json.othersList[i].priceJp;
                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            MissionFlag = num == 1;
                        }
                    }
                }
                else if (json.othersList[i].id == 156)// ID156 ネコの部屋ルーレット
                {
                    CatRoomRouletteActive = json.othersList[i].priceJp == 1;    // 1:表示、0:非表示
                    CatRoomRouletteTime = json.othersList[i].volume;
                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            CatRoomRouletteShorter = num;
                        }
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].description))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].description, out num))
                        {
                            if (num > 78) { CatRoomRouletteActive = false; }
                        }
                    }
                    if (!string.IsNullOrEmpty(json.othersList[i].name))
                    {
                        int num = 0;
                        if (int.TryParse(json.othersList[i].name, out num))
                        {
                            if (num > 0) { CatRoomRouletteGaccaId = num; }
                        }
                    }
                }
                else if (json.othersList[i].id == 157)// ID157 SNSのURL
                {
                    TwitterURL = json.othersList[i].descriptionJp;
                    FacebookURL = json.othersList[i].productId;
                }
                else
                {

                }
            }
        }
    }

    static private void FailureLoadProductInfo(JsonOperation jo)
    {

    }

    static public DiamondInfo GetDiamondInfo(string productId)
    {
        for (int i = 0, max = diamondInfoList.Count; i < max; i++)
        {
            if (diamondInfoList[i] == null) { continue; }
            if (diamondInfoList[i].productId == productId) { return diamondInfoList[i]; }
        }
        return null;
    }

    static public int GetPriceNum(string productId)
    {
        DiamondInfo info = GetDiamondInfo(productId);
        if (info == null) { return 0; }
        else { return info.valueJP; }
    }

    //戻り値が真で計算に成功、偽で失敗
    static private bool TryPerceInt(string str, out int @int)
    {
        @int = 0;
        if (!string.IsNullOrEmpty(str))
        {
            if (int.TryParse(str, out @int))
            {
                return true;
            }
        }
        return false;
    }

    static public bool CheckSale(BuyDiamondButton.ItemType itemType)
    {
        switch (itemType)
        {
            case BuyDiamondButton.ItemType.TrainingStamina: { return RecoveryStaminaSale; }
        }
        return false;
    }

    #region 購入フロー

    [SerializeField]
    private MessageWindow confirmationWindow;

    [HideInInspector]
    public DiamondShopItem currentDiamondShopItem = null;

    public void OpenConfirmationWindow()
    {
        BuyDiamond();
    }

    public void BuyDiamond()
    {
        if (currentDiamondShopItem == null) { return; }
        MainManager.instance.SetBuySuccessAction(null);
        PurchaseManager.Purchase(currentDiamondShopItem.diamondInfo.mstProductId);
    }

    #endregion 購入フロー

}
