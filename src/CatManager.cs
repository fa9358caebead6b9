using UnityEngine;
using System.Collections.Generic;
using CF.AssetBundle;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// 猫の基本クラス: one cat on screen. It wanders, eats from the bowl and from food placed in the
/// room, sleeps in the bed, plays with the room's toys, works at a building while in care, and can
/// be stroked, picked up and moved. A player's cat keeps its counts in Tbl_User_Item: state01
/// strokes, state02 meals, state06 love (好感度, 0 to 100) and state08 its mood
/// (SaveData.FeelingType). Cats with identityNo -1 are only shown (visitors, other players' cats)
/// and never write.
/// </summary>
public class CatManager : MonoBehaviour
{
    #region 列挙・クラス

    /// <summary>
    /// The value is the index into catMotion. HamsterAnimation matches animator objects by these
    /// names, so a renamed constant loses its animator.
    /// </summary>
    public enum MotionType
    {
        None,
        Walk,
        Run,
        Look,
        Sleep,
        Scratch,
        Stroll,
        Stroke,
        StrokeStomach,
        Eat,
        Catch,
        TouchWalk,
        TouchRun,
        SeeToy,
        ChaseToy,
        Bed,
        Wheel,
        Swing,
        Hurdle,
        Care,
        FinishCare,
        FatNone,
        FeatherToy,
        MySpeech,
        YourSpeech,
        AthleticUp,
        AthleticDown,
        AthleticStop,
        FlowerStand,
        FlowerRun,
        FlowerSmile,
        FlowerScratch,
        HotSpring,
        RefreshSleep,
        RestaurantEat,
        Max,
    }

    /// <summary>
    /// use_flag values that keep a cat from being picked (ORMAccess.UseFlagType Coupling and
    /// CouplingEnd).
    /// </summary>
    public enum UseFlag
    {
        karikari2 = -4,
        karikari = -3,
    }

    /// <summary>
    /// Kind of picture a SpriteLoader reads; the number is part of the callers' data.
    /// </summary>
    public enum SpriteType
    {
        Cat = 6,
    }

    /// <summary>
    /// One motion: its frames, how long it lasts and whether it repeats until changed.
    /// </summary>
    [System.Serializable]
    public class MotionInfo
    {
        public string motionName;
        public float motionTime;
        public bool loop;
        public float frameTime;
        public int[] spriteNo;
        public Animator animator;

        public MotionInfo() { }

        public MotionInfo(MotionType type, float motionTime, bool loop, float frameTime, params int[] spriteNo)
        {
            this.motionName = type.ToString();
            this.motionTime = motionTime;
            this.loop = loop;
            this.frameTime = frameTime;
            this.spriteNo = spriteNo;
        }
    }

    /// <summary>
    /// Loads one cat picture into a SpriteRenderer: from Resources first, otherwise from the cat's
    /// asset pack under the url. Pictures are kept once loaded, so changing frames costs nothing.
    /// </summary>
    public class SpriteLoader : IAssetBundleLoadEvent
    {
        private static Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

        public SpriteLoader(string url, int spriteType, SpriteRenderer target)
        {
            Url = url;
            Type = spriteType;
            Target = target;
        }

        public string Url { get; private set; }
        public int Type { get; private set; }
        public SpriteRenderer Target { get; private set; }
        public bool IsLoading { get; private set; }

        // The picture asked for last; a pack that arrives late shows only this one.
        private int loadNo;
        private int loadSpriteNo;

        public void Load(int no, int spriteNo)
        {
            loadNo = no;
            loadSpriteNo = spriteNo;

            string name = GetSpriteName(no, spriteNo);
            Sprite sprite;
            if (cache.TryGetValue(name, out sprite) && sprite != null)
            {
                SetSprite(sprite);
                return;
            }

            sprite = Resources.Load<Sprite>(GetResourcesPath() + name);
            if (sprite != null)
            {
                cache[name] = sprite;
                SetSprite(sprite);
                return;
            }

            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(this, Url + GetBundleName(no), 1);
        }

        private string GetSpriteName(int no, int spriteNo)
        {
            switch ((SpriteType)Type)
            {
                case SpriteType.Cat:
                    return "cat_" + no + "_" + spriteNo;
            }
            return no + "_" + spriteNo;
        }

        private string GetResourcesPath()
        {
            switch ((SpriteType)Type)
            {
                case SpriteType.Cat:
                    return "Sprite/Cat/";
            }
            return "Sprite/";
        }

        private string GetBundleName(int no)
        {
            switch ((SpriteType)Type)
            {
                case SpriteType.Cat:
                    return "cat_" + no;
            }
            return no.ToString();
        }

        private void SetSprite(Sprite sprite)
        {
            if (Target != null)
            {
                Target.sprite = sprite;
            }
        }

        public void OnStart(AssetBundleLoader assetBundleLoader) { }

        public void OnStop(AssetBundleLoader assetBundleLoader) { }

        public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time) { }

        public void OnSuccess(AssetBundleLoader assetBundleLoader)
        {
            CommonResult(assetBundleLoader);
        }

        public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
        {
            CommonResult(assetBundleLoader);
        }

        private void CommonResult(AssetBundleLoader assetBundleLoader)
        {
            IsLoading = false;
            if (assetBundleLoader == null || assetBundleLoader.AssetBundle == null)
            {
                return;
            }
            string name = GetSpriteName(loadNo, loadSpriteNo);
            Sprite sprite = assetBundleLoader.AssetBundle.LoadAsset<Sprite>(name);
            if (sprite != null)
            {
                cache[name] = sprite;
                SetSprite(sprite);
            }
        }
    }

    /// <summary>
    /// Where a cat is heading while it walks there with TouchWalk.
    /// </summary>
    private enum Goal
    {
        None,
        Bowl,
        Bed,
        Wheel,
        Swing,
        Hurdle,
        Care,
    }

    #endregion

    #region 定数

    /// <summary>Beyond this distance a called cat runs instead of walking.</summary>
    protected const float DistanceRun = 300f;
    /// <summary>Seconds a finger must stay on a cat to pick it up.</summary>
    private const float CatchLimit = 0.6f;
    /// <summary>Screen distance a finger travels over the cat for one stroke.</summary>
    private const float StrokeDistance = 80f;
    /// <summary>Coins for one stroke (paid while stamina lasts).</summary>
    private const int StrokeCoin = 1;
    /// <summary>Highest love (好感度) in state06.</summary>
    public const int CityLoveMax = 100;
    /// <summary>Refused strokes of a cat in a bad mood before FeelingCheckWindow opens.</summary>
    private const int FeelingCheckNum = 3;
    /// <summary>Seconds a cat stays full after a meal.</summary>
    private const float FatTime = 60f;
    /// <summary>How often the mood is read back from SaveData.</summary>
    private const float FeelingCheckTime = 1f;
    private const float WalkSpeed = 60f;
    private const float RunSpeed = 180f;
    private const float StrollSpeed = 30f;
    /// <summary>A held cat draws above everything in the room.</summary>
    private const int CatchSortingOrder = 1000;

    #endregion

    #region 変数

    public int catNo;
    public int identityNo;
    public float scale = 1f;
    public int effectId;

    /// <summary>Working at a building (or using a plaza area); the cat's own choices stop.</summary>
    public bool careFlag;
    public bool visitorFlag;
    /// <summary>Shown as a picture in a window: it animates but never moves or chooses by itself.</summary>
    public bool iconFlag;
    public bool bedSleepFlag;
    public bool wheelFlag;
    public bool swingFlag;
    public bool hurdleFlag;
    public bool toySeeFlag;
    /// <summary>Strokes since this cat appeared on screen.</summary>
    public int thisStrokeNum;

    public MotionType motionType { get; protected set; }

    public SpriteRenderer catSprite;

    [SerializeField]
    protected CageManager cageManager;
    [SerializeField]
    protected Camera camera;
    [SerializeField]
    protected List<MotionInfo> catMotion = new List<MotionInfo>();
    [SerializeField]
    protected GameObject visitorNameObject;
    [SerializeField]
    protected UILabel visitorNameLabel;
    [SerializeField]
    protected GameObject sendExpStarObject;
    [SerializeField]
    private BoxCollider boxCollider;
    [SerializeField]
    private GameObject catEffectParent;
    [SerializeField]
    private SpriteRenderer feelingSprite;
    [SerializeField]
    private GameObject loveMaxObject;
    [SerializeField]
    private GameObject heartObject;
    [SerializeField]
    private TrainingLevelManager trainingLevelManager;
    [SerializeField]
    private FeelingCheckWindow feelingCheckWindow;

    protected bool catchFlag;
    protected float count;
    protected Vector3 velocity;
    protected bool fatFlag;
    /// <summary>Motions are played by animators (ChangeAnimator) instead of sprite frames.</summary>
    protected bool animationFlag;
    protected float catPosZ;

    // 好感度・ラブ
    private int strokeNum;
    private int eatNum;
    private int needStroke;
    private int needEat;
    private int cityLove;
    private bool loveMaxFlag;
    private SaveData.FeelingType feelingType = SaveData.FeelingType.Normal;
    private float feelingCheckTimer;
    private bool visitStrokeFlag;
    private string visitorName = string.Empty;

    // タッチ
    private bool touchDownFlag;
    private bool touchMoveFlag;
    private Vector3 prevTouchPos;
    private float strokeDistance;

    // モーション
    private float motionTimer;
    private float frameTimer;
    private int frameIndex;
    private float direction = 1f;
    private Vector3 spriteBaseScale = Vector3.one;
    private bool spriteBaseScaleSet;
    private SpriteLoader spriteLoader;
    private float fatTimer;
    private float heartTimer;

    // 行き先
    private Goal goal = Goal.None;
    private FurnitureManager careFurniture;
    private FurnitureManager eatFood;
    private List<FurnitureManager> cityFoodList = new List<FurnitureManager>();

    // 壁
    private float wallX;
    private float wallY;
    private float wallYTopGap;
    private float wallYUnderGap;
    private float scaleHalf;

    // ネコパワー
    private GameObject catEffectObject;
    private Renderer[] catEffectRenderers = new Renderer[0];
    private AssetResourcesLoader<GameObject> catEffectLoader;

    #endregion

    #region static

    /// <summary>Highest cat number in the master.</summary>
    public static int CatMax
    {
        get
        {
            int max = 0;
            if (SaveData.instance == null)
            {
                return max;
            }
            List<Mst_Cat> list = SaveData.instance.mst_catList;
            for (int i = 0, l = list.Count; i < l; i++)
            {
                if (list[i] != null && list[i].id > max)
                {
                    max = list[i].id;
                }
            }
            return max;
        }
    }

    /// <summary>All strokes of the player's cats (sum of state01).</summary>
    public static int StrokeNum
    {
        get { return SumCatState(1); }
    }

    /// <summary>All meals of the player's cats (sum of state02).</summary>
    public static int EatNum
    {
        get { return SumCatState(2); }
    }

    /// <summary>Refused strokes since FeelingCheckWindow last closed.</summary>
    public static int CheckHaveItemCount = 0;

    private static int SumCatState(int stateNo)
    {
        if (SaveData.instance == null)
        {
            return 0;
        }
        int sum = 0;
        List<Tbl_User_Item> list = SaveData.instance.tbl_user_catList;
        for (int i = 0, l = list.Count; i < l; i++)
        {
            if (list[i] == null)
            {
                continue;
            }
            sum += stateNo == 1 ? list[i].state01 : list[i].state02;
        }
        return sum;
    }

    /// <summary>
    /// Shows the icon of a cat number in an NGUI sprite.
    /// </summary>
    public static void SetImageNGUI(UISprite sprite, int catNo)
    {
        if (sprite == null)
        {
            return;
        }
        if (MainManager.instance != null && MainManager.instance.atlasList != null)
        {
            sprite.atlas = MainManager.instance.atlasList.GetAtlas(catNo);
        }
        sprite.spriteName = GetImageNameNGUI(catNo);
    }

    private static string GetImageNameNGUI(int catNo)
    {
        return "cat_" + catNo;
    }

    /// <summary>
    /// Love is full once both the strokes and the meals reach what the cat kind needs. Cats that
    /// are not the player's (no item, identity below 0) never are.
    /// </summary>
    public static bool CheckLoveMax(int stroke, int eat, int itemId, int identityNo, int needStroke, int needEat)
    {
        if (itemId <= 0 || identityNo < 0 || needStroke + needEat <= 0)
        {
            return false;
        }
        return stroke >= needStroke && eat >= needEat;
    }

    /// <summary>
    /// Share of the love meter from 0 to 1: strokes and meals each count up to what is needed.
    /// Example: needs 10 and 10, with 10 strokes and 5 meals, gives 0.75.
    /// </summary>
    public static float CheckLoveFillAmount(int stroke, int eat, int itemId, int identityNo, int needStroke, int needEat)
    {
        if (itemId <= 0 || identityNo < 0 || needStroke + needEat <= 0)
        {
            return 0f;
        }
        int num = Mathf.Clamp(stroke, 0, needStroke) + Mathf.Clamp(eat, 0, needEat);
        return Mathf.Clamp01((float)num / (needStroke + needEat));
    }

    #endregion

    #region Unity

    protected void OnEnable()
    {
        InitOnEnable();
    }

    protected void OnDisable()
    {
        if (catchFlag)
        {
            TouchMove.OtherCatch = false;
            catchFlag = false;
        }
        touchDownFlag = false;
        LeaveFurniture();
        goal = Goal.None;
    }

    protected virtual void Update()
    {
        UpdateAnimation();
        UpdateHeart();

        if (iconFlag)
        {
            return;
        }

        if (catchFlag)
        {
            UpdateCatch();
            SetSortingOrder();
            return;
        }

        UpdateMove();
        UpdateMotionTime();
        UpdateFat();
        UpdateFeelingTimer();
        SetSortingOrder();
    }

    #endregion

    #region 初期化

    /// <summary>
    /// Everything a cat needs each time it is shown: the motion table, its pictures, walls, name,
    /// mood and love.
    /// </summary>
    protected void InitOnEnable()
    {
        InitMotion();

        catPosZ = transform.localPosition.z;
        if (camera == null)
        {
            camera = cageManager != null && cageManager.catCamera != null ? cageManager.catCamera : Camera.main;
        }
        if (catSprite != null && !spriteBaseScaleSet)
        {
            Vector3 s = catSprite.transform.localScale;
            spriteBaseScale = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), s.z);
            spriteBaseScaleSet = true;
        }

        ChangeAtlas(catNo, identityNo);
        InitWall();

        catchFlag = false;
        touchDownFlag = false;
        count = 0f;
        velocity = Vector3.zero;
        goal = Goal.None;
        if (catSprite != null)
        {
            catSprite.color = Color.white;
        }

        if (visitorNameObject != null)
        {
            visitorNameObject.SetActive(!string.IsNullOrEmpty(visitorName));
        }

        SetDirection(Random.value < 0.5f ? -1f : 1f);
        UpdateFeeling();
        SetLoveMaxObject();

        if (!careFlag)
        {
            ChangeMotion(MotionType.None);
            // Cats do not all start their first motion in step.
            motionTimer = Random.Range(0f, GetMotion(MotionType.None).motionTime);
        }
    }

    /// <summary>
    /// Fills the motion table up to MotionType.Max with the built-in motions; entries already set
    /// (by a scene or by a caller) are kept.
    /// </summary>
    private void InitMotion()
    {
        if (catMotion == null)
        {
            catMotion = new List<MotionInfo>();
        }
        for (int i = 0; i < (int)MotionType.Max; i++)
        {
            if (catMotion.Count <= i)
            {
                catMotion.Add(DefaultMotion((MotionType)i));
            }
            else if (catMotion[i] == null)
            {
                catMotion[i] = DefaultMotion((MotionType)i);
            }
        }
    }

    private static MotionInfo DefaultMotion(MotionType type)
    {
        switch (type)
        {
            case MotionType.Walk:           return new MotionInfo(type, 4f, false, 0.25f, 3, 4);
            case MotionType.Run:            return new MotionInfo(type, 2.5f, false, 0.12f, 5, 6);
            case MotionType.Look:           return new MotionInfo(type, 2f, false, 1f, 7);
            case MotionType.Sleep:          return new MotionInfo(type, 8f, false, 0.8f, 8, 9);
            case MotionType.Scratch:        return new MotionInfo(type, 2f, false, 0.2f, 10, 11);
            case MotionType.Stroll:         return new MotionInfo(type, 5f, false, 0.4f, 3, 4);
            case MotionType.Stroke:         return new MotionInfo(type, 1.5f, false, 0.25f, 12, 13);
            case MotionType.StrokeStomach:  return new MotionInfo(type, 1.5f, false, 0.25f, 14, 15);
            case MotionType.Eat:            return new MotionInfo(type, 3f, false, 0.3f, 16, 17);
            case MotionType.Catch:          return new MotionInfo(type, 1f, true, 1f, 18);
            case MotionType.TouchWalk:      return new MotionInfo(type, 2f, false, 0.25f, 3, 4);
            case MotionType.TouchRun:       return new MotionInfo(type, 1.5f, false, 0.12f, 5, 6);
            case MotionType.SeeToy:         return new MotionInfo(type, 5f, false, 0.3f, 7, 23);
            case MotionType.ChaseToy:       return new MotionInfo(type, 1.3f, false, 0.12f, 5, 6);
            case MotionType.Bed:            return new MotionInfo(type, 10f, false, 0.8f, 8, 9);
            case MotionType.Wheel:          return new MotionInfo(type, 5f, false, 0.1f, 5, 6);
            case MotionType.Swing:          return new MotionInfo(type, 6f, false, 0.5f, 1, 2);
            case MotionType.Hurdle:         return new MotionInfo(type, 1.5f, false, 0.3f, 19, 20);
            case MotionType.Care:           return new MotionInfo(type, 1f, true, 0.4f, 21, 22);
            case MotionType.FinishCare:     return new MotionInfo(type, 1.5f, false, 0.3f, 23, 24);
            case MotionType.FatNone:        return new MotionInfo(type, 3f, false, 0.8f, 24, 1);
            case MotionType.FeatherToy:     return new MotionInfo(type, 2f, false, 0.2f, 12, 19);
            case MotionType.MySpeech:       return new MotionInfo(type, 3f, false, 0.5f, 23, 24);
            case MotionType.YourSpeech:     return new MotionInfo(type, 3f, false, 0.5f, 7, 1);
            case MotionType.AthleticUp:     return new MotionInfo(type, 1f, true, 0.2f, 3, 4);
            case MotionType.AthleticDown:   return new MotionInfo(type, 1f, true, 0.2f, 3, 4);
            case MotionType.AthleticStop:   return new MotionInfo(type, 1f, true, 1f, 1);
            case MotionType.FlowerStand:    return new MotionInfo(type, 1f, true, 0.6f, 1, 2);
            case MotionType.FlowerRun:      return new MotionInfo(type, 1f, true, 0.12f, 5, 6);
            case MotionType.FlowerSmile:    return new MotionInfo(type, 1f, true, 0.4f, 23, 24);
            case MotionType.FlowerScratch:  return new MotionInfo(type, 1f, true, 0.2f, 10, 11);
            case MotionType.HotSpring:      return new MotionInfo(type, 1f, true, 1f, 8);
            case MotionType.RefreshSleep:   return new MotionInfo(type, 1f, true, 0.8f, 8, 9);
            case MotionType.RestaurantEat:  return new MotionInfo(type, 1f, true, 0.3f, 16, 17);
        }
        return new MotionInfo(type, 3f, false, 0.6f, 1, 2);
    }

    /// <summary>
    /// The motion table, filled with the built-in motions when a scene gave none.
    /// </summary>
    public List<MotionInfo> CatMotion
    {
        get
        {
            InitMotion();
            return catMotion;
        }
    }

    private MotionInfo GetMotion(MotionType type)
    {
        InitMotion();
        return catMotion[(int)type];
    }

    /// <summary>
    /// Shows another cat (or the same one again): its pictures are read for the new number.
    /// </summary>
    public void ChangeAtlas(int catNo, int identityNo)
    {
        this.catNo = catNo;
        this.identityNo = identityNo;

        if (catSprite != null && spriteLoader == null)
        {
            spriteLoader = new SpriteLoader(URL.AssetBundle, (int)SpriteType.Cat, catSprite);
        }
        ApplyScale();
        SetFrame(frameIndex);
    }

    /// <summary>
    /// The cat shown outside the room (stage map, roulette): one of the cats in the cage, or the
    /// favourite one when the cage is empty.
    /// </summary>
    public void ChangeCatCage()
    {
        if (SaveData.instance == null)
        {
            return;
        }
        List<Tbl_User_Item> list = CageManager.GetCageCats(0);
        if (list.Count <= 0)
        {
            list = SaveData.instance.tbl_user_catList;
        }

        Tbl_User_Item cat = null;
        if (list.Count > 0)
        {
            cat = list[Random.Range(0, list.Count)];
        }
        if (cat != null)
        {
            scale = GetDefaultScale(cat);
            ChangeAtlas(cat.item_id, cat.state03);
        }
        else
        {
            scale = 1f;
            ChangeAtlas(SaveData.instance.data.favoriteAnimalId, -1);
        }
    }

    /// <summary>
    /// Back to the size the cat has in the room (state05 2 is a small one).
    /// </summary>
    public void SetDefaultScale()
    {
        scale = GetDefaultScale(GetUserCat());
        ApplyScale();
    }

    private static float GetDefaultScale(Tbl_User_Item cat)
    {
        return cat != null && cat.state05 == 2 ? 0.7f : 1f;
    }

    /// <summary>
    /// The skill button's cat: shows the given owned cat.
    /// </summary>
    public void SetCat(Tbl_User_Item cat, bool icon)
    {
        if (cat == null)
        {
            return;
        }
        iconFlag = icon;
        scale = GetDefaultScale(cat);
        ChangeAtlas(cat.item_id, cat.state03);
        gameObject.SetActive(true);
        ChangeMotion(MotionType.None);
    }

    /// <summary>
    /// How much lower the cat's middle sits than a full-size cat's.
    /// </summary>
    public float GetScaleGap()
    {
        if (catSprite == null || catSprite.sprite == null)
        {
            return 0f;
        }
        return catSprite.sprite.rect.height * spriteBaseScale.y * (1f - scale);
    }

    #endregion

    #region 情報

    /// <summary>
    /// Stroke and meal counts and what the cat kind needs for full love. Display-only cats get
    /// -1, -1, 0, 0.
    /// </summary>
    public void ChangeInfo(int stroke, int eat, int needStroke, int needEat)
    {
        this.strokeNum = stroke;
        this.eatNum = eat;
        this.needStroke = needStroke;
        this.needEat = needEat;
        loveMaxFlag = CheckLoveMax(stroke, eat, catNo, identityNo, needStroke, needEat);
    }

    /// <summary>
    /// Love (state06), 0 to CityLoveMax.
    /// </summary>
    public void SetCityLove(int love)
    {
        cityLove = Mathf.Clamp(love, 0, CityLoveMax);
        SetLoveMaxObject();
    }

    private void SetLoveMaxObject()
    {
        if (loveMaxObject != null)
        {
            loveMaxObject.SetActive(cityLove >= CityLoveMax && !visitorFlag && identityNo >= 0);
        }
    }

    /// <summary>
    /// Shows a visitor's (or another player's) name over the cat.
    /// </summary>
    public void SetVisitorInfo(string userName)
    {
        visitorName = userName ?? string.Empty;
        if (visitorNameLabel != null)
        {
            visitorNameLabel.text = visitorName;
        }
        if (visitorNameObject != null)
        {
            WorldToScreenNGUIObject follow = visitorNameObject.GetComponent<WorldToScreenNGUIObject>();
            if (follow != null)
            {
                follow.target = transform;
            }
            visitorNameObject.SetActive(true);
        }
    }

    public void DeleteVisitor()
    {
        visitorName = string.Empty;
        visitorFlag = false;
        if (visitorNameObject != null)
        {
            visitorNameObject.SetActive(false);
        }
    }

    /// <summary>
    /// In a friend's room: one stroke of this cat counts for the friend.
    /// </summary>
    public void SetVisitStroke()
    {
        visitStrokeFlag = true;
    }

    /// <summary>
    /// Reads the mood (state08) the room's timers keep in SaveData.
    /// </summary>
    public void UpdateFeeling()
    {
        Tbl_User_Item cat = IsOwnCat() ? GetUserCat() : null;
        feelingType = cat != null ? (SaveData.FeelingType)cat.state08 : SaveData.FeelingType.Normal;
        if (feelingSprite != null)
        {
            bool disp = feelingType != SaveData.FeelingType.Normal;
            feelingSprite.gameObject.SetActive(disp);
            if (disp)
            {
                feelingSprite.sprite = Resources.Load<Sprite>("Sprite/Feeling/feeling_" + (int)feelingType);
            }
        }
    }

    private void UpdateFeelingTimer()
    {
        feelingCheckTimer -= Time.deltaTime;
        if (feelingCheckTimer <= 0f)
        {
            feelingCheckTimer = FeelingCheckTime;
            UpdateFeeling();
        }
    }

    /// <summary>
    /// A meal or a toy puts a bad mood right and pays DiamondShop.FeelingExpAndCoin. A sick cat
    /// stays sick.
    /// </summary>
    private void RecoverFeeling()
    {
        if (feelingType != SaveData.FeelingType.Bad || !IsOwnCat())
        {
            return;
        }
        SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.StateType.FeelingTime, (int)SaveData.FeelingType.Normal);
        Tbl_User_Item cat = GetUserCat();
        if (cat != null)
        {
            cat.state08 = (int)SaveData.FeelingType.Normal;
        }
        UpdateFeeling();

        DiamondShop.ExpAndCoin reward = DiamondShop.FeelingExpAndCoin;
        if (reward.coin > 0)
        {
            GiveCoin(reward.coin, false);
        }
        AddExp(reward.exp);
    }

    #endregion

    #region モーション

    public void ChangeMotion(MotionType type)
    {
        if (motionType != type)
        {
            LeaveMotion(motionType, type);
        }
        motionType = type;

        MotionInfo motion = GetMotion(type);
        motionTimer = motion.motionTime;
        frameTimer = 0f;
        frameIndex = 0;

        if (!IsMoveMotion(type))
        {
            velocity = Vector3.zero;
        }

        if (animationFlag)
        {
            ChangeAnimator();
        }
        else
        {
            SetFrame(0);
        }
    }

    /// <summary>
    /// Shows the animator of the current motion and hides the others.
    /// </summary>
    protected virtual void ChangeAnimator()
    {
        for (int i = 0, max = catMotion.Count; i < max; ++i)
        {
            if (catMotion[i] == null || catMotion[i].animator == null)
            {
                continue;
            }
            catMotion[i].animator.gameObject.SetActive(i == (int)motionType);
        }
    }

    private void UpdateAnimation()
    {
        if (animationFlag)
        {
            return;
        }
        MotionInfo motion = GetMotion(motionType);
        if (motion.spriteNo == null || motion.spriteNo.Length <= 1 || motion.frameTime <= 0f)
        {
            return;
        }
        frameTimer += Time.deltaTime;
        if (frameTimer >= motion.frameTime)
        {
            frameTimer -= motion.frameTime;
            SetFrame(frameIndex + 1);
        }
    }

    private void SetFrame(int index)
    {
        MotionInfo motion = GetMotion(motionType);
        if (motion.spriteNo == null || motion.spriteNo.Length == 0)
        {
            return;
        }
        frameIndex = index % motion.spriteNo.Length;
        if (spriteLoader != null && catNo > 0)
        {
            spriteLoader.Load(catNo, motion.spriteNo[frameIndex]);
        }
    }

    private static bool IsMoveMotion(MotionType type)
    {
        switch (type)
        {
            case MotionType.Walk:
            case MotionType.Run:
            case MotionType.Stroll:
            case MotionType.TouchWalk:
            case MotionType.TouchRun:
            case MotionType.ChaseToy:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the motion down; a motion that does not loop hands over to the next one.
    /// </summary>
    private void UpdateMotionTime()
    {
        MotionInfo motion = GetMotion(motionType);
        if (motion.loop)
        {
            return;
        }
        motionTimer -= Time.deltaTime;
        if (motionTimer > 0f)
        {
            return;
        }
        FinishMotion();
    }

    private void FinishMotion()
    {
        switch (motionType)
        {
            case MotionType.TouchWalk:
            case MotionType.TouchRun:
                velocity = Vector3.zero;
                if (goal != Goal.None)
                {
                    Arrive();
                    return;
                }
                break;

            case MotionType.ChaseToy:
            case MotionType.SeeToy:
                toySeeFlag = false;
                break;

            case MotionType.Eat:
                FinishEat();
                ChangeMotion(MotionType.FatNone);
                return;
        }

        // A working cat stays where it works.
        if (careFlag)
        {
            ChangeMotion(careFurniture != null ? MotionType.Care : MotionType.None);
            return;
        }
        ChooseNextMotion();
    }

    /// <summary>
    /// Ends what the old motion held: the bed, the wheel, the swing, the hurdle.
    /// </summary>
    private void LeaveMotion(MotionType oldType, MotionType newType)
    {
        if (oldType == MotionType.Bed && bedSleepFlag)
        {
            bedSleepFlag = false;
            if (cageManager != null && cageManager.bed != null)
            {
                cageManager.bed.End();
            }
        }
        if (oldType == MotionType.Wheel && wheelFlag)
        {
            wheelFlag = false;
            if (cageManager != null && cageManager.wheel != null)
            {
                cageManager.wheel.Stop();
            }
        }
        if (oldType == MotionType.Swing)
        {
            swingFlag = false;
        }
        if (oldType == MotionType.Hurdle)
        {
            hurdleFlag = false;
        }
        if (oldType == MotionType.Eat && newType != MotionType.FatNone)
        {
            eatFood = null;
        }
    }

    private void LeaveFurniture()
    {
        LeaveMotion(motionType, MotionType.None);
    }

    /// <summary>
    /// What a free cat does next: eat when food is there and it is hungry, sleep in the bed when
    /// full, sometimes play with the toys, otherwise wander.
    /// </summary>
    private void ChooseNextMotion()
    {
        velocity = Vector3.zero;
        goal = Goal.None;

        if (IsRoomCat() && !visitorFlag)
        {
            if (!fatFlag && feelingType != SaveData.FeelingType.Disease)
            {
                FurnitureManager food = GetCityFood();
                if (food != null)
                {
                    eatFood = food;
                    ChangeMotion(MotionType.Eat);
                    return;
                }
                if (CanUse(Goal.Bowl) && Random.value < 0.5f)
                {
                    GoTo(Goal.Bowl, cageManager.bowl);
                    return;
                }
            }
            if ((fatFlag || feelingType != SaveData.FeelingType.Normal) && CanUse(Goal.Bed) && Random.value < 0.5f)
            {
                GoTo(Goal.Bed, cageManager.bed);
                return;
            }
            if (Random.value < 0.15f)
            {
                Goal play = (Goal)Random.Range((int)Goal.Wheel, (int)Goal.Hurdle + 1);
                if (CanUse(play))
                {
                    GoTo(play, GetGoalFurniture(play));
                    return;
                }
            }
        }

        // With no walls to keep it in (the plaza, a window) the cat only does motions in place.
        if (wallX <= 0f)
        {
            MotionType[] still = { fatFlag ? MotionType.FatNone : MotionType.None, MotionType.Look, MotionType.Sleep, MotionType.Scratch };
            ChangeMotion(still[Random.Range(0, still.Length)]);
            return;
        }

        int r = Random.Range(0, 100);
        if (r < 30)
        {
            ChangeMotion(fatFlag ? MotionType.FatNone : MotionType.None);
        }
        else if (r < 55)
        {
            StartWander(MotionType.Walk, WalkSpeed);
        }
        else if (r < 60)
        {
            StartWander(MotionType.Run, RunSpeed);
        }
        else if (r < 70)
        {
            StartWander(MotionType.Stroll, StrollSpeed);
        }
        else if (r < 80)
        {
            ChangeMotion(MotionType.Look);
        }
        else if (r < 90)
        {
            ChangeMotion(MotionType.Scratch);
        }
        else
        {
            ChangeMotion(MotionType.Sleep);
        }
    }

    /// <summary>
    /// Walks in a random direction.
    /// </summary>
    private void StartWander(MotionType type, float speed)
    {
        ChangeMotion(type);
        float angle = Random.Range(0f, Mathf.PI * 2f);
        velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle) * 0.5f, 0f) * speed;
        SetDirection(velocity.x);
    }

    private void UpdateMove()
    {
        if (velocity == Vector3.zero || !IsMoveMotion(motionType))
        {
            return;
        }
        Vector3 oldPos = transform.localPosition;
        Vector3 pos = oldPos + velocity * Time.deltaTime;
        pos.z = oldPos.z;

        // The room's floors: a wandering cat turns back at the floor's edge.
        if (IsRoomCat() && ExtensionManager.Instance != null && !ExtensionManager.Instance.IsCheckInsideFloor(pos) && goal == Goal.None)
        {
            velocity = -velocity;
            SetDirection(velocity.x);
            return;
        }

        transform.localPosition = pos;
        StationaryMove.CollisionType collision = CheckCollisionWall();
        if (collision != StationaryMove.CollisionType.None)
        {
            if ((collision & (StationaryMove.CollisionType.Left | StationaryMove.CollisionType.Right)) != 0)
            {
                velocity.x = -velocity.x;
            }
            if ((collision & (StationaryMove.CollisionType.Up | StationaryMove.CollisionType.Down)) != 0)
            {
                velocity.y = -velocity.y;
            }
            SetDirection(velocity.x);
        }
    }

    private void UpdateFat()
    {
        if (!fatFlag)
        {
            return;
        }
        fatTimer -= Time.deltaTime;
        if (fatTimer <= 0f)
        {
            fatFlag = false;
        }
    }

    /// <summary>
    /// Faces the way of x: the pictures look left, so a positive x flips them.
    /// </summary>
    public void SetDirection(float x)
    {
        if (x > 0f)
        {
            direction = -1f;
        }
        else if (x < 0f)
        {
            direction = 1f;
        }
        ApplyScale();
    }

    /// <summary>
    /// Turns the cat round (a seat facing the other way).
    /// </summary>
    public void SetReverce(bool reverce)
    {
        direction = reverce ? -1f : 1f;
        ApplyScale();
    }

    private void ApplyScale()
    {
        Transform target = catSprite != null ? catSprite.transform : (transform.childCount > 0 ? transform.GetChild(0) : null);
        if (target == null)
        {
            return;
        }
        if (catSprite == null && !spriteBaseScaleSet)
        {
            Vector3 s = target.localScale;
            spriteBaseScale = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), s.z);
            spriteBaseScaleSet = true;
        }
        target.localScale = new Vector3(direction * spriteBaseScale.x * scale, spriteBaseScale.y * scale, spriteBaseScale.z);
    }

    #endregion

    #region 移動

    /// <summary>
    /// Calls the cat to a point: it walks, or runs when far, and gets there when the motion ends.
    /// A cat with full love always runs when checkLoveMax is set.
    /// </summary>
    public virtual void SetTouchVelocity(Vector3 touchPos, bool checkLoveMax = false)
    {
        goal = Goal.None;
        Vector3 val = touchPos - transform.localPosition;
        val.z = 0f;
        MotionType motion = (val.magnitude > DistanceRun || (checkLoveMax && loveMaxFlag)) ? MotionType.TouchRun : MotionType.TouchWalk;
        velocity = val / GetMoveTime(motion);
        SetDirection(velocity.x);
        ChangeMotion(motion);
    }

    private float GetMoveTime(MotionType type)
    {
        float time = GetMotion(type).motionTime;
        return time > 0f ? time : 1f;
    }

    /// <summary>
    /// Chases the thrown toy to where it is now; called each frame while the toy flies, the chase
    /// lasts until the toy has stopped for ChaseToy's motion time.
    /// </summary>
    public void SetTouchVelocityToy(Vector3 toyPos)
    {
        goal = Goal.None;
        Vector3 val = toyPos - transform.localPosition;
        val.z = 0f;
        if (motionType != MotionType.ChaseToy)
        {
            ChangeMotion(MotionType.ChaseToy);
        }
        motionTimer = GetMoveTime(MotionType.ChaseToy);
        velocity = val / motionTimer;
        SetDirection(velocity.x);
        toySeeFlag = true;
    }

    /// <summary>
    /// Notices the toy being held and watches it.
    /// </summary>
    public void SetToy(Vector3 toyPos)
    {
        if (!CheckDoubleTouchCome())
        {
            return;
        }
        goal = Goal.None;
        toySeeFlag = true;
        SetDirection(toyPos.x - transform.localPosition.x);
        // Called each frame while the toy is held: the cat keeps watching.
        if (motionType != MotionType.SeeToy)
        {
            ChangeMotion(MotionType.SeeToy);
        }
        motionTimer = GetMotion(MotionType.SeeToy).motionTime;
    }

    /// <summary>
    /// The cat in the room that is watching the toy, if any.
    /// </summary>
    public CatManager CheckSeeToyCat()
    {
        List<CatManager> cats = GetCats();
        for (int i = 0, l = cats.Count; i < l; i++)
        {
            if (cats[i] != null && cats[i].gameObject.activeInHierarchy && cats[i].toySeeFlag)
            {
                return cats[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Whether any cat in the room is being held.
    /// </summary>
    public bool CheckCatchAll()
    {
        List<CatManager> cats = GetCats();
        for (int i = 0, l = cats.Count; i < l; i++)
        {
            if (cats[i] != null && cats[i].gameObject.activeInHierarchy && cats[i].catchFlag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether the cat is free to come when called (not held, working, in a toy or sick).
    /// </summary>
    public bool CheckDoubleTouchCome()
    {
        return gameObject.activeInHierarchy && !catchFlag && !careFlag && !iconFlag && !visitorFlag
            && !bedSleepFlag && !wheelFlag && !swingFlag && !hurdleFlag
            && motionType != MotionType.Eat
            && feelingType != SaveData.FeelingType.Disease;
    }

    /// <summary>
    /// Moves along with the piece of furniture the cat is on while it is dragged.
    /// </summary>
    public void SetItemPos(Vector3 movePos)
    {
        transform.localPosition += new Vector3(movePos.x, movePos.y, 0f);
    }

    /// <summary>
    /// The physics pushed the cat's body off a building by this much.
    /// </summary>
    public void CollisionBuilding(Vector3 pos)
    {
        if (catchFlag || careFlag || iconFlag || bedSleepFlag || wheelFlag || swingFlag || hurdleFlag)
        {
            return;
        }
        transform.localPosition += new Vector3(pos.x, pos.y, 0f);
    }

    public void AddCityFoodList(FurnitureManager furniture)
    {
        if (furniture != null && !cityFoodList.Contains(furniture))
        {
            cityFoodList.Add(furniture);
        }
    }

    public void RemoveCityFoodList(FurnitureManager furniture)
    {
        cityFoodList.Remove(furniture);
    }

    private FurnitureManager GetCityFood()
    {
        // Eaten food is destroyed, which makes it compare equal to null.
        cityFoodList.RemoveAll(f => f == null);
        return cityFoodList.Count > 0 ? cityFoodList[0] : null;
    }

    private void GoTo(Goal goal, FurnitureManager furniture)
    {
        if (furniture == null)
        {
            ChooseNextMotion();
            return;
        }
        Vector3 target = GetLocalPosition(furniture.transform);
        target.z = transform.localPosition.z;
        Vector3 val = target - transform.localPosition;
        velocity = val / GetMoveTime(MotionType.TouchWalk);
        SetDirection(velocity.x);
        ChangeMotion(MotionType.TouchWalk);
        this.goal = goal;
    }

    private void Arrive()
    {
        Goal arrived = goal;
        goal = Goal.None;
        switch (arrived)
        {
            case Goal.Bowl:
                if (cageManager != null && cageManager.bowl != null && cageManager.bowl.CanEat())
                {
                    eatFood = null;
                    ChangeMotion(MotionType.Eat);
                    return;
                }
                ChangeMotion(MotionType.Look);
                return;

            case Goal.Bed:
                if (!CanUse(Goal.Bed))
                {
                    break;
                }
                bedSleepFlag = true;
                cageManager.bed.Reset();
                ChangeMotion(MotionType.Bed);
                return;

            case Goal.Wheel:
                if (!CanUse(Goal.Wheel))
                {
                    break;
                }
                wheelFlag = true;
                cageManager.wheel.StartRotation(direction < 0f);
                ChangeMotion(MotionType.Wheel);
                return;

            case Goal.Swing:
                if (!CanUse(Goal.Swing))
                {
                    break;
                }
                swingFlag = true;
                ChangeMotion(MotionType.Swing);
                return;

            case Goal.Hurdle:
                if (!CanUse(Goal.Hurdle))
                {
                    break;
                }
                hurdleFlag = true;
                ChangeMotion(MotionType.Hurdle);
                return;

            case Goal.Care:
                if (careFlag)
                {
                    ChangeMotion(MotionType.Care);
                    return;
                }
                break;
        }
        ChooseNextMotion();
    }

    private FurnitureManager GetGoalFurniture(Goal goal)
    {
        if (cageManager == null)
        {
            return null;
        }
        switch (goal)
        {
            case Goal.Bowl:     return cageManager.bowl;
            case Goal.Bed:      return cageManager.bed;
            case Goal.Wheel:    return cageManager.wheel;
            case Goal.Swing:    return cageManager.swing;
            case Goal.Hurdle:   return cageManager.hurdle;
            case Goal.Care:     return careFurniture;
        }
        return null;
    }

    /// <summary>
    /// A piece of furniture is there and no other cat is on it or going to it.
    /// </summary>
    private bool CanUse(Goal goal)
    {
        FurnitureManager furniture = GetGoalFurniture(goal);
        if (furniture == null || !furniture.gameObject.activeInHierarchy)
        {
            return false;
        }
        if (goal == Goal.Bowl)
        {
            return cageManager.bowl.CanEat();
        }
        List<CatManager> cats = GetCats();
        for (int i = 0, l = cats.Count; i < l; i++)
        {
            CatManager cat = cats[i];
            if (cat == null || cat == this || !cat.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (cat.goal == goal)
            {
                return false;
            }
            if ((goal == Goal.Bed && cat.bedSleepFlag) || (goal == Goal.Wheel && cat.wheelFlag) ||
                (goal == Goal.Swing && cat.swingFlag) || (goal == Goal.Hurdle && cat.hurdleFlag))
            {
                return false;
            }
        }
        return true;
    }

    private Vector3 GetLocalPosition(Transform target)
    {
        if (transform.parent == null)
        {
            return target.position;
        }
        return transform.parent.InverseTransformPoint(target.position);
    }

    #endregion

    #region 壁

    /// <summary>
    /// The room's walls, set once the cat is in the Cage scene.
    /// </summary>
    public void InitWall()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Cage")
        {
            InitWall(StationaryMove.WallX, StationaryMove.WallY, wallYTopGapDefault, wallYUnderGapDefault);
        }
    }

    [SerializeField]
    private float wallYTopGapDefault = 100f;
    [SerializeField]
    private float wallYUnderGapDefault = 100f;

    /// <summary>
    /// Keeps the cat inside ±wallX and ±wallY less the gaps at the top and the bottom.
    /// </summary>
    public void InitWall(float wallX, float wallY, float wallYTopGap, float wallYUnderGap)
    {
        this.wallX = wallX;
        this.wallY = wallY;
        this.wallYTopGap = wallYTopGap;
        this.wallYUnderGap = wallYUnderGap;
        scaleHalf = 0f;
        if (boxCollider != null)
        {
            scaleHalf = (boxCollider.size.x > boxCollider.size.y ? boxCollider.size.x : boxCollider.size.y) / 2f;
        }
    }

    public StationaryMove.CollisionType CheckCollisionWall()
    {
        StationaryMove.CollisionType collision = StationaryMove.CollisionType.None;
        if (wallX <= 0f)
        {
            return collision;
        }
        Vector3 pos = transform.localPosition;
        if (pos.x <= -wallX + scaleHalf)
        {
            pos.x = -wallX + scaleHalf;
            collision |= StationaryMove.CollisionType.Left;
        }
        else if (pos.x >= wallX - scaleHalf)
        {
            pos.x = wallX - scaleHalf;
            collision |= StationaryMove.CollisionType.Right;
        }
        if (pos.y <= -wallY + scaleHalf + wallYUnderGap)
        {
            pos.y = -wallY + scaleHalf + wallYUnderGap;
            collision |= StationaryMove.CollisionType.Down;
        }
        else if (pos.y >= wallY - scaleHalf - wallYTopGap)
        {
            pos.y = wallY - scaleHalf - wallYTopGap;
            collision |= StationaryMove.CollisionType.Up;
        }
        transform.localPosition = pos;
        return collision;
    }

    #endregion

    #region タッチ

    private bool CanTouch()
    {
        if (iconFlag || StationaryMove.NowStationaryMove != null || StationaryMove.TouchMessage)
        {
            return false;
        }
        if (cageManager != null && cageManager.CheckWindowOpen())
        {
            return false;
        }
        return true;
    }

    protected virtual void TouchEventDown()
    {
        if (UseFeatherToy() || !CanTouch())
        {
            return;
        }
        touchDownFlag = true;
        touchMoveFlag = false;
        count = 0f;
        strokeDistance = 0f;
        prevTouchPos = GetTouchPosition();
    }

    protected virtual void TouchEventMove()
    {
        if (UseFeatherToy() || !touchDownFlag || catchFlag)
        {
            return;
        }
        touchMoveFlag = true;
        count = 0f;

        // A finger rubbing over the cat strokes it once per StrokeDistance.
        Vector3 touchPos = GetTouchPosition();
        strokeDistance += (touchPos - prevTouchPos).magnitude;
        prevTouchPos = touchPos;
        if (strokeDistance >= StrokeDistance)
        {
            strokeDistance = 0f;
            Stroke();
        }
    }

    /// <summary>
    /// Holding still on the cat for CatchLimit picks it up.
    /// </summary>
    protected virtual void TouchEventStationary()
    {
        if (catchFlag || !touchDownFlag || careFlag || iconFlag || visitorFlag || identityNo < 0 ||
            PostManager.VisitMode || VisitManager.VisitMode || CityTutorial.Tutorial || FeatherToyManager.IsPress ||
            (cageManager != null && (cageManager.CheckWindowOpen() || cageManager.CheckItemCatch() || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckCatsCatch())))
        {
            count = 0f;
            return;
        }
        count += Time.deltaTime;
        if (count >= CatchLimit)
        {
            SetStationary();
        }
    }

    protected virtual void TouchEventUp()
    {
        if (touchDownFlag && !touchMoveFlag && !catchFlag)
        {
            Tap();
        }
        touchDownFlag = false;
        if (catchFlag)
        {
            InitStationary();
        }
    }

    protected virtual void SetStationary()
    {
        count = 0f;
        TouchMove.OtherCatch = true;
        catchFlag = true;
        goal = Goal.None;
        toySeeFlag = false;
        ChangeMotion(MotionType.Catch);
        SoundManager.PlaySE("AnimalCatch");
    }

    protected virtual void InitStationary()
    {
        count = 0f;
        if (catchFlag)
        {
            SoundManager.PlaySE("AnimalRelease");
            TouchMove.OtherCatch = false;
            CheckCollisionWall();
            if (cageManager != null)
            {
                cageManager.InitStationaryNotCat();
            }
        }
        catchFlag = false;
        if (catSprite != null)
        {
            catSprite.color = Color.white;
        }
        if (!careFlag)
        {
            ChangeMotion(fatFlag ? MotionType.FatNone : MotionType.None);
        }
    }

    /// <summary>
    /// A held cat follows the finger and is let go when the finger lifts.
    /// </summary>
    private void UpdateCatch()
    {
        if (Input.touchCount <= 0)
        {
            touchDownFlag = false;
            InitStationary();
            return;
        }
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            touchDownFlag = false;
            InitStationary();
            return;
        }
        SetCatchPosition(touch.position);
    }

    protected virtual void SetCatchPosition(Vector3 touchPos)
    {
        Camera cam = camera != null ? camera : Camera.main;
        if (cam == null)
        {
            return;
        }
        Vector3 val = cam.ScreenToWorldPoint(touchPos);
        if (transform.parent != null)
        {
            val = transform.parent.InverseTransformPoint(val);
        }
        val.z = catPosZ;
        transform.localPosition = val;
        CheckCollisionWall();
    }

    private Vector3 GetTouchPosition()
    {
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(0).position;
        }
        return prevTouchPos;
    }

    /// <summary>
    /// A feather toy dragged onto the cat is used on it.
    /// </summary>
    private bool UseFeatherToy()
    {
        if (!FeatherToyManager.IsPress || FeatherToyManager.Instance == null || !IsOwnCat())
        {
            return false;
        }
        FeatherToyManager.Instance.Use(this);
        return true;
    }

    /// <summary>
    /// A tap shows the cat's card; a cat in a bad mood says so.
    /// </summary>
    private void Tap()
    {
        if (!IsOwnCat())
        {
            return;
        }
        if (feelingType != SaveData.FeelingType.Normal)
        {
            CheckFeelingItem();
            return;
        }
        SoundManager.PlaySE("TouchSound");
        CageWindowManager.OpenCatInfoWindow(catNo, identityNo);
    }

    /// <summary>
    /// Counts the strokes a moody cat refuses; the third opens FeelingCheckWindow.
    /// </summary>
    private void CheckFeelingItem()
    {
        SoundManager.PlaySE("AnimalNo");
        CheckHaveItemCount++;
        if (CheckHaveItemCount != FeelingCheckNum)
        {
            return;
        }
        if (feelingCheckWindow == null)
        {
            feelingCheckWindow = FindObjectOfType<FeelingCheckWindow>();
        }
        if (feelingCheckWindow != null)
        {
            feelingCheckWindow.OpenWindow();
        }
    }

    #endregion

    #region なでる・食べる

    /// <summary>
    /// One stroke: the count goes up in the database, the cat is pleased and coins are paid while
    /// stamina lasts (each paid stroke uses one stamina unless strokes are free).
    /// </summary>
    private void Stroke()
    {
        if (careFlag || catchFlag)
        {
            return;
        }
        if (!IsOwnCat())
        {
            VisitStroke();
            return;
        }
        if (feelingType != SaveData.FeelingType.Normal)
        {
            CheckFeelingItem();
            return;
        }

        int value = SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.StateType.Stroke, 1);
        if (value < 0)
        {
            return;
        }
        Tbl_User_Item cat = GetUserCat();
        if (cat != null)
        {
            cat.state01 = value;
        }
        thisStrokeNum++;
        SaveData.instance.loginStrokeNum++;
        bool oldLoveMax = loveMaxFlag;
        ChangeInfo(value, eatNum, needStroke, needEat);
        CheckLoveMaxReached(oldLoveMax);

        GiveCoin(StrokeCoin, true);
        if (SaveData.instance.data.strokeFreeTimer <= 0f && SaveData.instance.TrainingStamina > 0)
        {
            SaveData.instance.data.trainingStaminaTimer -= SaveData.StaminaTime;
            if (SaveData.instance.data.trainingStaminaTimer < 0f)
            {
                SaveData.instance.data.trainingStaminaTimer = 0f;
            }
        }

        goal = Goal.None;
        ChangeMotion(Random.Range(0, 3) == 0 ? MotionType.StrokeStomach : MotionType.Stroke);
        ShowHeart();
        SoundManager.PlaySE("Stroke");

        if (cageManager != null)
        {
            cageManager.PlayStrokeNum();
            cageManager.HamsterStrokeTutorial();
        }
    }

    /// <summary>
    /// In a friend's room the cats marked by SetVisitStroke take one stroke each for the friend; in
    /// a random home (VisitManager) every stroke fills the heart meter.
    /// </summary>
    private void VisitStroke()
    {
        if (VisitManager.VisitMode)
        {
            VisitManager.AddFriendStrokeValue(VisitManager.StrokeType.Stroke);
        }
        else if (!PostManager.VisitMode || !visitStrokeFlag)
        {
            return;
        }
        else
        {
            visitStrokeFlag = false;
            FriendManager.StrokeCount++;
        }
        ChangeMotion(MotionType.Stroke);
        ShowHeart();
        SoundManager.PlaySE("Stroke");
    }

    private void FinishEat()
    {
        if (eatFood != null)
        {
            eatFood.EatCityFood();
            cityFoodList.Remove(eatFood);
            eatFood = null;
        }
        else if (cageManager != null && cageManager.bowl != null)
        {
            cageManager.bowl.EatFood();
        }
        fatFlag = true;
        fatTimer = FatTime;
        AddEat();
    }

    /// <summary>
    /// One meal: the count goes up in the database, the cat kind's eating_exp is earned and a bad
    /// mood is put right.
    /// </summary>
    private void AddEat()
    {
        if (!IsOwnCat())
        {
            // A meal in a random home fills the heart meter twice as much as a stroke.
            if (VisitManager.VisitMode)
            {
                VisitManager.AddFriendStrokeValue(VisitManager.StrokeType.Eat);
            }
            return;
        }
        int value = SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.StateType.Eat, 1);
        if (value < 0)
        {
            return;
        }
        Tbl_User_Item cat = GetUserCat();
        if (cat != null)
        {
            cat.state02 = value;
        }
        SaveData.instance.loginEatNum++;
        bool oldLoveMax = loveMaxFlag;
        ChangeInfo(strokeNum, value, needStroke, needEat);
        CheckLoveMaxReached(oldLoveMax);

        Mst_Cat mstCat = SaveData.instance.GetMstCat(catNo);
        if (mstCat != null)
        {
            AddExp(mstCat.eating_exp);
        }
        RecoverFeeling();
    }

    /// <summary>
    /// A feather toy was used on the cat: it plays, its love (already added by FeatherToyManager)
    /// is read back and a bad mood is put right.
    /// </summary>
    public void SetFeatherToyMotion(Mst_Feather_Toy mstFeatherToy)
    {
        goal = Goal.None;
        ChangeMotion(MotionType.FeatherToy);
        ShowHeart();
        Tbl_User_Item cat = SaveData.instance != null ? SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo) : null;
        if (cat != null)
        {
            SetCityLove(cat.state06);
        }
        RecoverFeeling();
    }

    private void CheckLoveMaxReached(bool oldLoveMax)
    {
        if (oldLoveMax || !loveMaxFlag)
        {
            return;
        }
        AnimalSelectWindow.LoveMaxAnimalNo = catNo;
        SoundManager.PlaySE("LoveMax");
        CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Love);
    }

    private void GiveCoin(int coin, bool staminaDown)
    {
        if (trainingLevelManager == null)
        {
            trainingLevelManager = FindObjectOfType<TrainingLevelManager>();
        }
        if (trainingLevelManager != null)
        {
            trainingLevelManager.GiveCoin(coin, transform.localPosition, Vector3.one, staminaDown);
        }
    }

    private static void AddExp(int exp)
    {
        if (exp <= 0 || CageWindowManager.Instance == null || CageWindowManager.Instance.cityLevelUpManager == null)
        {
            return;
        }
        CageWindowManager.Instance.cityLevelUpManager.AddExp(exp);
    }

    private void ShowHeart()
    {
        if (heartObject == null)
        {
            return;
        }
        heartObject.SetActive(true);
        heartTimer = 1f;
    }

    private void UpdateHeart()
    {
        if (heartTimer <= 0f)
        {
            return;
        }
        heartTimer -= Time.deltaTime;
        if (heartTimer <= 0f && heartObject != null)
        {
            heartObject.SetActive(false);
        }
    }

    #endregion

    #region お世話

    /// <summary>
    /// Goes to the building and works there until FinishCare.
    /// </summary>
    public void StartCare(FurnitureManager furniture)
    {
        careFlag = true;
        careFurniture = furniture;
        toySeeFlag = false;
        LeaveFurniture();
        if (!gameObject.activeInHierarchy || furniture == null)
        {
            ChangeMotion(MotionType.Care);
            return;
        }
        GoTo(Goal.Care, furniture);
    }

    /// <summary>
    /// Work is over (or was cancelled): the cat is free again.
    /// </summary>
    public void FinishCare(FurnitureManager furniture, bool cancel)
    {
        if (careFurniture != null && furniture != null && careFurniture != furniture)
        {
            return;
        }
        careFlag = false;
        careFurniture = null;
        goal = Goal.None;
        ChangeMotion(cancel ? MotionType.None : MotionType.FinishCare);
    }

    #endregion

    #region ネコパワー

    /// <summary>
    /// Puts on the effect the player equipped on this cat (CatEffect rows: state01 cat, state02
    /// identity).
    /// </summary>
    public void InitializeCatEffect()
    {
        int id = 0;
        if (IsOwnCat())
        {
            List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect);
            for (int i = 0, l = list.Count; i < l; i++)
            {
                if (list[i].state01 == catNo && list[i].state02 == identityNo)
                {
                    id = list[i].item_id;
                    break;
                }
            }
        }
        SetCatEffect(id);
    }

    /// <summary>
    /// Shows the effect (cat power) with this id around the cat; 0 takes it off.
    /// </summary>
    public void SetCatEffect(int effectId)
    {
        this.effectId = effectId;
        if (catEffectObject != null)
        {
            Destroy(catEffectObject);
            catEffectObject = null;
        }
        catEffectRenderers = new Renderer[0];
        if (effectId <= 0)
        {
            return;
        }

        if (catEffectLoader == null)
        {
            catEffectLoader = new AssetResourcesLoader<GameObject>(URL.AssetBundle, "CatEffect/");
        }
        int loadId = effectId;
        catEffectLoader.Load("Cat_Effect_" + effectId, (GameObject prefab) =>
        {
            // A later call may have changed the effect while this one loaded.
            if (prefab == null || this == null || this.effectId != loadId)
            {
                return;
            }
            if (catEffectObject != null)
            {
                Destroy(catEffectObject);
            }
            catEffectObject = Instantiate(prefab);
            catEffectObject.transform.SetParent(catEffectParent != null ? catEffectParent.transform : transform, false);
            catEffectObject.SetActive(true);
            catEffectRenderers = catEffectObject.GetComponentsInChildren<Renderer>(true);
            UpdateCatEffectOrder();
        });
    }

    /// <summary>
    /// Keeps the effect and the mood mark just above the cat.
    /// </summary>
    protected void UpdateCatEffectOrder()
    {
        int order = catSprite != null ? catSprite.sortingOrder : 0;
        for (int i = 0, l = catEffectRenderers.Length; i < l; i++)
        {
            if (catEffectRenderers[i] != null)
            {
                catEffectRenderers[i].sortingOrder = order + 1;
            }
        }
        if (feelingSprite != null)
        {
            feelingSprite.sortingOrder = order + 2;
        }
    }

    /// <summary>
    /// Lower on screen draws in front, by the same rule as furniture; a held cat draws above all.
    /// </summary>
    protected virtual void SetSortingOrder()
    {
        if (catSprite == null)
        {
            return;
        }
        int sortingOrder;
        int posOrder;
        StationaryMove.GetSortingOrder(transform.localPosition, out sortingOrder, out posOrder);
        if (bedSleepFlag && cageManager != null && cageManager.bed != null && cageManager.bed.stationaryMove != null)
        {
            sortingOrder = cageManager.bed.stationaryMove.furnitureSortingOrder + 1;
        }
        if (catchFlag)
        {
            sortingOrder += CatchSortingOrder;
        }
        catSprite.sortingOrder = sortingOrder;
        UpdateCatEffectOrder();
    }

    #endregion

    #region 共通

    /// <summary>
    /// A cat of the player's in the player's own room: only these write to the database.
    /// </summary>
    private bool IsOwnCat()
    {
        return catNo > 0 && identityNo >= 0 && !visitorFlag && cageManager != null &&
            !PostManager.VisitMode && !VisitManager.VisitMode && SaveData.instance != null;
    }

    /// <summary>
    /// A cat living in a room (it eats, sleeps and plays there).
    /// </summary>
    private bool IsRoomCat()
    {
        return cageManager != null && !iconFlag;
    }

    private Tbl_User_Item GetUserCat()
    {
        if (SaveData.instance == null)
        {
            return null;
        }
        return SaveData.instance.tbl_user_catList.Find(c => c.item_id == catNo && c.state03 == identityNo);
    }

    private List<CatManager> GetCats()
    {
        if (cageManager == null)
        {
            return new List<CatManager> { this };
        }
        return cageManager.GetCatManagerList();
    }

    #endregion
}
