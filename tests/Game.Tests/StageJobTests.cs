using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The puzzle stage's jobs from the room: played with the player's own commands,
// from the room's footer through the ready window to the board and the result.
public class StageJobTests
{
    static readonly string[] ToStage = { "send TitleManager TouchToStart", "frames 60", "send CityFooter StageStart", "frames 60" };

    static string[] With(params string[] commands) { return ToStage.Concat(commands).ToArray(); }

    // A tap on every cell of the board, row by row, a few times over: a lone block is refused
    // (no touch spent), a group is released, until the touches run out.
    static IEnumerable<string> TapsUntilTheTouchesRunOut()
    {
        for (int pass = 0; pass < 5; pass++)
            for (int i = 1; i <= 9; i++)
                for (int j = 0; j <= 8; j++)
                {
                    yield return "send BlockManager/Block" + i + "_" + j + " OnClick";
                    yield return "frames 1";
                }
    }

    // The state a player has in the save, written between two runs (the second run is a restart).
    static void Save(GameProcess game, params string[] tagsAndValues)
    {
        string file = game.DataFile("SaveData.xml");
        string xml = File.ReadAllText(file);
        for (int i = 0; i < tagsAndValues.Length; i += 2)
        {
            string tag = tagsAndValues[i];
            xml = new Regex("<" + tag + "\\s*/>|<" + tag + ">.*?</" + tag + ">", RegexOptions.Singleline)
                .Replace(xml, "<" + tag + ">" + tagsAndValues[i + 1] + "</" + tag + ">", 1);
        }
        File.WriteAllText(file, xml);
    }

    static string Tag(GameProcess game, string tag)
    {
        return Regex.Match(File.ReadAllText(game.DataFile("SaveData.xml")), "<" + tag + ">(.*?)</" + tag + ">", RegexOptions.Singleline).Groups[1].Value;
    }

    static string Stars(params int[] stars) { return string.Concat(stars.Select(s => "<int>" + s + "</int>")); }

    static void Contains(string output, params string[] lines)
    {
        foreach (string line in lines) Assert.Contains(line, output);
    }

    [Fact]
    public void AStageIsPlayedWithABoughtBoosterToItsResultAndItsStarsAreKept()
    {
        using (GameProcess game = new GameProcess())
        {
            List<string> commands = new List<string>(With("send ReadyWindow UseItem SameColorRelease", "frames 2", "tree ReadyWindow/itemHelpLabel",
                "send ReadyWindow Play", "frames 10", "tree BlockManager", "tree CityHeader/diamondNum", "tree ReadyWindow/messageWindow", "tree MissionWindow/window"));
            commands.AddRange(TapsUntilTheTouchesRunOut());
            commands.AddRange(new[] { "frames 60", "tree BlockManager/restTouch", "tree Score", "tree ResultWindow" });
            string output = game.Run(commands.ToArray()).Replace("\r", "");

            Assert.DoesNotContain("Exception", game.Log);
            // The rainbow was bought with 10 of the 20 diamonds and put on the board.
            Contains(output, "+ itemHelpLabel \"Buys one rainbow.\"", "[block_30_1]", "+ diamondNum \"10\"", "+ messageWindow\n  - window");
            // Stage 1 is a tutorial stage: its goals are not shown on the first play.
            Contains(output, "+ window\n  - window");
            Contains(output, "+ restTouch \"0\"", "+ ResultWindow\n");
            int score = int.Parse(Regex.Match(output, "\\+ scoreLabel \"(\\d+)\"").Groups[1].Value);
            Assert.True(score >= 300);
            int stars = score >= 2000 ? 3 : score >= 1200 ? 2 : 1;
            Assert.Equal("4", Tag(game, "chancePoint"));
            Assert.Equal("0", Tag(game, "rainbowPoint"));
            Assert.Equal(Stars(stars), Regex.Replace(Tag(game, "stageStars"), "\\s", ""));
            using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(game.DataFile("user.bytes")))
                Assert.Equal(stars, db.ExecuteScalar<int>("SELECT Stage_Data FROM Tbl_Stage WHERE Game_Mode = ? AND Stage_Id = ?", (int)ORMAccessMst.StageCategory.Normal, 1));
        }
    }

    [Fact]
    public void ThePlayerChoosesAnOldStageOrTheChallengeStageBeforePlaying()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Run("send TitleManager TouchToStart", "frames 30");
            // Eleven stages played; the challenge stage is picked at the start when its timer is out.
            Save(game, "stageStars", Stars(3, 3, 3, 3, 3, 3, 3, 3, 1, 2, 3), "challengeStageTimer", "0");
            string output = game.Run(With("tree ReadyWindow", "send ReadyWindow OldMoveRight", "tree ReadyWindow/oldStageNum",
                "send ReadyWindow SetOldStage", "tree ReadyWindow/stageNum", "send ReadyWindow SetOldStage", "tree ReadyWindow/stageNum",
                "send ReadyWindow SetChallengeStage", "tree ReadyWindow/stageNum", "tree ReadyWindow/challengeReturnButton",
                "send ReadyWindow Play", "frames 2", "tree BlockManager/restTouch", "tree MissionWindow/window")).Replace("\r", "");

            Assert.DoesNotContain("Exception", game.Log);
            Contains(output, "+ stageNum \"Stage:12\"", "+ oldStageNum \"Stage9\"", "+ challengeNewStageNum \"Stage11\"", "+ oldMoveRightButton");
            string after = output.Substring(output.IndexOf("- challengeReturnButton"));
            Assert.Matches("\\+ oldStageNum \"Stage10\"\n\\+ stageNum \"Stage:10\"\n\\+ stageNum \"Stage:12\"\n\\+ stageNum \"Stage:11\"\n\\+ challengeReturnButton", after);
            // Stage 11 is played (26 touches) and, past the tutorial stages, its goals are shown.
            Contains(after, "+ restTouch \"26\"", "+ textMesh \"Reach the target score.\"");
        }
    }

    [Fact]
    public void AChallengeStageBeyondThePlayedStagesStillOpensTheReadyWindow()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Run("send TitleManager TouchToStart", "frames 30");
            // Three stages played, yet the saved challenge stage (as a restore from the server can leave it) is stage 11.
            Save(game, "stageStars", Stars(3, 3, 3), "challengeStageId", "11", "challengeStageTimer", "3600");
            string output = game.Run(With("tree ReadyWindow/challengeNewStageNum")).Replace("\r", "");

            Assert.DoesNotContain("Exception", game.Log);
            Contains(output, "+ challengeNewStageNum \"Stage11\"");
        }
    }

    [Fact]
    public void WhenTheTimeRunsOutAStageWithItsGoalsNotMetKeepsNoStars()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Run("send TitleManager TouchToStart", "frames 30");
            Save(game, "stageStars", Stars(1, 1));
            // Stage 3 has 60 seconds and goals (a clear block, plates, colours) that no tap is made for.
            string output = game.Run(With("send ReadyWindow EndPaper", "tree ReadyWindow/paperTutorial", "send ReadyWindow Play", "frames 30",
                "tree TimeGauge/restTimeLabel", "tree ResultWindow", "frames 1800", "tree TimeGauge/restTimeLabel", "tree ResultWindow/scoreLabel")).Replace("\r", "");

            Assert.DoesNotContain("Exception", game.Log);
            Contains(output, "- paperTutorial", "+ restTimeLabel \"60\"\n- ResultWindow", "+ restTimeLabel \"0\"\n+ scoreLabel \"0\"");
            Assert.Equal(Stars(1, 1), Regex.Replace(Tag(game, "stageStars"), "\\s", ""));
        }
    }

    [Fact]
    public void WithNoLivesThePlayIsRefusedAndAVideoOrTheShopGivesThemBack()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Run("send TitleManager TouchToStart", "frames 30");
            Save(game, "chancePoint", "0", "lifeVideoTimer", "0");
            List<string> commands = new List<string>(With("send ReadyWindow Play", "frames 30", "tree UnityAdsButton/infoWindow"));
            // The life gauge fills with one video a view; five views give a life.
            for (int i = 0; i < 5; i++) commands.AddRange(new[] { "send UnityAdsButton OnClick", "frames 60" });
            commands.AddRange(new[] { "tree UnityAdsButton/getItemWindow", "send ReadyWindow Play", "frames 30", "tree ReadyWindow/messageWindow",
                "send ReadyWindow BackCage", "frames 60", "scene" });
            string output = game.Run(commands.ToArray()).Replace("\r", "");

            Assert.DoesNotContain("Exception", game.Log);
            Contains(output, "+ infoWindow\n  + window", "+ getItemWindow\n  + window", "+ messageWindow\n  - window", "\nCage\n");
            Assert.Equal(5, game.Server.Received.Count(r => r.Path.EndsWith("/history/insertUserAction") && r.Fields["action_category"] == "700"));
            Assert.Equal("0", Tag(game, "chancePoint"));
            Assert.True(float.Parse(Tag(game, "lifeVideoTimer")) > 1700f);

            // With the video still cooling down, the no-life window opens and buys the full hearts.
            output = game.Run(With("send ReadyWindow Play", "frames 30", "tree NoLifeWindow/noLifeWindow", "send NoLifeWindow Life", "frames 30",
                "tree BuyDiamondWindow/priceLabel", "send BuyDiamondWindow ClickBuy", "frames 30")).Replace("\r", "");
            Assert.DoesNotContain("Exception", game.Log);
            Contains(output, "+ noLifeWindow\n  + window", "+ priceLabel \"5\"");
            Assert.Equal("5", Tag(game, "chancePoint"));
            Assert.Equal("15", Tag(game, "diamondPoint"));
        }
    }

    [Fact]
    public void LivesComeBackEveryHalfHourUpToFive()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Run("send TitleManager TouchToStart", "frames 30");
            // Away 2780 s with 1000 s to the next life: one life at 1000 s, the next 1800 s later, 20 s from now.
            Save(game, "chancePoint", "3", "addChanceTimer", "1000", "logoutTime", (DateTime.Now.Ticks - 2780 * TimeSpan.TicksPerSecond).ToString());
            string output = game.Run("send TitleManager TouchToStart", "frames 60", "tree CityFooter", "frames 900", "tree CityFooter", "frames 300", "tree CityFooter").Replace("\r", "");

            Assert.DoesNotContain("Exception", game.Log);
            Assert.Matches("\\+ lifeNumLabel \"4\"\n  \\+ lifeTimeLabel \"00:[01]\\d\"", output);
            Assert.Equal(2, Regex.Matches(output, "\\+ lifeNumLabel \"5\"\n  \\+ lifeTimeLabel \"FULL\"").Count);
        }
    }

    [Fact]
    public void BoostersReserveDiamondsAndOneTooManyOpensTheShopCheck()
    {
        using (GameProcess game = new GameProcess())
        {
            // 20 diamonds: two boosters at 10 are reserved, the third is refused, an uncheck frees 10.
            string output = game.Run(With("send ReadyWindow UseItem Bomb", "send ReadyWindow UseItem CrossRelease", "send ReadyWindow UseItem SameColorRelease",
                "frames 30", "tree BuyCheckWindow/messageWindow", "tree ReadyWindow/rainbowBlock/checkSprite", "send ReadyWindow UseItem Bomb",
                "send ReadyWindow UseItem SameColorRelease", "tree ReadyWindow/rainbowBlock/checkSprite", "send ReadyWindow Play", "frames 2")).Replace("\r", "");

            Assert.DoesNotContain("Exception", game.Log);
            Contains(output, "+ messageWindow\n  + window", "- checkSprite []\n+ checkSprite []");
            Assert.Equal("0", Tag(game, "diamondPoint"));
        }
    }

    [Fact]
    public void AStageIsSharedWithThePlayersIdAndTheShareIsLoggedOnce()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Run(With("send StageShareButton OnClick", "frames 30", "send StageShareButton OnClick", "frames 30"));

            Assert.DoesNotContain("Exception", game.Log);
            Assert.Equal(2, Regex.Matches(game.Log, "\\[share\\]").Count);
            Assert.Contains("#CatRoom000010001", game.Log);
            Assert.Contains("Android\nhttps://example.com/store/android\n\niOS\nhttps://example.com/store/ios", game.Log.Replace("\r", ""));
            LocalServer.ReceivedRequest share = Assert.Single(game.Server.Received, r => r.Path.EndsWith("/history/insertUserAction"));
            Assert.Equal("201", share.Fields["action_category"]);
            Assert.Equal("0", share.Fields["action_state02"]);
        }
    }
}
