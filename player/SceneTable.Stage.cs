// The scene table: the puzzle stage and the stage map.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    static void BuildStage()
    {
        Roots(typeof(ReadyWindow), typeof(GameManager), typeof(ResultWindow), typeof(MissionWindow), typeof(TimeGauge), typeof(Score),
            typeof(LevelMeter), typeof(StarManager), typeof(CreateBlockManager), typeof(CatSkillSelectWindow), typeof(TalkEvent),
            typeof(StageShareButton), typeof(Heart), typeof(NoLifeWindow), typeof(BuyCheckWindow), typeof(DiamondShop),
            typeof(StageModeManager), typeof(BlockManager), typeof(CityHeader), typeof(UnityAdsButton), typeof(BuyDiamondWindow));
        // The time limit runs down at one second a second.
        Find<TimeGauge>().speed = 1f;
        // The combo effect's levels: combo thresholds in ascending order (Effect.TweenEffect reads the first).
        GameManager game = Find<GameManager>();
        game.effect = Child(game.gameObject, "effect").AddComponent<Effect>();
        game.effect.effectLevel = new List<Effect.EffectLevel>
        {
            new Effect.EffectLevel { combo = 2, spriteName = "combo_1" },
            new Effect.EffectLevel { combo = 5, spriteName = "combo_2" },
            new Effect.EffectLevel { combo = 9, spriteName = "combo_3" },
        };

        // Each window of the stage is its own; the ready window is open when the stage comes up.
        ReadyWindow ready = Find<ReadyWindow>();
        Window(ready, "messageWindow").Open();
        NoLifeWindow noLife = Find<NoLifeWindow>();
        Set(ready, "noLifeWindow", Window(noLife, "noLifeWindow"));
        UnityAdsButton ads = Find<UnityAdsButton>();
        Set(ready, "adsInfoWindow", Window(ads, "infoWindow"));
        Window(ads, "loadWindow");
        Window(ads, "getItemWindow");
        Window(Find<MissionWindow>(), "window");
        Window(game, "menuWindow");
        Window(Find<BuyCheckWindow>(), "messageWindow");
        Window(Find<BuyDiamondWindow>(), "messageWindow");
        // The ready window's video refills a life; its shop button buys the full hearts.
        Set(ads, "heartType", DiamondShop.HeartType.Life);
        noLife.lifePointBuyButton = Child(noLife.gameObject, "lifePointBuyButton").AddComponent<BuyDiamondButton>();
        noLife.lifePointBuyButton.itemType = BuyDiamondButton.ItemType.LifeUp;
        // The three boosters of the ready window, each unchecked.
        Booster(ready, "bombBlock", BlockManager.Type.Bomb, BuyDiamondButton.ItemType.Bomb);
        Booster(ready, "crossBlock", BlockManager.Type.CrossRelease, BuyDiamondButton.ItemType.Cross);
        Booster(ready, "rainbowBlock", BlockManager.Type.SameColorRelease, BuyDiamondButton.ItemType.Rainbow);

        // The skill cat's button (hidden by the window while no skill cat is used) and its icon
        // template, a picture of a cat that the window copies: both asleep, with their room links.
        CatSkillSelectWindow skill = Find<CatSkillSelectWindow>();
        skill.catSkillButton = Hidden(skill.gameObject, "catSkillButton").AddComponent<CatManager>();
        GameObject iconBase = Hidden(skill.gameObject, "catIconBase");
        skill.catIconBase = iconBase.AddComponent<CatIcon>();
        skill.catIconBase.catManager = Child(iconBase, "catManager").AddComponent<CatManager>();
        // The stage has no room: the room these cats link to stays asleep (shown, it would build the
        // room's cats and never end looking for a place inside a floor the stage hasn't), and they
        // have no room's stamina meter or mood window (the code looks for those when it needs them).
        Hidden(skill.gameObject, "room").AddComponent<CageManager>();
        foreach (CatManager cat in new[] { skill.catSkillButton, skill.catIconBase.catManager })
            foreach (string field in new[] { "trainingLevelManager", "feelingCheckWindow" })
                EngineHost.LeaveEmpty(cat, field);
    }

    static MessageWindow Window(Component owner, string field)
    {
        MessageWindow window = PlainWindow(owner.gameObject, field);
        Set(owner, field, window);
        return window;
    }

    static void Booster(ReadyWindow ready, string field, BlockManager.Type type, BuyDiamondButton.ItemType itemType)
    {
        StageItem item = Child(ready.gameObject, field).AddComponent<StageItem>();
        item.type = type;
        item.buyButton = Child(item.gameObject, "buyButton").AddComponent<BuyDiamondButton>();
        item.buyButton.itemType = itemType;
        item.checkSprite = Hidden(item.gameObject, "checkSprite").AddComponent<UISprite>();
        Set(ready, field, item);
    }

    static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        return go;
    }

    static void BuildStageSelect()
    {
        Roots(typeof(StageMapManager), typeof(Heart), typeof(TouchParticle), typeof(UserStageManager));
    }
}
