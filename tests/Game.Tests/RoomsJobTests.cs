/*
 * Scenario tests for the scenes reached from the room, each driving a GameProcess by commands
 * after the title tap. Player makes the save with a first run and sets trainingExp to 100. Save
 * and Saved rewrite or read one element of SaveData.xml by regex, and Run returns the output as
 * lines so a test can compare its first lines in order. Request finds the last request the server
 * got for a path, and Cats counts cat rows in the user database. The tests check the printed scene
 * names and trees, the saved fields, the database and the recorded requests.
 */
using System.Linq;
using System.Text.RegularExpressions;
using LocalServer;
using Xunit;

// The other scenes, each from the title as a player reaches it: the nursery (level 2 and up), the
// shared plaza over the engine stand-in's local match, its train, the showroom and the shareroom.
public class RoomsJobTests
{
    /// <summary>
    /// Taps the title and lets 60 frames pass, so the commands that follow begin in the room.
    /// </summary>
    static readonly string[] ToRoom = { "send TitleManager TouchToStart", "frames 60" };

    // A player past level 1 (100 exp is level 2), from a first run that made the save.
    static GameProcess Player()
    {
        GameProcess game = new GameProcess();
        // This first run reaches the room and writes the save that Save then edits.
        Run(game);
        Save(game, "trainingExp", "100");
        return game;
    }

    static void Save(GameProcess game, string field, string value)
    {
        string path = game.DataFile("SaveData.xml");
        // [^<]* takes only the text up to the next tag, so the element's content is replaced
        // whether filled or empty, and every occurrence is replaced. A self-closed <field /> does
        // not match and stays as it was.
        System.IO.File.WriteAllText(path, Regex.Replace(System.IO.File.ReadAllText(path), "<" + field + ">[^<]*<", "<" + field + ">" + value + "<"));
    }

    static string Saved(GameProcess game, string field)
    {
        // Returns the first matching element's text; Groups[1].Value is an empty string when the
        // field is not found.
        return Regex.Match(System.IO.File.ReadAllText(game.DataFile("SaveData.xml")), "<" + field + ">([^<]*)<").Groups[1].Value;
    }

    static string[] Run(GameProcess game, params string[] commands)
    {
        game.Run(ToRoom.Concat(commands).ToArray());
        Assert.DoesNotContain("Exception", game.Log);
        // Returns game.Output rather than the Run result, without carriage returns and split into
        // lines. The title tap prints nothing, so o[0] is the first line the test's own commands
        // printed.
        return game.Output.Replace("\r", "").Split('\n');
    }

    static ReceivedRequest Request(GameProcess game, string path)
    {
        // EndsWith lets callers pass only the tail of a path. LastOrDefault gives the latest
        // match, or null when there is none, which the NotNull checks rely on.
        return game.Server.Received.LastOrDefault(r => r.Path.EndsWith(path));
    }

    static int Cats(GameProcess game, string where)
    {
        // Opens the game's user.bytes after the run. The where text is appended as written, so
        // callers pass it beginning with AND, or pass an empty string for all cats.
        using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(game.DataFile("user.bytes")))
            return db.ExecuteScalar<int>("SELECT COUNT(*) FROM Tbl_User_Item WHERE category_id = ? " + where, (int)ORMAccess.CategoryType.Cat);
    }

    [Fact]
    public void AKittenIsCaredForAndGrowsIntoTheRoom()
    {
        using (GameProcess game = new GameProcess())
        {
            // The first player is below level 2 before the save is edited, so the nursery button
            // is hidden.
            Assert.Equal("- babyroomButton", Run(game, "tree CityHeader/babyroomButton")[0]);
            Save(game, "trainingExp", "100");
            string[] o = Run(game, "tree CityHeader/babyroomButton", "send CityHeader ClickBabyroomButton", "frames 60", "scene",
                "send BabyroomListWindow OpenList", "frames 10", "tree BabyroomListWindow/listWindow/window", "send BabyroomListWindow ClickClose",
                "send BabyroomManager OpenCareSelect", "send BabyroomManager SelectCare 1", "send BabyroomManager OpenCareConfirmation",
                "tree BabyroomManager/careTypeSprite", "send BabyroomManager StartCare", "frames 1810",
                "send CreateBabyroomFurniture/building1_1 FurnitureTap", "frames 5", "tree BabyroomManager/careGaugeLabel0",
                "tree BabyroomManager/timerLabel", "send BabyroomManager/backButton OnClick", "frames 60", "scene");
            // Lines are compared by position: the button, the scene name and the list window, then
            // the care sprite, gauge, timer and the scene after going back.
            Assert.Equal(new[] { "+ babyroomButton", "Babyroom", "+ window" }, o.Take(3));
            Assert.Equal(new[] { "+ careTypeSprite [building_1]", "+ careGaugeLabel0 \"50%\"", "+ timerLabel \"00:00:59\"", "Cage" }, o.Skip(3).Take(4));
            Assert.NotNull(Request(game, "/Babyroom/StartNewBaby"));
            // Starting one care raises babyCareCount from 0 to 1.
            Assert.Equal("1", Saved(game, "babyCareCount"));

            // The server's table: two cares a minute apart, so with the wait over the last care goes out of the door.
            Save(game, "babyRestTime", "0");
            o = Run(game, "send CityHeader ClickBabyroomButton", "frames 60", "send BabyroomManager OpenCareSelect", "send BabyroomManager SelectCare 5",
                "send BabyroomManager OpenCareConfirmation", "tree BabyroomManager/careTypeSprite", "send BabyroomManager StartCare", "frames 1810",
                "send BabyroomManager OpenCareSelect", "frames 30", "tree BabyroomManager/finishCareWindow/window", "tree BabyroomManager/animalIcon0",
                "send BabyroomManager OpenSelectSize", "send BabyroomManager SelectSize 2", "tree BabyroomManager/selectSizeFrame1",
                "send BabyroomManager DecideSize", "frames 90", "scene");
            Assert.Equal(new[] { "+ careTypeSprite [door]", "+ window", "+ animalIcon0 [cat_1]", "+ selectSizeFrame1", "Cage" }, o.Take(5));
            Assert.NotNull(Request(game, "/Babyroom/FinishBabyCare"));
            // After the finish, the baby and care counters are back to 0 and the database holds
            // exactly one cat of item 1 with state05 2.
            Assert.Equal("0", Saved(game, "babyId"));
            Assert.Equal("0", Saved(game, "babyCareCount"));
            Assert.Equal(1, Cats(game, "AND item_id = 1 AND state05 = 2"));
        }
    }

    [Fact]
    public void ARefusedFinishShowsTheErrorAndTheNextBabyIsAKindNotRaised()
    {
        using (GameProcess game = Player())
        {
            // The save says the cares are done, but this server never started that baby.
            Save(game, "babyId", "1");
            Save(game, "babyCount", "1");
            Save(game, "babyCareCount", "3");
            string[] o = Run(game, "send CityHeader ClickBabyroomButton", "frames 60", "tree BabyroomManager/errorWindow/window",
                "tree BabyroomManager/finishCareWindow/window");
            Assert.Equal(new[] { "+ window", "- window" }, o.Take(2));
            // Cats with no extra filter counts every cat row, which must still be exactly one.
            Assert.Equal(1, Cats(game, ""));

            // A kitten raised before (kind 2, grown) locks its kind: of kind 1 and another kind 2, only kind 1 can be the next.
            Save(game, "babyId", "0");
            Save(game, "babyCareCount", "0");
            using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(game.DataFile("user.bytes")))
            {
                // Two kind-2 rows with use flag Get are written straight into the database the
                // game reads next; they differ only in state03 and state05.
                string insert = "INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, state03, state05) VALUES (?, ?, ?, ?, ?)";
                db.Execute(insert, (int)ORMAccess.CategoryType.Cat, 2, (int)ORMAccess.UseFlagType.Get, 1, 1);
                db.Execute(insert, (int)ORMAccess.CategoryType.Cat, 2, (int)ORMAccess.UseFlagType.Get, 2, 0);
            }
            o = Run(game, "send CityHeader ClickBabyroomButton", "frames 60", "tree BabyroomListWindow/newBabyObject", "tree BabyroomListWindow",
                "send BabyroomListWindow/babyroomListItemBase(Clone) SelectAnimal", "tree BabyroomListWindow/selectAnimalSprite",
                "send BabyroomListWindow DecideNextBaby", "frames 30", "tree BabyroomManager/careGaugeLabel0", "send BabyroomManager/backButton OnClick", "frames 60");
            Assert.Equal("+ newBabyObject", o[0]);
            string list = string.Join("\n", o);
            // Two entries mean each kind appears once in the list even though kind 2 has two rows.
            Assert.Equal(2, Regex.Matches(list, @"\+ babyroomListItemBase\(Clone\)").Count);
            // Each sprite is followed by its three flags in tree order; only cat_2's lockObject is
            // active.
            Assert.Matches(@"\[cat_1\]\n\s+- fosteringObject\n\s+- growthObject\n\s+- lockObject", list);
            Assert.Matches(@"\[cat_2\]\n\s+- fosteringObject\n\s+- growthObject\n\s+\+ lockObject", list);
            Assert.Contains("+ selectAnimalSprite [cat_1]", o);
            Assert.Contains("+ careGaugeLabel0 \"0%\"", o);
            Assert.NotNull(Request(game, "/Babyroom/StartNewBaby"));
            // The new baby is kind 1, and babyCount goes from 1 to 2.
            Assert.Equal("1", Saved(game, "babyId"));
            Assert.Equal("2", Saved(game, "babyCount"));
        }
    }

    [Fact]
    public void ACareForABabyPastTheCareTableIsCountedWithoutACrash()
    {
        using (GameProcess game = Player())
        {
            // The 53rd baby: the care table has no entry for it.
            Save(game, "babyId", "1");
            Save(game, "babyCount", "53");
            // With care type -1 and no rest time left, opening the care select finishes the
            // pending care: babyCareCount goes from 0 to 1 and the type is reset to 0.
            Save(game, "babyCareType", "-1");
            Save(game, "babyRestTime", "0");
            string[] o = Run(game, "send CityHeader ClickBabyroomButton", "frames 60", "send BabyroomManager OpenCareSelect", "frames 5",
                "send BabyroomManager/backButton OnClick", "frames 60", "scene");
            // The care is counted and done, and the nursery is left for the room as usual.
            Assert.Equal("Cage", o[0]);
            Assert.Equal("1", Saved(game, "babyCareCount"));
            Assert.Equal("0", Saved(game, "babyCareType"));
        }
    }

    [Fact]
    public void ThePlazaIsJoinedOverTheLocalMatchAndCounts()
    {
        using (GameProcess game = Player())
        {
            // The commands join the plaza and bathe at HotSpring1 and leave it, try the locked
            // garden, screenshot and share, then send a text, an emotion and a stamp. 900 frames
            // pass before the points label is read, and then the player exits.
            string[] o = Run(game, "send CityHeader ClickParadiseButton", "frames 90", "scene", "tree NetworkPlayer(Clone)", "tree ParadiseManager/MyCat/nameLabel",
                "send ParadiseManager ClickZoom", "send ParadiseManager/HotSpring1 Click", "tree ParadiseManager/startUseLabel", "send ParadiseManager ClickStartUse",
                "tree ParadiseManager/HotSpring1/MyCat/nameLabel", "send ParadiseManager/HotSpring1 Click", "tree ParadiseManager/finishUseWindow/window",
                "send ParadiseManager ClickFinishUse", "tree ParadiseManager/MyCat/nameLabel", "tree ParadiseManager/FlowerGarden1/lockAreaObject(Clone)",
                "send ParadiseManager ScreenShot", "send ParadiseManager Share", "send ParadiseManager ClickTargetIcon", "tree ParadiseManager/targetNameLabel",
                "send ParadiseManager ClickHelp",
                "send SendMessageWindow Open 2", "frames 10", "send SendMessageWindow/textItemBase(Clone) OnClick", "frames 15",
                "send SendMessageWindow Open 3", "frames 10", "send SendMessageWindow/emotionItemBase(Clone) OnClick", "frames 15",
                "send SendMessageWindow Open 1", "frames 30", "send SendMessageWindow/stampItemBase(Clone) Click", "frames 15",
                "tree ParadiseManager/MyCat/stampParent", "frames 900", "tree ParadiseManager/pointLabel", "send ParadiseManager ClickExit", "frames 60", "scene",
                "tree NetworkPlayer(Clone)");
            // The name label reads empty wherever the cat is shown. The last line shows the
            // network player gone once the room is loaded again.
            Assert.Equal(new[] { "Paradise", "+ NetworkPlayer(Clone)", "+ nameLabel \"\"", "+ startUseLabel \"Bathe\"", "+ nameLabel \"\"", "+ window",
                "+ nameLabel \"\"", "+ lockAreaObject(Clone)", "+ targetNameLabel \"Flower garden\"", "+ stampParent", "  + Stamp_1(Clone)",
                "+ pointLabel \"8/1000\"", "Cage", "no object at NetworkPlayer(Clone)" }, o.Take(14));
            Assert.NotNull(Request(game, "/Paradise/Login"));
            ReceivedRequest points = Request(game, "/Paradise/AddParadisePoint");
            // The last AddParadisePoint post sends add 8 with network 0, matching the "8/1000"
            // label.
            Assert.Equal(new[] { "8", "0" }, new[] { points.Field("add"), points.Field("network") });
        }
    }

    [Fact]
    public void TrainPassengersGiveTheirRewardOnce()
    {
        using (GameProcess game = Player())
        {
            // Each passenger is clicked once to open its window and follow its link, then clicked
            // again. The second round must show the reward sprite hidden both times.
            string[] o = Run(game, "send CityHeader ClickParadiseButton", "frames 90",
                "send ParadiseTrainManager ClickPassenger 1", "tree ParadiseTrainManager/window/window", "send ParadiseTrainManager ClickUrlButton", "frames 20",
                "send ParadiseTrainManager ClickPassenger 2", "send ParadiseTrainManager ClickUrlButton", "frames 20",
                "send ParadiseTrainManager ClickPassenger 1", "tree ParadiseTrainManager/rewardSprite", "send ParadiseTrainManager ClickPassenger 2",
                "tree ParadiseTrainManager/rewardSprite", "send ParadiseManager ClickExit", "frames 60");
            Assert.Equal("+ window", o[0]);
            Assert.Contains("OpenURL https://example.com/", o);
            Assert.Contains("OpenURL https://example.com/gift", o);
            Assert.Equal(2, o.Count(l => l.StartsWith("- rewardSprite")));
            // The last reward request is for passenger 2, the one clicked last in the first round.
            Assert.Equal("2", Request(game, "/Friend/GetParadiseReward").Field("pointId"));
            // The coin passenger's 50 are added on the spot and logged (104); both rewards are kept as received.
            ReceivedRequest log = game.Server.Received.Single(r => r.Path.EndsWith("/history/insertUserItems") && r.Field("item_category") == "104");
            Assert.Equal(50, int.Parse(log.Field("coin_after")) - int.Parse(log.Field("coin_before")));
            // trainReward holds the received ids joined by '_'. They are sorted before comparing,
            // so the order they were saved in does not matter.
            Assert.Equal(new[] { "1", "2" }, Saved(game, "trainReward").Split('_').OrderBy(s => s));
        }
    }

    [Fact]
    public void TheShowroomShowsOtherRoomsAndVisitsOne()
    {
        using (GameProcess game = Player())
        {
            // Taps a floor in the showroom, visits its shareroom and comes back, then taps again
            // and visits, ending in the room.
            string[] o = Run(game, "send CageWindowManager ClickShowroomButton", "frames 90", "scene", "tree CreateShowroomFurniture/Floor0/buildingBase(Clone)",
                "send CreateShowroomFurniture/Floor0 TapFloor", "tree ShowroomManager/userNameLavel", "tree ShowroomManager/infoWindow/window",
                "send ShowroomManager VisitShareroomFromShowroom", "frames 90", "scene", "send ShareroomManager BackCage", "frames 90", "scene",
                "send CreateShowroomFurniture/Floor0 TapFloor", "send ShowroomManager Visit", "frames 120", "scene");
            Assert.Equal(new[] { "Showroom", "+ buildingBase(Clone)", "  + editPolygonColliderCity", "  + Building_5(Clone)", "+ userNameLavel \"Aoi\"",
                "+ window", "Shareroom", "Showroom", "Cage" }, o.Take(9));
            Assert.NotNull(Request(game, "/Showroom/GetShowroomData"));
            // The visit request must carry 1001 as the value of some field, whatever that field's
            // name.
            Assert.Contains("1001", Request(game, "/Friend/VisitFriend2").Fields.Values);
        }
    }

    [Fact]
    public void TheShareroomShowsSharedFloorsAndGoesBack()
    {
        using (GameProcess game = Player())
        {
            string[] o = Run(game, "send AlbumManager ClickShareroomButton", "frames 90", "scene", "tree CreateShareroomFloor/shareroomFloorBase(Clone)/buildingBase(Clone)",
                "send ShareroomManager BackCage", "frames 90", "scene");
            // Compared in order: the scene name, the floor's building tree with its two children,
            // then the room after BackCage.
            Assert.Equal(new[] { "Shareroom", "+ buildingBase(Clone)", "  + editPolygonColliderCity", "  + Building_5(Clone)", "Cage" }, o.Take(5));
            Assert.NotNull(Request(game, "/Shareroom/GetShareroomData"));
        }
    }
}
