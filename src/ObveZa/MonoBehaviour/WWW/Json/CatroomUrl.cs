/*
 * Gathers the client's fixed strings into two static classes whose only run-time state is one
 * mutable version number. Post holds an app version, a device id and country value, several
 * hashtag strings, and a long run of short key strings such as "device_id" and "user_state01". URL
 * exposes addresses as get-only properties that rebuild their string on every read. Most join
 * AWSMain with a path, a few use AWSCommon, one comes from CF.Url.Purchase, and the later ones
 * return only a path with no host. Because the bases are themselves properties, editing a base
 * string moves every address built from it.
 */
namespace ObveZa.MonoBehaviour.WWW.Json
{
    /// <summary>
    /// Holds only constants plus one static field, so no member depends on another being set up
    /// first, and any member can be read at any time.
    /// </summary>
    public static class Post
    {
        /// <summary>
        /// Being const, this value is copied into calling code at compile time, unlike the appVer
        /// field below, which is read at run time.
        /// </summary>
        public const string UNITY_DEVICE_ID = "unit789";

		public const string UNITY_COUNTRY = "JP";

		/// <summary>
		/// Converts appVer on every read instead of caching it, so an assignment to appVer shows in
		/// the next read; with the starting value 7 this returns "7".
		/// </summary>
		public static string AppVer { get{ return appVer.ToString (); } }
		/// <summary>
		/// Public, static and not readonly, so any code can overwrite it at run time; AppVer
		/// follows such a change but AppVerCode does not.
		/// </summary>
		public static int appVer = 7;
		/// <summary>
		/// Not linked to appVer: with the values shown AppVer gives "7" while AppVerCode stays 78,
		/// and changing one leaves the other as it is.
		/// </summary>
		public const int AppVerCode = 78;

		/// <summary>
		/// Each hashtag list is one space-separated string mixing Latin and Japanese tags; Tag is a
		/// general set, while the four below split by Jp/En and by album versus paradise.
		/// </summary>
		public const string Tag = "#cat #cats #catroom #cute #kitten #kittens #kitty #meow #neko #ねこ #猫 #ネコ";
		/// <summary>
		/// The Jp and En variants differ in tag set, not only in language; each begins with its own
		/// form of the catroom tag.
		/// </summary>
		public const string AlbumTagJp = "#キャットルーム #猫 #ねこ #ネコ #ねこ部 #にゃんこ #にゃんすたぐらむ #子猫  #スコティッシュフォールド #三毛猫 #マンチカン";
		public const string AlbumTagEn = "#catroom #cat #catsofinstagram #kitty #catstagram #meow #gato";
		/// <summary>
		/// Same tags as AlbumTagJp with one extra tag inserted after the first, so an edit to the
		/// shared tags has to be made in both strings.
		/// </summary>
		public const string ParadiseTagJp = "#キャットルーム #ねこランド #猫 #ねこ #ネコ #ねこ部 #にゃんこ #にゃんすたぐらむ #子猫  #スコティッシュフォールド #三毛猫 #マンチカン";
		/// <summary>
		/// Follows the same pattern against AlbumTagEn, with #catparadise inserted as the second
		/// tag.
		/// </summary>
		public const string ParadiseTagEn = "#catroom #catparadise #cat #catsofinstagram #kitty #catstagram #meow #gato";

		/// <summary>
		/// From here on each constant is a short key string whose form often differs from its C#
		/// name (DeviceID gives "device_id"), so search by the string value when tracing where a
		/// key is used.
		/// </summary>
		public const string DeviceID          = "device_id";
		public const string CountryCode       = "country_code";
		public const string UserName          = "user_name";
		/// <summary>
		/// Holds the same string as UserValue1 below, so the two names are interchangeable: both
		/// give "user_value01".
		/// </summary>
		public const string UserValue01       = "user_value01";
		public const string Period            = "period";
		public const string SortType          = "sort_type";
		public const string TotalPlaytime     = "total_playtime";
		/// <summary>
		/// Numbered keys are zero-padded to two digits in the string though the C# names are not,
		/// so UserState1 gives "user_state01" while UserState10 gives "user_state10".
		/// </summary>
		public const string UserState1      = "user_state01";
		public const string UserState2      = "user_state02";
		public const string UserState3      = "user_state03";
		public const string UserState4      = "user_state04";
		public const string UserState5      = "user_state05";
		public const string UserState6      = "user_state06";
		public const string UserState7      = "user_state07";
		public const string UserState8      = "user_state08";
		public const string UserState10      = "user_state10";
		public const string UserState11      = "user_state11";
		public const string UserState12      = "user_state12";
		public const string UserState13      = "user_state13";
		public const string UserState14      = "user_state14";
		public const string UserAchieve       = "user_achieve";
		public const string UserEvent       = "user_event";
		public const string UserDifficult       = "user_difficult";
		public const string UserItems       = "user_items";
		public const string PushFlag          = "push_flag";
		public const string Comment           = "comment";
		public const string ExtensionFloor    = "extension_floor";
		public const string ActionCategory    = "action_category";
		public const string ActionState01     = "action_state01";
		public const string ActionState02     = "action_state02";
		public const string ActionState03     = "action_state03";
		public const string DispType          = "disp_type";
		public const string AppVerStr         = "app_ver";
		public const string ItemCategory      = "item_category";
		public const string ItemRank          = "item_rank";
		public const string ItemBefore      = "item_before";
		public const string ItemAfter      = "item_after";
		public const string CompleteStatus    = "complete_status";
		public const string PruductId         = "pruduct_id";
		public const string CashValue         = "cash_value";
		public const string OrderNumber         = "order_number";
		public const string Id         = "id";
		public const string ItemId         = "item_id";
		public const string CoinType         = "coin_type";
		public const string CoinUsage         = "coin_usage";
		public const string CoinBefore         = "coin_before";
		public const string CoinAfter         = "coin_after";
		public const string PresentId          = "present_id";
		public const string EventId            = "event_id";
		public const string TypeId             = "type_id";
		/// <summary>
		/// Repeats UserValue01's string; of the five UserValueN constants only this one shares its
		/// value with another name.
		/// </summary>
		public const string UserValue1      = "user_value01";
		public const string UserValue2      = "user_value02";
		public const string UserValue3      = "user_value03";
		public const string UserValue4      = "user_value04";
		public const string UserValue5      = "user_value05";
		public const string InvitationCode    = "invitation_code";
		public const string ChangeCode        = "change_code";
		public const string DeleteFlg         = "delete_flg";
		public const string CatState          = "cat_state";
		public const string FacebookId = "facebook_id";
		public const string RequestId = "request_id";
		/// <summary>
		/// Generic numbered slots: Int01 to Int05 and String01 to String05 give "int01" to
		/// "string05", with no further meaning fixed in this class.
		/// </summary>
		public const string Int01 = "int01";
		public const string Int02 = "int02";
		public const string Int03 = "int03";
		public const string Int04 = "int04";
		public const string Int05 = "int05";
		public const string String01 = "string01";
		public const string String02 = "string02";
		public const string String03 = "string03";
		public const string String04 = "string04";
		public const string String05 = "string05";
		/// <summary>
		/// The C# name FBIdentity does not match its string "friend_identity"; look this key up by
		/// its value.
		/// </summary>
		public const string FBIdentity = "friend_identity";
		public const string DeviceToken = "device_token";
		public const string CategoryId         = "category_id";
		public const string UserScore         = "user_score";
		public const string UserScore2         = "user_score2";
		public const string DateType          = "date_type";
		/// <summary>
		/// A run of single-word keys follows, such as "cats", "maker" and "wall"; PostOffice gives
		/// "post", not a word from its name.
		/// </summary>
		public const string OuchiUserId       = "ouchi_user_id";
		public const string Cats              = "cats";
		public const string Maker             = "maker";
		public const string Curtain           = "curtain";
		public const string Dangle            = "dangle";
		public const string Goods             = "goods";
		public const string PostOffice        = "post";
		public const string Food              = "food";
		public const string Building          = "building";
		public const string Mat               = "mat";
		public const string Crop              = "crop";
		public const string Interior          = "interior";
		public const string Shop              = "shop";
		public const string Order             = "order";
		public const string Sale              = "sale";
		public const string Wall              = "wall";
		public const string Decoration        = "decoration";
		public const string Wheel             = "wheel";
		public const string Slider             = "slider";
		public const string Swing             = "swing";
		public const string IconId = "icon_id";
		public const string UserLevel = "user_level";
		public const string CatEffect = "cat_effect";
		public const string CityEvent = "city_event";
		public const string CollState = "coll_state";
		public const string InviteCode = "invite_code";
		/// <summary>
		/// Unlike most keys this one is camelCase; case is part of the string, so "ps_id" or "psid"
		/// would be a different key.
		/// </summary>
		public const string PsId = "psId";
		public const string Star = "star";
		public const string PlayTime = "play_time";
		public const string Score = "score";
		public const string Good = "good";
		public const string StageData = "stage_data";
		/// <summary>
		/// The three dress keys are single letters: DressHead "h", DressClothes "c", DressFace "f";
		/// check any new short key against these so it does not reuse one.
		/// </summary>
		public const string DressHead = "h";
		public const string DressClothes = "c";
		public const string DressFace = "f";
		/// <summary>
		/// The City keys and TrainReward use camelCase strings equal to their C# names with a
		/// lower-case first letter, e.g. CityCollectionRank gives "cityCollectionRank".
		/// </summary>
		public const string CityPlant = "cityPlant";
		public const string CityFood = "cityFood";
		public const string CityRecipe = "cityRecipe";
		public const string CityCollection = "cityCollection";
		public const string CityCollectionRank = "cityCollectionRank";
		public const string CityFeatherToy = "cityFeatherToy";
		public const string CityMission = "cityMission";
		public const string TrainReward = "trainReward";
		public const string BattleUserId = "battle_user_id";
		/// <summary>
		/// CatId and OffId are camelCase too, while the neighbouring BattleUserId and GuildId use
		/// snake_case; keep each string exactly as written.
		/// </summary>
		public const string CatId = "catId";
		public const string Name = "name";
		public const string GuildId = "guild_id";
		public const string GuildName = "guild_name";
		public const string OffId = "offId";
		public const string Point01 = "point01";
		public const string Point02 = "point02";
		/// <summary>
		/// Nothing in this class keeps key strings unique, as the pair UserValue01 and UserValue1
		/// shows.
		/// </summary>
		public const string NadeNeeded = "nade_needed";
    }

	/// <summary>
	/// Every member is a get-only property rather than a const, so each read builds its string
	/// afresh and may depend on other properties such as AWSMain.
	/// </summary>
	public static class URL
	{
		/// <summary>
		/// Base for most endpoints below; since each of them reads this property on access,
		/// changing this one string moves all of them at once.
		/// </summary>
		public static string AWSMain {get{ return "https://catroom.service.example/"; }}

		/// <summary>
		/// Second base, read in this class only by LoginParadise and AddParadisePoint.
		/// </summary>
		public static string AWSCommon { get { return "https://catroom-common.service.example/"; } }	// 共通サーバ

		/// <summary>
		/// Not an HTTP address but a market: scheme link, returned unchanged with no base added.
		/// </summary>
		public static string StoreURL { get{ return "market://details?id=com.obveza.catroom"; } }

		/*--- ユーザステータス操作 ---*/
		public static string UpdateUserStatus {get{ return AWSMain + "/user/updateUserStatus"; }}
		/// <summary>
		/// Endpoints follow one pattern, base plus a fixed path; the property name usually mirrors
		/// the last path segment but not always, so check the returned path rather than the name.
		/// </summary>
		public static string InsertUserLogin {get{ return AWSMain + "/history/insertUserLogin"; }}
		public static string InsertUserAction {get{ return AWSMain + "/history/insertUserAction"; }}
		public static string InsertUserAction2 {get{ return AWSMain + "/history/insertUserAction2"; }}
		public static string InsertUserAction2_2 {get{ return AWSMain + "/history/insertUserAction2_2"; }}
		/// <summary>
		/// InsertUserAction, InsertUserAction2, InsertUserAction2_2 and InsertUserAction_2 are four
		/// distinct paths, each copying its name's suffix exactly into the path.
		/// </summary>
		public static string InsertUserAction_2 {get{ return AWSMain + "/history/insertUserAction_2"; }}
		public static string LoadAdStatus {get{ return AWSMain + "/user/loadAdStatus"; }}
		public static string LoadAdStatusById {get{ return AWSMain + "/user/loadAdStatusById"; }}
		public static string LoadIncentiveFlgResource {get{ return AWSMain + "/user/loadIncentiveFlgResource"; }}
		/// <summary>
		/// Name and path differ: UtilFlags returns a path ending in "/user/checkUtil".
		/// </summary>
		public static string UtilFlags {get{ return AWSMain + "/user/checkUtil"; }}
		public static string InsertUserItems {get{ return AWSMain + "/history/insertUserItems"; }}
		public static string RequestPresentList {get{ return AWSMain + "/user/requestPresentList"; }}
		public static string RequestPresentHistory {get{ return AWSMain + "/user/requestPresentHistory"; }}
		public static string RequestPresentItem {get{ return AWSMain + "/user/requestPresentItem"; }}
		public static string LoadUserStatusJoin {get{ return AWSMain + "/user/loadUserStatusJoin"; }}
		public static string UpdateJoinStatus {get{ return AWSMain + "/user/updateJoinStatus"; }}
		/// <summary>
		/// These two sit under "/device/" rather than "/user/" or "/history/".
		/// </summary>
		public static string DeviceLoadChangeCode {get{ return AWSMain + "/device/loadChangeCode"; }}
		public static string DeviceExecuteDeviceChange {get{ return AWSMain + "/device/executeDeviceChange"; }}
		public static string LoadProductInfo {get{ return AWSMain + "/user/loadProductInfo"; }}

		/*--- 広告 ---*/
		public static string LoadAdReferrerType {get{ return AWSMain + "/referrer/loadAdReferrerType"; }}

		//battle
		public static string UpdateUserScore2 { get { return AWSMain + "/battle/updateUserScore2"; } }
		/// <summary>
		/// These battle paths are joined to AWSMain, unlike the later "/battle/" paths, which carry
		/// no host at all.
		/// </summary>
		public static string LoadUserRank2 {get{ return AWSMain + "/battle/loadUserRank2"; }}
		//minigame
		public static string LoadGaccaList {get{ return AWSMain + "/user/loadGaccaList"; }}

        // セールショップ
		public static string LoadMstSale { get { return AWSMain + "/user/loadMstSale2"; } }

		/*--- 郵便局 ---*/
		public static string CheckPost {get{ return AWSMain + "/Post/CheckPost"; }}
		/// <summary>
		/// The post-office paths use capitalised segments such as "/Post/CheckRequest"; segment
		/// case is kept exactly as written in every path.
		/// </summary>
		public static string CheckRequest {get{ return AWSMain + "/Post/CheckRequest"; }}
		public static string CheckLetter {get{ return AWSMain + "/Post/CheckLetter"; }}
		public static string InsertRequest {get{ return AWSMain + "/Post/InsertRequest"; }}
		public static string GetRequestList {get{ return AWSMain + "/Post/GetRequestList"; }}
		public static string ExecuteRequest {get{ return AWSMain + "/Post/ExecuteRequest"; }}

		// ユーザー情報操作
		public static string SetIconId {get{ return AWSMain + "/User/SetIconId"; }}
		/// <summary>
		/// This group uses "/User/" with a capital U, while the status group above uses "/user/";
		/// the two spellings are distinct strings.
		/// </summary>
		public static string SetComment {get{ return AWSMain + "/User/SetComment"; }}
		public static string SetUserIcon {get{ return AWSMain + "/User/SetUserIcon"; }}

		/*--- フレンド ---*/
		public static string GetFriendList {get{ return AWSMain + "/Friend/GetFriendList"; }}
		/// <summary>
		/// All friend endpoints share the "/Friend/" segment, and several carry a trailing 2 that
		/// appears in both name and path.
		/// </summary>
		public static string GetRecommendedFriend {get{ return AWSMain + "/Friend/GetRecommendedFriend"; }}
		public static string LoadMstFriendShop {get{ return AWSMain + "/Friend/LoadMstFriendShop"; }}
		public static string BuyFriendShop {get{ return AWSMain + "/Friend/BuyFriendShop"; }}
		public static string GetVisitedHistory {get{ return AWSMain + "/Friend/GetVisitedHistory"; }}
		public static string GetVoteData {get{ return AWSMain + "/Friend/GetVoteData"; }}
		public static string ResetVoteFloor { get { return AWSMain + "/Friend/ResetVoteFloor"; } }
		public static string CheckVisitedUser2 {get{ return AWSMain + "/Friend/CheckVisitedUser2"; }}
		public static string OpenFriend2 {get{ return AWSMain + "/Friend/OpenFriend2"; }}
		public static string SearchFriend2 {get{ return AWSMain + "/Friend/SearchFriend2"; }}
		public static string GetStampData2 {get{ return AWSMain + "/Friend/GetStampData2"; }}
		public static string AddFriend2 {get{ return AWSMain + "/Friend/AddFriend2"; }}
		/// <summary>
		/// The leading F of the name is not in the path: FGetCityData2 returns a path ending in
		/// "/Friend/GetCityData2".
		/// </summary>
		public static string FGetCityData2 {get{ return AWSMain + "/Friend/GetCityData2"; }}
		public static string VisitFriend2 {get{ return AWSMain + "/Friend/VisitFriend2"; }}
		public static string StrokeAnimal2 {get{ return AWSMain + "/Friend/StrokeAnimal2"; }}
		public static string VoteFloor2 { get { return AWSMain + "/Friend/VoteFloor2"; } }
		public static string GetVisitor {get{ return AWSMain + "/Friend/GetVisitor"; }}
		public static string FinishVisitor {get{ return AWSMain + "/Friend/FinishVisitor"; }}

		/* 課金 */
		public static string GetMstProduct { get { return CF.Url.Purchase("GetMstProduct"); } }

		/*--- FILE SERVER ---*/
		public static string FileServer {get{ return "https://file1.service.example/CatRoom/"; }}

        /*--- ショールーム ---*/
        public static string GetShowroomData { get { return AWSMain + "/Showroom/GetShowroomData"; } }

        /*--- シェアルーム ---*/
        public static string CreateShareroom { get { return AWSMain + "/Shareroom/CreateShareroom"; } }
        public static string GetShareroomData { get { return AWSMain + "/Shareroom/GetShareroomData"; } }

        /*--- ベビールーム ---*/
        public static string StartNewBaby { get { return AWSMain + "/Babyroom/StartNewBaby"; } }
        public static string FinishBabyCare { get { return AWSMain + "/Babyroom/FinishBabyCare"; } }

        /*--- スタンプ ---*/
        public static string GetStampShop { get { return AWSMain + "/Friend/GetStampShop"; } }
        /// <summary>
        /// The stamp shop endpoints sit under "/Friend/" rather than a stamp segment of their own.
        /// </summary>
        public static string BuyStampShop { get { return AWSMain + "/Friend/BuyStampShop"; } }
        /// <summary>
        /// The trailing 3 of SendStamp3 is carried into the path as "SendStamp3".
        /// </summary>
        public static string SendStamp3 { get { return AWSMain + "/Friend/SendStamp3"; } }

        /*--- 送信系 ---*/
        public static string SendCrashLog { get { return AWSMain + "/User/SendCrashLog"; } }

        /*--- お知らせ ---*/
        public static string GetNews { get { return AWSMain + "/News/GetNews"; } }
        public static string SetRead { get { return AWSMain + "/News/SetRead"; } }

		/*--- パラダイス ---*/
		public static string LoginParadise {get { return AWSCommon + "/Paradise/Login"; }}
		/// <summary>
		/// Uses AWSCommon like LoginParadise above, while the three entries after it in this
		/// section switch back to AWSMain and the "/Friend/" segment.
		/// </summary>
		public static string AddParadisePoint {get { return AWSCommon + "/Paradise/AddParadisePoint"; }}
		public static string GetCatEffect {get { return AWSMain + "/Friend/GetCatEffect"; }}
		public static string BuyCatEffect {get { return AWSMain + "/Friend/BuyCatEffect"; }}
		public static string GetParadiseReward {get { return AWSMain + "/Friend/GetParadiseReward"; }}

		/*--- イベント ---*/
		public static string GetEvent {get { return AWSMain + "/Event/GetEvent"; }}
		public static string CreateEventVisitor {get { return AWSMain + "/Event/CreateEventVisitor"; }}
		public static string FinishEventVisitor {get { return AWSMain + "/Event/FinishEventVisitor"; }}
		/// <summary>
		/// Name and path differ: GetEventRank ends in "/Event/GetRank".
		/// </summary>
		public static string GetEventRank { get { return AWSMain + "/Event/GetRank"; } }

		/* 汎用系 */
		public static string GetVersion { get { return AWSMain + "/Version/GetVersion"; } }
		public static string GetMstData { get { return AWSMain + "/Version/GetMstData"; } }
		public static string InsertAdvertisingId { get { return AWSMain + "/User/InsertAdvertisingId"; } }

		/*--- 画像取得 ---*/
		public static string AssetBundle {get{ return FileServer + "AssetBundles/Android/";}}

		/*--- 王冠ランキング ---*/
		public static string InsertUserScore { get { return "/battle/insertUserScore"; } }
		/// <summary>
		/// Like InsertUserScore above, this and every property after it returns only a path
		/// beginning with "/", with no host, so unlike the endpoints above it is not a full address
		/// on its own.
		/// </summary>
		public static string LoadDateTime { get { return "/battle/loadDateTime"; } }
		public static string LoadRankingList { get { return "/battle/loadRankingList"; } }
		public static string LoadStarRankingList { get { return "/battle/loadStarRankingList"; } }

		/*--- インテリア ---*/
		public static string UpdateFurnitureStatus { get { return "/user/updateFurnitureStatus"; } }
		/// <summary>
		/// Name and path differ: UpdateDecorationStatus returns "/user/updateUserDecoration".
		/// </summary>
		public static string UpdateDecorationStatus { get { return "/user/updateUserDecoration"; } }

		/*--- おうち ---*/
		public static string UpdateUserOuchiInfo { get { return "/friend/updateUserOuchiInfo"; } }
		/// <summary>
		/// This group uses a lower-case "/friend/" segment, unlike the capitalised "/Friend/" paths
		/// above.
		/// </summary>
		public static string LoadUserOuchiInfo { get { return "/friend/loadUserOuchiInfo"; } }
		public static string LoadOuchiUserList { get { return "/friend/loadOuchiUserList"; } }
		/*--- おうちイベント ---*/
		public static string LoadCurrentEvent { get { return "/battle/LoadCurrentEvent"; } }
		/// <summary>
		/// LoadCurrentEvent, LoadEventRewards and LoadEventUserRank keep a capital first letter
		/// after "/battle/", while InsertEventUserScore begins lower-case.
		/// </summary>
		public static string LoadEventRewards { get { return "/battle/LoadEventRewards"; } }
		public static string LoadEventUserRank { get { return "/battle/LoadEventUserRank"; } }
		public static string InsertEventUserScore { get { return "/battle/insertEventUserScore"; } }

		/*--- 女王ポイントイベント ---*/
		public static string WLoadEventInfo { get { return "/battle_w/loadEventInfo"; } }
		/// <summary>
		/// The W group shares four trailing segments with the battle_3 and battle_r groups below
		/// (loadEventInfo, loadEventRewards, loadEventUserRank, insertUserScore), told apart only
		/// by the first segment; WLoadDateTime has no counterpart in those groups.
		/// </summary>
		public static string WLoadEventRewards { get { return "/battle_w/loadEventRewards"; } }
		public static string WLoadEventUserRank { get { return "/battle_w/loadEventUserRank"; } }
		public static string WInsertUserScore { get { return "/battle_w/insertUserScore"; } }
		public static string WLoadDateTime { get { return "/battle_w/loadDateTime"; } }
		/// <summary>
		/// Listed with the W group but uses "/battle/", not "/battle_w/".
		/// </summary>
		public static string LoadBadgeRankingList { get { return "/battle/loadBadgeRankingList"; } }

		/*--- 女王ポイントイベント3 ---*/
		public static string BLoadEventInfo { get { return "/battle_3/loadEventInfo"; } }
		public static string BLoadEventRewards { get { return "/battle_3/loadEventRewards"; } }
		public static string BLoadEventUserRank { get { return "/battle_3/loadEventUserRank"; } }
		public static string BInsertUserScore { get { return"/battle_3/insertUserScore"; } }
		/// <summary>
		/// Likewise uses "/battle/" rather than "/battle_3/".
		/// </summary>
		public static string LoadNadeEsaRank { get { return "/battle/loadNadeEsaRank"; } }

		/*--- フェイスブック ---*/
		public static string InsertFacebook { get { return "/facebook/insertFacebook"; } }
		public static string UpdateFacebookUser { get { return "/facebook/updateFacebookUser"; } }

		/// <summary>
		/// Name and path differ: GetFBAlreadyInvitedIds returns "/user/getFBInvitedFriendIdList",
		/// and InsertFBInvitation below returns "/user/insertUserFBInvitation".
		/// </summary>
		public static string GetFBAlreadyInvitedIds { get { return "/user/getFBInvitedFriendIdList"; } }
		public static string InsertFBInvitation { get { return "/user/insertUserFBInvitation"; } }

		//Android
		/*--- プッシュ一陣 ---*/
		public static string InsertDeviceToken { get { return "/user/updateDeviceTokenStatus"; } }

		/*--- 購入 ---*/
		public static string CheckNgPurchase { get { return "/user/check_ng"; } }
		/// <summary>
		/// CheckNgPurchase above uses a snake_case segment, "/user/check_ng", while this one goes
		/// under "/history/".
		/// </summary>
		public static string InsertUserPurchase { get { return "/history/insertUserPurchase"; } }

		public static string GetAdId { get { return "/user/getAdId"; } }

		/*--- ルーレットゲーム ---*/
		public static string LoadWheelGameList { get { return "/user/loadWheelGameList"; } }

		/*--- ずかん ---*/
		public static string UpdateUserCollection { get { return "/user/updateUserCollection"; } }

		/*--- ドレスアップ ---*/
		public static string UpdateDressStatus { get { return "/user/updateDressStatus"; } }
		
		/*--- 招待コード】 ---*/
		public static string SubmitInviteCode { get { return "/user/submitInviteCode"; } }
		public static string LoadInviteRewardList { get {return "/user/loadInviteRewardList";}}
		
		/*--- Raceイベント ---*/
		public static string LoadCurrentRace { get { return "/battle_r/loadEventInfo"; } }
		/// <summary>
		/// With LoadCurrentRace above returning "/battle_r/loadEventInfo", the race property names
		/// say Race where their paths keep the Event wording.
		/// </summary>
		public static string LoadRaceRewards { get { return "/battle_r/loadEventRewards"; } }
		public static string LoadRaceUserRank { get { return "/battle_r/loadEventUserRank"; } }
		public static string InsertRaceUserScore { get { return "/battle_r/insertUserScore"; } }

		/*--- カスタム掲示板 ---*/
		public static string LosdPostingStageList { get { return "/user/losdPostingStageList"; } }
		public static string InsertPostingStage { get { return "/user/insertPostingStage"; } }
		public static string UpdatePostingStage { get { return "/user/updatePostingStage"; } }

		/*--- ギルド ---*/
		public static string GuildMy { get { return "/guild_2/my"; } } // 自ギルド情報
		/// <summary>
		/// Every guild endpoint is a bare path under "/guild_2/" with a short last segment; the
		/// trailing comments give each one's role, and only the segment, not the property name, is
		/// in the string.
		/// </summary>
		public static string GuildLeague { get { return "/guild_2/league"; } } // リーグ一覧
		public static string GuildTop { get { return "/guild_2/top"; } } // リーグ内情報
		public static string GuildGuild { get { return "/guild_2/guild"; } } // ギルド内情報
		public static string GuildList { get { return "/guild_2/list"; } } // ギルド団員一覧
		public static string GuildMList { get { return "/guild_2/mlist"; } } // モンスター一覧
		public static string GuildPic { get { return "/guild_2/pic"; } } // アイコン一覧
		public static string GuildGen { get { return "/guild_2/gen"; } } // ギルド作成
		public static string GuildDel { get { return "/guild_2/del"; } } // ギルド削除
		public static string GuildInj { get { return "/guild_2/inj"; } } // ギルド脱退
		public static string GuildWtd { get { return "/guild_2/wtd"; } } // 翌週脱退
		public static string GuildIng { get { return "/guild_2/ing"; } } // 部活一覧
		public static string GuildRank { get { return "/guild_2/rank"; } } // 部活ランキング
		public static string GuildEvInfo { get { return "/guild_2/evInfo"; } } // ギルド対戦情報
		public static string GuildLoadEventRewards { get { return "/guild_2/loadEventRewards"; } } // ギルド報酬一覧
		public static string GuildLoadEventUserRank { get { return "/guild_2/loadEventUserRank"; } } // 順位情報
		/// <summary>
		/// Like the rest of the guild group, returns only a path, "/guild_2/sendScore", with no
		/// host and no trailing slash.
		/// </summary>
		public static string GuildSendScore { get { return "/guild_2/sendScore"; } } // 得点送信
	}
}
