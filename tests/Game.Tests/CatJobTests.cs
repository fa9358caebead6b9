using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

// The jobs with the room's cats (and the player's name), run from the title as a new player does.
public class CatJobTests
{
    // Into the room, past the native ad it shows, and (the first time) the name: a random one.
    static readonly string[] Room = { "send TitleManager TouchToStart", "frames 60", "send NativeAdsWindow Close", "frames 10" };
    /// <summary>
    /// Name is Room followed by the naming steps, so Name alone takes a new player from the title
    /// to a named player, and Name.Skip(Room.Length) gives only the naming steps.
    /// </summary>
    static readonly string[] Name = Room.Concat(new[] { "send NameInputWindow ClickRandom", "send NameInputWindow SaveUserName", "frames 10" }).ToArray();
    /// <summary>
    /// The steps pick icon 1_1 and close the window, which leaves cat 1 placed in the room
    /// (use_flag 0 in the later Cats checks).
    /// </summary>
    static readonly string[] Adopt = { "send CageManager OpenCatSelectWindow", "frames 5", "send CageManager/catSelectWindow/CatIcon1_1 SelectCat", "frames 5", "send CageManager/catSelectWindow Close", "frames 30" };
    /// <summary>
    /// Paths are matched as written, so they must match the object names in the scene exactly; the
    /// first "(Clone)" entry is the present that Present seeded.
    /// </summary>
    static readonly string[] Gift = { "send GiftWinodw ClickOpenButton", "frames 30", "send GiftWinodw/indexOriginal(Clone) OnClick", "frames 30" };

    /// <summary>
    /// The step arrays are flattened in the order given into one script. Carriage returns are
    /// dropped so that the "\n" in the expected strings also matches Windows line endings.
    /// </summary>
    static string Play(GameProcess game, params string[][] steps) { return game.Run(steps.SelectMany(s => s).ToArray()).Replace("\r", ""); }

    // One present waiting on the server (presentType = BuyDiamondWindow.Category).
    static Action<JsonObject> Present(int type, int id, int volume)
    {
        // This replaces any presents in the seed with exactly one. For example, Present(41, 2, 1)
        // offers one present of type 41 for element 2 with volume 1, and that is what the Gift
        // steps claim.
        return seed => seed["presents"] = new JsonArray(new JsonObject { ["id"] = 1, ["senderId"] = 0, ["presentType"] = type, ["elementId"] = id, ["elementVolume"] = volume, ["userMessage"] = "gift" });
    }

    // What a player further on has in the save (SaveData.xml is read at the next start).
    static void Save(GameProcess game, params (string field, object value)[] values)
    {
        // The file is edited in place, so this must run after a Play has created it and before the
        // run that should see the change.
        XDocument xml = XDocument.Load(game.DataFile("SaveData.xml"));
        foreach (var (field, value) in values)
        {
            // A field is looked up under the root's data element first and then directly under the
            // root. It must exist in one of the two places.
            XElement e = xml.Root.Element("data").Element(field) ?? xml.Root.Element(field);
            // An int[] replaces the field's children with one <int> element per value, so new[] {
            // 1 } becomes <int>1</int>. Any other value is written as its ToString text, so 30
            // becomes "30".
            if (value is int[] list) e.ReplaceNodes(list.Select(v => new XElement("int", v)));
            else e.Value = value.ToString();
        }
        xml.Save(game.DataFile("SaveData.xml"));
    }

    // The player's database: read, or written before a start with the rows a player further on has.
    static System.Collections.Generic.List<int> Sql(GameProcess game, string sql)
    {
        // A SELECT returns its first column as ints, such as { 1 } for one matching row. Any other
        // statement returns a one-item list holding Execute's count of changed rows. The using
        // block closes the connection before the game opens the file again.
        using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(game.DataFile("user.bytes")))
            return sql.StartsWith("SELECT") ? db.QueryScalars<int>(sql) : new System.Collections.Generic.List<int> { db.Execute(sql) };
    }

    /// <summary>
    /// This takes the text of the first element with that name anywhere in the document. For a list
    /// field, that is its children's text run together, so a list holding one -1 reads "-1".
    /// </summary>
    static string Saved(GameProcess game, string field) { return XDocument.Load(game.DataFile("SaveData.xml")).Descendants(field).First().Value; }

    /// <summary>
    /// Each cat row (category_id 1) is printed as item_id/state03:use_flag:name:state01,state02 and
    /// sorted by item and then state03. For example, "1/1:0::0,1" is cat 1, copy 1, in the room,
    /// with no name, 0 strokes and 1 meal.
    /// </summary>
    static string Cats(GameProcess game)
    {
        using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(game.DataFile("user.bytes")))
            return string.Join(" ", db.Query<Tbl_User_Item>("SELECT * FROM Tbl_User_Item WHERE category_id = ? ORDER BY item_id, state03", 1)
                .Select(c => c.item_id + "/" + c.state03 + ":" + c.use_flag + ":" + c.name + ":" + c.state01 + "," + c.state02));
    }

    /// <summary>
    /// A new player's diamonds work out to 20 across these tests (17 after a 3-diamond unlock, 21
    /// after a 1-diamond goodbye). The checks below rely on that.
    /// </summary>
    [Fact]
    public void ACatIsAdoptedAndTwoAreCoupledFreeOnceThenForDiamonds()
    {
        // The present makes a second cat available, which the coupling steps pick as icon
        // CatIcon2_0.
        using (GameProcess game = new GameProcess(Present(41, 2, 1)))
        {
            string output = Play(game, Name, Gift, Adopt, new[] { "send CageManager OpenCatSelectWindow", "frames 5",
                "tree CageManager/catSelectWindow/desLabel", "tree CageManager/catSelectWindow/CatIcon1_1/checkSprite",
                "send CageManager/catSelectWindow ClickCoupling", "send CageManager/catSelectWindow/CatIcon1_1 SelectCat",
                "send CageManager/catSelectWindow/CatIcon2_0 SelectCat", "send CageManager/catSelectWindow ClickMix", "frames 5",
                "send CageManager/catSelectWindow ClickCoupling", "send CageManager/catSelectWindow/CatIcon1_1 SelectCat",
                "send CageManager/catSelectWindow/CatIcon2_0 SelectCat", "send CageManager/catSelectWindow ClickMix", "frames 5",
                "tree CageManager/catSelectWindow/couplingPriceLabel" });
            // A tree line is "+ name" for an active object or "- name" for an inactive one,
            // followed by a label's "text" or a sprite's [name]. Matching two lines together fixes
            // their order in the output.
            Assert.Contains("desLabel \"1/3\"\n+ checkSprite", output);
            // The label is read after both mixes, so it shows the price that applies once the free
            // mix has been used.
            Assert.Contains("couplingPriceLabel \"5\"", output);
            // Cat 1 is in the room (use_flag 0); the two mixes added two kittens, the second for 5 diamonds.
            Assert.StartsWith("1/1:0:", Cats(game));
            // Four rows: the two cats that were mixed and the two kittens.
            Assert.Equal(4, Cats(game).Split(' ').Length);
            // 20 less the 5 paid for the second mix.
            Assert.Equal("15", Saved(game, "diamondPoint"));
            // Any exception the game logs fails the test, even if every earlier check passed.
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheSkillCatIsUnlockedForDiamondsAndChosenOnTheStage()
    {
        using (GameProcess game = new GameProcess())
        {
            // The first run creates the save and the database rows, so the Sql update below has
            // rows to change. The next run starts with Room only, because the name is already
            // saved.
            Play(game, Name);
            // Cat 1 in the room with full love (ten strokes, ten meals).
            Sql(game, "UPDATE Tbl_User_Item SET use_flag = 0, state01 = 10, state02 = 10 WHERE category_id = 1");
            // One icon path is reused for the select, unlock and lock-sprite steps so that they
            // all address the same cat.
            string icon = "CatSkillSelectWindow/CatIcon1_1";
            // The skill window is opened on the stage after StageStart, so 90 frames are allowed
            // for the scene to load first.
            string output = Play(game, Room, new[] { "send CityFooter StageStart", "frames 90", "send CatSkillSelectWindow Open", "frames 5",
                "tree CatSkillSelectWindow/catSkillButton", "send " + icon + " SelectCatSkill", "frames 5", "tree " + icon + "/catSkillUnlockWindow/priceLabel",
                "send " + icon + "/catSkillUnlockWindow ClickUnlock", "frames 5", "tree " + icon + "/skillLockSprite", "send " + icon + " SelectCatSkill", "frames 5",
                "tree CatSkillSelectWindow/catSkillButton" });
            // The skill is locked: opened for 3 diamonds, the cat is chosen and its button shows.
            Assert.StartsWith("- catSkillButton\n", output);
            // After the unlock the lock sprite is hidden, and selecting the cat again shows the
            // skill button that was hidden at the start.
            Assert.Contains("+ priceLabel \"3\"\n- skillLockSprite []\n+ catSkillButton\n", output);
            // 20 less the 3-diamond unlock.
            Assert.Equal("17", Saved(game, "diamondPoint"));
            // The stub's PlayerPrefs writes indented JSON, so the key is followed by a colon and
            // one space. The match depends on that formatting.
            Assert.Contains("\"SaveSkillCatNoKey\": 1", System.IO.File.ReadAllText(game.DataFile("playerprefs.json")));
            // One row, so only cat 1 holds the chosen-skill mark in state07.
            Assert.Equal(new[] { 1 }, Sql(game, "SELECT state07 FROM Tbl_User_Item WHERE category_id = 1"));
            // This only counts the log of the second run, after the database edit.
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheFilledBowlFeedsTheCatButNotWhileAWindowIsOpen()
    {
        using (GameProcess game = new GameProcess())
        {
            // The bowl is tapped once before naming, while the name window is still open, and once
            // after adoption. The 900 frames give the cat time to eat one portion.
            string output = Play(game, Room, new[] { "send BowlManager TouchEventDown", "tree BowlManager/foodSprite" }, Name.Skip(Room.Length).ToArray(), Adopt, new[] { "send BowlManager TouchEventDown", "tree BowlManager/foodSprite", "frames 900", "tree BowlManager/foodSprite" });
            // The name window was open at the first tap; two portions, then one eaten.
            Assert.Contains("+ foodSprite []\n+ foodSprite [food_1_2]\n+ foodSprite [food_1_3]", output);
            // The 1 after the comma is one meal in state02. The strokes in state01 stay 0.
            Assert.StartsWith("1/1:0::0,1", Cats(game));
            // Both taps and the eating happen in one run, so this log covers the refused first tap
            // as well.
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ACatEatsTheFoodTrayItTouchesButNotOneAcrossTheRoom()
    {
        using (GameProcess game = new GameProcess())
        {
            // The name run creates the database, so the tray rows go into the file the next run
            // opens.
            Play(game, Name);
            // Two food trays placed in the room: one where the cat will stand, one far from it.
            Sql(game, "INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, state01, state02, state03, state05) VALUES (6, 223, 0, 0, 0, 1, 1), (6, 223, 0, -400, 0, 2, 1)");
            // 300 frames let the adopted cat walk and eat before the two trays are looked up.
            string output = Play(game, Room, Adopt, new[] { "frames 300", "tree CreateFurniture/goods223_1", "tree CreateFurniture/goods223_2" });
            // The tray the cat touched no longer exists, and the far one is still shown.
            Assert.Contains("no object at CreateFurniture/goods223_1\n+ goods223_2", output);
            Assert.StartsWith("1/1:0::0,1", Cats(game));
            // Ordered by state03: the eaten tray's use_flag is -5, and the far tray's stays 0.
            Assert.Equal(new[] { -5, 0 }, Sql(game, "SELECT use_flag FROM Tbl_User_Item WHERE category_id = 6 ORDER BY state03"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    // Two strokes on the cat: a finger down on it, two moves of 100 pixels (a stroke is 80), up.
    static readonly string[] Strokes = { "touch 100 100 Began", "send CageManager/Cat0 TouchEventDown", "touch 200 100", "send CageManager/Cat0 TouchEventMove",
        "touch 300 100", "send CageManager/Cat0 TouchEventMove", "touch 300 100 Ended", "send CageManager/Cat0 TouchEventUp", "frames 5", "tree TrainingLevelManager/coinNumLabel" };

    [Fact]
    public void StrokesPayCoinsOnlyOnceStaminaIsBoughtOrWatchedBack()
    {
        // The server offers the stamina video (product info 147).
        using (GameProcess game = new GameProcess(seed => seed["productInfo"]["othersList"].AsArray().First(o => (int)o["id"] == 147)["volume"] = 1))
        {
            // Strokes runs twice, once before the refill and once after it. Both runs read the
            // coin label, and only the second pays.
            string output = Play(game, Name, Adopt, new[] { "send CageManager/emptyCollision TouchEventDown", "send CageManager/emptyCollision TouchEventDown" },
                Strokes, new[] { "tree TrainingLevelManager/staminaNumLabel", "send TrainingLevelManager OpenRecoveryWindow", "frames 5", "tree CageWindowManager/buyDiamondWindow/priceLabel",
                "send CageWindowManager/buyDiamondWindow ClickBuy", "frames 60", "tree TrainingLevelManager/staminaNumLabel", "send TrainingLevelManager/recoverySuccess Close", "frames 20" },
                Strokes, new[] { "tree TrainingLevelManager/staminaNumLabel" });
            // A new player has no stamina: the strokes count but pay nothing. 5 diamonds refill it to 6;
            // two strokes then pay a coin each and use two.
            Assert.Contains("coinNumLabel \"\"\n+ staminaNumLabel \"0\"\n+ priceLabel \"5\"\n+ staminaNumLabel \"6\"\n+ coinNumLabel \"1002\"\n+ staminaNumLabel \"4\"", output);
            // state01 is 4: both runs of two strokes were counted, including the two that paid
            // nothing. state02 stays 0 because there were no meals.
            Assert.StartsWith("1/1:0::4,0", Cats(game));
            // 20 less the 5 paid for the refill.
            Assert.Equal("15", Saved(game, "diamondPoint"));
            Assert.DoesNotContain("Exception", game.Log);
            // Out of stamina again, the player watches the video instead: the stamina comes back.
            Save(game, ("trainingStaminaTimer", 0));
            // The refill here comes from the video button alone, so no diamonds are spent.
            output = Play(game, Room, new[] { "tree TrainingLevelManager/staminaNumLabel", "tree TrainingLevelManager/videoButton/buttonObject",
                "send TrainingLevelManager/videoButton OnClick", "frames 60", "tree TrainingLevelManager/staminaNumLabel", "tree TrainingLevelManager/videoButton/buttonObject" });
            // Equal, not Contains: the second run prints exactly these four lines. After it is
            // watched, the video button is hidden.
            Assert.Equal("+ staminaNumLabel \"0\"\n+ buttonObject\n+ staminaNumLabel \"6\"\n- buttonObject\n", output);
            // Still 15, because watching the video cost nothing.
            Assert.Equal("15", Saved(game, "diamondPoint"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AFeatherToyFromTheBoxIsUsedOnTheCatOrPutAway()
    {
        // The present's volume of 2 is the toy count that the box shows as "x2".
        using (GameProcess game = new GameProcess(Present(13, 1, 2)))
        {
            // The box steps are run three times. Each time the count label is read before the toy
            // is picked up.
            string[] box = { "send CageWindowManager OpenBoxWindow", "frames 5", "tree BoxWindow/window/buildingItem(Clone)/itemNumLabel", "send BoxWindow/window/buildingItem(Clone) OnClick", "frames 5" };
            // The first pick-up is cancelled. The second holds the toy down on the cat, which uses
            // it. The last box opening only reads the count.
            string output = Play(game, Name, Adopt, Gift, box, new[] { "tree FeatherToyManager/featherToyObject", "tree FeatherToyManager/featherToySprite",
                "send FeatherToyManager Cancel", "tree FeatherToyManager/featherToyObject" },
                box, new[] { "send FeatherToyManager/featherToyItem OnPress true", "send CageManager/Cat0 TouchEventDown", "frames 5", "tree FeatherToyManager/featherToyObject" }, box);
            // Put away, the toy is kept; held on the cat, it is used up (5 love) and put away.
            Assert.Contains("itemNumLabel \"x2\"\n+ featherToyObject\n+ featherToySprite [feather_toy_1]\n- featherToyObject\n+ itemNumLabel \"x2\"\n- featherToyObject\n+ itemNumLabel \"x1\"", output);
            // state06 of cat 1 ends at 5, the love from one use of the toy.
            Assert.Equal(new[] { 5 }, Sql(game, "SELECT state06 FROM Tbl_User_Item WHERE category_id = 1 AND item_id = 1"));
            // Using the toy reports the item to the server with item_category 55.
            Assert.Contains(game.Server.Received, r => r.Path == "/history/insertUserItems" && r.Field("item_category") == "55");
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TappingACatShowsItsCardWhereItIsRenamed()
    {
        using (GameProcess game = new GameProcess())
        {
            // Tapping is a down then an up on the cat, which opens its card. The new name is typed
            // into the shared name window and saved through it.
            string output = Play(game, Name, Adopt, new[] { "send CageManager/Cat0 TouchEventDown", "send CageManager/Cat0 TouchEventUp", "frames 5",
                "tree CatInfoWindow/catNameLabel", "send CatInfoWindow OpenCatNameInputWindow", "send NameInputWindow/inputName Insert Tama",
                "send NameInputWindow SaveUserName", "frames 40", "tree CatInfoWindow/catNameLabel" });
            // With no name saved, the label shows "Cat 1". Cats prints an empty name for that row
            // until the rename.
            Assert.Contains("catNameLabel \"Cat 1\"\n+ catNameLabel \"Tama\"", output);
            // The new name is stored in the cat's row, not only shown on the card.
            Assert.StartsWith("1/1:0:Tama:", Cats(game));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AnIconOpensItsCatsCardAndOnlyABabySaysGoodbyeForADiamond()
    {
        using (GameProcess game = new GameProcess())
        {
            // The name run creates the database before the baby's row is added.
            Play(game, Name);
            // A small cat raised in the nursery (state05 2), in the box.
            Sql(game, "INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, state03, state05) VALUES (1, 2, -1, 1, 2)");
            string icons = "send CageManager/catSelectWindow/CatIcon";
            // The card of CatIcon1_1 is read and closed, then CatIcon2_1's card goes through the
            // check, goodbye and animation steps. The 200 frames let the animation end before the
            // heart is read.
            string output = Play(game, Room, new[] { "send CageManager OpenCatSelectWindow", "frames 5", icons + "1_1/statusButton OnClick", "frames 5",
                "tree CatStatusWindow/breedLabel", "tree CatStatusWindow/sellButton", "send CatStatusWindow/catStatusWindow Close", "frames 10",
                icons + "2_1/statusButton OnClick", "frames 5", "tree CatStatusWindow/breedLabel", "tree CatStatusWindow/sellButton",
                "send CatStatusWindow OpenCheckWindow", "send CatStatusWindow OepnGoodByeWindow", "send CatStatusWindow StartGoodByeAnimation", "frames 200",
                "tree CatStatusWindow/goodByeWindow/window/heartObject", "frames 30", "tree CityHeader/diamondNum" });
            // The adult's card has no goodbye; the baby's does, and after the walk to its new home it is gone.
            Assert.Contains("breedLabel \"Cat 1\"\n- sellButton\n+ breedLabel \"Cat 2\"\n+ sellButton\n+ heartObject\n+ diamondNum \"21\"", output);
            // Cat 1 was never adopted in this test, so it keeps use_flag -1. The baby's row is
            // marked -5 rather than removed.
            Assert.Equal("1/1:-1::0,0 2/1:-5::0,0", Cats(game));
            // 20 plus the one diamond paid for the goodbye.
            Assert.Equal("21", Saved(game, "diamondPoint"));
            // The goodbye is reported to the server with the new state (-5) and the cat's item
            // (2).
            Assert.Contains(game.Server.Received, r => r.Path == "/history/insertUserAction" && r.Field("action_state01") == "-5" && r.Field("action_state02") == "2");
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ThePlayersNameMustHaveText()
    {
        using (GameProcess game = new GameProcess())
        {
            // The first SaveUserName runs with an empty field, and the second runs after "Mimi" is
            // typed.
            string output = Play(game, Room, new[] { "send NameInputWindow SaveUserName", "frames 10",
                "tree NameInputWindow/window/window", "send NameInputWindow/inputName Insert Mimi", "send NameInputWindow SaveUserName", "frames 30",
                "tree NameInputWindow/window/window" });
            // The empty name is refused and the window stays; "Mimi" is kept and sent to the server.
            Assert.Contains("+ window\n- window", output);
            // The save holds the accepted name.
            Assert.Equal("Mimi", Saved(game, "userName"));
            // The accepted name is also sent to the server.
            Assert.Contains(game.Server.Received, r => r.Path == "/user/updateUserStatus" && r.Field("user_name") == "Mimi");
            Assert.DoesNotContain("Exception", game.Log);
            // The guild's name window names a new guild, not the player.
            string guild = "GuildManager/guildNameInputWindow";
            // The guild window uses a method of the same name, SaveUserName, on its own object, so
            // the check below tells the two uses apart.
            Play(game, Room, new[] { "send " + guild + " OpenGuildName", "send " + guild + "/inputName Insert Cat Nap Club", "send " + guild + " SaveUserName", "frames 30" });
            // Single also proves the guild name was sent exactly once.
            Assert.Single(game.Server.Received, r => r.Path == "/guild_2/gen" && r.Field("name") == "Cat Nap Club");
            // The player's name is unchanged by the guild step.
            Assert.Equal("Mimi", Saved(game, "userName"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
    [Fact]
    public void TheFavouriteCatIsChosenOnceTheTutorialIsDone()
    {
        using (GameProcess game = new GameProcess(Present(41, 2, 1)))
        {
            // The list's title label is read right after opening. It is empty while the list stays
            // closed.
            string[] favourite = { "send CageWindowManager OpenAnimalSelectWindowWithSelectFavorite", "frames 5", "tree CageWindowManager/animalSelectWindow/titleLabel" };
            // During the tutorial the list does not open.
            Assert.Contains("titleLabel \"\"", Play(game, Name, Gift, favourite));
            // Tutorial 30 marks it as finished, and the saved favourite starts as cat 2, copy 0.
            // The change is read at the next start.
            Save(game, ("tutorial", 30), ("favoriteAnimalId", 2), ("favoriteAnimalIdentityNo", 0));
            // The first entry's frame sprite is read before it is clicked.
            string output = Play(game, Room, favourite, new[] {
                "tree CageWindowManager/animalSelectWindow/buttonBase(Clone)/frameSprite", "send CageWindowManager/animalSelectWindow/buttonBase(Clone) OnClick", "frames 10" });
            // The frame is off before the click, so the first entry is not yet the favourite.
            Assert.Contains("titleLabel \"Choose your favourite cat\"\n+ frameSprite [animal_frame_off]", output);
            // After the click, the first entry's cat (id 1, identity 1) replaces cat 2 as the
            // favourite.
            Assert.Equal("1", Saved(game, "favoriteAnimalId"));
            // The click also stores the favourite's identity number, 1 in place of 0.
            Assert.Equal("1", Saved(game, "favoriteAnimalIdentityNo"));
            // The new favourite is sent to the server as the player's icon, iconId 1.
            Assert.Contains(game.Server.Received, r => r.Path == "/User/SetIconId" && r.Field("iconId") == "1");
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
    [Fact]
    public void ACatIsDressedAndRoomForOneMoreItemIsBought()
    {
        // The server opens dress-up from level 1 (product info 137).
        using (GameProcess game = new GameProcess(seed => seed["productInfo"]["othersList"].AsArray().Add(new JsonObject { ["id"] = 137, ["volume"] = 1 })))
        {
            // This run creates SaveData.xml and playerprefs.json, so both files can be edited
            // before the next run.
            Play(game, Name);
            // A player past the tutorials who owns a hat and glasses.
            Save(game, ("tutorial", 30), ("headDressList", new[] { 1 }), ("faceDressList", new[] { 1 }));
            // The file is edited as JSON under the stub's "ints" table and written back compactly.
            // The stub reads it at the next start just as it reads its own indented output.
            JsonNode prefs = JsonNode.Parse(System.IO.File.ReadAllText(game.DataFile("playerprefs.json")));
            prefs["ints"]["CatTutorialFlagKey"] = 1;
            System.IO.File.WriteAllText(game.DataFile("playerprefs.json"), prefs.ToJsonString());
            // The first cloned entry is the item on the current tab: the hat, and the glasses
            // after ClickTab 1.
            string item = "CageManager/dressWindow/dressUpItemBase(Clone)";
            // SetDressUpScene gets 60 frames before the window opens. Each capacity read follows a
            // Click, so the three reads trace the capacity before and after the purchase.
            string output = Play(game, Room, new[] { "tree CageManager/dressUpLock", "send CageManager SetDressUpScene", "frames 60",
                "send CageManager/dressWindow Open", "frames 5", "send " + item + " Click", "tree CageManager/dressWindow/capacityLabel",
                "send CageManager/dressWindow ClickTab 1", "send " + item + " Click", "frames 5", "tree CageWindowManager/buyDiamondWindow/priceLabel", "tree CageManager/dressWindow/capacityLabel",
                "send CageWindowManager/buyDiamondWindow ClickBuy", "frames 5", "send " + item + " Click", "tree CageManager/dressWindow/capacityLabel" });
            // Worn: 1 of 1; the glasses don't fit and the purchase window offers room for 10 diamonds.
            Assert.Contains("- dressUpLock\n+ capacityLabel \"1/1\"\n+ priceLabel \"10\"\n+ capacityLabel \"1/1\"\n+ capacityLabel \"2/2\"", output);
            // One slot bought: capacity is 2.
            Assert.Equal("2", Saved(game, "dressCapacity"));
            // Once worn, each list reads "-1" where it held 1.
            Assert.Equal("-1", Saved(game, "headDressList"));
            Assert.Equal("-1", Saved(game, "faceDressList"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ACatPowerIsBoughtWithCoinsAndEquipped()
    {
        using (GameProcess game = new GameProcess())
        {
            // The first cloned entry is clicked each time, so both purchases and the box step act
            // on the same item.
            string item = "CatEffectWindow/catEffectItemBase(Clone)";
            // The second purchase runs after the first has left no coins, and then the box step
            // equips the item on the cat.
            string output = Play(game, Name, Adopt, new[] { "send CatEffectWindow OpenInRoom", "frames 30", "send " + item + " Click", "send CatEffectWindow ClickPurchase", "frames 30",
                "tree CatEffectWindow/coinLabel", "send " + item + " Click", "send CatEffectWindow ClickPurchase", "frames 30",
                "send CatEffectWindow ClickBox", "frames 5", "send " + item + " Click", "frames 30", "tree " + item });
            // 1000 coins paid; with none left the second purchase doesn't reach the server. Equipped on cat 1.
            Assert.Contains("coinLabel \"0\"", output);
            // Owned and used, one of one.
            Assert.Contains("possessionLabel \"1/1\"", output);
            // Single: only the first purchase reached the server.
            Assert.Single(game.Server.Received, r => r.Path == "/Friend/BuyCatEffect");
            // Equipping is reported to the server as a change of the user's icon.
            Assert.Contains(game.Server.Received, r => r.Path == "/User/SetUserIcon");
            // Exactly one category 20 row for item 1 with both state01 and state02 set to 1.
            Assert.Equal(new[] { 1 }, Sql(game, "SELECT COUNT(*) FROM Tbl_User_Item WHERE category_id = 20 AND item_id = 1 AND state01 = 1 AND state02 = 1"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
    // The strokes' rule where the start can't set it up: free strokes pay without stamina, and a reward that
    // uses no stamina (a meal putting a bad mood right) always pays.
    [Fact]
    public void CoinsWithoutStaminaOnlyForFreeStrokesAndRewards()
    {
        using (new GameData())
        {
            // GameData is in scope, and the SaveData component the trainer reads is created first.
            SaveData save = new GameObject("SaveData").AddComponent<SaveData>();
            GameObject go = new GameObject("TrainingLevelManager");
            // The trainer's object is made inactive before the component is added, and GiveCoin is
            // then called directly with no frames run.
            go.SetActive(false);
            TrainingLevelManager training = go.AddComponent<TrainingLevelManager>();
            save.data.coinNum = 0;
            // A timer of 0 means no stamina, the case the test checks.
            save.data.trainingStaminaTimer = 0f;
            // With false as the last argument, the 5 coins are paid even at zero stamina.
            training.GiveCoin(5, Vector3.zero, Vector3.one, false);
            Assert.Equal(5, save.data.coinNum);
            // A free-stroke time above zero is set before the call with true.
            save.data.strokeFreeTimer = 10f;
            training.GiveCoin(5, Vector3.zero, Vector3.one, true);
            // 5 from the first call plus 5 from the second.
            Assert.Equal(10, save.data.coinNum);
        }
    }
}
