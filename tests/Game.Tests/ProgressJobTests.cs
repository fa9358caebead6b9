/*
 * Plays whole sessions of the game in a separate process against a local game server. It checks
 * the results three ways: the lines the game's tree commands print, the requests the server
 * records, and the files left in the data directory (SaveData.xml, user.bytes and
 * playerprefs.json). Player runs the game once to create the save, edits the save and the
 * database, and registers the device with the server. Play then starts again from the title with
 * the test's commands. Each run keeps the data of the run before it, so the assertions read the
 * state the commands left.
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

// The jobs of progress: a visiting cat's order, the city missions, the collection book and its
// rank rewards, the hamsters' collection, levelling up and the review prompt.
public class ProgressJobTests
{
    // A player past the tutorial at this city exp who has had today's login bonus; each edit
    // "field=value" goes to SaveData.xml, each "Id:Data" to Tbl_Data_Str, each SQL statement to user.bytes.
    static void Player(GameProcess game, int exp, params string[] edits)
    {
        // This first run only gets past the title, so that the game writes SaveData.xml and
        // user.bytes for the edits below to change.
        game.Run("send TitleManager TouchToStart", "frames 60");
        string save = File.ReadAllText(game.DataFile("SaveData.xml"));
        // Field edits are the ones that have an '=' and no space. tutorial=30 and the exp come
        // last, so they override the same fields if the edits also set them.
        foreach (string edit in edits.Where(e => e.Contains('=') && !e.Contains(' ')).Concat(new[] { "tutorial=30", "trainingExp=" + exp }))
        {
            string[] kv = edit.Split('=', 2);
            // Splitting into at most two parts keeps any later '=' inside the value. The pattern
            // matches both a filled element and a self-closed empty one, so paper=10 turns either
            // <paper>0</paper> or <paper /> into <paper>10</paper>.
            save = Regex.Replace(save, "<" + kv[0] + ">[^<]*</" + kv[0] + ">|<" + kv[0] + " />", "<" + kv[0] + ">" + kv[1] + "</" + kv[0] + ">");
        }
        File.WriteAllText(game.DataFile("SaveData.xml"), save);
        // The remaining edits go to the database. An UPDATE such as "use_flag = 0" contains both
        // '=' and spaces, which is why the filter above also checks for a space.
        using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
            foreach (string edit in edits.Where(e => !e.Contains('=') || e.Contains(' ')))
            {
                // A space marks a SQL statement, which runs as given. Otherwise the edit is
                // Id:Data and upserts one Tbl_Data_Str row, so 16:2 sets row 16 to "2".
                if (edit.Contains(' ')) { db.Execute(edit); continue; }
                string[] row = edit.Split(':');
                db.Execute("INSERT OR REPLACE INTO Tbl_Data_Str (Id, Data) VALUES (?, ?)", int.Parse(row[0]), row[1]);
            }
        // The device id comes from the save the first run wrote. The POST is waited on, so it has
        // completed before the next run starts.
        string device = Regex.Match(save, "<deviceId>(\\w+)<").Groups[1].Value;
        using (HttpClient http = new HttpClient())
            http.PostAsync(game.Server.BaseUrl + "/user/checkUtil", new FormUrlEncodedContent(new Dictionary<string, string> { ["device_id"] = device })).Wait();
    }

    static string Play(GameProcess game, params string[] commands)
    {
        // Every new process starts at the title, so the same tap and 60 frames come first.
        // Carriage returns are removed so the asserts can match on \n alone.
        return game.Run(new[] { "send TitleManager TouchToStart", "frames 60" }.Concat(commands).ToArray()).Replace("\r", "");
    }

    /// <summary>
    /// All requests the server recorded on that path, across every run of this GameProcess.
    /// </summary>
    static ReceivedRequest[] Sent(GameProcess game, string path) { return game.Server.Received.Where(r => r.Path == path).ToArray(); }

    static string Saved(GameProcess game, string field)
    {
        // Reads the first element with that name. A self-closed empty element does not match, so
        // it reads as "".
        return Regex.Match(File.ReadAllText(game.DataFile("SaveData.xml")), "<" + field + ">([^<]*)<").Groups[1].Value;
    }

    static string Items(GameProcess game, int id)
    {
        using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
            return db.ExecuteScalar<string>("SELECT Data FROM Tbl_Data_Str WHERE Id = ?", id);
    }

    // 10 of food 22 (26 coins each), a kitchen (a maker of type 1) and the friends' paper read.
    static readonly string[] OrderPlayer = { "paper=10", "12:0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_10",
        "INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, state01, state02, state03, state05, state10) VALUES (3, 97, 0, 2, -12, 1, 1, 1)" };

    [Fact]
    public void AVisitorsOrderTakesTheFoodAndPaysCoinsAndALife()
    {
        using (GameProcess game = new GameProcess())
        {
            // Exp 250 plus OrderPlayer's edits; the order itself is whatever the game and the
            // server produce.
            Player(game, 250, OrderPlayer);
            string output = Play(game, "tree EmergencyOrderManager/emergencyUserNameLabel", "send CageWindowManager OpenEmergencyOrderManager", "frames 5",
                "tree EmergencyOrderManager/messageWindow/window", "send EmergencyOrderManager Check", "frames 10",
                "tree EmergencyOrderManager/successWindow/window");
            // The visitor is the one the server named.
            string name = Regex.Match(output, "emergencyUserNameLabel \"(\\w+)\"").Groups[1].Value;
            // The visitor's id is the friendId just before the shown name in the GetVisitor reply
            // that contains that name. FinishVisitor must send that same id back.
            string visitor = Regex.Match(Sent(game, "/Friend/GetVisitor").Select(r => r.Response).First(r => r.Contains("\"" + name + "\"")),
                "\"friendId\":(\\d+),\"friendName\":\"" + name).Groups[1].Value;
            int need = int.Parse(Regex.Match(output, "needNumList0 \"x(\\d+)\"").Groups[1].Value);
            Assert.Contains("+ haveNumList0 \"10\"", output);
            // Pay is 26 coins per food asked, so an order for three shows x78.
            Assert.Contains("+ coinNumLabelList0 \"x" + need * 26 + "\"", output);
            Assert.Equal(visitor, Sent(game, "/Friend/FinishVisitor").Single().Field("visitorId"));
            Assert.EndsWith("+ window\n", output);
            // The last field of row 12 holds food 22, so an order for three leaves _7.
            Assert.EndsWith("_" + (10 - need), Items(game, 12));
            // Coins are expected at 1000 plus that same pay, and the daily order count at 1 after
            // a single order.
            Assert.Equal(new[] { (1000 + need * 26).ToString(), "6", "1" }, new[] { Saved(game, "coinNum"), Saved(game, "chancePoint"), Saved(game, "emergencyDailyCount") });
            Assert.Contains(Sent(game, "/history/insertUserItems"), r => r.Field("item_category") == "95");
            // Log is the process's standard error, and no exception may appear in it.
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AnOrderShortOfFoodIsRefusedAndTheVisitorCanBeVisited()
    {
        using (GameProcess game = new GameProcess())
        {
            // The saved order asks for 20 of food 22 while the player holds only 10, so Check has
            // to refuse it.
            Player(game, 250, OrderPlayer.Concat(new[] { "emergencyOrderUserId=1001", "emergencyOrderAnimalId=2", "emergencyUserName=Aoi",
                "emergencyOrderMstItemId1=22", "emergencyOrderNeedNum1=20", "emergencyOrderOutTimer=3000" }).ToArray());
            string output = Play(game, "send CageWindowManager OpenEmergencyOrderManager", "frames 5", "send EmergencyOrderManager Check", "frames 10",
                "tree EmergencyOrderManager/failureWindow/window", "tree EmergencyOrderManager/successWindow/window",
                "send EmergencyOrderManager CloseEmergencyOrder", "send EmergencyOrderManager Visit", "frames 90", "tree VisitHeader/visitUserNameLabel");
            // The failure window is shown and the success window hidden; they come first in the
            // output because no tree command ran before them.
            Assert.StartsWith("+ window\n- window\n", output);
            // A refused order takes nothing and reports nothing to the server.
            Assert.Empty(Sent(game, "/Friend/FinishVisitor"));
            Assert.EndsWith("_10", Items(game, 12));
            // After the close, Visit and 90 frames bring up the visited player's header with the
            // saved order's name.
            Assert.Contains("+ visitUserNameLabel \"Aoi\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void WithAnOrderSavedAtStartTheNextVisitorIsStillAskedFor()
    {
        using (GameProcess game = new GameProcess())
        {
            // Here the saved order could be met (2 asked of 10 held), but the test only counts
            // visitor requests.
            Player(game, 250, OrderPlayer.Concat(new[] { "emergencyOrderUserId=1001", "emergencyOrderAnimalId=2", "emergencyUserName=Aoi",
                "emergencyOrderMstItemId1=22", "emergencyOrderNeedNum1=2", "emergencyOrderOutTimer=3000" }).ToArray());
            // This count is taken after Player's runs, so only requests from the next run add to
            // it.
            int asked = Sent(game, "/Friend/GetVisitor").Length;
            Play(game, "frames 10");
            // The visitor for after the saved order is fetched at once.
            Assert.Equal(asked + 1, Sent(game, "/Friend/GetVisitor").Length);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AMetMissionPaysOnceAndItsCardTurnsOver()
    {
        using (GameProcess game = new GameProcess())
        {
            // Mission 9 (a login) is met; mission 8 (two visitors) has one of two.
            Player(game, 250, "isStartMission=true", "17:0_0_0_0_0_0_0_1_1_0_0");
            // [8] is the card of the met mission, whose count is 1/1, and [7] the card of the
            // two-visitor mission, whose count is 1/2.
            const string cards = "CityMissionManager/listWindow/window/listGrid/cityMissionItemBase(Clone)";
            string output = Play(game, "send CityMissionManager Open", "frames 5", "send " + cards + "[8] Click", "frames 5",
                "tree CityMissionManager/buttonSprite", "tree CityMissionManager/countLabel", "send CityMissionManager GetReward", "frames 5",
                "tree CityMissionManager/buttonSprite", "tree CityMissionManager/rewardWindow/window", "send CityMissionManager GetReward", "frames 5",
                "tree CityHeader/diamondNum", "send CityMissionManager RotateItem", "frames 40", "tree " + cards + "[8]",
                "send " + cards + "[7] Click", "frames 5", "tree CityMissionManager/buttonSprite", "tree CityMissionManager/countLabel");
            // GetReward is called twice, and the single history row of category 101 below shows
            // that only one call pays. The button sprite has left bt_1 after the first call.
            Assert.StartsWith("+ buttonSprite [bt_1]\n+ countLabel \"1/1\"\n+ buttonSprite [bt_3]\n+ window\n+ diamondNum \"23\"\n", output);
            // RotateItem turns the card over: the front is hidden and the back is shown.
            Assert.Contains("- frontObject\n  + backObject", output);
            Assert.EndsWith("+ buttonSprite [bt_3]\n+ countLabel \"1/2\"\n", output);
            // In row 17 field 9, counted from 0, goes from 0 to 1, and the last field goes from 0
            // to 256.
            Assert.Equal("0_0_0_0_0_0_0_1_1_1_256", Items(game, 17));
            Assert.Single(Sent(game, "/history/insertUserItems"), r => r.Field("item_category") == "101");
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheCollectionBookPaysEachRankOnceForFlowersAndFurnitureColours()
    {
        using (GameProcess game = new GameProcess())
        {
            // 20 of flower 1 reach its first rank (15); with three more the player has five buildings
            // of colour 1, its first rank.
            Player(game, 250, "14:20_0_0", "INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, state03) VALUES (2, 2, 1, 1), (2, 4, 1, 1), (2, 5, 1, 1)");
            const string rows = "CollectionListWindow/listWindow/window/scrollGrid/collectionListItemBase(Clone)";
            string output = Play(game, "send CollectionListWindow Open", "frames 5", "tree CollectionListWindow/categoryWindow/window",
                "send CollectionListWindow OpenList 0", "frames 5", "tree " + rows + "[0]/flagObject", "tree CollectionListWindow/itemLabel",
                "send " + rows + "[0] Click", "frames 5", "tree CollectionListWindow/rewardWindow/window/rewardGrid", "tree CollectionListWindow/currentLabel",
                "tree CityHeader/diamondNum", "send " + rows + "[0] Click", "frames 5", "tree CityHeader/diamondNum",
                "send CollectionListWindow OpenFurnitureList", "frames 5", "tree CollectionListWindow/funitureItemLabel",
                "send CollectionListWindow/funitureListWindow/window/funitureScrollGrid/funitureCollectionListItemBase(Clone)[0] ClickFurniture", "frames 5",
                "tree CollectionListWindow/rewardWindow/window/rewardGrid/rewardLabel0",
                "tree CollectionListWindow/funitureDetailWindow/window/furnitureRankStar0", "tree CollectionListWindow/furnitureNextLabel");
            Assert.Contains("+ flagObject\n+ itemLabel \"1/", output);
            Assert.Contains("+ rewardSprite0 [diamond]\n  - rewardSprite1 []", output);
            Assert.Contains("+ rewardLabel0 \"x1\"", output);
            // diamondNum reads 21 after each of the two clicks, so the second click pays nothing.
            Assert.Contains("+ currentLabel \"20\"\n+ diamondNum \"21\"\n+ diamondNum \"21\"\n", output);
            Assert.Contains("+ funitureItemLabel \"1/16\"", output);
            // The furniture colour rank pays 78 and then shows its first star, with the next label
            // at 9.
            Assert.EndsWith("+ rewardLabel0 \"x78\"\n+ furnitureRankStar0\n+ furnitureNextLabel \"9\"\n", output);
            // After both payments only the first and the last of row 15's 41 fields are set.
            Assert.Equal("1" + string.Concat(Enumerable.Repeat("_0", 39)) + "_1", Items(game, 15));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void FiveCollectionsGiveAHamsterOnceAndTheRoomReloads()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, 250);
            string save = File.ReadAllText(game.DataFile("SaveData.xml"));
            // Singleline lets .*? run across the list's lines; the first five of the 44 counts
            // become 1.
            save = Regex.Replace(save, "<collectionNumList>.*?</collectionNumList>", "<collectionNumList>" +
                string.Concat(Enumerable.Range(0, 44).Select(i => "<int>" + (i < 5 ? 1 : 0) + "</int>")) + "</collectionNumList>", RegexOptions.Singleline);
            // What the window saw last time: none of them yet.
            save = Regex.Replace(save, "<collectionNum>[^<]*</collectionNum>|<collectionNum />", "<collectionNum>" + string.Join("_", Enumerable.Repeat(0, 44)) + "</collectionNum>");
            File.WriteAllText(game.DataFile("SaveData.xml"), save);
            // OpenHamsterGetWindow is sent a second time before the close, and it must not give a
            // second hamster.
            string output = Play(game, "send CollectionWindow OpenCollectionWindow", "frames 5", "tree CollectionWindow", "tree CollectionManager/hamsterButton",
                "send CollectionManager OpenHamsterGetWindow", "frames 5", "tree CollectionManager/itemGetWindow/window", "tree CollectionManager/itemGetSprite",
                "send CollectionManager OpenHamsterGetWindow", "send CollectionManager GetHamsterCloseButton", "frames 60", "scene", "tree CollectionManager/hamsterButton");
            Assert.Contains("+ Collection 4\n    + sprite [collection_2_1]\n    + numLabel \"x1\"\n    + newObject", output);
            Assert.Contains("+ Collection 5\n    + sprite [collection_2_2]\n    + numLabel \"\"\n    - newObject", output);
            Assert.Contains("+ hamsterButton\n+ window\n", output);
            // Closing reloads the scene, as the Cage scene name shows, and after that the hamster
            // button is hidden.
            Assert.EndsWith("Cage\n- hamsterButton\n", output);
            // There is exactly one hamster row, category 1 and item 25, despite the two opens.
            using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes")))
                Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Tbl_User_Item WHERE category_id = 1 AND item_id = 25"));
            // The seen record now matches the five collected entries.
            Assert.StartsWith("1_1_1_1_1_0", Saved(game, "collectionNum"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AFeatherToyOnACrossCatLevelsUpAndTheReviewPromptAsksAtThatLevel()
    {
        // The server asks for a review at level 2, then every third level.
        using (GameProcess game = new GameProcess(seed => seed["productInfo"]["othersList"].AsArray().Add(new JsonObject
        {
            ["id"] = 153, ["volume"] = 2, ["priceJp"] = 3, ["spriteName"] = "1", ["productId"] = "https://example.com/review",
            ["description"] = "Enjoying the cats?", ["descriptionJp"] = "Enjoying the cats?",
        })))
        {
            // One exp short of level 2, a cat in the room in a bad mood, and two feather toys.
            Player(game, 99, "chancePoint=2", "16:2", "UPDATE Tbl_User_Item SET use_flag = 0, state08 = 1 WHERE category_id = 1");
            // The first CheckReview runs at level 1 and leaves the review window hidden. A feather
            // toy is then picked from the box and pressed onto Cat1, and the one exp it gives
            // reaches level 2.
            string output = Play(game, "send CityLevelUpManager CheckReview", "frames 3", "tree CageWindowManager/reviewWindow/messageWindow/window",
                "send CageWindowManager OpenBoxWindow", "send BoxWindow/window/buildingItem(Clone)[0] OnClick", "frames 3",
                "send FeatherToyManager/featherToyItem OnPress True", "send CageManager/Cat1 TouchEventDown", "frames 5",
                "tree CityLevelUpManager/messageWindow/window", "tree CityLevelUpManager/text", "tree CityHeader/diamondNum",
                "send CityLevelUpManager CheckReview", "frames 3", "tree CageWindowManager/reviewWindow/message",
                "send CageWindowManager/reviewWindow Later", "frames 30", "tree CageWindowManager/reviewWindow/messageWindow/window",
                "send CityLevelUpManager CheckReview", "frames 3", "send CageWindowManager/reviewWindow OpenURL", "frames 30",
                "tree CageWindowManager/reviewWindow/messageWindow/window");
            // At level 2 the level-up window shows, the second CheckReview brings up the seeded
            // description, and Later hides it.
            Assert.StartsWith("- window\n+ window\n+ text \"Lv.1 → Lv.2\"\n+ diamondNum \"25\"\n+ message \"Enjoying the cats?\"\n- window\n", output);
            // OpenURL prints the seeded productId and hides the window.
            Assert.EndsWith("OpenURL https://example.com/review\n- window\n", output);
            // Exp rises by one to 100, and chancePoint goes from 2 to 5.
            Assert.Equal(new[] { "100", "26", "5" }, new[] { Saved(game, "trainingExp"), Saved(game, "diamondPoint"), Saved(game, "chancePoint") });
            // Row 16 drops from 2 to 1, so one of the two feather toys was used.
            Assert.Equal("1", Items(game, 16));
            Assert.Contains("\"ReviewLevelNoKey\": 1", File.ReadAllText(game.DataFile("playerprefs.json")));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
