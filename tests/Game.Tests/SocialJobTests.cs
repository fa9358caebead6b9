/*
 * Runs the built game as a separate process against a local server and checks its social features
 * end to end, through command output, saved files and the requests the server received. Player
 * sets up the starting state: a first run writes SaveData.xml, text replacements move the save
 * past the tutorial and set its experience, and a checkUtil post with the saved device id tells
 * the server about the device. Other players exist only through direct posts to the server, made
 * before the game runs a script of send, frames, tree and scene commands. Each test then reads the
 * tree dump, the received requests and the game log, and checks that no exception was logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using LocalServer;
using Xunit;

// The jobs with other players from the room: stamps, the stamp shop, letters, visitors and floor
// votes, invite codes, moving the account, account linking, sharing and guilds. Other players act
// through the server stand-in's own endpoints, as their devices would.
public class SocialJobTests
{
    /// <summary>
    /// One client serves all tests, and each request blocks on Result, so every call is
    /// synchronous.
    /// </summary>
    static readonly HttpClient Http = new HttpClient();
    /// <summary>
    /// Each script opens by sending TouchToStart to the TitleManager object.
    /// </summary>
    const string Start = "send TitleManager TouchToStart";

    // A player past the tutorial at level 3 (the friends' window opens) who played earlier today
    // (today's login bonus taken): a first start, then the save as it would be by now.
    static GameProcess Player(params string[] saveEdits)
    {
        GameProcess game = new GameProcess();
        // A run with no commands is what creates the SaveData.xml that is edited next.
        game.Run();
        string path = game.DataFile("SaveData.xml");
        // Edits are plain text replacements, so they take effect only when the exact tag text is
        // in the file. A first save holds tutorial 1 and trainingExp 0, and these become 30 and
        // 300.
        string save = File.ReadAllText(path).Replace("<tutorial>1</tutorial>", "<tutorial>30</tutorial>").Replace("<trainingExp>0</trainingExp>", "<trainingExp>300</trainingExp>");
        // saveEdits come in pairs of a find string followed by its replacement, so their count
        // must be even.
        for (int i = 0; i < saveEdits.Length; i += 2) save = save.Replace(saveEdits[i], saveEdits[i + 1]);
        File.WriteAllText(path, save);
        // The server is told about this device through checkUtil before the first scripted run.
        Post(game, "/user/checkUtil", "device_id", Saved(game, "deviceId"));
        return game;
    }

    /// <summary>
    /// Reads the text of the first &lt;field&gt; element. A missing tag gives an empty string,
    /// because a failed match's group has an empty value.
    /// </summary>
    static string Saved(GameProcess game, string field) => Regex.Match(File.ReadAllText(game.DataFile("SaveData.xml")), "<" + field + ">([^<]*)<").Groups[1].Value;

    static JsonElement Post(GameProcess game, string path, params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        // fields are name/value pairs, and a name given twice keeps its last value.
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        // Blocks on the response and parses it as JSON. An answer that is not JSON makes
        // JsonDocument.Parse throw.
        string answer = Http.PostAsync(game.Server.BaseUrl + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        return JsonDocument.Parse(answer).RootElement;
    }

    // Another player with a device of their own; answers their user id.
    static string Other(GameProcess game, string name) => Post(game, "/user/updateUserStatus", "device_id", name + "-phone", "user_name", name).GetProperty("user_id").GetInt32().ToString();

    /// <summary>
    /// Enumerable.Last throws if no request with that path was received, so looking for a request
    /// that never came fails with an exception.
    /// </summary>
    static ReceivedRequest Last(GameProcess game, string path) => game.Server.Received.Last(r => r.Path == path);

    [Fact]
    public void StampFromAFriendLeadsToTheirRoomWhereOneIsSentBackForFriendPoints()
    {
        using (GameProcess game = Player())
        {
            string mika = Other(game, "Mika");
            Post(game, "/Friend/SendStamp3", "deviceId", "Mika-phone", "friendId", Saved(game, "user_id"), "stampId", "2");
            const string row = "FriendManager/stampWindow/window/stampListItemBase(Clone)";
            // The script opens the friend window and stamp list, adds Mika as a friend from her
            // stamp row, visits her room, and sends her a stamp from the send window. Tree dumps
            // are taken between the steps, and carriage returns are stripped so that expectations
            // written with \n match.
            string output = game.Run(Start, "frames 60", "send FriendManager OpenFriendWindow", "frames 20", "send FriendManager OpenStampList", "frames 20",
                "tree " + row, "send " + row + " AddFriend", "frames 20", "tree " + row + "/addButtonObject",
                "send " + row + " ClickVisit", "frames 90", "tree VisitHeader/stampButton", "send SendStampManager ClickHeaderStampButton", "frames 20",
                "send SendStampManager/sendStampWindow/window/stampItemBase(Clone) Click", "send SendStampManager OpenCompleteSendStamp", "frames 5",
                "send SendStampManager SendStamp", "frames 20", "tree SendStampManager").Replace("\r", "");
            Assert.Contains("+ nameLabel \"Mika\"", output);
            // The stamp 2 that Mika sent shows in her row.
            Assert.Contains("+ stampParent\n    + Stamp_2(Clone)", output);
            // After AddFriend the add button is hidden, and the server received addFlag 1.
            Assert.Contains("- addButtonObject", output);
            Assert.Equal("1", Last(game, "/Friend/AddFriend2").Field("addFlag"));
            Assert.Contains("+ stampButton", output);
            Assert.Contains("+ receiveUserLabel \"To Mika\"", output);
            Assert.Contains("+ stampRewardWindow\n    + window", output);
            // Sending from the visit screen earns x6 friend points, against the x3 that a reply
            // earns in the next test.
            Assert.Contains("+ stampRewardLabel \"x6\"", output);
            ReceivedRequest sent = Last(game, "/Friend/SendStamp3");
            Assert.Equal(mika, sent.Field("friendId"));
            // The stamp sent back has id 1 while Mika's had id 2, so the id comes from the choice
            // made in the send window.
            Assert.Equal("1", sent.Field("stampId"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ReplyAfterTheDaysSendToThatFriendEarnsOnlyTheReplyReward()
    {
        using (GameProcess game = Player())
        {
            string me = Saved(game, "user_id"), mika = Other(game, "Mika");
            // Mika sends first, this player then sends to Mika, and Mika sends again. The reply
            // below therefore follows this player's own send of the day.
            Post(game, "/Friend/SendStamp3", "deviceId", "Mika-phone", "friendId", me, "stampId", "2");
            Post(game, "/Friend/SendStamp3", "deviceId", Saved(game, "deviceId"), "friendId", mika, "stampId", "1");
            Post(game, "/Friend/SendStamp3", "deviceId", "Mika-phone", "friendId", me, "stampId", "1");
            const string row = "FriendManager/stampWindow/window/stampListItemBase(Clone)";
            string output = game.Run(Start, "frames 60", "send FriendManager OpenFriendWindow", "frames 20", "send FriendManager OpenStampList", "frames 20",
                "tree " + row + "/replyButton", "send " + row + " ClickReply", "frames 20", "send SendStampManager SendStamp", "frames 20",
                "tree SendStampManager/stampRewardLabel", "tree " + row + "/replyButton").Replace("\r", "");
            // The reply button is shown before the reply, x3 is the reward after it, and the
            // button is hidden once the reply is made.
            Assert.Contains("+ replyButton\n+ stampRewardLabel \"x3\"\n- replyButton", output);
            Assert.Equal(mika, Last(game, "/Friend/SendStamp3").Field("friendId"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void StampBoughtWithCoinsIsOwnedAndAFriendPointStampIsRefusedWithoutPoints()
    {
        using (GameProcess game = Player())
        {
            const string item = "StampShopWindow/listWindow/window/stampItemBase(Clone)";
            // Tab 0 holds a coin stamp and tab 2 a friend point stamp. The first item of each tab
            // is clicked and bought.
            string output = game.Run(Start, "frames 60", "send StampShopWindow Open", "frames 10", "send StampShopWindow ChangeTab 0", "frames 5",
                "send " + item + " Click", "frames 10", "send StampShopWindow ClickBuyButton", "frames 20", "tree StampShopWindow",
                "send StampShopWindow ChangeTab 2", "frames 5", "send " + item + " Click", "frames 10", "send StampShopWindow ClickBuyButton", "frames 20",
                "tree StampShopWindow/buyFailureWindow", "tree StampShopWindow/friendCoinLabel").Replace("\r", "");
            // Coins read 500 after the coin purchase and the item shows as sold out. The purchase
            // is recorded with item_category 98.
            Assert.Contains("+ coinLabel \"500\"", output);
            Assert.Contains("+ moneyLabel \"500\"\n        + soldOutObject", output);
            Assert.Equal("98", Last(game, "/history/insertUserItems").Field("item_category"));
            // Both purchases reach the server with shop ids 1 and 2, in that order. The second is
            // refused: buyFailureWindow opens and the friend point label shows 0.
            Assert.Equal(new[] { "1", "2" }, game.Server.Received.Where(r => r.Path == "/Friend/BuyStampShop").Select(r => r.Field("mstShopId")));
            Assert.Contains("+ buyFailureWindow\n  + window", output);
            Assert.Contains("+ friendCoinLabel \"0\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void VisitorsLettersAndFloorVotesAreShownAndTheVotesReset()
    {
        // The extra edit opens floors 1 and 2 in the save, so floor 2 can be voted for while floor
        // 3 stays closed.
        using (GameProcess game = Player("<extensionFloor />", "<extensionFloor>1_2</extensionFloor>"))
        {
            Other(game, "Mika");
            string me = Saved(game, "user_id");
            // Mika visits, strokes the animals three times and votes for floor 2, all through the
            // server.
            Post(game, "/Friend/VisitFriend2", "deviceId", "Mika-phone", "friendId", me);
            Post(game, "/Friend/StrokeAnimal2", "deviceId", "Mika-phone", "friendId", me, "strokeCount", "3");
            Post(game, "/Friend/VoteFloor2", "deviceId", "Mika-phone", "friendId", me, "floorId", "2");
            const string floors = "FriendManager/popularityWindow/window";
            string output = game.Run(Start, "frames 60", "send FriendManager OpenFriendWindow", "frames 20", "tree FriendManager/visitedObject",
                "send FriendManager OpenLetter", "frames 20", "tree FriendManager/letterWindow/window", "tree FriendManager/addFriendPointLabel",
                "send FriendManager OpenVisitor", "frames 20", "tree FriendManager/historyWindow/window", "send FriendManager OpenPopularity", "frames 20",
                "tree " + floors + "/floor2", "tree " + floors + "/floor3", "send FriendManager OpenClearPopularity", "frames 10",
                "send FriendManager ClearPopularity", "frames 20", "tree " + floors + "/floor2", "tree FriendManager/unVoteObject").Replace("\r", "");
            Assert.Contains("+ visitedObject", output);
            Assert.Contains("+ letterItemBase(Clone)\n    + animalIcon [cat_1]\n    + userName \"Mika\"", output);
            // The letter adds x3 friend points.
            Assert.Contains("+ addFriendPointLabel \"x3\"", output);
            Assert.Contains("+ historyItemBase(Clone)\n    + animalIcon [cat_1]\n    + userName \"Mika\"", output);
            // Before the reset, floor 2 is selected, flagged and open, while floor 3 is flagged
            // but not open.
            Assert.Contains("+ floor2\n  + selectObject\n  + flagObject\n  - notOpenObject\n+ floor3\n  - selectObject\n  + flagObject\n  + notOpenObject", output);
            // After ClearPopularity, floor 2 is no longer selected and unVoteObject shows. The
            // reset is sent to the server, and FirstPopularity is stored as 1 in the player prefs.
            Assert.Contains("+ floor2\n  - selectObject\n  + flagObject\n  - notOpenObject\n+ unVoteObject", output);
            Assert.Contains(game.Server.Received, r => r.Path == "/Friend/ResetVoteFloor");
            Assert.Contains("\"FriendManager.FirstPopularity\": 1", File.ReadAllText(game.DataFile("playerprefs.json")));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void InviteCodeIsTakenOnceAfterWrongAndOwnCodesAreRefused()
    {
        using (GameProcess game = Player())
        {
            // Three codes are tried in order: 123, the player's own resisteredId, and then
            // 000001001. The error label is dumped after each one.
            string output = game.Run(Start, "frames 60", "send InviteManager OpenRewardWindow", "frames 10", "tree InviteManager/inviteRewardWindow/window",
                "send InviteManager OpenInviteCodeWindow", "frames 10", "send InviteManager/input set_value 123", "send InviteManager SubmitInviteOkButton",
                "frames 10", "tree InviteManager/errorLabel", "send InviteManager/input set_value " + Saved(game, "resisteredId"),
                "send InviteManager SubmitInviteOkButton", "frames 10", "tree InviteManager/errorLabel", "send InviteManager/input set_value 000001001",
                "send InviteManager SubmitInviteOkButton", "frames 10", "tree InviteManager/errorLabel", "frames 70", "tree InviteManager/messageWindow").Replace("\r", "");
            // The reward window lists each tier with its icon, and the first line reads one friend
            // invited.
            Assert.Contains("+ getRankLabel \"Friends invited: 1\"\n      + itemNameLabel \"1 friend: 100 coins\"\n      + icon [coin]", output);
            Assert.Contains("+ itemNameLabel \"3 friends: 5 diamonds\"\n      + icon [diamond]", output);
            // The label goes from invalid, to own-code refusal, to acceptance. After 70 more
            // frames the message window is hidden.
            Assert.Contains("+ errorLabel \"This code is not valid.\"\n+ errorLabel \"You cannot enter your own code.\"\n+ errorLabel \"The invite code was accepted.\"\n+ messageWindow\n  - window", output);
            // Acceptance is saved as inviteCodeFlag true.
            Assert.Equal("true", Saved(game, "inviteCodeFlag"));
            // Entry is allowed once: after a restart the window no longer opens.
            output = game.Run(Start, "frames 60", "send InviteManager OpenInviteCodeWindow", "frames 10", "tree InviteManager/messageWindow").Replace("\r", "");
            Assert.Contains("+ messageWindow\n  - window", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ChangeCodeIsIssuedAfterASaveAndAnOldDevicesCodeMovesItsSaveHere()
    {
        using (GameProcess game = Player())
        {
            // Opens the change window and asks for a code, then dumps the window after 30 frames.
            string output = game.Run(Start, "frames 60", "send DeviceChangeCode OpenChangeWindow", "frames 10", "send DeviceChangeCode DeviceLoadChangeCode",
                "frames 30", "tree DeviceChangeCode").Replace("\r", "");
            List<string> paths = game.Server.Received.Select(r => r.Path).ToList();
            int issued = paths.IndexOf("/device/loadChangeCode");
            // The save is uploaded first: LastIndexOf searches backwards from the issue request,
            // and an updateUserStatus request must lie within the two requests before it.
            Assert.True(paths.LastIndexOf("/user/updateUserStatus", issued) >= issued - 2);
            // The code is read from the server's recorded answer, so the label must show the very
            // code the server issued.
            string code = JsonDocument.Parse(Last(game, "/device/loadChangeCode").Response).RootElement.GetProperty("newDeviceChangeCode").GetString();
            // Only the start of the expiry label is compared.
            Assert.Contains("+ changeCodeLabel \"" + code + "\"\n  + invitationCodeLabel \"" + Saved(game, "resisteredId") + "\"\n  + expirationDateLabel \"20", output);
            Assert.Contains("+ codeWindow\n    + window", output);

            // The old device is another one, whose code this device then enters: empty fields are
            // not sent, a wrong code is refused, the right one loads the old save and goes back to
            // the title.
            string old = Other(game, "Mika");
            // Mika's device is given floors, a comment and its own change code; these are what
            // should arrive on this device.
            Post(game, "/user/updateJoinStatus", "device_id", "Mika-phone", "extension_floor", "1_2", "comment", "Old room");
            code = Post(game, "/device/loadChangeCode", "device_id", "Mika-phone").GetProperty("newDeviceChangeCode").GetString();
            // DeviceExecuteDeviceChange is pressed four times: with both fields empty, with only
            // the invitation code (Mika's id padded to nine digits), with change code 1, and with
            // Mika's code. Only the last two presses reach the server.
            output = game.Run(Start, "frames 60", "send DeviceChangeCode OpenChangeWindow", "frames 10", "send DeviceChangeCode DeviceExecuteDeviceChange",
                "send DeviceChangeCode/uiInputInvitationCode set_value " + old.PadLeft(9, '0'), "send DeviceChangeCode DeviceExecuteDeviceChange",
                "send DeviceChangeCode/uiInputChangeCode set_value 1", "send DeviceChangeCode DeviceExecuteDeviceChange", "frames 20",
                "tree DeviceChangeCode/errorLabel", "send DeviceChangeCode/uiInputChangeCode set_value " + code, "send DeviceChangeCode DeviceExecuteDeviceChange",
                "frames 150", "scene").Replace("\r", "");
            Assert.Equal(2, game.Server.Received.Count(r => r.Path == "/device/executeDeviceChange"));
            // The wrong code shows an error, and after the right code the game returns to the
            // Title scene.
            Assert.Contains("+ errorLabel \"The code is wrong.\"\nTitle", output);
            // This device now holds Mika's user id, floors and comment.
            Assert.Equal(old, Saved(game, "user_id"));
            Assert.Equal("1_2", Saved(game, "extensionFloor"));
            Assert.Equal("Old room", Saved(game, "comment"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AccountLinkingShowsTheRefusedSignIns()
    {
        using (GameProcess game = Player())
        {
            const string window = "AccountCooperationWindow";
            // Methods 1 and 0 are tried with the window closed and reopened in between. Method 2
            // goes through the name and password windows with mika and secret.
            string output = game.Run(Start, "frames 60", "send " + window + " Open", "send " + window + " OpenSelectMethod", "send " + window + " ClickMethodItem 1",
                "frames 10", "tree " + window + "/informationlabel", "send " + window + " Close", "send " + window + " Open", "send " + window + " ClickMethodItem 0",
                "frames 10", "tree " + window + "/informationlabel", "send " + window + " ClickMethodItem 2", "frames 10",
                "send " + window + "/nameInput set_value mika", "send " + window + " GetAccount", "send " + window + " CheckUserAccount",
                "send " + window + "/passwordInput set_value secret", "send " + window + " FinishInputPassword", "frames 10", "tree " + window + "/activeFalseObject").Replace("\r", "");
            // The first attempt is reported as not linked and the second as a connection failure.
            Assert.Contains("+ informationlabel \"This account is not linked yet.\"\n+ informationlabel \"Could not connect. Please try again later.\"", output);
            Assert.Contains("[sign-in] FacebookUserId refused", game.Log);
            // Exactly two refused sign-ins appear in the log.
            Assert.Equal(2, Regex.Matches(game.Log, "\\[account\\] sign-in refused").Count);
            Assert.Contains("+ nameWindow\n    + window", output);
            Assert.Contains("+ passwordWindow\n    + window", output);
            // None of the attempts sends a request under /takeover.
            Assert.DoesNotContain(game.Server.Received, r => r.Path.StartsWith("/takeover"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TweetAndLineMessageEachGiveALifeOnceADay()
    {
        using (GameProcess game = Player())
        {
            // The LINE button is shown to players reading Japanese.
            string prefs = game.DataFile("playerprefs.json");
            // Setting_Language_Key 0 is inserted at the start of the ints section. The replacement
            // needs that exact text to be in the prefs file.
            File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"ints\": {", "\"ints\": {\n    \"Setting_Language_Key\": 0,"));
            // The tweet button is clicked twice, then the LINE button once.
            string output = game.Run(Start, "frames 60", "send TweetButtonCustom OnClick", "frames 10", "send TweetButtonCustom OnClick", "frames 10",
                "send LineSendMessageButtonCustom OnClick", "frames 10", "tree CityFooter/lifeNumLabel").Replace("\r", "");
            Assert.Contains("[tweet] Forest Cityで遊んでるよ!!", game.Log);
            Assert.Contains("[line] Forest Cityで遊んでるよ!!", game.Log);
            // Both tweets are sent with type 0, so the second click still posts.
            Assert.Equal(new[] { "0", "0" }, game.Server.Received.Where(r => r.Path == "/twitter/tweet").Select(r => r.Field("type")));
            Assert.Contains(game.Server.Received, r => r.Path == "/line/sendMessage");
            // Lives read 7 after the three clicks, both in the footer and in the save.
            Assert.Contains("+ lifeNumLabel \"7\"", output);
            Assert.Equal("7", Saved(game, "chancePoint"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void GuildIsJoinedLeftAndCreatedForItsPriceAfterAnEmptyNameAndTooFewDiamondsAreRefused()
    {
        // The save's 20 diamonds are cut to 9, one short of the guild price of 10.
        using (GameProcess game = Player("<diamondPoint>20<", "<diamondPoint>9<"))
        {
            const string panels = "GuildManager/mainWindow/window/";
            // The script lists the guilds, opens guild 2's members, joins, and withdraws. It then
            // tries to create a guild with no name, and then with a name and condition 1.
            string output = game.Run(Start, "frames 60", "send GuildManager OpenMainWindow", "send GuildManager GuildList", "frames 20", "tree " + panels + "guildList",
                "send " + panels + "guildList/GuildInfo 1 GuildMList", "frames 20", "tree " + panels + "guildMemberList", "send GuildManager GuildInj", "frames 30",
                "tree GuildManager/messageWindow", "send GuildManager/messageWindow Close", "frames 30", "tree " + panels + "myGuildList",
                "send GuildManager GuildWtd", "frames 20", "send GuildManager GuildMy", "frames 20", "send GuildManager OpenCheckMessageGen", "frames 20",
                "tree GuildManager/messageWindow", "send GuildManager/messageWindow Close", "send GuildManager/guildGenNameInput set_value Cat Nap Club",
                "send GuildManager ChangeConditionIndex 1", "send GuildManager OpenCheckMessageGen", "frames 20", "tree GuildManager/checkMessageGuildName",
                "tree " + panels + "myGuildCreateButton", "send GuildManager GuildGen", "frames 30", "tree DiamondShop/messageWindow/window").Replace("\r", "");
            Assert.Contains("+ GuildInfo 1\n    + rankLabel \"2 place\"\n    + nameLabel \"Quiet Garden\"", output);
            Assert.Contains("+ GuildMemberInfo 0\n    + rankLabel \"1 place\"\n    + levelLabel \"9\"\n    + nameLabel \"Chiho\"", output);
            // GuildInfo 1 is the guild with id 2.
            Assert.Equal("2", Last(game, "/guild_2/inj").Field("guild_id"));
            Assert.Contains("+ textMesh \"ギルドに加入しました！\"", output);
            Assert.Contains("+ MyGuildMemberInfo 1", output);
            // An empty name is refused with a message.
            Assert.Contains("+ textMesh \"ギルド名を入力してください。\"", output);
            Assert.Contains("+ checkMessageGuildName \"Cat Nap Club\"", output);
            Assert.Contains(game.Server.Received, r => r.Path == "/guild_2/wtd");
            // The price shown is the server's (10 cheese, paid in diamonds): 9 diamonds are too few,
            // so nothing is created and the diamond shop opens.
            Assert.Contains("+ myGuildCreateButton\n  + priceSprite0 [diamond]\n  + priceLabel0 \"x10\"\n+ window\n", output);
            Assert.DoesNotContain(game.Server.Received, r => r.Path == "/guild_2/gen");
            // The diamonds stay at 9.
            Assert.Equal("9", Saved(game, "diamondPoint"));

            string path = game.DataFile("SaveData.xml");
            // Between runs the save is given 20 diamonds, so the same creation can be paid for.
            File.WriteAllText(path, File.ReadAllText(path).Replace("<diamondPoint>9<", "<diamondPoint>20<"));
            string created = game.Run(Start, "frames 60", "send GuildManager OpenMainWindow", "send GuildManager GuildMy", "frames 20",
                "send GuildManager/guildGenNameInput set_value Cat Nap Club", "send GuildManager ChangeConditionIndex 1", "send GuildManager OpenCheckMessageGen", "frames 20",
                "send GuildManager GuildGen", "frames 30", "tree GuildManager/messageWindow");
            ReceivedRequest gen = Last(game, "/guild_2/gen");
            Assert.Equal("Cat Nap Club", gen.Field("name"));
            // Condition index 1 is sent as nade_needed 100.
            Assert.Equal("100", gen.Field("nade_needed"));
            Assert.Contains("+ textMesh \"ギルドを作成しました！\"", created);
            // Creation takes the 10 diamonds, so 20 becomes 10.
            Assert.Equal("10", Saved(game, "diamondPoint"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void GuildAskingForPointsIsJoinedByAPlayerWhoHasEnough()
    {
        // The seed makes the second guild ask for 10 points before anyone may join.
        using (GameProcess game = new GameProcess(seed => seed["guilds"][1]["nadeNeeded"] = 10))
        {
            // Player is not used here because it builds its GameProcess without a seed, so its
            // setup steps are written out in this test.
            game.Run();
            string path = game.DataFile("SaveData.xml"), device = Saved(game, "deviceId");
            File.WriteAllText(path, File.ReadAllText(path).Replace("<tutorial>1</tutorial>", "<tutorial>30</tutorial>").Replace("<trainingExp>0</trainingExp>", "<trainingExp>300</trainingExp>"));
            Post(game, "/user/checkUtil", "device_id", device);
            // The player's event score reaches 10 with one visitor served.
            string visitor = Post(game, "/Event/CreateEventVisitor", "device_id", device).GetProperty("valueList")[1].ToString();
            Post(game, "/Event/FinishEventVisitor", "device_id", device, "id", visitor);
            const string panels = "GuildManager/mainWindow/window/";
            string output = game.Run(Start, "frames 60", "send GuildManager OpenMainWindow", "send GuildManager GuildList", "frames 20",
                "send " + panels + "guildList/GuildInfo 1 GuildMList", "frames 20", "send GuildManager GuildInj", "frames 30",
                "tree GuildManager/messageWindow").Replace("\r", "");
            // Joining guild 2 from GuildInfo 1 is accepted with the same message that the open
            // guild gave in the earlier test.
            Assert.Contains("+ textMesh \"ギルドに加入しました！\"", output);
            Assert.Equal("2", Last(game, "/guild_2/inj").Field("guild_id"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
