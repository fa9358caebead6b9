/*
 * Drives a full GameProcess through scripted commands (send a message to an object path, advance
 * frames, print an object's tree). It judges each scenario by the printed output, the game's log,
 * the requests its GameServer recorded and fields read back from SaveData.xml. Player builds the
 * save from a first run and edits its fields before the scenario. Run puts the title tap before
 * each scenario and fails on any exception in the log, and Logged narrows item-history posts by
 * app_type. The purchase test instead builds the purchase objects inside the test process, against
 * a server of its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using CF.Purchase;
using LocalServer;
using UnityEngine;
using Xunit;

// The jobs that pay or reward: the roulettes, the gachas, the reward video, the offer
// wall, the diamond and coin shops and the ads, from the game's start.
public class RewardJobTests
{
    /// <summary>
    /// Taps the title and lets 60 frames pass, so each scenario's own commands begin from the room
    /// and not from the title screen.
    /// </summary>
    static readonly string[] ToRoom = { "send TitleManager TouchToStart", "frames 60" };

    // A player past the tutorial at level 3 (as a player with experience is taken to be), from a
    // first start's save with these fields changed; today's login bonus was taken at an earlier login.
    static GameProcess Player(params string[] fields)
    {
        GameProcess game = new GameProcess();
        // A first Run with no commands creates the save file that is edited next.
        game.Run();
        string file = game.DataFile("SaveData.xml");
        string xml = File.ReadAllText(file);
        // trainingExp=300 is appended last, so the level is set even when a caller passes no
        // fields, and it would overwrite any trainingExp a caller passed.
        foreach (string field in fields.Append("trainingExp=300"))
        {
            string[] f = field.Split('=');
            // Matches either a filled element (non-greedy, so it stops at its first closing tag)
            // or the self-closed empty form, and writes name, value and closing tag in its place.
            // A field absent from the save is left out. A value such as <int>3</int><int>3</int>
            // for stageStars is inserted as raw XML.
            xml = Regex.Replace(xml, "<" + f[0] + ">.*?</" + f[0] + ">|<" + f[0] + " />", "<" + f[0] + ">" + f[1] + "</" + f[0] + ">");
        }
        File.WriteAllText(file, xml);
        // The deviceId is read from the edited save, so the server call below is tied to this
        // player.
        string device = Regex.Match(xml, "<deviceId>(.*?)</deviceId>").Groups[1].Value;
        using (HttpClient http = new HttpClient())
            http.PostAsync(game.Server.BaseUrl + "/user/checkUtil", new FormUrlEncodedContent(new[] { KeyValuePair.Create("device_id", device) })).Result.EnsureSuccessStatusCode();
        return game;
    }

    static string Run(GameProcess game, params string[] commands)
    {
        // Carriage returns are removed so the expected texts, written with \n, match whatever line
        // ending the output uses.
        string output = game.Run(ToRoom.Concat(commands).ToArray()).Replace("\r", "");
        // Any "Exception" in the log fails the test, even when the output itself looks right.
        Assert.DoesNotContain("Exception", game.Log);
        return output;
    }

    static int Saved(GameProcess game, string field)
    {
        // Takes the text between the field's first opening tag and the next '<', parses it with
        // the invariant culture and truncates it with the int cast: "12.9" gives 12, and "500"
        // gives 500.
        string value = Regex.Match(File.ReadAllText(game.DataFile("SaveData.xml")), "<" + field + ">(.*?)<").Groups[1].Value;
        return (int)float.Parse(value, CultureInfo.InvariantCulture);
    }

    static ReceivedRequest[] Logged(GameProcess game, string appType)
    {
        // Only item-history posts count, narrowed by app_type; the tests use the count to tell how
        // many times one feature paid out or charged.
        return game.Server.Received.Where(r => r.Path == "/history/insertUserItems" && r.Field("app_type") == appType).ToArray();
    }

    [Fact]
    public void TheRouletteTurnsAfterItsVideoAndDiamondsSkipTheWait()
    {
        using (GameProcess game = Player("diamondPoint=500"))
        {
            // The video button is pressed before CatStart so the turn is allowed. EndAnime and
            // ClickOk then close the prize, and timeAndYesLabel is printed twice: once with the
            // wait just begun and once after ClickOk has spent diamonds on it.
            string output = Run(game, "send RouletteManager TouchStart", "frames 5", "send RouletteManager/loginWindow/window/videoButton OnClick",
                "frames 120", "send RouletteManager CatStart", "frames 400", "tree RouletteManager/getItemWindow", "tree RouletteManager/getItemNumLabel",
                "tree RouletteManager/timeAndYesLabel", "send RouletteManager EndAnime", "frames 30", "send RouletteManager ClickOk", "frames 5",
                "tree RouletteManager/timeAndYesLabel");
            Assert.Contains("+ getItemWindow\n  + window", output);
            ReceivedRequest prize = Assert.Single(Logged(game, "1001"));
            // The shown amount must equal the item_volume the game logged for the prize, so the
            // display and the record agree.
            Assert.Contains("getItemNumLabel \"x" + prize.Field("item_volume") + "\"", output);
            // 5\d accepts 00:09:50 through 00:09:59, allowing for seconds that pass after the wait
            // begins.
            Assert.Matches("timeAndYesLabel \"00:09:5\\d\"\n\\+ timeAndYesLabel \"OK\"", output);
            // The price is not fixed here. Whatever payment_value was logged must be exactly what
            // left the 500 diamonds: a payment of 100 would leave 400 in the save.
            int paid = int.Parse(Assert.Single(Logged(game, "1002")).Field("payment_value"));
            Assert.True(paid > 0);
            Assert.Equal(500 - paid, Saved(game, "diamondPoint"));
            // Skipping the wait must also post one action of category 107.
            Assert.Contains(game.Server.Received, r => r.Path == "/history/insertUserAction" && r.Field("action_category") == "107");
        }
    }

    [Fact]
    public void WithoutItsVideoTheRouletteOnlyAsksAndTooFewDiamondsDoNotSkipTheWait()
    {
        // rouletteVideoTimer=600 keeps the video from being available, and 3 diamonds are the
        // too-small balance for the skip.
        using (GameProcess game = Player("diamondPoint=3", "rouletteVideoTimer=600"))
        {
            string output = Run(game, "send RouletteManager TouchStart", "frames 5", "tree RouletteManager", "send RouletteManager ClickOk",
                "frames 10", "tree RouletteManager/timeObject", "tree DiamondShop/messageWindow");
            Assert.Contains("+ loginWindow\n    + window", output);
            // No targetBase(Clone) in the roulette's tree means it never turned. The diamond
            // shop's window opening instead shows that ClickOk led to buying diamonds, and no 1002
            // charge was logged.
            Assert.DoesNotContain("targetBase(Clone)", output);
            Assert.Contains("+ timeObject", output);
            Assert.Contains("+ messageWindow\n  + window", output);
            Assert.Equal(3, Saved(game, "diamondPoint"));
            Assert.Empty(Logged(game, "1002"));
        }

        // A new player in the tutorial sees no roulette, and no special ad before clearing stages.
        using (GameProcess game = new GameProcess())
        {
            // In the printed trees "-" marks an inactive object and "+" an active one, so the new
            // player's roulette button is hidden; PlaySpecialAd must leave no ad line in the log.
            string output = Run(game, "tree RouletteManager/rouletteButtonObject", "send VisitManager PlaySpecialAd 0", "frames 10");
            Assert.Contains("- rouletteButtonObject", output);
            Assert.DoesNotContain("[ad] ScreenSwitching", game.Log);
        }
    }

    [Fact]
    public void GachasDrawWithATicketOrTheFreeTurnAndTheCollectionRouletteTurnsAfterAVideo()
    {
        // One collection ticket pays the collection draw, and 20 coins cover only one paid costume
        // draw.
        using (GameProcess game = Player("collectionGachaTicket=1", "coinNum=20"))
        {
            // One costume draw is open, confirm, then 40 frames. It is run three times, with the
            // GachaTest tree printed after the first.
            string[] dress = { "send GachaTest/dressUpButton OpenBuyWindow", "send CageWindowManager/buyDiamondWindow ClickBuy", "frames 40" };
            string output = Run(game, new[] { "send GachaTest OpenCollectionRouletteWindow", "frames 5", "send GachaTest/collectionRouletteButton OpenBuyWindow",
                "tree CageWindowManager/buyDiamondWindow/priceLabel", "send CageWindowManager/buyDiamondWindow ClickBuy", "frames 40" }
                .Concat(dress).Concat(new[] { "tree GachaTest" }).Concat(dress).Concat(dress).Concat(new[] {
                "send CollectionRoulette/rouletteButtonObject/videoButton OnClick", "frames 60", "tree CollectionRoulette",
                "send CollectionWindow OpenCollectionWindow", "frames 5", "tree CollectionWindow" }).ToArray());
            // With a ticket held, the collection draw's price shows 0; after the draw the ticket
            // label and the saved ticket are both 0, and one app_type 5 row is logged.
            Assert.Contains("priceLabel \"0\"", output);
            Assert.Contains("ticketCollectionNumLabel \"0\"", output);
            Assert.Equal(0, Saved(game, "collectionGachaTicket"));
            Assert.Single(Logged(game, "5"));
            // The costume draw is free once, then paid; the third is refused for want of coins.
            Assert.Equal(new[] { "0", "15" }, Logged(game, "6").Select(r => r.Field("coin_after")));
            // 20 coins less the one paid draw of 15 leaves 5. The refused third draw takes nothing
            // and logs nothing, so there are only two app_type 6 rows.
            Assert.Equal(5, Saved(game, "coinNum"));
            // Single fails if the label appears either not at all or more than once in the whole
            // output.
            Assert.Single(Regex.Matches(output, "numLabel \"x1\""));
            Assert.Matches("collectionItemSprite \\[\\w+\\]", output);
            // targetBase(Clone) in the CollectionRoulette tree shows that this roulette turned
            // after its video.
            Assert.Contains("+ targetBase(Clone)", output);
        }
    }

    [Fact]
    public void TheCollectionRouletteShowsThePriceTheServerSets()
    {
        // The server's price row asks 150 instead of the built-in 300.
        using (GameProcess game = new GameProcess(seed => seed["gaccaList"][0]["weight"] = 150))
        {
            // The callback given to GameProcess sets the first gaccaList row's weight to 150. The
            // label must show that value with an x prefix, so the price comes from that field.
            string output = Run(game, "tree CollectionRoulette/priceLabel");
            Assert.Contains("priceLabel \"x150\"", output);
        }
    }

    [Fact]
    public void FiveVideosFillTheGaugeAndGiveAHeart()
    {
        using (GameProcess game = Player())
        {
            // Five copies of "press, then 40 frames", flattened into one command list.
            string[] videos = Enumerable.Repeat(new[] { "send UnityAdsButton OnClick", "frames 40" }, 5).SelectMany(v => v).ToArray();
            string output = Run(game, new[] { "send UnityAdsButton OpenInfo" }.Concat(videos)
                .Concat(new[] { "tree UnityAdsButton/getItemWindow", "tree CityFooter/lifeNumLabel", "tree CityFooter/movieObject", "send UnityAdsButton PlayAVideo" }).ToArray());
            // Splitting on the phrase and subtracting one counts how often it occurs: five videos
            // give six pieces, so 5.
            Assert.Equal(5, game.Log.Split("in zone reward shown to the end").Length - 1);
            Assert.Contains("zone " + AdColonyManager.ZoneId + " shown to the end", game.Log);
            // Each video posts one action of category 700, so five in all.
            Assert.Equal(5, game.Server.Received.Count(r => r.Path == "/history/insertUserAction" && r.Field("action_category") == "700"));
            Assert.Contains("+ getItemWindow\n  + window", output);
            // A heart more, and the video waits its time before it shows again.
            Assert.Contains("lifeNumLabel \"6\"", output);
            Assert.Contains("- movieObject", output);
        }
    }

    [Fact]
    public void EachOfferWallVisitTurnsItsPointsIntoDiamonds()
    {
        // Starting from 0 diamonds, the saved total after two visits is just what they paid: 10
        // each, 20 in all.
        using (GameProcess game = Player("diamondPoint=0"))
        {
            // The wall's button shows when the shop's flag is set.
            string prefs = game.DataFile("playerprefs.json");
            // The flag lives in the player prefs file and not in the save, so its ints section is
            // edited directly before the run.
            JsonObject json = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
            json["ints"]["ShopTapjoyKey"] = 1;
            File.WriteAllText(prefs, json.ToJsonString());
            // The same click is sent twice, with the scene's finish-message call closing the first
            // message between them.
            string wall = "send DiamondShop/messageWindow/window/shopTapJoyObject OnClick";
            string output = Run(game, "send DiamondShop Open", "frames 30", "tree DiamondShop/messageWindow/window/shopTapJoyObject", wall, "frames 5",
                "tree SceneManager2/tapJoyMessageWindow/textMesh", "send SceneManager2 FinishTapJoyMessage", wall, "frames 5");
            Assert.Contains("+ shopTapJoyObject", output);
            // "x10" is one visit's award. Two visits add 20 to both diamondPoint and tapJoyPoints
            // and post one category 101 action each.
            Assert.Contains("textMesh \"x10\"", output);
            Assert.Equal(20, Saved(game, "diamondPoint"));
            Assert.Equal(20, Saved(game, "tapJoyPoints"));
            Assert.Equal(2, game.Server.Received.Count(r => r.Path == "/history/insertUserAction" && r.Field("action_category") == "101"));
        }
    }

    [Fact]
    public void ADiamondPurchaseEndsUnpaid()
    {
        using (GameProcess game = Player("diamondPoint=7"))
        {
            // DiamondShopItem_2's tree shows its amount (x60), its confirmation is opened, and
            // then DiamondShopItem_1's buy button is clicked. The log reports both products as not
            // paid, and the 7 diamonds and isPurchase 0 stay as they were.
            string output = Run(game, "send DiamondShop Open", "frames 30", "tree DiamondShop/messageWindow/window/DiamondShopItem_2",
                "send DiamondShop/messageWindow/window/DiamondShopItem_2 OpenConfirmationWindow",
                "send DiamondShop/messageWindow/window/DiamondShopItem_1/buyButtonController OnClick", "frames 10");
            Assert.Contains("addNumLabel \"x60\"", output);
            Assert.Contains("[purchase] diamond_60: not paid", game.Log);
            Assert.Contains("[purchase] diamond_10: not paid", game.Log);
            Assert.Equal(7, Saved(game, "diamondPoint"));
            Assert.Equal(0, Saved(game, "isPurchase"));
        }
    }

    [Fact]
    public void OnlyAPaidPurchaseOfAShopProductAddsItsDiamonds()
    {
        using (GameData data = new GameData())
        using (GameServer server = new GameServer())
        {
            // The purchase path is built inside the test process: its own GameData and GameServer,
            // GAME_SERVER_URL pointed at that server, and a SceneManager2 object that holds
            // SaveData and MainManager.
            server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
            try
            {
                GameObject go = new GameObject("SceneManager2");
                SaveData save = go.AddComponent<SaveData>();
                // The object is deactivated between the two AddComponent calls, so SaveData is
                // added while it is active and MainManager while it is not.
                go.SetActive(false);
                MainManager main = go.AddComponent<MainManager>();
                // diamondInfoList is static, so it is cleared and given the single product
                // diamond_60 worth 60. Purchase(2) buys that entry, and Purchase(1) matches
                // nothing in the list.
                DiamondShop.diamondInfoList.Clear();
                DiamondShop.diamondInfoList.Add(new DiamondShop.DiamondInfo("diamond_60", 610, "$4.99", 60, "", "", "dia_2", 1, "BuySuccessDiamond", false, 2));
                PurchaseManager.Initialize(main, "device-a");
                // Polls one frame at a time, for at most 300 frames, until initialization reports
                // Complete. If it never does, the loop just ends and the purchase assertions
                // decide the outcome.
                for (int i = 0; i < 300 && PurchaseManager.IsInitialized != PurchaseManager.InitializeStatus.Complete; i++) EngineHost.RunFrames(1);
                // The baseline is read from the save, so the checks are relative to whatever a
                // fresh save holds.
                int diamonds = save.data.diamondPoint;

                PurchaseManager.Purchase(2);
                // NextPurchasePaid starts false here, so the first purchase ends unpaid and adds
                // nothing.
                Assert.Equal(diamonds, save.data.diamondPoint);
                PurchaseManager.NextPurchasePaid = true;
                PurchaseManager.Purchase(2);
                Assert.Equal(diamonds + 60, save.data.diamondPoint);
                Assert.Equal(1, save.data.isPurchase);

                // A product the shop did not list gives nothing, paid or not.
                PurchaseManager.NextPurchasePaid = true;
                PurchaseManager.Purchase(1);
                Assert.Equal(diamonds + 60, save.data.diamondPoint);
                Assert.Equal(1, save.data.isPurchase);
            }
            finally
            {
                // The flag and the shop list are static and would carry over into other tests, so
                // they are reset here even when an assertion fails.
                PurchaseManager.NextPurchasePaid = false;
                DiamondShop.diamondInfoList.Clear();
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            }
        }
    }

    [Fact]
    public void CoinsAndHeartsCostDiamondsAndTooFewAreRefused()
    {
        // 15 diamonds and no coins or hearts: after every purchase the test wants, the save must
        // hold 0 diamonds, 1000 coins and 5 chance points.
        using (GameProcess game = Player("diamondPoint=15", "coinNum=0", "chancePoint=0"))
        {
            string coins = "CageWindowManager/coinShopWindow/window";
            // Two coin products are confirmed and bought in turn, and the second must be refused
            // by opening the diamond shop's window. The hearts are then refilled through the
            // no-life window's buy window. The two accepted purchases together cost exactly the 15
            // diamonds held.
            string output = Run(game, "send CageWindowManager OpenCoinShopWindow", "frames 10", "send " + coins + "/CoinShopItem_1 OpenConfirmationWindow",
                "send " + coins + " ClickBuy", "send " + coins + "/CoinShopItem_2 OpenConfirmationWindow", "send " + coins + " ClickBuy", "frames 10",
                "tree DiamondShop/messageWindow", "send CageWindowManager OpenNoLifeWindow", "send CageWindowManager/noLifeWindow Life", "frames 10",
                "tree CageWindowManager/buyDiamondWindow/descriptionLabel", "send CageWindowManager/buyDiamondWindow ClickBuy", "frames 10");
            Assert.Contains("+ messageWindow\n  + window", output);
            Assert.Contains("descriptionLabel \"Refills all your hearts.\"", output);
            Assert.Equal(0, Saved(game, "diamondPoint"));
            Assert.Equal(1000, Saved(game, "coinNum"));
            Assert.Equal(5, Saved(game, "chancePoint"));
        }
    }

    [Fact]
    public void TheNativeAdOpensItsLinkAndASpecialAdPlaysAfterThreeStages()
    {
        // Three entries in stageStars are three cleared stages, and the value is written into the
        // save as raw XML.
        using (GameProcess game = Player("stageStars=<int>3</int><int>3</int><int>2</int>"))
        {
            string output = Run(game, "tree NativeAdsWindow/headlineLabel", "tree NativeAdsWindow/window", "send NativeAdsWindow ClickCtaButton",
                "send NativeAdsWindow Close", "frames 10", "tree NativeAdsWindow/window", "send VisitManager PlaySpecialAd 0", "frames 5");
            Assert.Contains("headlineLabel \"Cat Puzzle Friends\"", output);
            // The first window tree shows the ad open with its inner window active; the one after
            // Close shows the inner window inactive.
            Assert.Contains("+ window\n  + window\n", output);
            Assert.Contains("OpenURL https://download.example/cat-puzzle-friends\n", output);
            Assert.Contains("+ window\n  - window\n", output);
            // Showing the native ad also posts an impression to the server.
            Assert.Contains(game.Server.Received, r => r.Path == "/ad/impression");
            Assert.Contains("[ad] ScreenSwitchingInterstitical", game.Log);
        }
    }
}
