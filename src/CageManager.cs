/*
 * Builds and runs a cage scene. On its first enable it loads the saved cats, reports the screen to
 * analytics, creates the city tutorial and the extensions, clones a template cat into a pool of
 * cat objects and sets up the furniture. Cats move into and out of the cage by switching pooled
 * clones on and off, and the static catNum and each cat's saved use flag are kept in step with
 * that. Drag, throw and stop callbacks on furniture send the item's position to the cats using
 * that item. Three pointer tutorials (cage care, dress-up, combining) each keep a step index,
 * stored in PlayerPrefs or static fields, and each step moves a pointer sprite, a message label
 * and a panel depth. The class also scatters dust, fades a stroke counter in and out, and shifts
 * furniture to make room for a banner ad.
 */
using UnityEngine;
using System.Collections.Generic;
using Cross.Android.Analytics;

public class CageManager : MonoBehaviour
{
    /// <summary>
    /// Template cat cloned for every cage cat and for the visitor cat. Clones copy its parent,
    /// local scale, rotation and z position. The template is also asked about catches and about
    /// which cat sees the toy.
    /// </summary>
    public CatManager catBase;
    public CatSelectWindow catSelectWindow;
    public AchieveManager achieveManager;
    public BowlManager bowl;
    public BedManager bed;
    /// <summary>
    /// Furniture whose sprite ChangeFurnitureSprite swaps for the Maker category.
    /// </summary>
    public FurnitureManager pool;
    /// <summary>
    /// ChangeFurnitureSprite changes only element 0 of this list, for the Post category, so the
    /// list must hold at least one entry.
    /// </summary>
    public List<FurnitureManager> ground = new List<FurnitureManager>();
    /// <summary>
    /// ChangeFurnitureSprite changes only element 0, for the Shop category.
    /// </summary>
    public List<FurnitureManager> backGround = new List<FurnitureManager>();
    /// <summary>
    /// ChangeFurnitureSprite changes only element 0, for the Order category.
    /// </summary>
    public List<FurnitureManager> fence = new List<FurnitureManager>();
    public FurnitureManager hurdle;
    public FurnitureManager toy;
    public FurnitureManager slide;
    public WheelManager wheel;
    public SwingManager swing;
    public DecorationManager decorationManager;
    public EmptyCollision emptyCollision;
    public GameObject background;
    /// <summary>
    /// Scanned by CheckItemCatch; any active entry whose catchFlag is set counts as an item being
    /// held.
    /// </summary>
    public List<StationaryMove> moveItemList = new List<StationaryMove>();
    public Camera catCamera;
    public VisitManager visitManager;
    public Animator hurdleAnimator;
    /// <summary>
    /// Single message window shared by every cat notice. SetCatOverWindow moves its text up when a
    /// button is shown under it.
    /// </summary>
    public MessageWindow catOverWindow;
    public UnlockManager unlockManager;
    /// <summary>
    /// Turned off while the first tutorial step points at the cat list, so the list can't scroll
    /// away from the pointer. CheckCatDisp turns it back on.
    /// </summary>
    public UIScrollView catDraggablePanel;
    [SerializeField]
    private GameObject achieveButton;
    public MessageWindow menuWindow;
    /// <summary>
    /// Turned off together with shopTabDraggablePanel during the tutorial, and turned back on by
    /// CheckBowlDisp once the bowl step is reached.
    /// </summary>
    public UIScrollView shopDraggablePanel;
    public UIScrollView shopTabDraggablePanel;
    public ShopWindow furniturShopWindow;
    public List<GameObject> tutorialFlontObj = new List<GameObject>();
    /// <summary>
    /// Dim layer behind the tutorial pointer. SetFinger turns it on, and UpdateTutorial hides it
    /// while other panels cover the screen.
    /// </summary>
    public GameObject tutorialFillter;
    /// <summary>
    /// ダイアログ開閉リスト
    /// </summary>
    private MessageWindow[] messageWindowList;
    /// <summary>
    /// 現在のケージNo
    /// </summary>
    private int cageNo = 0;
    /// <summary>
    /// 位置
    /// </summary>
    private Vector3 pos;
    /// <summary>
    /// ケージ生成時の情報取得
    /// </summary>
    [SerializeField]
    private CreateFurniture createFurniture;
    /// <summary>
    /// 拡張の管理
    /// </summary>
    [SerializeField]
    private ExtensionManager extensionManager;
    /// <summary>
    /// シティチュートリアル
    /// </summary>
    [SerializeField]
    private CityTutorial cityTutorial;
    /// <summary>
    /// ネコパワー
    /// </summary>
    [SerializeField]
    private CatEffectWindow catEffectWindow;
    /// <summary>
    /// タッチ操作してるカメラ、文章の見切れチェックに利用
    /// </summary>
    [SerializeField]
    private TouchMove touchMove;
    /// <summary>
    /// 起動時フラグ
    /// </summary>
    private bool _initialize = false;
    /// <summary>
    /// 横に配置できる猫の数
    /// </summary>
    public const int XMax = 1;

    /// <summary>
    /// Scale指定を行うXの上限
    /// </summary>
    public const int ScaleX = 4096;

    /// <summary>
    /// 猫数
    /// </summary>
    public static int catNum = 0;
    /// <summary>
    /// 猫生成用リスト
    /// </summary>
    public List<CatManager> catList = new List<CatManager>();
    /// <summary>
    /// ビジター用の猫
    /// </summary>
    private CatManager visitorCat = null;

    /// <summary>
    /// チュートリアルお食事フラグ
    /// </summary>
    private static bool TiredFirst = true;

    /// <summary>
    /// Runs its setup once per component instance, because _initialize stays true after the first
    /// pass; disabling and enabling again does not rebuild the cats. The order matters. Cat data is
    /// loaded before CreateCat reads it. The extension manager is created before CreateCat, because
    /// GetRandomPosition asks it whether a point is on the floor. The window list is collected
    /// after the scene's windows exist.
    /// </summary>
    void OnEnable()
    {
        //起動時動作を1回に制限
        if (_initialize)
        {
            return;
        }
        // The flag is set before any other step, so the guard holds even if a later step throws.
        _initialize = true;

        //セーブデータがあったら読み込み
        SaveData.instance.LoadUserCat();

        //シーンに応じて画面表示を分析に送る
        if (DressUpScene)
        {
            // DressUpScene is static and survives the reload that SetDressUpScene triggers, so the
            // screen name follows the mode that was just switched to.
            AnalyticsManager.SendScreenView("Playground");
        }
        else
        {
            AnalyticsManager.SendScreenView("Cage");
        }

        //シティチュートリアルの作成
        cityTutorial.CreateInstance();

        //拡張の作成
        extensionManager.CreateInstance();

        //猫、家具の作成
        CreateCat();
        // Furniture is set up after the cats, once catList has been filled.
        createFurniture.Init();

        //メッセージダイアログを全て取得
        messageWindowList = Resources.FindObjectsOfTypeAll(typeof(MessageWindow)) as MessageWindow[];

        //必要な情報ダイアログのオープン
        MainManager.instance.OpenInformationDialog(5);

        //ビジットモードの場合チュートリアル開く
        if (PostManager.VisitMode)
        {
            // Only PostManager's visit mode opens the vote tutorial and fixes the touch camera's
            // orthographic size at 8.
            CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Vote);
            touchMove.camera.orthographicSize = 8.0f;
        }

        //ネコパワーセット
        catEffectWindow.equipAction = SetCatEffect;
    }

    //------------------------------------------------------------------------------------------
    // 更新
    //------------------------------------------------------------------------------------------
    void Update()
    {
        
    }

    //------------------------------------------------------------------------------------------
    // ダブルタッチで猫を動かす
    //------------------------------------------------------------------------------------------
    public void DoubleTouch(Vector3 touchPos)
    {
        // A local list that hides the catList field; it only collects the candidates for this
        // touch.
        List<CatManager> catList = new List<CatManager>();
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();

        //ダブルタッチで動かせる猫を集める
        for (int i = 0; i < cats.Count; i++)
        {
            // Inactive clones are skipped: pooled slots not placed in the cage, and a visitor cat
            // that has been hidden.
            if (cats[i].gameObject.activeInHierarchy == false)
            {
                continue;
            }

            // The cat itself decides, through CheckDoubleTouchCome, whether it may answer a double
            // touch.
            if (cats[i].CheckDoubleTouchCome())
            {
                catList.Add(cats[i]);
            }
        }

        //ダブルタッチ中の猫を動かす
        if(catList.Count > 0)
        {
            // One candidate is picked at random. The integer Random.Range excludes its maximum, so
            // with 3 candidates the index is 0, 1 or 2. The candidates can include the hamster and
            // the visitor cat, because the list comes from GetCatManagerList.
            catList[UnityEngine.Random.Range(0, catList.Count)].SetTouchVelocity(touchPos, true);
        }
    }

    //------------------------------------------------------------------------------------------
    // 背景生成(不要になった)
    //------------------------------------------------------------------------------------------
    private void CreateBackground()
    {
    }

    //------------------------------------------------------------------------------------------
    // 猫の生成
    //------------------------------------------------------------------------------------------
    public void CreateCat()
    {
        //猫数を初期化
        catNum = 0;
        // Reused for each clone made in the loop below.
        CatManager temp = null;
        // catList is rebuilt on each call and ends up holding only the clones made by this call.
        catList.Clear();
        // Source records for the clones. In PostManager visit mode these are the friend's cat
        // items; otherwise only the saved cats whose use_flag equals the current cageNo.
        List<Tbl_User_Item> tbl_user_catList = new List<Tbl_User_Item>();

        //訪問モードだったら友達のデータを参照する
        bool visitMode = PostManager.VisitMode && PostManager.FriendCityData != null;
        // Visit mode here needs both PostManager.VisitMode and loaded friend data; visit mode
        // without friend data falls through to the player's own cage.
        if (visitMode)
        {
            // Friend data supplies the cats for a visit. The loop below still tests
            // VisitManager.VisitMode, which is a separate flag.
            tbl_user_catList = PostManager.FriendCityData.GetUserItemList(ORMAccess.CategoryType.Cat);
        }
        else
        {
            //現在のケージに出ているネコの一覧を取得する
            tbl_user_catList = GetCageCats(cageNo);
        }

        //訪問時は友達のネコ数、通常時はマスタのネコ数分生成する
        int createMax = visitMode ? tbl_user_catList.Count : SaveData.instance.mst_catList.Count;
        // Index of the next unused source record. It moves on only when a record is used, so a
        // record with an id outside 1..CatMax is tested again on every later pass, and each clone
        // after it becomes an empty slot.
        int catNumber = 0;
        // Whether the current clone received a real cat. Together with the capacity check it
        // decides whether the clone is shown.
        bool catActive = false;
        //ネコパワーの一覧を取得する
        List<Tbl_User_Item> effectList = new List<Tbl_User_Item>();
        // Cat-power items are read from the same place as the cats, so each cat's equipped effect
        // comes from the same player.
        if (visitMode)
        {
            effectList = PostManager.FriendCityData.GetUserItemList(ORMAccess.CategoryType.CatEffect);
        }
        else
        {
            // For the player's own cage, every saved cat-power item is read. GetEquipEffectId
            // matches items to cats by state01 and state02.
            effectList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect);
        }

        //ベースの猫は先にオフにする
        catBase.gameObject.SetActive(false);

        // In normal mode the loop makes one clone per master cat. For example, 20 master cats with
        // 3 placed give 3 filled clones and 17 empty, inactive slots, which ChangeCatAtlas can
        // fill later.
        for (int i = 0; i < createMax; i++)
        {

            // Instantiate returns a copy of the template's CatManager on a new GameObject.
            temp = Instantiate(catBase) as CatManager;
            //ビジットモードの場合
            if (VisitManager.VisitMode)
            {
                // In VisitManager visit mode the cats come from userOuchiInfo.cats, taken in
                // order. An id is accepted only when it lies between 1 and CatManager.CatMax
                // inclusive.
                if (VisitManager.userOuchiInfo != null && VisitManager.userOuchiInfo.cats != null && catNumber < VisitManager.userOuchiInfo.cats.Length &&
                    VisitManager.userOuchiInfo.cats[catNumber].id > 0 && VisitManager.userOuchiInfo.cats[catNumber].id <= CatManager.CatMax)
                {
                    // The record's id becomes the cat number used for display and for lookups.
                    temp.catNo = VisitManager.userOuchiInfo.cats[catNumber].id;
                    // An identity of -1 and ChangeInfo(-1, -1, 0, 0) mark a cat that has no saved
                    // record of its own. The visitor cat is set up the same way.
                    temp.identityNo = -1;
                    temp.ChangeInfo(-1, -1, 0, 0);
                    // City love starts at 0 for cats shown from a visit record.
                    temp.SetCityLove(0);
                    temp.scale = 1f;
                    catActive = true;
                    catNumber++;
                }
                else
                {
                    // Empty slot: catNo 0 and identity 0, left inactive unless PostManager visit
                    // mode shows it anyway.
                    temp.catNo = 0;
                    temp.identityNo = 0;
                    temp.scale = 1f;
                    catActive = false;
                }
            }
            else
            {
                // The same range check is applied to the saved or friend records. catNumber must
                // still point inside the list.
                if (catNumber < tbl_user_catList.Count && tbl_user_catList[catNumber].item_id > 0 && tbl_user_catList[catNumber].item_id <= CatManager.CatMax)
                {
                    // item_id is the cat number. It is also the key for reading the master row
                    // below.
                    temp.catNo = tbl_user_catList[catNumber].item_id;
                    // state03 becomes identityNo, which tells copies of the same cat apart.
                    // GetCatManager and ChangeCatAtlas match on both numbers.
                    temp.identityNo = tbl_user_catList[catNumber].state03;
                    Mst_Cat mstCat = SaveData.instance.GetMstCat(tbl_user_catList[catNumber].item_id);
                    // state01 and state02 come from the record; need_stroke and need_eat come from
                    // the master row for the same cat.
                    temp.ChangeInfo(tbl_user_catList[catNumber].state01, tbl_user_catList[catNumber].state02, mstCat.need_stroke, mstCat.need_eat);
                    // state06 holds the record's city love.
                    temp.SetCityLove(tbl_user_catList[catNumber].state06);
                    // The equipped cat power is the first item whose state01 and state02 match
                    // this cat's number and identity, or 0 when there is none.
                    temp.SetCatEffect(GetEquipEffectId(effectList, tbl_user_catList[catNumber].item_id, tbl_user_catList[catNumber].state03));
                    //サイズ変更（余剰分）
                    if(tbl_user_catList[catNumber].state05 == 2)
                    {
                        // A state05 of 2 shrinks the cat to 0.7 scale; any other value keeps full
                        // size.
                        temp.scale = 0.7f;
                    }
                    else
                    {
                        temp.scale = 1f;
                    }

                    //訪問ネコ回数のセット
                    if (visitMode && PostManager.StrokeMax > catNumber)
                    {
                        // Only the first PostManager.StrokeMax cats, counted by their position in
                        // the friend list, get visit strokes. With StrokeMax 2, the cats at
                        // catNumber 0 and 1 get them.
                        temp.SetVisitStroke();
                    }
                    
                    // The record was used, so the next clone reads the following record.
                    catActive = true;
                    catNumber++;
                }
                else
                {
                    // No record left, or the record was rejected; the clone stays an empty slot.
                    temp.catNo = 0;
                    temp.identityNo = 0;
                    temp.scale = 1f;
                    catActive = false;
                }
            }

            // Empty slots all share the name "Cat0".
            temp.name = "Cat" + temp.catNo;
            // Clones sit under the template's parent, so local positions share the same space as
            // the template and the floor check.
            temp.transform.parent = catBase.transform.parent;
            temp.transform.localScale = catBase.transform.localScale;
            temp.transform.localEulerAngles = catBase.transform.localEulerAngles;
            // The position is a random point that the extension manager accepts as inside the
            // floor.
            temp.transform.localPosition = GetRandomPosition();
            // Only CreateVisitorCat sets this flag to true.
            temp.visitorFlag = false;
            //ビジットモードの場合
            
            if (visitMode || (catActive && CheckCatCapacity(i)))
            {
                // A clone is shown in PostManager visit mode, or when it holds a cat and its loop
                // index is below the capacity. catNum counts only shown clones. With capacity 3
                // and four placed cats, the fourth (index 3) stays hidden.
                catNum++;
                temp.gameObject.SetActive(true);
            }
            else
            {
                // Hidden clones stay in the pool for ChangeCatAtlas to reuse.
                temp.gameObject.SetActive(false);
            }
            // Every clone is kept, shown or hidden, so catList.Count equals createMax.
            catList.Add(temp);

        }
    }

    /// <summary>
    /// 現在装備しているネコパワーのIDを返す
    /// </summary>
    /// <param name="effectList"></param>
    /// <param name="catId"></param>
    /// <param name="catIdentityNo"></param>
    /// <returns></returns>
    private int GetEquipEffectId(List<Tbl_User_Item> effectList, int catId, int catIdentityNo)
    {
        // Linear scan that returns the first match. An empty list or no match returns 0, the "no
        // effect" value passed to SetCatEffect.
        for (int i = 0; i < effectList.Count; i++)
        {
            if (effectList[i].state01 == catId && effectList[i].state02 == catIdentityNo)
            {
                return effectList[i].item_id;
            }
        }

        return 0;
    }

    /// <summary>
    /// ビジター猫の生成
    /// </summary>
    /// <param name="catNo"></param>
    /// <param name="userName"></param>
    public void CreateVisitorCat(int catNo, string userName)
    {
        //自己ビジット時は生成しない
        if (PostManager.VisitMode)
        {
            // No visitor cat appears while the player is visiting through PostManager.
            return;
        }

        // There is only one visitor clone. Later calls reuse it and overwrite its cat, name,
        // position and visitor info.
        if (visitorCat == null)
        {
            visitorCat = Instantiate(catBase) as CatManager;
        }
        visitorCat.catNo = catNo;
        visitorCat.identityNo = -1;
        // Same no-record setup as the cats shown from a visit record.
        visitorCat.ChangeInfo(-1, -1, 0, 0);
        visitorCat.SetCityLove(0);
        //ステータス表示なし
        visitorCat.careFlag = false;
        // Marks the clone as a visitor. CreateCat sets this false on normal clones.
        visitorCat.visitorFlag = true;

        visitorCat.name = "VisitorCat" + visitorCat.catNo;
        visitorCat.transform.parent = catBase.transform.parent;
        visitorCat.transform.localScale = catBase.transform.localScale;
        visitorCat.transform.localEulerAngles = catBase.transform.localEulerAngles;
        visitorCat.transform.localPosition = GetRandomPosition();
        // The visitor's user name goes to the cat after its position is set.
        visitorCat.SetVisitorInfo(userName);

        // The clone is switched on only after all of its data is in place.
        visitorCat.gameObject.SetActive(true);
    }

    /// <summary>
    /// ビジター猫の削除
    /// </summary>
    public void DeleteVisitorCat()
    {
        if (visitorCat != null)
        {
            // The visitor object is kept and only hidden, so the next CreateVisitorCat reuses it.
            visitorCat.DeleteVisitor();
            visitorCat.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ネコの上限チェック
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    private bool CheckCatCapacity(int num)
    {
        //訪問モード時は人数分を表示
        if (VisitManager.VisitMode && VisitManager.userOuchiInfo != null && VisitManager.userOuchiInfo.cats != null &&
            VisitManager.userOuchiInfo.cats.Length > 0)
        {
            // In VisitManager visit mode with at least one visitor cat, the number of visit cats
            // is the limit; otherwise the saved capacity is. With capacity 5, indices 0 to 4 pass
            // and 5 fails.
            return (VisitManager.userOuchiInfo.cats.Length > num) ? true : false;
        }
        else
        {
            return (SaveData.instance.GetCatCapacity() > num) ? true : false;
        }
    }

    /// <summary>
    /// 現在のネコの配置を取得
    /// </summary>
    /// <returns></returns>
    public static List<Tbl_User_Item> GetCageCats(int cageNo)
    {
        // Keeps every saved cat whose use_flag equals cageNo, in save order. ChangeCatAtlas writes
        // the cage number into use_flag when a cat is placed, so use_flag serves as the cat's cage
        // number.
        List<Tbl_User_Item> userCatList = new List<Tbl_User_Item>();
        for (int i = 0, l = SaveData.instance.tbl_user_catList.Count; i < l; i++)
        {
            if (SaveData.instance.tbl_user_catList[i].use_flag == cageNo)
            {
                userCatList.Add(SaveData.instance.tbl_user_catList[i]);
            }
        }
        return userCatList;
    }

    /// <summary>
    /// 現在のネコの配置を無作為取得
    /// </summary>
    /// <returns></returns>
    public static List<Tbl_User_Item> GetCageCatsShuffle(int cageNo)
    {
        //ケージの中の猫を取得
        List<Tbl_User_Item> userCatList = new List<Tbl_User_Item>();
        // Same filter as GetCageCats.
        for (int i = 0, l = SaveData.instance.tbl_user_catList.Count; i < l; i++)
        {
            if (SaveData.instance.tbl_user_catList[i].use_flag == cageNo)
            {
                userCatList.Add(SaveData.instance.tbl_user_catList[i]);
            }
        }

        //ケージの中の猫をシャッフル
        List<Tbl_User_Item> ret = new List<Tbl_User_Item>();
        
        int num = 0;
        // i only counts how many times to draw. Each pass picks a random remaining index, moves
        // that item to ret and removes it, so ret is a random order of the cage's cats. A null
        // pick is not removed and that pass adds nothing.
        for (int i = userCatList.Count - 1; i >= 0; i--)
        {
            // Random.Range with int arguments excludes the maximum, so num is always a valid index
            // into the shrinking list.
            num = UnityEngine.Random.Range(0, userCatList.Count);
            if(userCatList[num] == null)
            {
                continue;
            }
            ret.Add(userCatList[num]);
            userCatList.RemoveAt(num);
        }
        return ret;
    }

    /// <summary>
    /// キャットマネージャー取り出し
    /// </summary>
    /// <param name="catNo"></param>
    /// <param name="identityNo"></param>
    /// <returns></returns>
    public CatManager GetCatManager(int catNo, int identityNo)
    {
        // Returns the first clone whose number and identity both match, whether or not it is
        // active. Returns null when none matches. Hamster and visitor cats are not searched.
        for (int i = 0, l = catList.Count; i < l; i++)
        {
            if (catList[i].catNo == catNo && catList[i].identityNo == identityNo)
            {
                return catList[i];
            }

        }
        return null;
    }

    /// <summary>
    /// ランダムの場所を取得
    /// </summary>
    /// <returns></returns>
    private Vector3 GetRandomPosition()
    {
        int width = 79;
        int height = 40;

        //フィールドの中に猫が出るようにする
        while (true)
        {
            // Rejection sampling: x is drawn from -1400 to 1400 and y from -800 to 800 until the
            // extension manager says the point is on the floor. The loop has no limit on attempts,
            // so the floor must overlap this range.
            pos.x = UnityEngine.Random.Range(-1400f, 1400f);
            pos.y = UnityEngine.Random.Range(-800f, 800f);
            // Depth is always the template's, so every cat keeps the same draw order.
            pos.z = catBase.transform.localPosition.z;

            if (extensionManager.IsCheckInsideFloor(pos))
            {
                break;
            }
        }
       
        // pos is a shared field. Vector3 is a struct, so the caller gets a copy, but
        // SetCatOverWindow overwrites the field too.
        return pos;
    }

    /// <summary>
    /// 画面セレクトウィンドウオープン
    /// </summary>
    public void OpenCatSelectWindow()
    {
        // Only opens the window; the cat select window handles its own content.
        catSelectWindow.Open();
    }

    /// <summary>
    /// ネコが訪れた時のウィンドウ表示
    /// </summary>
    public void OpenCatOverWindow(string text)
    {
        // The window is first reset to its no-button layout. Callers that want a button call
        // SetCatOverWindow(true) after this and then switch their own button on.
        SetCatOverWindow(false);
        catOverWindow.text = text;
        catOverWindow.Open();
    }

    /// <summary>
    /// ネコオーバーウィンドウの表示設定
    /// </summary>
    private void SetCatOverWindow(bool buttonActive)
    {
        // The text sits at y 30 when a button is shown below it and at 0 otherwise.
        pos = catOverWindow.textMesh.transform.localPosition;
        pos.y = (buttonActive) ? 30f : 0f;
        catOverWindow.textMesh.transform.localPosition = pos;

        // Buttons are only switched off here. The true case leaves switching on to the caller, and
        // each caller turns on exactly one button.
        if (!buttonActive)
        {
            catSelectWindow.catBuyButtonObject.SetActive(buttonActive);
            catSelectWindow.selectButtonObject.SetActive(buttonActive);
        }
    }

    /// <summary>
    /// メニューウィンドウオープン
    /// </summary>
    public void OpenMenuWindow()
    {
        // Only opens the menu. SetMixFinger checks whether the menu is active to decide on step 1.
        menuWindow.Open();
    }

    /// <summary>
    /// ウィンドウが表示されているかチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckWindowOpen()
    {
        // Returns false until OnEnable has filled the list. Entries for destroyed windows compare
        // equal to null and are skipped.
        if (messageWindowList != null)
        {
            for (int i = 0, l = messageWindowList.Length; i < l; i++)
            {
                if (messageWindowList[i] == null)
                {
                    continue;
                }

                // A window counts only if it is shown in the hierarchy, its component is enabled,
                // and it has denieTouchFlag set. The first such window returns true.
                if (messageWindowList[i].GetWindowActiveInHierarchy() && messageWindowList[i].enabled)
                {
                    if (messageWindowList[i].denieTouchFlag)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// ねずみ玉がホールドされているかチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckEmptyCollisionCatch()
    {
        // No collision ball in the scene counts as not held.
        if (emptyCollision == null)
        {
            return false;
        }
        // catchFlag on the collision ball tells whether it is currently held.
        return emptyCollision.catchFlag;
    }

    /// <summary>
    /// 当たり判定用のホールドをチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckCatsCatch()
    {
        // The template cat answers for all cats through CheckCatchAll.
        return catBase.CheckCatchAll();
    }

    /// <summary>
    /// アイテムを操作したかチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckItemCatch()
    {
        // Null and inactive items are skipped; the first held item returns true.
        for (int i = 0, l = moveItemList.Count; i < l; i++)
        {
            if (moveItemList[i] != null && moveItemList[i].gameObject.activeInHierarchy)
            {
                if (moveItemList[i].catchFlag)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 当たり判定用ボールが配置されてきたので、拡張を復活させる
    /// </summary>
    public void InitStationaryNotCat()
    {
        // Does nothing when the scene has no collision ball.
        if(emptyCollision == null)
        {
            return;
        }

        //拡張を動かしても大丈夫になる
        emptyCollision.InitStationary();
    }

    /// <summary>
    /// 猫のアニメーションを変更する
    /// </summary>
    public bool ChangeCatAtlas(int catNo, int identityNo, float scale, int effectId, AnimalSelectButton animalSelectButton = null)
    {
        // First pass: if this cat is already shown, take it out of the cage. Only active clones
        // match here.
        for (int i = 0; i < catList.Count; i++)
        {
            if (catList[i].gameObject.activeInHierarchy && catList[i].catNo == catNo && catList[i].identityNo == identityNo)
            {
                // A cat with careFlag set can't be taken out, and the call reports failure.
                if (catList[i].careFlag)
                {
                    return false;
                }
                // The clone is hidden and its rotation reset so it looks normal when reused.
                catList[i].gameObject.SetActive(false);
                catList[i].gameObject.transform.localEulerAngles = Vector3.zero;
                if (animalSelectButton != null)
                {
                    animalSelectButton.SetFrameSprite(false);
                }
                // catNum counts shown cats, so it drops with every removal.
                catNum--;
				// The saved use flag goes back to Get, which takes the cat out of every cage's
				// GetCageCats result.
				SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Cat, catNo, identityNo, ORMAccess.UseFlagType.Get);
                // Records the cat leaving the cage, used for its feeling over time.
                SaveData.instance.CageOutFeelingTimeCat(catNo, identityNo);

                // Removal is done; the add branch below is not reached.
                return true;
            }
        }
        // Second pass: add the cat only while the shown count is below capacity. With capacity 3
        // and catNum 3, the call returns false.
        if (catNum < SaveData.instance.GetCatCapacity())
        {
            // The first inactive clone in catList becomes the cat's slot.
            for (int i = 0; i < catList.Count; i++)
            {
                // Active clones are skipped. If every clone is active, nothing changes and the
                // call still ends by returning true.
                if (!catList[i].gameObject.activeInHierarchy)
                {
                    // A slot that held a different cat gets a new random spot; the same cat coming
                    // back to its old slot keeps its last position.
                    if (catList[i].catNo != catNo || catList[i].identityNo != identityNo)
                    {
                        catList[i].gameObject.transform.localPosition = GetRandomPosition();
                    }
                    catList[i].catNo = catNo;
                    catList[i].identityNo = identityNo;
                    catList[i].scale = scale;
                    // Sprites and motion are reset for the new cat before its saved state is
                    // applied.
                    catList[i].ChangeAtlas(catNo, identityNo);
                    catList[i].ChangeMotion(CatManager.MotionType.None);
                    // Effects are cleared here and not set from the cat's equipped item.
                    catList[i].InitializeCatEffect();
                    // The saved record is read by number and identity. The next line uses it
                    // directly, so the record must exist.
                    Tbl_User_Item userInfo = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);
                    Mst_Cat mstCat = SaveData.instance.GetMstCat(userInfo.item_id);
                    // Stroke and eat state come from the record; the needs come from the master
                    // row.
                    catList[i].ChangeInfo(userInfo.state01, userInfo.state02, mstCat.need_stroke, mstCat.need_eat);
                    catList[i].SetCityLove(userInfo.state06);
                    if (animalSelectButton != null)
                    {
                        animalSelectButton.SetFrameSprite(true);
                    }
                    // Counted before the save so catNum matches the number of shown clones.
                    catNum++;
                    //ケージ変更
					SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Cat, catNo, identityNo, (ORMAccess.UseFlagType)cageNo);
                    // Records the cat entering the cage, the counterpart of CageOutFeelingTimeCat.
                    SaveData.instance.CageInFeelingTimeCat(catNo, identityNo);
                    catList[i].UpdateFeeling();
                    // While the cage tutorial is unfinished, the pointer moves to step 2,
                    // CloseCatSelect.
                    if (!CatTutorialFlag)
                    {
                        SetFinger(2);
                    }
                    // Sets up the stroke cool time for this cat if it needs one.
                    SaveData.instance.CheckAndAddStrokeCoolTimeCat(catNo, identityNo);
                    // Switched on last, after all of its data is set.
                    catList[i].gameObject.SetActive(true);
                    // Only one slot is filled per call.
                    break;
                }
            }
        }
        else
        {
            // At capacity nothing changes and the caller gets false.
            return false;
        }
        return true;
    }

    /// <summary>
    /// 猫の上限
    /// </summary>
    private void OpenCatMaxUp()
    {
        // The text is a localized string looked up by key.
        OpenCatOverWindow(LocalizationCustom.Get("303", LocalizationCustom.LocalizeType.Normal));
    }

    /// <summary>
    /// ネコオープンむすびとウィンドウ
    /// </summary>
    /// <param name="catNo"></param>
    /// <param name="identityNo"></param>
    public void CatOpenCommunication(int catNo, int identityNo, int scale)
    {
    }

    /// <summary>
    /// Shows a message; when asked, the cat buy button appears under the raised text.
    /// </summary>
    public void DispCatOpenDescription(string openDescription, bool catBuyButtonActive)
    {
        OpenCatOverWindow(openDescription);
        // The window is reset to no buttons first, so only the buy button comes back.
        if (catBuyButtonActive)
        {
            SetCatOverWindow(true);
            catSelectWindow.catBuyButtonObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows a message; a select button with localized text is added only when the cat select
    /// window itself is not open.
    /// </summary>
    public void BabyCatMaxOpenDescription(string openDescription)
    {
        OpenCatOverWindow(openDescription);
        // The button is left off while the select window is open.
        if (!catSelectWindow.catSelectWindow.GetWindowActiveInHierarchy())
        {
            SetCatOverWindow(true);
            catSelectWindow.selectButtonObject.SetActive(true);
            catSelectWindow.selectButtonLabel.text = LocalizationCustom.Get("306", LocalizationCustom.LocalizeType.Button);
        }
    }

    /// <summary>
    /// ネコボタンデバック
    /// </summary>
    private void DebugCatButton()
    {
    }

    //チュートリアルフラグ
    public static bool CatTutorialFlag
    {
        // Stored in PlayerPrefs, so it survives restarts.
        get
        {
            // Set means the key holds exactly 1; a missing key reads as 0, which is unset.
            return PlayerPrefs.GetInt(CatTutorialFlagKey, 0) == 1;
        }
        set
        {
            // Setting false writes nothing, so once set the stored flag stays set.
            if (value)
            {
                PlayerPrefs.SetInt(CatTutorialFlagKey, 1);
            }
        }
    }
    /// <summary>
    /// PlayerPrefs key for the cage tutorial flag.
    /// </summary>
    private const string CatTutorialFlagKey = "CatTutorialFlagKey";

    //チュートリアルマネージャー
    public HelpManager catHelpManager;

    //チュートリアル名前入力ウィンドウ
    public NameInputWindow nameInputWindow;

    //チュートリアル名前入力掲示板Panel
    public MessageWindow nameInputMessageWindowPanel;

    //チュートリアルフィンガー
    public UISprite finger;

    //チュートリアルメッセージ
    public GameObject tutorialMessage;

    //チュートリアルメッセージ（UILabel）
    public UILabel tutorialLabel;

    //チュートリアルメッセージ（List）
    private List<string> tutorialMessageList
    {
        // Built fresh on each read so the localized text is current. The 11 entries line up with
        // FingerIndex 0 to 10, and the empty strings at 2 and 7 mean those steps show no message.
        get
        {
            return new List<string>()
            {
                LocalizationCustom.Get("611",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("612",LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                LocalizationCustom.Get("613",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("614",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("615",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("616",LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                LocalizationCustom.Get("617",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("618",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("619",LocalizationCustom.LocalizeType.Normal)
            };
        }
    }

    /// <summary>
    /// While this window is open, UpdateTutorial hides the pointer, message and dim layer.
    /// </summary>
    public GameObject trainingLevelWindow;

    /// <summary>
    /// Disabled during the bowl steps so the shop button can't be pressed while the player is asked
    /// to tap the bowl.
    /// </summary>
    public BoxCollider furnitureShopButtonCollider;

    /// <summary>
    /// Entry i is the panel behind tutorial step i. When it is shown, SetFinger raises
    /// tutorialPanel one depth above it.
    /// </summary>
    [SerializeField]
    private List<UIPanel> tutorialBackPanelList = new List<UIPanel>();

    [SerializeField]
    private UIPanel tutorialPanel;

    /// <summary>
    /// Depth given back to the tutorial panel when the step's background panel is hidden.
    /// </summary>
    private const int tutorialDefaultDepth = 0;

    /// <summary>
    /// Current tutorial step, an index into the finger and message tables; -1 means none.
    /// </summary>
    private int fingerIndex = -1;

    /// <summary>
    /// Set by InitFinger; until then SetFinger and UpdateTutorial do nothing.
    /// </summary>
    private bool tutorialFlag = false;

    /// <summary>
    /// Set once the feeding part of the tutorial starts. SetFinger then refuses steps 0 to 2, and
    /// the shop and bowl handlers act only while it is set.
    /// </summary>
    private bool trainingTutorialFlag = false;

    /// <summary>
    /// Tutorial steps in the order they are normally shown. Max equals the number of steps, 11.
    /// </summary>
    private enum FingerIndex
    {
        Default = -1,
        OpenCatSelect = 0,
        SelectCat = 1,
        CloseCatSelect = 2,
        ClickStageButton = 3,
        OpenShopWindow = 4,
        SelectBowlTab = 5,
        ClickUseButton = 6,
        CloseShopWindow = 7,
        ClickBowl = 8,
        StrokeCat = 9,
        ClickDust = 10,

        Max,
    }

    /// <summary>
    /// Fixed pointer position per step, indexed by FingerIndex. ClickBowl and StrokeCat are placed
    /// from the bowl in SetFinger, StrokeCat then follows the cat, and ClickDust follows the dust.
    /// </summary>
    private List<Vector3> fingerPos = new List<Vector3>()
    {
        new Vector3(61.0f,318.0f,0f),
        new Vector3(-116.0f,46.0f,0f),
        new Vector3(201.0f,190.0f,0f),
        new Vector3(120.0f,-212.0f,0f),
        new Vector3(-40.0f,-212.0f,0f),
        new Vector3(-10.0f,100.0f,0f),
        new Vector3(73,-20,0),
        new Vector3(200,180,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
    };

    /// <summary>
    /// Pointer rotation per step; 180 around z turns the pointer upside down for steps 3, 4, 8, 9
    /// and 10.
    /// </summary>
    private List<Vector3> fingerRot = new List<Vector3>()
    {
        new Vector3(0f,0f,0f),
        new Vector3(0f,0f,0f),
        new Vector3(0f,0f,0f),
        new Vector3(0f,0f,180f),
        new Vector3(0f,0f,180f),
        new Vector3(0f,0f,0f),
        new Vector3(0f,0f,0f),
        new Vector3(0f,0f,0f),
        new Vector3(0f,0f,180f),
        new Vector3(0f,0f,180f),
        new Vector3(0f,0f,180f),
    };

    /// <summary>
    /// Picks how the cage tutorial starts. The help has not been seen yet: skip it, show the
    /// opening wallpaper, or open the help. The help has been seen but the cat tutorial is
    /// unfinished: show the pointer.
    /// </summary>
    private void InitTutorial()
    {
        // No tutorial while visiting.
        if (VisitManager.VisitMode)
        {
            return;
        }

        // HelpFlag false means the help has not been shown yet.
        if (!catHelpManager.HelpFlag)
        {
            //既存猫を誤って消した際に次回始動時に強制スキップ
            if (SaveData.instance.oldUser == null)
            {
                // The tutorial is built around cat number 1, identity 0.
                Tbl_User_Item userCat = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0);
                // With no older user record, the tutorial is skipped and marked done when any cat
                // is shown, any stroke has been made, or the tutorial cat's record is missing.
                if (catNum > 0 || CatManager.StrokeNum > 0 || userCat == null)
                {
                    CatTutorialFlag = true;
                    catHelpManager.HelpFlag = true;
                    trainingTutorialFlag = false;
                    // Name input still starts even though the tutorial is skipped.
                    nameInputWindow.Start();
                    tutorialMessage.SetActive(false);
                    return;
                }
            }

            //初回起動ならオープニング、2回目以降ならゲームマニュアル呼び出し
            if (MainManager.FirstUserFlag)
            {
                // A first-time user sees the opening wallpaper; FirstWallPaperAmime later opens
                // the help.
                InitFirstWallPaper();
            }
            else
            {
                // A returning user goes straight to the help.
                catHelpManager.OpenHelp();
            }
        }
        else if (!CatTutorialFlag)
        {
            // The help has been seen but the cat tutorial is unfinished, so the pointer tutorial
            // resumes.
            InitFinger();
            
        }
    }

    /// <summary>
    /// Per-step upkeep while the tutorial is active: the pointer follows moving targets, the
    /// message is placed opposite the pointer, the step's message is chosen, and everything is
    /// hidden while other windows cover the screen.
    /// </summary>
    private void UpdateTutorial()
    {
        // Does nothing until InitFinger has turned the tutorial on.
        if (tutorialFlag)
        {
            //名前入力パネルアクティブならチュートリアルは表示しない
            finger.gameObject.SetActive(!nameInputMessageWindowPanel.gameObject.activeInHierarchy);

            //猫の位置をストローク数0の時に使う
            if(fingerIndex == (int)CageManager.FingerIndex.StrokeCat)
            {
                // At StrokeCat the pointer follows the first pooled cat, 70 units above it. If
                // that clone is hidden, the tutorial goes back to SelectCat.
                if (catList[0].gameObject.activeInHierarchy)
                {
                    finger.transform.localPosition = new Vector3(catList[0].transform.localPosition.x,
                                                                 catList[0].transform.localPosition.y + 70f,
                                                                 catList[0].transform.localPosition.z);
                }
                else
                {
                    SetFinger((int)CageManager.FingerIndex.SelectCat);
                }
            }

            // The message goes to the half away from the pointer: pointer at or above y 0 puts the
            // message at -200, otherwise at +200.
            if (finger.transform.localPosition.y >= 0)
            {
                tutorialMessage.transform.localPosition = new Vector3(0, -200f, tutorialMessage.transform.localPosition.z);
            }
            else
            {
                tutorialMessage.transform.localPosition = new Vector3(0, 200f, tutorialMessage.transform.localPosition.z);
            }


            //指示用テキストの表示
            if (tutorialMessageList.Count > 0) 
            {
                // The message box shows only when the current step's text is not empty.
                if (fingerIndex != -1)
                {
                    if (tutorialMessageList[fingerIndex].Length > 0)
                    {
                        tutorialMessage.SetActive(true);
                    }
                    else
                    {
                        tutorialMessage.SetActive(false);
                    }
                }

                if (tutorialLabel != null)
                {
                    // The label shows the current step's text.
                    tutorialLabel.text = tutorialMessageList[fingerIndex];
                }
            }

            //ほこり
            if (fingerIndex == (int)CageManager.FingerIndex.ClickDust)
            {
                // At ClickDust the pointer follows the first remaining dust, 70 units above it.
                DustManager dust = CheckActiveDust();
                if (dust)
                {
                    finger.transform.localPosition = new Vector3(dust.transform.localPosition.x,
                                                                 dust.transform.localPosition.y + 70f,
                                                                 finger.transform.localPosition.z);
                }
                else
                {
                    // No dust left ends the tutorial. SetFinger runs before the flag is set,
                    // because SetFinger does nothing once CatTutorialFlag is true.
                    SetFinger((int)CageManager.FingerIndex.ClickStageButton);
                    CatTutorialFlag = true;
                    trainingTutorialFlag = false;
                }
            }

            // Steps that have a message are hidden while the training level window, the help paper
            // or the name input panel is showing, and shown again once they close.
            if (fingerIndex > -1 && tutorialMessageList[fingerIndex].Length > 0)
            {
                //ゲームマニュアルが開かれた際に、破線、メッセージ、ステージボタンをオフにする、名前入力パネルのアクティブオブジェクトもじゃま
                if (trainingLevelWindow.activeSelf || catHelpManager.helpPaper.activeSelf || nameInputMessageWindowPanel.gameObject.activeSelf)
                {
                    finger.gameObject.SetActive(false);
                    tutorialMessage.SetActive(false);
                    tutorialFillter.SetActive(false);
                }
                else
                {
                    finger.gameObject.SetActive(true);
                    tutorialMessage.SetActive(true);
                    tutorialFillter.SetActive(true);
                }
            }
        }
    }

    //チュートリアルのフィンガー表示用
    private void InitFinger()
    {
        // The pointer tutorial runs only when the tutorial cat (number 1, identity 0) exists in
        // the save.
        Tbl_User_Item userCat = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0);
        if (userCat != null)
        {
            // Turns on SetFinger and UpdateTutorial.
            tutorialFlag = true;
            tutorialMessage.SetActive(true);
            // A use_flag of 0, the value cageNo starts with, means the tutorial cat is already in
            // this cage, so the tutorial jumps to the feeding steps.
            if (userCat.use_flag == 0)
            {
                // If a bowl is already placed the player is sent to tap it; otherwise to open the
                // shop.
                if (bowl.gameObject.activeInHierarchy)
                {
                    SetFinger((int)CageManager.FingerIndex.ClickBowl);
                    if (furnitureShopButtonCollider != null)
                    {
                        // The shop button is blocked so the only way forward is the bowl.
                        furnitureShopButtonCollider.enabled = false;
                    }
                }
                else
                {
                    SetFinger((int)CageManager.FingerIndex.OpenShopWindow);
                }
                trainingTutorialFlag = true;
            }
            else
            {
                // The cat is not placed yet, so the player is sent to open the cat list, which
                // can't scroll during this step.
                SetFinger((int)CageManager.FingerIndex.OpenCatSelect);
                catDraggablePanel.enabled = false;
            }

            // Both shop panels are locked until CheckBowlDisp unlocks them.
            if (shopDraggablePanel && shopTabDraggablePanel)
            {
                shopDraggablePanel.enabled = false;
                shopTabDraggablePanel.enabled = false;
            }
        }
    }

    //トレーニング玉に猫が入った時のフィンガー表示
    private void CheckCatDisp()
    {
        // Nothing to do once the cage tutorial is done.
        if (CatTutorialFlag)
        {
            return;
        }
        // A shown cat means the selection step is over.
        if (catNum > 0)
        {
            // The first pooled clone is taken as the tutorial cat. If it has been stroked the
            // feeding steps start; otherwise the player is asked to stroke it.
            if (catList[0].thisStrokeNum > 0)
            {
                if (bowl.gameObject.activeInHierarchy)
                {
                    SetFinger((int)CageManager.FingerIndex.ClickBowl);
                    if (furnitureShopButtonCollider != null)
                    {
                        furnitureShopButtonCollider.enabled = false;
                    }
                }
                else
                {
                    SetFinger((int)CageManager.FingerIndex.OpenShopWindow);
                }
                trainingTutorialFlag = true;
            }
            else
            {
                SetFinger((int)CageManager.FingerIndex.StrokeCat);
            }
            // Cat list scrolling is allowed again once a cat is in the cage.
            catDraggablePanel.enabled = true;
        }
        else
        {
            // No cat shown yet, so the pointer goes back to opening the cat list.
            SetFinger((int)CageManager.FingerIndex.OpenCatSelect);
        }
    }

    //ショップボウルに移動した時のフィンガー表示
    private void CheckBowlDisp()
    {
        // Acts only during the feeding part of the tutorial.
        if (!trainingTutorialFlag)
        {
            return;
        }
        // With a bowl placed, the pointer goes to it, the shop lists unlock and the shop button is
        // blocked; otherwise the player is sent to the shop.
        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)CageManager.FingerIndex.ClickBowl);
            shopDraggablePanel.enabled = true;
            shopTabDraggablePanel.enabled = true;
            if (furnitureShopButtonCollider != null)
            {
                furnitureShopButtonCollider.enabled = false;
            }
        }
        else
        {
            SetFinger((int)CageManager.FingerIndex.OpenShopWindow);
        }

    }

    //ショップウィンドウオープン時のフィンガー表示
    private void ClickShopButton()
    {
        // Acts only during the feeding part.
        if (!trainingTutorialFlag)
        {
            return;
        }
        // If the bowl is already placed, the next step is closing the shop.
        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)CageManager.FingerIndex.CloseShopWindow);
        }
        else
        {
            // Goods is the bowl's shop tab: off that tab the player is asked to select it, on it
            // to press the use button.
            if (furniturShopWindow.baseCategory != BuyDiamondWindow.Category.Goods)
            {
                SetFinger((int)CageManager.FingerIndex.SelectBowlTab);
            }
            else
            {
                SetFinger((int)CageManager.FingerIndex.ClickUseButton);
            }
        }
    }

    /// <summary>
    /// Same choice as ClickShopButton, reached after the use button is pressed.
    /// </summary>
    private void ClickShopUseButton()
    {
        if (!trainingTutorialFlag)
        {
            return;
        }
        // A placed bowl means the shop can be closed.
        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)CageManager.FingerIndex.CloseShopWindow);
        }
        else
        {
            // On the goods tab the use button step stays; otherwise the player is sent back to the
            // tab.
            if (furniturShopWindow.baseCategory == BuyDiamondWindow.Category.Goods)
            {
                SetFinger((int)CageManager.FingerIndex.ClickUseButton);
            }
            else
            {
                SetFinger((int)CageManager.FingerIndex.SelectBowlTab);
            }
        }
    }

    /// <summary>
    /// Tapping the bowl during the feeding part leads to the dust step if any dust remains,
    /// otherwise it ends the tutorial.
    /// </summary>
    public void ClickBowl()
    {
        if (!trainingTutorialFlag)
        {
            return;
        }
        // The first remaining dust, or null when every dust entry is gone.
        DustManager dust = CheckActiveDust();

        if (dust)
        {
            // The pointer is placed 70 units above that dust; UpdateTutorial keeps it there each
            // frame.
            SetFinger((int)CageManager.FingerIndex.ClickDust);
            finger.transform.localPosition = new Vector3(dust.transform.localPosition.x,
                                                         dust.transform.localPosition.y + 70f,
                                                         finger.transform.localPosition.z);
        }
        else
        {
            // Called before the flag is set, because SetFinger does nothing once CatTutorialFlag
            // is true.
            SetFinger((int)CageManager.FingerIndex.ClickStageButton);
            CatTutorialFlag = true;
            trainingTutorialFlag = false;
        }
    }

    /// <summary>
    /// Called when a shop tab is picked. The goods tab moves on to the use button, any other tab
    /// keeps asking for it.
    /// </summary>
    public void ClickShopBowlTab(BuyDiamondWindow.Category category)
    {
        if (!trainingTutorialFlag)
        {
            return;
        }
        // A bowl already placed skips straight to closing the shop.
        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)CageManager.FingerIndex.CloseShopWindow);
        }
        else
        {
            if (category == BuyDiamondWindow.Category.Goods)
            {
                SetFinger((int)CageManager.FingerIndex.ClickUseButton);
            }
            else
            {
                SetFinger((int)CageManager.FingerIndex.SelectBowlTab);
            }
        }
    }

    /// <summary>
    /// A stroke during the StrokeCat step moves on to feeding, through the bowl if it is placed or
    /// the shop if not, and starts the feeding part.
    /// </summary>
    public void HamsterStrokeTutorial()
    {
        if (fingerIndex == (int)CageManager.FingerIndex.StrokeCat)
        {
            if (bowl.gameObject.activeInHierarchy)
            {
                SetFinger((int)CageManager.FingerIndex.ClickBowl);
            }
            else
            {
                SetFinger((int)CageManager.FingerIndex.OpenShopWindow);
            }
            trainingTutorialFlag = true;
        }

    }

    //Fingerの表示を切り替える
    private void SetFinger(string index)
    {
        // For UI events that pass the step as text. int.Parse throws on text that is not a number.
        SetFinger(int.Parse(index));
    }

    /// <summary>
    /// Moves the tutorial to a step: places and rotates the pointer, adds the banner offset where
    /// needed, and sets the tutorial panel's depth.
    /// </summary>
    private void SetFinger(int index)
    {
        // Does nothing before InitFinger or after the tutorial is finished.
        if (!tutorialFlag)
        {
            return;
        }

        if (CatTutorialFlag)
        {
            return;
        }

        // The dim layer is switched on for every accepted step.
        tutorialFillter.SetActive(true);

        //強制停止
        if (index == 0 || index == 1 || index == 2)
        {
            // Steps 0 to 2, the cat selection steps, are refused once feeding has started or while
            // at StrokeCat, so the tutorial can't go back to them.
            if (trainingTutorialFlag)
            {
                return;
            }
            else if (fingerIndex == (int)CageManager.FingerIndex.StrokeCat)
            {
                return;
            }
        }

        // The index is stored before the range check, so an out-of-range index still changes
        // fingerIndex but leaves the pointer alone.
        fingerIndex = index;

        if (fingerPos.Count <= index || fingerRot.Count <= index || index < 0)
        {
            return;
        }

        finger.gameObject.SetActive(true);

        if (index == (int)CageManager.FingerIndex.ClickBowl)
        {
            // Bowl steps point 50 units above the bowl.
            finger.transform.localPosition = bowl.gameObject.transform.localPosition + new Vector3(0, 50f, 0);
        }
        else if (index == (int)CageManager.FingerIndex.StrokeCat)
        {
            // StrokeCat starts above the bowl too; UpdateTutorial then moves it onto the cat each
            // frame.
            finger.transform.localPosition = bowl.gameObject.transform.localPosition + new Vector3(0, 50f, 0);
        }
        else
        {
            // Other steps use the fixed table position.
            finger.transform.localPosition = fingerPos[fingerIndex];
            //BannerAdBalanceがオフセットをする場合は追加
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                if (index == 3 || index == 4)
                {
                    // Only steps 3 and 4 move with the banner offset, when the banner measure
                    // succeeded.
                    finger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
        }

        // Panel entry i goes with step i. When the matching panel is shown, the tutorial panel
        // goes one depth above it. A hidden entry resets the depth to the default, so when nothing
        // matches, the last entry checked decides.
        for (int i = 0, l = tutorialBackPanelList.Count; i < l; i++)
        {
            if(tutorialBackPanelList[i] == null || tutorialPanel == null)
            {
                continue;
            }

            if (tutorialBackPanelList[i].gameObject.activeInHierarchy)
            {
                if (i == fingerIndex)
                {
                    tutorialPanel.depth = tutorialBackPanelList[i].depth + 1;
                    break;
                }
            }
            else
            {
                tutorialPanel.depth = tutorialDefaultDepth;
            }
        }

        // The rotation is set last, from the same table index as the position.
        finger.transform.localEulerAngles = fingerRot[fingerIndex];
    }

    /// <summary>
    /// After the opening paper: start name input if no name has been entered, and resume the
    /// pointer if the cat tutorial is unfinished.
    /// </summary>
    private void EndPaper()
    {
        if (!NameInputWindow.AlreadyNameInputFlag)
        {
            nameInputWindow.Start();
        }
        if (!CatTutorialFlag)
        {
            InitFinger();
        }
    }

    /// <summary>
    /// Unlocks a fixed Diamond achievement through the unlock manager, if there is one.
    /// </summary>
    private void DebugAchieveButton()
    {
        if (unlockManager != null)
        {
            // Category Diamond with the values 1 and 1, passed as they stand.
            unlockManager.UnlockAchieve(BuyDiamondWindow.Category.Diamond, 1, 1);
        }
    }

    /// <summary>
    /// Status window opened by OpenCatStatusWindow.
    /// </summary>
    public CatStatusWindow catStatusWindow;
    /// <summary>
    /// Opens the status window for a cat only when the select window has an icon for it and that
    /// icon is not locked.
    /// </summary>
    public void OpenCatStatusWindow(int catNo, int identityNo, float scale)
    {
        if (catSelectWindow == null)
        {
            return;
        }

        // ネコステータスを開くときは、該当ネコのIconを取得する
        CatIcon targetIcon = catSelectWindow.GetCatIcon(catNo, identityNo);

        if (targetIcon == null)
        {
            return;
        }

        // A shown lock sprite means the cat is locked, so no status window opens.
        if (!targetIcon.lockSprite.gameObject.activeSelf)
        {
            catSelectWindow.SetDesLabel();
            catStatusWindow.Open(catNo, identityNo, scale, targetIcon);
        }
    }

    /// <summary>
    /// Connects furniture drag events to the cats: dragging the bed, wheel or swing moves the cats
    /// using it, and the toy has catch, throw and stop handlers. Items that are missing or have no
    /// mover are skipped.
    /// </summary>
    private void InitItem()
    {
        if (bed != null && bed.stationaryMove != null)
        {
            // The bed's mover reports its new position to CatchBed while it is dragged.
            bed.stationaryMove.catchAction = CatchBed;
        }
        if (toy != null && toy.stationaryMove != null)
        {
            // The toy gets all three events: catch, throw and stop.
            toy.stationaryMove.catchAction = CatchToy;
            toy.stationaryMove.throwAction = ThrowToy;
            toy.stationaryMove.stopAction = StopToy;
        }
        if (wheel != null && wheel.stationaryMove != null)
        {
            wheel.stationaryMove.catchAction = CatchWheel;
        }
        if (swing != null && swing.stationaryMove != null)
        {
            swing.stationaryMove.catchAction = CatchSwing;
        }
    }

    /// <summary>
    /// Moves every shown cat sleeping on the bed along with the bed.
    /// </summary>
    private void CatchBed(Vector3 movePos)
    {
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();
        for (int i = 0; i < cats.Count; i++)
        {
            // Inactive clones are skipped; only cats with bedSleepFlag follow.
            if (cats[i].gameObject.activeInHierarchy && cats[i].bedSleepFlag)
            {
                cats[i].SetItemPos(movePos);
            }
        }
    }

    /// <summary>
    /// Moves every shown cat on the wheel along with the wheel.
    /// </summary>
    private void CatchWheel(Vector3 movePos)
    {
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();
        for (int i = 0; i < cats.Count; i++)
        {
            if (cats[i].gameObject.activeInHierarchy && cats[i].wheelFlag)
            {
                cats[i].SetItemPos(movePos);
            }
        }
    }

    /// <summary>
    /// Moves every shown cat on the swing along with the swing.
    /// </summary>
    private void CatchSwing(Vector3 movePos)
    {
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();
        for (int i = 0; i < cats.Count; i++)
        {
            if (cats[i].gameObject.activeInHierarchy && cats[i].swingFlag)
            {
                cats[i].SetItemPos(movePos);
            }
        }
    }

    /// <summary>
    /// Picks one cat to go after the toy: the cat that sees it if there is one, otherwise the
    /// nearest cat that may answer a double touch.
    /// </summary>
    private void CatchToy(Vector3 toyPos)
    {
        // The template answers which cat is watching the toy.
        CatManager cat = catBase.CheckSeeToyCat();
        //おもちゃを認知しているネコがいなかったら操作可能なネコで一番近いネコにする
        if (cat == null)
        {
            //全猫情報取得
            List<CatManager> cats = GetCatManagerList();
            // 99999 is a start value larger than any distance, so the first eligible cat always
            // wins the first comparison.
            float tempDis = 99999f;
            float dis = 99999f;
            for (int i = 0; i < cats.Count; i++)
            {
                if (cats[i].gameObject.activeInHierarchy && cats[i].CheckDoubleTouchCome())
                {
                    // Vector2.Distance drops z, so only x and y count. Cats at 120 and 80 from the
                    // toy give the one at 80.
                    dis = Vector2.Distance(cats[i].gameObject.transform.localPosition, toyPos);
                    if (tempDis > dis)
                    {
                        tempDis = dis;
                        cat = cats[i];
                    }
                }
            }
        }
        if (cat != null)
        {
            // If no cat qualifies, nobody chases the toy.
            cat.SetToy(toyPos);
        }
    }

    /// <summary>
    /// When the toy is thrown, every shown cat watching it is sent after it, and the toy spins.
    /// </summary>
    private void ThrowToy(Vector3 toyPos)
    {
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();
        for (int i = 0; i < cats.Count; i++)
        {
            if (cats[i].gameObject.activeInHierarchy && cats[i].toySeeFlag)
            {
                cats[i].SetTouchVelocityToy(toyPos);
            }
        }
        // The spin amount is half of -z; a z of -40 gives 20.
        toy.SetRotate(true, -toyPos.z / 2f);
    }

    private void StopToy(Vector3 toyPos)
    {
        // Stopping the toy also stops its spin.
        toy.SetRotate(false, 0f);
    }

    /// <summary>
    /// Passes a bought item's sprite to the furniture of its category. Cat and categories not
    /// listed change nothing.
    /// </summary>
    public void ChangeFurnitureSprite(BuyDiamondWindow.Category category, int itemId, int oldItemId)
    {
        switch (category)
        {
            case BuyDiamondWindow.Category.Cat:
                break;
            case BuyDiamondWindow.Category.Building:
                bed.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Goods:
                bowl.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Maker:
                pool.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Post:
                ground[0].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Food:
                bowl.ChangeFoodSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Shop:
                backGround[0].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Order:
                fence[0].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Hurdle:
                hurdle.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Interior:
                toy.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Decoration:
                // Decorations are found by oldItemId - 1, so oldItemId 1 changes element 0. The
                // value must be at least 1 and no more than the list's count.
                decorationManager.decorationList[oldItemId - 1].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Wheel:
                wheel.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Slide:
                slide.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Swing:
                swing.ChangeSprite(itemId);
                break;
        }
    }

    /// <summary>
    /// ライフ消費によるウィンドウ表示(1回制限)
    /// </summary>
    public void OpenUserTiredWindow()
    {
        //マックス時はお食事ウィンドウ開かせない
        if ((SaveData.instance.data.chancePoint <= 0) && TiredFirst)
        {
            // When no chance points remain, the max window is shown, but only the first time.
            OpenUserTiredMaxWindow();
        }
        else
        {
            // The normal tired window is not opened while the max window is open.
            if (userTiredMaxWindow.openFlag)
            {
                return;
            }
            // The window opens by setting openFlag after its text is set.
            userTiredWindow.text = LocalizationCustom.Get("307", LocalizationCustom.LocalizeType.Normal);
            userTiredWindow.openFlag = true;
        }
    }

    /// <summary>
    /// ライフ消費してむすびを失うと表示
    /// </summary>
    public void OpenUserTiredMaxWindow()
    {
        //初回のみ、お食事ウィンドウが開いていなければ表示する
        if (!TiredFirst || userTiredWindow.openFlag)
        {
            // TiredFirst is static, so the max window opens at most once per run of the app, even
            // across scene reloads. It also stays shut while the normal tired window is open.
            return;
        }
        // Cleared before opening, so a repeated call does nothing.
        TiredFirst = false;
        userTiredMaxWindow.text = LocalizationCustom.Get("308", LocalizationCustom.LocalizeType.Normal);
        // The buy-life label text is set along with the window text.
        buyLifeLabel.text = LocalizationCustom.Get("309", LocalizationCustom.LocalizeType.Normal);
        userTiredMaxWindow.openFlag = true;
    }
    public MessageWindow userTiredWindow;
    public MessageWindow userTiredMaxWindow;
    public UILabel buyLifeLabel;

    [SerializeField]
    private UISprite strokeNumSprite;
    [SerializeField]
    private UISprite strokeNumFrame;
    [SerializeField]
    private UILabel strokeNumLabel;
    [SerializeField]
    private GameObject rouletteButton;
    /// <summary>
    /// Length of the fade-in at the start of a stroke count display, in seconds.
    /// </summary>
    private const float StrokeNumStartClearlyDispTime = 0.5f;
    /// <summary>
    /// Time spent fading in. It is rebuilt from the alpha during the fade-out, so a new display
    /// fades in from the current brightness.
    /// </summary>
    private float strokeNumStartClearDsipTimer = 0f;
    /// <summary>
    /// Total seconds a stroke count stays up after PlayStrokeNum.
    /// </summary>
    private const float StrokeNumDispTime = 2.5f;
    /// <summary>
    /// The remaining time that is treated as still early in the display. It is used both to end the
    /// fade-in and to size the fade-out.
    /// </summary>
    private const float StrokeNumClearlyDispTime = 2f;
    /// <summary>
    /// Seconds left in the current display; 0 means hidden.
    /// </summary>
    private float strokeNumDispTimer = 0f;

    /// <summary>
    /// Restarts the full 2.5-second display, even if one is already running.
    /// </summary>
    public void PlayStrokeNum()
    {
        strokeNumDispTimer = StrokeNumDispTime;
    }

    /// <summary>
    /// Fades the stroke count in and out. It fades in over up to 0.5 s, stays at full brightness,
    /// then fades out over the last 0.5 s.
    /// </summary>
    private void UpdateStrokeNumLabel()
    {
        // Without the sprite or the label there is nothing to show.
        if (strokeNumLabel == null || strokeNumSprite == null)
        {
            return;
        }

        // While the roulette button is shown, the counter stays hidden and its fade-in starts
        // over.
        if (rouletteButton != null && rouletteButton.activeInHierarchy)
        {
            strokeNumSprite.alpha = 0f;
            strokeNumStartClearDsipTimer = 0f;
            return;
        }

        if (strokeNumDispTimer > 0f)
        {
            // The timer counts down each frame and stops at 0.
            strokeNumDispTimer -= Time.deltaTime;
            if (strokeNumDispTimer <= 0f)
            {
                strokeNumDispTimer = 0f;
            }

            float alpha = 0f;
            // Fade-in phase: the start timer is under 0.5 and at least 2 s remain, which is the
            // first 0.5 s of 2.5. Alpha is the start timer divided by 0.5, so 0.25 s in gives 0.5.
            if (strokeNumStartClearDsipTimer < StrokeNumStartClearlyDispTime && strokeNumDispTimer >= StrokeNumClearlyDispTime)
            {
                strokeNumStartClearDsipTimer += Time.deltaTime;
                alpha = strokeNumStartClearDsipTimer / StrokeNumStartClearlyDispTime;
            }
            else
            {
                // The fade-out window is 2.5 - 2 = 0.5 s.
                float clearlyDispTime = StrokeNumDispTime - StrokeNumClearlyDispTime;
                if (clearlyDispTime <= 0f)
                {
                    // Keeps the division below from dividing by zero if the constants are ever set
                    // equal.
                    clearlyDispTime = 0.001f;
                }
                // Alpha is the remaining time over 0.5. It is above 1 until the last 0.5 s and
                // then falls to 0; 0.25 s left gives 0.5.
                alpha = strokeNumDispTimer / clearlyDispTime;

                // The fade-in timer is rebuilt from alpha. If PlayStrokeNum restarts the display
                // at alpha 0.5, the timer becomes 0.25 and the fade-in goes on from half
                // brightness. At alpha 1 or more the timer is at least 0.5, so no fade-in runs.
                strokeNumStartClearDsipTimer = alpha * StrokeNumStartClearlyDispTime;
            }
            strokeNumSprite.alpha = alpha;
            // The label shows the shared stroke count.
            strokeNumLabel.text = CatManager.StrokeNum + string.Empty;
        }
        else
        {
            strokeNumSprite.alpha = 0f;
            strokeNumStartClearDsipTimer = 0f;
        }
    }

    /*************************
     *      ほこりー          *
     ************************/

    public DustManager dustManagerBase;
    /// <summary>
    /// Center of the first dust cluster, picked again on each InitDust.
    /// </summary>
    int dustPosX1 = 0;
    int dustPosY1 = 0;
    /// <summary>
    /// Center of the second dust cluster.
    /// </summary>
    int dustPosX2 = 0;
    int dustPosY2 = 0;
    /// <summary>
    /// Dust is clamped to -240..240 in x and -200..200 in y.
    /// </summary>
    const int DustMaxX = 240;
    const int DustMaxY = 200;
    /// <summary>
    /// Each new dust moves up to 32 units from the previous dust in its cluster.
    /// </summary>
    const int DustLen = 32;
    /// <summary>
    /// Dust count is drawn with the integer Random.Range, whose maximum is excluded, so it is 5, 6
    /// or 7.
    /// </summary>
    const int DustNumMin = 5;
    const int DustNumMax = 8;
    /// <summary>
    /// Every dust made by InitDust, in creation order; CheckActiveDust reads it.
    /// </summary>
    List<DustManager> dustList = new List<DustManager>();

    /// <summary>
    /// Scatters the saved number of dust objects in two clusters, then hides the template. In visit
    /// mode no dust is made, but the template is still hidden.
    /// </summary>
    private void InitDust()
    {
        if (!VisitManager.VisitMode)
        {
            // A new count is drawn only when the saved dust timer has run out; otherwise the saved
            // count is reused. Positions are drawn again on every call.
            if (SaveData.instance.data.dustTimer <= 0)
            {
                SaveData.instance.data.dustNum = UnityEngine.Random.Range(DustNumMin, DustNumMax);
            }

            if (SaveData.instance.data.dustNum > 0)
            {
                // Both cluster centers are integers inside the clamp range.
                dustPosX1 = UnityEngine.Random.Range(-DustMaxX, DustMaxX);
                dustPosY1 = UnityEngine.Random.Range(-DustMaxY, DustMaxY);
                dustPosX2 = UnityEngine.Random.Range(-DustMaxX, DustMaxX);
                dustPosY2 = UnityEngine.Random.Range(-DustMaxY, DustMaxY);
                DustManager oldDust = null;
                DustManager oldDust2 = null;
                Vector3 tempPos;
                for (int i = 0, l = SaveData.instance.data.dustNum; i < l; i++)
                {
                    if (dustManagerBase == null)
                    {
                        return;
                    }
                    // Each dust is a clone of the template under the same parent, at unit scale.
                    DustManager newDust = Instantiate(dustManagerBase) as DustManager;
                    newDust.transform.parent = dustManagerBase.transform.parent;
                    newDust.transform.localScale = Vector3.one;
                    //生成位置を補正させる
                    if (UnityEngine.Random.Range(0, 1000) > 500)
                    {
                        // The first dust in a cluster starts at its center; each later one moves
                        // randomly from the one before, so a cluster forms a short random chain.
                        if (oldDust)
                        {
                            tempPos = oldDust.transform.localPosition;
                            //生成位置の変更
                            tempPos.x += UnityEngine.Random.Range(-DustLen, DustLen);
                            tempPos.y += UnityEngine.Random.Range(-DustLen, DustLen);
                            tempPos.z = dustManagerBase.transform.localPosition.z;
                        }
                        else
                        {
                            tempPos = new Vector3(dustPosX1, dustPosY1, dustManagerBase.transform.localPosition.z);
                        }
                        oldDust = newDust;
                    }
                    else
                    {
                        if (oldDust2)
                        {
                            tempPos = oldDust2.transform.localPosition;
                            //生成位置の変更
                            tempPos.x += UnityEngine.Random.Range(-DustLen, DustLen);
                            tempPos.y += UnityEngine.Random.Range(-DustLen, DustLen);
                            tempPos.z = dustManagerBase.transform.localPosition.z;
                        }
                        else
                        {
                            tempPos = new Vector3(dustPosX2, dustPosY2, dustManagerBase.transform.localPosition.z);
                        }
                        oldDust2 = newDust;
                    }

                    //ほこりの当たり判定はオブジェ画像に合わせる
                    float boxX = newDust.boxCollider.size.x / 2;
                    float boxY = newDust.boxCollider.size.y / 2;
                    if (tempPos.x <= -DustMaxX + boxX)
                    {
                        tempPos.x = -DustMaxX + boxX;
                    }
                    if (tempPos.x >= DustMaxX - boxX)
                    {
                        tempPos.x = DustMaxX - boxX;
                    }
                    if (tempPos.y <= -DustMaxY + boxY)
                    {
                        tempPos.y = -DustMaxY + boxY;
                    }
                    if (tempPos.y >= DustMaxY - boxY)
                    {
                        tempPos.y = DustMaxY - boxY;
                    }

                    newDust.transform.localPosition = tempPos;
                    dustList.Add(newDust);
                }
                // The saved timer is set to 9000 so the next InitDust keeps dustNum until the
                // timer runs out again.
                SaveData.instance.data.dustTimer = 9000f;
            }

        }
        // The template is hidden so only the clones show.
        dustManagerBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first dust entry that is not null. Unity objects that have been destroyed
    /// compare equal to null, so removed dust is skipped. Returns null when none remain.
    /// </summary>
    private DustManager CheckActiveDust()
    {
        for (int i = 0, l = dustList.Count; i < l; i++)
        {
            if (dustList[i] == null)
            {
                continue;
            }

            return dustList[i];
        }
        return null;
    }

    /// <summary>
    /// True when any shown cat, hamster or visitor is sleeping on the bed.
    /// </summary>
    public bool CheckBedSleepCat()
    {
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();
        for (int i = 0, l = cats.Count; i < l; i++)
        {
            if (cats[i] == null)
            {
                continue;
            }
            if (cats[i].gameObject.activeInHierarchy && cats[i].bedSleepFlag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any shown cat, hamster or visitor has hurdleFlag set; ChangeHurdleSprite uses it.
    /// </summary>
    public bool CheckHurdleCat()
    {
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();
        for (int i = 0, l = cats.Count; i < l; i++)
        {
            if (cats[i] == null)
            {
                continue;
            }

            if (cats[i].gameObject.activeInHierarchy && cats[i].hurdleFlag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any shown cat, hamster or visitor is on the swing; ChangeSwingSprite uses it.
    /// </summary>
    public bool CheckSwingCat()
    {
        //全猫情報取得
        List<CatManager> cats = GetCatManagerList();
        for (int i = 0, l = cats.Count; i < l; i++)
        {
            if (cats[i] == null)
            {
                continue;
            }

            if (cats[i].gameObject.activeInHierarchy && cats[i].swingFlag)
            {
                return true;
            }
        }
        return false;
    }

    /*************************
     *      初回演出          *
     ************************/

    [SerializeField]
    private GameObject firstWallPaper;
    /// <summary>
    /// Panel whose alpha fades the opening wallpaper.
    /// </summary>
    [SerializeField]
    private UIPanel firstWallPaperPanel;
    [SerializeField]
    private UISprite firstSprite;
    /// <summary>
    /// Set by FirstWallPaperAmime; UpdateFirstWallPaper fades only while it is true.
    /// </summary>
    private bool firstWallPaperAnime = false;
    private float firstWallPaperAlpha = 1f;
    /// <summary>
    /// Alpha lost per second, so the fade from 1 to 0 lasts one second.
    /// </summary>
    private const float FirstWallPaperAlphaSpeed = 1f;

    /// <summary>
    /// Shows the opening wallpaper at full alpha for a first-time user, with a localized sprite
    /// name.
    /// </summary>
    private void InitFirstWallPaper()
    {
        if (firstWallPaper == null || firstWallPaperPanel == null)
        {
            return;
        }

        // Only first-time users see it; nothing happens otherwise.
        if (MainManager.FirstUserFlag)
        {
            if (firstSprite != null)
            {
                firstSprite.spriteName = LocalizationCustom.Get("Sprite63", LocalizationCustom.LocalizeType.Normal);
            }

            firstWallPaper.SetActive(true);
            // Starts fully opaque; the fade begins only after FirstWallPaperAmime.
            firstWallPaperPanel.alpha = 1f;
        }
    }

    /// <summary>
    /// Fades the wallpaper each frame once the animation has started, and hides it at alpha 0.
    /// </summary>
    private void UpdateFirstWallPaper()
    {
        if (!firstWallPaperAnime || firstWallPaper == null || firstWallPaperPanel == null)
        {
            return;
        }

        // With a speed of 1, a frame of 0.02 s takes 0.02 off the alpha.
        firstWallPaperAlpha -= Time.deltaTime * FirstWallPaperAlphaSpeed;
        firstWallPaperPanel.alpha = firstWallPaperAlpha;
        if (firstWallPaperPanel.alpha <= 0f)
        {
            // The object is hidden once the alpha reaches 0.
            firstWallPaper.SetActive(false);
        }
    }

    /// <summary>
    /// Starts the wallpaper fade once, clears the first-user flag so InitTutorial opens the help
    /// next time, and opens the help now.
    /// </summary>
    private void FirstWallPaperAmime()
    {
        if (!firstWallPaperAnime)
        {
            firstWallPaperAnime = true;
            firstWallPaperAlpha = 1f;
            MainManager.FirstUserFlag = false;
            catHelpManager.OpenHelp();
        }
    }

    /// <summary>
    /// 画面上のキャットマネージャー取り出し
    /// </summary>
    /// <returns></returns>
    public List<CatManager> GetCatManagerList()
    {
        // A new list on every call, so callers can loop over it while catList changes. It holds
        // every pooled clone, active or not, plus the hamster and the visitor when they exist, so
        // callers check activeInHierarchy.
        List<CatManager> retList = new List<CatManager>();
        if (catList != null)
        {
            retList.AddRange(catList);
        }
        if (hamsterAnimation != null)
        {
            retList.Add(hamsterAnimation);
        }
        if (visitorCat != null)
        {
            retList.Add(visitorCat);
        }
        return retList;
    }

    /*************************
     *      着せ替えー　　　　 *
     ************************/

    /*
     *  一般とドレスアップでトグル
     */
    public HamsterAnimation hamsterAnimation;

    //メニュー上でシーン切り替えるとき用
    public static bool DressUpScene = false;

    //前回シーン保存用
    public static bool DressUpScenePrev = false;

    //ドレスアップも含めて表示するオブジェクトリスト
    public List<GameObject> dressUpSceneObjectList = new List<GameObject>();

    //ドレスアップもしない通常ケージ
    public List<GameObject> nomalCageObjectList = new List<GameObject>();

    /// <summary>
    /// Banner ad measure. When its success is true, differencePos moves some tutorial pointers and
    /// InitBannerAdBalance shifts the furniture.
    /// </summary>
    [SerializeField]
    private BannerAdBalance bannerAdBalance;

    /// <summary>
    /// カスタムオフセット動かす値を追加
    /// </summary>
    private const float WallYUnderCap = -100f;

    /// <summary>
    /// Shows the objects for the current mode and hides the others: dress-up objects when
    /// DressUpScene is true, normal cage objects otherwise. Null entries are skipped.
    /// </summary>
    private void InitDressUpScene()
    {
        for (int i = 0, l = dressUpSceneObjectList.Count; i < l; i++)
        {
            if (dressUpSceneObjectList[i] == null)
            {
                continue;
            }

            dressUpSceneObjectList[i].SetActive(DressUpScene);
        }

        for (int i = 0, l = nomalCageObjectList.Count; i < l; i++)
        {
            if (nomalCageObjectList[i] == null)
            {
                continue;
            }

            nomalCageObjectList[i].SetActive(!DressUpScene);
        }
    }

    //シーン切り替え呼び出し
    private void SetDressUpScene()
    {
        // Flips the static mode and reloads the cage scene. The flag survives the reload, so the
        // new scene starts in the other mode.
        DressUpScene = !DressUpScene;
        SceneManager2.instance.Load("Cage");
    }

    /*
     *  バナー広告によるアイテム移動
     */

    private bool initBannerAdBalance = false;

    //バナー広告をもとに家具の座標をずらす
    private void InitBannerAdBalance()
    {
        // Runs once per instance, and only when the banner measure succeeded.
        if(bannerAdBalance == null || !bannerAdBalance.success || initBannerAdBalance)
        {
            return;
        }
        // Marked done before the banner check, so a call with BannerDisp set also counts as done.
        initBannerAdBalance = true;

        //既にバナーを消している場合は不要
        if (DiamondShop.BannerDisp)
        {
            // When DiamondShop.BannerDisp is true, nothing is moved.
            return;
        }

        //ネコとアイテムはオフセットの設定方法が違う
        InitFurnitureBannerAdBalance(bowl);
        InitFurnitureBannerAdBalance(bed);
        InitFurnitureBannerAdBalance(pool);
        InitFurnitureBannerAdBalance(hurdle);
        InitFurnitureBannerAdBalance(toy);
        InitFurnitureBannerAdBalance(slide);
        InitFurnitureBannerAdBalance(wheel);
        InitFurnitureBannerAdBalance(swing);

        //装飾品のオフセット
        for (int i = 0, l = decorationManager.decorationList.Count; i < l; i++)
        {
            if (decorationManager.decorationList[i] == null)
            {
                continue;
            }
            InitFurnitureBannerAdBalance(decorationManager.decorationList[i]);
        }

        for (int i = 0, l = catList.Count; i < l; i++)
        {
            if (catList[i] == null)
            {
                continue;
            }
            InitCatBannerAdBalance(catList[i]);
        }
    }

    //家具系
    private void InitFurnitureBannerAdBalance(FurnitureManager furnitureManager)
    {
        if (furnitureManager == null || furnitureManager.stationaryMove == null)
        {
            return;
        }

        // Lowers each item's lower wall gap by 100. The change adds up, so the once-only guard
        // above keeps it from being applied twice.
        furnitureManager.stationaryMove.WallYUnderGap += WallYUnderCap;
        furnitureManager.stationaryMove.InitWallReset();
    }

    //ネコ
    private void InitCatBannerAdBalance(CatManager catManager)
    {
        if(catManager == null)
        {
            return;
        }

        // Each cat resets its own wall limits.
        catManager.InitWall();
    }

    /*
     *  ゲートでまね猫小屋表示制御
     */
    public void ChangeHurdleSprite()
    {
        // Hides the hurdle sprite while any cat is using the hurdle, and shows it again otherwise.
        if(hurdle == null)
        {
            return;
        }

        bool active = CheckHurdleCat();

        if (hurdle.itemSprite != null)
        {
            // Alpha 0 hides the sprite without turning the object off.
            hurdle.itemSprite.alpha = (active) ? 0f : 1f;
        }

    }

    /*
     *  ブランコで普通の屋根が表示されてしまいネコが見切れるので制御
     */
    public void ChangeSwingSprite()
    {
        if(swing == null)
        {
            return;
        }

        // While any cat is on the swing, the swing's hide sprite, item sprite and roof go
        // transparent so the cat stays visible. Each part is changed only if it exists.
        bool active = CheckSwingCat();

        if(swing.useHideSprite != null)
        {
            swing.useHideSprite.alpha = (active) ? 0f : 1f;
        }
        if(swing.itemSprite != null)
        {
            swing.itemSprite.alpha = (active) ? 0f : 1f;
        }
        if(swing.roof != null)
        {
            swing.roof.alpha = (active) ? 0f : 1f;
        }
    }

    /*
     *  トレーニングレベルによるアドバイス表記
     */
    [SerializeField]
    private MessageWindow dressUpWindow;
    /// <summary>
    /// Label whose text CheckTrainingLevel sets.
    /// </summary>
    [SerializeField]
    private UILabel dressUpLabel;

    /// <summary>
    /// For new users, opens the dress-up advice window. It shows one localized text while the cage
    /// tutorial is unfinished or its pointer is visible, and otherwise a text built with the unlock
    /// level.
    /// </summary>
    public void CheckTrainingLevel()
    {
        // Runs only when newUser is 1.
        if (SaveData.instance.data.newUser == 1)
        {
            if (dressUpWindow != null)
            {
                // Opening is done by setting openFlag.
                dressUpWindow.openFlag = true;
            }
            if (dressUpLabel != null)
            {
                //チュートリアルの表示は別のチュートリアルが出ていないとダメ
                if (!CatTutorialFlag || finger.gameObject.activeInHierarchy)
                {
                    // This text is used while the cage tutorial is pending or its pointer is
                    // shown.
                    dressUpLabel.text = LocalizationCustom.Get("639", LocalizationCustom.LocalizeType.Normal);
                }
                else
                {
                    // The message joins three localized parts with DiamondShop.DressUpUnlockLevel
                    // between them.
                    dressUpLabel.text = LocalizationCustom.Get("640", LocalizationCustom.LocalizeType.Normal) +
                        LocalizationCustom.Get("344", LocalizationCustom.LocalizeType.Normal) + DiamondShop.DressUpUnlockLevel +
                        LocalizationCustom.Get("641", LocalizationCustom.LocalizeType.Normal);
                }
            }
        }
    }

    [SerializeField]
    private GameObject dressUpLock;
    [SerializeField]
    private GameObject dressGachaLock;

    /// <summary>
    /// Locks the dress-up and dress gacha buttons while the level is below the unlock level, the
    /// cage tutorial is unfinished, or its pointer is visible.
    /// </summary>
    public void SetDressLock()
    {
        // The current training level is compared with the unlock level.
        int level = TrainingLevelManager.ChangeLevelNum();
        bool active = level < DiamondShop.DressUpUnlockLevel || !CatTutorialFlag || finger.gameObject.activeInHierarchy;
        if (dressUpLock != null)
        {
            dressUpLock.SetActive(active);
        }
        if (dressGachaLock != null)
        {
            dressGachaLock.SetActive(active);
        }
    }

    public GameObject gachaAnimation;
    public List<ParticleSystem> addParticleList = new List<ParticleSystem>();

    [SerializeField]
    private DressUpWindow dressWindow;

    /// <summary>
    /// Current dress-up tutorial step, stored in PlayerPrefs. -1 means finished or cancelled; a
    /// missing key reads as 0.
    /// </summary>
    public static int DressUpTutorialFlag
    {
        get
        {
            return PlayerPrefs.GetInt(DressUpTutorialFlagKey, 0);
        }
        set
        {
            PlayerPrefs.SetInt(DressUpTutorialFlagKey, value);
        }
    }
    /// <summary>
    /// PlayerPrefs key for the dress-up tutorial step.
    /// </summary>
    private const string DressUpTutorialFlagKey = "DressTutorialFlagKey";

    //チュートリアルメッセージ（List）
    private List<string> dressTutorialMessageList
    {
        // Built fresh on each read. The 8 entries line up with dress steps 0 to 7, and entry 2 is
        // empty, so that step shows no message.
        get
        {
            return new List<string>()
            {
                LocalizationCustom.Get("659",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("660",LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                LocalizationCustom.Get("661",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("662",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("663",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("664",LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("665",LocalizationCustom.LocalizeType.Normal)
            };
        }
    }

    //着せ替えタブとボタンマネージャー用ねこ背景
    [SerializeField]
    private List<GameObject> parentListDress = new List<GameObject>();
    /// <summary>
    /// Entry i is the panel behind dress step i; SetDressFinger raises dressUpTutorialPanel above
    /// it when it is shown.
    /// </summary>
    [SerializeField]
    private List<UIPanel> dressUpTutorialBackPanelList = new List<UIPanel>();
    [SerializeField]
    private UIPanel dressUpTutorialPanel;

    /// <summary>
    /// Pointer position per dress step 0 to 7. Steps 5 and 6 are placed from live objects instead.
    /// </summary>
    private List<Vector3> fingerPosDress = new List<Vector3>()
    {
        new Vector3(-120,-210,0),
        new Vector3(100,-140,0),
        new Vector3(205,175,0),
        new Vector3(42,-208,0),
        new Vector3(61.0f,318.0f,0f),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(207,160,0)
    };

    /// <summary>
    /// Pointer rotation per dress step; 180 around z turns the pointer upside down.
    /// </summary>
    private List<Vector3> fingerRotDress = new List<Vector3>()
    {
        new Vector3(0,0,180.0f),
        new Vector3(0,0,180.0f),
        new Vector3(0,0,0),
        new Vector3(0,0,180.0f),
        new Vector3(0,0,0),
        new Vector3(0,0,180.0f),
        new Vector3(0,0,180.0f),
        new Vector3(0,0,0)
    };

    [SerializeField]
    private GameObject dressFinger;

    [SerializeField]
    private GameObject dressItemParentObj;
    [SerializeField]
    private GameObject dressTutorialMessage;
    [SerializeField]
    private UILabel dressTutorialLabel;
    /// <summary>
    /// Tab (0 head, 1 clothes, 2 face) and item index found by step 5; step 6 and EndDressTutorial
    /// use them.
    /// </summary>
    private int dressUpTabNo = 0;
    private int dressUpItemNo = 0;
    /// <summary>
    /// Pointer x on the tab bar for the chosen tab.
    /// </summary>
    private float dressUpTabOffsetX = 0f;
    /// <summary>
    /// The pointer's parent before step 6 moved it into the item list. It is put back when the
    /// pointer returns to the tab bar.
    /// </summary>
    private Transform orgFingerParent = null;

    /// <summary>
    /// Static flag. While it is true SetDressFinger and EndDressTutorial act;
    /// SetDressFingerTransform(3) clears it.
    /// </summary>
    public static bool DressTutorialFinishFlag = false;

    /// <summary>
    /// Starts the dress-up tutorial if it has not been finished or cancelled, the cage tutorial is
    /// done with its pointer hidden, and the training level has reached the unlock level.
    /// </summary>
    public void InitDressUpTutorial()
    {
        // No dress tutorial while visiting.
        if (VisitManager.VisitMode)
        {
            return;
        }

        // Waits until the cage tutorial is done and its pointer is gone; -1 means the dress
        // tutorial is already over.
        if (DressUpTutorialFlag == -1 || !CatTutorialFlag || finger.gameObject.activeInHierarchy)
        {
            return;
        }

        //ドレスアップのトレーニングレベル解禁していたら開始する
        if (TrainingLevelManager.ChangeLevelNum() >= DiamondShop.DressUpUnlockLevel)
        {
            //もともと着ている服を脱ぐように指示
            if (SaveData.instance.data.gachaFree == 0)
            {
                // With the free gacha unused (gachaFree 0), the tutorial starts at step 0.
                DressTutorialFinishFlag = true;
                SetDressFinger(0);
            }
            else
            {
                //着せ替えデータに負の値があったら着せ替えチュートリアルを中断
                for (int i = 0, l = 3; i < l; i++)
                {
                    // Replaced by the head, clothes or face list in turn; a missing list ends the
                    // method without changing anything.
                    List<int> checkList = new List<int>();
                    switch (i)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.headDressList;
                            break;

                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.clothesDressList;
                            break;

                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.faceDressList;
                            break;
                    }

                    bool firstFlag = false;
                    for (int j = 0, m = checkList.Count; j < m; j++)
                    {
                        // A negative entry in any of the three dress lists cancels the tutorial
                        // for good, by storing -1.
                        if (checkList[j] < 0)
                        {
                            firstFlag = true;
                            break;
                        }
                    }

                    if (firstFlag)
                    {
                        DressUpTutorialFlag = -1;
                        DressTutorialFinishFlag = false;
                        return;
                    }
                }

                //着せ替えチュートリアル開始
                if (DressUpScene)
                {
                    // In the dress-up scene the tutorial starts at step 4, otherwise at step 3.
                    DressTutorialFinishFlag = true;
                    SetDressFinger(4);
                }
                else
                {
                    DressTutorialFinishFlag = true;
                    SetDressFinger(3);
                }
            }
        }
        else
        {
            // Below the unlock level the tutorial stays off.
            DressTutorialFinishFlag = false;
        }
    }

    public void SetDressFinger(string index)
    {
        // For UI events that pass the step as text; int.Parse throws on text that is not a number.
        SetDressFinger(int.Parse(index));
    }
    /// <summary>
    /// Moves the dress pointer to a step. Steps 0, 1, 3, 5 and 6 may send it on to another step by
    /// calling this method again. Only the step finally reached is stored and drives the message
    /// and panel depth.
    /// </summary>
    public void SetDressFinger(int index)
    {
        // Ignored for negative steps, when the tutorial is off or finished, or when the cage
        // tutorial is unfinished.
        if (index < 0 || !DressTutorialFinishFlag || DressUpTutorialFlag < 0 || !CatTutorialFlag)
        {
            return;
        }

        if (dressFinger != null)
        {
            // The table position and rotation are used only when the index is inside the tables.
            if (fingerPosDress.Count > index)
            {
                dressFinger.transform.localPosition = fingerPosDress[index];
            }

            if (fingerRotDress.Count > index)
            {
                dressFinger.transform.localEulerAngles = fingerRotDress[index];
            }

            //BannerAdBalanceがオフセットをする場合は追加
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                // Only steps 0 and 3 move with the banner offset.
                if (index == 0 || index == 3)
                {
                    dressFinger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }

            // Never changed below, so every step that gets this far shows the pointer.
            bool activeFlag = true;

            if (index == 0)
            {
                //もともと着ている服を脱げと言う
                if (SaveData.instance.data.gachaFree == 1)
                {
                    // At step 0 with the free gacha used: if something is worn, go to step 7; if
                    // not, put the pointer back under its original parent and go to step 4.
                    if (SaveData.instance.GetDressUseNum() > 0)
                    {
                        SetDressFinger(7);
                        return;
                    }
                    else
                    {
                        //終了時はもとの親
                        if (orgFingerParent != null && dressFinger != null)
                        {
                            dressFinger.transform.parent = orgFingerParent;
                        }
                        SetDressFinger(4);
                        return;
                    }
                }
            }

            else if (index == 1)
            {
                if (SaveData.instance != null && SaveData.instance.data != null)
                {
                    if (SaveData.instance.data.gachaFree == 1)
                    {
                        // At step 1 with the free gacha used, go to step 2.
                        SetDressFinger(2);
                        return;
                    }
                }
            }
            else if (index == 3)
            {

                // Step 3 goes back to step 0 when the stored step is 1 and the free gacha is
                // unused. In the dress-up scene it goes to step 4.
                if (DressUpTutorialFlag == 1 && SaveData.instance.data.gachaFree == 0)
                {
                    SetDressFinger(0);
                    return;
                }
                else if (DressUpScene)
                {
                    SetDressFinger(4);
                    return;
                }
            }
            else if (index == 5)
            {
                //一番上の着せ替えがある場合はそこにフィンガーを出す
                bool catchFlag = false;
                // Step 5 looks through head, clothes and face, in that order, for the first
                // non-zero entry. It stores the tab and index and sets the tab bar x (110, -130 or
                // 0). A tab with no match sets its x anyway, but the next tab overwrites it, so
                // the final x belongs to the chosen tab.
                for (int i = 0, l = 3; i < l; i++)
                {
                    List<int> checkList = new List<int>();
                    switch (i)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.headDressList;
                            dressUpTabOffsetX = 110.0f;
                            break;

                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.clothesDressList;
                            dressUpTabOffsetX = -130.0f;
                            break;

                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.faceDressList;
                            dressUpTabOffsetX = 0f;
                            break;
                    }

                    for (int j = 0, m = checkList.Count; j < m; j++)
                    {
                        // Mathf.Abs counts negative entries as worn too.
                        if (Mathf.Abs(checkList[j]) > 0)
                        {
                            dressUpTabNo = i;
                            dressUpItemNo = j;
                            catchFlag = true;
                            break;
                        }
                    }

                    if (catchFlag)
                    {
                        break;
                    }
                }

                //一つも着ていない場合は飛ばす
                if (!catchFlag)
                {
                    // Nothing worn: skip to the final step 7.
                    SetDressFinger(7);
                    return;
                }
                else
                {
                    if (dressFinger != null)
                    {
                        if (orgFingerParent != null)
                        {
                            dressFinger.transform.parent = orgFingerParent.transform;
                        }
                        dressFinger.transform.localScale = Vector3.one;
                        // The pointer returns to its original parent at unit scale and sits on the
                        // chosen tab, 20 units up.
                        dressFinger.transform.localPosition = new Vector3(dressUpTabOffsetX, 20f, dressFinger.transform.localPosition.z);
                    }
                }
            }
            else if (index == 6)
            {
                //タブを変えて、その着せ替えレンズ中にいる場合は、フィンガーを着せ替えレンズに移動する
                //一つも着ていない場合は飛ばす
                bool allDressOut = false;
                // Step 6 first checks whether anything is worn at all; a missing list ends the
                // method.
                for (int i = 0, l = 3; i < l; i++)
                {
                    List<int> checkList = new List<int>();
                    switch (i)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.headDressList;
                            break;

                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.clothesDressList;
                            break;

                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }
                            checkList = SaveData.instance.faceDressList;
                            break;
                    }

                    for (int j = 0, m = checkList.Count; j < m; j++)
                    {
                        if (Mathf.Abs(checkList[j]) > 0)
                        {
                            allDressOut = true;
                            break;
                        }
                    }
                }

                if (!allDressOut)
                {
                    // Nothing worn: skip to step 7.
                    SetDressFinger(7);
                    return;
                }
                else
                {

                    // If the open tab is the one chosen in step 5, the pointer moves into the item
                    // list; otherwise the player is sent back to pick that tab.
                    if (dressUpTabNo == (int)dressWindow.baseCategory)
                    {
                        //ドレスアップ中のタブだった場合
                        if (dressFinger != null)
                        {
                            if (orgFingerParent == null)
                            {
                                // The original parent is saved only once, so later steps can put
                                // the pointer back.
                                orgFingerParent = dressFinger.transform.parent;
                            }
                            dressFinger.transform.parent = dressItemParentObj.transform;
                            dressFinger.transform.localScale = Vector3.one * 0.8f;
                            // Placed 70 up and 10 left of the chosen item, at 0.8 scale inside the
                            // item list.
                            dressFinger.transform.localPosition = dressWindow.dressUpItemList[dressUpItemNo].transform.localPosition + Vector3.up * 70f + Vector3.left * 10f;
                        }
                    }
                    else
                    {
                        //違うタブの場合はタブ移動を促す
                        if (orgFingerParent != null && dressFinger != null)
                        {
                            // The pointer returns to its original parent before step 5 places it
                            // on the tab bar.
                            dressFinger.transform.parent = orgFingerParent;
                        }
                        SetDressFinger(5);
                        return;
                    }
                }
            }

            // Stored only when no step above sent the pointer on, so PlayerPrefs keeps the step
            // actually shown.
            DressUpTutorialFlag = index;
            dressFinger.gameObject.SetActive(activeFlag);
            SetDressUpMessage(DressUpTutorialFlag);

            // The depth starts at 0. The panel behind step i, when shown, lifts it one higher; a
            // hidden entry resets it to 0.
            dressUpTutorialPanel.depth = 0;
            for (int i = 0, l = dressUpTutorialBackPanelList.Count; i < l; i++)
            {
                if (dressUpTutorialBackPanelList[i] == null || dressUpTutorialPanel == null)
                {
                    continue;
                }
                if (dressUpTutorialBackPanelList[i].gameObject.activeInHierarchy)
                {
                    if (i == DressUpTutorialFlag)
                    {
                        dressUpTutorialPanel.depth = dressUpTutorialBackPanelList[i].depth + 1;
                        break;
                    }
                }
                else
                {
                    dressUpTutorialPanel.depth = 0;
                }
            }
        }
    }

    /// <summary>
    /// Ends the dress tutorial when the item the pointer showed (chosen tab and index) is the one
    /// used. It shows the final message and stores -1.
    /// </summary>
    public void EndDressTutorial(int no)
    {
        // Ignored when the tutorial is not running or the cage tutorial is unfinished.
        if (!DressTutorialFinishFlag || !CatTutorialFlag)
        {
            return;
        }

        //レンズ中のアイテムを使っていたら終了コメント
        if (dressWindow != null && (int)dressWindow.baseCategory == dressUpTabNo)
        {
            // The item list must be long enough, the entry must exist, and its itemNo must equal
            // the used item.
            if (dressWindow.dressUpItemList != null && dressWindow.dressUpItemList.Count > dressUpItemNo && dressWindow.dressUpItemList[dressUpItemNo] != null && dressWindow.dressUpItemList[dressUpItemNo].itemNo == no)
            {
                SetDressUpMessage(7);
                // The step becomes -1 before SetDressFingerTransform, which acts only at -1.
                DressUpTutorialFlag = -1;
                SetDressFingerTransform(7);

                if (dressUpTutorialPanel != null)
                {
                    dressUpTutorialPanel.depth = tutorialDefaultDepth;
                }
            }
        }
    }

    public void SetDressFingerTransform(string index)
    {
        // For UI events that pass the index as text; int.Parse throws on text that is not a
        // number.
        SetDressFingerTransform(int.Parse(index));
    }

    /// <summary>
    /// Places the pointer after the dress tutorial has ended (step -1) and while the finish flag is
    /// still set. Index 3 also clears that flag.
    /// </summary>
    public void SetDressFingerTransform(int index)
    {
        // Acts only once the step is -1 and the flag is still set.
        if (DressUpTutorialFlag != -1 || !DressTutorialFinishFlag)
        {
            return;
        }

        if (dressFinger != null)
        {
            //元に戻す
            if (orgFingerParent)
            {
                // The pointer goes back to its original parent before table positions are used.
                dressFinger.transform.parent = orgFingerParent;
            }
            dressFinger.transform.localPosition = fingerPosDress[index];
            dressFinger.transform.localEulerAngles = fingerRotDress[index];
            dressFinger.SetActive(true);

            //BannerAdBalanceがオフセットをする場合は追加
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                if (index == 0 || index == 3)
                {
                    dressFinger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
        }

        if (index == 3)
        {
            // Index 3 clears the flag, so later calls here and in SetDressFinger do nothing.
            DressTutorialFinishFlag = false;
        }
    }

    /// <summary>
    /// Keeps the dress message text in step with the stored step while the message is shown.
    /// </summary>
    private void UpdateDressTutorial()
    {
        // Waits until the cage tutorial is done and inactive.
        if (!CatTutorialFlag || tutorialFlag)
        {
            return;
        }

        if (!dressTutorialMessage.activeInHierarchy)
        {
            return;
        }
        
        //指示用テキストの表示
        if (dressTutorialLabel != null)
        {
            // The finished state (-1) shows entry 7.
            if (DressUpTutorialFlag != -1)
            {
                dressTutorialLabel.text = dressTutorialMessageList[DressUpTutorialFlag];
            }
            else
            {
                dressTutorialLabel.text = dressTutorialMessageList[7];// ついでに追加したメッセージのインデックスで表示
            }
        }
    }

    /// <summary>
    /// Hides the dress pointer and its message without changing any stored step.
    /// </summary>
    public void DressFingerActiveFalse()
    {
        if (dressFinger != null)
        {
            dressFinger.SetActive(false);
        }
        if (dressTutorialMessage != null)
        {
            dressTutorialMessage.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the dress message for a step and shows the box only when that text is not empty.
    /// Negative steps do nothing.
    /// </summary>
    private void SetDressUpMessage(int index)
    {
        if (index < 0)
        {
            return;
        }

        if (dressTutorialLabel != null)
        {
            dressTutorialLabel.text = dressTutorialMessageList[index];
            // The label hides itself for empty entries such as step 2.
            dressTutorialLabel.gameObject.SetActive(!string.IsNullOrEmpty(dressTutorialLabel.text));
        }

        if (dressTutorialMessage != null)
        {
            dressTutorialMessage.SetActive(!string.IsNullOrEmpty(dressTutorialMessageList[index]));
            if (dressFinger != null)
            {
                // Steps 6 and 7 always put the message at y 200; other steps put it on the half
                // away from the pointer.
                if (index == 7 || index == 6)
                {
                    dressTutorialMessage.transform.localPosition = new Vector3(0, 200f, dressTutorialMessage.transform.localPosition.z);
                }
                else
                {
                    if (dressFinger.transform.localPosition.y >= 0)
                    {
                        dressTutorialMessage.transform.localPosition = new Vector3(0, -200f, dressTutorialMessage.transform.localPosition.z);
                    }
                    else
                    {
                        dressTutorialMessage.transform.localPosition = new Vector3(0, 200f, dressTutorialMessage.transform.localPosition.z);
                    }
                }
            }

            if (SaveData.instance == null || SaveData.instance.data == null)
            {
                return;
            }
            // At step 7, if the free gacha is still unused, the message is hidden.
            if (index == 7 && SaveData.instance.data.gachaFree == 0)
            {
                dressTutorialMessage.SetActive(false);
            }
        }
    }

    /*
     *  合体チュートリアル
     */

    private const string MixTutorialFlagKey = "MixTutorialFlagKey";

    /// <summary>
    /// Pointer sprite for the combine tutorial; it is positioned inside mixBreathMove.
    /// </summary>
    [SerializeField]
    private GameObject mixFinger;

    //指がついてるルートオブジェ
    [SerializeField]
    private GameObject mixBreathMove;
    /// <summary>
    /// SetMixFinger moves on from step 6 when this window is closed.
    /// </summary>
    [SerializeField]
    private GameObject buyDiamondWindow;
    [SerializeField]
    private GameObject mixTutorialMessage;
    [SerializeField]
    private UILabel mixTutorialLabel;

    //チュートリアルメッセージ（List）
    private List<string> mixTutorialMessageList
    {
        // Built fresh on each read. The 11 entries line up with combine steps 0 to 10; empty
        // entries show no text.
        get
        {
            return new List<string>()
                {
                    LocalizationCustom.Get("120",LocalizationCustom.LocalizeType.Normal),
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    LocalizationCustom.Get("121",LocalizationCustom.LocalizeType.Normal),
                    LocalizationCustom.Get("122",LocalizationCustom.LocalizeType.Normal),
                    string.Empty,
                    string.Empty,
                    LocalizationCustom.Get("123",LocalizationCustom.LocalizeType.Normal),
                    string.Empty,
                    string.Empty,
                };
        }
    }

    /// <summary>
    /// Current combine step. It is static, so it survives scene reloads during a run.
    /// </summary>
    public static int MixTutorialIndex = 0;
    /// <summary>
    /// Set by InitMixTutorial once the conditions are met; while false, the combine methods do
    /// nothing.
    /// </summary>
    private static bool MixTutorialStart = false;
    /// <summary>
    /// Per-step pointer position, pointer rotation and message position for the combine tutorial.
    /// </summary>
    public struct TutorialState
    {
        public Vector3 fingerPos;
        public Vector3 fingerRot;
        public Vector3 messagePos;

        public TutorialState(Vector3 fingerPos, Vector3 fingerRot, Vector3 messagePos)
        {
            this.fingerPos = fingerPos;
            this.fingerRot = fingerRot;
            this.messagePos = messagePos;
        }
    }
    /// <summary>
    /// One entry per combine step, 0 to 10, read by index in SetMixFinger.
    /// </summary>
    public List<TutorialState> mixTutorialStateList = new List<TutorialState>()
    {
        new TutorialState(new Vector3(-200,-200,0),new Vector3(0,0,180),new Vector3(0,180,0)),
        new TutorialState(new Vector3(0,-85,0),new Vector3(0,0,0),new Vector3(0,0,0)),
        new TutorialState(new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0)),
        new TutorialState(new Vector3(0,-65,0),new Vector3(0,0,0),new Vector3(0,0,0)),
        new TutorialState(new Vector3(0,-70,0),new Vector3(0,0,0),new Vector3(0,240,0)),
        new TutorialState(new Vector3(0,-70,0),new Vector3(0,0,0),new Vector3(0,250,0)),
        new TutorialState(new Vector3(0,-265,0),new Vector3(0,0,0),new Vector3(0,0,0)),
        new TutorialState(new Vector3(0,-75,0),new Vector3(0,0,0),new Vector3(0,0,0)),
        new TutorialState(new Vector3(0,-75,0),new Vector3(0,0,0),new Vector3(0,270,0)),
        new TutorialState(new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0)),
        new TutorialState(new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0)),
    };

    /// <summary>
    /// Entry i, when not null, is the object mixBreathMove is moved under for step i. Its count
    /// caps the steps SetMixFinger accepts.
    /// </summary>
    [SerializeField]
    private List<GameObject> mixTutorialParentObjList = new List<GameObject>();

    /// <summary>
    /// Colliders switched off while the combine tutorial runs.
    /// </summary>
    [SerializeField]
    private List<BoxCollider> enableMagniList = new List<BoxCollider>();

    /// <summary>
    /// Entry i is the panel behind combine step i; SetMixFinger raises mixTutorialPanel above it.
    /// </summary>
    [SerializeField]
    private List<UIPanel> mixTutorialBackPanelList = new List<UIPanel>();

    [SerializeField]
    private UIPanel mixTutorialPanel;

    /// <summary>
    /// mixBreathMove's original parent, saved in InitMixTutorial. When it is null, the pointer is
    /// never moved to another parent.
    /// </summary>
    private Transform mixDefaultFingerTranform = null;

    /// <summary>
    /// Stored in PlayerPrefs. Unlike CatTutorialFlag, setting it false writes 0.
    /// </summary>
    public static bool MixTutorialFlag
    {
        get
        {
            return PlayerPrefs.GetInt(MixTutorialFlagKey, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(MixTutorialFlagKey, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Starts the combine tutorial for players who have not combined cats yet, own at least two
    /// uncombined cats, and pass the level check. Players found to have combined already are marked
    /// done.
    /// </summary>
    private void InitMixTutorial()
    {
        if (VisitManager.VisitMode)
        {
            return;
        }

        // Skipped in the dress-up scene or when the select window header or save data is missing.
        if (catSelectWindow == null || catSelectWindow.header == null || SaveData.instance == null || SaveData.instance.data == null || DressUpScene)
        {
            return;
        }

        //フラグがたっていて、合体が使われていたら処理終了
        if (SaveData.instance.data.couplingFree == 1)
        {
            // Having used the free combine already counts as finished.
            MixTutorialFlag = true;
            return;
        }

        //チュートリアル済みなら合体使用済みにして処理終了
        else if (MixTutorialFlag)
        {
            // If the stored flag says done but the save does not, the save is updated to match.
            if (SaveData.instance != null && SaveData.instance.data != null)
            {
                SaveData.instance.data.couplingFree = 1;
            }
            return;
        }

        // The pointer root's parent is saved before SetMixFinger can move it, so it can be put
        // back.
        if (mixBreathMove != null)
        {
            //もと親退避
            mixDefaultFingerTranform = mixBreathMove.transform.parent;
        }

        //他のチュートリアル中には表示しない
        if (DressUpTutorialFlag != -1)
        {
            // The combine tutorial waits until the dress tutorial is finished or cancelled.
            return;
        }

        //第１合体達成チェック
        for (int i = 0, l = SaveData.instance.tbl_user_catList.Count; i < l; i++)
        {
            // Any saved cat with a non-zero state03 counts as having combined before, which marks
            // the tutorial done.
            if (SaveData.instance.tbl_user_catList[i] == null)
            {
                continue;
            }
            if (SaveData.instance.tbl_user_catList[i].state03 != 0)
            {
                MixTutorialFlag = true;
                if (SaveData.instance != null && SaveData.instance.data != null)
                {
                    SaveData.instance.data.couplingFree = 1;
                }
                return;
            }
        }

        //未合体の猫が２者いるか
        int mixCatCheck = 0;
        bool mixCatCheckFlag = false;
        bool firstTutorialChat = false;
        // Counts cats with state03 0 and stops at two, the least needed to combine.
        for (int i = 0, l = SaveData.instance.tbl_user_catList.Count; i < l; i++)
        {
            if (SaveData.instance.tbl_user_catList[i] == null)
            {
                continue;
            }
            if (SaveData.instance.tbl_user_catList[i].state03 == 0)
            {
                mixCatCheck++;
                if (mixCatCheck >= 2)
                {
                    firstTutorialChat = true;
                    break;
                }
            }
        }
        if (!firstTutorialChat)
        {
            return;
        }

        // The header's level check with 3 and false must pass. It also sets the static start flag.
        if (catSelectWindow.header.CheckLevel(3, false))
        {
            mixCatCheckFlag = true;
            MixTutorialStart = true;
        }

        //レベルに達していなかったら終了
        if (!mixCatCheckFlag)
        {
            return;
        }

        // The flag is cleared so the steps below are not blocked.
        MixTutorialFlag = false;

        // Colliders are turned off before the first step is shown.
        SetMagniBoxCollider();
        SetMixFinger(0);
    }

    /// <summary>
    /// Moves the combine tutorial on from the steps that wait for other windows.
    /// </summary>
    private void UpdateMixTutorial()
    {
        if (MixTutorialFlag || !MixTutorialStart)
        {
            return;
        }

        // At step 6, once the buy window closes, the tutorial goes to step 7 if a combine has
        // finished and back to step 5 if not.
        if (MixTutorialIndex == 6 && buyDiamondWindow != null && !buyDiamondWindow.activeSelf && SaveData.instance != null)
        {
            if (SaveData.instance.couplingFinish)
            {
                SetMixFinger(7);
            }
            else
            {
                SetMixFinger(5);
            }
        }

        if (MixTutorialIndex == 2)
        {
            // At step 2, the tutorial moves on to step 3 when parent object 3 becomes visible.
            if (mixTutorialParentObjList[3].activeSelf)
            {
                SetMixFinger(3);
            }
        }
    }

    private void SetMixFinger(string index)
    {
        // For UI events that pass the step as text; int.Parse throws on text that is not a number.
        SetMixFinger(int.Parse(index));
    }

    /// <summary>
    /// Moves the combine pointer to a step, or sends it on when that step's preconditions fail. It
    /// then sets the pointer's parent, position, visibility and panel depth for the step.
    /// </summary>
    private void SetMixFinger(int index)
    {
        if (MixTutorialFlag || !MixTutorialStart)
        {
            return;
        }

        // Steps beyond the parent list are ignored, so that list must have one entry per step.
        if (mixTutorialParentObjList == null || mixTutorialParentObjList.Count <= index)
        {
            return;
        }

        // Stored before the checks below; a step that sends the pointer on overwrites it through
        // the nested call.
        MixTutorialIndex = index;
        if (MixTutorialIndex == 1)
        {
            // Step 1 needs the menu open; otherwise the tutorial falls back to step 0.
            if (menuWindow != null && !menuWindow.gameObject.activeSelf)
            {
                SetMixFinger(0);
                return;
            }
        }
        else if (MixTutorialIndex == 2)
        {
            if (catSelectWindow != null)
            {
                // At step 2, a finished combine jumps to 7, and CheckCoupling on the select window
                // jumps to 5.
                if (SaveData.instance != null && SaveData.instance.couplingFinish)
                {
                    SetMixFinger(7);
                    return;
                }

                if (catSelectWindow.CheckCoupling())
                {
                    SetMixFinger(5);
                    return;
                }
            }
        }
        else if (MixTutorialIndex == 3)
        {
            // At step 3, CheckCoupling sends the tutorial back to step 1.
            if (SaveData.instance != null && catSelectWindow.CheckCoupling())
            {
                SetMixFinger(1);
                return;
            }
        }
        // The pointer root first goes back to its original parent at zero offset, so no earlier
        // step's parent is left.
        if (mixDefaultFingerTranform != null)
        {
            mixBreathMove.transform.parent = mixDefaultFingerTranform;
            mixBreathMove.transform.localScale = Vector3.one;
            mixBreathMove.transform.localPosition = Vector3.zero;
            mixBreathMove.transform.localEulerAngles = Vector3.zero;
        }
        if (mixTutorialParentObjList[index] == null)
        {
            // A step with no parent object uses the table position directly. Step 0 also adds the
            // banner offset.
            mixFinger.transform.localPosition = mixTutorialStateList[index].fingerPos;
            mixFinger.transform.localEulerAngles = mixTutorialStateList[index].fingerRot;

            //BannerAdBalanceがオフセットをする場合は追加
            if (bannerAdBalance != null && bannerAdBalance.success && index == 0)
            {
                mixFinger.transform.localPosition += bannerAdBalance.differencePos;
            }
        }
        else
        {
            if (mixDefaultFingerTranform != null)
            {
                // A step with a parent object moves the pointer root under it, and the table
                // position is then relative to that object.
                mixBreathMove.transform.parent = mixTutorialParentObjList[index].transform;
                mixBreathMove.transform.localScale = Vector3.one;
                mixBreathMove.transform.localPosition = Vector3.zero;
                mixBreathMove.transform.localEulerAngles = Vector3.zero;
            }
            mixFinger.transform.localPosition = mixTutorialStateList[index].fingerPos;
            mixFinger.transform.localEulerAngles = mixTutorialStateList[index].fingerRot;
        }

        // The pointer is switched off and then on again, so its OnDisable and OnEnable handlers
        // run; steps 2 and 9 leave it off.
        mixFinger.SetActive(false);
        if (MixTutorialIndex != 2 && MixTutorialIndex != 9)
        {
            mixFinger.SetActive(true);
        }

        //可変深さ指定
        mixTutorialPanel.depth = 0;
        // Panel i goes with step i: when it is shown, the tutorial panel goes one above it; a
        // hidden entry resets the depth to the default.
        for (int i = 0, l = mixTutorialBackPanelList.Count; i < l; i++)
        {
            if (mixTutorialBackPanelList[i] == null || mixTutorialPanel == null)
            {
                continue;
            }

            if (mixTutorialBackPanelList[i].gameObject.activeInHierarchy)
            {
                if (i == MixTutorialIndex)
                {
                    mixTutorialPanel.depth = mixTutorialBackPanelList[i].depth + 1;
                    break;
                }
            }
            else
            {
                mixTutorialPanel.depth = tutorialDefaultDepth;
            }
        }
    }

    /// <summary>
    /// Switches off each listed collider while the combine tutorial is running; null entries are
    /// skipped.
    /// </summary>
    private void SetMagniBoxCollider()
    {
        if (MixTutorialFlag || !MixTutorialStart)
        {
            return;
        }

        for (int i = 0, l = enableMagniList.Count; i < l; i++)
        {
            if(enableMagniList[i] == null)
            {
                continue;
            }

            enableMagniList[i].enabled = false;
        }
    }

    /// <summary>
    /// ネコパワー変更
    /// </summary>
    /// <param name="catId"></param>
    /// <param name="catIdentityNo"></param>
    /// <param name="effectId"></param>
    private void SetCatEffect(int catId, int catIdentityNo, int effectId)
    {
        // Set as the effect window's equip callback in OnEnable. It updates only the first shown
        // clone with the matching number and identity; hidden clones get nothing.
        for (int i = 0, l = catList.Count; i < l; i++)
        {
            if (catList[i].gameObject.activeInHierarchy &&
                catList[i].catNo == catId &&
                catList[i].identityNo == catIdentityNo)
            {
                catList[i].SetCatEffect(effectId);
                break;
            }
        }
    }
}
