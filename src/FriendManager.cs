/*
 * Drives the friend features of the town screen. Most Open and action methods post the device id
 * and a few fields to a server endpoint through JsonManager. Each success callback parses the
 * reply into one of the nested Json classes and builds or refreshes a window. A per-feature bool
 * such as openWindow, addFriend or buyConnect is set before a request and cleared in both its
 * success and failure callbacks, so a second tap while a request is pending is ignored. List
 * windows are built from hidden template items, and the friend-point labels, visited marker and
 * town flag are kept current on replies and every frame.
 */
using UnityEngine;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;

public class FriendManager : MonoBehaviour
{
    /// <summary>
    /// Read once in Start. When it is set and the scene is not in visit mode, the friend window
    /// opens automatically and this is cleared, so it acts as a one-shot request. In visit mode it
    /// stays set for a later Start.
    /// </summary>
    public static bool AutoOpen = false;

    /// <summary>
    /// Remembers which list window opened last, so AddFriendSuccess can find the row whose add icon
    /// must be cleared. Each value maps to one list in GetList.
    /// </summary>
    public enum WindowType
    {
        Search = 0,
        History = 1,
        Recommend = 2,
        Letter = 3,
    }

    /// <summary>
    /// One user entry as the server sends it. isFriend and isVisit are compared with 1 as flags.
    /// StampDataDto extends this class, so stamp rows carry the same name and icon fields.
    /// </summary>
    [System.Serializable]
    public class FriendInfoDto
    {
        public int friendId;
        public string friendName;
        public int iconId = 1;
        public int isFriend;
        public int isVisit;

        /// <summary>
        /// Falls back to a placeholder when the name is null or empty. It gives the Japanese text
        /// when the Button localization is Japanese, otherwise No Name.
        /// </summary>
        public string GetFriendName()
        {
            return string.IsNullOrEmpty(friendName) ? (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button)? "ななし" : "No Name"): friendName;
        }

        /// <summary>
        /// Any icon value of zero or below becomes 1, which is also the field's default.
        /// </summary>
        public int GetIconId()
        {
            return iconId > 0 ? iconId : 1;
        }
    }

    /// <summary>
    /// Shared reply shape for most friend endpoints. int1 and int2 are read differently per
    /// endpoint: for example, the friend cap in OpenMyListSuccess, the add result in
    /// AddFriendSuccess, and the point total and buy result in BuyFriendShopSuccess. friendInfo
    /// rows become items with otherOS 0, and otherFriendInfo rows with otherOS 1.
    /// </summary>
    [System.Serializable]
    public class FriendInfoJson
    {
        public int friendPoint;
        public int visitedFlag;
        public int receiveReward;
        public int lastShopId;
        public int int1;
        public int int2;
        public List<FriendInfoDto> friendInfo = new List<FriendInfoDto>();
        public List<FriendInfoDto> otherFriendInfo = new List<FriendInfoDto>();
    }

    [System.Serializable]
    public class VoteFloorDto
    {
        public int floorId;
        public int voteCount;

        /// <summary>
        /// Comparison for List.Sort that puts the higher voteCount first and breaks ties by the
        /// lower floorId. For example, (floor 3, 5 votes), (floor 1, 5 votes) and (floor 2, 9
        /// votes) sort to floor 2, floor 1, floor 3.
        /// </summary>
        public static int CompareVote(VoteFloorDto a, VoteFloorDto b)
        {
            if (a.voteCount > b.voteCount)
                return -1;
            if (a.voteCount < b.voteCount)
                return 1;
            if (a.floorId < b.floorId)
                return -1;
            if (a.floorId > b.floorId)
                return 1;
            return 0;
        }
    }

    [System.Serializable]
    public class VoteFloorJson
    {
        public List<VoteFloorDto> voteFloor = new List<VoteFloorDto>();
    }

    [System.Serializable]
    public class FriendShopDto
    {
        public int id;
        public int category;
        public int itemId;
        public int buyPrice;
        public int volume;
        public int dayLimit;
        public int dayLimitMax;
        public int needVer;
    }

    /// <summary>
    /// Reply of the shop load. versionList is checked with
    /// AssetBundleLoadManager.CheckUpdateVersion before any item is shown, and int2 is stored as
    /// the newest shop id seen.
    /// </summary>
    [System.Serializable]
    public class FriendShopJson
    {
        public int int1;
        public int int2;
        public List<AssetBundleLoadManager.VersionDto> versionList;
        public List<FriendShopDto> friendShop = new List<FriendShopDto>();
    }

    [System.Serializable]
    public class StampDataDto : FriendInfoDto
    {
        public int id;
        public int sendUserId;
        public int otherOS;
        public int stampId;
        public int checkReceive;
        public System.DateTime insertDatetime;
        public int needVer;
        public int reply;

        /// <summary>
        /// Returns 1 instead of stampId when needVer is above 78 or stampId is not positive. For
        /// example, needVer 79 with stampId 5 gives 1, while needVer 78 with stampId 5 gives 5.
        /// </summary>
        public int GetStampId()
        {
            return needVer > 78 || stampId <= 0 ? 1 : stampId;
        }
    }

    /// <summary>
    /// Reply of the stamp list request. now is passed to every StampListItem.Initialize together
    /// with its row.
    /// </summary>
    [System.Serializable]
    public class StampDataJo
    {
        public List<StampDataDto> stampData;
        public System.DateTime now;
    }

    //変数
    //友だち変数
    [SerializeField]
    private List<UILabel> friendPointNumList = new List<UILabel>();

    //友だち画面変数
    [SerializeField]
    private MessageWindow notEnoughLevelWindow;
    [SerializeField]
    private MessageWindow friendWindow;
    [SerializeField]
    private MessageWindow stampRewardWindow;
    [SerializeField]
    private UILabel stampRewardLabel;
    [SerializeField]
    private GameObject visitedObject;
    /// <summary>
    /// Keeps OpenFriendWindow from sending a second request until the first one succeeds or fails.
    /// </summary>
    private bool openFriendWindow = false;
    private const string PostGetStamp = "getStamp";
    private const string PostAppVer = "appVer";

    //自分の友だち変数
    [SerializeField]
    private MessageWindow myListWindow;
    /// <summary>
    /// Key under which every request sends Global.deviceId.
    /// </summary>
    private const string PostDeviceId = "deviceId";
    [SerializeField]
    private UILabel myListNum;
    [SerializeField]
    private MyListItem myListItemBase;
    private List<MyListItem> myListItemList = new List<MyListItem>();
    /// <summary>
    /// Vertical spacing between cloned rows. CreateMyListItem multiplies it by the row's index.
    /// </summary>
    private const float MyListDiffPosY = 110f;
    /// <summary>
    /// Busy flag shared by the my-list, recommend, search, visit history, popularity, popularity
    /// reset and stamp list requests, so only one of them can be pending at a time.
    /// </summary>
    private bool openWindow;
    /// <summary>
    /// Friend cap from the last my-list reply. It is kept so DeleteFriendSuccess can rewrite the
    /// count label without a new request.
    /// </summary>
    private int maxNum;

    //自分の友だち解除変数
    [SerializeField]
    private MessageWindow cancelMyListWindow;
    /// <summary>
    /// Set by OpenCancleMyList and read by DeleteFriend and DeleteFriendSuccess. It is cleared only
    /// after a successful delete.
    /// </summary>
    private FriendInfoDto currentDeleteFriend = null;
    private int currentDeleteOtherOS = 0;
    private bool deleteFriend;
    private const string PostFriendId = "friendId";
    private const string PostOtherOS = "otherOS";

    //おすすめユーザ変数
    [SerializeField]
    private MessageWindow recommendWindow;
    [SerializeField]
    private MyListItem recommendItemBase;
    private List<MyListItem> recommendItemList = new List<MyListItem>();
    /// <summary>
    /// Horizontal spacing, because recommend rows run left to right instead of down.
    /// </summary>
    private const float RecommendDiffPosX = 150f;

    //友だち登録
    private bool addFriend;
    /// <summary>
    /// Id of the last user passed to AddFriend, AddStampFriend or ReplyStamp. Their callbacks
    /// compare list rows against it.
    /// </summary>
    private int friendIdWork;
    private const string PostAddFlag = "addFlag";
    /// <summary>
    /// Only SetAddFriend sets this. AddFriendSuccess uses it to find the row whose add icon should
    /// be cleared, then resets it.
    /// </summary>
    private FriendInfoDto currentAddFriend = null;
    [SerializeField]
    private MessageWindow overFriendWindow;

    //友だち検索変数
    private WindowType windowType;
    private const string PostFriendName = "friendName";
    [SerializeField]
    private MessageWindow searchWindow;
    [SerializeField]
    private MyListItem searchItemBase;
    private List<MyListItem> searchItemList = new List<MyListItem>();
    [SerializeField]
    private UIInput input;
    private const float SearchDiffPosY = 110f;

    //交換屋変数
    [SerializeField]
    private MessageWindow friendShopWindow;
    [SerializeField]
    private FriendShopItem friendShopItemBase;
    /// <summary>
    /// Clones of friendShopItemBase currently shown. They are destroyed and rebuilt on every shop
    /// reply.
    /// </summary>
    private List<FriendShopItem> friendShopItemList = new List<FriendShopItem>();
    [SerializeField]
    private GameObject newItemFlag;
    private const string PostMstShopId = "mstShopId";
    /// <summary>
    /// Column and row spacing of the three-column shop grid.
    /// </summary>
    private const float FriendShopDiffPosX = 140f;
    private const float FriendShopDiffPosY = 140f;
    private bool openFriendShop;

    [SerializeField]
    private MessageWindow confirmationWindow;
    [SerializeField]
    private UISprite itemIcon;
    [SerializeField]
    private UILabel itemName;
    [SerializeField]
    private UILabel itemNumText;
    [SerializeField]
    private MessageWindow buyFailureWindow;
    [SerializeField]
    private UILabel buyFailureText;
    [SerializeField]
    private BuyDiamondButton buyDiamondButtonDummy;
    /// <summary>
    /// Item chosen in OpenConfirmation. BuyFriendItem sends its shop id, and BuyFriendShopSuccess
    /// reports the purchase back to it.
    /// </summary>
    private FriendShopItem currentFriendShopItem;
    [SerializeField]
    private GameObject buildingObject;

    /// <summary>
    /// Maps a BuyDiamondWindow.MoneyType value to its sprite name. Any other value gives an empty
    /// string.
    /// </summary>
    public static string GetMoneyTypeSpriteName(int moneyType)
    {
        switch (moneyType)
        {
            case (int)BuyDiamondWindow.MoneyType.Coin:
                return "coin";
            case (int)BuyDiamondWindow.MoneyType.Gold:
                return "diamond";
            case (int)BuyDiamondWindow.MoneyType.WaterDrop:
                return "coin_omedeto";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Player level needed for the friend features. OpenFriendWindow and UpdateFlagObject both
    /// compare against it.
    /// </summary>
    private int needLevel
    {
        get { return 3; }
    }

    private bool buyConnect;

    //あいさつ変数
    public static int StrokeCount;
    private const string PostStrokeCount = "strokeCount";

    [SerializeField]
    private MessageWindow letterWindow;
    [SerializeField]
    private UILabel addFriendPointLabel;
    [SerializeField]
    private UIPanel letterPanel;
    [SerializeField]
    private UIScrollView letterScrollView;
    [SerializeField]
    private MyListItem letterItemBase;
    /// <summary>
    /// Rows of the letter window. They are built from both reply lists with the add icon enabled.
    /// </summary>
    private List<MyListItem> letterItemList = new List<MyListItem>();
    private const float LetterItemDiffPosY = 90f;
    private bool letterConnect;
    //town駐車場の旗を表示するか
    [SerializeField]
    private GameObject flagObject;
    [SerializeField]
    private Animator doorAnimator;

    //訪問履歴変数
    [SerializeField]
    private MessageWindow historyWindow;
    [SerializeField]
    private MyListItem historyItemBase;
    private List<MyListItem> historyItemList = new List<MyListItem>();
    private const float HistoryDiffPosY = 110f;

    //人気変数
    [SerializeField]
    private GameObject popularityFlag;
    [SerializeField]
    private MessageWindow popularityWindow;
    [SerializeField]
    private MessageWindow clearPopularityWindow;
    /// <summary>
    /// One entry per floor. OpenPopularitySuccess and ResetPopularityFloorItem match each entry by
    /// floorId against the owned extension floors.
    /// </summary>
    [SerializeField]
    private PopularityFloorItem[] popularityFloorItems;
    [SerializeField]
    private GameObject unVoteObject;
    /// <summary>
    /// PlayerPrefs key read by activePopularityFlag. A missing key or a 0 means the popularity
    /// marker is still shown.
    /// </summary>
    private const string firstPopularityKey = "FriendManager.FirstPopularity";

    //スタンプ変数
    [SerializeField]
    private MessageWindow stampWindow;
    [SerializeField]
    private StampListItem stampListItemBase;
    [SerializeField]
    private UIGrid stampItemGrid;
    /// <summary>
    /// Pooled rows of the stamp window. Unlike the other lists, they are reused across replies, and
    /// surplus rows are only hidden.
    /// </summary>
    private List<StampListItem> stampListItemList = new List<StampListItem>();
    [SerializeField]
    private GameObject noStampObject;
    [SerializeField]
    private SendStampManager sendStampManager;
    private StampDataJo stampDataJo;

    /// <summary>
    /// Resets StampShopWindow.StampShopData to null. It then either opens the friend window for a
    /// pending AutoOpen or only refreshes the visited marker through StartCheck.
    /// </summary>
    void Start()
    {
        StampShopWindow.StampShopData = null;
        if (AutoOpen && !PostManager.VisitMode)
        {
            AutoOpen = false;
            OpenFriendWindow();
        }
        else StartCheck();
    }

    /// <summary>
    /// Runs every frame so the town flag and door animation follow changes in level, visitor and
    /// tutorial state right away.
    /// </summary>
    void Update()
    {
        UpdateFlagObject();
    }

    /// <summary>
    /// Checks its gates in order: nothing while data.tutorial is below 30; the level window below
    /// needLevel; nothing while a stationary move, the feather toy or a request is active. Only
    /// then does it request friend data with getStamp 1 and appVer 78.
    /// </summary>
    public void OpenFriendWindow()
    {
        if (SaveData.instance.data.tutorial < 30)
            return;
        
        if (SaveData.instance.GetCurrentLevelNum() < needLevel)
        {
            notEnoughLevelWindow.openFlag = true;
            return;
        }

        if (StationaryMove.NowStationaryMove != null || FeatherToyManager.IsUse)
            return;

        if (openFriendWindow)
            return;
        openFriendWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.OpenFriend2,
            OpenFriendWindowSuccess,
            (r) =>
            {
                openFriendWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostGetStamp, 1,
                PostAppVer, 78
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Opens friendWindow even when the reply cannot be parsed, falling back to a hidden visited
    /// marker and 0 points. A positive receiveReward also opens the stamp reward window with that
    /// count.
    /// </summary>
    private void OpenFriendWindowSuccess(JsonOperation jo)
    {
        openFriendWindow = false;
        FriendInfoJson json = jo.GetJson<FriendInfoJson>();
        if (json != null)
        {
            visitedObject.SetActive(json.visitedFlag == 1);
            SetFriendPoint(json.friendPoint);

            if (json.receiveReward > 0)
            {
                stampRewardWindow.openFlag = true;
                stampRewardLabel.text = "x" + json.receiveReward.ToString();
            }
        }
        else
        {
            visitedObject.SetActive(false);
            SetFriendPoint(0);
        }

        //旗窓
        friendWindow.openFlag = true;
        CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Friend);
        // The popularity marker shows until the popularity window has been opened once, because
        // OpenPopularitySuccess stores the flag as false.
        popularityFlag.SetActive(activePopularityFlag);
        //交換所新アイテムフラグ
        if (json != null && SaveData.instance.data.newestFriendShopFlag > 0 && SaveData.instance.data.newestFriendShopFlag < json.lastShopId)
        {
            // The saved newestFriendShopFlag must be above 0 and below lastShopId. For example, a
            // saved 12 with lastShopId 15 shows the marker, while a saved 0 never does.
            newItemFlag.SetActive(true);
        }
        else
        {
            newItemFlag.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the same point value into every registered label, skipping entries that are
    /// unassigned or destroyed.
    /// </summary>
    private void SetFriendPoint(int point)
    {
        for (int i = 0; i < friendPointNumList.Count; i++)
        {
            if (friendPointNumList[i] == null)
                continue;
            friendPointNumList[i].text = point.ToString();
        }
    }

    /// <summary>
    /// Requests the player's own friend list under the busy flag shared by the list windows.
    /// </summary>
    public void OpenMyList()
    {
        if (openWindow)
            return;
        openWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.GetFriendList,
            OpenMyListSuccess,
            (r) =>
            {
                openWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Destroys the previous rows first, so reopening never duplicates entries. friendInfo rows are
    /// added first with otherOS 0, then otherFriendInfo rows with otherOS 1. The label shows the
    /// row count over int1, e.g. 7 rows and int1 30 give 7/30. The window opens with an empty label
    /// when the reply cannot be parsed.
    /// </summary>
    private void OpenMyListSuccess(JsonOperation jo)
    {
        openWindow = false;
        FriendInfoJson json = jo.GetJson<FriendInfoJson>();

        for (int i = 0; i < myListItemList.Count; i++)
        {
            if (myListItemList[i] == null)
                continue;
            Destroy(myListItemList[i].gameObject);
        }
        myListItemList.Clear();
        myListNum.text = string.Empty;

        if (json != null)
        {
            if (json.friendInfo != null && json.friendInfo.Count > 0)
                CreateMyListItem(
                    json.friendInfo,
                    myListItemBase,
                    0,
                    false,
                    myListItemList,
                    Vector3.down * MyListDiffPosY
                    );

            if (json.otherFriendInfo != null && json.otherFriendInfo.Count > 0)
                CreateMyListItem(
                    json.otherFriendInfo,
                    myListItemBase,
                    1,
                    false,
                    myListItemList,
                    Vector3.down * MyListDiffPosY
                );

            maxNum = json.int1;
            myListNum.text = myListItemList.Count + "/" + maxNum;
        }
        // The template is only a clone source. It stays hidden, while each clone is activated on
        // its own.
        myListItemBase.gameObject.SetActive(false);
        myListWindow.openFlag = true;
    }

    /// <summary>
    /// Clones itemBase once per non-null entry, places it beside the template and copies the
    /// template's scale and rotation. The offset uses itemList.Count, so a second call on the same
    /// list continues after the first. For example, with 3 friendInfo rows and a step of 110 down,
    /// the first otherFriendInfo row lands 330 below the template. With setAddIcon, the add icon
    /// shows only for entries whose isFriend is not 1.
    /// </summary>
    private void CreateMyListItem(List<FriendInfoDto> list, MyListItem itemBase, int otherOS, bool setAddIcon, List<MyListItem> itemList, Vector3 movePos)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
                continue;

            MyListItem item = Instantiate(itemBase) as MyListItem;
            item.transform.parent = itemBase.transform.parent;
            item.transform.localPosition = itemBase.transform.localPosition + movePos * itemList.Count;
            item.transform.localScale = itemBase.transform.localScale;
            item.transform.localEulerAngles = itemBase.transform.localEulerAngles;
            item.Init(this, list[i], otherOS);

            if (setAddIcon)
                item.SetAddIcon(list[i].isFriend != 1);

            item.gameObject.SetActive(true);
            itemList.Add(item);
        }
    }

    /// <summary>
    /// Only stores the target and opens the confirmation. DeleteFriend sends the request once the
    /// player confirms.
    /// </summary>
    public void OpenCancleMyList(FriendInfoDto friendInfoDto,int otherOS)
    {
        currentDeleteFriend = friendInfoDto;
        currentDeleteOtherOS = otherOS;
        cancelMyListWindow.openFlag = true;
    }

    /// <summary>
    /// Removes a friend through the same endpoint used for adding, with addFlag 0. It does nothing
    /// without a target from OpenCancleMyList or while a delete is pending.
    /// </summary>
    public void DeleteFriend()
    {
        if (currentDeleteFriend == null)
            return;

        if (deleteFriend)
            return;
        deleteFriend = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.AddFriend2,
            DeleteFriendSuccess,
            (r) =>
            {
                deleteFriend = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostFriendId, currentDeleteFriend.friendId.ToString(),
                PostOtherOS, currentDeleteOtherOS,
                PostAddFlag, "0"
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Closes the confirmation, then walks the rows once. Matching rows are destroyed and removed,
    /// with i stepped back. Every other row moves to the slot of its current index, so the gap
    /// closes.
    /// </summary>
    private void DeleteFriendSuccess(JsonOperation jo)
    {
        deleteFriend = false;
        if (currentDeleteFriend == null) return;

        cancelMyListWindow.openFlag = false;
        for (int i = 0; i < myListItemList.Count; i++)
        {
            if (myListItemList[i] == null || myListItemList[i].friendInfoDto == null)
                continue;

            if (myListItemList[i].friendInfoDto.friendId == currentDeleteFriend.friendId)
            {
                Destroy(myListItemList[i].gameObject);
                myListItemList.RemoveAt(i);
                // Stepping back keeps the row that slid into index i from being skipped. For
                // example, removing row 0 of three moves the old row 1 to index 0, which is then
                // placed at the template position.
                i--;
            }
            else
            {
                myListItemList[i].transform.localPosition = myListItemBase.transform.localPosition + Vector3.down * i * MyListDiffPosY;
            }
        }
        myListNum.text = myListItemList.Count + "/" + maxNum;
        currentDeleteFriend = null;
    }

    /// <summary>
    /// Requests recommended users under the busy flag shared by the list windows.
    /// </summary>
    public void OpenRecommend()
    {
        if (openWindow)
            return;
        openWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.GetRecommendedFriend,
            OpenRecommendSuccess,
            (r) =>
            {
                openWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Rebuilds the recommend rows side by side, RecommendDiffPosX apart, from friendInfo only. It
    /// records Recommend as the window that AddFriendSuccess should update.
    /// </summary>
    private void OpenRecommendSuccess(JsonOperation jo)
    {
        openWindow = false;
        FriendInfoJson json = jo.GetJson<FriendInfoJson>();

        for (int i = 0; i < recommendItemList.Count; i++)
        {
            if (recommendItemList[i] == null)
                continue;
            Destroy(recommendItemList[i].gameObject);
        }
        recommendItemList.Clear();

        if (json != null && json.friendInfo != null && json.friendInfo.Count > 0)
            CreateMyListItem(
                json.friendInfo,
                recommendItemBase,
                0,
                false,
                recommendItemList,
                Vector3.right * RecommendDiffPosX
                );
        recommendItemBase.gameObject.SetActive(false);
        recommendWindow.openFlag = true;
        windowType = WindowType.Recommend;
    }

    /// <summary>
    /// Entry point for a row's add button. It stores the entry so AddFriendSuccess can clear its
    /// icon, then sends the add. It is ignored for null or while an add is pending.
    /// </summary>
    public void SetAddFriend(FriendInfoDto friendInfoDto, int otherOS)
    {
        if (friendInfoDto == null)
            return;

        if (addFriend) return;

        currentAddFriend = friendInfoDto;
        if (currentAddFriend != null)
            AddFriend(currentAddFriend.friendId, otherOS);
    }

    /// <summary>
    /// Adds the user currently held by PostManager, using its UserId and OtherOS.
    /// </summary>
    public void AddFriend()
    {
        AddFriend(PostManager.UserId, PostManager.OtherOS);
    }

    /// <summary>
    /// Sends addFlag 1 to the endpoint that DeleteFriend uses with 0. friendIdWork keeps the id for
    /// the success callback.
    /// </summary>
    public void AddFriend(int friendId, int otherOS)
    {
        if (addFriend) return;
        addFriend = true;

        friendIdWork = friendId;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.AddFriend2,
            AddFriendSuccess,
            (r) =>
            {
                addFriend = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostFriendId, friendId.ToString(),
                PostOtherOS, otherOS,
                PostAddFlag, "1"
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Returns the rows of the window that last opened through Recommend, Search, History or
    /// Letter. The default returns a new empty list, so callers can loop without a null check.
    /// </summary>
    private List<MyListItem> GetList()
    {
        switch (windowType)
        {
            case WindowType.Search:
                return searchItemList;
            case WindowType.History:
                return historyItemList;
            case WindowType.Recommend:
                return recommendItemList;
            case WindowType.Letter:
                return letterItemList;
            default:
                return new List<MyListItem>();
        }
    }

    /// <summary>
    /// A parsed reply whose int1 is not 1 opens the full-friend-list window and changes nothing
    /// else. Otherwise the row of currentAddFriend in the active window loses its add icon. If the
    /// added id is PostManager.UserId, PostManager.IsFriend becomes true. A reply that cannot be
    /// parsed is handled like a success.
    /// </summary>
    private void AddFriendSuccess(JsonOperation jo)
    {
        addFriend = false;

        FriendInfoJson json = jo.GetJson<FriendInfoJson>();
        if (json != null && json.int1 != 1)
        {
            // 友だちいっぱい！
            overFriendWindow.openFlag = true;
            return;
        }

        List<MyListItem> itemList = GetList();

        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i] == null || itemList[i].friendInfoDto == null)
                continue;

            if (currentAddFriend != null && itemList[i].friendInfoDto.friendId == currentAddFriend.friendId)
            {
                itemList[i].SetAddIcon(false);
            }
        }
        currentAddFriend = null;

        if (friendIdWork == PostManager.UserId)
            PostManager.IsFriend = true;
    }

    /// <summary>
    /// Does nothing when the input is missing or empty. Otherwise it searches by the typed name.
    /// </summary>
    public void Search()
    {
        if (input == null || string.IsNullOrEmpty(input.value))
            return;

        OpenSearch(input.value);
    }

    private void OpenSearch(string friendName)
    {
        if (openWindow)
            return;
        openWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.SearchFriend2,
            OpenSearchSuccess,
            (r) =>
            {
                openWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostFriendName, friendName
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Same rebuild as the my-list window, stacking both reply lists SearchDiffPosY apart. It then
    /// records Search for AddFriendSuccess.
    /// </summary>
    private void OpenSearchSuccess(JsonOperation jo)
    {
        openWindow = false;
        FriendInfoJson json = jo.GetJson<FriendInfoJson>();

        for (int i = 0; i < searchItemList.Count; i++)
        {
            if (searchItemList[i] == null)
                continue;
            Destroy(searchItemList[i].gameObject);
        }
        searchItemList.Clear();

        if (json != null)
        {
            if (json.friendInfo != null && json.friendInfo.Count > 0)
                CreateMyListItem(
                    json.friendInfo,
                    searchItemBase,
                    0,
                    false,
                    searchItemList,
                    Vector3.down * SearchDiffPosY
                    );

            if (json.otherFriendInfo != null && json.otherFriendInfo.Count > 0)
                CreateMyListItem(
                    json.otherFriendInfo,
                    searchItemBase,
                    1,
                    false,
                    searchItemList,
                    Vector3.down * SearchDiffPosY
                );
        }
        searchItemBase.gameObject.SetActive(false);
        searchWindow.openFlag = true;
        windowType = WindowType.Search;
    }

    /// <summary>
    /// Loads the exchange shop items, sending appVer 78 as OpenFriendWindow does.
    /// </summary>
    private void OpenFriendShop()
    {
        if (openFriendShop)
            return;
        openFriendShop = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.LoadMstFriendShop,
            OpenFriendShopSuccess,
            (r) =>
            {
                openFriendShop = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostAppVer, 78
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Stops at the update window when CheckUpdateVersion returns true, leaving the old grid in
    /// place. Otherwise it stores int2 as the newest shop id, hides the new-item marker and
    /// rebuilds the grid. Items whose Init returns false are destroyed and leave no gap.
    /// </summary>
    private void OpenFriendShopSuccess(JsonOperation jo)
    {
        openFriendShop = false;
        FriendShopJson json = jo.GetJson<FriendShopJson>();
        if (json != null && AssetBundleLoadManager.CheckUpdateVersion(json.versionList))
        {
            UpdateWindow.Open();
            return;
        }

        if (json != null)
            SaveData.instance.data.newestFriendShopFlag = json.int2;
        newItemFlag.SetActive(false);

        for (int i = 0; i < friendShopItemList.Count; i++)
        {
            if (friendShopItemList[i] == null)
                continue;
            Destroy(friendShopItemList[i].gameObject);
        }
        friendShopItemList.Clear();

        if (json != null && json.friendShop != null && json.friendShop.Count > 0)
        {
            FriendShopItem item = null;
            Vector3 pos;
            int itemCount = 0;
            for (int i = 0, count = json.friendShop.Count; i < count; i++)
            {
                if (json.friendShop[i] == null)
                    continue;

                item = Instantiate(friendShopItemBase) as FriendShopItem;

                if (!item.Init(this, json.friendShop[i]))
                {
                    Destroy(item.gameObject);
                    continue;
                }

                item.transform.parent = friendShopItemBase.transform.parent;
                pos = friendShopItemBase.transform.localPosition;
                // Lays items out three per row using the count of placed items, not i. For
                // example, the fifth placed item (itemCount 4) goes to column 1, row 1, which is
                // 140 right and 140 down from the template.
                pos.x += (itemCount % 3) * FriendShopDiffPosX;
                pos.y -= (itemCount / 3) * FriendShopDiffPosY;

                item.transform.localPosition = pos;
                item.transform.localScale = friendShopItemBase.transform.localScale;
                item.transform.localEulerAngles = friendShopItemBase.transform.localEulerAngles;
                item.gameObject.SetActive(true);
                itemCount++;
                friendShopItemList.Add(item);
            }
            // Point labels take int1 from this reply only when the shop list is not empty.
            SetFriendPoint(json.int1);
        }
        friendShopItemBase.gameObject.SetActive(false);
        friendShopWindow.openFlag = true;
    }

    /// <summary>
    /// Copies the tapped icon's atlas and sprite name into the window's own icon and stores the
    /// item for BuyFriendItem. buildingObject shows only for the six listed categories.
    /// </summary>
    public void OpenConfirmation(FriendShopItem friendShopItem, UISprite itemIcon, string titleText, string itemNum)
    {
        if (friendShopItem == null || itemIcon == null)
            return;

        itemName.text = titleText;
        itemNumText.text = itemNum;
        this.itemIcon.atlas = itemIcon.atlas;
        this.itemIcon.spriteName = itemIcon.spriteName;
        currentFriendShopItem = friendShopItem;
        buildingObject.SetActive(
            friendShopItem.category == BuyDiamondWindow.Category.Building ||
            friendShopItem.category == BuyDiamondWindow.Category.Maker ||
            friendShopItem.category == BuyDiamondWindow.Category.Decoration ||
            friendShopItem.category == BuyDiamondWindow.Category.Interior ||
            friendShopItem.category == BuyDiamondWindow.Category.Goods ||
            friendShopItem.category == BuyDiamondWindow.Category.FeatherToy
            );
        confirmationWindow.openFlag = true;
    }

    /// <summary>
    /// Buys currentFriendShopItem by its shop id. buyConnect blocks a second purchase until the
    /// reply or a failure arrives.
    /// </summary>
    public void BuyFriendItem()
    {
        if (currentFriendShopItem == null)
            return;

        if (buyConnect)
            return;
        buyConnect = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.BuyFriendShop,
            BuyFriendShopSuccess,
            (r) =>
            {
                buyConnect = false;
            },
            data: new object[]{
                PostDeviceId,Global.deviceId,
                PostMstShopId,currentFriendShopItem.GetMstShopId().ToString()
            }
            );
        jo.Start();
    }

    /// <summary>
    /// A parsed reply whose int2 is not 1 shows the failure window, with text key 801 for int2 2
    /// and 804 for any other value. On success the item is told about the purchase with int1, and
    /// the confirmation closes.
    /// </summary>
    private void BuyFriendShopSuccess(JsonOperation jo)
    {
        buyConnect = false;
        FriendInfoJson json = jo.GetJson<FriendInfoJson>();

        if (json != null && json.int2 != 1)
        {
            buyFailureWindow.openFlag = true;
            if (json.int2 == 2)
            {
                buyFailureText.text = LocalizationCustom.Get("801", LocalizationCustom.LocalizeType.Normal);
            }
            else
            {
                buyFailureText.text = LocalizationCustom.Get("804", LocalizationCustom.LocalizeType.Normal);
            }
            return;
        }

        currentFriendShopItem.BuySuccess(buyDiamondButtonDummy, json.int1);
        confirmationWindow.openFlag = false;

        // OpenFriendShopSuccess parses this same reply as FriendShopJson. The grid, the newest
        // shop id and the point labels are therefore rebuilt from the purchase response.
        OpenFriendShopSuccess(jo);
        StampShopWindow.StampShopData = null;

        buyConnect = false;
    }

    /// <summary>
    /// Reports a visit and resets StrokeCount for it. The reply is ignored on both success and
    /// failure.
    /// </summary>
    public static void VisitFriend(int friendId, int otherOS)
    {
        StrokeCount = 0;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.VisitFriend2,
            (r) => { },
            (r) => { },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostFriendId, friendId.ToString(),
                PostOtherOS, otherOS.ToString()
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Sends the collected StrokeCount only in visit mode, for a positive friend id and a positive
    /// count. It then zeroes StrokeCount and PostManager.StrokeMax, so the same strokes are not
    /// sent twice.
    /// </summary>
    public static void StrokeAnimal(int friendId, int otherOS)
    {
        if (!PostManager.VisitMode || friendId <= 0 || StrokeCount <= 0)
            return;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.StrokeAnimal2,
            (r) => { },
            (r) => { },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostFriendId, friendId.ToString(),
                PostOtherOS, otherOS,
                PostStrokeCount, StrokeCount.ToString()
            }
            );
        jo.Start();
        StrokeCount = 0;
        PostManager.StrokeMax = 0;
    }

    /// <summary>
    /// Requests the users who visited. letterConnect keeps this request apart from the busy flag of
    /// the other list windows.
    /// </summary>
    public void OpenLetter()
    {
        if (letterConnect)
            return;
        letterConnect = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.CheckVisitedUser2,
            OpenLetterSuccess,
            (r) =>
            {
                letterConnect = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Rebuilds the letter rows with the add icon. It resets the panel's position and clip offset
    /// so the list starts at the top, and enables scrolling only when friendInfo has more than 2
    /// entries. The visited marker is hidden afterwards whether or not the reply parsed, but the
    /// window opens only for a parsed reply.
    /// </summary>
    private void OpenLetterSuccess(JsonOperation jo)
    {
        letterConnect = false;

        for (int i = 0; i < letterItemList.Count; i++)
        {
            if (letterItemList[i] == null)
                continue;
            Destroy(letterItemList[i].gameObject);
        }
        letterItemList.Clear();

        FriendInfoJson json = jo.GetJson<FriendInfoJson>();
        if (json != null)
        {
            // int1 goes to the point labels, and int2 is shown as a count, e.g. x5.
            SetFriendPoint(json.int1);
            addFriendPointLabel.text = "x" + json.int2;
            letterPanel.transform.localPosition = Vector3.zero;
            letterPanel.clipOffset = Vector2.zero;
            letterScrollView.enabled = json.friendInfo.Count > 2;
            if (json.friendInfo != null && json.friendInfo.Count > 0)
                CreateMyListItem(
                    json.friendInfo,
                    letterItemBase,
                    0,
                    true,
                    letterItemList,
                    Vector3.down * 110f
                    );

            if (json.otherFriendInfo != null && json.otherFriendInfo.Count > 0)
                CreateMyListItem(
                    json.otherFriendInfo,
                    letterItemBase,
                    1,
                    true,
                    letterItemList,
                    Vector3.down * 110f
                );
            letterWindow.openFlag = true;
            letterConnect = false;
            windowType = WindowType.Letter;
        }
        letterItemBase.gameObject.SetActive(false);
        visitedObject.SetActive(false);
    }

    /// <summary>
    /// Sends the OpenFriendWindow request without getStamp or appVer, only to update the visited
    /// marker. Failures are ignored.
    /// </summary>
    public void StartCheck()
    {
        if (SaveData.instance.data.tutorial < 30)
            return;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.OpenFriend2,
            StartCheckSuccess,
            (r) =>
            {
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Only the visited marker changes. A reply that cannot be parsed leaves the marker as it was.
    /// </summary>
    private void StartCheckSuccess(JsonOperation jo)
    {
        FriendInfoJson json = jo.GetJson<FriendInfoJson>();

        if (json != null)
        {
            visitedObject.SetActive(json.visitedFlag == 1);
        }
    }

    /// <summary>
    /// The flag shows at or above needLevel when the visited marker is active or the Friend paper
    /// tutorial flag is not set. The door animator switches only when it is not already in the
    /// target state, so calling this every frame does not restart the animation.
    /// </summary>
    public void UpdateFlagObject()
    {
        //Level解放と追加機能の訪ねて来たチェックとチュートリアルチェック状態でフラグ表示切り替え
        flagObject.SetActive(
            needLevel <= SaveData.instance.GetCurrentLevelNum() && (visitedObject.activeSelf || !CityTutorial.GetPaperFlag(CityTutorial.PaperTutorialType.Friend))
            );
        if (doorAnimator != null)
        {
            string toAnim = flagObject.activeSelf ? "knock" : "stop";
            if (!doorAnimator.GetCurrentAnimatorStateInfo(0).IsName(toAnim))
            {
                doorAnimator.Play(toAnim);
            }
        }
    }

    /// <summary>
    /// Requests the visit history under the busy flag shared by the list windows.
    /// </summary>
    private void OpenVisitor()
    {
        if (openWindow)
            return;
        openWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.GetVisitedHistory,
            OpenVisitorSuccess,
            (r) =>
            {
                openWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Builds the history rows like the letter rows, with the add icon, and records History for
    /// AddFriendSuccess.
    /// </summary>
    private void OpenVisitorSuccess(JsonOperation jo)
    {
        openWindow = false;
        FriendInfoJson json = jo.GetJson<FriendInfoJson>();

        for (int i = 0; i < historyItemList.Count; i++)
        {
            if (historyItemList[i] == null)
                continue;
            Destroy(historyItemList[i].gameObject);
        }
        historyItemList.Clear();

        if (json != null)
        {
            if (json.friendInfo != null && json.friendInfo.Count > 0)
                CreateMyListItem(
                    json.friendInfo,
                    historyItemBase,
                    0,
                    true,
                    historyItemList,
                    Vector3.down * HistoryDiffPosY
                    );

            if (json.otherFriendInfo != null && json.otherFriendInfo.Count > 0)
                CreateMyListItem(
                    json.otherFriendInfo,
                    historyItemBase,
                    1,
                    true,
                    historyItemList,
                    Vector3.down * HistoryDiffPosY
                );
        }
        historyItemBase.gameObject.SetActive(false);
        historyWindow.openFlag = true;
        windowType = WindowType.History;
    }

    /// <summary>
    /// Stored inverted in PlayerPrefs: true is written as 0 and false as 1, and a missing key reads
    /// as true. The setter saves at once.
    /// </summary>
    private bool activePopularityFlag
    {
        get { return PlayerPrefs.GetInt(firstPopularityKey, 0) == 0; }
        set
        {
            PlayerPrefs.SetInt(firstPopularityKey, value ? 0 : 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Requests floor vote counts under the busy flag shared by the list windows.
    /// </summary>
    public void OpenPopularity()
    {
        if (openWindow)
            return;
        openWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.GetVoteData,
            OpenPopularitySuccess,
            (r) =>
            {
                openWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Opening this window turns the popularity marker off for good. With no data, every floor
    /// shows without a rank and the not-voted object appears.
    /// </summary>
    private void OpenPopularitySuccess(JsonOperation jo)
    {
        openWindow = false;
        VoteFloorJson json = jo.GetJson<VoteFloorJson>();

        //メニュー画面人気フラグ切替
        activePopularityFlag = false;
        popularityFlag.SetActive(activePopularityFlag);
        if (json == null || json.voteFloor == null || json.voteFloor.Count == 0)
        {
            ResetPopularityFloorItem();
            popularityWindow.openFlag = true;
            return;
        }

        List<VoteFloorDto> jsonVoteFloorDtoList = json.voteFloor;
        // Sorting in place with CompareVote puts the most-voted floor at index 0, which the
        // ranking below relies on.
        jsonVoteFloorDtoList.Sort(VoteFloorDto.CompareVote);

        // Because the list is sorted, a top count of 0 means no floor has any votes.
        if (jsonVoteFloorDtoList[0].voteCount <= 0)
        {
            ResetPopularityFloorItem();
            popularityWindow.openFlag = true;
            return;
        }

        List<int> extensionList = SaveData.instance.GetExtensionFloorList(false);
        // Only ranks from 1 up to this number are shown: 2 when the player owns at least 4
        // extension floors, otherwise 1.
        int topExtensionNum = extensionList.Count >= 4 ? 2 : 1;

        // For each owned floor, the rank starts at 1 and rises by one each time the vote count
        // drops along the sorted list, so tied floors share a rank. With counts 10, 10, 5, the
        // floor with 5 gets rank 2, which is kept when 2 ranks are shown and becomes 0 when only 1
        // is. A floor with 0 votes, a floor missing from the list, or a floor not owned gets 0.
        for (int i = 0; i < popularityFloorItems.Length; i++)
        {
            bool hasFloor = extensionList.IndexOf(popularityFloorItems[i].floorId) >= 0;

            int top = 0;
            if (hasFloor)
            {
                int beforeVoteCount = jsonVoteFloorDtoList[0].voteCount;
                top = 1;
                bool found = false;
                for (int j = 0, jMax = jsonVoteFloorDtoList.Count; j < jMax; j++)
                {
                    if (beforeVoteCount > jsonVoteFloorDtoList[j].voteCount)
                        top++;

                    if (jsonVoteFloorDtoList[j].floorId == popularityFloorItems[i].floorId)
                    {
                        if (jsonVoteFloorDtoList[j].voteCount <= 0)
                            top = topExtensionNum + 1;
                        found = true;
                        break;
                    }
                    beforeVoteCount = jsonVoteFloorDtoList[j].voteCount;
                }
                if (!found)
                    top = topExtensionNum + 1;
            }

            if (top > topExtensionNum)
                top = 0;

            popularityFloorItems[i].SetInfo(hasFloor, top);
        }
        unVoteObject.SetActive(false);
        popularityWindow.openFlag = true;
    }

    /// <summary>
    /// Shows every floor with its ownership but no rank, and reveals the not-voted object.
    /// </summary>
    private void ResetPopularityFloorItem()
    {
        List<int> extensionList = SaveData.instance.GetExtensionFloorList(false);
        for (int i = 0; i < popularityFloorItems.Length; i++)
        {
            bool hasFloor = extensionList.IndexOf(popularityFloorItems[i].floorId) >= 0;

            popularityFloorItems[i].SetInfo(hasFloor, 0);
        }
        unVoteObject.SetActive(true);
    }

    /// <summary>
    /// Only opens the confirmation. ClearPopularity sends the reset.
    /// </summary>
    public void OpenClearPopularity()
    {
        clearPopularityWindow.openFlag = true;
    }

    /// <summary>
    /// Asks the server to reset the votes. On success the floors lose their ranks and the
    /// confirmation closes.
    /// </summary>
    public void ClearPopularity()
    {
        if (openWindow)
            return;
        openWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.ResetVoteFloor,
            ClearPopularitySuccess,
            (r) =>
            {
                openWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    private void ClearPopularitySuccess(JsonOperation jo)
    {
        openWindow = false;

        ResetPopularityFloorItem();
        clearPopularityWindow.openFlag = false;
    }

    private void OpenStampList()
    {
        //通信して情報を取ってきます
        if (openWindow)
            return;
        openWindow = true;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.GetStampData2,
            GetStampDataSuccess,
            (r) =>
            {
                openWindow = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Rows here are pooled: existing StampListItems are re-initialized in order, new ones are
    /// cloned only when the pool is short, and leftover rows are hidden. A reply that cannot be
    /// parsed leaves the window closed.
    /// </summary>
    private void GetStampDataSuccess(JsonOperation jo)
    {
        openWindow = false;

        StampDataJo json = jo.GetJson<StampDataJo>();
        if (json == null)
            return;
        stampDataJo = json;

        List<StampDataDto> stampDataDtos = json.stampData;
        int itemIndex = 0;
        // The template is activated before cloning so clones start active. It is hidden again
        // before the grid repositions.
        stampListItemBase.gameObject.SetActive(true);
        for (int i = 0, iMax = stampDataDtos.Count; i < iMax; i++)
        {
            if (stampDataDtos[i] == null)
                continue;

            if (stampListItemList.Count <= itemIndex)
            {
                //足りないので新しく作る
                StampListItem newItem = Instantiate(stampListItemBase) as StampListItem;
                newItem.transform.SetParent(stampListItemBase.transform.parent, false);
                stampListItemList.Add(newItem);
            }
            //initializeして、オブジェクトをトゥルーにしてる
            stampListItemList[itemIndex].Initialize(stampDataDtos[i], json.now);
            stampListItemList[itemIndex].gameObject.SetActive(true);
            itemIndex++;
        }
        //余ってるやつはフォルスしとく
        for (int i = itemIndex, iMax = stampListItemList.Count; i < iMax; i++)
        {
            stampListItemList[i].gameObject.SetActive(false);
        }
        //テンプレートのオブジェクトをフォルスしてる
        stampListItemBase.gameObject.SetActive(false);
        // Reposition runs after every row's active state is set, so the grid lays out the final
        // set of rows.
        stampItemGrid.Reposition();
        //何もないお知らせのTrue,フォルス
        noStampObject.SetActive(itemIndex == 0);
        stampWindow.openFlag = true;
    }

    /// <summary>
    /// Adds the sender of a stamp as a friend. It shares the addFriend busy flag with AddFriend but
    /// sends no otherOS.
    /// </summary>
    public void AddStampFriend(int friendId)
    {
        if (addFriend) return;
        addFriend = true;

        friendIdWork = friendId;

        JsonOperation jo = JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.AddFriend2,
            AddStampFriendSuccess,
            (r) =>
            {
                addFriend = false;
            },
            data: new object[]
            {
                PostDeviceId, Global.deviceId,
                PostFriendId, friendId.ToString(),
                PostAddFlag, "1"
            }
            );
        jo.Start();
    }

    /// <summary>
    /// Uses the same full-list check as AddFriendSuccess. On success, every stamp row from the same
    /// sender loses its add button, since one user can have sent several stamps.
    /// </summary>
    private void AddStampFriendSuccess(JsonOperation jo)
    {
        addFriend = false;

        FriendInfoJson json = jo.GetJson<FriendInfoJson>();
        if (json != null && json.int1 != 1)
        {
            // 友だちいっぱい！
            overFriendWindow.openFlag = true;
            return;
        }

        for (int i = 0; i < stampListItemList.Count; i++)
        {
            if (stampListItemList[i] == null || stampListItemList[i].stampDataDto == null)
                continue;

            if (stampListItemList[i].stampDataDto.sendUserId == friendIdWork)
            {
                stampListItemList[i].SetAddButton(false);
            }
        }
    }

    /// <summary>
    /// Remembers the target so FinishSendReply can update its rows, then opens sendStampManager's
    /// send UI with FinishSendReply as the callback.
    /// </summary>
    public void ReplyStamp(int friendId, int otherOS, string friendName)
    {
        friendIdWork = friendId;
        sendStampManager.OpenStampSend(friendId, otherOS, friendName, FinishSendReply);
    }

    /// <summary>
    /// Updates the points from the callback value and passes replyReward to every row. It hides the
    /// reply button on every row whose sender is the replied user.
    /// </summary>
    private void FinishSendReply(bool replyReward, int currentPoint)
    {
        SetFriendPoint(currentPoint);

        for (int i = 0; i < stampListItemList.Count; i++)
        {
            if (stampListItemList[i] == null || stampListItemList[i].stampDataDto == null)
                continue;

            stampListItemList[i].SetReplyReward(replyReward);
            if (stampListItemList[i].stampDataDto.sendUserId == friendIdWork)
            {
                stampListItemList[i].SetReplyButton(false);
            }
        }
    }
}
