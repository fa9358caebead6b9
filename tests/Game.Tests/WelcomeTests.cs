/*
 * Plays the room's welcome flows end to end through GameProcess command scripts. It checks three
 * kinds of result: the printed object tree, the saved data, and the requests game.Server received.
 * The saved data is SaveData.xml read as text, user.bytes queried with SQLite, and
 * playerprefs.json. Several tests call Run twice on one GameProcess, starting again from the title
 * over the files the first run left, which is how keeping state across a restart is checked. One
 * test builds a LoginBonus EventBonus directly to check how its rewards are read.
 */
using System.IO;
using System.Linq;
using Xunit;

// What greets the player in the room: the login bonus, the news, the presents, the
// tutorial and the help, the settings — from the title, through the game's own flow.
public class WelcomeTests
{
    /// <summary>
    /// Every scripted run in these tests begins with this touch, followed by frames so the room has
    /// time to come up.
    /// </summary>
    const string Start = "send TitleManager TouchToStart";
    // A new player's first step in the room: a name, typed and confirmed.
    const string Name = "send NameInputWindow/inputName Insert Tama", Named = "send NameInputWindow SaveUserName";

    // A player past the tutorial and the first week's gifts, as their save file holds it.
    static void Returning(GameProcess game, int totalLoginDay)
    {
        // The data folder is created first so the write cannot fail on a missing directory.
        // Writing the save before Run makes the game start from this player rather than a new one.
        Directory.CreateDirectory(Path.GetDirectoryName(game.DataFile("SaveData.xml")));
        // tutorial 30 is the value the skip test reads back once the tutorial is over, so this
        // player starts past it. coinNum 1000 is the base the login bonus test adds to.
        File.WriteAllText(game.DataFile("SaveData.xml"), "<SaveFile><data><tutorial>30</tutorial><coinNum>1000</coinNum><diamondPoint>20</diamondPoint>"
            + "<totalLoginDay>" + totalLoginDay + "</totalLoginDay><continueLoginTotal>4</continueLoginTotal><beginnerLoginBonus>7</beginnerLoginBonus></data></SaveFile>");
    }

    /// <summary>
    /// Reads a field by plain string search rather than an XML parser, taking only the first tag of
    /// that name.
    /// </summary>
    static string Saved(GameProcess game, string field)
    {
        string xml = File.ReadAllText(game.DataFile("SaveData.xml"));
        // The start lies just past the opening tag: its index plus the name's length plus the two
        // angle brackets. The value runs to the next '<'. Example: for coinNum in
        // <coinNum>1100</coinNum>, at lands on the '1' and Saved returns "1100".
        int at = xml.IndexOf("<" + field + ">") + field.Length + 2;
        return xml.Substring(at, xml.IndexOf('<', at) - at);
    }

    static int Rows(GameProcess game, string sql, params object[] args)
    {
        // Opens the game's user.bytes directly and binds the ? placeholders from args; the using
        // block closes the connection after the single scalar result is read.
        using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(game.DataFile("user.bytes")))
            return db.ExecuteScalar<int>(sql, args);
    }

    /// <summary>
    /// Counts every request on the path, whatever its status, so a refused repeat would count as
    /// well.
    /// </summary>
    static int Count(GameProcess game, string path) { return game.Server.Received.Count(r => r.Path == path); }

    [Fact]
    public void LoginBonusGivesTheDaysCoinsAndTheEventsRewardOnceADay()
    {
        using (GameProcess game = new GameProcess())
        {
            Returning(game, 9);
            // The first FinishClose moves from the day's bonus to the event window, and the second
            // from the event window to the news list. The frames after each give the next window
            // time to open.
            string output = game.Run(Start, "frames 90", "tree LoginBonus", "send LoginBonus FinishClose", "frames 30",
                "tree LoginBonus/eventTitleLabel0", "tree LoginBonus/eventItemLabel", "send LoginBonus FinishClose", "frames 30", "tree NewsManager/_listWindow");
            // Worked numbers: the save holds 9 total days, so this login shows 10.
            Assert.Contains("+ totalLabel \"Total logins: 10 days\"", output);
            Assert.Contains("+ continueLabel \"Login streak: 1 days\"", output);
            Assert.Contains("+ itemLabel \"You got coins x100!\"", output);
            // bonus_0_0 is the day just taken, with a frame and a check; bonus_2_0 is a later day
            // with an empty frame and no check.
            Assert.Contains("+ bonus_0_0\n    + icon [coin]\n    + frame [login_bonus_frame_2]\n    + check", output.Replace("\r", ""));
            Assert.Contains("+ bonus_2_0\n    + icon [diamond]\n    + frame []\n    - check", output.Replace("\r", ""));
            // 1000 coins from the save plus the day's 100 gives 1100, and totalLoginDay goes from
            // 9 to 10.
            Assert.Equal("1100", Saved(game, "coinNum"));
            Assert.Equal("10", Saved(game, "totalLoginDay"));
            // The event's first-day reward, then the news list once the last window is closed.
            Assert.Contains("+ eventTitleLabel0 \"First week\"", output);
            Assert.Contains("+ eventItemLabel \"You got coins x100!\"", output);
            Assert.Contains("+ _listWindow\n  + window\n    + newsScroll", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);

            // The same day again: the server says no bonus, and nothing is added.
            output = game.Run(Start, "frames 90", "tree LoginBonus/loginBonusPanel");
            Assert.Contains("- loginBonusPanel", output);
            // Last picks this second run's checkUtil response, since the first run's request is
            // also in Received.
            Assert.Contains("\"bonus_flg\":0", game.Server.Received.Last(r => r.Path == "/user/checkUtil").Response);
            Assert.Equal("1100", Saved(game, "coinNum"));
            Assert.Equal("10", Saved(game, "totalLoginDay"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void NewPlayerSkipsTheTutorialAndGetsTheFirstDaysGift()
    {
        using (GameProcess game = new GameProcess())
        {
            // Order of the script: name the new player, read two message steps with NextData,
            // close the step's paper with EndPaper, then open the skip confirmation and confirm
            // it. The tree of skipConfirmationWindow/window after 10 frames is the '+ window' line
            // that ends the first expected block.
            string output = game.Run(Start, "frames 60", Name, Named, "frames 30", "tree CityTutorial/messageLabel", "send CityTutorial NextData", "tree CityTutorial/messageLabel",
                "send CityTutorial NextData", "tree CityTutorial/paperTutorial", "send CityTutorial EndPaper", "tree CityTutorial/messageLabel", "send CityTutorial OpenSkipConfirmation", "frames 10", "tree CityTutorial/skipConfirmationWindow/window",
                "send CityTutorial SkipTutorial", "frames 120", "scene", "tree CityTutorial/window", "tree LoginBonus/beginnerDay0",
                "tree LoginBonus/beginnerItemSprite", "tree LoginBonus/beginnerItemLabel", "send LoginBonus FinishBeginnerClose", "frames 10", "tree LoginBonus/beginnerImageWindow/window");
            // The steps move on by a tap and by closing a step's paper; the skip asks first.
            Assert.Contains("+ messageLabel \"Welcome to your cat room!\"\n+ messageLabel \"A cat has an order for you. Tap here.\"\n+ paperTutorial\n"
                + "+ messageLabel \"Let's fulfil this order.\"\n+ window", output.Replace("\r", ""));
            // Skipped: the room again with the tutorial's kitchen and diamonds, and the tutorial gone.
            Assert.Contains("\nCage\n- window", output.Replace("\r", ""));
            Assert.Equal("30", Saved(game, "tutorial"));
            Assert.Equal("20", Saved(game, "diamondPoint"));
            Assert.Equal("500", Saved(game, "coinNum"));
            // Exactly one row is expected, so a grant made twice during the skip would fail here.
            Assert.Equal(1, Rows(game, "select count(*) from Tbl_User_Item where category_id = ? and item_id = ?", 3, 97));
            // With the tutorial done the login bonus runs: the first week's first gift goes to the box.
            Assert.Contains("+ beginnerDay0\n  + icon [building_289]\n  + frame []\n  + check", output.Replace("\r", ""));
            Assert.Contains("+ beginnerItemSprite [building_289]", output);
            Assert.Contains("+ beginnerItemLabel \"You got Scratching post x1!\"", output);
            // Category 6 item 289 matches the building_289 sprite the beginner window shows, so
            // the gift shown is the one stored.
            Assert.Equal(1, Rows(game, "select count(*) from Tbl_User_Item where category_id = ? and item_id = ?", 6, 289));
            // EndsWith checks the last tree printed, so the beginner image window is open after
            // FinishBeginnerClose and 10 frames.
            Assert.EndsWith("+ window\n", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void APaperOutsideTheTutorialClosedAfterATutorialPaperLeavesTheStepWhereItWas()
    {
        using (GameProcess game = new GameProcess())
        {
            // One EndPaper reaches the third step. Then an album select is opened outside the
            // tutorial and EndPaper is sent again. Both trees must print the same message, so the
            // second EndPaper must not advance the tutorial.
            string output = game.Run(Start, "frames 60", Name, Named, "frames 30", "send CityTutorial NextData", "send CityTutorial NextData",
                "send CityTutorial EndPaper", "tree CityTutorial/messageLabel", "send AlbumManager OpenSelect", "send CityTutorial EndPaper",
                "tree CityTutorial/messageLabel");
            Assert.Equal("+ messageLabel \"Let's fulfil this order.\"\n+ messageLabel \"Let's fulfil this order.\"\n", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void EventBonusGivesTheRewardOfItsDayCountSkippingBrokenEntries()
    {
        // reward_info is a comma-separated list of underscore-separated numbers. Two of its four
        // entries are kept. count 2 picks the second kept entry, 0_-1_3, so the asserts read
        // category 0 and itemNum 3. That makes count one-based and the third number the amount.
        LoginBonus.LoginBonusFlag.EventBonus bonus = new LoginBonus.LoginBonusFlag.EventBonus { reward_info = "1_-1_100,,5_1,0_-1_3", count = 2 };
        Assert.Equal(2, bonus.RewardList.Count);
        Assert.Equal((BuyDiamondWindow.Category)0, bonus.CurrentReward.category);
        Assert.Equal(3, bonus.CurrentReward.itemNum);
        // Past the last day of the event there is nothing more to give.
        Assert.Null(new LoginBonus.LoginBonusFlag.EventBonus { reward_info = "1_-1_100", count = 2 }.CurrentReward);
    }

    [Fact]
    public void NewsListShowsTheItemsAndMarksTheOneReadOnce()
    {
        using (GameProcess game = new GameProcess())
        {
            // The same item is tapped twice, each tap followed by 30 frames, so a second SetRead
            // would have been sent before the tree is printed.
            string output = game.Run(Start, "frames 60", "send NewsManager Open", "frames 30", "send NewsManager/_newsItembase(Clone) OnClick", "frames 30",
                "send NewsManager/_newsItembase(Clone) OnClick", "frames 30", "tree NewsManager", "send NewsManager ClickCheckBox", "tree NewsManager/_checkMarkObject",
                "send NewsManager OpenStore");
            string tree = output.Replace("\r", "");
            // Both taps reach the New furniture item, which shows read, while Welcome keeps its
            // unread mark.
            Assert.Contains("+ _newsItembase(Clone)\n    + titleLabel \"New furniture\"\n    - unreadObject", tree);
            Assert.Contains("+ _newsItembase(Clone)\n    + titleLabel \"Welcome\"\n    + unreadObject", tree);
            Assert.Contains("+ _detailWindow\n    + window", tree);
            Assert.Contains("+ _titleLabel \"New furniture\"\n  + _textLabel \"New furniture is in the shop.\"", tree);
            Assert.Contains("- _checkMarkObject", tree);
            Assert.Contains("OpenURL market://details?id=", tree);
            // Read once on the server; the second tap only opens the detail again.
            Assert.Equal(1, Count(game, "/News/SetRead"));
            // The read request carries the item's id in its mstId field; Single also fails if more
            // than one SetRead was sent.
            Assert.Equal("1", game.Server.Received.Single(r => r.Path == "/News/SetRead").Field("mstId"));
            Assert.DoesNotContain("Exception", game.Log);

            // After a restart the read state is loaded again, so the item still has no unread
            // mark.
            output = game.Run(Start, "frames 60", "send NewsManager Open", "frames 30", "tree NewsManager");
            Assert.Contains("+ _newsItembase(Clone)\n    + titleLabel \"New furniture\"\n    - unreadObject", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void PresentIsTakenOnceAndThenListedInTheHistory()
    {
        using (GameProcess game = new GameProcess())
        {
            // The present is claimed twice in a row, then GetHistory switches the list to the
            // presents already taken.
            string output = game.Run(Start, "frames 60", "send GiftWinodw ClickOpenButton", "frames 30", "tree GiftWinodw",
                "send GiftWinodw/indexOriginal(Clone) OnClick", "frames 30", "send GiftWinodw/indexOriginal(Clone) OnClick", "frames 30",
                "tree GiftWinodw/indexOriginal(Clone)", "send GiftWinodw GetHistory", "frames 30", "tree GiftWinodw");
            string tree = output.Replace("\r", "");
            Assert.Contains("+ indexOriginal(Clone)\n    + getButton\n      + label \"Receive\"\n    + textLabel \"A welcome gift\"", tree);
            Assert.Contains("+ textLabel \"Three hearts to start\"", tree);
            Assert.Contains("+ indexOriginal(Clone)\n  + textLabel \"A welcome gift\"", tree);
            // In the history the entry has an empty insert time. Only the start of the get time is
            // matched, so the assert does not depend on the exact time.
            Assert.Contains("+ indexOriginal(Clone)\n    + textLabel \"A welcome gift\"\n    + insertTimeLabel \"\"\n    + getTimeLabel \"2", tree);
            // Taken once; the second claim is refused and grants nothing.
            Assert.Equal(new[] { 200, 400 }, game.Server.Received.Where(r => r.Path == "/user/requestPresentItem").Select(r => r.Status));
            Assert.DoesNotContain("Exception", game.Log);

            // After a restart the taken present is gone from the list, while the other present
            // stays.
            output = game.Run(Start, "frames 60", "send GiftWinodw ClickOpenButton", "frames 30", "tree GiftWinodw");
            Assert.DoesNotContain("A welcome gift", output);
            Assert.Contains("+ textLabel \"Three hearts to start\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void HelpPagesTurnWithinEachTabAndTheTabKeepsItsPage()
    {
        using (GameProcess game = new GameProcess())
        {
            // Trace: tab 0 opens at 1/4, and two NextPaper calls reach 3/4. Tab 1 opens at 1/4,
            // and PrevPaper stays there. Back on tab 0 the label shows 3/4 again. ChangeHelp 9
            // leaves 3/4. Two more NextPaper calls stop at 4/4, where nextPaperButton hides and
            // endObject shows. The compare cuts the output at the first '    + uiPanel' line, so
            // only what comes before it is held fixed.
            string output = game.Run(Start, "frames 60", "send HelpManager OpenHelp", "tree HelpManager/pageIndexLabel", "tree HelpManager/prevPaperButton",
                "send HelpManager NextPaper", "send HelpManager NextPaper", "tree HelpManager/pageIndexLabel",
                "send HelpManager ChangeHelp 1", "tree HelpManager/pageIndexLabel", "send HelpManager PrevPaper", "tree HelpManager/pageIndexLabel",
                "send HelpManager ChangeHelp 0", "tree HelpManager/pageIndexLabel", "send HelpManager ChangeHelp 9", "tree HelpManager/pageIndexLabel",
                "send HelpManager NextPaper", "send HelpManager NextPaper", "tree HelpManager/pageIndexLabel", "tree HelpManager/nextPaperButton",
                "tree HelpManager/endObject", "send HelpManager EndPaper", "tree HelpManager/helpPaper");
            // The paper, hidden for good once a page's image is missing, stays up through every page turned.
            Assert.Equal("+ pageIndexLabel \"1/4\"\n- prevPaperButton []\n+ pageIndexLabel \"3/4\"\n+ pageIndexLabel \"1/4\"\n+ pageIndexLabel \"1/4\"\n"
                + "+ pageIndexLabel \"3/4\"\n+ pageIndexLabel \"3/4\"\n+ pageIndexLabel \"4/4\"\n- nextPaperButton []\n+ endObject\n- helpPaper\n  + paper\n", output.Replace("\r", "").Split("    + uiPanel")[0]);
            // Closing the help with EndPaper leaves HelpFlagKey at 1 in the player prefs file.
            Assert.Contains("\"HelpFlagKey\": 1", File.ReadAllText(game.DataFile("playerprefs.json")));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void SettingsAreKeptAcrossARestart()
    {
        using (GameProcess game = new GameProcess())
        {
            // Invalid inputs are mixed in: ChangeSEVolume loud and ClickLanguage Klingon must
            // leave the 0.5 volume and the language as they were. The last frames 60 let the
            // switch to Japanese bring the room back, which the closing scene line prints as Cage.
            string output = game.Run(Start, "frames 60", "send SettingWindow Open", "frames 10", "tree SettingWindow/bgmMuteCheck", "tree SettingWindow/languageLabel",
                "send SettingWindow ClickMuteBGM", "send SettingWindow ClickMuteSE", "send SettingWindow ChangeBGMVolume 0.25", "send SettingWindow ChangeSEVolume 0.5",
                "send SettingWindow ChangeSEVolume loud", "send SettingWindow ClickLanguage Klingon", "send SettingWindow ClickLanguage Japanese", "frames 60", "scene");
            Assert.Equal("- bgmMuteCheck\n+ languageLabel \"English\"\nCage\n", output.Replace("\r", ""));
            // The mute flags are kept in SaveData.xml and the volumes in playerprefs.json, so both
            // files are checked.
            Assert.Equal("true", Saved(game, "muteFlag"));
            Assert.Equal("true", Saved(game, "muteSEFlag"));
            string prefs = File.ReadAllText(game.DataFile("playerprefs.json"));
            Assert.Contains("\"AllBGMVolumeSaveKey\": 0.25", prefs);
            Assert.Contains("\"AllSEVolumeSaveKey\": 0.5", prefs);
            Assert.DoesNotContain("Exception", game.Log);

            // The room now speaks Japanese, and the settings read back what was chosen.
            output = game.Run(Start, "frames 60", Name, Named, "frames 30", "tree CityTutorial/messageLabel", "send SettingWindow Open", "frames 10", "tree SettingWindow/bgmMuteCheck",
                "tree SettingWindow/seMuteCheck", "tree SettingWindow/languageLabel");
            Assert.Equal("+ messageLabel \"ねこ部屋へようこそ！\"\n+ bgmMuteCheck\n+ seMuteCheck\n+ languageLabel \"Japanese\"\n", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
