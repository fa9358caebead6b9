/*
 * Runs the baby room scene. Start either rebuilds the saved baby or opens the new-baby list, then
 * builds the room furniture and asks the server to finish care if enough cares are already done.
 * The saved babyCareType, babyRestTime and babyCareCount drive the rest. StartCare sets a type and
 * a rest time, Update redraws the timer and doors from them every frame, and FinishCare or a
 * furniture tap counts the care, clears the type and starts the cooldown. Once the count reaches
 * the current BabyCare entry, a server call opens the size choice, and DecideSize turns the baby
 * into a cat and loads the Cage scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ObveZa.MonoBehaviour.WWW.Json;

public class BabyroomManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start by the first Start call of each manager; nothing in this class clears it.
    /// </summary>
    public static BabyroomManager Instance = null;

    // 必要デフォルトレベル
    private const int needLevel = 2;

    // 一つのお世話時間
    private const int careTime = 1 * 60;

    /// <summary>
    /// Form field name sent with Global.deviceId in both server requests made here.
    /// </summary>
    private const string PostDeviceId = "deviceId";







    #region 必要変数

    /// <summary>
    /// Builds the room furniture in Start; its returned list becomes furnitureManagerList, which
    /// StartCare and FinishCareFromOpen search by item id.
    /// </summary>
    [SerializeField]
    private CreateBabyroomFurniture CreateBabyroomFurniture = null;

    // ベビー管理
    public CatManager babyManager;


    /// <summary>
    /// Limited in Start to the background's edges.
    /// </summary>
    [SerializeField]
    private TouchMove touchMove = null;
    [SerializeField]
    private GameObject background = null;

    // 家具管理リスト
    public List<FurnitureManager> furnitureManagerList = null;

    /// <summary>
    /// Timer widgets that Update refreshes every frame; the collider is enabled only while the
    /// filler is hidden.
    /// </summary>
    [SerializeField]
    private GameObject timerObject = null;
    [SerializeField]
    private UILabel timerLabel = null;
    [SerializeField]
    private GameObject timerFillter = null;
    [SerializeField]
    private BoxCollider timerCollider = null;
    /// <summary>
    /// Shown by Update while the door care type (-1) is active; the finish door appears only once
    /// the rest time has run out.
    /// </summary>
    [SerializeField]
    private GameObject doorCareObject = null;
    [SerializeField]
    private GameObject doorFinishObject = null;

    // 初期化フラグ
    private bool initialize = false;



    [SerializeField]
    private BabyroomListWindow babyroomListWindow = null;
    /// <summary>
    /// Shows the parent animation that CreateBaby loads with parentSpriteAnimNo; cleared when no
    /// baby is saved.
    /// </summary>
    [SerializeField]
    private SpriteRenderer parentSpriteRenderer = null;
    private const int parentSpriteAnimNo = 19;              // 親アニメーションID

    /// <summary>
    /// PlayerPrefs key that holds 0 until the room has been opened once, and 1 afterwards.
    /// </summary>
    private const string BabyroomInitialKey = "BabyroomManager.BabyroomInitialKey";

    [SerializeField]
    private GameObject firstCareFlag = null;
    /// <summary>
    /// PlayerPrefs key that holds 0 until the care selection has been opened once.
    /// </summary>
    private const string BabyroomCareKey = "BabyroomManager.BabyroomCareKey";

    [SerializeField]
    private GameObject paperObject = null;
    [SerializeField]
    private ResourcesBytesLoader paperResources = null;

    [SerializeField]
    private MessageWindow finishCareWindow = null;
    [SerializeField]
    private UISprite[] animalIcons = null;
    [SerializeField]
    private MessageWindow selectSizeWindow = null;           // どのくらい大きく育てる選択画面
    [SerializeField]
    private GameObject[] selectSizeFrames = null;
    [SerializeField]
    private UISprite selectButtonSprite = null;
    [SerializeField]
    private BoxCollider selectButtonCollider = null;
    /// <summary>
    /// 0 means nothing is chosen; a choice of 1 or more lights frame selectSize-1 and is saved with
    /// the new cat in DecideSize.
    /// </summary>
    private int selectSize = 0;

    [SerializeField]
    private MessageWindow careSellectWindow = null;
    [SerializeField]
    private UISprite[] careBabySprites = null;
    [SerializeField]
    private UISprite[] careGaugeSprites = null;
    [SerializeField]
    private UILabel[] careGaugeLabels = null;
    [SerializeField]
    private GameObject[] careObjectFrames = null;
    [SerializeField]
    private UISprite startCareButton = null;
    [SerializeField]
    private BoxCollider startCareCollider = null;
    /// <summary>
    /// UI choice from 1 to 5, which ConvertCareType maps to an item id or to the door; 0 disables
    /// the start button.
    /// </summary>
    private int selectType = 0;
    [SerializeField]
    private MessageWindow careConfirmationWindow = null;
    [SerializeField]
    private UISprite careTypeSprite = null;
    [SerializeField]
    private UILabel careTimeLabel = null;
    /// <summary>
    /// Holds the chosen id from DecideNextBaby until the server confirms it, then becomes the saved
    /// babyId.
    /// </summary>
    private int selectNextBaby;

    [SerializeField]
    private MessageWindow errorWindow = null;


    // 使うケアリスト
    private static List<BabyCare> BabyCareList = new List<BabyCare>
    {
        new BabyCare(1, 3, 480),
        new BabyCare(2, 4, 480),
        new BabyCare(3, 5, 480),
        new BabyCare(4, 6, 480),
        new BabyCare(5, 7, 480),
        new BabyCare(6, 8, 480),
        new BabyCare(7, 9, 480),
        new BabyCare(8, 10, 480),
        new BabyCare(9, 11, 480),
        new BabyCare(10, 12, 480),
        new BabyCare(11, 13, 480),
        new BabyCare(12, 14, 480),
        new BabyCare(13, 15, 480),
        new BabyCare(14, 16, 480),
        new BabyCare(15, 17, 480),
        new BabyCare(16, 18, 480),
        new BabyCare(17, 19, 480),
        new BabyCare(18, 20, 480),
        new BabyCare(19, 21, 480),
        new BabyCare(20, 22, 480),
        new BabyCare(21, 23, 480),
        new BabyCare(22, 24, 480),
        new BabyCare(23, 25, 480),
        new BabyCare(24, 26, 480),
        new BabyCare(25, 27, 480),
        new BabyCare(26, 28, 480),
        new BabyCare(27, 29, 480),
        new BabyCare(28, 30, 480),
        new BabyCare(29, 31, 480),
        new BabyCare(30, 32, 480),
        new BabyCare(31, 33, 480),
        new BabyCare(32, 34, 480),
        new BabyCare(33, 35, 480),
        new BabyCare(34, 36, 480),
        new BabyCare(35, 37, 480),
        new BabyCare(36, 38, 480),
        new BabyCare(37, 39, 480),
        new BabyCare(38, 40, 480),
        new BabyCare(39, 41, 480),
        new BabyCare(40, 42, 480),
        new BabyCare(41, 43, 480),
        new BabyCare(42, 44, 480),
        new BabyCare(43, 45, 480),
        new BabyCare(44, 46, 480),
        new BabyCare(45, 47, 480),
        new BabyCare(46, 48, 480),
        new BabyCare(47, 49, 480),
        new BabyCare(48, 50, 480),
        new BabyCare(49, 51, 480),
        new BabyCare(50, 52, 480),
        new BabyCare(51, 53, 480),
        new BabyCare(52, 54, 480)
    };
    /// <summary>
    /// Chosen in CreateBaby from babyCount, so the Nth baby uses the entry with id N; null when
    /// babyCount matches no id, which keeps the gauge at 0% and skips the finish check in Start
    /// and FinishCare.
    /// </summary>
    public static BabyCare CurrentBabyCare = null;

    #endregion


    /// <summary>
    /// True once the current level is at least needLevel (2); level 1 gives false, level 2 gives
    /// true.
    /// </summary>
    public static bool CheckLevel
    {
        get { return needLevel <= SaveData.instance.GetCurrentLevelNum(); }
    }

    /// <summary>
    /// 初めて開いたかどうか
    /// </summary>
	public static bool Initial
    {
        // A missing key reads as 0, so the first run returns true. The setter stores the inverse
        // (true to 0, false to 1) and saves immediately.
        get { return PlayerPrefs.GetInt(BabyroomInitialKey, 0) == 0; }
        set
        {
            PlayerPrefs.SetInt(BabyroomInitialKey, value ? 0 : 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 初めてケアをしたかどうか
    /// </summary>
	public static bool FirstCare
    {
        // Uses the same inverted storage as Initial on its own key; OpenCareSelect sets it to
        // false.
        get { return PlayerPrefs.GetInt(BabyroomCareKey, 0) == 0; }
        set
        {
            PlayerPrefs.SetInt(BabyroomCareKey, value ? 0 : 1);
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// ベビーケア情報を取得する
    /// </summary>
    public static void LoadSrvBabyCare()
    {
        // Each server BabyCare row replaces the built-in entry with the same id or is appended to
        // the end. Within one server list, a later row with an equal id overwrites the earlier
        // one.
        List<Mst_Srv> serverMstSrvList = SaveData.instance.oRMAccessSrv.GetMstSrv(ORMAccessSrv.Category.BabyCare);
        for (int i = 0, iMax = serverMstSrvList.Count; i < iMax; i++)
        {
            BabyCare babyCare = new BabyCare(serverMstSrvList[i]);

            bool isExist = false;
            for (int j = 0, jMax = BabyCareList.Count; j < jMax; j++)
            {
                if (BabyCareList[j].id == babyCare.id)
                {
                    // 既に存在しているので上書き
                    BabyCareList[j] = babyCare;
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                // 既存じゃないので追加する
                BabyCareList.Add(babyCare);
            }
        }
    }

    // BabyCare取得
    public static BabyCare GetBabyCare(int id)
    {
        // Linear search that returns the first entry with the id, or null. In the built-in table,
        // id 3 gives count 5 and coolTime 480.
        for (int i = 0, num = BabyCareNum; i < num; i++)
        {
            if (BabyCareList[i].id == id) { return BabyCareList[i]; }
        }
        return null;
    }

    /// <summary>
    /// BabyCareの最大数を取得する
    /// </summary>
    public static int BabyCareNum
    {
        get { return BabyCareList.Count; }
    }


    private void Start()
    {
        // Guard so that a repeated Start does nothing; Instance is assigned only on the first
        // call.
        if (initialize) { return; }
        Instance = this;
        initialize = true;

        // 初めて開いたかどうか
        if (Initial)
        {
            // Only records that the room has been opened; nothing else in Start depends on the
            // first visit.
            Initial = false;
        }

        // 初めてのケアかどうか
        firstCareFlag.SetActive(FirstCare);

        // オブジェクト移動の制限
        touchMove.SetMoveLimit(background.transform.localScale.y / 2 + background.transform.localPosition.y
                               , -background.transform.localScale.y / 2 + background.transform.localPosition.y
                               , background.transform.localScale.x / 2 + background.transform.localPosition.x
                               , -background.transform.localScale.x / 2 + background.transform.localPosition.x);
        // The move limits set just above are the background's edges. For example, localScale.y 10
        // at y 0 gives a top of 5 and a bottom of -5.
        touchMove.SetSize(8.3f, 8.3f, 0);


        // ベビー生成
        babyManager.gameObject.SetActive(false);
        // babyId 0 means there is no baby: the parent sprite is cleared and the new-baby list
        // opens while the baby stays hidden.
        if (SaveData.instance.data.babyId == 0)
        {
            parentSpriteRenderer.sprite = null;
            babyroomListWindow.OpenNewBaby();
        }
        else
        {
            CreateBaby(SaveData.instance.data.babyId);
            // Care type -1 is the door care, during which the baby is away, so it is hidden again
            // after CreateBaby showed it.
            if (SaveData.instance.data.babyCareType == -1)
            {

                babyManager.gameObject.SetActive(false);
            }
        }

        // 家具生成
        furnitureManagerList = CreateBabyroomFurniture.Init();

        // 紙チュートリアル
        CityTutorial.OpenPaperTutorialStatic(paperObject, paperResources, CityTutorial.PaperTutorialType.Babyroom);


        // ゲージセット
        SetGauge();


        // Catches a care count that is already at the target when the scene opens, such as 5 of 5
        // for entry id 3, and asks the server to finish; a failed request opens the error window.
        if (CurrentBabyCare != null
            && SaveData.instance.data.babyCareCount >= CurrentBabyCare.count)
        {
            JsonOperation jo = JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.FinishBabyCare
                                            , SuccessFinishBabyCare, r => OpenError(), null
                                            , PostDeviceId, Global.deviceId);
            jo.Start();
        }
    }





    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // UpdateResult合わせの応急対処
        SaveData.instance.data.babyCareFinish = false;

        // 残り時間表示
        timerObject.SetActive(SaveData.instance.data.babyCareType != 0
                                || SaveData.instance.data.babyRestTime > 0);

        // 初ケアフラグ
        firstCareFlag.SetActive(FirstCare);

        // 残り時間表示
        if (timerObject.activeSelf)
        {
            if (SaveData.instance.data.babyRestTime > 0)
            {
                // Shows the remaining rest time with the filler covering the timer, which keeps
                // the timer collider off. Nothing in this class lowers babyRestTime.
                timerLabel.text = SaveData.TimeConvertToString((int)SaveData.instance.data.babyRestTime);
                timerFillter.SetActive(true);
            }
            else
            {
                // A visible timer with no rest time left means a care type is still set, so the
                // first-care flag is forced on.
                timerLabel.text = "Finish!";
                timerFillter.SetActive(false);
                firstCareFlag.SetActive(true);
            }
        }
        else
        {
            timerFillter.SetActive(false);
        }
        // The timer can be tapped only when no filler covers it, that is, after the countdown or
        // while the timer is hidden.
        timerCollider.enabled = !timerFillter.activeSelf;

        // ドア表示
        doorCareObject.SetActive(SaveData.instance.data.babyCareType == -1);
        // The finish door needs both the door care and a spent rest time.
        doorFinishObject.SetActive(SaveData.instance.data.babyCareType == -1
                                    && SaveData.instance.data.babyRestTime <= 0);
    }


    /// <summary>
    /// 赤ちゃん生成
    /// </summary>
    public void CreateBaby(int babyId)
    {
        // Ids of 0 or below are ignored, which keeps the previous baby and CurrentBabyCare.
        if (babyId <= 0) { return; }

        babyManager.catNo = babyId;
        babyManager.identityNo = -1;
        babyManager.ChangeInfo(-1, -1, 0, 0);      // 赤ちゃんの親側は　色、柄、StrokeCoolTime、Levelは0で設定しておく
        babyManager.SetCityLove(0);
        babyManager.gameObject.SetActive(true);

        // 親のアニメーションをセット
        new CatManager.SpriteLoader(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle, (int)CatManager.SpriteType.Cat, parentSpriteRenderer)
                        .Load(babyId, parentSpriteAnimNo);
        // The care entry follows babyCount, not babyId, so SuccessStartNewBaby raises babyCount
        // before calling here.
        CurrentBabyCare = GetBabyCare(SaveData.instance.data.babyCount);
    }

    /// <summary>
    /// ケアを完了させる
    /// </summary>
    public void FinishCare()
    {
        // After a door care the baby returns, so it is moved to a fixed local position before
        // being shown.
        if (SaveData.instance.data.babyCareType == -1)
        {
            babyManager.transform.SetLocalPosition(15f, 100);
        }
        babyManager.gameObject.SetActive(true);
        // Each completed care adds one to the count and clears the type. Clearing the type hides
        // the doors in Update and lets OpenCareSelect open the selection again.
        SaveData.instance.data.babyCareCount++;
        SaveData.instance.data.babyCareType = 0;
        SetGauge();
        // Without a care table entry there is nothing more to check; reaching the count asks the
        // server to finish, otherwise the cooldown starts.
        if (CurrentBabyCare == null) { return; }
        if (SaveData.instance.data.babyCareCount >= CurrentBabyCare.count)
        {
            JsonOperation jo = JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.FinishBabyCare
                                           , SuccessFinishBabyCare, r => OpenError(), null
                                           , PostDeviceId, Global.deviceId);
            jo.Start();
        }
        else
        {
            // The cooldown is coolTimeSecond, which for coolTime 480 is 480 x 60 = 28800; Update
            // shows the timer until the rest time reaches 0.
            SaveData.instance.data.babyRestTime = CurrentBabyCare.coolTimeSecond;
        }
    }

    /// <summary>
    /// ケア実施中にUI表示開いた時に回復させる
    /// </summary>
    private void FinishCareFromOpen()
    {
        // Positive types are furniture item ids, and the matching furniture's tap handles that
        // care. The door care (-1) finishes here directly.
        if (SaveData.instance.data.babyCareType > 0)
        {
            // 家フィールにリアルタイムで自キャラのケアをしているので通信しない
            for (int i = 0, iMax = furnitureManagerList.Count; i < iMax; i++)
            {
                if (furnitureManagerList[i].userItem.item_id == SaveData.instance.data.babyCareType)
                {
                    furnitureManagerList[i].FurnitureTap();
                    break;
                }
            }
        }
        else
        {
            FinishCare();
        }
    }

    /// <summary>
    /// FinishCare成功
    /// </summary>
    private void SuccessFinishBabyCare(JsonOperation jo)
    {
        // A null operation or result ends silently. A needed asset update takes precedence over
        // the result, and only after both checks does a failure open the error window.
        if (jo == null) { return; }
        BabyroomResult result = jo.GetJson<BabyroomResult>();
        if (result == null) { return; }
        if (AssetBundleLoadManager.CheckUpdateVersion(result.versionList))
        {
            UpdateWindow.Open();
            return;
        }

        if (!result.resultSuccess)
        {
            OpenError();
            return;
        }


        // ケアを終えた
        for (int i = 0, iMax = animalIcons.Length; i < iMax; i++)
        {
            // Every icon in the finish window shows the grown baby.
            CatManager.SetImageNGUI(animalIcons[i], SaveData.instance.data.babyId);
        }
        // The care count is not reset here; DecideSize resets it after the size is chosen.
        finishCareWindow.openFlag = true;
    }

    /// <summary>
    /// どのくらい大きく育てる選択用のウィンドウ
    /// </summary>
	public void OpenSelectSize()
    {
        // Closes the finish window, then opens the size choice with nothing picked, so the decide
        // button starts gray and disabled.
        finishCareWindow.openFlag = false;

        // 初回は小さ目にON
        SelectSizeType(0);

        selectSizeWindow.openFlag = true;
    }

    public void SelectSize(string type)
    {
        int selectNumber = 0;
        // The UI passes the choice as text; text that is not an integer changes nothing.
        if (int.TryParse(type, out selectNumber))
        {
            SelectSizeType(selectNumber);
        }
    }

    private void SelectSizeType(int type)
    {
        selectSize = type;
        for (int i = 0, num = selectSizeFrames.Length; i < num; i++)
        {
            // Choice 1 lights frame 0, choice 2 lights frame 1, and so on; choice 0 lights none.
            selectSizeFrames[i].SetActive(i == selectSize - 1);
        }
        selectButtonCollider.enabled = (selectSize > 0);
        selectButtonSprite.color = selectButtonCollider.enabled ? Color.white : Color.gray;
    }

    public void DecideSize()
    {
        // Adds the baby as a cat with the chosen size, sends it to the server, reloads the cat
        // list and adds its stroke cooldown, all before the baby data are cleared.
        int animalId = SaveData.instance.data.babyId;
        SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, animalId, 0, 0, 1, 0, selectSize, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);
        SaveData.instance.SendGetCatData(animalId, 1, selectSize, ORMAccess.CategoryType.Cat);
        SaveData.instance.LoadUserCat();
        SaveData.instance.CheckAndAddStrokeCoolTimeCat(animalId, 1);

        // 赤ちゃん解除
        SaveData.instance.data.babyId = 0;

        // ケア系もリセット
        SaveData.instance.data.babyCareType = 0;
        // With babyId 0 and the counters cleared, the next Start opens the new-baby list.
        SaveData.instance.data.babyCareCount = 0;
        SaveData.instance.data.babyRestTime = 0;


        // 育てた子の説明を開いた状態でケージのシーンに行くようにする
        AnimalSelectWindow.AutoOpen = true;
        // Set before the scene load so the values are in place when the Cage scene starts.
        AnimalSelectWindow.TargetAnimalId = animalId;

        // ケージへ行く
        SceneManager2.instance.Load("Cage");
    }



    /// <summary>
    /// お世話の選択Window
    /// </summary>
	public void OpenCareSelect()
    {
        // While a care is running, the same button finishes it instead of opening the selection.
        if (SaveData.instance.data.babyCareType != 0)
        {
            FinishCareFromOpen();
            return;
        }
        for (int i = 0, iMax = careBabySprites.Length; i < iMax; i++)
        {
            CatManager.SetImageNGUI(careBabySprites[i], SaveData.instance.data.babyId);
        }
        // Opening the selection counts as the first care, so the saved flag is cleared and its
        // marker hidden.
        FirstCare = false;
        firstCareFlag.SetActive(FirstCare);

        SetGauge();

        // 初期選択状態リセット
        SelectCareType(0);

        // ケアWindow開く
        careSellectWindow.openFlag = true;
    }

    // ゲージセット
    private void SetGauge()
    {
        // The gauge is cares done divided by cares needed, capped at 1. For example, 2 of 4 fills
        // half and reads 50%, and 1 of 3 reads 33% because the percent is truncated. Without a
        // care entry it stays at 0%.
        float rate = 0;
        if (CurrentBabyCare != null)
        {
            rate = (float)SaveData.instance.data.babyCareCount / (float)CurrentBabyCare.count;
        }
        if (rate > 1.0f) { rate = 1.0f; }

        // ゲージセット
        for (int i = 0, iMax = careGaugeSprites.Length; i < iMax; i++)
        {
            careGaugeSprites[i].fillAmount = rate;
        }

        rate *= 100;
        for (int i = 0, iMax = careGaugeLabels.Length; i < iMax; i++)
        {
            careGaugeLabels[i].text = ((int)rate).ToString() + "%";
        }
    }

    /// <summary>
    /// お世話選択
    /// </summary>
	public void SelectCare(string type)
    {
        int selectNumber = 0;
        if (int.TryParse(type, out selectNumber))
        {
            SelectCareType(selectNumber);
        }
    }

    private void SelectCareType(int type)
    {
        selectType = type;
        for (int i = 0, num = careObjectFrames.Length; i < num; i++)
        {
            // Follows the same frame rule as the size choice: type n lights frame n-1.
            careObjectFrames[i].SetActive(i == selectType - 1);
        }
        startCareCollider.enabled = (selectType > 0);
        startCareButton.color = startCareCollider.enabled ? Color.white : Color.gray;
    }



    /// <summary>
    /// ケア実施確認Window
    /// </summary>
	public void OpenCareConfirmation()
    {
        int type = ConvertCareType(selectType);

        // -1 shows the door sprite; any other type shows the shop building sprite named after the
        // item id, such as building_6 for choice 4.
        if (type == -1)
        {
            careTypeSprite.atlas = MainManager.instance.atlasList.normalSprite.atlas;
            careTypeSprite.spriteName = "door";
        }
        else
        {
            careTypeSprite.atlas = MainManager.instance.atlasList.shopAtlas;
            careTypeSprite.spriteName = "building_" + type;
        }
        // Always shows the fixed careTime, whatever type is chosen.
        careTimeLabel.text = SaveData.TimeConvertToString(careTime);

        careConfirmationWindow.openFlag = true;
    }

    /// <summary>
    /// お世話開始
    /// </summary>
	public void StartCare()
    {
        int type = ConvertCareType(selectType);
        // Storing the type and rest time is what makes Update show the timer and doors; the rest
        // time is the fixed careTime of 60.
        SaveData.instance.data.babyCareType = type;
        SaveData.instance.data.babyRestTime = careTime;

        if (type == -1)
        {
            // The door care sends the baby away, so it stays hidden until FinishCare.
            babyManager.gameObject.SetActive(false);
        }
        else
        {
            // 家フィールにリアルタイムで自キャラのケアをしているので通信しない
            for (int i = 0, iMax = furnitureManagerList.Count; i < iMax; i++)
            {
                // Only the first furniture with a matching item id receives the care; if none
                // matches, only the saved type and time change.
                if (furnitureManagerList[i].userItem.item_id == type)
                {
                    furnitureManagerList[i].SetBabyCare();
                    break;
                }
            }
        }

        careConfirmationWindow.openFlag = false;
        careSellectWindow.openFlag = false;
    }

    // タイプ変換
    private int ConvertCareType(int type)
    {
        // Maps the current choices 1 to 5 to the furniture item ids 1, 2, 3 and 6, which
        // CreateBabyroomFurniture requests, or to -1 for the door. Any other value gives 0,
        // meaning no care.
        switch (selectType)
        {
            case 1: return 1;
            case 2: return 2;
            case 3: return 3;
            case 4: return 6;
            case 5: return -1;
        }
        return 0;
    }



    /// <summary>
    /// 新しい赤ちゃん
    /// </summary>
	public void DecideNextBaby(int animalId)
    {
        // The chosen id waits here until the server confirms it; a failed request is ignored
        // without a message.
        selectNextBaby = animalId;
        JsonOperation jo = JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.StartNewBaby
                                        , SuccessStartNewBaby, r => { }, null
                                        , PostDeviceId, Global.deviceId);
        jo.Start();
    }

    private void SuccessStartNewBaby(JsonOperation jo)
    {
        if (jo == null) { return; }
        BabyroomResult result = jo.GetJson<BabyroomResult>();
        // A failed result returns before the update check, in contrast to SuccessFinishBabyCare.
        if (result == null || !result.resultSuccess) { return; }
        if (AssetBundleLoadManager.CheckUpdateVersion(result.versionList))
        {
            UpdateWindow.Open();
            return;
        }


        SaveData.instance.data.babyId = selectNextBaby;
        // babyCount rises before CreateBaby, so the new baby takes the next care entry. For
        // example, a count going from 0 to 1 selects id 1, which needs 3 cares.
        SaveData.instance.data.babyCount++;
        CreateBaby(SaveData.instance.data.babyId);
    }


    private void OpenError()
    {
        errorWindow.openFlag = true;
    }












    #region 通信用クラス

    /// <summary>
    /// ベビーケア情報
    /// </summary>
	public class BabyCare
    {
        public int id;                          // Mst_SrvのId
        public int count;                       // 必要回数
        public int coolTime;                    // CoolTime(分数)

        public BabyCare(int id, int count, int coolTime)
        {
            Initialize(id, count, coolTime);
        }

        /// <summary>
        /// Server rows carry count and coolTime as the first two split fields. int.Parse throws if
        /// either is not an integer, and a row with fewer than two fields also throws.
        /// </summary>
        public BabyCare(Mst_Srv mstSrv)
        {
            string[] split = mstSrv.GetSplitData();

            Initialize(mstSrv.id, int.Parse(split[0]), int.Parse(split[1]));
        }

        private void Initialize(int id, int count, int coolTime)
        {
            this.id = id;
            this.count = count;
            this.coolTime = coolTime;
        }

        public int coolTimeSecond
        {
            // coolTime is in minutes, and multiplying by careTime (60) gives seconds, so 480
            // becomes 28800.
            get { return coolTime * careTime; }
        }
    }





    /// <summary>
    /// Babyroom用リザルト
    /// </summary>
    [Serializable]
    public class BabyroomResult
    {
        public int iconId;                                                  // iconId 1だと成功
        public List<AssetBundleLoadManager.VersionDto> versionList;         // バージョンデータリスト

        /// <summary>
        /// Result成功か
        /// </summary>
        public bool resultSuccess
        {
            get { return iconId == 1; }
        }
    }

    #endregion







}
