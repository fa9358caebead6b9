/*
 * Drives the shop and reward code on components built by hand inside a GameData scope. Each test
 * starts from GameData.MakeSaveData and checks the outcome through save.data and the ORM lists.
 * Window and BuyWindow assemble the MessageWindow, BuyCheckWindow and BuyDiamondWindow objects
 * that the purchase paths reach, filling their private window fields by reflection. The last two
 * tests cover the floor hit test and the room's furniture limit through static helpers of
 * ExtensionManager and CreateFurniture.
 */
using System.Collections.Generic;
using System.Reflection;
using SimpleSQL;
using UnityEngine;
using Xunit;

// Paying (BuyDiamondWindow.CheckCurrency, BuyDiamondButton, CoinShop), rewards going to their
// stores (BuyDiamondWindow.GetItem) and a cat's order counting up (OrderManager).
public class ShopTests
{
    static MessageWindow Window(string name)
    {
        GameObject go = new GameObject(name);
        MessageWindow window = go.AddComponent<MessageWindow>();
        // Each window gets a body object of its own, and its tweens are set to None so that
        // opening and closing use no tween. The tests read openFlag to see whether a window was
        // asked to open.
        window.window = new GameObject(name + "Body");
        window.openTweenType = MessageWindow.TweenType.None;
        window.closeTweenType = MessageWindow.TweenType.None;
        return window;
    }

    // A purchase window whose "not enough" check opens the given coin shop window.
    static BuyDiamondWindow BuyWindow(MessageWindow coinShopWindow)
    {
        GameObject go = new GameObject("BuyDiamondWindow");
        BuyDiamondWindow buyWindow = go.AddComponent<BuyDiamondWindow>();
        BuyCheckWindow check = new GameObject("BuyCheckWindow").AddComponent<BuyCheckWindow>();
        // coinShopWindow and messageWindow are private fields, so they are set through reflection.
        // If either field is renamed, GetField returns null and SetValue throws, which fails every
        // test that builds a buy window.
        typeof(BuyCheckWindow).GetField("coinShopWindow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(check, coinShopWindow);
        buyWindow.checkWindow = check;
        typeof(BuyDiamondWindow).GetField("messageWindow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(buyWindow, Window("BuyWindow"));
        return buyWindow;
    }

    [Fact]
    public void CheckCurrencyTellsWhetherThePriceCanBePaidAndOpensTheShopWhenNot()
    {
        using (new GameData())
        {
            SaveData save = GameData.MakeSaveData();
            save.data.coinNum = 100;
            save.data.diamondPoint = 3;
            MessageWindow coinShop = Window("CoinShopWindow");
            BuyDiamondWindow buyWindow = BuyWindow(coinShop);

            // Enough: true, and the money is left for the caller to take.
            Assert.True(buyWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Coin, 100));
            Assert.Equal(100, save.data.coinNum);
            Assert.True(buyWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, 3));

            // Short: false; the coin shop opens only when asked to.
            Assert.False(buyWindow.CheckCurrency(false, BuyDiamondButton.CurrencyType.Coin, 101));
            Assert.False(coinShop.openFlag);
            Assert.False(buyWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Coin, 101));
            Assert.True(coinShop.openFlag);
            Assert.Equal(100, save.data.coinNum);
        }
    }

    [Fact]
    public void BuyingHeartsTakesTheDiamondsOnlyWhenThereAreEnough()
    {
        using (new GameData())
        {
            SaveData save = GameData.MakeSaveData();
            // LifeUp is priced at 5 diamonds for the rest of the test.
            BuyDiamondButton.UpdatePrice(BuyDiamondButton.ItemType.LifeUp, 5, true);
            BuyDiamondWindow buyWindow = BuyWindow(Window("CoinShopWindow"));
            BuyDiamondButton button = new GameObject("LifeButton").AddComponent<BuyDiamondButton>();
            button.itemType = BuyDiamondButton.ItemType.LifeUp;
            button.buyDiamondWindow = buyWindow;
            // The number of hearts one LifeUp adds is read from the item list, so the test does
            // not depend on its value.
            int hearts = BuyDiamondButton.itemList[(int)BuyDiamondButton.ItemType.LifeUp].addNum;

            save.data.diamondPoint = 4;
            save.data.chancePoint = 0;
            // OpenBuyWindow passes the button's item type on to the buy window, and ClickBuy then
            // pays for that type.
            button.OpenBuyWindow();
            Assert.Equal(BuyDiamondButton.ItemType.LifeUp, buyWindow.itemType);
            buyWindow.ClickBuy();
            // 4 diamonds fall short of the price of 5, so neither the diamonds nor the hearts
            // change.
            Assert.Equal(4, save.data.diamondPoint);
            Assert.Equal(0, save.data.chancePoint);

            save.data.diamondPoint = 12;
            // ClickBuy is called again on the same open window: 12 - 5 leaves 7 diamonds, and the
            // hearts are added once.
            buyWindow.ClickBuy();
            Assert.Equal(7, save.data.diamondPoint);
            Assert.Equal(hearts, save.data.chancePoint);
            // The possession count shown for LifeUp matches the hearts in the save.
            Assert.Equal(hearts, BuyDiamondButton.GetItemPossession(BuyDiamondButton.ItemType.LifeUp));
        }
    }

    [Fact]
    public void CoinsAreBoughtWithDiamonds()
    {
        using (new GameData())
        {
            SaveData save = GameData.MakeSaveData();
            save.data.coinNum = 0;
            save.data.diamondPoint = 15;
            CoinShop shop = new GameObject("CoinShop").AddComponent<CoinShop>();
            typeof(CoinShop).GetField("buyDiamondWindow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(shop, BuyWindow(Window("CoinShopWindow")));
            // The second and fourth arguments act as a price of 10 diamonds and a reward of 1000
            // coins, so 15 diamonds drop to 5.
            DiamondShop.DiamondInfo pack = new DiamondShop.DiamondInfo("coin_s", 10, "10", 1000, "", "", "coin_1", 0, string.Empty, false);

            shop.BuyCoin(pack);
            Assert.Equal(5, save.data.diamondPoint);
            Assert.Equal(1000, save.data.coinNum);

            // Five diamonds are not enough for a second pack.
            shop.BuyCoin(pack);
            Assert.Equal(5, save.data.diamondPoint);
            Assert.Equal(1000, save.data.coinNum);
        }
    }

    [Fact]
    public void GetItemPutsEachRewardInItsStore()
    {
        using (new GameData())
        {
            SaveData save = GameData.MakeSaveData();
            int coins = save.data.coinNum;
            int diamonds = save.data.diamondPoint;
            int hearts = save.data.chancePoint;

            // For Coin and item, GetItem returns the new total, so the expected values are the
            // starting counts plus the reward. The item category adds to diamondPoint.
            Assert.Equal(coins + 300, BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Coin, 0, 300));
            Assert.Equal(diamonds + 5, BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.item, -1, 5));
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.heart, -1, 2);
            Assert.Equal(hearts + 2, save.data.chancePoint);
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Hammer, 0, 1);
            // Hammers start at zero here, so one reward reads back as 1.
            Assert.Equal(1, save.data.hammerPoint);

            // Plants and toys go to the city item lists, a recipe is unlocked.
            int plants = save.GetItemCityNum(ORMAccessMst.MstItemCategory.plant, 2);
            // The Food reward with id 2 adds to plant 2's city count: 3 more than before.
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Food, 2, 3);
            Assert.Equal(plants + 3, save.GetItemCityNum(ORMAccessMst.MstItemCategory.plant, 2));
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.FeatherToy, 1, 2);
            Assert.Equal(2, save.GetItemCityNum(ORMAccessMst.MstItemCategory.featherToy, 1));
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Recipe, 23, 1);
            // Reward id 23 is expected to unlock recipe 3. Only a non-zero count is checked.
            Assert.True(save.GetItemCityNum(ORMAccessMst.MstItemCategory.recipe, 3) != 0);

            // Furniture goes into the box as a new copy; cat powers are held unequipped.
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Goods, 221, 2);
            List<Tbl_User_Item> cushions = save.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Goods, ORMAccess.UseFlagType.Get, 221);
            Assert.Equal(2, cushions.Count);
            Assert.NotEqual(cushions[0].state03, cushions[1].state03);
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.CatEffect, 36, 1);
            Assert.Single(save.oRMAccess.GetDataItemList(ORMAccess.CategoryType.CatEffect, 36));

            // A new cat comes to the room.
            int cats = save.tbl_user_catList.Count;
            // One cat reward adds one row to tbl_user_catList.
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 2, 1);
            Assert.Equal(cats + 1, save.tbl_user_catList.Count);

            // A category this version cannot give changes nothing.
            Assert.Equal(0, BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Wheel, 1, 1));
        }
    }

    [Fact]
    public void AnOrderCountsUpUntilItIsDone()
    {
        using (new GameData())
        {
            SaveData save = GameData.MakeSaveData();
            // The first order: cat 1 looked after at a furniture of type 1.
            int orderIndex = 0;
            // CreateNewOrder writes the next order and moves orderIndex on by one, from 0 to 1.
            OrderManager.CreateNewOrder(ref orderIndex);
            Assert.Equal(1, orderIndex);
            List<Tbl_User_Item> orders = save.GetRunOrderList();
            Assert.Single(orders);
            // The new order reads 1 in state02 and in state04. Its progress count, state06, starts
            // at 0.
            Assert.Equal(1, orders[0].state02);
            Assert.Equal(1, orders[0].state04);
            Assert.Equal(0, orders[0].state06);

            // Work of another kind, at another furniture or by another cat does not count.
            OrderManager.OrderAddProgress(OrderManager.OrderType.Plant, 1, 1);
            OrderManager.OrderAddProgress(OrderManager.OrderType.Care, 2, 1, false, 1, -1, 1);
            OrderManager.OrderAddProgress(OrderManager.OrderType.Care, 1, 1, false, 2, -1, 1);
            Assert.Equal(0, save.GetRunOrderList()[0].state06);

            // Only a call that matches the order in type and in both ids raises state06, here from
            // 0 to 1.
            OrderManager.OrderAddProgress(OrderManager.OrderType.Care, 1, 1, false, 1, -1, 1);
            Assert.Equal(1, save.GetRunOrderList()[0].state06);
            // Done orders do not go past what was asked.
            OrderManager.OrderAddProgress(OrderManager.OrderType.Care, 1, 1, false, 1, -1, 1);
            Assert.Equal(1, save.GetRunOrderList()[0].state06);

            // No second order while one is waiting for its reward.
            OrderManager.CreateNewOrder(ref orderIndex);
            Assert.Single(save.GetRunOrderList());
        }
    }

    [Fact]
    public void AFloorIsHitInsideItsDiamondWhicheverWayTheCornersGo()
    {
        // A floor diamond 948 wide and 480 high, centred on the origin and given by its four
        // corners.
        Vector3 left = new Vector3(-474f, 0f), top = new Vector3(0f, 240f), right = new Vector3(474f, 0f), bottom = new Vector3(0f, -240f);
        // (100, 50) lies inside: 100/474 + 50/240 is about 0.42, which is below 1.
        Assert.True(ExtensionManager.HittestPointPolygon(left, top, right, bottom, new Vector3(100f, 50f)));
        // Listing the corners the other way round gives the same answer.
        Assert.True(ExtensionManager.HittestPointPolygon(left, bottom, right, top, new Vector3(100f, 50f)));
        // A point exactly on a corner counts as a hit.
        Assert.True(ExtensionManager.HittestPointPolygon(left, top, right, bottom, new Vector3(474f, 0f)));
        // (400, 200) lies outside: 400/474 + 200/240 is about 1.68, which is above 1.
        Assert.False(ExtensionManager.HittestPointPolygon(left, top, right, bottom, new Vector3(400f, 200f)));
    }

    [Fact]
    public void TheRoomTakesFurnitureUpToItsLimit()
    {
        using (new GameData())
        {
            GameData.MakeSaveData();
            // Init is called on a CreateFurniture component before its static limit checks are
            // used.
            new GameObject("CreateFurniture").AddComponent<CreateFurniture>().Init();
            int placed = 0;
            // CheckLimit turns true once the goods count is full. The cap of 100 stops the loop if
            // that never happens, and the count then fails the check below.
            while (!CreateFurniture.CheckLimit(ORMAccessMst.BuildingCategory.goods, 1) && placed < 100)
            {
                CreateFurniture.AddFurnitureNum(ORMAccessMst.BuildingCategory.goods, 1, null);
                placed++;
            }
            // One floor: 15 goods.
            Assert.Equal(15, placed);
            // Taking one piece away brings goods back under the limit. Interior has a limit of its
            // own, which the goods placed here leave untouched.
            CreateFurniture.AddFurnitureNum(ORMAccessMst.BuildingCategory.goods, -1, null);
            Assert.False(CreateFurniture.CheckLimit(ORMAccessMst.BuildingCategory.goods, 1));
            Assert.False(CreateFurniture.CheckLimit(ORMAccessMst.BuildingCategory.interior, 1));
        }
    }
}
