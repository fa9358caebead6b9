/*
 * Runs the app's session life cycle from one manager object: Awake claims the static instance and
 * sets the language, Start runs Init and purchase setup, and Update advances the per-frame timers.
 * Most state lives in SaveData.instance. Init and the resume path move its countdowns forward by
 * the seconds between the saved logoutTime and now, and SaveUserLogin stamps a new logoutTime when
 * the app pauses or quits. User progress is synchronized with the server. While
 * LoadUserStatusFirst is set, the server copy is pulled and merged into the local tables; after
 * that, local data is pushed as '&', '_' and '/' delimited strings that the loaders parse back.
 * Notice dialogs are fetched one display type at a time and chained from version check to news to
 * rating, local notifications are cancelled on start or resume and rescheduled on pause, and
 * purchases, reward videos and interstitials report back through callbacks held here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CF.Purchase;
using JALNEDOR.GoogleAnalytics;
using Cross;
using Cross.Android;
using Cross.Android.Ad;
using ObveZa.MonoBehaviour.WWW.Json;
using Parameter = Cross.Android.Notification.Parameter;

/// <summary>
/// Implements IPurchaseListener so that PurchaseManager, initialized with this instance in
/// InitPurchase, reports initialization and purchase results back through the On* methods near the
/// end of the class.
/// </summary>
public class MainManager : MonoBehaviour, IPurchaseListener
{
    public AtlasList atlasList;

    // タップジョイのウィンドウ
    public GameObject tapJoyMessageObject;
    /// <summary>
    /// Window that OpenTapJoyMessage fills with the received point count and flags open;
    /// FinishTapJoyMessage hides its parent object again.
    /// </summary>
    public MessageWindow tapJoyMessageWindow;
    public UILabel tapJoyMessageWindowTitle;

    // アプリ終了時にtrueにして保存しなくする
    bool appEnd;
    // ユーザーチャンスポイント初期化済み
    bool initChancePoint;

    // Key
    const string loadUserStatusJewel12Key = "LoadUserStatusJewel12Key";

    // データ更新のフラグ
    bool save;
    /// <summary>
    /// Set by LoadDataForcing so that the next successful LoadUserStatusSuccess wipes local stages,
    /// items and scores before applying the server copy. It is cleared there once the merge has
    /// finished, before the server delete flag is reset.
    /// </summary>
    bool overwrite;

    // ユーザーが現状出来る事
    public bool catFlag = true;

    // 広告リスト
    public AdList adList;
    // タイトルボタンに起動するリンクのアドレス格納
    [HideInInspector]
    public string backButtonNeutralUrl;

    // お知らせデータ
    IncentiveFlag incentiveFlag;
    /// <summary>
    /// Display type of the most recent OpenInformationDialog request; LoadIncentiveFlagSuccess
    /// reads it when the server returns an empty list, to decide which type to request next.
    /// </summary>
    int incentiveDispType;
    /// <summary>
    /// One flag per IncentiveParamsType value, sized by Max, so that each display type is requested
    /// at most once for the life of this instance; this is also what ends the request chain driven
    /// by CheckLatestVersion.
    /// </summary>
    bool[] incentiveMessageEndFlags = new bool[(int)IncentiveParamsType.Max];
    /// <summary>
    /// When positive, counted down by UpdateInformationDialog, which opens the notice dialog as
    /// soon as the value reaches zero or below.
    /// </summary>
    float dialogOpenTimer;
    /// <summary>
    /// Index into incentiveFlag.incentive_list of the entry currently shown, or -1 when none passed
    /// the checks; the OK and No handlers read the entry through it.
    /// </summary>
    int attributeIndex;

    // ダイアログ
    public MessageWindow informationDialog;
    public UILabel informationDialogTitle;
    public TouchMessage positiveMessage;
    public TouchMessage positiveMessageVerCheck;
    public GameObject informationDialogPositiveObject;
    public GameObject informationDialogNegativeObject;
    public UILabel informationDialogPositiveLabel;
    public UILabel informationDialogNegativeLabel;
    public GameObject informationDialogCloseObject;
    /// <summary>
    /// Button positions captured once in InitInformationDailog and restored before every dialog,
    /// because a dialog with a single button moves that button to x = 0.
    /// </summary>
    public Vector3 positivePos;
    public Vector3 negativePos;
    [SerializeField]
    GameObject informationCheckObject;
    [SerializeField]
    UISprite informationCheckSprite;
    [SerializeField]
    UILabel informationCheckLabel;
    [SerializeField]
    UISprite informationBackground;
    [SerializeField]
    UISprite informationFrame;
    /// <summary>
    /// Heights read from the background and frame at start-up, so a normal dialog can restore them
    /// after a news dialog has set its own fixed heights.
    /// </summary>
    int informationBackgroundHeight;
    int informationFrameHeight;
    // Key
    bool newsLater;
    /// <summary>
    /// PlayerPrefs key behind NewsLaterDay; the default below is shown in the news checkbox label,
    /// and SetNewsLater stores the default plus one when the box is ticked.
    /// </summary>
    const string NewsLaterDayKey = "NewsLaterDayKey";
    const int NewsLaterDayDefault = 3;

    // プレイ開始時常設調教猫のレストフェーズのタイマー
    const long PlayNowTime = 259200000L;
    // 30日経っているユーザー用
    const long MorePlayNowTime = 604800000L;

    // 休憩終了通知の経過時間
    const float RestTimeMin = 300f;

    // ローカライズ
    public const string settingLanguageKey = "Setting_Language_Key";
    /// <summary>
    /// PlayerPrefs key for the saved button-text language, read by SetLanguage in the same way as
    /// settingLanguageKey is for normal text.
    /// </summary>
    public const string settingButtonLanguageKey = "Setting_Language_Button_Key";
    /// <summary>
    /// Only the presence of this key matters: SettingInitLanguageFlag tests HasKey, so language
    /// setup in InitLanguage runs once per install.
    /// </summary>
    public const string settingInitLanguageFlagKey = "Setting_Language_Init_Flag_Key";
    /// <summary>
    /// Language used for "us" and for any country code without its own branch in SetLanguage.
    /// </summary>
    public const string DefaultLanguage = "English";

    // 使い方ウィンドウフラグ
    public static bool sendTimePlayUnlockFlag;

    // アプリ流入専用プロモーション
    public AdController referrerInterstitial;
    /// <summary>
    /// Raised when the server lists the install's referrer type and the referrer interstitial
    /// starts; cleared again if that interstitial reports failure.
    /// </summary>
    public bool adReferrerFlag;
    /// <summary>
    /// Set only when the referrer interstitial reports success, and cleared together with
    /// adReferrerFlag on failure.
    /// </summary>
    public bool backbuttonAdFlag;

    // 画面切り替えのフィルター
    [SerializeField]
    GameObject displayFillter;
    /// <summary>
    /// Seconds the screen filter stays on after DisplayFillter is set to true, before
    /// UpdateDisplayFillter switches it off.
    /// </summary>
    const float DisplayFillterTime = 3.0f;
    /// <summary>
    /// Remaining seconds of the filter; zero means no automatic switch-off is pending.
    /// </summary>
    float displayFillterTimer;

    // 特別広告
    [SerializeField]
    AdController specialAd;
    /// <summary>
    /// Request flag set by PlaySpecialAd and consumed by UpdateSpecialAd once AdManager reports an
    /// ad is loaded, so the show call waits for the ad instead of failing at the moment of the
    /// request.
    /// </summary>
    bool specialAdPlay;

    public bool updateUserOuchiInfo;

    // 動画報酬
    [SerializeField]
    GameObject _video;
    /// <summary>
    /// When true, UpdateUnityAdsManager prepares the reward video even if no shop or roulette
    /// condition asks for it.
    /// </summary>
    public bool videoActiveTrue;
    /// <summary>
    /// AdMob mediation fallback used by ShowVideoRiward whenever the Adfurikun draw fails or no
    /// Adfurikun video is ready.
    /// </summary>
    public AdmobVideoMediationManager admobVideoMediationManager;
    /// <summary>
    /// Success callback kept for the Adfurikun path, because MovieRewardCallback receives only a
    /// status and has to call it itself.
    /// </summary>
    Action adfurikunAction;
    /// <summary>
    /// Completion callback for the Adfurikun path; MovieRewardCallback invokes it on finish,
    /// failure and close alike.
    /// </summary>
    Action adfurikunFinishAction;
    bool adfurikunFlag;

    // 初めて起動したユーザーを猫の種取り起動させるフラグ
    public static bool FirstUserFlag = false;
    /// <summary>
    /// Static so that the cage start flag in UpdateFirstUser is raised at most once per process,
    /// even if the manager object is recreated.
    /// </summary>
    static bool FirstHamsterGetFlag;

    // IOSバナー広告
    [SerializeField]
    BannerAdCheck bannerAdCheck;
    /// <summary>
    /// iOS banner component toggled by SetIOSBanner; when it is not assigned, the call does
    /// nothing.
    /// </summary>
    [SerializeField]
    GoogleMobileAdScript admobIOS;

    // 課金
    public Action purchaseAction;
    /// <summary>
    /// Product list delivered by OnInitializeSeccess; null until store initialization succeeds, and
    /// Purchase needs it to turn a product id into a 1-based index.
    /// </summary>
    ProductJson productJson;
    /// <summary>
    /// Callback run once after a diamond purchase is credited, then cleared so that a later
    /// purchase cannot trigger it again.
    /// </summary>
    public Action buySuccessAction;
    /// <summary>
    /// Product id parked by Purchase while store initialization is still pending; the parameterless
    /// Purchase reads it when initialization completes.
    /// </summary>
    string productIdWork = string.Empty;

    // チャレンジステージ
    const float challengeStageSpan = 30 * 60; /// 本番は30 * 60
    /// <summary>
    /// Used in two roles: the number of stages the player needs before SetChallengeStage picks a
    /// stage, and the base (10) of the per-dialog digits packed into SaveData.data.incentiveParam.
    /// </summary>
    const int needStage = 10;

    // クラッシュ
    const int crashTime = 600;
    /// <summary>
    /// POST field names for the crash report sent by CheckCrash; crashTime above is the limit, in
    /// whole seconds, between two starts that counts as a crash.
    /// </summary>
    const string PotDeviceId = "deviceId";
    const string PotSpan = "span";
    const string PotModel = "model";
    const string PotOS = "os";

    // インスタンス
    public static MainManager instance { get; private set; }

    /// <summary>
    /// Runs before any Start, so the static instance is already set when other components' Start
    /// methods use MainManager.instance.
    /// </summary>
    void Awake()
    {
        // インスタンスをセットする
        InitInstance();
    }

    /// <summary>
    /// Only the surviving instance gets here, because InitInstance deactivates a duplicate in Awake
    /// and Unity skips Start on inactive objects.
    /// </summary>
    void Start()
    {
        // Purchase setup runs after Init, so Global.deviceId holds whatever value Init has left in
        // it when PurchaseManager.Initialize receives it.
        Init();
        // 課金
        InitPurchase(null);
    }

    /// <summary>
    /// The order matters. CheckCrash must read the previous loginTime before it overwrites it,
    /// InitChancePoint needs the logoutTime saved by the last SaveUserLogin, and
    /// InitInformationDailog captures button positions before any dialog response can move them.
    /// </summary>
    public void Init()
    {
        // クラッシュしているかチェック
        CheckCrash();

        // チャンスポイント初期化
        InitChancePoint();

        // プレイ時間初期化
        InitPlayTime();

        // ユーザーステータス初期化
        InitUserStatus();

        // 広告初期化
        InitAdvertisement();

        // つぶやきダイアログ初期化
        InitInformationDailog();

        // お知らせダイアログ開く
        OpenInformationDialog((int)IncentiveParamsType.TitleVerCheck);

        // ログイン初期化
        InitFirstLogin();
        // Increments loginTotal, which LoadIncentiveFlagSuccess tests against each entry's
        // intervalVolume, and records startTime for the session length.
        InitUserLogin();

        // ローカルプッシュ初期化
        InitNotification();

        // 商品情報入手
        DiamondShop.LoadProductInfo();

        // アプリ流入専用プロモーション
        InitReferrerAd();

        // マスターデータ先読み
        RouletteManager.LoadRouletteCatRoom();
    }

    /// <summary>
    /// Runs every frame. The SaveData timers decrease by Time.deltaTime here and by whole offline
    /// seconds in InitChancePoint, so both paths must stay consistent for a countdown to survive a
    /// restart.
    /// </summary>
    void Update()
    {
        // プレイ時間計測
        UpdatePlayTime();

        // ユーザーチャンスポイント計測
        UpdateChancePoint();

        // お知らせダイアログ開く
        UpdateInformationDialog();

        // 画面切り替えのフィルター
        UpdateDisplayFillter();

        // 特別広告アップデート
        UpdateSpecialAd();

        // 動画広告
        UpdateUnityAdsManager();

        // Waits for the first-user state set by the save response, and raises the cage start flag
        // once the title scene is active.
        UpdateFirstUser();
    }

    void LateUpdate()
    {
    }

    // 物理用
    void FixedUpdate()
    {
    }

    void OnDestroy()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Public entry so other code can run the same save-or-restore path as Unity's pause callback.
    /// </summary>
    public void ApplicationPause(bool pause)
    {
        OnApplicationPause(pause);
    }

    /// <summary>
    /// Pause saves the session: SaveUserLogin adds playTime and stamps logoutTime, then user status
    /// is pushed and notifications are scheduled. Resume restarts the session clock and catches
    /// timers up through InitChancePoint, using the logoutTime written at pause.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        // ポーズされたらフォーカス損失したらデータを保存する
        // 復帰したら開始時間を記録する
        if (pause)
        {
            // ログアウト
            SaveUserLogin();

            // ユーザーステータス保存
            SaveUserStatus(SaveUserStatusFinish, SaveUserStatusFailure);

            // ローカルプッシュ
            SetNotification();
        }
        else
        {
            // ログイン
            startTime = (int)Time.realtimeSinceStartup;
            // Reloads playTimeTotal from playTime, which SaveUserLogin increased on pause, so the
            // running total does not count the previous session twice.
            InitPlayTime();
            // Applies the seconds spent paused to every countdown before per-frame updates
            // continue.
            InitChancePoint();

            // ローカルプッシュ
            InitNotification();

            // Asks Tapjoy for the current balance on every resume; the result arrives through
            // Tapjoy's own callbacks, not through this class.
            TapjoyUnity.Tapjoy.GetCurrencyBalance();
        }
    }

    void OnApplicationFocus(bool focus)
    {
    }

    void OnApplicationQuit()
    {
    }

    // インスタンスをセットする
    void InitInstance()
    {
        // Keeps a single manager: a second copy, for example after a scene that contains the
        // object is reloaded, is removed and the first instance stays registered.
        if (instance != null)
        {
            // Deactivating first stops the duplicate's Start and Update, because Destroy only
            // takes effect at the end of the frame.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            // Language setup runs only on the instance that is kept.
            instance = this;
            // 言語初期化
            InitLanguage();
        }
    }

    /// <summary>
    /// appEnd is raised before saving so that SaveUserStatusFinish ignores a response that arrives
    /// while the application is closing.
    /// </summary>
    public void ApplicationQuit()
    {
        appEnd = true;

        // ログアウト
        SaveUserLogin();

        // ユーザーステータス保存
        SaveUserStatus();

        // ローカルプッシュ
        SetNotification();

        // Called after the saves and the notification scheduling, so they start before the
        // application closes; their responses are not awaited.
        Application.Quit();
    }

    // チャンスポイント初期化

    void InitChancePoint()
    {
        // フラグ立てる
        initChancePoint = true;

        // 現在時間を引いた時間を減らす
        float diffTime = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / 10000000L;
        // Elapsed offline seconds: ticks are 100 ns, so dividing by 10,000,000 gives seconds, and
        // the long division drops any fraction before the float conversion. A negative gap, such
        // as after the device clock moved back, skips every adjustment below.
        if (diffTime > 0)
        {
            // These three countdowns may go well below zero here: the loop below turns a negative
            // addChanceTimer into points, and UpdateChancePoint clamps the other two to zero on
            // the next frame.
            SaveData.instance.data.addChanceTimer -= diffTime;
            SaveData.instance.data.stageFreeTimer -= diffTime;
            SaveData.instance.data.strokeFreeTimer -= diffTime;

            // Building, sale and request timers are kept in SaveData's own structures, so SaveData
            // applies the same offline seconds to them.
            SaveData.instance.InitBuildingItem(diffTime);
            SaveData.instance.InitSaleRestTime(diffTime);
            SaveData.instance.InitRequestItemData(diffTime);

            // The video cooldowns are clamped here, because a negative value would otherwise
            // remain until the next frame's clamp.
            SaveData.instance.data.lifeVideoTimer -= diffTime;
            if (SaveData.instance.data.lifeVideoTimer < 0)
            {
                SaveData.instance.data.lifeVideoTimer = 0;
            }
            SaveData.instance.data.rouletteVideoTimer -= diffTime;
            if (SaveData.instance.data.rouletteVideoTimer < 0)
            {
                SaveData.instance.data.rouletteVideoTimer = 0;
            }

            // However many spans have passed offline, one expiry triggers one SetChallengeStage,
            // which picks a stage and sets the timer back to a full 1800-second span.
            SaveData.instance.data.challengeStageTimer -= diffTime;
            if (SaveData.instance.data.challengeStageTimer <= 0)
            {
                SetChallengeStage();
            }

            // Emergency order, emergency care, baby care and event visitor timers are also
            // advanced by SaveData using the same elapsed seconds.
            SaveData.instance.MinusEmergencyOrder(diffTime);
            SaveData.instance.MinusEmergencyCare(diffTime);
            SaveData.instance.InitBabyCare(diffTime);

            SaveData.instance.MinusEventVisitor(diffTime);
        }
        // Turns a negative timer into earned points, one per 1800 seconds. Example with a cap of 5
        // and timer -2000: from 3 points, the first pass gives 4 with timer -200 and the second
        // gives 5 with 1600, which ends the loop. With timer -4000 the third pass finds the cap
        // reached and resets the timer to 1800.
        while (SaveData.instance.data.addChanceTimer < 0f)
        {
            // The cap is 5 plus the purchased or earned addChance.
            if (SaveData.instance.data.chancePoint < 5 + SaveData.instance.data.addChance)
            {
                SaveData.instance.data.chancePoint++;
                // Adding a span, instead of resetting it, keeps the leftover offline seconds for
                // the next point.
                SaveData.instance.data.addChanceTimer += challengeStageSpan;
            }
            else
            {
                // At the cap the leftover time is discarded and the timer restarts from a full
                // span, so no credit builds up while points are full.
                SaveData.instance.data.addChanceTimer = challengeStageSpan;
                break;
            }
        }
    }

    /// <summary>
    /// Per-frame counterpart of the catch-up in InitChancePoint. Points accrue only below the cap,
    /// the timer is held at a full span while the cap is reached, and the other countdowns stop at
    /// zero.
    /// </summary>
    void UpdateChancePoint()
    {
        // チャンスポイントが最大じゃないときは時間経過する
        if (SaveData.instance.data.chancePoint < 5 + SaveData.instance.data.addChance)
        {
            // チャンスポイント追加時間経過
            SaveData.instance.data.addChanceTimer -= Time.deltaTime;
            // チャンスポイント追加する時間になったら追加する
            if (SaveData.instance.data.addChanceTimer < 0f)
            {
                // ポイント追加し初期化
                SaveData.instance.data.chancePoint++;
                // A reset instead of an addition drops the overshoot, which is at most one frame's
                // deltaTime.
                SaveData.instance.data.addChanceTimer = challengeStageSpan;
            }
        }
        else
        {
            // チャンスポイントが最大ならタイマー止める
            SaveData.instance.data.addChanceTimer = challengeStageSpan;
        }

        // ステージ解放タイマー経過
        if (SaveData.instance.data.stageFreeTimer > 0f)
        {
            // Subtracts only while time remains, and the clamp below also repairs negative values
            // that InitChancePoint left behind.
            SaveData.instance.data.stageFreeTimer -= Time.deltaTime;
        }
        if (SaveData.instance.data.stageFreeTimer < 0f)
        {
            SaveData.instance.data.stageFreeTimer = 0;
        }

        // 投球解放タイマー経過
        if (SaveData.instance.data.strokeFreeTimer > 0f)
        {
            SaveData.instance.data.strokeFreeTimer -= Time.deltaTime;
        }
        if (SaveData.instance.data.strokeFreeTimer < 0f)
        {
            SaveData.instance.data.strokeFreeTimer = 0;
        }

        // ライフ動画タイマー
        if (SaveData.instance.data.lifeVideoTimer > 0f)
        {
            SaveData.instance.data.lifeVideoTimer -= Time.deltaTime;
        }
        if (SaveData.instance.data.lifeVideoTimer < 0f)
        {
            SaveData.instance.data.lifeVideoTimer = 0;
        }

        // ルーレットタイマー
        if (SaveData.instance.data.rouletteVideoTimer > 0f)
        {
            SaveData.instance.data.rouletteVideoTimer -= Time.deltaTime;
        }
        if (SaveData.instance.data.rouletteVideoTimer < 0f)
        {
            SaveData.instance.data.rouletteVideoTimer = 0;
        }

        // チャレンジステージタイマー
        if (SaveData.instance.data.challengeStageTimer > 0f)
        {
            // Unlike the timers above, reaching zero here calls SetChallengeStage, which rerolls
            // the stage and restores a full span, so the call happens once per span and not on
            // every frame.
            SaveData.instance.data.challengeStageTimer -= Time.deltaTime;
        }
        if (SaveData.instance.data.challengeStageTimer <= 0f)
        {
            SetChallengeStage();
        }
    }

    // プレイ時間初期化
    void InitPlayTime()
    {
        // Session clock seeded from the saved total, which is in whole seconds because
        // SaveUserLogin adds integer session lengths.
        playTimeTotal = SaveData.instance.data.playTime;
    }

    // プレイ時間計測
    void UpdatePlayTime()
    {
        // Counted in seconds, including fractions, for the in-memory total; the saved playTime is
        // updated separately from realtimeSinceStartup.
        playTimeTotal += Time.deltaTime;

        // 広告用の時間を計測する
        if (SaveData.instance != null)
        {
            // Ad timing counters that grow every frame while SaveData exists; their use and reset
            // happen in SaveData and the ad code.
            SaveData.instance.minusTime += Time.deltaTime;
            SaveData.instance.diamondMinusTime += Time.deltaTime;
        }
    }

    // トレーニングのスタミナを初期化
    void InitTrainingStamina()
    {
        if (SaveData.instance != null && SaveData.instance.data != null &&
            SaveData.instance.trainingList != null && SaveData.instance.trainingList.Count > 0)
        {
            int lvNum = TrainingLevelManager.ChangeLevelNum() - 1;
            if (lvNum >= SaveData.instance.trainingList.Count)
            {
                return;
            }

            float diffTime = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / 10000000L;

            int stamina = SaveData.instance.trainingList[lvNum].stamina;

            SaveData.instance.data.trainingStaminaTimer += diffTime;
            if (SaveData.instance.data.trainingStaminaTimer > SaveData.StaminaTime * stamina)
            {
                SaveData.instance.data.trainingStaminaTimer = SaveData.StaminaTime * stamina;
            }
            else if (SaveData.instance.data.trainingStaminaTimer < 0f)
            {
                SaveData.instance.data.trainingStaminaTimer = 0;
            }
        }
    }

    // トレーニングのスタミナを計測
    void UpdateTrainingStamina()
    {
        if (SaveData.instance != null && SaveData.instance.data != null &&
            SaveData.instance.trainingList != null && SaveData.instance.trainingList.Count > 0)
        {
            int lvNum = TrainingLevelManager.ChangeLevelNum() - 1;
            if (lvNum >= SaveData.instance.trainingList.Count)
            {
                return;
            }

            int stamina = SaveData.instance.trainingList[lvNum].stamina;
            if (SaveData.instance.data.trainingStaminaTimer < SaveData.StaminaTime * stamina)
            {
                SaveData.instance.data.trainingStaminaTimer += Time.deltaTime;
                if (SaveData.instance.data.trainingStaminaTimer > SaveData.StaminaTime * stamina)
                {
                    SaveData.instance.data.trainingStaminaTimer = SaveData.StaminaTime * stamina;
                }
                else if (SaveData.instance.data.trainingStaminaTimer < 0f)
                {
                    SaveData.instance.data.trainingStaminaTimer = 0;
                }
            }
            else if (SaveData.instance.data.trainingStaminaTimer > SaveData.StaminaTime * stamina)
            {
                SaveData.instance.data.trainingStaminaTimer = SaveData.StaminaTime * stamina;
            }
        }
    }

    // ホコリタイマーを初期化
    void InitDustTimer()
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }

        float diffTime = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / 10000000L;
        if (diffTime > 0)
        {
            SaveData.instance.data.dustTimer -= diffTime;
        }
    }

    // ホコリタイマーを計測
    void UpdateDustTimer()
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }

        SaveData.instance.data.dustTimer -= Time.deltaTime;
        if (SaveData.instance.data.dustTimer <= 0f)
        {
            SaveData.instance.data.dustTimer = 0;
        }
    }

    // コレクションガチャを初期化
    void InitCollectionGachaTimer()
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }

        float diffTime = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / 10000000L;
        if (diffTime > 0)
        {
            SaveData.instance.data.collectionGachaTimer -= diffTime;
        }
    }

    // コレクションガチャを計測
    void UpdateCollectionGachaTimer()
    {
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }

        SaveData.instance.data.collectionGachaTimer -= Time.deltaTime;
        if (SaveData.instance.data.collectionGachaTimer <= 0f)
        {
            SaveData.instance.data.collectionGachaTimer = 0;
        }
    }

    // ゲームのプレイ時間
    public double playTimeTotal
    {
        get;
        private set;
    }

    // ゲームロード用のフラグ
    // 0.初回 1.データあり
    public bool LoadUserStatusFirst
    {
        // A missing key reads as 0 and so as true, which makes a fresh install pull the server
        // copy first. The setter stores the inverse: true writes 0 and false writes 1.
        get { return PlayerPrefs.GetInt(loadUserStatusJewel12Key, 0) == 0; }
        set { PlayerPrefs.SetInt(loadUserStatusJewel12Key, value ? 0 : 1); }
    }

    /// <summary>
    /// The pull path ends in LoadUserStatusSuccess, which calls InitData to clear the flag and
    /// push; later starts push directly.
    /// </summary>
    public void InitUserStatus()
    {
        // サーバーに保存していたデータのロード
        if (LoadUserStatusFirst)
        {
            LoadUserStatus();
        }
        else
        {
            SaveUserStatus();
        }
    }

    // サーバーからロード
    void LoadUserStatus()
    {
        // Device-scoped load; the handlers below are the only places where the response is
        // consumed.
        Service.LoadUserStatusJewel12(LoadUserStatusSuccess, LoadUserStatusFailure, null, Global.deviceId);
    }

    // ロード失敗
    void LoadUserStatusFailure(JsonOperation jo)
    {
        // 失敗してもスルー
        Debug.Log("ロード失敗");
    }

    // 置き換えられた猫IDか判断
    bool CheckOldHamsterChild(int id)
    {
        return id == 111 || id == 112 || id == 113 || id == 114
            || id == 125 || id == 126 || id == 127
            || id == 129 || id == 130 || id == 131 || id == 132 || id == 133 || id == 134
            || id == 135 || id == 136 || id == 137 || id == 138;
    }

    int ChangeOldHamsterId(int id)
    {
        switch (id)
        {
            case 101: return 1;
            case 102: return 2;
            case 103: return 3;
            case 104: return 4;
            case 105: return 5;
            case 106: return 6;
            case 107: return 7;
            case 108: return 8;
            case 109: return 9;
            case 110: return 10;
            case 111: return 1;
            case 112: return 2;
            case 113: return 4;
            case 114: return 8;
            case 116: return 11;
            case 117: return 12;
            case 118: return 13;
            case 119: return 14;
            case 121: return 15;
            case 122: return 16;
            case 123: return 17;
            case 124: return 18;
            case 125: return 6;
            case 126: return 10;
            case 127: return 12;
            case 129: return 13;
            case 130: return 7;
            case 131: return 9;
            case 132: return 11;
            case 133: return 14;
            case 134: return 15;
            case 135: return 16;
            case 136: return 17;
            case 137: return 18;
            case 138: return 3;
            case 139: return 19;
            case 140: return 20;
            case 141: return 21;
            case 142: return 22;
        }
        return -1;
    }

    int OldHamsterScale(int id)
    {
        if (CheckOldHamsterChild(id))
        {
            return 75;
        }
        switch (id)
        {
            case 103:
            case 110:
                return 115;
            case 107:
                return 130;
        }
        return 0;
    }

    /// <summary>
    /// Scale for current cat ids: 3 and 10 give 115, 7 gives 130, and every other id gives 0. Both
    /// 0 and values of 100 or more count as a parent under CheckParentHamster.
    /// </summary>
    public static int NewHamsterScale(int id)
    {
        switch (id)
        {
            case 3:
            case 10:
                return 115;
            case 7:
                return 130;
        }
        return 0;
    }

    int ChangeOldItemCategoryId(int id)
    {
        id /= 100;
        switch (id)
        {
        }
        return -1;
    }

    /// <summary>
    /// Numbers child cats (state04 scale between 1 and 99) whose identity state03 is still 0, using
    /// one more than the highest identity already held by the same item_id.
    /// </summary>
    public void InitHamsterIdentity()
    {
        // 猫の個体番号取得
        List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        int no = -1;
        for (int i = 0, max = items.Count; i < max; i++)
        {
            if (items[i] == null)
            {
                continue;
            }

            if (!CheckParentHamster(items[i].state04))
            {
                // 排他
                if (items[i].state03 == 0)
                {
                    // Starts at 1, so a child never keeps identity 0, even when it is the only row
                    // for its item.
                    no = 1;
                    // Finds the maximum plus one for the item, whatever the row order. Example:
                    // rows for item 7 with identities 0, 1 and 2 raise no to 2 and then to 3, so
                    // the new identity is 3.
                    for (int j = 0, jmax = items.Count; j < jmax; j++)
                    {
                        if (items[j] == null)
                        {
                            continue;
                        }

                        if (items[i].item_id == items[j].item_id && no <= items[j].state03)
                        {
                            no = items[j].state03 + 1;
                        }
                    }
                    // The old identity and scale select the row; field 3 (state03) is then set to
                    // the new number.
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, items[i].item_id, items[i].state03, items[i].state04, 3, no);
                }
            }
        }
    }

    private bool CheckParentHamster(int scale)
    {
        // 0 means no scale has been set, and 100 or more is full size; children use smaller
        // values, such as 75.
        return scale == 0 || scale >= 100;
    }

    // ロード成功
    void LoadUserStatusSuccess(JsonOperation jo)
    {
        // ロード成功してたらサーバーからのデータを入力する
        UserStatusItems p = jo.GetJson <UserStatusItems>();
        // When status is false the merge is skipped, but the overwrite or InitData step at the end
        // still runs.
        if (p.status)
        {
            // フラグ切り替え
            if (!p.eof)
            {
                // A partial response stops here without InitData, so LoadUserStatusFirst stays
                // true and the next InitUserStatus pulls again.
                return;
            }

            // Without the master database nothing is merged, and the first-load flag again stays
            // set.
            if (SaveData.instance.oRMAccessMst == null || SaveData.instance.oRMAccessMst.dbManager == null)
            {
                // サーバーへのアクセスが終わる前にローカルを削除される可能性があるので処理を中断する
                return;
            }

            // Collects whether any merge step changed local data; only then are stars recomputed
            // and SaveData saved.
            save = false;
            if (overwrite)
            {
                // リセットしてなにもなく起動した場合初期設定を入れなおす
                SaveData.instance.oRMAccess.DeleteStage();
                // Item and score rows are wiped only when cat data will be reloaded below, because
                // that reload is also guarded by catFlag.
                if (catFlag)
                {
                    SaveData.instance.oRMAccess.DeleteUserItem();
                    SaveData.instance.oRMAccess.DeleteScore();
                }

                SaveData.instance.data.stageStars.Clear();
                SaveData.instance.stageStarsData.eventStage1.Clear();
                SaveData.instance.stageStarsData.difficult.Clear();
                // An empty deviceId makes SaveUserStatusFinish adopt the server's user data on the
                // next successful save.
                SaveData.instance.data.deviceId = string.Empty;
                save = true;
            }

            // ユーザーの達成エリア入手
            if (!string.IsNullOrEmpty(p.userAchieve))
            {
                // One digit per stage, in stage order. Example "321": stage 1 gets 3 stars, stage
                // 2 gets 2, stage 3 gets 1. A character that is not a digit makes int.Parse throw.
                int stars = 1;
                bool joinFlag = false;
                int type = (int)ORMAccessMst.StageCategory.Normal;
                for (int i = 0, max = p.userAchieve.Length; i < max; i++)
                {
                    stars = int.Parse(p.userAchieve[i].ToString());
                    joinFlag = false;
                    // Stages missing locally are appended, and existing ones only ever rise: local
                    // 2 and server 3 gives 3, while local 3 and server 1 keeps 3 and writes
                    // nothing.
                    if (SaveData.instance.data.stageStars.Count < i + 1)
                    {
                        SaveData.instance.data.stageStars.Add(stars);
                        joinFlag = true;
                    }
                    else if (SaveData.instance.data.stageStars[i] < stars)
                    {
                        SaveData.instance.data.stageStars[i] = stars;
                        joinFlag = true;
                    }
                    if (joinFlag)
                    {
                        // Only changed stages are written to the stage table; stage numbers there
                        // are 1-based.
                        SaveData.instance.StageSave(type, i + 1, SaveData.instance.data.stageStars[i]);
                    }
                }
                save = true;
            }

            // ユーザーのイベント達成エリア入手
            if (!string.IsNullOrEmpty(p.userEvent))
            {
                // Same digit-per-stage merge as above, for the first event stage list.
                int stars = 1;
                bool joinFlag = false;
                int type = (int)ORMAccessMst.StageCategory.Event1;
                for (int i = 0, max = p.userEvent.Length; i < max; i++)
                {
                    stars = int.Parse(p.userEvent[i].ToString());
                    joinFlag = false;
                    if (SaveData.instance.stageStarsData.eventStage1.Count < i + 1)
                    {
                        SaveData.instance.stageStarsData.eventStage1.Add(stars);
                        joinFlag = true;
                    }
                    else if (SaveData.instance.stageStarsData.eventStage1[i] < stars)
                    {
                        SaveData.instance.stageStarsData.eventStage1[i] = stars;
                        joinFlag = true;
                    }
                    if (joinFlag)
                    {
                        SaveData.instance.StageSave(type, i + 1, SaveData.instance.stageStarsData.eventStage1[i]);
                    }
                }
                save = true;
            }

            // ユーザーのノーマル難易度達成エリア入手
            if (!string.IsNullOrEmpty(p.userDifficult))
            {
                // Same digit-per-stage merge, for the difficult stage list.
                int stars = 1;
                bool joinFlag = false;
                int type = (int)ORMAccessMst.StageCategory.Difficult1;
                for (int i = 0, max = p.userDifficult.Length; i < max; i++)
                {
                    stars = int.Parse(p.userDifficult[i].ToString());
                    joinFlag = false;
                    if (SaveData.instance.stageStarsData.difficult.Count < i + 1)
                    {
                        SaveData.instance.stageStarsData.difficult.Add(stars);
                        joinFlag = true;
                    }
                    else if (SaveData.instance.stageStarsData.difficult[i] < stars)
                    {
                        SaveData.instance.stageStarsData.difficult[i] = stars;
                        joinFlag = true;
                    }
                    if (joinFlag)
                    {
                        SaveData.instance.StageSave(type, i + 1, SaveData.instance.stageStarsData.difficult[i]);
                    }
                }
                save = true;
            }

            // ユーザーのアイテム入手 矢印、西、東
            if (!string.IsNullOrEmpty(p.userItems))
            {
                // Underscore-separated counts; a value's position is the slot index passed to
                // SetUserItems, so "3_0_5" sets slots 0, 1 and 2.
                string[] val = p.userItems.Split('_');
                for (int i = 0, max = val.Length; i < max; i++)
                {
                    SaveData.instance.SetUserItems(i, int.Parse(val[i]));
                }
                save = true;
            }

            // Cat, furniture, city and comment data are merged only while catFlag is true; stars
            // and user items above do not depend on it.
            if (catFlag)
            {
                // ユーザーの猫ステータス入手
                if (p.userCats != null)
                {
                    // Null cat entries are skipped; each other entry is merged into the cat table
                    // by LoadCatAsServer.
                    for (int i = 0, max = p.userCats.Length; i < max; i++)
                    {
                        if (p.userCats[i] == null)
                        {
                            continue;
                        }

                        // Argument order follows LoadCatAsServer: st01 strokes, st02 meals, st03
                        // identity, st04 scale, st05 to st08 timers and unlock, then cat id and
                        // use flag.
                        LoadCatAsServer(p.userCats[i].name, p.userCats[i].st01, p.userCats[i].st02,
                            p.userCats[i].st03, p.userCats[i].st04, p.userCats[i].st05, p.userCats[i].st06, p.userCats[i].st07, p.userCats[i].st08,
                            p.userCats[i].no, p.userCats[i].useFlag);
                    }
                    // 調教猫表示
                    SaveData.instance.LoadUserCat();

                    // ピン復帰時間ロード
                    SaveData.instance.LoadStrokeCoolTimeCat();
                }

                // ユーザーの家具を入手
                SplitItemAsServer(ORMAccess.CategoryType.Building, p.building);
                // Each category arrives as one string in the record format that UpdateItemStatus
                // writes.
                SplitItemAsServer(ORMAccess.CategoryType.Maker, p.maker);
                SplitItemAsServer(ORMAccess.CategoryType.Interior, p.interior);
                SplitItemAsServer(ORMAccess.CategoryType.Decoration, p.decoration); //飾りなし
                SplitItemAsServer(ORMAccess.CategoryType.Goods, p.goods); //飾りなし
                // Sale rows must be written before LoadSaleRestTime reads them.
                SplitItemAsServer(ORMAccess.CategoryType.Sale, p.sale);
                // ロード
                SaveData.instance.LoadSaleRestTime();

                // そのほかデータ読み込み
                SplitItemAsServer(ORMAccess.CategoryType.CatEffect, p.catEffect);

                // 都市開発データ
                if (p.cityItem != null)
                {
                    // City lists are handed to SaveData per master category.
                    SaveData.instance.RestoreItemCityList(ORMAccessMst.MstItemCategory.plant, p.cityItem.cityPlant);
                    SaveData.instance.RestoreItemCityList(ORMAccessMst.MstItemCategory.food, p.cityItem.cityFood);
                    SaveData.instance.RestoreItemCityList(ORMAccessMst.MstItemCategory.recipe, p.cityItem.cityRecipe);
                    SaveData.instance.RestoreItemCityList(ORMAccessMst.MstItemCategory.collection, p.cityItem.cityCollection);
                    SaveData.instance.RestoreItemCityList(ORMAccessMst.MstItemCategory.collectionRank, p.cityItem.cityCollectionRank);
                    SaveData.instance.RestoreItemCityList(ORMAccessMst.MstItemCategory.featherToy, p.cityItem.cityFeatherToy);
                    SaveData.instance.RestoreItemCityList(ORMAccessMst.MstItemCategory.cityMission, p.cityItem.cityMission);
                    SaveData.instance.data.trainReward = p.cityItem.trainReward;
                }

                // 都市イベント
                SplitEventAsServer(p.cityEvent);

                // ロード
                SaveData.instance.LoadBuildingList();
                SaveData.instance.LoadBuildingItem();

                // コメント
                if (!string.IsNullOrEmpty(p.userComment))
                {
                    // Empty server values keep the local comment and floor instead of blanking
                    // them.
                    SaveData.instance.data.comment = p.userComment;
                }

                // 拡張床
                if (!string.IsNullOrEmpty(p.extensionFloor))
                {
                    SaveData.instance.data.extensionFloor = p.extensionFloor;
                }
            } //catFlag

            // SetLevelFromStar runs before Save, so levels derived from the merged stars are
            // stored with them.
            if (save)
            {
                // エリアの星を設定
                SaveData.instance.SetLevelFromStar(true);

                // データ保存
                SaveData.instance.Save();
            }
        }

        //ここまで到達できたならセーブを消去しておく
        if (overwrite)
        {
            // Cleared before the delete-flag request, so a second success response does not wipe
            // local data again.
            overwrite = false;
            // The server's delete flag is reset first, and its success callback then runs
            // InitData; on failure nothing further happens.
            InitDeleteFlg();
        }
        else
        {
            // A normal first load ends by clearing the first-load flag and pushing the merged
            // state.
            InitData();
        }
    }

    /// <summary>
    /// From here on InitUserStatus pushes instead of pulling, and SaveUserStatus stops skipping its
    /// body.
    /// </summary>
    void InitData()
    {
        // 起動時の挙動が変更したい場合このフラグを真にしない
        LoadUserStatusFirst = false;

        // Runs after the flag change, because SaveUserStatus does nothing while
        // LoadUserStatusFirst is true.
        SaveUserStatus();
    }

    // 削除フラグ更新
    void InitDeleteFlg()
    {
        // Only the success handler is given; a failure leaves the first-load flag set, so the next
        // start loads again.
        Service.UpdateUserStatusDeleteFlg((jo) =>
        {
            InitData();
        },
        null, null, Global.deviceId);
    }

    // サーバーからの猫データを保存
    void LoadCatAsServer(string name, int strokeNum, int eatNum, int identityNo,
        int scale, int coupleTime, int skillTime, int skillUnlock, int feelingTime,
        int catNo, int useFlag, bool oldHamster = false)
    {
        // Cat id 0 or below means an empty entry and is ignored entirely.
        if (catNo > 0)
        {
            // Rows are matched by cat id and identity number, so the same breed can hold several
            // rows.
            Tbl_User_Item dataItem = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat,
                catNo, identityNo);
            if (dataItem == null)
            {
                // A negative stroke count marks a cat that should not be created locally.
                if (strokeNum >= 0)
                {
                    SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, catNo, strokeNum, eatNum,
                        identityNo, scale, coupleTime, skillTime, skillUnlock, feelingTime, 0, 0, (ORMAccess.UseFlagType)useFlag);
                }
            }
            else
            {
                // Counts are merged upward: the server stroke count replaces the local one only
                // when larger.
                if (strokeNum > dataItem.state01)
                {
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 1, strokeNum);
                }
                if (eatNum > dataItem.state02)
                {
                    // The meal count goes through AddDataState instead of UpdateDataState, and
                    // only when the server value is larger.
                    SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 2, eatNum);
                }
                // Scale is overwritten unconditionally; the timers that follow are overwritten
                // only for current cats, and field 7 is not touched here.
                SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 4, scale);
                if (!oldHamster)
                {
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 5, coupleTime);
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 6, skillTime);
                    //7スキル解放
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 8, feelingTime);
                }
            }

            // 名前がある場合反映
            if (!string.IsNullOrEmpty(name))
            {
                if (oldHamster)
                {
                    // For the old-cat path, a server name is applied only when the local row has
                    // none.
                    if (dataItem == null || string.IsNullOrEmpty(dataItem.name))
                    {
                        SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, name);
                    }
                }
                else
                {
                    SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, name);
                }
            }
            // Any cat id above 0 marks the load as changed, even if no field differed.
            save = true;
        }
    }

    // サーバーから持ってくるデータから家具を生成
    // _分割 &分割
    void SplitItemAsServer(ORMAccess.CategoryType categoryType, string status)
    {
        // Records are split on '&' and fields on '_', in the order UpdateItemStatus writes them:
        // item id, identity, use flag, x, y, rotation, state06, state07, state09, state10. Example
        // "12_0_1_3_4_90_0_0_0_0". A record with fewer than ten fields throws.
        if (!string.IsNullOrEmpty(status))
        {
            string[] data = status.Split('&');
            if (data != null)
            {
                List<Tbl_User_Item> list = new List<Tbl_User_Item>();
                for (int i = 0, max = data.Length; i < max; i++)
                {
                    if (string.IsNullOrEmpty(data[i]))
                    {
                        continue;
                    }

                    // Empty records, such as the piece after a trailing '&', are skipped above,
                    // before this split.
                    string[] val = data[i].Split('_');
                    Tbl_User_Item dataItem = new Tbl_User_Item((int)categoryType, int.Parse(val[0]), int.Parse(val[2]), int.Parse(val[3]), int.Parse(val[4]),
                        int.Parse(val[1]), 0, 0, int.Parse(val[6]), int.Parse(val[7]), int.Parse(val[5]), int.Parse(val[8]), int.Parse(val[9]), string.Empty);
                    if (dataItem != null)
                    {
                        // Only the decoded values are passed on; LoadItemAsServer inserts or
                        // updates the row by category, item id and identity.
                        LoadItemAsServer(categoryType, dataItem.item_id, dataItem.state03, dataItem.use_flag,
                            dataItem.state01, dataItem.state02, dataItem.state08, dataItem.state06, dataItem.state07, dataItem.state09, dataItem.state10);
                        list.Add(dataItem);
                    }
                }
            }
        }
    }

    // サーバーから持ってくるデータから都市イベントを生成
    // /分割 &分割
    void SplitEventAsServer(string status)
    {
        // Records are split on '/' and fields on '&'; only event id, count and getInfo are read,
        // so the reward id that UpdateEventStatus appends as a fourth field is ignored here.
        if (!string.IsNullOrEmpty(status))
        {
            string[] data = status.Split('/');
            if (data != null)
            {
                for (int i = 0, max = data.Length; i < max; i++)
                {
                    if (string.IsNullOrEmpty(data[i]))
                    {
                        continue;
                    }

                    string[] val = data[i].Split('&');
                    // val[2] is kept as a string, unlike the two numeric fields before it.
                    Tbl_Event dataItem = new Tbl_Event(int.Parse(val[0]), int.Parse(val[1]), val[2]);
                    if (dataItem != null)
                    {
                        // テーブルにイベントが登録されているかチェック
                        Tbl_Event eventData = SaveData.instance.oRMAccess.GetEventData(dataItem.eventId);
                        // An existing event id is updated in place; any other id is inserted.
                        if (eventData == null)
                        {
                            SaveData.instance.oRMAccess.InsertEventData(dataItem);
                        }
                        else
                        {
                            SaveData.instance.oRMAccess.UpdateEventData(dataItem);
                        }
                    }
                }
            }
        }
    }

    // サーバーから来たデータからアイテムを保存
    void LoadItemAsServer(ORMAccess.CategoryType categoryType, int itemNo, int identityNo, int useFlagType, int x, int y, int r, int maxTime, int restTime, int state09, int state10)
    {
        BuyDiamondWindow.Category category = BuyDiamondWindow.Category.Building + (int)categoryType - (int)ORMAccess.CategoryType.Building;
        // Item id 0 or below is ignored; otherwise the row is matched by category, item id and
        // identity.
        if (itemNo > 0)
        {
            Tbl_User_Item dataItem = SaveData.instance.oRMAccess.GetDataItemOne(categoryType,
                itemNo, identityNo);
            if (dataItem == null)
            {
                SaveData.instance.oRMAccess.InsertDataItem(categoryType, itemNo, x, y,
                    identityNo, 0, 0, maxTime, restTime, r, state09, state10, (ORMAccess.UseFlagType)useFlagType);
            }
            else
            {
                // Existing rows are overwritten with every server value, with no larger-value rule
                // as for cats.
                SaveData.instance.oRMAccess.UpdateDataItem(categoryType, itemNo, identityNo, (ORMAccess.UseFlagType)useFlagType, x, y, r, maxTime, restTime, state09, state10);
            }
            save = true;
        }
    }

    // 猫ギフト取得
    public void GetCatGift(ORMAccess.CategoryType category, int itemNo, int scale)
    {
        // Identity choice: with no rows the gift gets identity 0, a row marked Sell is reused, and
        // otherwise the gift gets one more than the highest identity.
        if (itemNo > 0)
        {
            List<Tbl_User_Item> dataItemList = SaveData.instance.oRMAccess.GetDataItemList(category, itemNo);
            // A first copy is created with identity 0, and SendGetCatData reports it with zero
            // identity and scale.
            if (dataItemList == null || dataItemList.Count <= 0)
            {
                SaveData.instance.oRMAccess.InsertDataItem(category, itemNo, 0, 0,
                    0, scale, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);

                // 猫ギフトのフラグを外す処理
                SaveData.instance.SendGetCatData(itemNo, 0, 0, category);
            }
            else
            {
                int no = 0;
                bool sell = false;
                for (int i = 0, max = dataItemList.Count; i < max; i++)
                {
                    if (dataItemList[i] == null)
                    {
                        continue;
                    }

                    // The first sold row found stops the search, and its identity replaces any
                    // number computed so far.
                    if (dataItemList[i].use_flag == (int)ORMAccess.UseFlagType.Sell)
                    {
                        no = dataItemList[i].state03;
                        sell = true;
                        break;
                    }

                    // Example: identities 0 and 1 with nothing sold give 2.
                    if (no <= dataItemList[i].state03)
                    {
                        no = dataItemList[i].state03 + 1;
                    }
                }
                // A new row and a server report are made only when no sold row exists; otherwise
                // the sold row is rewritten locally and nothing is sent.
                if (!sell)
                {
                    SaveData.instance.oRMAccess.InsertDataItem(category, itemNo, 0, 0,
                        no, scale, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);

                    // 猫ギフトのフラグを外す処理
                    SaveData.instance.SendGetCatData(itemNo, no, scale, category);
                }
                else
                {
                    SaveData.instance.oRMAccess.UpdateUserItem(new Tbl_User_Item((int)category, itemNo, -1, 0,
                        0, no, scale, 0, 0, 0, 0, 0, 0, string.Empty));
                }
            }
        }
    }

    // 個体番号（猫のみ）
    public int GetIdentityNo(ORMAccess.CategoryType category, int itemNo)
    {
        // Next free identity for an item: one more than the highest state03, or 0 when the item
        // has no rows. Example: identities 0 and 3 give 4.
        int no = 0;
        if (itemNo > 0)
        {
            List<Tbl_User_Item> dataItemList = SaveData.instance.oRMAccess.GetDataItemList(category, itemNo);
            if (dataItemList == null || dataItemList.Count <= 0)
            {
                return no;
            }
            for (int i = 0, max = dataItemList.Count; i < max; i++)
            {
                if (dataItemList[i] == null)
                {
                    continue;
                }

                if (no <= dataItemList[i].state03)
                {
                    no = dataItemList[i].state03 + 1;
                }
            }
        }
        return no;
    }

    // 家具のタイプ毎のケージにある個数
    public int GetBuildingTypeIdentityCount(ORMAccess.CategoryType category, int type)
    {
        // Counts owned rows of a category whose item id belongs to the given master type; a type
        // of 0 or below always returns 0.
        int cnt = 0;
        if (type > 0)
        {
            List<Tbl_User_Item> dataItemList = SaveData.instance.oRMAccess.GetDataItemList(category);
            if (dataItemList != null && dataItemList.Count > 0)
            {
                // 値段のタイプのリストを取ってくる
                List<Mst_Building> mstList = SaveData.instance.GetBuildingList((ORMAccessMst.BuildingCategory)category - (int)ORMAccess.CategoryType.Building);
                // Master entries of the requested type are collected first, so each owned row is
                // compared against that short list only.
                List<Mst_Building> workList = new List<Mst_Building>();
                for (int i = 0, max = mstList.Count; i < max; i++)
                {
                    if (mstList[i].type == type)
                    {
                        // 該当タイプを追加
                        workList.Add(mstList[i]);
                    }
                }

                // ケージにいるタイプの数を算出
                for (int i = 0, max = dataItemList.Count; i < max; i++)
                {
                    if (dataItemList[i] == null)
                    {
                        continue;
                    }

                    for (int j = 0, jmax = workList.Count; j < jmax; j++)
                    {
                        // A row counts once for every matching master entry, so the same id listed
                        // twice in the master list is counted twice.
                        if (workList[j].id == dataItemList[i].item_id)
                        {
                            cnt++;
                        }
                    }
                }
            }
        }
        // 個数
        return cnt;
    }

    // 個体番号
    public bool GetIdentityNoWithUseFlagSell(ORMAccess.CategoryType category, int itemNo, out int identityNo)
    {
        // Returns true with the identity of the first sold row, or false with the next free
        // identity; 0 when the item has no rows or itemNo is 0 or less.
        identityNo = 0;
        if (itemNo > 0)
        {
            List<Tbl_User_Item> dataItemList = SaveData.instance.oRMAccess.GetDataItemList(category, itemNo);
            if (dataItemList == null || dataItemList.Count <= 0)
            {
                return false;
            }
            for (int i = 0, max = dataItemList.Count; i < max; i++)
            {
                if (dataItemList[i] == null)
                {
                    continue;
                }

                if (dataItemList[i].use_flag == (int)ORMAccess.UseFlagType.Sell)
                {
                    identityNo = dataItemList[i].state03;
                    return true;
                }

                if (identityNo <= dataItemList[i].state03)
                {
                    identityNo = dataItemList[i].state03 + 1;
                }
            }
        }
        return false;
    }

    // ユーザーステータス保存
    public void SaveUserStatus()
    {
        // Convenience overload with the default handlers, used by InitUserStatus, InitData and
        // ApplicationQuit.
        SaveUserStatus(SaveUserStatusFinish, SaveUserStatusFailure);
    }

    // ユーザーステータス保存
    public void SaveUserStatus(Action<JsonOperation> success, Action<JsonOperation> failure)
    {
        // Total stars reported to the server; debug users always report 0.
        int stageClearNum = WorldManager.getStageStarsNumAll();

        if (WorldManager.DebugUser)
        {
            stageClearNum = 0;
        }

        // ロードフラグ切り替え
        if (!LoadUserStatusFirst)
        {
            // Nothing is sent while LoadUserStatusFirst is set, so local data cannot reach the
            // server before the server copy has been pulled and InitData has cleared the flag.
            int missionNum = (int)CityMissionManager.MissionType.All;
            int receiveNum = 0;
            // Mission types are numbered from 1, so the loop checks values 1 through All: the nine
            // cards and the all-clear.
            for (int i = 0, max = missionNum; i < max; i++)
            {
                // Cast with an offset of one, so the loop covers values 1 through All.
                if (CityMissionManager.CheckReceive((CityMissionManager.MissionType)i + 1))
                {
                    receiveNum++;
                }
            }

            // Positional arguments for Service.UpdateUserStatus. The literal 78 sent first is also
            // the threshold that version-check and news entries must exceed in intervalType, and
            // the user-save kind depends on whether SaveData.oldUser is null.
            Service.UpdateUserStatus(success, failure, null, 78.ToString(), Global.deviceId, Global.country, SaveData.instance.data.userName, SaveData.instance.data.stageStars.Count,
                            SaveData.instance.data.playTime, SaveData.instance.GetExtensionFloorCount(), stageClearNum, SaveData.instance.GetCurrentLevelNum(),
                            SaveData.instance.data.tapJoyPoints, receiveNum, SaveData.instance.data.diamondPoint, SaveData.instance.data.coinNum,
                            SaveData.instance.JoinNormalStageStars(), SaveData.instance.JoinEventStageStars(), SaveData.instance.JoinDifficultStageStars(),
                            SaveData.instance.JoinUserItems(), SaveData.instance.data.pushNotificationFlag,
                            Utility.CountryCodeSim, -1, -1,
                            SaveData.instance.oldUser == null ? (int)Global.UserSave.Female14 : (int)Global.UserSave.Female12, TrainingLevelManager.ChangeLevelNum(),
                            CatManager.StrokeNum, CatManager.EatNum, SaveData.instance.data.extensionFloor);
            // ユーザーステータス:セーブデータ保存の猫以降のユーザーステータス保存
            UpdateCatStatus();
        }
    }

    // ユーザーステータス保存成功
    public void SaveUserStatusFinish(JsonOperation jo)
    {
        // Responses that arrive during ApplicationQuit are dropped, so no save or scene change
        // starts while the app is closing.
        if (appEnd)
        {
            return;
        }

        UserStatus userStatus = jo.GetJson <UserStatus>();
        if (userStatus != null)
        {
            // Analytics errors are swallowed so that the rest of the response is still applied.
            try
            {
                FirebaseAnalyticsCustom.Initialize(userStatus.deviceId);
                FirebaseAnalyticsCustom.Login();
            }
            catch
            { }

            // The badge count always follows the server.
            SaveData.instance.data.badgeNum = userStatus.user_state09;

            // A first-time user is marked new, may get an ad-user value from isSpAd, and triggers
            // the first-user animation through the static FirstUserFlag.
            if (userStatus.isFirst == 1)
            {
                SaveData.instance.data.newUser = 1;
                // 2018.2.8 →広告15出現ユーザー
                if (userStatus.isSpAd > 0)
                {
                    SaveData.instance.data.adUser = userStatus.isSpAd;
                }

                FirstUserFlag = true;
            }

            // An empty local id, for example after an overwrite load, or an id that differs from
            // the server's, makes the local user adopt the server identity.
            if (string.IsNullOrEmpty(SaveData.instance.data.deviceId) || SaveData.instance.data.deviceId != userStatus.deviceId)
            {
                SaveUserData(userStatus);
            }
            // A server-side delete forces a reload: identity is adopted first, then
            // LoadDataForcing pulls and overwrites local data.
            if (userStatus.delete_flg == 1)
            {
                SaveUserData(userStatus);

                LoadDataForcing();
            }

            // 個体識別
            SaveDeviceId(userStatus);
        }
    }

    // ユーザーのデータを保存
    void SaveUserData(UserStatus userStatus)
    {
        // Stores the server's identifiers locally and saves immediately.
        SaveData.instance.data.user_id = userStatus.user_id;
        SaveData.instance.data.deviceId = userStatus.deviceId;
        SaveData.instance.data.resisteredId = userStatus.resistered_id;
        SaveData.instance.data.userName = userStatus.user_name;
        // Later requests read Global.deviceId, so they use the server's id from here on.
        Global.deviceId = SaveData.instance.data.deviceId;
        SaveData.instance.Save();
    }

    // 個体識別番号を保存
    void SaveDeviceId(UserStatus userStatus)
    {
        // The device id is also kept in its own table: inserted when empty and rewritten only when
        // it differs.
        string work = SaveData.instance.oRMAccessDeviceId.GetDeviceId();
        if (string.IsNullOrEmpty(work))
        {
            SaveData.instance.oRMAccessDeviceId.InsertDeviceId(userStatus.deviceId);
        }
        else if (work != userStatus.deviceId)
        {
            SaveData.instance.oRMAccessDeviceId.UpdateDeviceId(userStatus.deviceId);
        }
    }

    // バグや規約違反での強制初期化
    public void LoadDataForcing()
    {
        // Puts the manager back into first-load state with the overwrite flag, so the load that
        // follows replaces local progress.
        LoadUserStatusFirst = true;
        overwrite = true;
        LoadUserStatus();

        // タイトル以外だったらタイトルにもどす
        string sceneName = SceneManager.GetActiveScene().name;
        // The loading scenes are left alone, because they lead to the title on their own.
        if (sceneName != "Start"
            && sceneName != "AssetBundleLoad"
            && sceneName != "Title")
        {
            AssetBundleLoadManager.LoadSceneToTitle();
        }
    }

    // ユーザーステータス保存失敗
    public void SaveUserStatusFailure(JsonOperation jo)
    {
    }

    // 猫ステータス保存成功
    void SaveCatStatusFinish(JsonOperation jo)
    {
    }

    // 猫ステータス保存失敗
    void SaveCatStatusFailure(JsonOperation jo)
    {
    }

    // 猫ステータス保存
    void UpdateCatStatus()
    {
        // 猫
        if (!catFlag)
        {
            // Without catFlag nothing below is sent, including furniture, city and event data.
            return;
        }
        // Flat list of alternating field names and values. Device id is the first pair, so a Count
        // above 2 later means at least one data pair was added.
        List<string> @params = new List<string>();
        @params.Add("device_id");
        @params.Add(Global.deviceId);
        List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        if (items != null && items.Count > 0)
        {
            string name = string.Empty;
            // Eleven fields per cat record.
            int max = 11;
            string[] val = new string[max];
            string parms = string.Empty;
            for (int i = 0, imax = items.Count; i < imax; i++)
            {
                if (items[i] == null)
                {
                    continue;
                }

                // Record separator; records are joined with '&' and fields with '_'.
                if (i != 0)
                {
                    parms += "&";
                }
                name = items[i].name;
                // The name goes through CheckIllegalReflect by ref before being sent.
                val[0] = UIInputCheckIllegal.CheckIllegalReflect(ref name);
                val[1] = items[i].state01.ToString(); //なでられた回数
                val[2] = items[i].state02.ToString(); //ごはんを食べた回数
                val[3] = items[i].state03.ToString(); //猫の個体番号
                val[4] = items[i].state04.ToString(); //かわいさ
                val[5] = items[i].state05.ToString(); //相性最高時間
                val[6] = items[i].state06.ToString(); //スキル発動時間
                val[7] = items[i].state07.ToString(); //スキル解放
                val[8] = items[i].item_id.ToString();
                val[9] = items[i].use_flag.ToString(); //出現状態
                val[10] = items[i].state08.ToString(); //ごきげん上下
                // Produces
                // name_strokes_meals_identity_scale_time5_time6_unlock_catId_useFlag_state08, in
                // the order of the array above.
                for (int j = 0; j < max; j++)
                {
                    // 名前
                    if (j == 0)
                    {
                        parms += val[j];
                    }
                    // なでられた回数
                    // ごはんを食べた回数
                    // 猫の個体番号
                    // かわいさ
                    // 相性最高時間
                    // スキル発動時間
                    // スキル解放
                    // 猫のID
                    // ステータス
                    // ごきげん上下
                    else
                    {
                        parms = parms + "_" + val[j];
                    }
                }
            }
            @params.Add("cat_state");
            @params.Add(parms);
        }

        // ユーザーステータス:家具データ_バグが消える原因になる
        UpdateFurnitureStatus(true, true, ref @params);

        // ユーザーステータス:都市開発データ
        SaveData.instance.SaveServerItemCityList(ref @params);

        // ユーザーステータス:都市イベントデータ
        UpdateEventStatus(ref @params);

        // All sections go out in one request, with the normal stage stars appended as
        // user_achieve.
        if (@params != null && @params.Count > 2)
        {
            @params.Add("user_achieve");
            @params.Add(SaveData.instance.JoinNormalStageStars());
            JsonOperation jo = JsonManager.Create(URL.UpdateJoinStatus, SaveCatStatusFinish, SaveCatStatusFailure, null, @params.ToArray());
            jo.Start();
        }
    }

    // ユーザーステータス:家具データ
    void UpdateFurnitureStatus(bool pack, bool allPack, ref List<string> @params)
    {
        // ユーザーステータス:家具データ_バグが消える原因になる
        UpdateItemStatus(ORMAccess.CategoryType.Building, string.Empty, true, pack, ref @params, "building");
        // Every category below is appended to the same list. With pack and allPack both true, as
        // UpdateCatStatus passes, no separate furniture request is made.
        UpdateItemStatus(ORMAccess.CategoryType.Maker, string.Empty, true, pack, ref @params, "maker");
        UpdateItemStatus(ORMAccess.CategoryType.Decoration, string.Empty, true, pack, ref @params, "decoration");
        UpdateItemStatus(ORMAccess.CategoryType.Interior, string.Empty, true, pack, ref @params, "interior");
        UpdateItemStatus(ORMAccess.CategoryType.Goods, string.Empty, true, pack, ref @params, "goods");
        UpdateItemStatus(ORMAccess.CategoryType.Shop, string.Empty, true, pack, ref @params, "shop");
        // Order and sale pass false for posUpdate, while the others pass true.
        UpdateItemStatus(ORMAccess.CategoryType.Order, string.Empty, false, pack, ref @params, "order");
        UpdateItemStatus(ORMAccess.CategoryType.Sale, string.Empty, false, pack, ref @params, "sale");
        UpdateItemStatus(ORMAccess.CategoryType.CatEffect, string.Empty, true, pack, ref @params, "cat_effect");

        // A separate furniture request is sent only when packing is requested without packing
        // everything.
        if (pack && !allPack)
        {
            JsonOperation jo = JsonManager.Create(URL.UpdateFurnitureStatus, SaveCatStatusFinish, SaveCatStatusFailure, null, @params.ToArray());
            jo.Start();
        }
    }

    // ユーザーステータス:家具データ
    void UpdateItemStatus(ORMAccess.CategoryType categoryType, string url, bool posUpdate, bool pack, ref List<string> paramsRef, string postName)
    {
        // Builds one '&'-joined string of ten '_' fields per row, the format SplitItemAsServer
        // reads back.
        List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList(categoryType);
        if (items != null && items.Count > 0)
        {
            string parms = string.Empty;
            for (int i = 0, imax = items.Count; i < imax; i++)
            {
                if (items[i] == null)
                {
                    continue;
                }

                // Depends on the row position, not on how many records were written.
                if (i != 0)
                {
                    parms += "&";
                }

                parms += items[i].item_id;
                parms = parms + "_" + items[i].state03; //個体番号
                parms = parms + "_" + items[i].use_flag; //使用状態
                parms = parms + "_" + items[i].state01; //X
                parms = parms + "_" + items[i].state02; //Y
                parms = parms + "_" + items[i].state08; //r 回転
                parms = parms + "_" + items[i].state06;
                parms = parms + "_" + items[i].state07;
                // Building rows send 0 in the state09 position, and other categories send their
                // stored value.
                if (categoryType == ORMAccess.CategoryType.Building)
                {
                    // 応急処置として0固定
                    parms += "_0";
                }
                else
                {
                    parms = parms + "_" + items[i].state09;
                }
                parms = parms + "_" + items[i].state10;
            }
            parms = parms.TrimEnd('_');

            // A category with no rows adds no name/value pair at all.
            if (!string.IsNullOrEmpty(parms))
            {
                paramsRef.Add(postName);
                paramsRef.Add(parms);
            }
        }
    }

    // ユーザーステータス:都市イベントデータ
    void UpdateEventStatus(ref List<string> paramsRef)
    {
        // Builds '/'-joined records of eventId&count&getInfo&highestRewardId. Example: two events
        // give "3&2&x&5/4&0&&0".
        List<Tbl_Event> list = SaveData.instance.oRMAccess.GetEventData();
        if (list == null || list.Count == 0)
        {
            return;
        }

        string parms = string.Empty;
        for (int i = 0, max = list.Count; i < max; i++)
        {
            if (i > 0)
            {
                parms += "/";
            }

            // イベントの持つ情報
            // 0.eventId
            // 1.count
            // 2.getInfo
            // 3.getDataRewardId
            parms += list[i].eventId;
            parms = parms + "&" + list[i].count;
            parms = parms + "&" + list[i].getInfo;
            // 0 when the event has no collected rewards; otherwise the largest reward id found.
            int rewardId = 0;
            List<Tbl_Event.GetData> getDataList = list[i].LoadGetData();
            if (getDataList != null && getDataList.Count > 0)
            {
                for (int j = 0, jmax = getDataList.Count; j < jmax; j++)
                {
                    if (rewardId < getDataList[j].rewardId)
                    {
                        rewardId = getDataList[j].rewardId;
                    }
                }
            }
            parms = parms + "&" + rewardId;
        }
        if (!string.IsNullOrEmpty(parms))
        {
            paramsRef.Add("city_event");
            paramsRef.Add(parms);
        }
    }

    // ユーザーステータス:家具データ
    void UpdateItemStatusJoin(ORMAccess.CategoryType categoryType, string url, bool posUpdate, ref List<string> paramsRef)
    {
        List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList(categoryType);
        if (items != null && items.Count > 0)
        {
            BuyDiamondWindow.Category category = BuyDiamondWindow.Category.Building + (int)categoryType - (int)ORMAccess.CategoryType.Building;
            string post = BuyDiamondWindow.GetItemPost(category);

                string parms = string.Empty;
                List<string> kvParams = new List<string>();
                kvParams.Add("device_id");
                kvParams.Add(Global.deviceId);
                kvParams.Add(post);
            
                for (int i = 0, max = items.Count; i < max; i++)
                {
                    if (items[i] == null)
                    {
                        continue;
                    }

                    if (items[i].state03 == 0)
                    {
				        parms += items[i].item_id + "_" + (items[i].use_flag + 1) + "_" + items[i].state01.ToString() + "_" + items[i].state02.ToString() + "_" + items[i].state05.ToString() + "&";
                    }
                }
                if (!string.IsNullOrEmpty(parms))
                {
                    parms = parms.TrimEnd('&');
                }

                kvParams.Add(parms);
                if (paramsRef == null)
                {
                    JsonOperation jo = JsonManager.Create(url, SaveCatStatusFinish,
                        SaveCatStatusFailure, null, kvParams.ToArray());
                    jo.Start();
                }
                else
                {
                    paramsRef.Add(post);
                    paramsRef.Add(parms);
                }
        }
    }

    // 広告
    void InitAdvertisement()
    {
        // Ad flags are requested by device and country; the response replaces adList as a whole.
        List<string> kvParams = new List<string>();

        kvParams.Add("device_id");
        kvParams.Add(Global.deviceId);
        kvParams.Add("country_code");
        kvParams.Add(Global.country);
        JsonOperation jo = JsonManager.Create(URL.LoadAdStatus, LoadAdvertisementFlagSuccess, LoadAdvertisementFlagFailure, null, kvParams.ToArray());
        jo.Start();
    }

    // 広告読み込み成功
    void LoadAdvertisementFlagSuccess(JsonOperation jo)
    {
        // Replaced, not merged; GetAdFlag reads this list.
        adList = jo.GetJson <AdList>();
    }

    /// <summary>
    /// Linear search returning the first entry with the id, or null when flags are not loaded yet
    /// or the id is absent.
    /// </summary>
    public AdList.Ad GetAdFlag(int id)
    {
        if (adList != null)
        {
            for (int i = 0; i < adList.adList.Length; i++)
            {
                if (adList.adList[i].id == id)
                {
                    return adList.adList[i];
                }
            }
        }
        return null;
    }

    // 広告読み込み失敗
    void LoadAdvertisementFlagFailure(JsonOperation jo)
    {
    }

    // 戻るボタン
    void AndroidBackButtonNeutral()
    {
        // Opens whatever address is stored in backButtonNeutralUrl.
        Application.OpenURL(backButtonNeutralUrl);
    }

    // ログイン
    void InitFirstLogin()
    {
        // ストーリーのフラグ立て直し
        NoLifeWindow.NoLifeFlag = false;
    }

    // ログイン処理開始時間
    public int startTime { get; private set; }

    // ログイン
    void InitUserLogin()
    {
        // ユーザーログイン数増加
        SaveData.instance.data.loginTotal++;

        // Whole seconds since the app started; SaveUserLogin subtracts this to get the session
        // length.
        startTime = (int)Time.realtimeSinceStartup;
    }

    // ログアウト
    void SaveUserLogin()
    {
        // プレイ時間記録
        SaveData.instance.data.playTime += (int)Time.realtimeSinceStartup - startTime;
        // logoutTime is written only after InitChancePoint has run; otherwise the older timestamp
        // stays, so the next catch-up covers the whole gap.
        if (initChancePoint)
        {
            SaveData.instance.data.logoutTime = DateTime.Now.Ticks;
        }
        // Local save happens before the request, so the session is recorded even if the request
        // fails.
        SaveData.instance.SaveOtherData();

        // ログイン情報送信
        JsonOperation jo = JsonManager.Create(URL.InsertUserLogin, SaveUserLoginSuccess,
            SaveUserLoginFailure, null, new string[] {
                    "device_id", Global.deviceId,
                    "total_playtime", ((int)Time.realtimeSinceStartup - startTime).ToString(),
                    "user_value01", SaveData.instance.loginStrokeNum.ToString(),
                    "user_value02", SaveData.instance.loginEatNum.ToString(),
                    "app_ver", Post.AppVer });
        // Reports the session length and this session's stroke and meal counts.
        jo.Start();

        // Counters are reset after sending, so each report covers one session.
        SaveData.instance.loginStrokeNum = 0;
        SaveData.instance.loginEatNum = 0;
    }

    // ログイン情報送信成功
    void SaveUserLoginSuccess(JsonOperation jo)
    {
    }

    // ログイン情報送信失敗
    void SaveUserLoginFailure(JsonOperation jo)
    {
    }

    // お知らせ：指定した日数の間表示しない
    public static int NewsLaterDay
    {
        // 0 when unset. The news check treats any value above 0 as a reason to skip the news
        // dialog; nothing in this class lowers it again.
        get { return PlayerPrefs.GetInt(NewsLaterDayKey, 0); }
        set { PlayerPrefs.SetInt(NewsLaterDayKey, value); }
    }

    // つぶやきダイアログ
    void InitInformationDailog()
    {
        // Must run before the first dialog is laid out, because the dialog code moves these
        // buttons and later restores them from the saved values.
        positivePos = informationDialogPositiveObject.transform.localPosition;
        negativePos = informationDialogNegativeObject.transform.localPosition;

        if (informationBackground != null)
        {
            informationBackgroundHeight = informationBackground.height;
        }
        if (informationFrame != null)
        {
            informationFrameHeight = informationFrame.height;
        }
    }

    // つぶやきダイアログを開く
    public void OpenInformationDialog(int dispType)
    {
        Debug.Log("OpenInformationDialog");

        // 一度呼ばれたらもう呼ばない
        if (incentiveMessageEndFlags[dispType])
        {
            // Repeated requests for a type end here. A dispType outside 0 to Max-1 throws on the
            // array index.
            return;
        }

        // フラグを立てる
        incentiveMessageEndFlags[dispType] = true;

        // ダイアログの種類を記録する
        incentiveDispType = dispType;

        // ダイアログ読み込み開始
        List<string> kvParams = new List<string>();
        // Request body: device id, lower-case country code and the numeric display type.
        kvParams.Add("device_id");
        kvParams.Add(Global.deviceId);
        kvParams.Add("country_code");
        kvParams.Add(Global.country.ToLower());
        kvParams.Add("disp_type");
        kvParams.Add(incentiveDispType.ToString());
        JsonOperation jo = JsonManager.Create(URL.LoadIncentiveFlgResource, LoadIncentiveFlagSuccess, LoadIncentiveFlagFailure, null, kvParams.ToArray());
        jo.Start();
    }

    // お知らせダイアログ更新
    void UpdateInformationDialog()
    {
        // Opens the dialog on the frame the timer crosses zero, then stays idle until the timer is
        // set again.
        if (dialogOpenTimer > 0f)
        {
            dialogOpenTimer -= Time.deltaTime;
            if (dialogOpenTimer <= 0f)
            {
                // ダイアログを開く
                informationDialog.Open();
            }
        }
    }

    // 読み込み出来たらお知らせ起動チェック
    void LoadIncentiveFlagSuccess(JsonOperation jo)
    {
        Debug.Log("LoadIncentiveFlagSuccess");

        // サーバーから情報を受け取る
        incentiveFlag = jo.GetJson <IncentiveFlag>();

        // With no entries for this type, the chain moves on: version check requests news, and news
        // requests rating.
        if (incentiveFlag == null || incentiveFlag.incentive_list == null || incentiveFlag.incentive_list.Length <= 0)
        {
            CheckLatestVersion(incentiveDispType == (int)IncentiveParamsType.TitleVerCheck, incentiveDispType == (int)IncentiveParamsType.TitleNews);
            return;
        }

        IncentiveFlag.Attribute attribute = null;
        IncentiveFlag.Attribute attributeResult = null;
        // Reset for this response, so a failed search leaves the button handlers without a valid
        // entry.
        attributeIndex = -1;
        // Shows the first active entry that passes every check. For ordinary types a failing entry
        // moves to the next one; for version-check and news types CheckLatestVersion requests the
        // next type and the method returns.
        for (int i = 0; i < incentiveFlag.incentive_list.Length; i++)
        {
            attribute = null;

            // ダイアログの起動フラグを見て起動する
            if (incentiveFlag.incentive_list[i].activeFlg == 1)
            {
                attribute = incentiveFlag.incentive_list[i];

                // The two title types share the special paths below: they skip the stage and
                // training gates and chain to the next type when skipped.
                bool verCheck = attribute.dispType == (int)IncentiveParamsType.TitleVerCheck;
                bool newsCheck = attribute.dispType == (int)IncentiveParamsType.TitleNews;

                // インフォメーション
                if (informationCheckObject != null)
                {
                    // The "don't show" checkbox and the close button appear only on news dialogs.
                    informationCheckObject.SetActive(newsCheck);
                    if (informationDialogCloseObject != null)
                    {
                        informationDialogCloseObject.SetActive(newsCheck);
                    }

                    if (newsCheck)
                    {
                        if (informationCheckSprite != null)
                        {
                            informationCheckSprite.alpha = 0;
                        }
                        if (informationCheckLabel != null)
                        {
                            // The label ends with the number of days, the value of
                            // NewsLaterDayDefault.
                            informationCheckLabel.text = LocalizationCustom.Get("642", LocalizationCustom.LocalizeType.Normal) + NewsLaterDayDefault;
                        }
                        if (informationBackground != null)
                        {
                            // News dialogs use fixed heights of 275 and 128; other dialogs get
                            // back the heights captured at start.
                            informationBackground.SetDimensions(informationBackground.width, 275);
                        }
                        if (informationFrame != null)
                        {
                            informationFrame.SetDimensions(informationFrame.width, 128);
                        }

                        // A stored NewsLaterDay suppresses news, and the chain continues to the
                        // rating dialog.
                        if (NewsLaterDay > 0)
                        {
                            if (CheckLatestVersion(verCheck, newsCheck))
                            {
                                continue;
                            }
                            return;
                        }
                    }
                    else
                    {
                        if (informationBackground != null)
                        {
                            informationBackground.SetDimensions(informationBackground.width, informationBackgroundHeight);
                        }
                        if (informationFrame != null)
                        {
                            informationFrame.SetDimensions(informationFrame.width, informationFrameHeight);
                        }
                    }
                }

                // 起動する間隔のチェック
                if (attribute.intervalVolume > 0 && SaveData.instance.data.loginTotal % attribute.intervalVolume != 0)
                {
                    // Shown only on logins that are multiples of intervalVolume. Example with
                    // intervalVolume 3: login 7 leaves remainder 1 and is skipped, login 9 passes.
                    if (CheckLatestVersion(verCheck, newsCheck))
                    {
                        continue;
                    }
                    return;
                }

                // ダイアログ起動判定をする
                // 一回起動ならばIDを照らし合わせチェック
                if (attribute.isOneTimeOnly == -1)
                {
                    // A one-time entry (isOneTimeOnly -1) that was already answered with OK or No
                    // is skipped.
                    if (SaveData.instance.GetDialogOkIdList(attribute.id))
                    {
                        if (CheckLatestVersion(verCheck, newsCheck))
                        {
                            continue;
                        }
                        return;
                    }
                    if (SaveData.instance.GetDialogNoIdList(attribute.id))
                    {
                        if (CheckLatestVersion(verCheck, newsCheck))
                        {
                            continue;
                        }
                        return;
                    }
                }
                // インフォメーション以外
                if (!verCheck && !newsCheck)
                {
                    // 上記を行った時起動済みの物を調べる
                    int param = SaveData.instance.data.incentiveParam;
                    int work = attribute.id - 1;
                    int incentiveParam = 1;
                    if (attribute.isOneTimeOnly == -1 && work >= 0)
                    {
                        for (int j = 0; j < work; j++)
                        {
                            // incentiveParam becomes 10 to the power (id - 1), selecting the
                            // decimal digit that belongs to this dialog id. Example: id 3 gives
                            // 100.
                            incentiveParam *= needStage;
                        }
                        if (param >= incentiveParam)
                        {
                            // Example: param 1203 and id 3 give 1203 / 100 = 12, and the digit
                            // tested is 12 % 10 = 2.
                            param /= incentiveParam;
                            if (param % needStage == (int)Global.YesNo.Yes)
                            {
                                if (CheckLatestVersion(verCheck, newsCheck))
                                {
                                    continue;
                                }
                                return;
                            }
                        }
                    }
                }

                // ダイアログ起動タイミングを調べる
                if (verCheck)
                {
                    // バージョンチェックは残りステージに関わらず起動
                    if (attribute.intervalType <= 78)
                    {
                        // スルーする
                        if (CheckLatestVersion(verCheck, newsCheck))
                        {
                            // Entries whose intervalType is 78 or less are skipped, the same
                            // literal that SaveUserStatus sends first.
                            continue;
                        }
                        return;
                    }
                    // Version-check dialogs react through the version-check touch handler, and
                    // every other dialog uses the normal one.
                    positiveMessage.onClickFlag = false;
                    positiveMessageVerCheck.onClickFlag = true;
                }
                else if (newsCheck)
                {
                    // お知らせは残りステージに関わらず起動
                    if (attribute.intervalType <= 78)
                    {
                        // スルーする
                        if (CheckLatestVersion(verCheck, newsCheck))
                        {
                            continue;
                        }
                        return;
                    }
                    positiveMessage.onClickFlag = true;
                    positiveMessageVerCheck.onClickFlag = false;
                }
                // トレーニングならば
                else if (attribute.dispType == (int)IncentiveParamsType.TrainingLevelUp)
                {
                    // ステージは残りステージ０で起動
                    if (attribute.intervalType >= TrainingLevelManager.ChangeLevelNum())
                    {
                        // スルーする
                        if (CheckLatestVersion(verCheck, newsCheck))
                        {
                            // Training dialogs appear once the training level exceeds
                            // intervalType. Example: intervalType 4 shows at level 5 and later.
                            continue;
                        }
                        return;
                    }
                    positiveMessage.onClickFlag = true;
                    positiveMessageVerCheck.onClickFlag = false;
                }
                else
                {
                    // ステージは指定したステージ前起動
                    if (attribute.intervalType >= SaveData.instance.data.stageStars.Count)
                    {
                        // スルーする
                        if (CheckLatestVersion(verCheck, newsCheck))
                        {
                            // Stage dialogs appear once the count of stages with stars exceeds
                            // intervalType.
                            continue;
                        }
                        return;
                    }
                    positiveMessage.onClickFlag = true;
                    positiveMessageVerCheck.onClickFlag = false;
                }


                // The first passing entry wins; later entries are not examined.
                attributeResult = attribute;

                attributeIndex = i;
                break;
            }
        }

        if (attributeResult == null || attributeIndex < 0)
        {
            return;
        }

        // ダイアログを開く
        informationDialogTitle.text = attributeResult.title;
        // Buttons are first moved back to their saved positions, because a previous single-button
        // dialog may have moved one of them to x = 0.
        informationDialog.text = attributeResult.message;
        informationDialogPositiveObject.transform.localPosition = positivePos;
        informationDialogNegativeObject.transform.localPosition = negativePos;

        // OKボタンのテキストが無かったら非表示にして左側に寄せる
        if (string.IsNullOrEmpty(attributeResult.textOk) || attributeResult.textCode == (int)Global.ButtonCode.NegaOnly)
        {
            // With no OK text, or NegaOnly, the OK button is hidden and the other button is
            // centred at x = 0.
            informationDialogPositiveObject.SetActive(false);
            Vector3 pos = informationDialogNegativeObject.transform.localPosition;
            pos.x = 0f;
            informationDialogNegativeObject.transform.localPosition = pos;
        }
        else
        {
            informationDialogPositiveObject.SetActive(true);
            informationDialogPositiveLabel.text = attributeResult.textOk;
        }
        // Noボタンのテキストが無かったら非表示にして右側に寄せる
        if (string.IsNullOrEmpty(attributeResult.textNg) || attributeResult.textCode == (int)Global.ButtonCode.PosiOnly)
        {
            // PosiOnly, or empty No text, hides the No button and centres OK.
            informationDialogNegativeObject.SetActive(false);
            Vector3 pos = informationDialogPositiveObject.transform.localPosition;
            pos.x = 0f;
            informationDialogPositiveObject.transform.localPosition = pos;
        }
        else
        {
            informationDialogNegativeObject.SetActive(true);
            informationDialogNegativeLabel.text = attributeResult.textNg;
        }
        // On news dialogs the close button is active, and both answer buttons are hidden whatever
        // their texts say.
        if (informationDialogCloseObject.activeSelf)
        {
            informationDialogPositiveObject.SetActive(false);
            informationDialogNegativeObject.SetActive(false);
        }

        // ダイアログ開始
        if ((!string.IsNullOrEmpty(attributeResult.textOk) && attributeResult.textCode != (int)Global.ButtonCode.NegaOnly) ||
            (!string.IsNullOrEmpty(attributeResult.textNg) && attributeResult.textCode != (int)Global.ButtonCode.PosiOnly))
        {
            // Opens only when at least one button text is usable, and then waits for the title
            // scene.
            StartCoroutine(OpenInformation());
        }
    }

    IEnumerator OpenInformation()
    {
        // The dialog can be decided during loading; it appears the first frame the Title scene is
        // active.
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == "Title");
        informationDialog.Open();
    }

    // 読み込み出来なかったら
    void LoadIncentiveFlagFailure(JsonOperation jo)
    {
        Debug.Log("LoadIncentiveFlagFailure");
        // A failed request ends the chain for this type, because its flag was already raised.
        jo.DebugLog();
    }

    /// <summary>
    /// Tells the caller what to do with a skipped entry. Ordinary types return true, so the caller
    /// tries the next entry; version check requests news and news requests rating, returning false
    /// so the caller stops.
    /// </summary>
    bool CheckLatestVersion(bool verCheck, bool newsCheck)
    {
        if (verCheck)
        {
            OpenInformationDialog((int)IncentiveParamsType.TitleNews);
            return false;
        }
        if (newsCheck)
        {
            OpenInformationDialog((int)IncentiveParamsType.TitleRate);
            return false;
        }
        return true;
    }

    // お知らせの種類
    public enum IncentiveParamsType
    {
        /// <summary>
        /// The numeric values are sent as disp_type and index incentiveMessageEndFlags, so
        /// reordering them changes both.
        /// </summary>
        TitleRate,
        StageStartRate,
        StageResultRate,
        TitleVerCheck,
        TitleNews,
        TrainingLevelUp,

        Max
    }

    // お知らせ：ボタン
    void CheckNewsLater()
    {
        // Flips the news "later" choice and shows the tick sprite only while it is on.
        newsLater = !newsLater;
        if (informationCheckSprite != null)
        {
            informationCheckSprite.alpha = newsLater ? 1f : 0f;
        }
    }
    /// <summary>
    /// Only news dialogs store the choice, writing the default days plus one when the box is
    /// ticked.
    /// </summary>
    void SetNewsLater(int dispType)
    {
        if (dispType == (int)IncentiveParamsType.TitleNews)
        {
            if (newsLater)
            {
                NewsLaterDay = NewsLaterDayDefault + 1;
            }
        }
    }
    // ダイアログボタンが押された時

    // お知らせ：ＯＫボタン
    void InformationDialogPositive()
    {
        // Records the answer, grants the entry's reward and opens its URL; it assumes
        // attributeIndex points to the entry that was shown.
        IncentiveFlag.Attribute flag = incentiveFlag.incentive_list[attributeIndex];

        // フラグを記録
        if (flag.isOneTimeOnly == -1)
        {
            // One-time entries are remembered as accepted, so the check in
            // LoadIncentiveFlagSuccess skips them later.
            SaveData.instance.SaveDialogOkIdList(flag.id, true);
        }

        int param = SaveData.instance.data.incentiveParam;
        int work = flag.id - 1;
        int incentiveParam = 1;
        // Sets this id's decimal digit. Example for id 2 (step 10): param 5 is below 10, so 10 is
        // added, giving 15. With param 15, 15 / 10 % 10 = 1 is compared with YesNo.No to decide
        // whether to add again.
        if (work >= 0)
        {
            for (int i = 0; i < work; i++)
            {
                incentiveParam *= needStage;
            }
            // 起こった処理を記録する
            if (param >= incentiveParam)
            {
                param /= incentiveParam;
                if (param % needStage == (int)Global.YesNo.No)
                {
                    SaveData.instance.data.incentiveParam += incentiveParam;
                }
            }
            else
            {
                SaveData.instance.data.incentiveParam += incentiveParam;
            }
        }

        // サーバーからのインセンティブを付与する
        switch (flag.incentiveType)
        {
            // incentiveType selects the reward: 1 continues, 2 hammers, 3 chance points, 21
            // diamonds; any other value grants nothing.
            case 1:
                SaveData.instance.data.continuePoint += flag.incentiveVolume;
                break;
            case 2:
                SaveData.instance.data.hammerPoint += flag.incentiveVolume;
                break;
            case 3:
                SaveData.instance.data.chancePoint += flag.incentiveVolume;
                break;
            case 21:
                SaveData.instance.data.diamondPoint += flag.incentiveVolume;
                break;
        }

        // 入力されたURLを開く
        Application.OpenURL(flag.url);

        // Runs after the reward and URL steps, so the news "later" choice is stored whichever
        // button was used.
        SetNewsLater(flag.dispType);
    }

    // お知らせ：空ボタン
    void InformationDialogNeutral()
    {
    }

    // お知らせ：Ｎｏボタン
    void InformationDialogNegative()
    {
        IncentiveFlag.Attribute flag = incentiveFlag.incentive_list[attributeIndex];

        // フラグを記録
        if (flag.isOneTimeOnly == -1)
        {
            // One-time entries answered No are remembered separately from OK answers.
            SaveData.instance.SaveDialogNoIdList(flag.id);
        }

        SetNewsLater(flag.dispType);
    }

    // 猫ステータス
    public enum CatStatusType
    {
        Name,
        Stroke,
        Eat,
        Max
    }

    // 価格の通貨 (Mst_Building.money_type)
    public enum MoneyType
    {
        Coin = 0,
    }

    // 効果音: the names of SoundManager's effects. PlaySound components parse their soundName into
    // one, so only the names matter; None is what a component without a name keeps.
    public enum SoundType
    {
        None = 0,
        AnimalCatch, AnimalRelease, BigStuffedToy, Bomb, Box, BuildingComplete, BuildingFinish,
        BuildingHarvest, ChangeShopCategory, CityLevelUp, Clock, CropHarvest, CropPlanting, Damage,
        Do, Do_High, EnemyExplosion, Fa, FatHouse, FoodHarvest, Gacha, GetExp, HeartSound, La,
        LevelUp, LineRelease, LoginBonus, Mi, MusicBox, OrangeCatDoll, Piano, Rainbow, Re, Santa,
        SantaCatDoll, SetFood, Si, Sol, StageOpen, Star, TimeCountDown, TouchSound, TrainingLevelUp,
        TreeConstruction, TreeFinish, TreeHarvest, UseDiamond,
    }

    // 効果音再生
    public void PlaySound(SoundType soundType, bool checkIsPlay)
    {
        // None is ignored; any other name goes to SoundManager together with checkIsPlay.
        if (soundType == SoundType.None)
        {
            return;
        }
        SoundManager.PlaySE(soundType.ToString(), checkIsPlay);
    }

    // Notification
    void SetNotification()
    {
        // Clears every pending notification first, so each pause replaces the schedule instead of
        // adding to it.
        InitNotification();

        if (Parameters == null && Parameters.Length <= 0)
        {
            return;
        }

        // 00
        Parameter work = Parameters[0];
        // Entry 0 (chance points full) applies only when notificationFlag is false and points are
        // below the cap.
        if (work != null && !SaveData.instance.data.notificationFlag)
        {
            // 前回は放置かつチャンスポイントがMAX以下
            if (SaveData.instance.data.chancePoint < 5 + SaveData.instance.data.addChance)
            {
                // チャンスポイントログが回復するまでの残り秒数
                float work2 = 5 + SaveData.instance.data.addChance - SaveData.instance.data.chancePoint - 1;
                // Seconds until the cap: the remaining full spans plus the running timer. Example
                // with cap 5, 2 points and 600 s left: (5 - 2 - 1) × 1800 + 600 = 4200 s, or
                // 4,200,000 ms.
                work2 *= challengeStageSpan;
                work2 += SaveData.instance.data.addChanceTimer;
                long timeMilli = (long)(work2 * 1000f);
                Cross.Android.Notification.SetNotificationSchedule(work.id, LocalizationCustom.Get(work.ticker, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.title, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.text, LocalizationCustom.LocalizeType.Normal), timeMilli);
            }
        }
        // The index checks stop early if the parameter table has fewer entries.
        if (Parameters.Length <= 1)
        {
            return;
        }

        // 01
        work = Parameters[1];
        // Entries 1 and 2 use the delay stored in their Parameter together with its time value,
        // and need push notifications to be enabled.
        if (work != null && SaveData.instance.data.pushNotificationFlag)
        {
            Cross.Android.Notification.SetNotificationSchedule(work.id, LocalizationCustom.Get(work.ticker, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.title, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.text, LocalizationCustom.LocalizeType.Normal), work.when, work.time);
        }
        if (Parameters.Length <= 2)
        {
            return;
        }

        // 02
        work = Parameters[2];
        if (work != null && SaveData.instance.data.pushNotificationFlag)
        {
            Cross.Android.Notification.SetNotificationSchedule(work.id, LocalizationCustom.Get(work.ticker, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.title, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.text, LocalizationCustom.LocalizeType.Normal), work.when, work.time);
        }

        // 03 04 05
        SetHarvestNotification(3, SaveData.HarvestNotificationType.Cool, ORMAccess.CategoryType.Building,
            SaveData.instance.GetCareBuildingItemRestTime());
        // Entries 3 to 5 use the remaining harvest time of each building kind, subject to that
        // kind's own notification setting.
        SetHarvestNotification(4, SaveData.HarvestNotificationType.Kitchen, ORMAccess.CategoryType.Maker,
            SaveData.instance.GetMakerBuildingItemRestTime((int)Global.MakerBuildingCategory.Kitchen));
        SetHarvestNotification(5, SaveData.HarvestNotificationType.Planter, ORMAccess.CategoryType.Maker,
            SaveData.instance.GetMakerBuildingItemRestTime((int)Global.MakerBuildingCategory.Planter));

        if (Parameters.Length <= 6)
        {
            return;
        }

        // 06
        work = Parameters[6];
        // The baby-care entry applies only while the care type is 0 and rest time remains.
        if (work != null && SaveData.instance.data.babyNotificationFlag)
        {
            if (SaveData.instance.data.babyCareType == 0 && SaveData.instance.data.babyRestTime > 0)
            {
                // 残り秒数
                float diffTime = SaveData.instance.data.babyRestTime;
                long timeMilli = (long)(diffTime * 1000f);
                Cross.Android.Notification.SetNotificationSchedule(work.id, LocalizationCustom.Get(work.ticker, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.title, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.text, LocalizationCustom.LocalizeType.Normal), timeMilli);
            }
        }
    }

    void SetHarvestNotification(int index, SaveData.HarvestNotificationType harvestNotificationType, ORMAccess.CategoryType categoryType, float restTime)
    {
        // An index beyond the table does nothing.
        if (Parameters.Length <= index)
        {
            return;
        }

        Parameter work = Parameters[index];
        // Waits shorter than RestTimeMin (300 s) are not scheduled. Example: 299 s is skipped,
        // while 600 s becomes 600,000 ms.
        if (work != null && SaveData.instance.GetHarvestNotification(harvestNotificationType) && restTime >= RestTimeMin && restTime > 0)
        {
            long timeMilli = (long)(restTime * 1000f);
            Notification.SetNotificationSchedule(work.id, LocalizationCustom.Get(work.ticker, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.title, LocalizationCustom.LocalizeType.Normal), LocalizationCustom.Get(work.text, LocalizationCustom.LocalizeType.Normal), timeMilli);
        }
    }

    /// <summary>
    /// Cancels every notification and then each known id one by one; it runs at start, on resume
    /// and before every rescheduling.
    /// </summary>
    void InitNotification()
    {
        // ローカルプッシュキャンセル
        Cross.Android.Notification.CancelNotificationAll();
        for (int i = 0, max = Parameters.Length; i < max; i++)
        {
            if (Parameters[i] == null)
            {
                continue;
            }
            Cross.Android.Notification.CancelNotificationSchedule(Parameters[i].id);
        }
    }

    // ローカルプッシュパラメータ
    private readonly Parameter[] Parameters = new Parameter[]
    {
        // 常設調教猫の空腹残り時間 15時間
        new Parameter((int)SaveData.LocalPushNoticeType.HamsterTimer, "620",
            "39", "620", 0),
        // 夜通し放置 3日
        new Parameter((int)SaveData.LocalPushNoticeType.FurnitureRecoveryLvUp, "621",
            "39", "621", PlayNowTime),
        // ロングプレイ支援
        new Parameter((int)SaveData.LocalPushNoticeType.LongPlaySupport, "622",
            "39", "622", MorePlayNowTime),
        // スケジュール通知
        // 猫の状態表示 クール
        new Parameter((int)SaveData.LocalPushNoticeType.Alert, "749",
            "39", "749", 0),
        // 猫の状態表示 キッチン
        new Parameter((int)SaveData.LocalPushNoticeType.Alert, "750",
            "39", "750", 0),
        // 猫の状態表示 プランター
        new Parameter((int)SaveData.LocalPushNoticeType.Alert, "751",
            "39", "751", 0),
        // 赤ちゃんの休憩残り時間
        new Parameter((int)SaveData.LocalPushNoticeType.BabyNursery, "922",
            "39", "922", 0),
    };

    // Tweet
    void OpenTwitter()
    {
    }

    // 言語
    public bool SettingInitLanguageFlag
    {
        // Only the key's presence counts; the setter writes Yes or deletes the key.
        get { return PlayerPrefs.HasKey(settingInitLanguageFlagKey); }
        // Setting false deletes the key, so InitLanguage will pick the language again on the next
        // start.
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(settingInitLanguageFlagKey, (int)Global.YesNo.Yes);
            }
            else
            {
                PlayerPrefs.DeleteKey(settingInitLanguageFlagKey);
            }
        }
    }

    // 言語設定
    void InitLanguage()
    {
        // Runs once per install; later starts keep whatever LocalizationCustom has stored.
        if (SettingInitLanguageFlag)
        {
            return;
        }
        SettingInitLanguageFlag = true;
        // Normal text and button text are set separately, each with its own PlayerPrefs key.
        SetLanguage(LocalizationCustom.LocalizeType.Normal, settingLanguageKey);
        SetLanguage(LocalizationCustom.LocalizeType.Button, settingButtonLanguageKey);
    }

    /// <summary>
    /// With no saved choice the language follows the country code. With a saved choice, only "jp"
    /// and "us" honour it; "cn" and "tw" get their fixed languages, and every other country gets
    /// English.
    /// </summary>
    void SetLanguage(LocalizationCustom.LocalizeType type, string key)
    {
        // An empty country code leaves the language unchanged.
        if (string.IsNullOrEmpty(Global.country))
        {
            return;
        }
        if (!PlayerPrefs.HasKey(key))
        {
            // Country codes are compared in lower case, so "JP" and "jp" behave the same.
            if (Global.country.ToLower() == "jp")
            {
                LocalizationCustom.SetLanguage("Japanese", type);
            }
            else if (Global.country.ToLower() == "us")
            {
                LocalizationCustom.SetLanguage(DefaultLanguage, type);
            }
            else if (Global.country.ToLower() == "cn")
            {
                LocalizationCustom.SetLanguage("Chinese", type);
            }
            else if (Global.country.ToLower() == "tw")
            {
                LocalizationCustom.SetLanguage("Taiwan", type);
            }
            else
            {
                LocalizationCustom.SetLanguage(DefaultLanguage, type);
            }
        }
        else
        {
            if (Global.country.ToLower() == "jp" || Global.country.ToLower() == "us")
            {
                //PlayerPrefsは必ず使用できる
                int point = PlayerPrefs.GetInt(key);

                if (point == (int)Global.LanguageFlg.Japanese)
                {
                    LocalizationCustom.SetLanguage("Japanese", type);
                }
                else if (point == (int)Global.LanguageFlg.English)
                {
                    LocalizationCustom.SetLanguage(DefaultLanguage, type);
                }
                else
                {
                    LocalizationCustom.SetLanguage(DefaultLanguage, type);
                }
            }
            else if (Global.country.ToLower() == "cn")
            {
                LocalizationCustom.SetLanguage("Chinese", type);
            }
            else if (Global.country.ToLower() == "tw")
            {
                LocalizationCustom.SetLanguage("Taiwan", type);
            }
            else
            {
                LocalizationCustom.SetLanguage(DefaultLanguage, type);
            }
        }
    }

    /// <summary>
    /// Localized button text for the tweet button.
    /// </summary>
    public string GetTweetButtonLabel()
    {
        return LocalizationCustom.Get("460", LocalizationCustom.LocalizeType.Button);
    }

    // ステージロック

    void InitStagePlayLockTimer()
    {
    }
    void UpdateStagePlayLockTimer()
    {
    }

    // おしまいボタンクリック
    public void Finish()
    {
        // Public hook for a finish button; it runs the same save-and-quit path as ApplicationQuit.
        ApplicationQuit();
    }


    // TapJoy受け取り通知表示
    public void OpenTapJoyMessage(int tapPoints)
    {
        // The title is built from three localized strings; the body shows the amount, such as
        // "x50".
        tapJoyMessageObject.SetActive(true);
        tapJoyMessageWindowTitle.text = LocalizationCustom.Get("407", LocalizationCustom.LocalizeType.Normal) +
            LocalizationCustom.Get("49", LocalizationCustom.LocalizeType.Normal) +
            LocalizationCustom.Get("408", LocalizationCustom.LocalizeType.Normal);
        tapJoyMessageWindow.text = "x" + tapPoints;
        tapJoyMessageWindow.openFlag = true;
    }

    // TapJoy受け取り通知終了
    public void FinishTapJoyMessage()
    {
        tapJoyMessageObject.SetActive(false);
    }


    // アプリ流入専用のプロモーション
    void InitReferrerAd()
    {
        // -1 means the referrer is not known yet, so the load waits for InstallReferrer's save
        // event.
        int type = InstallReferrer.LoadType();
        if (type == -1)
        {
            // Removing before adding keeps a single subscription even if InitReferrerAd runs
            // again.
            InstallReferrer.SaveEvent -= LoadAdReffereType;
            InstallReferrer.SaveEvent += LoadAdReffereType;
        }
        else
        {
            // A known referrer type triggers the server lookup right away.
            LoadAdReffereType(type);
        }
    }

    void LoadAdReffereType(int referrerType)
    {
        // Requests the server's list of promoted referrer types for this device.
        JsonOperation jo = JsonManager.Create(URL.LoadAdReferrerType, LoadAdReffereTypeSuccess, LoadAdReffereTypeFailure, null, new string[] {
            "device_id", Global.deviceId });
        jo.Start();
    }

    void LoadAdReffereTypeSuccess(JsonOperation jo)
    {
        AdReferrerType adReferrerType = jo.GetJson <AdReferrerType>();

        // Unsubscribes and resets the stored type, so the lookup is not triggered again.
        InstallReferrer.SaveEvent -= LoadAdReffereType;
        InstallReferrer.ResetType();

        if (adReferrerType == null || adReferrerType.referrerTypeList == null || adReferrerType.referrerTypeList.Length <= 0)
        {
            return;
        }

        // The first listed type that matches the install referrer starts the interstitial; later
        // matches are ignored.
        for (int i = 0, max = adReferrerType.referrerTypeList.Length; i < max; i++)
        {
            if (InstallReferrer.ReferrerType == adReferrerType.referrerTypeList[i].referrerType)
            {
                adReferrerFlag = true;
                referrerInterstitial.gameObject.SetActive(true);
                referrerInterstitial.Play(((result) =>
                {
                    if (result)
                    {
                        // A successful show sets backbuttonAdFlag, and either result is passed to
                        // ReferrerInterstitialResult.
                        backbuttonAdFlag = true;
                    }
                    ReferrerInterstitialResult(result);
                }));
                break;
            }
        }
    }

    /// <summary>
    /// Only a failure changes anything: both referrer flags are cleared.
    /// </summary>
    public void ReferrerInterstitialResult(bool result)
    {
        if (!result)
        {

            adReferrerFlag = false;
            backbuttonAdFlag = false;
        }
    }

    void LoadAdReffereTypeFailure(JsonOperation jo)
    {
    }

    /// <summary>
    /// Response of the user-status save, read in SaveUserStatusFinish; field names match the
    /// server's JSON keys.
    /// </summary>
    [Serializable]
    public class UserStatus
    {
        public int user_id;
        public string deviceId;
        public string user_name;
        public string user_state01; //ClearStage
        public string user_state02; //TotalTime
        public string user_state03;
        public string user_state04;
        public string user_state05; //ClearCampaign
        public int user_state09; //Badge
        public string resistered_id;
        /// <summary>
        /// 1 means the server deleted this user's data, which triggers LoadDataForcing.
        /// </summary>
        public int delete_flg;
        /// <summary>
        /// 1 marks the first save for this device, which raises FirstUserFlag.
        /// </summary>
        public int isFirst;
        public int isSpAd;

        public bool status;
        public bool eof;
    }

    // ユーザードリブン
    // 猫とアイテム
    public class UserStatusItems
    {
        /// <summary>
        /// Response of LoadUserStatusJewel12. Stage strings hold one digit per stage, and item and
        /// event strings use the delimited formats that the Split methods parse.
        /// </summary>
        public string userAchieve;
        public string userItems;

        public string userEvent;
        public string userDifficult;
        public string userComment;
        public string extensionFloor;

        public bool status;

        public CatState[] userCats;
        public string[] c1Array;
        public int[] c2Array;
        public int[] c3Array;

        public string building;
        public string maker;
        public string decoration;
        public string interior;
        public string goods;
        public string post;
        public string shop;
        public string order;
        public string sale;
        public string catEffect;
        public CityItem cityItem;
        public string cityEvent;

        public bool eof;

        /// <summary>
        /// One cat as the server returns it; the st fields map in order onto LoadCatAsServer's
        /// parameters.
        /// </summary>
        public class CatState
        {
            public string name;
            public int st01; //なでられた回数
            public int st02; //ごはんを食べた回数
            public int st03; //猫の個体番号
            public int st04; //かわいさ
            public int st05; //相性最高時間
            public int st06; //スキル発動時間
            public int st07; //スキル解放
            public int st08; //ごきげん上下
            /// <summary>
            /// Cat id; 0 or less makes LoadCatAsServer skip the entry.
            /// </summary>
            public int no; //猫のID
            public int useFlag; //ステータス
        }

        // 都市開発データ
        public class CityItem
        {
            /// <summary>
            /// Each list is handed unchanged to SaveData.RestoreItemCityList for its category.
            /// </summary>
            public string cityPlant;
            public string cityFood;
            public string cityRecipe;
            public string cityCollection;
            public string cityCollectionRank;
            public string cityFeatherToy;
            public string cityMission;

            public string trainReward;
        }
    }

    [Serializable]
    public class AdList
    {
        /// <summary>
        /// Ad flag entries returned by the ad-status request and searched by id in GetAdFlag.
        /// </summary>
        public Ad[] adList;

        [Serializable]
        public class Ad
        {
            public int id;
            public int appearanceId;
            public int percentage;
            public int state01;
            public int state02;
            public int state03;
            public int state04;
            public int state05;
            public int state06;
            public string string01;
            public string string02;
        }
    }

    [Serializable]
    public class IncentiveFlag
    {
        /// <summary>
        /// Notice entries for one display type, checked in order by LoadIncentiveFlagSuccess.
        /// </summary>
        public Attribute[] incentive_list;

        [Serializable]
        public class Attribute
        {
            public int id;
            /// <summary>
            /// Only entries with activeFlg 1 are considered.
            /// </summary>
            public int activeFlg;
            public string startDatetime;
            public string endDatetime;
            public int dispType;
            /// <summary>
            /// Threshold whose meaning depends on dispType: a number compared with 78 for title
            /// types, the training level for training dialogs, and the stage count for the others.
            /// </summary>
            public int intervalType;
            /// <summary>
            /// Shown only on logins where loginTotal is a multiple of this value; 0 or less
            /// disables the check.
            /// </summary>
            public int intervalVolume;
            public int stateCode;
            public int textCode;
            /// <summary>
            /// -1 marks a one-time entry whose OK or No answer is remembered.
            /// </summary>
            public int isOneTimeOnly;
            /// <summary>
            /// Reward kind granted by the OK handler, in the amount given by incentiveVolume.
            /// </summary>
            public int incentiveType;
            public int incentiveVolume;
            public string title;
            public string message;
            public string textOk;
            public string textNg;
            public string imageName;
            public string url;
        }
    }

    /// <summary>
    /// アプリ流入専用プロモーション
    /// </summary>
    [Serializable]
    public class AdReferrerType
    {
        /// <summary>
        /// Referrer types that should see the promotion interstitial, as returned by the server.
        /// </summary>
        public ReferrerTypeList[] referrerTypeList;

        [Serializable]
        public class ReferrerTypeList
        {
            public int referrerType;
        }
    }

    /// <summary>
    /// 表示用のフィルター
    /// </summary>
    public bool DisplayFillter
    {
        // Write-only: true shows the filter and starts the 3-second countdown, false hides it and
        // cancels the countdown.
        set
        {
            // A missing filter object makes the setter do nothing, including the timer.
            if (displayFillter == null)
            {
                return;
            }

            displayFillter.SetActive(value);
            if (value)
            {
                displayFillterTimer = DisplayFillterTime;
            }
            else
            {
                displayFillterTimer = 0f;
            }
        }
    }
    void UpdateDisplayFillter()
    {
        if (displayFillterTimer > 0f)
        {
            displayFillterTimer -= Time.deltaTime;
            if (displayFillterTimer <= 0f)
            {
                // Switches the filter off through the setter, which also resets the timer to zero.
                DisplayFillter = false;
            }
        }
    }

    // 特別広告
    void InitSpecialAd()
    {
        // Loads the next special ad; UpdateSpecialAd calls it after each show completes.
        if (specialAd != null)
        {
            specialAd.Load();
        }
    }

    /// <summary>
    /// Queues an interstitial instead of showing it. Purchasers get the purchase variants of the
    /// two switching settings, and non-purchasers flagged as ad users get a reward interstitial.
    /// </summary>
    public void PlaySpecialAd(AdSetting adSetting)
    {
        // Players with fewer starred stages than AdDispStage minus one see no special ad.
        if (SaveData.instance.data.stageStars.Count < DiamondShop.AdDispStage - 1)
        {
            return;
        }
        specialAdPlay = true;
        specialAd.adSetting = adSetting;
        if (SaveData.instance.data.isPurchase != 0)
        {
            switch (adSetting)
            {
                case AdSetting.ScreenSwitchingInterstitical:
                    specialAd.adSetting = AdSetting.PurchaseScreenSwitchingInterstitical;
                    break;
                case AdSetting.PlaygroundSwitchingInterstitical:
                    specialAd.adSetting = AdSetting.PurchasePlaygroundSwitchingInterstitical;
                    break;
            }
        }
        else if (DiamondShop.AdUserCheck)
        {
            specialAd.adSetting = AdSetting.RewardInterstitial;
        }
    }

    public void PlaySpecialAd(int index)
    {
        // Maps 0 to ScreenSwitchingInterstitical and each higher index to the next AdSetting
        // value.
        PlaySpecialAd((AdSetting)((int)AdSetting.ScreenSwitchingInterstitical + index));
    }

    void UpdateSpecialAd()
    {
        // Waits until an ad is loaded and a request is pending.
        if (!AdManager.IsLoaded || specialAd == null || !specialAdPlay)
        {
            return;
        }
        // Cleared before Show, so one request produces one show; the callback then loads the next
        // ad.
        specialAdPlay = false;
        specialAd.Show((r => 
        {
            InitSpecialAd();
        }));
    }

    // ユーザーアウチ情報保存
    public void UpdateUserOuchiInfo()
    {
    }

    // ユーザーが使用中の家具を取ってくる。
    string SetUseFurnitureData(ORMAccess.CategoryType category, bool posSave, int itemNum)
    {
        string parms = string.Empty;
        List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList(category, ORMAccess.UseFlagType.Cage1);
        for (int i = 0, max = items.Count; i < max; i++)
        {
            if (items[i] == null)
            {
                continue;
            }

            parms += items[i].item_id;
            if (posSave)
            {
                if (items[i].state05 == 0)
                {
                    parms += "_-9999";
                    parms += "_-9999";
                }
                else
                {
                    parms = parms + "_" + items[i].state01;
                    parms = parms + "_" + items[i].state02;
                }
            }
            parms += "_";

            itemNum--;
            if (itemNum <= 0)
            {
                break;
            }
        }
        for (int i = 0; i < itemNum; i++)
        {
            parms += "-1";
            if (posSave)
            {
                parms += "_-9999_-9999";
            }
            parms += "_";
        }
        if (!string.IsNullOrEmpty(parms))
        {
            parms = parms.TrimEnd('_');
        }
        return parms;
    }

    void UpdateUnityAdsManager()
    {
        // The reward video is prepared when any of the shop, roulette or forced conditions is on.
        if (!DiamondShop.GetUnityAdsActiveAll() && !RouletteManager.RouletteBonusFlag && !videoActiveTrue)
        {
            return;
        }

        // ビデオリワード準備
        SetVideoRiward();
    }

    public void SetVideoRiward()
    {
        // Activates the video object once and registers this object as the Adfurikun callback
        // receiver, which leads to MovieRewardCallback.
        if (_video != null && !_video.activeSelf)
        {
            _video.SetActive(true);

            AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(this.gameObject);
        }
    }
    public void SetVideoRiwardEndAction(Action action)
    {
        // The same callback goes to both providers, because ShowVideoRiward decides only at show
        // time which one plays.
        admobVideoMediationManager.SetAction(action);
        adfurikunAction = action;
    }
    public void SetVideoRiwardFinishAction(Action action)
    {
        admobVideoMediationManager.SetFinishAction(action);
        adfurikunFinishAction = action;
    }

    public void ShowVideoRiward()
    {
        // Random.Range(0, 100) returns 0 to 99, so a percentage of 30 picks Adfurikun about 30% of
        // the time, and only when a video is prepared; otherwise AdMob is used.
        if (DiamondShop.AdFurikunParcent > UnityEngine.Random.Range(0, 100)
            && AdfurikunMovieRewardUtility.instance.isPreparedMovieReward())
        {
            AdfurikunMovieRewardUtility.instance.playMovieReward();
        }
        else
        {
            admobVideoMediationManager.Show();
        }
    }

    /**
     * リワード動画の終了時に非同期で通知を受け取りたい場合は
     * ハンドラメソッドに指定した処理を追加してください
     * 初期化処理でビデオを最大サイズに表示するために強制的に端末を横回転にしてるので
     * 戻したい場合に強制的に戻すようにしています
     * */
    private void MovieRewardCallback(System.Collections.ArrayList vars)
    {
        // vars[0] is the status code; the reward name and amount are read but not used.
        int status = (int)vars[0];
        string reward_name = (string)vars[1];
        string reward_amount = (string)vars[2];
        switch ((AdfurikunMovieRewardUtility.ADF_MovieStatus)status)
        {
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareSuccess:
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.StartPlaying:
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FinishedPlaying:
                // Finishing restores portrait, then runs the success callback before the
                // completion callback.
                Screen.orientation = ScreenOrientation.Portrait;
                //ここに成功時の処理を入れる
                adfurikunAction.Invoke();
                adfurikunFinishAction.Invoke();
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FailedPlaying:
                // Failure runs only the completion callback and grants nothing.
                adfurikunFinishAction.Invoke();
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.AdClose:
                Screen.orientation = ScreenOrientation.Portrait;
                adfurikunFinishAction.Invoke();
                break;
        }
    }

    /// <summary>
    /// アプリを新規インストールした時に"種獲りに向かった猫🐱を連れて帰宅するアニメーション"を流す
    /// </summary>
    void UpdateFirstUser()
    {
        // FirstUserFlag comes from the first-save response; the flag is raised on the title scene,
        // and only while no scene change is in progress.
        if (FirstUserFlag && !FirstHamsterGetFlag)
        {
            if (SceneManager.GetActiveScene().name == "Title"
                && !TitleManager.SceneChangeFlag)
            {
                // cageStartFlag lives in save data, and FirstHamsterGetFlag keeps this from
                // running again in the same process.
                SaveData.instance.data.cageStartFlag = true;
                FirstHamsterGetFlag = true;
            }
        }
    }

    public void SetBannerAdCheck()
    {
        // Does nothing when no banner checker is assigned.
        if (bannerAdCheck == null)
        {
            return;
        }

        bannerAdCheck.Set();
    }

    public void SetIOSBanner(bool active)
    {
        if (admobIOS == null)
        {
            return;
        }
        admobIOS.SetBannerActive(active);
    }

    // 課金
    public void InitPurchase(Action action)
    {
        // Replaces any pending callback; it runs once after the next successful initialization.
        purchaseAction = null;
        purchaseAction = action;
        // The store reports results to this instance through the IPurchaseListener methods.
        PurchaseManager.Initialize(instance, Global.deviceId);
    }

    public void OnInitializeSeccess(ProductJson json)
    {
        // Keeps the product list for Purchase, then runs the pending callback once and clears it.
        productJson = json;

        if (purchaseAction != null)
        {
            purchaseAction();
            purchaseAction = null;
        }
    }

    public void OnInitializeFailed(string error)
    {
    }

    public void OnProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs purchaseEventArgs)
    {
    }

    public void OnPurchaseSeccess(PurchaseJson purchaseJson)
    {
        // A successful purchase credits diamonds through BuySuccessDiamond.
        BuySuccessDiamond(purchaseJson);
    }

    public void SetBuySuccessAction(Action action)
    {
        buySuccessAction = null;
        buySuccessAction = action;
    }

    /// <summary>
    /// Looks the product up in the diamond shop; an unknown product id is ignored.
    /// </summary>
    void BuySuccessDiamond(PurchaseJson purchaseJson)
    {
        // 購入一致
        DiamondShop.DiamondInfo info = DiamondShop.GetDiamondInfo(purchaseJson.productId);
        if (info == null)
        {
            return;
        }

        // ダイヤ増殖
        SaveData.instance.data.diamondPoint += info.num;
        // Any nonzero count makes PlaySpecialAd use the purchase interstitial variants.
        SaveData.instance.data.isPurchase++;
        SaveData.instance.Save();

        // 演出
        if (buySuccessAction != null)
        {
            // The purchase effect runs after the save, then the callback is cleared.
            buySuccessAction();
            buySuccessAction = null;
        }

        // 課金トラッキング
        try
        {
            // Tracking errors are swallowed, so they do not undo the credited purchase.
            GoogleAnalyticsManager.LogTransaction(purchaseJson.productId, purchaseJson.productId, info.valueJP, 0, 0, "JPY");
            AppsFlyerCustom.Purchase(info.valueJP);
        }
        catch
        { }
    }

    /// <summary>
    /// Callback for InitPurchase: retries the parked product id with init false, so a second
    /// failure cannot loop.
    /// </summary>
    public void Purchase()
    {
        Purchase(productIdWork, false);
    }

    public void Purchase(string productId, bool init = true, Action buySuccessAction = null)
    {
        // 個数特定
        int num = -1;
        // Without a product list, init true parks the id and starts initialization with Purchase
        // as the callback; init false gives up.
        if (productJson == null || productJson.productList == null || productJson.productList.Length <= 0)
        {
            if (init)
            {
                productIdWork = productId;
                InitPurchase(Purchase);
            }
            return;
        }

        for (int i = 0, max = productJson.productList.Length; i < max; i++)
        {
            if (productJson.productList[i] == null)
            {
                continue;
            }

            if (productJson.productList[i].productId == productId)
            {
                // The store expects a 1-based position. Example: list [a, b, c] and id b give 2.
                num = i + 1;
                break;
            }
        }

        // 購入
        if (num > 0)
        {
            // The success callback is set only when the product was found.
            SetBuySuccessAction(buySuccessAction);
            PurchaseManager.Purchase(num);
        }
    }

    public void OnPurchaseFailed(string error)
    {
    }

    public void OnRegisterPurchaseDeferred(UnityEngine.Purchasing.Product product)
    {
    }

    public void OnRestoreTransactionsSuccess(bool result)
    {
    }

    public void OnRestoreTransactionsFailed(string error)
    {
    }

    // チャレンジステージ
    public void SetChallengeStage()
    {
        // Needs at least ten stages. Candidates are 3-star stages numbered above ten, and the
        // current stage is avoided unless it is the only candidate. The timer resets to a full
        // span whether or not a stage was chosen.
        List<int> stageStars = WorldManager.GetStageStars();
        if (stageStars.Count >= needStage)
        {
            // スリースターのステージ取得
            List<int> list = new List<int>();
            for (int i = 0, max = stageStars.Count; i < max; i++)
            {
                // Example: 12 stages where only stage 11 has 3 stars give candidates [11].
                if (stageStars[i] >= 3 && (i + 1) > needStage)
                {
                    list.Add(i + 1);
                }
            }
            if (list.Count > 0)
            {
                // スリースターからチャレンジステージを選択
                int index = 0;
                while (true)
                {
                    index = list[UnityEngine.Random.Range(0, list.Count)];
                    // Draws until the stage differs from the current one; a single candidate is
                    // accepted even if unchanged.
                    if (index != SaveData.instance.data.challengeStageId || list.Count == 1)
                    {
                        break;
                    }
                }

                // チャレンジステージのステージ番号を設定
                SaveData.instance.data.challengeStageId = index;
            }
        }

        // チャレンジステージのタイマー
        SaveData.instance.data.challengeStageTimer = challengeStageSpan;
    }

    // クラッシュを知らせるクラス

    void CheckCrash()
    {
        // Compares this start with the previous one. A gap of 600 seconds or less since the last
        // start is reported as a crash, and then the new start time is stored.
        if (SaveData.instance != null && SaveData.instance.data != null)
        {
            if (SaveData.instance.data.loginTime > 0)
            {
                // 前回ログインからの経過時間
                float diffTime = (DateTime.Now.Ticks - SaveData.instance.data.loginTime) / 10000000L;
                // Example: a previous start 120 seconds ago sends span 120, while 700 seconds
                // sends nothing.
                if ((int)diffTime <= crashTime)
                {
                    // 端末名前
                    string model = SystemInfo.deviceModel;
                    // Both handlers ignore the response, so the report is fire-and-forget.
                    JsonOperation jo = JsonManager.Create(URL.SendCrashLog,
                        (r => { return; }),
                        (r => { return; }),
                        null,
                        new string[] {
                            PotDeviceId, Global.deviceId,
                            PotSpan, ((int)diffTime).ToString(),
                            PotModel, model,
                            PotOS, SystemInfo.operatingSystem
                        });
                    jo.Start();
                }
            }
            // Written after the check, so the next start measures from this one.
            SaveData.instance.data.loginTime = DateTime.Now.Ticks;

            // The start time is also copied into the string table: inserted the first time and
            // updated afterwards.
            Tbl_Data_Str dataStr = SaveData.instance.oRMAccess.GetDataStr(Global.DataStrType.CrashLogLoginTime);
            if (dataStr == null)
            {
                SaveData.instance.oRMAccess.InsertDataStr2(Global.DataStrType.CrashLogLoginTime, SaveData.instance.data.loginTime.ToString());
            }
            else
            {
                SaveData.instance.oRMAccess.UpdateDataStr2(Global.DataStrType.CrashLogLoginTime, SaveData.instance.data.loginTime.ToString());
            }
        }
    }
}
