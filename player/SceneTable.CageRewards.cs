// The scene table, the room's rewards and shops: the roulette, the gachas, the video buttons, the
// offer wall, the diamond and coin shops, the purchase windows and the native ad. A scene holds one
// window per field here, where the placeholder rule would give every MessageWindow link the same one;
// what is made here for one link is that link's own (Own), but the room's purchase windows.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageRewards()
    {
        CageWindowManager windows = Find<CageWindowManager>();

        // The room's free video for hearts, with its own windows; the button plays AdColony's too.
        UnityAdsButton video = GameObject.Find("UnityAdsButton").GetComponent<UnityAdsButton>();
        video.gameObject.AddComponent<AdColonyButton>();
        Set(video, "heartType", DiamondShop.HeartType.Life);
        foreach (string field in new[] { "loadWindow", "getItemWindow", "infoWindow" }) Set(video, field, Window(video.gameObject, field));
        EngineHost.LeaveEmpty(video, "resultTouchMessage");

        // One purchase window and one "not enough" window for the room: every link to them gets these.
        BuyDiamondWindow buyWindow = Child(windows.gameObject, "buyDiamondWindow").AddComponent<BuyDiamondWindow>();
        Set(buyWindow, "messageWindow", Window(buyWindow.gameObject, "messageWindow"));
        BuyCheckWindow checkWindow = Child(windows.gameObject, "buyCheckWindow").AddComponent<BuyCheckWindow>();
        checkWindow.messageWindow = Window(checkWindow.gameObject, "messageWindow");
        buyWindow.checkWindow = windows.buyCheckWindow = checkWindow;

        // The diamond shop lists its products in its own window; a product's copy buys diamonds with
        // its own store button, so the template has no coin shop.
        DiamondShop diamondShop = Find<DiamondShop>();
        MessageWindow diamondWindow = Window(diamondShop.gameObject, "messageWindow");
        Set(diamondShop, "messageWindow", diamondWindow);
        windows.diamondShopWindow = diamondWindow;
        diamondShop.diamondShopItemBase = Own(Child(diamondWindow.window, "diamondShopItemBase").AddComponent<DiamondShopItem>());
        diamondShop.diamondShopItemBase.diamondShop = diamondShop;
        diamondShop.diamondShopItemBase.buyButtonController = Own(Child(diamondShop.diamondShopItemBase.gameObject, "buyButtonController").AddComponent<BuyButtonController>());
        EngineHost.LeaveEmpty(diamondShop.diamondShopItemBase, "coinShop");
        // The offer wall's button in the shop.
        GameObject offerWall = Child(diamondWindow.window, "shopTapJoyObject");
        Own(offerWall.AddComponent<TapjoyShowOfferButton>());
        Set(diamondShop, "shopTapJoyObject", offerWall);

        // The coin shop: its packs are laid out in its window when the window opens.
        MessageWindow coinWindow = Window(windows.gameObject, "coinShopWindow");
        CoinShop coinShop = Own(coinWindow.window.AddComponent<CoinShop>());
        Set(coinShop, "coinShopItemBase", Own(Child(coinWindow.window, "coinShopItemBase").AddComponent<DiamondShopItem>()));
        Set(coinShop, "confirmationWindow", Window(coinWindow.gameObject, "confirmationWindow"));
        windows.coinShopWindow = coinWindow;
        Set(checkWindow, "coinShopWindow", coinWindow);

        // No lives: the window with its heart purchase.
        NoLifeWindow noLife = Own(Child(windows.gameObject, "noLifeWindow").AddComponent<NoLifeWindow>());
        noLife.noLifeWindow = windows.noLifeWindow = Own(noLife.gameObject.AddComponent<MessageWindow>());
        noLife.noLifeWindow.window = Child(noLife.gameObject, "window");
        noLife.lifePointBuyButton = Button(noLife.noLifeWindow.window, "lifePointBuyButton", BuyDiamondButton.ItemType.LifeUp, null, null);

        // The roulette: its own windows, and the video button in the spin window that reports back.
        RouletteManager roulette = Find<RouletteManager>();
        foreach (string field in new[] { "loginWindow", "getItemWindow", "getItemWindowfirst", "shorterWindow", "confirmWindow" })
            Set(roulette, field, Window(roulette.gameObject, field));
        // No cat runs on the board: the code goes without one, and a second cat in the scene would
        // be taken for the template of the room's cats.
        EngineHost.LeaveEmpty(roulette, "catIconSprite");
        VideoButton(roulette.loginWindow.window, roulette.gameObject, "UnityAdsResult");

        // The collection and dress-up gacha: a paid or free draw starts it.
        GachaTest gacha = Own(Root("GachaTest", typeof(GachaTest)).GetComponent<GachaTest>());
        Set(gacha, "messageWindow", Window(gacha.gameObject, "messageWindow"));
        gacha.collectionRouletteButton = Button(gacha.gameObject, "collectionRouletteButton", BuyDiamondButton.ItemType.CollectionGacha, gacha.gameObject, "CollectionGacha");
        gacha.dressUpButton = Button(gacha.gameObject, "dressUpButton", BuyDiamondButton.ItemType.DressUpGacha, gacha.gameObject, "DressUpGacha");

        // The collection roulette, turned by a paid draw, a video or a share.
        CollectionRoulette collection = Own(Root("CollectionRoulette", typeof(CollectionRoulette)).GetComponent<CollectionRoulette>());
        foreach (string field in new[] { "loginWindow", "getItemWindow", "getItemWindowfirst" })
            Set(collection, field, Window(collection.gameObject, field));
        EngineHost.LeaveEmpty(collection, "catIconSprite");
        collection.targetBase = Own(Child(collection.gameObject, "targetBase").AddComponent<RouletteTarget>());
        collection.collectionRouletteButton = Button(collection.gameObject, "collectionRouletteButton", BuyDiamondButton.ItemType.CollectionGacha, collection.gameObject, "TouchStart");
        // Its spin button plays the video.
        collection.rouletteButtonObject = Child(collection.gameObject, "rouletteButtonObject");
        VideoButton(collection.rouletteButtonObject, collection.gameObject, "UnityAdsResult");

        // The native ad: its loading window and its own window.
        NativeAdsWindow nativeAd = Own(Root("NativeAdsWindow", typeof(NativeAdsWindow)).GetComponent<NativeAdsWindow>());
        Set(nativeAd, "loadingWindow", Window(nativeAd.gameObject, "loadingWindow"));
        Set(nativeAd, "window", Window(nativeAd.gameObject, "window"));
    }

    // Made for the links set here only; the placeholder rule gives it to no other field.
    static T Own<T>(T component) where T : Component
    {
        EngineHost.LinkedOnly(component);
        return component;
    }

    static MessageWindow Window(GameObject parent, string name) { return Own(PlainWindow(parent, name)); }

    // A window with its frame, which the placeholders of other links may take too.
    static MessageWindow PlainWindow(GameObject parent, string name)
    {
        MessageWindow window = Child(parent, name).AddComponent<MessageWindow>();
        window.window = Child(window.gameObject, "window");
        return window;
    }

    // A purchase button for one item, calling method on target once bought.
    static BuyDiamondButton Button(GameObject parent, string name, BuyDiamondButton.ItemType type, GameObject target, string method)
    {
        BuyDiamondButton button = Own(Child(parent, name).AddComponent<BuyDiamondButton>());
        button.itemType = type;
        button.successTarget = target;
        button.successMethodName = method;
        if (target == null) EngineHost.LeaveEmpty(button, "successTarget");
        return button;
    }

    // A video button whose finished video sends method to target (and nothing else), as the
    // roulettes' buttons are set.
    static UnityAdsButton VideoButton(GameObject parent, GameObject target, string method)
    {
        UnityAdsButton button = Own(Child(parent, "videoButton").AddComponent<UnityAdsButton>());
        TouchMessage message = Own(Child(button.gameObject, "resultTouchMessage").AddComponent<TouchMessage>());
        message.sendObjects = new List<TouchMessage.SendObject> { new TouchMessage.SendObject(target, method, null) };
        Set(button, "resultTouchMessage", message);
        Set(button, "resultTouchMessageOnly", true);
        Set(button, "rouletteFlag", true);
        foreach (string field in new[] { "loadWindow", "getItemWindow", "infoWindow" }) Set(button, field, Window(button.gameObject, field));
        return button;
    }
}
