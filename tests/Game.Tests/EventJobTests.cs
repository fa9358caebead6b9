/*
 * Drives a running game process through text commands ("send", "frames", "tree", "touch", "scene")
 * and checks the tree dumps it prints, the files it saves, its user database and the requests the
 * local server received. Player and Cook prepare a player between runs: they start the title once
 * so the save files exist, then edit SaveData.xml, playerprefs.json and user.bytes directly, and
 * post to the server. Play prepends the title start to every run. Sent, Saved, Progress, Kitchen
 * and Photos read the results afterward. Every edit happens between runs, so each Play starts from
 * the state the helpers left on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using LocalServer;
using SQLite;
using Xunit;

// The photo album (capture, stamps, sharing to the shareroom) and the limited-time event.
public class EventJobTests
{
    // A player who has come through the tutorial and has had today's login bonus; the given
    // PlayerPrefs ints are what their earlier days left.
    static void Player(GameProcess game, params (string key, int value)[] prefs)
    {
        // Passes eventTutorial as false, so the two event-tutorial fields keep their saved values.
        Player(game, false, prefs);
    }

    // ... and, when eventTutorial is set, has done the tutorial of the running event (id 1).
    static void Player(GameProcess game, bool eventTutorial, params (string key, int value)[] prefs)
    {
        // This first run makes the game write SaveData.xml and playerprefs.json, which are read
        // right below; without it the reads would find no file.
        game.Run("send TitleManager TouchToStart", "frames 60");
        string save = File.ReadAllText(game.DataFile("SaveData.xml"));
        // The pattern stops at the closing tag's '<', so only the digits of the tutorial element
        // are replaced, here with 30.
        string edited = Regex.Replace(save, "<tutorial>\\d+<", "<tutorial>30<");
        // The inner replace runs first, then the outer one, so eventTutorialId and
        // eventTutorialPhase both become 1 in one pass.
        if (eventTutorial) edited = Regex.Replace(Regex.Replace(edited, "<eventTutorialId>\\d+<", "<eventTutorialId>1<"), "<eventTutorialPhase>\\d+<", "<eventTutorialPhase>1<");
        File.WriteAllText(game.DataFile("SaveData.xml"), edited);
        string json = File.ReadAllText(game.DataFile("playerprefs.json"));
        // This is a text replace, not a JSON edit. The match needs the exact spacing of "\"ints\":
        // {", and when that spacing is absent nothing changes. Each key is inserted first in the
        // object with a trailing comma, ahead of the entries already there.
        foreach ((string key, int value) in prefs)
            json = json.Replace("\"ints\": {", "\"ints\": {\n    \"" + key + "\": " + value + ",");
        File.WriteAllText(game.DataFile("playerprefs.json"), json);
        // The device id comes from the save as read before the edits, and the pattern takes word
        // characters only. Wait blocks until the server answers, so the following run sees the
        // result of the call.
        using (HttpClient http = new HttpClient())
            http.PostAsync(game.Server.BaseUrl + "/user/checkUtil", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["device_id"] = Regex.Match(save, "<deviceId>(\\w+)<").Groups[1].Value })).Wait();
    }

    // ... who skipped the room's tutorial, and whose kitchen (made a maker of this id) has this
    // many of a dish ready; then the saved fields given, as their earlier days left them.
    static void Cook(GameProcess game, int kitchen, int dish, int count, params (string field, int value)[] saved)
    {
        // This start also skips the room's tutorial and waits 90 frames. Player then runs the
        // title again with the event tutorial marked as done.
        game.Run("send TitleManager TouchToStart", "frames 60", "send CityTutorial SkipTutorial", "frames 90");
        Player(game, true);
        // Rewrites the seeded kitchen row (category 3, item 97) into the kitchen asked for:
        // item_id becomes the kitchen id, state04 the dish count and state09 the dish, while
        // state06 is set to 300 and state07 to 0. For Cook(game, 98, 43, 3) that row is then read
        // by Kitchen(game, 98) as "3 300 43". With kitchen 97 the row keeps its id.
        Sql<int>(game, "UPDATE Tbl_User_Item SET item_id = ?, state04 = ?, state06 = 300, state07 = 0, state09 = ? WHERE category_id = 3 AND item_id = 97", kitchen, count, dish);
        string save = File.ReadAllText(game.DataFile("SaveData.xml"));
        // Because `[^<]*` matches any current value, an empty value is overwritten too; a field
        // missing from the save is left unchanged without error.
        foreach ((string field, int value) in saved) save = Regex.Replace(save, "<" + field + ">[^<]*<", "<" + field + ">" + value + "<");
        File.WriteAllText(game.DataFile("SaveData.xml"), save);
    }

    /// <summary>
    /// Opens a new connection to the game's user database on each call. ExecuteScalar returns the
    /// first column of the first row, which is why the helpers join columns with || into one
    /// string.
    /// </summary>
    static T Sql<T>(GameProcess game, string sql, params object[] args)
    {
        using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes"))) return db.ExecuteScalar<T>(sql, args);
    }

    // The event's progress row: its count (empty while none) and the rewards taken.
    static string Progress(GameProcess game) { return Sql<string>(game, "SELECT Name || ' ' || CountryCode FROM Tbl_Score WHERE Score = 1"); }

    // The kitchen's dish count, time and dish.
    static string Kitchen(GameProcess game, int id) { return Sql<string>(game, "SELECT state04 || ' ' || state06 || ' ' || state09 FROM Tbl_User_Item WHERE item_id = ?", id); }

    /// <summary>
    /// Carriage returns are removed so the asserts can match lines with '\n' alone.
    /// </summary>
    static string Play(GameProcess game, params string[] commands)
    {
        return game.Run(new[] { "send TitleManager TouchToStart", "frames 60" }.Concat(commands).ToArray()).Replace("\r", "");
    }

    /// <summary>
    /// Compares paths with string equality, which is exact and case-sensitive, so
    /// "/history/insertUserAction" and "/history/insertUserAction_2" are counted apart.
    /// </summary>
    static ReceivedRequest[] Sent(GameProcess game, string path) { return game.Server.Received.Where(r => r.Path == path).ToArray(); }

    /// <summary>
    /// Reads the first element with that name. A missing element gives an empty string, because a
    /// failed match leaves Groups[1].Value empty.
    /// </summary>
    static string Saved(GameProcess game, string field)
    {
        return Regex.Match(File.ReadAllText(game.DataFile("SaveData.xml")), "<" + field + ">([^<]*)<").Groups[1].Value;
    }

    /// <summary>
    /// A CatRoom folder that does not exist yet counts as no photos rather than throwing.
    /// </summary>
    static string[] Photos(GameProcess game)
    {
        string folder = game.DataFile("CatRoom");
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png") : new string[0];
    }

    /// <summary>
    /// Opens the photo selection, chooses capture, picks floor 1 and waits 30 frames; the album
    /// tests use this as their common prefix.
    /// </summary>
    static readonly string[] Capture = { "send AlbumManager OpenSelect", "frames 5", "send AlbumManager SelectCapture",
        "send AlbumManager SelectCaptureFloor 1", "frames 30" };

    [Fact]
    public void ACapturedFloorIsSavedSharedOnceToTheShareroomAndRewardedOnce()
    {
        using (GameProcess game = new GameProcess())
        {
            // The reward pref starts at 1, so a reward is still owed; after sharing it is expected
            // to read 0.
            Player(game, ("AlbumManager.IsReward", 1));
            // The diamond count is dumped once before the share and once after FinishShare, and
            // the assert below compares those two dumps.
            string output = Play(game, Capture.Concat(new[] { "tree AlbumManager/shareWindowLabel", "tree CityHeader/diamondNum",
                "send AlbumManager/screenShotShareButton OnClick", "frames 10", "send AlbumManager FinishShare", "frames 10", "tree CityHeader/diamondNum" }).ToArray());
            Assert.Single(Photos(game));
            Assert.Contains("+ shareWindowLabel \"Look at my cat room!", output);
            // The reward is one gem, once; the floor goes to the shareroom once.
            Assert.Equal(new[] { "20", "21" }, Regex.Matches(output, "diamondNum \"(\\d+)\"").Select(m => m.Groups[1].Value));
            Assert.Contains("\"AlbumManager.IsReward\": 0", File.ReadAllText(game.DataFile("playerprefs.json")));
            // Single fails whether the share request was sent zero times or more than once.
            ReceivedRequest share = Sent(game, "/Shareroom/CreateShareroom").Single();
            Assert.Equal("1", share.Field("floorId"));
            Assert.Contains("1_", share.Field("building"));
            Assert.Equal("105", Sent(game, "/history/insertUserAction").Single().Field("action_category"));
            // The two history endpoints are checked separately: insertUserAction once, and
            // insertUserAction_2 three times with its categories in this order.
            Assert.Equal(new[] { "1", "2", "2" }, Sent(game, "/history/insertUserAction_2").Select(r => r.Field("action_category")));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AnAlbumPhotoTakesStampsWithUndoAndRedoAndCanBeDeleted()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game);
            string output = Play(game, Capture.Concat(new[] { "send AlbumManager OpenAlbum", "frames 5", "tree AlbumManager/pageLabel",
                "send AlbumManager/albumItem0 ClickEdit", "send AlbumManager/stamps/stamp1 Click", "tree AlbumManager/stamps",
                "send AlbumManager SetStamp", "send AlbumManager SetStamp", "send AlbumManager EditUndo", "frames 1", "tree AlbumManager/editView",
                "send AlbumManager EditRedo", "frames 1", "tree AlbumManager/editView", "send AlbumManager CloseEdit", "frames 1", "tree AlbumManager/editView",
                "send AlbumManager/albumItem0 Click", "send AlbumManager DeleteImage", "tree AlbumManager/pageLabel" }).ToArray());
            // Splitting on "+ editView" gives four parts: the dumps before the first edit view
            // (page label and stamp picker), then the text following the undo, redo and close
            // dumps in turn.
            string[] trees = output.Split("+ editView");
            Assert.Contains("+ pageLabel \"1/1\"", trees[0]);
            // Picking stamp1 turns its SelectFrame on while stamp0's frame stays off, as the next
            // line checks.
            Assert.Matches("stamp1\\s+\\+ StumpImage \\[album_stamp_2\\]\\s+\\+ SelectFrame", trees[0]);
            Assert.Matches("stamp0\\s+\\+ StumpImage \\[album_stamp_1\\]\\s+- SelectFrame", trees[0]);
            // Two SetStamp calls followed by one undo leave one clone. Redo brings back the second
            // one, and closing the editor removes both.
            Assert.Single(Regex.Matches(trees[1], "\\+ stampBase\\(Clone\\) \\[album_stamp_2\\]"));
            Assert.Equal(2, Regex.Matches(trees[2], "\\+ stampBase\\(Clone\\)").Count);
            Assert.DoesNotContain("(Clone)", trees[3]);
            Assert.Contains("+ pageLabel \"0/0\"", trees[3]);
            // Deleting the photo also removes its PNG from the CatRoom folder, and the page label
            // drops to 0/0.
            Assert.Empty(Photos(game));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheEventTopGivesTheStartRewardAndItsRuleRewardsAndDrawWork()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, true);
            // ClickNext is sent three times and ClickPrev once, so the rule's page label is dumped
            // at its last page and again one page back.
            string output = Play(game, "frames 10", "send EventManager OpenEventTop", "frames 20", "tree EventManager/topCurrentLabel0",
                "tree EventManager/eventPeriodLabel", "tree EventManager/getIcons", "send EventManager OpenRule", "send EventManager ClickNext",
                "send EventManager ClickNext", "send EventManager ClickNext", "tree EventManager/rulePageLabel", "send EventManager ClickPrev",
                "tree EventManager/rulePageLabel", "send EventManager OpenReward", "send EventManager ClickRewardTab 2", "tree EventManager/rewardTabs",
                "send EventManager StartGachaAnimation", "frames 150", "tree EventManager/presentTitleLabel", "tree EventManager/recipeTitleLabel",
                "send EventManager OpenRanking", "frames 20", "send EventManager CloseTelop", "frames 2");
            Assert.Contains("+ topCurrentLabel0 \"0\"", output);
            Assert.Contains("+ eventPeriodLabel \"Rewards until", output);
            // The reward for 0 points is given on the first open: the recipe of tomato stew.
            Assert.Matches("getSpriteBase\\(Clone\\) \\[item_23\\]\\s+\\+ VolumeLabel \"x1\"\\s+\\+ NameLabel \"Tomato stew\"", output);
            // The rule stops at its last page and goes back one.
            Assert.Contains("+ rulePageLabel \"3/3\"", output);
            Assert.Contains("+ rulePageLabel \"2/3\"", output);
            // After ClickRewardTab 2, the ranking scroll and the point filter are active, and the
            // point scroll and the ranking filter are inactive.
            Assert.Matches("- pointScroll\\s+\\+ rankingScroll\\s+\\+ pointFilter\\s+- rankingFilter", output);
            // A draw gives either a material or a dish to cook.
            Assert.Matches("(presentTitleLabel \"You got|recipeTitleLabel \"[^\"])", output);
            // Two GetRank requests are expected over the whole run, and at least one GetEvent.
            Assert.Equal(2, Sent(game, "/Event/GetRank").Length);
            Assert.NotEmpty(Sent(game, "/Event/GetEvent"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheRoomsCameraSavesTheScreenAndOffersItToShareWithoutTheAlbumsReward()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, ("AlbumManager.IsReward", 1));
            // The camera button's own share button is pressed here instead of the album's, and no
            // FinishShare is sent.
            string output = Play(game, "send AlbumManager/screenShotButton OnClick", "frames 10", "tree AlbumManager/screenShotButton",
                "send AlbumManager/screenShotButton/screenShotShareButton OnClick", "frames 10", "tree CityHeader/diamondNum");
            Assert.Single(Photos(game));
            // The dump of the camera button shows its screenshot window active.
            Assert.Matches("screenShotWindow\\s+\\+ window", output);
            Assert.Contains("+ textMesh \"Look at my cat room!", output);
            Assert.Contains("+ screenShotShareButtonLabel \"Share\"", output);
            Assert.Contains("http://share.example/UK/S/android", game.Log);
            Assert.Equal("105", Sent(game, "/history/insertUserAction").Single().Field("action_category"));
            // The diamonds stay at 20 although the reward pref starts at 1: this share path grants
            // no album reward.
            Assert.Contains("+ diamondNum \"20\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheEventDishCountsBringsAVisitorToServeAndADrawnOrderIsCookedForDiamonds()
    {
        using (GameProcess game = new GameProcess())
        {
            // Kitchen 98 is made to hold 3 of dish 43, and the saved visitor counters are set to 2
            // occurrences and 1 collection.
            Cook(game, 98, 43, 3, ("eventVisitorOccurrenceNum", 2), ("eventVisitorCollectCount", 1));
            string output = Play(game, "send CreateFurniture/maker98_1 FurnitureTap", "frames 30", "tree EventManager/telopLabel",
                "send EventManager StartGachaAnimation", "frames 150", "tree EventManager/recipeTitleLabel", "send EventManager CheckCreate", "frames 5",
                "tree EventManager/needDiamondLabel", "send EventManager CreateByDiamond", "frames 5", "tree CreateFurniture/maker98_1/timeLabel",
                "send EventManager OpenEventTop", "frames 20", "tree EventManager/visitorNeedLabel", "send EventManager ClickRespond", "frames 20",
                "tree EventManager/getPointLabel", "tree EventManager/visitorPossesionLabel", "send EventManager ClickJump", "frames 5", "tree EventManager/topWindow");
            // Three dishes of the event count three (the top then gives the rewards up to three), and
            // the second collection since the last visitor, with three dishes in hand, calls one.
            ReceivedRequest create = Sent(game, "/Event/CreateEventVisitor").Single();
            // Comparing a tuple gives one assertion that reports both fields on failure.
            Assert.Equal(("3", "2"), (create.Field("possesion"), create.Field("collectCount")));
            Assert.Contains("+ telopLabel \"A visitor has come!\"", output);
            Assert.Equal("3 1_1,2_1,3_1", Progress(game));
            // The drawn order (its size is the draw's) lacks materials: diamonds pay for them, and the
            // kitchen cooks the whole order, 300 s a dish.
            int dishes = int.Parse(Regex.Match(output, "recipeTitleLabel \"Recipe No\\.(\\d+) unlocked!\"").Groups[1].Value);
            int paid = int.Parse(Regex.Match(output, "needDiamondLabel \"x(\\d+)\"").Groups[1].Value);
            // Paid is checked to lie between 1 and 20, and the saved diamonds must equal 20 minus
            // paid, so the diamonds are expected to start at 20 here.
            Assert.InRange(paid, 1, 20);
            Assert.Equal((20 - paid).ToString(), Saved(game, "diamondPoint"));
            // At 300 s a dish the full time is dishes × 5 minutes; after the 5 frames the label
            // shows one second less, as minutes − 1 and 59 seconds.
            Assert.Contains("+ timeLabel \"00:" + (dishes * 5 - 1).ToString("D2") + ":59\"", output);
            Assert.Equal(dishes + " " + dishes * 300 + " 43", Kitchen(game, 98));
            ReceivedRequest log = Sent(game, "/history/insertUserItems").Single();
            // Select(log.Field) maps the five field names to their values, so one string is
            // compared: the category, app_type holding the dish id 43, item_id holding the order
            // size, then the coins before and after.
            Assert.Equal("103 43 " + dishes + " " + paid + " " + (20 - paid), string.Join(" ", new[] { "item_category", "app_type", "item_id", "coin_before", "coin_after" }.Select(log.Field)));
            // The visitor wants three and takes them for ten points; the jump closes the top.
            Assert.Contains("+ visitorNeedLabel \"Needs 3 more\"", output);
            // The finish request's id must equal the number right after a leading 1 in the
            // valueList of the create response.
            Assert.Equal(Regex.Match(create.Response, "\"valueList\":\\[1,(\\d+)").Groups[1].Value, Sent(game, "/Event/FinishEventVisitor").Single().Field("id"));
            Assert.Contains("+ getPointLabel \"10pt\"", output);
            Assert.Contains("+ visitorPossesionLabel \"0\"", output);
            // After ClickJump the top's window is inactive.
            Assert.Matches("\\+ topWindow\\s+- window", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void OtherDishesCountNothingAndNeitherShortDiamondsNorShortDishesAreAccepted()
    {
        using (GameProcess game = new GameProcess())
        {
            // A visitor wanting three is here; three carrot soups, which count nothing, are made; no diamonds.
            Cook(game, 97, 21, 3, ("diamondPoint", 0), ("eventVisitorTblId", 7), ("eventVisitorNeedNum", 3));
            string output = Play(game, "send CreateFurniture/maker97_1 FurnitureTap", "frames 30", "send EventManager StartGachaAnimation", "frames 150",
                "send EventManager CheckCreate", "frames 5", "tree DiamondShop/messageWindow", "send EventManager CreateByDiamond", "frames 5",
                "tree DiamondShop/messageWindow", "send EventManager ClickRespond", "frames 20", "tree EventManager/failureWindow");
            // A single space means the progress row exists with both joined columns empty, so
            // nothing was counted.
            Assert.Equal(" ", Progress(game));
            // The order is not cooked: the diamond shop opens instead.
            Assert.Equal(new[] { "-", "+" }, Regex.Matches(output, "messageWindow\\s+([+-]) window").Select(m => m.Groups[1].Value));
            Assert.Equal("0", Saved(game, "diamondPoint"));
            // The row reads count 0, time 300 and dish 0: no order was started.
            Assert.Equal("0 300 0", Kitchen(game, 97));
            Assert.Empty(Sent(game, "/history/insertUserItems"));
            // The visitor is told there are too few, and the server is not asked.
            Assert.Matches("failureWindow\\s+\\+ window", output);
            // No FinishEventVisitor request is sent at all, only the failure window.
            Assert.Empty(Sent(game, "/Event/FinishEventVisitor"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheEventTutorialCooksAndPlantsThenCountsAsDoneBackInTheRoom()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game);
            string output = Play(game, "frames 10", "send EventManager OpenEventTop", "frames 60", "scene", "tree EventTutorialManager/messageLabel",
                "send Kitchen FurnitureTap", "frames 5", "tree EventTutorialManager/messageLabel", "send RecipeWindow/recipeItemBase(Clone)[0] SetCreateFood",
                "send RecipeWindow CheckMaterial", "send RecipeWindow CreateByDiamond", "frames 5", "send Kitchen Shortening", "send ShorterWorkingWindow ClickOk",
                "frames 5", "send Kitchen FurnitureTap", "frames 5", "tree EventTutorialManager/messageLabel", "send Planter FurnitureTap",
                "send SelectVegetables/selectVegetablesButtonBase(Clone) OnClick", "send SelectVegetables StartPlant", "frames 5", "send Planter Shortening",
                "send ShorterWorkingWindow ClickOk", "frames 5", "send Planter FurnitureTap", "frames 5", "tree EventTutorialManager/getWindow/itemBase(Clone)",
                "send EventTutorialManager/getWindow Close", "frames 90", "scene", "send EventManager OpenEventTop", "frames 20", "scene", "tree EventManager/topCurrentLabel0");
            // The scene lines give the tutorial scene and then the room twice: the first open
            // leads into the tutorial, its end returns to the room, and the second open stays
            // there.
            Assert.Equal(new[] { "EventTutorial", "Cage", "Cage" }, output.Split('\n').Where(l => l == "EventTutorial" || l == "Cage"));
            Assert.Equal(new[] { "Let's cook something.", "Choose a dish to cook.", "Tap the planter." },
                Regex.Matches(output, "messageLabel \"([^\"]*)\"").Select(m => m.Groups[1].Value));
            // The tutorial's reward window lists one diamond.
            Assert.Matches("itemSprite \\[diamond\\]\\s+\\+ nameLabel \"diamonds\"\\s+\\+ volumeLabel \"x1\"", output);
            Assert.Equal(("1", "1"), (Saved(game, "eventTutorialId"), Saved(game, "eventTutorialPhase")));
            // The tutorial's dish was the event's: the top, now open, counts it.
            Assert.Contains("+ topCurrentLabel0 \"1\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
