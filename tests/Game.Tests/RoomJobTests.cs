/*
 * Plays the room's jobs through a GameProcess driven by text commands ("send path Method args",
 * "frames n", "touch x y phase", "tree path"), then checks three things: the tree text that Run
 * returns, values in SaveData.xml, and rows of the SQLite user.bytes file. Room starts every test.
 * Any edits to the database or save come next, and Play then re-enters from the title, so the game
 * loads those edits before the commands run. Row, Plants, Saved and Db each open the data files
 * fresh after the game has run, so they see what it wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SQLite;
using Xunit;

// The room's jobs from the real start (shop, furniture, box, interiors, harvest, care, cooking,
// planting, speed-up), each played by a player who skipped the tutorial, as a new player may.
public class RoomJobTests
{
    /// <summary>
    /// Shop is only a prefix and needs a child such as "itemGrid/0004" or "tabs/Maker" appended;
    /// Box is a whole node path that names the box's building entry.
    /// </summary>
    const string Shop = "ShopWindow/messageWindow/window/", Box = "BoxWindow/window/buildingItem(Clone)";
    /// <summary>
    /// Care is a complete command, but Recipe still needs its method, as in Recipe + "
    /// SetCreateFood"; inserting "[1]" after "(Clone)" addresses a further clone of the same name.
    /// </summary>
    const string Care = "send CareSelectWindow/animalSelectWindow/window/scrollGrid/careSelectButtonBase(Clone) SelectCat", Recipe = "send RecipeWindow/messageWindow/window/recipeItemBase(Clone)";
    // A building's or maker's work collected: no timer, nothing made.
    const string Ready = "UPDATE Tbl_User_Item SET state07 = 0, state09 = 0 WHERE category_id = ? AND item_id = ?";
    // The cats (category 1) put in the room (use_flag 0), as the animal select window does.
    const string CatInTheRoom = "UPDATE Tbl_User_Item SET use_flag = ? WHERE category_id = ?";

    // A new player who skipped the tutorial: 500 coins, 20 diamonds, a bed (building 1), a bowl
    // (3), a planter (maker 95) and a kitchen (97) cooking the tutorial's dish.
    static GameProcess Room()
    {
        GameProcess game = new GameProcess();
        // The title touch and the skip leave the game in the room with the starting save and
        // database; the frame waits let each scene settle.
        game.Run("send TitleManager TouchToStart", "frames 60", "send CityTutorial SkipTutorial", "frames 90");
        // Only the log is checked here; Run's output is dropped because each test reads its own
        // output through Play.
        Assert.DoesNotContain("Exception", game.Log);
        return game;
    }

    // Back into the room, the news and the ad that greet the player closed, then the commands (a
    // string or a list of them); nothing may throw.
    static string Play(GameProcess game, params object[] commands)
    {
        // A string is an IEnumerable<char>, not an IEnumerable<string>, so "as" yields null for it
        // and it becomes a one-line array, while Hold's sequence is spliced in line by line; any
        // other kind of argument throws on the string cast. For example, Play(game,
        // Hold("building1_1"), "frames 5") expands to 39 + 1 lines.
        IEnumerable<string> lines = commands.SelectMany(c => c as IEnumerable<string> ?? new[] { (string)c });
        // Every Play starts again from the title, so a test that calls Play twice (as the sale
        // test does) re-enters the room each time and picks up edits made in between.
        string[] enter = { "send TitleManager TouchToStart", "frames 60", "send NewsManager/_listWindow Close", "send NativeAdsWindow Close", "frames 10" };
        string output = game.Run(enter.Concat(lines).ToArray());
        Assert.DoesNotContain("Exception", game.Log);
        // Carriage returns are removed so the expected tree text, written with "\n" alone,
        // matches.
        return output.Replace("\r", "");
    }

    // A long press on a placed piece picks it up.
    static IEnumerable<string> Hold(string piece)
    {
        // The down event, then 19 stationary events, each followed by one frame, make 39 commands
        // in all; the press is held across those frames, so it counts as long.
        yield return "send CreateFurniture/" + piece + " TouchEventDown";
        for (int i = 0; i < 19; i++) { yield return "send CreateFurniture/" + piece + " TouchEventStationary"; yield return "frames 1"; }
    }

    static T Db<T>(GameProcess game, Func<SQLiteConnection, T> query)
    {
        // The connection is disposed as soon as the lambda returns, so each query must produce its
        // result inside the lambda, as Row does with SingleOrDefault.
        using (SQLiteConnection db = new SQLiteConnection(game.DataFile("user.bytes"))) return query(db);
    }

    // category_id, item_id, identity → "use_flag state01 state02 state06 state07 state08 state09"
    static string Row(GameProcess game, int category, int item, int identity)
    {
        // state03 tells copies of one item apart; SingleOrDefault gives null when no copy matches
        // and throws when two rows share the identity.
        Tbl_User_Item r = Db(game, db => db.Query<Tbl_User_Item>("SELECT * FROM Tbl_User_Item WHERE category_id = ? AND item_id = ? AND state03 = ?", category, item, identity).SingleOrDefault());
        // A missing row becomes null so that Assert.Null can prove a purchase was never recorded;
        // otherwise the seven fields are joined in the header's order, as in "0 39 0 0 0 0 0".
        return r == null ? null : string.Join(" ", r.use_flag, r.state01, r.state02, r.state06, r.state07, r.state08, r.state09);
    }

    // The plants kept (Tbl_Data_Str 11: a count an item id).
    static string Plants(GameProcess game) { return Db(game, db => db.ExecuteScalar<string>("SELECT Data FROM Tbl_Data_Str WHERE Id = ?", 11)); }
    /// <summary>
    /// Execute's count of changed rows passes back through Db and is discarded.
    /// </summary>
    static void Sql(GameProcess game, string sql, params object[] args) { Db(game, db => db.Execute(sql, args)); }
    /// <summary>
    /// The first element with that name anywhere in the save is parsed; a missing element or a
    /// non-numeric value throws.
    /// </summary>
    static int Saved(GameProcess game, string field) { return int.Parse(XDocument.Load(game.DataFile("SaveData.xml")).Descendants(field).First().Value); }

    // The save as a real player's could be: name, value, name, value ...
    static void SetSaved(GameProcess game, params object[] fields)
    {
        XDocument save = XDocument.Load(game.DataFile("SaveData.xml"));
        // Fields are read in name, value pairs; values go through ToString, so ints can be passed,
        // and an odd count throws on the last name.
        for (int i = 0; i < fields.Length; i += 2) save.Descendants((string)fields[i]).First().Value = fields[i + 1].ToString();
        // The save is written back before Play so that re-entry loads it.
        save.Save(game.DataFile("SaveData.xml"));
    }

    [Fact]
    public void TheShopSellsAPieceThatIsPaidForWhenPutDown()
    {
        // Each test gets its own game, which is disposed at the end.
        using (GameProcess game = Room())
        {
            // "tree" on item 0002 inspects a locked entry; item 0004 is the one bought, and
            // BuildingMoveFinish puts it down.
            string output = Play(game, "send CageWindowManager OpenShopWindow", "frames 10", "tree " + Shop + "itemGrid/0002",
                "send " + Shop + "itemGrid/0004 OpenConfirmationWindow", "tree ShopWindow/confirmationNameLabel", "send ShopWindow ClickBuy", "frames 5",
                "send SelectBuilding BuildingMoveFinish", "frames 5");
            Assert.Contains("  + lockObject\n  + unlockLevelLabel \"Unlocks at Lv.5\"", output);
            Assert.Contains("+ confirmationNameLabel \"Cat bed\"", output);
            // 500 starting coins less the bed's price leaves 400, and the new bed is copy 2.
            Assert.Equal(400, Saved(game, "coinNum"));
            Assert.Equal("0 39 0 0 0 0 0", Row(game, 2, 1, 2));
        }
    }

    [Fact]
    public void APlacedPieceIsMovedFlippedOrPutInTheBox()
    {
        using (GameProcess game = Room())
        {
            // The bowl is lifted, dragged 10 pixels each way, flipped and put down; then the bed
            // is lifted and sent to the box.
            string output = Play(game, Hold("building3_1"), "touch 420 700 Began", "frames 1", "touch 430 710", "frames 1", "touch 430 710 Ended", "frames 1",
                "send SelectBuilding BuildingReverse", "send SelectBuilding BuildingMoveFinish", "frames 5",
                Hold("building1_1"), "send SelectBuilding BuildingBox", "frames 5", "tree CreateFurniture");
            Assert.Equal("0 79 140 0 0 1 0", Row(game, 2, 3, 1));
            // The boxed bed's row shows use_flag -1, and its node is gone from the CreateFurniture
            // tree.
            Assert.Equal("-1 2 4 0 0 0 0", Row(game, 2, 1, 1));
            Assert.Contains("+ building3_1", output);
            Assert.DoesNotContain("building1_1", output);
        }
    }

    [Fact]
    public void EachBoxTabShowsItsOwnKind()
    {
        using (GameProcess game = Room())
        {
            // A lamp (decoration 201, type 1, its tab after the two maker types) and ten of dish 22.
            Sql(game, "INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, state03) VALUES (?, ?, ?, ?)", 4, 201, -1, 1);
            // Twenty-one zeros and a 10 make 22 counts joined by "_", so only the 22nd count is
            // 10, which matches dish 22.
            Sql(game, "INSERT OR REPLACE INTO Tbl_Data_Str (Id, Data) VALUES (?, ?)", 12, string.Join("_", Enumerable.Repeat("0", 21)) + "_10");
            string tab = "BoxWindow/window/typeTabItemBase(Clone)";
            string output = Play(game, "send CageWindowManager OpenBoxWindow", "send BoxWindow SetTab 1", "frames 5", "send " + tab + "[4] OnClick", "frames 5", "tree " + Box,
                "send BoxWindow SetTab 4", "frames 5", "send " + tab + "[1] OnClick", "frames 5", "tree BoxWindow/window/materialItem(Clone)",
                "send " + tab + "[2] OnClick", "frames 5", "tree BoxWindow/window/materialItem(Clone)");
            Assert.Contains("+ itemSprite [building_201]\n  + itemNumLabel \"x1\"", output);
            // The processing tab lists the dish; the medicine tab has nothing to list.
            Assert.Contains("+ itemSprite [item_22]\n  + itemNumLabel \"x10\"\n- materialItem(Clone)", output);
        }
    }

    [Fact]
    public void ABoxedPieceIsPutBackOrSold()
    {
        using (GameProcess game = Room())
        {
            // The bed is boxed, taken back out of the box and placed again; it is then boxed a
            // second time, and the box is opened in mode 1, where clicking it opens the sale
            // volume window.
            string output = Play(game, Hold("building1_1"), "send SelectBuilding BuildingBox", "send CageWindowManager OpenBoxWindow", "frames 5",
                "tree " + Box, "send " + Box + " OnClick", "send SelectBuilding BuildingMoveFinish", "frames 5", "send BoxWindow Close", "frames 10", Hold("building1_1"), "send SelectBuilding BuildingBox", "send CageWindowManager OpenBoxWindow", "send BoxWindow SetMode 1", "frames 5",
                "send " + Box + " OnClick", "frames 5", "tree BoxWindow/saleVolumeWindow/window");
            // A second bed bought earlier waits in the box: the slider, dragged to its end, sells both.
            Sql(game, "INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, state03) VALUES (?, ?, ?, ?)", 2, 1, -1, 2);
            // A slider value of 1 is its far end, so the whole box count, two, is sold.
            output += Play(game, "send CageWindowManager OpenBoxWindow", "frames 5", "send BoxWindow SetMode 1", "frames 5", "send " + Box + " OnClick", "frames 5",
                "send BoxWindow/saleVolumeWindow/window/saleSlider set_value 1", "tree BoxWindow/saleVolumeWindow/window/saleNumLabel0",
                "send BoxWindow OpenSaleConfirmation", "send BoxWindow SaleBuilding", "frames 5");
            Assert.Contains("+ itemSprite [building_1]\n  + itemNumLabel \"x1\"", output);
            Assert.Contains("+ buildingPriceLabel0 \"20\"", output);
            Assert.Contains("+ saleNumLabel0 \"x2\"", output);
            Assert.Equal("-5 0 -20 0 0 0 0", Row(game, 2, 1, 1));
            Assert.Equal(-5, Db(game, db => db.ExecuteScalar<int>("SELECT use_flag FROM Tbl_User_Item WHERE category_id = 2 AND item_id = 1 AND state03 = 2")));
            // 500 coins plus two beds at the listed price of 20 gives the 540 reported to the
            // server.
            Assert.Contains(game.Server.Received, r => r.Path.EndsWith("/history/insertUserItems") && r.Field("item_category") == "99" && r.Field("item_volume") == "2" && r.Field("coin_after") == "540");
        }
    }

    [Fact]
    public void APaintingIsTriedOnAWallAndKept()
    {
        using (GameProcess game = Room())
        {
            SetSaved(game, "trainingExp", 250); // level 3
            // The interior is bought, tried on the wall and kept with Finish; clicking the same
            // wall afterwards opens the box on its fourth tab.
            string output = Play(game, "send CageWindowManager OpenShopWindow", "send " + Shop + "tabs/Interior OnClick", "frames 5",
                "send " + Shop + "itemGrid/0001 OpenConfirmationWindow", "send ShopWindow ClickBuy", "frames 5",
                "send ExtensionManager/WallPainting1_0 Click", "send SelectInterior Finish", "frames 10",
                "send ExtensionManager/WallPainting1_0 Click", "frames 10", "tree BoxWindow");
            // 20 starting diamonds less the painting's price leaves 17.
            Assert.Equal(17, Saved(game, "diamondPoint"));
            Assert.Equal("0 1 0 0 0 0 0", Row(game, 5, 214, 0));
            Assert.Contains("+ BoxWindow\n  + tabBack0 []\n  + tabBack1 []\n  + tabBack2 []\n  + tabBack3 [_on]", output);
        }
    }

    [Fact]
    public void AFinishedBuildingIsHarvestedAndStartsOver()
    {
        using (GameProcess game = Room())
        {
            // The arguments fill the placeholders in order, use_flag 0 and then category 1, so
            // every cat row is put in the room, not just one.
            Sql(game, CatInTheRoom, 0, 1);
            // The cat starts caring, the wait is shortened with diamonds, and the next tap
            // collects the result and restarts the timer.
            string output = Play(game, "send CreateFurniture/building1_1 FurnitureTap", "frames 5", Care,
                "send CareSelectWindow StartCare", "send CreateFurniture/building1_1 Shortening", "frames 1", "send ShorterWorkingWindow ClickOk", "frames 5",
                "send CreateFurniture/building1_1 FurnitureTap", "frames 30", "tree CreateFurniture/building1_1/timeLabel");
            // Collecting adds 50 to the 500 starting coins, and the speed-up costs one of the 20
            // diamonds.
            Assert.Equal(550, Saved(game, "coinNum"));
            Assert.Equal(19, Saved(game, "diamondPoint"));
            Assert.Equal("0 2 4 30 30 0 0", Row(game, 2, 1, 1));
            Assert.Contains("+ timeLabel \"00:00:29\"", output);
        }
    }

    [Fact]
    public void ACatIsPutToWorkAtABuilding()
    {
        using (GameProcess game = Room())
        {
            // A second cat (2), and both go to work in one visit: the bed's window, once used, opens again for the bowl.
            Sql(game, "INSERT INTO Tbl_User_Item VALUES (1, 2, -1, '', 0, 0, 1, 1, 0, 0, 0, 0, 0, 0)");
            Sql(game, CatInTheRoom, 0, 1);
            string output = Play(game, "send CreateFurniture/building1_1 FurnitureTap", "frames 5", "tree CareSelectWindow/animalSelectWindow",
                Care, "tree CareSelectWindow/confirmationWindow",
                "send CareSelectWindow StartCare", "frames 30", "tree CreateFurniture/building1_1/timeLabel",
                "send CreateFurniture/building3_1 FurnitureTap", "frames 5", Care.Replace("(Clone)", "(Clone)[1]"), "send CareSelectWindow StartCare", "frames 5");
            Assert.Contains("+ catSprite [cat_1]", output);
            Assert.Contains("+ confirmationWindow\n  + window", output);
            // The rows differ in their last field, 1 for the bed and 2 for the bowl, after the
            // first and second cat buttons were chosen.
            Assert.Equal("0 2 4 60 60 0 1", Row(game, 2, 1, 1));
            Assert.Equal("0 6 2 90 90 0 2", Row(game, 2, 3, 1));
            Assert.Contains("+ timeLabel \"00:00:59\"", output);
        }
    }

    [Fact]
    public void TheKitchenCooksADishFromItsMaterials()
    {
        using (GameProcess game = Room())
        {
            // The tutorial's dish was collected, and two carrots (plant 2) were grown.
            Sql(game, Ready, 3, 97);
            Sql(game, "UPDATE Tbl_Data_Str SET Data = ? WHERE Id = ?", "2_2", 11);
            string output = Play(game, "send CreateFurniture/maker97_1 FurnitureTap", "frames 5", "tree RecipeWindow/messageWindow/window",
                Recipe + " SetCreateFood", "send RecipeWindow CheckMaterial", "frames 30", "tree CityHeader/coinNum0");
            Assert.Contains("+ recipeNameLabel \"Carrot soup\"", output);
            // The soup costs 10 of the 500 coins.
            Assert.Contains("+ coinNum0 \"490\"", output);
            Assert.Equal("2_0", Plants(game));
            Assert.Equal("0 -118 40 120 120 0 21", Row(game, 3, 97, 1));
        }
    }

    [Fact]
    public void APlanterGrowsTheChosenVegetable()
    {
        using (GameProcess game = Room())
        {
            // A vegetable is chosen and planted, the timer is shortened with diamonds, and a tap
            // collects the crop.
            string output = Play(game, "send CreateFurniture/maker95_1 FurnitureTap", "frames 5", "tree SelectVegetables",
                "send SelectVegetables/selectVegetablesButtonBase(Clone) OnClick", "send SelectVegetables StartPlant", "frames 5",
                "tree CreateFurniture/maker95_1/timeLabel", "send CreateFurniture/maker95_1 Shortening", "frames 1", "send ShorterWorkingWindow ClickOk",
                "send CreateFurniture/maker95_1 FurnitureTap", "frames 5");
            Assert.Contains("+ icon [item_1]\n    + time \"1m\"\n    + haveNum \"x2\"", output);
            Assert.Contains("+ timeLabel \"00:00:59\"", output);
            Assert.Equal("3_0", Plants(game));
            // The speed-up costs one of the 20 diamonds.
            Assert.Equal(19, Saved(game, "diamondPoint"));
            Assert.Equal("0 -2 4 0 0 0 0", Row(game, 3, 95, 1));
        }
    }

    [Fact]
    public void DiamondsFinishATimer()
    {
        using (GameProcess game = Room())
        {
            string output = Play(game, "send CreateFurniture/maker97_1 Shortening", "frames 1", "tree ShorterWorkingWindow/payNum",
                "send ShorterWorkingWindow ClickOk", "frames 1");
            Assert.Contains("+ payNum \"1\"", output);
            Assert.Equal(19, Saved(game, "diamondPoint"));
            // Compared with the row after cooking, state07 is 0 here: the speed-up clears only
            // that field, while the Ready update clears state09 as well.
            Assert.Equal("0 -118 40 120 0 0 21", Row(game, 3, 97, 1));
            Assert.Contains(game.Server.Received, r => r.Path.EndsWith("/history/insertUserItems") && r.Field("item_category") == "88");
        }
    }

    [Fact]
    public void APieceBoughtForAFullRoomGoesIntoTheBoxAndStaysThere()
    {
        using (GameProcess game = Room())
        {
            // Two planters fill a floor.
            SetSaved(game, "coinNum", 1000);
            string output = Play(game, "send CageWindowManager OpenShopWindow", "send " + Shop + "tabs/Maker OnClick", "frames 5",
                "send " + Shop + "itemGrid/0004 OpenConfirmationWindow", "send ShopWindow ClickBuy", "frames 5", "send SelectBuilding BuildingMoveFinish", "frames 5",
                "send CageWindowManager OpenShopWindow", "frames 5", "send " + Shop + "itemGrid/0004 OpenConfirmationWindow", "tree ShopWindow/limitObject",
                "send ShopWindow ClickBuy", "frames 5", "send CageWindowManager OpenBoxWindow", "send BoxWindow SetTab 1", "frames 5", "tree " + Box,
                "send " + Box + " OnClick", "frames 10", "tree BoxWindow/limitWindow", "tree CreateFurniture");
            Assert.Equal(400, Saved(game, "coinNum"));
            Assert.Equal("0 39 0 0 0 0 0", Row(game, 3, 95, 2));
            // Copy 3 stays in the box (use_flag -1); clicking it in the box opens the limit window
            // instead of placing a maker95_3.
            Assert.Equal("-1 0 0 0 0 0 0", Row(game, 3, 95, 3));
            Assert.Contains("+ limitObject", output);
            Assert.Contains("+ itemSprite [building_95]\n  + itemNumLabel \"x1\"", output);
            Assert.Contains("+ limitWindow\n  + window", output);
            Assert.DoesNotContain("maker95_3", output);
        }
    }

    [Fact]
    public void WhatIsCancelledCostsNothingAndAReplacedFloorGoesIntoTheBox()
    {
        using (GameProcess game = Room())
        {
            // The bed purchase is cancelled during the move; the floor purchase is cancelled once
            // and then bought again and placed on Floor1.
            string output = Play(game, "send CageWindowManager OpenShopWindow", "frames 5", "send " + Shop + "itemGrid/0004 OpenConfirmationWindow",
                "send ShopWindow ClickBuy", "frames 5", "send SelectBuilding BuildingMoveCancel", "frames 5", "tree CreateFurniture",
                "send " + Shop + "tabs/Interior OnClick", "send " + Shop + "itemGrid/0004 OpenConfirmationWindow", "send ShopWindow ClickBuy", "frames 5",
                "send SelectInterior Cancel", "frames 5", "send " + Shop + "itemGrid/0004 OpenConfirmationWindow", "send ShopWindow ClickBuy", "frames 5",
                "send ExtensionManager/Floor1 Click", "send SelectInterior Finish", "frames 5");
            Assert.DoesNotContain("building1_2", output);
            // No row for a second bed shows that the cancelled purchase was never recorded.
            Assert.Null(Row(game, 2, 1, 2));
            Assert.Equal(400, Saved(game, "coinNum"));
            Assert.Equal("-1 0 0 0 0 0 0", Row(game, 5, 212, 1));
            // The new floor takes copy 2's place, and the old copy 1 goes to the box.
            Assert.Equal("0 1 0 0 0 0 0", Row(game, 5, 212, 2));
        }
    }

    [Fact]
    public void MissingMaterialsCostDiamondsAndNothingIsDoneWithoutTheMoney()
    {
        using (GameProcess game = Room())
        {
            // Only 15 coins and 1 diamond are left, too few for the cookie and too few to speed up
            // after the soup.
            SetSaved(game, "coinNum", 15, "diamondPoint", 1);
            Sql(game, Ready, 3, 97);
            // The cookie (20 coins) is refused; the soup lacks two carrots, one diamond's worth; the
            // planter can't be sped up with none left.
            string output = Play(game, "send CreateFurniture/maker97_1 FurnitureTap", "frames 5", Recipe + "[1] SetCreateFood", "send RecipeWindow CheckMaterial", "frames 5",
                "tree RecipeWindow/chargeMessageWindow", Recipe + " SetCreateFood", "send RecipeWindow CheckMaterial", "frames 5", "tree RecipeWindow/materialValueLabel",
                "send RecipeWindow CreateByDiamond", "frames 5", "send CreateFurniture/maker95_1 FurnitureTap", "frames 5",
                "send SelectVegetables/selectVegetablesButtonBase(Clone) OnClick", "send SelectVegetables StartPlant", "frames 5",
                "send CreateFurniture/maker95_1 Shortening", "frames 1", "send ShorterWorkingWindow ClickOk", "frames 5");
            // The cookie's refusal shows only the charge message node, whose window child is
            // listed as off.
            Assert.Contains("+ chargeMessageWindow\n  - window", output);
            Assert.Contains("+ materialValueLabel \"x1\"", output);
            // The kitchen row matches the one from a normal soup, so paying the diamond for the
            // missing carrots still cooks it.
            Assert.Equal("0 -118 40 120 120 0 21", Row(game, 3, 97, 1));
            Assert.Equal("2_0", Plants(game));
            // The planter keeps its timer because the speed-up found no diamond to spend.
            Assert.Equal("0 -2 4 60 60 0 1", Row(game, 3, 95, 1));
            Assert.Equal(0, Saved(game, "diamondPoint"));
            // The soup's 10 coins leave 5 of the 15.
            Assert.Equal(5, Saved(game, "coinNum"));
        }
    }
}
