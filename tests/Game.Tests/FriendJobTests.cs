/*
 * Runs the game against the local server to check the post office, friends, the friend shop and
 * visits. Player prepares a save past the tutorial at a chosen exp, seeds the plant row (Id 11) of
 * Tbl_Data_Str, posts checkUtil and returns the device id. Call posts form fields straight to the
 * server as any device and parses the JSON reply. Between runs this lets a test add asks, sends or
 * votes, which the next Play is expected to see. Play prepends the title start, and Sent, Saved
 * and Plants read the outcome.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using LocalServer;
using SQLite;
using Xunit;

// The jobs with other players: the post office (asks, sending, deliveries and letters), friends,
// the friend shop, and visits to a friend's room or a random home.
public class FriendJobTests
{
    // A player who has come through the tutorial to the city level of this exp, has grown plants
    // (3 pansies, 2 carrots, 1 tomato) and has had today's login bonus; gives their device id.
    static string Player(GameProcess game, int exp)
    {
        // The first run writes SaveData.xml; the edits below read it, so this run must come first.
        game.Run("send TitleManager TouchToStart", "frames 60");
        string save = File.ReadAllText(game.DataFile("SaveData.xml"));
        // Most tests pass 700, and the level test passes 250, which its comment calls level 3.
        save = Regex.Replace(save, "<trainingExp>\\d+<", "<trainingExp>" + exp + "<");
        File.WriteAllText(game.DataFile("SaveData.xml"), Regex.Replace(save, "<tutorial>\\d+<", "<tutorial>30<"));
        using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
            db.Execute("INSERT INTO Tbl_Data_Str (Id, Data) VALUES (?, ?)", 11, "3_2_1");
        // The id comes from the save as read before the edits, and the pattern takes word
        // characters only.
        string device = Regex.Match(save, "<deviceId>(\\w+)<").Groups[1].Value;
        // The server is told this device before any run. Returning the id lets a test later act as
        // this player through Call.
        Call(game, "/user/checkUtil", "device_id", device);
        return device;
    }

    // What a player's game (or another player's) sent the server before this run.
    static JsonNode Call(GameProcess game, string path, params string[] fields)
    {
        // Fields are read as name/value pairs in order. An odd count makes fields[i + 1] run past
        // the array and throw; a repeated name keeps its last value.
        Dictionary<string, string> form = new Dictionary<string, string>();
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        using (HttpClient http = new HttpClient())
            return JsonNode.Parse(http.PostAsync(game.Server.BaseUrl + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
    }

    static string Play(GameProcess game, params string[] commands)
    {
        // Carriage returns are removed so the asserts can compare with '\n' alone.
        return game.Run(new[] { "send TitleManager TouchToStart", "frames 60" }.Concat(commands).ToArray()).Replace("\r", "");
    }

    /// <summary>
    /// Paths are compared exactly, so Sent only finds endpoints spelled the same way, case
    /// included.
    /// </summary>
    static ReceivedRequest[] Sent(GameProcess game, string path) { return game.Server.Received.Where(r => r.Path == path).ToArray(); }

    static string Plants(GameProcess game)
    {
        using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
            return db.ExecuteScalar<string>("SELECT Data FROM Tbl_Data_Str WHERE Id = ?", 11);
    }

    static string Saved(GameProcess game, string field)
    {
        // Gives an empty string when the element is missing.
        return Regex.Match(File.ReadAllText(game.DataFile("SaveData.xml")), "<" + field + ">([^<]*)<").Groups[1].Value;
    }

    [Fact]
    public void AskingForAPlantAndADishSendsTheAsksTheSlotsWaitSixHoursAndAnotherPlayerSendsTheDish()
    {
        using (GameProcess game = new GameProcess())
        {
            string me = Player(game, 700);
            // The player also holds two carrot soups (item 21; the food list is indexed by item id).
            using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
                db.Execute("INSERT INTO Tbl_Data_Str (Id, Data) VALUES (?, ?)", 12, string.Concat(Enumerable.Repeat("0_", 20)) + "2");
            const string window = "PostManager/requestWindow/window/";
            // Selects slot 0, picks the material and requests it, then does the same for slot 1
            // with the recipe, and finally dumps both slots.
            string output = Play(game, "send PostManager Click", "frames 20", "send PostManager OpenRequestWindow", "frames 5",
                "send " + window + "requestItem0 Select", "frames 5",
                "send " + window + "materialBox/requestBoxItem(Clone) Click", "frames 1", "send PostManager Request", "frames 20",
                "send " + window + "requestItem1 Select", "frames 5", "tree " + window + "recipeBox",
                "send " + window + "recipeBox/requestBoxRecipe(Clone) Click", "frames 1", "send PostManager Request", "frames 20",
                "tree " + window + "requestItem0", "tree " + window + "requestItem1");
            // The dish slot lists the dishes of the recipes held, with how many are held.
            Assert.Contains("+ requestBoxRecipe(Clone)\n    + itemName \"Carrot soup\"\n    + itemNum \"x2\"", output);
            ReceivedRequest[] asks = Sent(game, "/Post/InsertRequest");
            // Asks go out in slot order: plant 1 in slot 1, then dish 21 in slot 2.
            Assert.Equal(new[] { "1 1", "21 2" }, asks.Select(r => r.Field("mstId") + " " + r.Field("slotId")));
            Assert.Single(Sent(game, "/Post/CheckRequest"));
            Assert.Contains("+ requestIcon [item_1]", output);
            Assert.Contains("+ requestIcon [item_21]", output);
            Assert.Equal(2, Regex.Matches(output, "\\+ requestObject").Count);
            // Both slots show a remaining time in the 05:59 minute, with the seconds free, since
            // some time passes during the frames.
            Assert.Equal(2, Regex.Matches(output, "restTimeLabel \"05:59:\\d\\d\"").Count);

            // Another player, on a device of their own with two soups too, sees the dish asked for
            // (after the seeded asks and the plant) and sends one.
            string save = File.ReadAllText(game.DataFile("SaveData.xml"));
            // Changing deviceId makes the next run present itself as device "other". It uses the
            // same user database, so it holds the same two soups.
            File.WriteAllText(game.DataFile("SaveData.xml"), Regex.Replace(save, "<deviceId>\\w+<", "<deviceId>other<"));
            string sent = Play(game, "send PostManager Click", "frames 20", "send PostManager OpenReceiveRequestWindow", "frames 20",
                "tree PostManager/receiveRequestWindow/window/receiveItemBase(Clone)[3]",
                "send PostManager/receiveRequestWindow/window/receiveItemBase(Clone)[3] Check", "frames 5",
                "send PostManager ReceiveOK", "frames 20", "tree PostManager/receiveRequestSuccessWindow/window");
            Assert.Contains("+ itemIcon [item_21]", sent);
            ReceivedRequest send = Sent(game, "/Post/ExecuteRequest").Single();
            // A server result of 1 marks the send as accepted; the gone-ask test expects 0 on its
            // second send.
            Assert.Equal(("other", "1"), (send.Field("deviceId"), JsonNode.Parse(send.Response)["result"].ToString()));
            Assert.EndsWith("+ window\n", sent);
            // Asked as the first player, CheckPost returns exactly one request entry, whose mstId
            // is 21.
            Assert.Equal("21", Call(game, "/Post/CheckPost", "deviceId", me)["request"].AsArray().Single()["mstId"].ToString());
            using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
                Assert.EndsWith("_1", db.ExecuteScalar<string>("SELECT Data FROM Tbl_Data_Str WHERE Id = ?", 12));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AskReopenedBeforeTheServerAnswersStillWaitsSixHours()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 700);
            const string window = "PostManager/requestWindow/window/";
            string output = Play(game, "send PostManager Click", "frames 20", "send PostManager OpenRequestWindow", "frames 5",
                "send " + window + "requestItem0 Select", "frames 5",
                "send " + window + "materialBox/requestBoxItem(Clone) Click", "frames 1", "send PostManager Request",
                "send PostManager OpenRequestWindow", "frames 20", "tree " + window + "requestItem0");
            // Request is followed at once by reopening the window, with no frames in between, and
            // the slot still shows the six-hour wait.
            Assert.Matches("restTimeLabel \"05:59:\\d\\d\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void DishSentWhileTheWindowIsClosedIsStillTakenOnce()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 700);
            using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
                db.Execute("INSERT INTO Tbl_Data_Str (Id, Data) VALUES (?, ?)", 12, string.Concat(Enumerable.Repeat("0_", 20)) + "2");
            // Another player asks for a carrot soup (item 21); the player holds two.
            Call(game, "/Post/InsertRequest", "deviceId", "other", "mstId", "21", "slotId", "2");
            // CloseReceiveRequest follows ReceiveOK with no frames in between, and the soup count
            // must still drop by exactly one, from 2 to 1.
            Play(game, "send PostManager Click", "frames 20", "send PostManager OpenReceiveRequestWindow", "frames 20",
                "send PostManager/receiveRequestWindow/window/receiveItemBase(Clone)[2] Check", "frames 5",
                "send PostManager ReceiveOK", "send PostManager CloseReceiveRequest", "frames 20");
            using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
                Assert.EndsWith("_1", db.ExecuteScalar<string>("SELECT Data FROM Tbl_Data_Str WHERE Id = ?", 12));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void SendingAPlantToAnAskTakesItOnceAndAGoneAskSaysSo()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 700);
            // The path without an index picks the first item. The second ReceiveOK sends to the
            // same ask again, which the server then refuses.
            string output = Play(game, "send PostManager Click", "frames 20", "send PostManager OpenReceiveRequestWindow", "frames 20",
                "tree PostManager/receiveRequestWindow", "send PostManager/receiveRequestWindow/window/receiveItemBase(Clone) Check", "frames 5",
                "send PostManager ReceiveOK", "frames 20", "tree PostManager/receiveRequestSuccessWindow/window",
                "send PostManager ReceiveOK", "frames 20", "tree PostManager/receiveRequestNoRequestWindow/window", "tree PostManager/receiveRequestErrorText");
            Assert.Contains("userName \"Ben\"", output);
            Assert.Contains("userName \"Chiho\"", output);
            // The two sends return 1 and then 0, in request order.
            Assert.Equal(new[] { "1", "0" }, Sent(game, "/Post/ExecuteRequest").Select(r => JsonNode.Parse(r.Response)["result"].ToString()));
            // The success window, then the no-request window, then its error text, in dump order.
            Assert.Contains("+ window\n+ window\n+ receiveRequestErrorText \"There are no requests now.\"", output);
            // "3_2_1" becoming "2_2_1" shows a single plant left the stock, although two sends
            // were made.
            Assert.Equal("2_2_1", Plants(game));
            Assert.Equal("1", Saved(game, "supportNum"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void DeliveriesAndThankYouLettersAreAddedOnce()
    {
        using (GameProcess game = new GameProcess())
        {
            string me = Player(game, 700);
            // I asked for a carrot and another player sent one; I sent Ben a pansy, so he thanks me.
            Call(game, "/Post/InsertRequest", "deviceId", me, "mstId", "2", "slotId", "1");
            JsonNode open = Call(game, "/Post/GetRequestList", "deviceId", "other", "slotCount", "1");
            Call(game, "/Post/ExecuteRequest", "deviceId", "other", "slotCount", "1", "requestId",
                open["request"].AsArray().First(r => r["userId"].ToString() == Saved(game, "user_id"))["requestId"].ToString());
            JsonNode asks = Call(game, "/Post/GetRequestList", "deviceId", me, "slotCount", "1");
            // The player then executes an ask made by the user named in the filter, which is what
            // earns the thank-you letter.
            Call(game, "/Post/ExecuteRequest", "deviceId", me, "slotCount", "1", "requestId",
                asks["request"].AsArray().First(r => (string)r["userName"] == "Ben")["requestId"].ToString());

            // flagObject and letterButton are dumped before the post opens and must both be
            // active. The second Click and OpenThankYouWindow repeat the opening so that a double
            // add would show.
            string output = Play(game, "tree PostManager/flagObject", "tree PostManager/letterButton", "send PostManager Click", "frames 20",
                "tree PostManager/requestGetItemWindow/window", "send PostManager OpenThankYouWindow", "frames 20",
                "tree PostManager/thankYouWindow/window", "tree PostManager/coinNum",
                "send PostManager Click", "frames 20", "send PostManager OpenThankYouWindow", "frames 20");
            Assert.StartsWith("+ flagObject\n+ letterButton\n", output);
            Assert.Contains("+ requestGetItemBase(Clone)\n    + itemIcon [item_2]\n    + nameLabel \"No Name\"", output);
            Assert.Contains("+ letterItemBase(Clone)\n    + animalIcon [cat_4]\n    + userName \"Ben\"", output);
            Assert.Contains("+ coinNum \"x50\"", output);
            // The plants go from "3_2_1" to "3_3_1", and the coins from 1000 to 1050, matching the
            // x50 shown in the letter window.
            Assert.Equal("3_3_1", Plants(game));
            Assert.Equal("1050", Saved(game, "coinNum"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void FriendsAreFoundAddedListedAndRemoved()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 700);
            // An empty search, then an add from the recommendations, then a typed search and an
            // add, then the list, and finally one deletion.
            string output = Play(game, "send FriendManager OpenFriendWindow", "frames 20", "send FriendManager Search", "frames 10",
                "send FriendManager OpenRecommend", "frames 20", "send FriendManager/recommendWindow/window/recommendItemBase(Clone) AddFriend", "frames 20",
                "send FriendManager/searchWindow/window/input Insert Chi", "send FriendManager Search", "frames 20",
                "send FriendManager/searchWindow/window/searchItemBase(Clone) AddFriend", "frames 20",
                "send FriendManager OpenMyList", "frames 20", "tree FriendManager/myListWindow/window", "tree FriendManager/myListNum",
                "send FriendManager/myListWindow/window/myListItemBase(Clone) DeleteFriend", "send FriendManager DeleteFriend", "frames 20",
                "tree FriendManager/myListNum", "tree FriendManager/friendWindow/window");
            // The empty search is refused; the typed one finds Chiho.
            Assert.Equal("Chi", Sent(game, "/Friend/SearchFriend2").Single().Field("friendName"));
            // addFlag 1 adds a friend and 0 removes one. The third call removes the first friend
            // that was added.
            Assert.Equal(new[] { "1001 1", "1003 1", "1001 0" }, Sent(game, "/Friend/AddFriend2").Select(r => r.Field("friendId") + " " + r.Field("addFlag")));
            Assert.Matches("(?s)userName \"Aoi\".*userName \"Chiho\"", output);
            // The list holds two friends out of 30 before the deletion, and one after it.
            Assert.Contains("+ myListNum \"2/30\"", output);
            Assert.Contains("+ myListNum \"1/30\"", output);
            Assert.Contains("+ friendPointNum \"0\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheFriendShopRefusesTooFewPointsAndGivesTheItem()
    {
        using (GameProcess game = new GameProcess())
        {
            string me = Player(game, 700);
            // The same purchase steps run twice: first with no points, then after the votes below.
            string[] buy = { "send FriendManager OpenFriendWindow", "frames 20", "send FriendManager OpenFriendShop", "frames 20",
                "send FriendManager/friendShopWindow/window/friendShopItemBase(Clone) OpenConfirmation", "frames 5", "send FriendManager BuyFriendItem", "frames 20",
                "tree FriendManager/buyFailureText", "tree FriendManager/confirmationWindow/window", "tree FriendManager/friendShopWindow/window/friendPointNum" };
            string refused = Play(game, buy);
            Assert.Contains("+ buyFailureText \"Not enough friend points.\"\n+ window", refused);
            // The refused purchase leaves the coins at 1000.
            Assert.Equal("1000", Saved(game, "coinNum"));
            // Two votes in friends' rooms earn 5 points each.
            Call(game, "/Friend/VoteFloor2", "deviceId", me, "friendId", "1001", "floorId", "1");
            Call(game, "/Friend/VoteFloor2", "deviceId", me, "friendId", "1002", "floorId", "1");
            string bought = Play(game, buy);
            // An empty failure text, a closed confirmation and points at 0 mean the 10 points from
            // the votes were spent. The coins rise from 1000 to 1300.
            Assert.Contains("+ buyFailureText \"\"\n- window\n+ friendPointNum \"0\"", bought);
            Assert.Equal("1300", Saved(game, "coinNum"));
            // Last is used because only the final purchase request is checked for shop item 1.
            Assert.Equal("1", Sent(game, "/Friend/BuyFriendShop").Last().Field("mstShopId"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void VisitingAFriendsRoomStrokesVotesAddsAndGoesHome()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 700);
            // Visits the recommended player, closes the ad, strokes Cat2 and Cat4 with one
            // 100-pixel move each, votes for floor 1, adds the player as a friend, then returns
            // home.
            string output = Play(game, "send FriendManager OpenFriendWindow", "frames 20", "send FriendManager OpenRecommend", "frames 20",
                "send FriendManager/recommendWindow/window/recommendItemBase(Clone) Visit", "frames 60", "send NativeAdsWindow Close", "frames 5", "scene", "tree VisitHeader/visitUserNameLabel",
                "touch 0 0 Began", "send CageManager/Cat2 TouchEventDown", "touch 100 0", "send CageManager/Cat2 TouchEventMove", "frames 5",
                "touch 0 0 Began", "send CageManager/Cat4 TouchEventDown", "touch 100 0", "send CageManager/Cat4 TouchEventMove", "frames 5",
                "send VisitHeader ChangeVoteMode", "frames 10", "send VisitHeader SelectVoteFloor 1", "frames 10", "send VisitHeader VoteFloor", "frames 20",
                "send FriendManager AddFriend", "frames 20", "tree VisitHeader", "send VisitHeader ReturnMyHome", "frames 60", "tree VisitHeader");
            Assert.Contains("Cage\n+ visitUserNameLabel \"Aoi\"", output);
            Assert.Equal("1001", Sent(game, "/Friend/GetCityData2").Single().Field("userId"));
            Assert.Equal("1001", Sent(game, "/Friend/VisitFriend2").Single().Field("friendId"));
            Assert.Equal("92", Sent(game, "/history/insertUserItems").Single().Field("item_category"));
            Assert.Equal("1", Sent(game, "/Friend/VoteFloor2").Single().Field("floorId"));
            Assert.Equal("1001 1", Sent(game, "/Friend/AddFriend2").Select(r => r.Field("friendId") + " " + r.Field("addFlag")).Single());
            // After the add, both the add button and the evaluation button inside it are hidden.
            Assert.Contains("- addFriendButton\n  - evaluationButton", output);
            Assert.Contains("+ voteRewardLabel \"x5\"", output);
            // One StrokeAnimal2 request reports two strokes, one for each cat.
            Assert.Equal("2", Sent(game, "/Friend/StrokeAnimal2").Single().Field("strokeCount"));
            // Back home, the visit header is inactive.
            Assert.Contains("\n- VisitHeader\n", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void VisitedPlayerAddedFromTheHeaderAfterOpeningRecommendationsBecomesAFriend()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 700);
            // While still visiting, the friend window and recommendations are opened again.
            // AddFriend then adds the visited player.
            string output = Play(game, "send FriendManager OpenFriendWindow", "frames 20", "send FriendManager OpenRecommend", "frames 20",
                "send FriendManager/recommendWindow/window/recommendItemBase(Clone) Visit", "frames 60", "send NativeAdsWindow Close", "frames 5",
                "send FriendManager OpenFriendWindow", "frames 20", "send FriendManager OpenRecommend", "frames 20",
                "send FriendManager AddFriend", "frames 20", "tree VisitHeader");
            Assert.Equal("1001", Sent(game, "/Friend/AddFriend2").Single().Field("friendId"));
            Assert.Contains("- addFriendButton", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void StrokingCatsInARandomHomeEarnsOneHeart()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 700);
            // Button 0 is the first random home listed. The description window and the ad are
            // closed before the strokes.
            List<string> commands = new List<string> { "send VisitManager OpenVisitWindow", "frames 20", "tree VisitManager/visitWindow/window",
                "send VisitManager/visitWindow/window/VisitUserButton 0 OnClick", "frames 60", "send NativeAdsWindow Close", "send VisitManager/visitDesWindow Close", "frames 5",
                "touch 0 0 Began", "send CageManager/Cat2 TouchEventDown" };
            // Ten strokes fill the meter; the two after it add nothing.
            for (int i = 1; i <= 12; i++) commands.AddRange(new[] { "touch " + i * 100 + " 0", "send CageManager/Cat2 TouchEventMove" });
            commands.AddRange(new[] { "frames 60", "tree VisitManager/getItemWindow/window", "tree VisitManager/getItemName",
                "send VisitManager SetVisitReturnCage", "frames 60", "tree VisitManager/friendHeader" });
            string output = Play(game, commands.ToArray());
            Assert.Contains("+ VisitUserButton 0\n    + bed [building_12]\n    + userName \"Aoi\"", output);
            Assert.Equal("1001", Sent(game, "/friend/loadUserOuchiInfo").Single().Field("ouchi_user_id"));
            // Two user actions are logged, in this order.
            Assert.Equal(new[] { "103", "104" }, Sent(game, "/history/insertUserAction").Select(r => r.Field("action_category")));
            Assert.Contains("+ window\n+ getItemName \"Heart\"\n- friendHeader", output);
            // friendStrokeGetNum reads 1 after twelve strokes, so only one heart was counted.
            Assert.Equal(new[] { "6", "1" }, new[] { Saved(game, "chancePoint"), Saved(game, "friendStrokeGetNum") });
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ThePostOfficeAndFriendsWaitForTheTutorialAndTheirLevels()
    {
        using (GameProcess game = new GameProcess())
        {
            // Still in the tutorial: neither opens.
            string tutorial = Play(game, "send PostManager Click", "send FriendManager OpenFriendWindow", "frames 20",
                "tree PostManager/notEnoughLevelWindow/window", "tree FriendManager/notEnoughLevelWindow/window");
            // Both not-enough-level windows stay inactive, because the tutorial blocks both
            // features before any level check.
            Assert.Equal("- window\n- window\n", tutorial);
            // Level 3: the friends open, the post office (level 5) says the level is too low.
            Player(game, 250);
            string level3 = Play(game, "send PostManager Click", "send FriendManager OpenFriendWindow", "frames 20",
                "tree PostManager/notEnoughLevelWindow/window", "tree PostManager/postmanWindow/window", "tree FriendManager/friendWindow/window");
            // The post office's level window is active and its postman window inactive, while the
            // friend window opens.
            Assert.StartsWith("+ window\n- window\n+ window\n", level3);
            // The blocked post office sends no CheckRequest.
            Assert.Empty(Sent(game, "/Post/CheckRequest"));
            // The last OpenFriend2 request sends getStamp as 1.
            Assert.Equal("1", Sent(game, "/Friend/OpenFriend2").Last().Field("getStamp"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
