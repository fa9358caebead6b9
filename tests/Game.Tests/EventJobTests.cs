using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using LocalServer;
using Xunit;

// The photo album (capture, stamps, sharing to the shareroom) and the limited-time event.
public class EventJobTests
{
    // A player who has come through the tutorial and has had today's login bonus; the given
    // PlayerPrefs ints are what their earlier days left.
    static void Player(GameProcess game, params (string key, int value)[] prefs)
    {
        Player(game, false, prefs);
    }

    // ... and, when eventTutorial is set, has done the tutorial of the running event (id 1).
    static void Player(GameProcess game, bool eventTutorial, params (string key, int value)[] prefs)
    {
        game.Run("send TitleManager TouchToStart", "frames 60");
        string save = File.ReadAllText(game.DataFile("SaveData.xml"));
        string edited = Regex.Replace(save, "<tutorial>\\d+<", "<tutorial>30<");
        if (eventTutorial) edited = Regex.Replace(Regex.Replace(edited, "<eventTutorialId>\\d+<", "<eventTutorialId>1<"), "<eventTutorialPhase>\\d+<", "<eventTutorialPhase>1<");
        File.WriteAllText(game.DataFile("SaveData.xml"), edited);
        string json = File.ReadAllText(game.DataFile("playerprefs.json"));
        foreach ((string key, int value) in prefs)
            json = json.Replace("\"ints\": {", "\"ints\": {\n    \"" + key + "\": " + value + ",");
        File.WriteAllText(game.DataFile("playerprefs.json"), json);
        using (HttpClient http = new HttpClient())
            http.PostAsync(game.Server.BaseUrl + "/user/checkUtil", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["device_id"] = Regex.Match(save, "<deviceId>(\\w+)<").Groups[1].Value })).Wait();
    }

    static string Play(GameProcess game, params string[] commands)
    {
        return game.Run(new[] { "send TitleManager TouchToStart", "frames 60" }.Concat(commands).ToArray()).Replace("\r", "");
    }

    static ReceivedRequest[] Sent(GameProcess game, string path) { return game.Server.Received.Where(r => r.Path == path).ToArray(); }

    static string Saved(GameProcess game, string field)
    {
        return Regex.Match(File.ReadAllText(game.DataFile("SaveData.xml")), "<" + field + ">([^<]*)<").Groups[1].Value;
    }

    static string[] Photos(GameProcess game)
    {
        string folder = game.DataFile("CatRoom");
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png") : new string[0];
    }

    static readonly string[] Capture = { "send AlbumManager OpenSelect", "frames 5", "send AlbumManager SelectCapture",
        "send AlbumManager SelectCaptureFloor 1", "frames 30" };

    [Fact]
    public void ACapturedFloorIsSavedSharedOnceToTheShareroomAndRewardedOnce()
    {
        using (GameProcess game = new GameProcess())
        {
            Player(game, ("AlbumManager.IsReward", 1));
            string output = Play(game, Capture.Concat(new[] { "tree AlbumManager/shareWindowLabel", "tree CityHeader/diamondNum",
                "send AlbumManager/screenShotShareButton OnClick", "frames 10", "send AlbumManager FinishShare", "frames 10", "tree CityHeader/diamondNum" }).ToArray());
            Assert.Single(Photos(game));
            Assert.Contains("+ shareWindowLabel \"Look at my cat room!", output);
            // The reward is one gem, once; the floor goes to the shareroom once.
            Assert.Equal(new[] { "20", "21" }, Regex.Matches(output, "diamondNum \"(\\d+)\"").Select(m => m.Groups[1].Value));
            Assert.Contains("\"AlbumManager.IsReward\": 0", File.ReadAllText(game.DataFile("playerprefs.json")));
            ReceivedRequest share = Sent(game, "/Shareroom/CreateShareroom").Single();
            Assert.Equal("1", share.Field("floorId"));
            Assert.Contains("1_", share.Field("building"));
            Assert.Equal("105", Sent(game, "/history/insertUserAction").Single().Field("action_category"));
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
            string[] trees = output.Split("+ editView");
            Assert.Contains("+ pageLabel \"1/1\"", trees[0]);
            Assert.Matches("stamp1\\s+\\+ StumpImage \\[album_stamp_2\\]\\s+\\+ SelectFrame", trees[0]);
            Assert.Matches("stamp0\\s+\\+ StumpImage \\[album_stamp_1\\]\\s+- SelectFrame", trees[0]);
            Assert.Single(Regex.Matches(trees[1], "\\+ stampBase\\(Clone\\) \\[album_stamp_2\\]"));
            Assert.Equal(2, Regex.Matches(trees[2], "\\+ stampBase\\(Clone\\)").Count);
            Assert.DoesNotContain("(Clone)", trees[3]);
            Assert.Contains("+ pageLabel \"0/0\"", trees[3]);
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
            Assert.Matches("- pointScroll\\s+\\+ rankingScroll\\s+\\+ pointFilter\\s+- rankingFilter", output);
            // A draw gives either a material or a dish to cook.
            Assert.Matches("(presentTitleLabel \"You got|recipeTitleLabel \"[^\"])", output);
            Assert.Equal(2, Sent(game, "/Event/GetRank").Length);
            Assert.NotEmpty(Sent(game, "/Event/GetEvent"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
