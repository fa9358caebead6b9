/*
 * Drives a guild screen: each public entry point posts the device id and any arguments to one
 * server endpoint through JsonManager, and a per-request flag blocks a second request while one is
 * pending. On success the reply is parsed into Info or MemberInfo, and a scrolling list is rebuilt
 * by cloning a hidden template row. The success handlers write shared fields (memberInfo, guildId,
 * needPoint, the my-guild totals and the creation prices) and set dispState. Update reads those
 * fields every frame to toggle the page objects, place the battle-dependent objects and refresh
 * labels, meters and price icons. Failures and empty replies end in a message window, and creating
 * or joining a guild chains CloseMainWindow and then GuildMy through the message window's callback
 * lists.
 */
using UnityEngine;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;

public class GuildManager : MonoBehaviour {

    /// <summary>
    /// Values from GuildInfo to LeagueList double as indexes into dispObject, in the order Start
    /// adds the page objects; None (-1) and Max match no index, so Update hides every page for
    /// them.
    /// </summary>
    public enum DispState {

        None = -1,

        GuildInfo,
        GuildMemberInfo,

        MyGuildGenerate,
        MyGuild,

        LeagueList,

        Max
    }

    /// <summary>
    /// Main panel; Update shows the diamond shop button only while this panel is inactive in the
    /// hierarchy or the shop window is active.
    /// </summary>
    [SerializeField]
    private MessageWindow mainWindow = null;

    /// <summary>
    /// Shared message window for results and errors; Start sets its finishMethodClearFlag, and the
    /// create and join success handlers add callbacks to its open and close lists.
    /// </summary>
    [SerializeField]
    private MessageWindow messageWindow = null;

    /// <summary>
    /// Confirmation window opened by OpenCheckMessageGen and closed by SuccessGuildGen once a guild
    /// is created.
    /// </summary>
    [SerializeField]
    private MessageWindow checkMessageWindow = null;

    [SerializeField]
    private UILabel checkMessageGuildName = null;

    [SerializeField]
    private GameObject diamondShopButton = null;

    #region //GuildList

    [SerializeField]
    private GameObject guildList = null;

    /// <summary>
    /// Template row cloned once per guild by CreateGuildList; it is inactive between rebuilds and
    /// active only while clones are made.
    /// </summary>
    [SerializeField]
    private GuildInfo guildInfo = null;

    /// <summary>
    /// Clones from the last guild list; they are destroyed and the list cleared at the start of
    /// each rebuild.
    /// </summary>
    [SerializeField]
    private List<GuildInfo> guildInfoList = new List<GuildInfo>();

    [SerializeField]
    private UIInput guildNameInput = null;

    #endregion

    #region //GuildMemberList

    [SerializeField]
    private GameObject guildMemberList = null;

    /// <summary>
    /// Template row for a viewed guild's members; GuildMemberList and GuildMy return without a
    /// request while it is null.
    /// </summary>
    [SerializeField]
    private GuildMemberInfo guildMemberInfo = null;

    [SerializeField]
    private List<GuildMemberInfo> guildMemberInfoList = new List<GuildMemberInfo>();

    [SerializeField]
    private UILabel guildMemberGuildNameLabel = null;

    [SerializeField]
    private UILabel guildMemberPointLabel = null;

    [SerializeField]
    private UILabel guildMemberMemberNumLabel = null;

    [SerializeField]
    private UILabel guildMemberNeedLabel = null;

    /// <summary>
    /// Id of the guild last shown by SuccessGuildMemberList, or -1 when that reply had no guild;
    /// GuildInj() sends it as text, so -1 becomes "-1".
    /// </summary>
    private int guildId = -1;

    /// <summary>
    /// Requirement of the viewed guild copied from guild.nadeNeeded; GuildInj compares it with
    /// memberInfo.current_point before sending.
    /// </summary>
    private int needPoint = 0;

    /// <summary>
    /// Member cap used only as the denominator of the member labels, e.g. 12 members shows "12/25".
    /// </summary>
    private const int MaxMember = 25;

    #endregion

    #region //MyGuildGenerate

    [SerializeField]
    private GameObject myGuildGenerate = null;

    /// <summary>
    /// Template row for the guild list on the create page, built by CreateChoiceGuild when the
    /// player has no guild.
    /// </summary>
    [SerializeField]
    private GuildInfo choiceGuildInfo = null;

    [SerializeField]
    private List<GuildInfo> choiceGuildInfoList = new List<GuildInfo>();

    [SerializeField]
    private UIInput guildGenNameInput = null;

    #endregion

    #region //MyGuild

    [SerializeField]
    private GameObject myGuildList = null;

    [SerializeField]
    private GuildMemberInfo myGuildMemberInfo = null;

    [SerializeField]
    private List<GuildMemberInfo> myGuildMemberInfoList = new List<GuildMemberInfo>();

    [SerializeField]
    private UILabel otherGuildNameLabel = null;

    [SerializeField]
    private UILabel myGuildTotalPointLabel = null;

    [SerializeField]
    private UILabel otherGuildTotalPointLabel = null;

    [SerializeField]
    private UISprite myGuildMeterSprite = null;

    [SerializeField]
    private UISprite otherGuildMeterSprite = null;

    [SerializeField]
    private UISprite prizeSprite = null;

    [SerializeField]
    private UILabel prizeNumLabel = null;

    [SerializeField]
    private List<UILabel> myGuildNameLabelList = new List<UILabel>();

    [SerializeField]
    private UILabel myGuildPointLabel = null;

    [SerializeField]
    private UILabel myGuildMemberNumLabel = null;

    [SerializeField]
    private List<UISprite> createPriceSpriteList = new List<UISprite>();

    [SerializeField]
    private List<UILabel> createPriceLabelList = new List<UILabel>();

    /// <summary>
    /// The my-guild values from here on are written by SuccessGuildMy or CreateChoiceGuild and only
    /// displayed by Update, which rewrites their labels every frame.
    /// </summary>
    [SerializeField]
    private string myGuildName = string.Empty;

    [SerializeField]
    private string otherGuildName = string.Empty;

    [SerializeField]
    private int myGuildTotalPoint = 0;

    [SerializeField]
    private int otherGuildTotalPoint = 0;

    /// <summary>
    /// Prize shown beside the battle meter; with None the prize sprite is hidden.
    /// </summary>
    [SerializeField]
    private BuyDiamondWindow.Category prizeCategory = BuyDiamondWindow.Category.None;

    [SerializeField]
    private int prizeItemId = -1;

    [SerializeField]
    private int prizeNum = 0;

    /// <summary>
    /// Creation prices taken from ch_needed and co_needed; a cheese price above zero takes
    /// precedence over the coin price in both Update and GuildGen.
    /// </summary>
    [SerializeField]
    private int createCheesePriceNum = 0;

    [SerializeField]
    private int createCoinPriceNum = 0;

    [SerializeField]
    private int myGuildPoint = 0;

    [SerializeField]
    private int myGuildMemberNum = 0;

    /// <summary>
    /// Purchase button whose item type and buy window GuildGen uses to set the price and check the
    /// player's currency.
    /// </summary>
    [SerializeField]
    private BuyDiamondButton myGuildCreateButton = null;

    #endregion

    #region //MyGuild

    [SerializeField]
    private GameObject vsObject = null;

    [SerializeField]
    private GameObject topPlayerObject = null;

    [SerializeField]
    private GameObject otherPlayerObject = null;

    [SerializeField]
    private GameObject descriptionObject = null;

    [SerializeField]
    private GameObject myGuildDragAreaObject = null;

    [SerializeField]
    private UIPanel myGuildDragPanel = null;

    /// <summary>
    /// Local position captured in Start; during battle Update puts the object back here, otherwise
    /// higher by the matching offset, computing from the saved value each frame so the offset does
    /// not accumulate.
    /// </summary>
    private Vector3 descriptionDefaultPos = Vector3.zero;

    private const float DescriptionObjDiffY = 105.0f;

    private Vector3 myGuilddrageAreaDefaultPos = Vector3.zero;

    private const float myGuilddrageAreaObjDiffY = 96.5f;

    /// <summary>
    /// Row shift applied by DisplaceGuildList after each my-guild rebuild.
    /// </summary>
    private const float MyGuildDisplacePosY = 50.0f;

    #endregion

    #region //LeagueListInfo

    [SerializeField]
    private GameObject leagueList = null;

    [SerializeField]
    private GuildMemberInfo leagueMemberInfo = null;

    [SerializeField]
    private List<GuildMemberInfo> leagueMemberInfoList = new List<GuildMemberInfo>();

    [SerializeField]
    private PrizeInfo prizeInfo = null;

    [SerializeField]
    private List<PrizeInfo> prizeInfooList = new List<PrizeInfo>();

    [SerializeField]
    private List<UISprite> cupFrameList = new List<UISprite>();

    [SerializeField]
    private UILabel cupNameLabel = null;

    [SerializeField]
    private UILabel cupTimeLabel = null;

    /// <summary>
    /// 1-based cup selector: Update highlights cupFrameList[cupId - 1] and GetCupName maps 1 to 5
    /// to a localized name.
    /// </summary>
    [SerializeField]
    private int cupId = 1;

    [SerializeField]
    private Color cupSelectColor = Color.white;

    /// <summary>
    /// Values 1 to 5 match the cupId cases in GetCupName.
    /// </summary>
    public enum CupType {

        Wood   = 1,

        Iron   = 2,

        Copper = 3,

        Silver = 4,

        Gold   = 5,
    }

    #endregion

    /// <summary>
    /// Page currently shown; success handlers set it and Update activates only the matching entry
    /// of dispObject.
    /// </summary>
    public DispState dispState = DispState.None;

    /// <summary>
    /// When true, Update shows the versus and player objects and keeps the description and drag
    /// area at their default positions; GuildMy also passes it to DisplaceGuildList.
    /// </summary>
    public bool battleFlag = false;

    /// <summary>
    /// Page objects indexed by DispState, filled in Start.
    /// </summary>
    private List<GameObject> dispObject = new List<GameObject>();

    /// <summary>
    /// Scratch position shared by the row-building loops.
    /// </summary>
    private Vector3 pos;

    private bool guildListFlag = false;

    /// <summary>
    /// One guild as parsed from a reply; CreateGuildList copies its fields onto a row, mapping
    /// master to masterId, and ranks the row by its sorted position rather than by the rank field.
    /// </summary>
    public class GuildInfoData {

        public int id;

        public int rank;

        public int level;

        public string name;

        public int point;

        public int exp;

        public int master;

        public int members;

        public int nadeNeeded;

        public string insertDatetime;
    }

    /// <summary>
    /// Vertical spacing between cloned rows: row i sits InfoDistanceY * i below the template, e.g.
    /// row 2 is 167 units below.
    /// </summary>
    private const float InfoDistanceY = 83.5f;

    private GuildManager.Info info;

    /// <summary>
    /// Reply shape for the guild list, search and create-page requests.
    /// </summary>
    public class Info {

        public List<GuildInfoData> guild_list;
    }

    private bool guildMemberListFlag = false;

    private const float MemberInfoDistanceY = 83.5f;

    private MemberInfo memberInfo;

    /// <summary>
    /// Reply shape for the member list and my-guild requests; the single memberInfo field holds
    /// whichever of the two replies succeeded last.
    /// </summary>
    public class MemberInfo {

        public List<GuildMemberInfo> guild_user_List;

        public class GuildMemberInfo {

            public int userId;

            public string userName;

            public int catId;

            public int bedId;

            public int ikusei;

            public int cPoint;

            public int tPoint;
        }

        /// <summary>
        /// A missing guild summary leaves the member-page labels empty and sets guildId to -1 and
        /// needPoint to 0.
        /// </summary>
        public GuildInfoData guild;
        public int bt_reward;
        /// <summary>
        /// Compared with needPoint by GuildInj.
        /// </summary>
        public int current_point;
        public string rival_name;
        public int rival_point;
        /// <summary>
        /// Copied by CreateChoiceGuild into createCheesePriceNum and createCoinPriceNum.
        /// </summary>
        public int ch_needed;
        public int co_needed;
    }

    private bool guildPickFlag = false;

    private GuildManager.Info picInfo;

    private bool guildGenFlag = false;

    private bool guildDelFlag = false;

    private bool guildInjFlag = false;

    private bool guildWtdFlag = false;

    private bool guildIngFlag = false;

    private bool guildRankFlag = false;

    private bool guildMyFlag = false;

    /// <summary>
    /// Choices for the nade_needed value sent by GuildGen; conditionIndex selects one and wraps
    /// around at both ends.
    /// </summary>
    private readonly int[] ConditionList = new int[] { 0, 100, 500, 1000 };

    private GuildManager.Info choiceInfo;

    private int conditionIndex = 0;

    [SerializeField]
    private UILabel conditionNumLabel = null;

    /// <summary>
    /// Fills dispObject in the same order as the DispState values, so reordering either one breaks
    /// the page mapping, and saves default positions before Update begins moving those objects.
    /// </summary>
    void Start() {

        dispObject.Clear();
        dispObject.Add(guildList);
        dispObject.Add(guildMemberList);
        dispObject.Add(myGuildGenerate);
        dispObject.Add(myGuildList);
        dispObject.Add(leagueList);

        if (messageWindow != null)
            messageWindow.finishMethodClearFlag = true;

        if(descriptionObject != null)
            descriptionDefaultPos = descriptionObject.transform.localPosition;

        if (myGuildDragAreaObject != null)
            myGuilddrageAreaDefaultPos = myGuildDragAreaObject.transform.localPosition;
    }

    void Update() {

        // The button is driven only when every link down to the diamond shop window exists;
        // otherwise it keeps its last state.
        if (diamondShopButton != null && mainWindow != null && myGuildCreateButton != null && myGuildCreateButton.buyDiamondWindow != null &&
            myGuildCreateButton.buyDiamondWindow.checkWindow != null && myGuildCreateButton.buyDiamondWindow.checkWindow.diamondShopWindow != null)
            diamondShopButton.SetActive(!mainWindow.gameObject.activeInHierarchy || myGuildCreateButton.buyDiamondWindow.checkWindow.diamondShopWindow.gameObject.activeInHierarchy);

        // Only the page whose index equals dispState is active; null slots are skipped but keep
        // their index.
        for (int i = 0, imax = dispObject.Count; i < imax; i++) {

            if (dispObject[i] == null)
                continue;

            dispObject[i].SetActive(i == (int)dispState);
        }

        for (int i = 0, imax = cupFrameList.Count; i < imax; i++) {

            if (cupFrameList[i] == null)
                continue;

            // cupId 3 highlights index 2; every other frame goes back to white.
            cupFrameList[i].color = cupId == i + 1 ? cupSelectColor : Color.white;
        }

        if (vsObject != null)
            vsObject.SetActive(battleFlag);

        if (topPlayerObject != null)
            topPlayerObject.SetActive(battleFlag);

        if (otherPlayerObject != null)
            otherPlayerObject.SetActive(battleFlag);

        if (descriptionObject != null)
            descriptionObject.transform.localPosition = battleFlag ? descriptionDefaultPos : descriptionDefaultPos + (Vector3.up * DescriptionObjDiffY);

        if(myGuildDragAreaObject != null)
            myGuildDragAreaObject.transform.localPosition = battleFlag ? myGuilddrageAreaDefaultPos : myGuilddrageAreaDefaultPos + (Vector3.up * myGuilddrageAreaObjDiffY);

        if (cupNameLabel != null)
            cupNameLabel.text = GetCupName();

        int localHour = 1;
        int localMinute = 2;
        int localSecond = 3;
        int localMilliSecond = 4;
        if (cupTimeLabel != null)
            cupTimeLabel.text = LocalizationCustom.Get("142", LocalizationCustom.LocalizeType.Normal) + ":" +
                                    localHour +
                                        LocalizationCustom.Get("143", LocalizationCustom.LocalizeType.Normal) +
                                            localMinute +
                                               LocalizationCustom.Get("254", LocalizationCustom.LocalizeType.Normal) +
                                                   localSecond +
                                                       LocalizationCustom.Get("269", LocalizationCustom.LocalizeType.Normal) +
                                                           localMilliSecond +
                                                              LocalizationCustom.Get("144", LocalizationCustom.LocalizeType.Normal);

        // Every label in the list shows the same guild name.
        for (int i = 0, imax = myGuildNameLabelList.Count; i < imax; i++) {

            if (myGuildNameLabelList[i] == null)
                continue;

            myGuildNameLabelList[i].text = myGuildName;
        }

        if (otherGuildNameLabel != null)
            otherGuildNameLabel.text = otherGuildName;

        if (myGuildTotalPointLabel != null)
            myGuildTotalPointLabel.text = "+" + myGuildTotalPoint;

        if (otherGuildTotalPointLabel != null)
            otherGuildTotalPointLabel.text = "+" + otherGuildTotalPoint;

        if (myGuildPointLabel != null)
            myGuildPointLabel.text = "" + myGuildPoint;

        if (myGuildMemberNumLabel != null)
            myGuildMemberNumLabel.text = myGuildMemberNum + "/" + MaxMember;

        float fillAmount = 0.0f;

        // Both totals at zero would divide by zero, so the meter splits evenly. Otherwise my share
        // is my / (my + other): totals 300 and 100 give 0.75 for my meter and 0.25 for the
        // rival's.
        if (myGuildTotalPoint == 0 && otherGuildTotalPoint == 0)
            fillAmount = 0.5f;
        else
            fillAmount = (float)myGuildTotalPoint / (otherGuildTotalPoint + myGuildTotalPoint);

        if (myGuildMeterSprite != null)
            myGuildMeterSprite.fillAmount = fillAmount;

        if (otherGuildMeterSprite != null)
            otherGuildMeterSprite.fillAmount = (1.0f - fillAmount);

        if (prizeSprite != null) {

            if (prizeCategory != BuyDiamondWindow.Category.None) {

                // The sprite stays visible only if SetSpriteName leaves a non-empty sprite name
                // for this category and item.
                BuyDiamondWindow.SetSpriteName(prizeSprite, prizeCategory, prizeItemId, false);

                prizeSprite.gameObject.SetActive(!string.IsNullOrEmpty(prizeSprite.spriteName));

            } else {

                prizeSprite.gameObject.SetActive(false);
            }
        }

        if(prizeNumLabel != null)
            prizeNumLabel.text = prizeNum > 0 ? "x" + prizeNum.ToString() : string.Empty;

        // A positive cheese price selects the cheese icon and amount, otherwise the coin price is
        // used, and all icons and labels hide when neither price is positive. With 0 cheese and 50
        // coins the labels read x50 beside a coin icon.
        bool createCheeseFlag = createCheesePriceNum > 0;

        bool priceFlag = createCheesePriceNum > 0 || createCoinPriceNum > 0;

        for (int i = 0, imax = createPriceSpriteList.Count; i < imax; i++) {

            if (createPriceSpriteList[i] == null)
                continue;

            BuyDiamondWindow.SetSpriteName(createPriceSpriteList[i], createCheeseFlag ? BuyDiamondWindow.Category.ShopItemCheese : BuyDiamondWindow.Category.ShopItemCoin, 0, false);

            createPriceSpriteList[i].gameObject.SetActive(priceFlag);
        }

        for (int i = 0, imax = createPriceLabelList.Count; i < imax; i++) {

            if (createPriceLabelList[i] == null)
                continue;

            createPriceLabelList[i].text = createCheeseFlag ? "x" + createCheesePriceNum : "x" + createCoinPriceNum;

            createPriceLabelList[i].gameObject.SetActive(priceFlag);
        }

        // Runs last so the condition label reflects any ChangeConditionIndex call made since the
        // previous frame.
        UpdateCondition();
    }

    /// <summary>
    /// Maps cupId to a localized cup name; ids outside 1 to 5 give an empty string.
    /// </summary>
    private string GetCupName() {

        switch (cupId) {

            case 1: return LocalizationCustom.Get("135", LocalizationCustom.LocalizeType.Normal);

            case 2: return LocalizationCustom.Get("136", LocalizationCustom.LocalizeType.Normal);

            case 3: return LocalizationCustom.Get("137", LocalizationCustom.LocalizeType.Normal);

            case 4: return LocalizationCustom.Get("138", LocalizationCustom.LocalizeType.Normal);

            case 5: return LocalizationCustom.Get("139", LocalizationCustom.LocalizeType.Normal);

            default: return string.Empty;
        }
    }

    #region //GuildList

    /// <summary>
    /// Requests the guild list for this device. guildListFlag blocks another request until the
    /// success or failure handler clears it, and nothing is sent without the template row.
    /// </summary>
    public void GuildList() {

        if (guildListFlag || guildInfo == null)
            return;

        guildListFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        JsonOperation jo = JsonManager.Create(URL.GuildTop,
                                                SuccessGuildList,
                                                    FailureGuildList, null, parameters.ToArray());

        jo.Start();
    }

    private void SuccessGuildList(JsonOperation jo) {

        Debug.Log("GuildList成功");

        guildListFlag = false;

        info = jo.GetJson<GuildManager.Info>();

        // An unparseable reply or an empty list goes to the failure handler, so the player sees
        // the connection error rather than an empty page.
        if (info == null || info.guild_list == null || info.guild_list.Count <= 0) {

            FailureGuildList(jo);
            return;
        }

        CreateGuildList(info, guildInfo, guildInfoList, DispState.GuildInfo);
    }

    /// <summary>
    /// Shared builder for the guild list, the search result and the create-page list. It destroys
    /// the previous clones, sorts guilds by point, clones the template once per guild below it and
    /// fills each row, then hides the template, opens the main window and switches to the requested
    /// page. The dispState parameter shadows the field, hence this.dispState at the end.
    /// </summary>
    private void CreateGuildList(GuildManager.Info infoData, GuildInfo guildInfoData, List<GuildInfo> guildInfoListData, DispState dispState) {

        for (int i = 0, imax = guildInfoListData.Count; i < imax; i++) {

            if (guildInfoListData[i] == null)
                continue;

            Destroy(guildInfoListData[i].gameObject);
        }

        guildInfoListData.Clear();

        // The template is active while cloning so each clone starts active, and is deactivated
        // again after the loop.
        if (guildInfoData != null)
            guildInfoData.gameObject.SetActive(true);

        GuildInfo obj = null;

        // ポイントで降順ソート
        infoData.guild_list.Sort((GuildManager.GuildInfoData a, GuildManager.GuildInfoData b) => {

            // Subtracting a from b orders the highest points first, e.g. points 40, 90, 10 become
            // 90, 40, 10 with ranks 1 to 3; List.Sort is not stable, so equal points may swap.
            return b.point - a.point;
        });

        for (int i = 0, imax = infoData.guild_list.Count; i < imax; i++) {

            // A null entry is skipped but still uses up its index, leaving a gap in the layout and
            // in the rank numbers.
            if (infoData.guild_list[i] == null)
                continue;

            obj = Instantiate(guildInfoData);
            obj.transform.name = "GuildInfo " + i;
            obj.transform.parent = guildInfoData.transform.parent;
            obj.transform.localScale = guildInfoData.transform.localScale;
            obj.transform.localEulerAngles = guildInfoData.transform.localEulerAngles;
            pos = guildInfoData.transform.localPosition;
            pos.y -= InfoDistanceY * i;
            obj.transform.localPosition = pos;
            obj.id = infoData.guild_list[i].id;
            obj.name = infoData.guild_list[i].name;
            obj.exp = infoData.guild_list[i].exp;
            obj.point = infoData.guild_list[i].point;
            obj.masterId = infoData.guild_list[i].master;
            obj.members = infoData.guild_list[i].members;
            obj.nadeNeeded = infoData.guild_list[i].nadeNeeded;
            obj.insertDatetime = infoData.guild_list[i].insertDatetime;
            obj.rank = i + 1;

            guildInfoListData.Add(obj);
        }

        if (guildInfoData != null)
            guildInfoData.gameObject.SetActive(false);

        OpenMainWindow();

        this.dispState = dispState;
    }

    private void FailureGuildList(JsonOperation jo) {

        Debug.Log("GuildList失敗");

        guildListFlag = false;

        ConnectFailure();
    }

    #endregion

    #region //GuildMemberList

    /// <summary>
    /// Fetches one guild's members by id; the reply sets guildId and needPoint, which a following
    /// GuildInj() depends on.
    /// </summary>
    public void GuildMemberList(string guildId) {

        if (guildMemberListFlag || guildMemberInfo == null)
            return;

        guildMemberListFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        parameters.Add("guild_id");
        parameters.Add(guildId);

        JsonOperation jo = JsonManager.Create(URL.GuildGuild,
                                                SuccessGuildMemberList,
                                                    FailureGuildMemberList, null, parameters.ToArray());

        jo.Start();
    }

    private void SuccessGuildMemberList(JsonOperation jo) {

        Debug.Log("GuildMemberList成功");

        guildMemberListFlag = false;

        memberInfo = jo.GetJson<MemberInfo>();

        // An empty member list is treated like a failed connection.
        if (memberInfo == null || memberInfo.guild_user_List == null || memberInfo.guild_user_List.Count <= 0) {

            FailureGuildMemberList(jo);
            return;
        }

        for (int i = 0, imax = guildMemberInfoList.Count; i < imax; i++) {

            if (guildMemberInfoList[i] == null)
                continue;

            Destroy(guildMemberInfoList[i].gameObject);
        }

        guildMemberInfoList.Clear();

        if (guildMemberInfo != null)
            guildMemberInfo.gameObject.SetActive(true);

        GuildMemberInfo obj = null;

        // Members are ranked by tPoint, highest first, and each row shows tPoint as its point and
        // ikusei as its level.
        memberInfo.guild_user_List.Sort((MemberInfo.GuildMemberInfo a, MemberInfo.GuildMemberInfo b) => {

            return b.tPoint - a.tPoint;
        });

        for (int i = 0, imax = memberInfo.guild_user_List.Count; i < imax; i++) {

            if (memberInfo.guild_user_List[i] == null)
                continue;

            obj = Instantiate(guildMemberInfo);
            obj.transform.name = "GuildMemberInfo " + i;
            obj.transform.parent = guildMemberInfo.transform.parent;
            obj.transform.localScale = guildMemberInfo.transform.localScale;
            obj.transform.localEulerAngles = guildMemberInfo.transform.localEulerAngles;
            pos = guildMemberInfo.transform.localPosition;
            pos.y -= MemberInfoDistanceY * i;
            obj.transform.localPosition = pos;
            obj.id = memberInfo.guild_user_List[i].userId;
            obj.rank = i + 1;
            obj.name = memberInfo.guild_user_List[i].userName;
            obj.level = memberInfo.guild_user_List[i].ikusei;
            obj.point = memberInfo.guild_user_List[i].tPoint;

            guildMemberInfoList.Add(obj);
        }

        if (guildMemberGuildNameLabel != null)
            guildMemberGuildNameLabel.text = memberInfo.guild != null ? memberInfo.guild.name : string.Empty;

        if (guildMemberPointLabel != null)
            guildMemberPointLabel.text = memberInfo.guild != null ? memberInfo.guild.point.ToString() : string.Empty;

        if (guildMemberMemberNumLabel != null)
            guildMemberMemberNumLabel.text = memberInfo.guild != null ? memberInfo.guild.members + "/" + MaxMember : string.Empty;

        if (guildMemberNeedLabel != null)
            guildMemberNeedLabel.text = memberInfo.guild != null ? memberInfo.guild.nadeNeeded.ToString() : string.Empty;

        // These two fields feed GuildInj; without a guild in the reply the requirement becomes 0
        // and the id -1.
        needPoint = memberInfo.guild != null ? memberInfo.guild.nadeNeeded : 0;

        guildId = memberInfo.guild != null ? memberInfo.guild.id : -1;

        if (guildMemberInfo != null)
            guildMemberInfo.gameObject.SetActive(false);

        dispState = DispState.GuildMemberInfo;
    }

    private void FailureGuildMemberList(JsonOperation jo) {

        Debug.Log("GuildMemberList失敗");

        guildMemberListFlag = false;

        ConnectFailure();
    }

    /// <summary>
    /// Searches by the text in the name field; an empty field returns with neither a request nor a
    /// message.
    /// </summary>
    public void GuildPic() {

        if (guildNameInput == null || string.IsNullOrEmpty(guildNameInput.text))
            return;

        GuildPic(guildNameInput.text);
    }

    public void GuildPic(string name) {

        // Guarded on guildInfo because the results are drawn into the same list as GuildList.
        if (guildPickFlag || guildInfo == null)
            return;

        guildPickFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        parameters.Add("guild_name");
        parameters.Add(name);

        JsonOperation jo = JsonManager.Create(URL.GuildPic,
                                                SuccessGuildPic,
                                                    FailureGuildPic, null, parameters.ToArray());

        jo.Start();
    }

    private void SuccessGuildPic(JsonOperation jo) {

        Debug.Log("GuildPic成功");

        guildPickFlag = false;

        picInfo = jo.GetJson<Info>();

        // Unlike GuildList, no match is an ordinary outcome here and shows a not-found message
        // instead of the connection error.
        if (picInfo == null || picInfo.guild_list == null || picInfo.guild_list.Count <= 0) {

            OpenMessageWindow("条件に合うギルドが\n見つかりませんでした");
            return;
        }

        CreateGuildList(picInfo, guildInfo, guildInfoList, DispState.GuildInfo);
    }

    private void FailureGuildPic(JsonOperation jo) {

        Debug.Log("GuildPic失敗");

        guildPickFlag = false;

        ConnectFailure();
    }

    #endregion

    #region //MyGuildGenerate

    /// <summary>
    /// Creates a guild named by the generate input; an empty field returns silently, while
    /// OpenCheckMessageGen handles the prompt for a name.
    /// </summary>
    public void GuildGen() {

        if (guildGenNameInput == null || string.IsNullOrEmpty(guildGenNameInput.text))
            return;

        GuildGen(guildGenNameInput.text);
    }

    /// <summary>
    /// Creates a guild with the given name and the selected condition value. When save data exists
    /// it first pushes the creation price to the button's item type and stops, before the pending
    /// flag is set, if the buy window's currency check returns false.
    /// </summary>
    public void GuildGen(string name) {

        if (guildGenFlag || myGuildCreateButton == null)
            return;

        //Buy用に追加
        if (SaveData.instance != null && SaveData.instance.data != null) {

            // The cheese price is passed when positive, otherwise the coin price; the last
            // argument tells UpdatePrice which of the two it is.
            BuyDiamondButton.UpdatePrice(myGuildCreateButton.itemType, createCheesePriceNum > 0 ? createCheesePriceNum : createCoinPriceNum, createCheesePriceNum > 0);
            //全部足りない場合
            if (myGuildCreateButton.buyDiamondWindow != null && myGuildCreateButton.buyDiamondWindow.CheckCurrency(true, myGuildCreateButton.itemType) == false) {
                return;
            }
        }

        guildGenFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        parameters.Add("name");
        parameters.Add(name);

        parameters.Add("nade_needed");
        // Sends ConditionList[conditionIndex], e.g. index 2 sends 500.
        parameters.Add(GetConditionNum().ToString());

        JsonOperation jo = JsonManager.Create(URL.GuildGen,
                                                SuccessGuildGen,
                                                    FailureGuildGen, null, parameters.ToArray());

        jo.Start();
    }

    /// <summary>
    /// After the message opens the main window closes, and when the player closes the message
    /// GuildMy reloads so the new guild is shown. The purchase is then charged through the create
    /// button, and the confirmation window closes.
    /// </summary>
    private void SuccessGuildGen(JsonOperation jo) {

        Debug.Log("GuildGen成功");

        guildGenFlag = false;

        OpenMessageWindow("ギルドを作成しました！");
        messageWindow.openFinishMethodList.Add(new CallMethod(gameObject, "CloseMainWindow"));
        messageWindow.closeFinishMethodList.Add(new CallMethod(gameObject, "GuildMy"));

        //Buy用に追加
        if (SaveData.instance != null && SaveData.instance.data != null && myGuildCreateButton != null ) {

            myGuildCreateButton.MinusPrice();
            myGuildCreateButton.BuySccessItem();
        }

        if (checkMessageWindow != null)
            checkMessageWindow.Close();
    }

    private void FailureGuildGen(JsonOperation jo) {

        Debug.Log("GuildGen失敗");

        guildGenFlag = false;

        ConnectFailure();
    }

    #endregion

    #region //GuildDel

    /// <summary>
    /// Sends the delete request for this device; success only clears the pending flag and leaves
    /// the screen unchanged.
    /// </summary>
    public void GuildDel() {

        if (guildDelFlag)
            return;

        guildDelFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        JsonOperation jo = JsonManager.Create(URL.GuildDel,
                                                SuccessGuildDel,
                                                    FailureGuildDel, null, parameters.ToArray());

        jo.Start();
    }

    private void SuccessGuildDel(JsonOperation jo) {

        Debug.Log("GuildDel成功");

        guildDelFlag = false;
    }

    private void FailureGuildDel(JsonOperation jo) {

        Debug.Log("GuildDel失敗");

        guildDelFlag = false;

        ConnectFailure();
    }

    #endregion

    #region //GuildInj

    /// <summary>
    /// Joins the guild last opened with GuildMemberList.
    /// </summary>
    public void GuildInj() {

        GuildInj(guildId.ToString());
    }

    /// <summary>
    /// Refuses before any request when needPoint exceeds memberInfo.current_point, e.g. need 500
    /// with 300 current shows a message. memberInfo may come from GuildMemberList or GuildMy,
    /// whichever succeeded last, and null counts as 0.
    /// </summary>
    public void GuildInj(string guildId) {

        if (guildInjFlag)
            return;

        int needInt = memberInfo != null ? memberInfo.current_point : 0;

        if (needPoint > needInt) {

            OpenMessageWindow("条件を満たしていません！");
            return;
        }

        guildInjFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        parameters.Add("guild_id");
        parameters.Add(guildId);

        JsonOperation jo = JsonManager.Create(URL.GuildInj,
                                                SuccessGuildInj,
                                                    FailureGuildInj, null, parameters.ToArray());

        jo.Start();
    }

    /// <summary>
    /// Same chain as creation: close the main window when the message opens, reload GuildMy when it
    /// closes.
    /// </summary>
    private void SuccessGuildInj(JsonOperation jo) {

        Debug.Log("GuildInj成功");

        guildInjFlag = false;

        OpenMessageWindow("ギルドに加入しました！");
        messageWindow.openFinishMethodList.Add(new CallMethod(gameObject, "CloseMainWindow"));
        messageWindow.closeFinishMethodList.Add(new CallMethod(gameObject, "GuildMy"));
    }

    private void FailureGuildInj(JsonOperation jo) {

        Debug.Log("GuildInj失敗");

        guildInjFlag = false;

        ConnectFailure();
    }

    #endregion

    #region //GuildWtd

    /// <summary>
    /// Sends this device's request to the GuildWtd endpoint; success only clears the pending flag.
    /// </summary>
    public void GuildWtd() {

        if (guildWtdFlag)
            return;

        guildWtdFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        JsonOperation jo = JsonManager.Create(URL.GuildWtd,
                                                SuccessGuildWtd,
                                                    FailureGuildWtd, null, parameters.ToArray());

        jo.Start();
    }

    private void SuccessGuildWtd(JsonOperation jo) {

        Debug.Log("GuildWtd成功");

        guildWtdFlag = false;
    }

    private void FailureGuildWtd(JsonOperation jo) {

        Debug.Log("GuildWtd失敗");

        guildWtdFlag = false;

        ConnectFailure();
    }

    #endregion

    #region //GuildIng

    /// <summary>
    /// Sends offId under the guild_id key; success only clears the pending flag.
    /// </summary>
    public void GuildIng(string offId) {

        if (guildIngFlag)
            return;

        guildIngFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        parameters.Add("guild_id");
        parameters.Add(offId);

        JsonOperation jo = JsonManager.Create(URL.GuildIng,
                                                SuccessGuildIng,
                                                    FailureGuildIng, null, parameters.ToArray());

        jo.Start();
    }

    private void SuccessGuildIng(JsonOperation jo) {

        Debug.Log("GuildIng成功");

        guildIngFlag = false;
    }

    private void FailureGuildIng(JsonOperation jo) {

        Debug.Log("GuildIng失敗");

        guildIngFlag = false;

        ConnectFailure();
    }

    #endregion

    #region //GuildRank

    /// <summary>
    /// Requests the GuildRank endpoint for this device; the reply is not read, and success only
    /// clears the pending flag.
    /// </summary>
    public void GuildRank() {

        if (guildRankFlag)
            return;

        guildRankFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        JsonOperation jo = JsonManager.Create(URL.GuildRank,
                                                SuccessGuildRank,
                                                    FailureGuildRank, null, parameters.ToArray());

        jo.Start();
    }

    private void SuccessGuildRank(JsonOperation jo) {

        Debug.Log("GuildRank成功");

        guildRankFlag = false;
    }

    private void FailureGuildRank(JsonOperation jo) {

        Debug.Log("GuildRank失敗");

        guildRankFlag = false;

        ConnectFailure();
    }

    #endregion

    /// <summary>
    /// These window helpers only set openFlag and do nothing when the window reference is null.
    /// </summary>
    public void OpenMainWindow() {

        if (mainWindow == null)
            return;

        mainWindow.openFlag = true;
    }

    public void CloseMainWindow() {

        if (mainWindow == null)
            return;

        mainWindow.openFlag = false;
    }

    public void OpenMessageWindow(string text) {

        if (messageWindow == null)
            return;

        messageWindow.text = text;
        messageWindow.openFlag = true;
    }

    /// <summary>
    /// Shared by every failure handler and by the empty-reply paths that route into them.
    /// </summary>
    private void ConnectFailure() {

        OpenMessageWindow("通信に失敗しました。");
    }

    public void OpenCheckMessageWindow(string text) {

        if (checkMessageWindow == null)
            return;

        checkMessageWindow.text = text;
        checkMessageWindow.openFlag = true;
    }

    /// <summary>
    /// Asks for confirmation with the entered name copied into the dialog, or asks for a name when
    /// the field is empty; no request is sent here.
    /// </summary>
    private void OpenCheckMessageGen() {

        if (string.IsNullOrEmpty(guildGenNameInput.text) == false) {

            OpenCheckMessageWindow("ギルドを作成しますか。");

            if (checkMessageGuildName != null)
                checkMessageGuildName.text = guildGenNameInput.text;

        } else {

            OpenMessageWindow("ギルド名を入力してください。");
        }
    }

    /// <summary>
    /// Loads the player's own guild. A reply with members builds the my-guild page; one without
    /// members is taken as having no guild and is reparsed for the create page.
    /// </summary>
    public void GuildMy() {

        if (guildMyFlag || guildMemberInfo == null)
            return;

        guildMyFlag = true;

        List<string> parameters = new List<string>();

        parameters.Add("device_id");
        parameters.Add(Global.deviceId);

        JsonOperation jo = JsonManager.Create(URL.GuildMy,
                                                SuccessGuildMy,
                                                    FailureGuildMy, null, parameters.ToArray());

        jo.Start();
    }

    /// <summary>
    /// Rebuilds the my-guild rows the same way as the member list, then resets scrolling, shifts
    /// the rows for the battle layout, copies the guild and rival totals for Update, opens the main
    /// window and shows the MyGuild page.
    /// </summary>
    private void SuccessGuildMy(JsonOperation jo) {

        Debug.Log("GuildMy成功");

        guildMyFlag = false;

        memberInfo = jo.GetJson<MemberInfo>();

        if (memberInfo == null || memberInfo.guild_user_List == null || memberInfo.guild_user_List.Count <= 0) {

            // The same reply is read again as Info; its guild_list feeds the create page.
            CreateChoiceGuild(jo);
            return;
        }

        for (int i = 0, imax = myGuildMemberInfoList.Count; i < imax; i++) {

            if (myGuildMemberInfoList[i] == null)
                continue;

            Destroy(myGuildMemberInfoList[i].gameObject);
        }

        myGuildMemberInfoList.Clear();

        if (myGuildMemberInfo != null)
            myGuildMemberInfo.gameObject.SetActive(true);

        GuildMemberInfo obj = null;

        memberInfo.guild_user_List.Sort((MemberInfo.GuildMemberInfo a, MemberInfo.GuildMemberInfo b) => {

            return b.tPoint - a.tPoint;
        });

        for (int i = 0, imax = memberInfo.guild_user_List.Count; i < imax; i++) {

            if (memberInfo.guild_user_List[i] == null)
                continue;

            obj = Instantiate(myGuildMemberInfo);
            obj.transform.name = "MyGuildMemberInfo " + i;
            obj.transform.parent = myGuildMemberInfo.transform.parent;
            obj.transform.localScale = myGuildMemberInfo.transform.localScale;
            obj.transform.localEulerAngles = myGuildMemberInfo.transform.localEulerAngles;
            pos = myGuildMemberInfo.transform.localPosition;
            pos.y -= MemberInfoDistanceY * i;
            obj.transform.localPosition = pos;
            obj.id = memberInfo.guild_user_List[i].userId;
            obj.rank = i + 1;
            obj.name = memberInfo.guild_user_List[i].userName;
            obj.level = memberInfo.guild_user_List[i].ikusei;
            obj.point = memberInfo.guild_user_List[i].tPoint;

            myGuildMemberInfoList.Add(obj);
        }

        //DragPanelを初期位置に合わせる
        if (myGuildDragPanel != null) {

            // Puts the scroll panel back at the top, y 0 and no clip offset, so the rebuilt rows
            // line up with the view before they are shifted.
            Vector3 setPos = myGuildDragPanel.transform.localPosition;
            setPos.y = 0.0f;
            myGuildDragPanel.transform.localPosition = setPos;
            myGuildDragPanel.clipOffset = Vector2.zero;
        }

        //ずらす
        DisplaceGuildList(myGuildMemberInfoList, 1, MyGuildDisplacePosY, battleFlag);

        // Without a guild summary the previous names and totals stay on screen; myGuildPoint takes
        // guild.nadeNeeded.
        if (memberInfo.guild != null) {

            myGuildName = memberInfo.guild.name;
            otherGuildName = memberInfo.rival_name;
            myGuildTotalPoint = memberInfo.guild.point;
            otherGuildTotalPoint = memberInfo.rival_point;
            myGuildPoint = memberInfo.guild.nadeNeeded;
            myGuildMemberNum = memberInfo.guild.members;
        }

        if (myGuildMemberInfo != null)
            myGuildMemberInfo.gameObject.SetActive(false);

        OpenMainWindow();

        dispState = DispState.MyGuild;
    }

    /// <summary>
    /// Also reached from CreateChoiceGuild when the reply holds neither members nor a guild list.
    /// </summary>
    private void FailureGuildMy(JsonOperation jo) {

        Debug.Log("GuildMy失敗");

        guildMyFlag = false;

        ConnectFailure();
    }

    /// <summary>
    /// Shifts freshly built rows, which start at template y minus 83.5 times their index. In
    /// battle, rows from displaceIndex on move down by displacePosY (50 from GuildMy) while earlier
    /// rows stay; outside battle every row moves up by that amount. The battleFlag parameter
    /// shadows the field.
    /// </summary>
    private void DisplaceGuildList(List<GuildMemberInfo> guildInfoListData, int displaceIndex, float displacePosY, bool battleFlag) {

        for(int i = 0, imax = guildInfoListData.Count; i < imax; i++) {

            if (guildInfoListData[i] == null)
                continue;

            if (battleFlag) {

                if(i >= displaceIndex)
                    guildInfoListData[i].gameObject.transform.localPosition -= Vector3.up * displacePosY;

            } else {

                guildInfoListData[i].gameObject.transform.localPosition += Vector3.up * displacePosY;
            }
        }
    }

    /// <summary>
    /// A reply with no usable guild list ends in the connection error. The creation prices come
    /// from memberInfo, the same reply read as MemberInfo, and are set before the list is built on
    /// the create page.
    /// </summary>
    private void CreateChoiceGuild(JsonOperation jo) {

        choiceInfo = jo.GetJson<Info>();

        if (choiceInfo == null || choiceInfo.guild_list == null || choiceInfo.guild_list.Count <= 0) {

            FailureGuildMy(jo);
            return;
        }

        //Buy用に追加
        if (memberInfo != null) {

            createCheesePriceNum = memberInfo.ch_needed;
            createCoinPriceNum = memberInfo.co_needed;
        }

        CreateGuildList(choiceInfo, choiceGuildInfo, choiceGuildInfoList, DispState.MyGuildGenerate);
    }

    /// <summary>
    /// Adds a signed step parsed from text and wraps: from 3 with "1" it goes to 0, from 0 with
    /// "-1" to 3. Text that fails to parse adds 0, and an overshoot by more than one still lands on
    /// 0 or the last index, e.g. 3 plus 2 gives 0.
    /// </summary>
    public void ChangeConditionIndex(string numString) {

        if (ConditionList == null)
            return;

        int num = 0;

        int.TryParse(numString, out num);

        conditionIndex += num;

        if (conditionIndex >= ConditionList.Length) {

            conditionIndex = 0;

        } else if (conditionIndex < 0) {

            conditionIndex = ConditionList.Length - 1;
        }
    }

    private void UpdateCondition() {

        if (conditionNumLabel != null && ConditionList != null && conditionIndex >= 0 && ConditionList.Length > conditionIndex) {

            conditionNumLabel.text = GetConditionNum().ToString();
        }
    }

    /// <summary>
    /// Returns the selected condition value, or 0 when the index is out of range.
    /// </summary>
    private int GetConditionNum() {

        if (ConditionList != null && conditionIndex >= 0 && ConditionList.Length > conditionIndex) {

            return ConditionList[conditionIndex];
        }

        return 0;
    }
}
