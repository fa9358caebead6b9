// The scene table: the room's cats (feeding, stroking, the toy, the cat's card, names, favourite,
// coupling, dress-up, cat powers) — only what a blank placeholder can't stand for.
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageCats()
    {
        CageManager cage = Find<CageManager>();
        // The room's cat template (each owned cat is a copy beside it).
        cage.catBase = Own(Child(cage.gameObject, "catBase").AddComponent<CatManager>());
        // The cat select window's icon template shows its own cat (a copy each), not the room's; its
        // icons are plain icons, without the stage's skill parts.
        cage.catSelectWindow = Child(cage.gameObject, "catSelectWindow").AddComponent<CatSelectWindow>();
        CatIcon selectIcon = Own(Child(cage.catSelectWindow.gameObject, "catIconBase").AddComponent<CatIcon>());
        cage.catSelectWindow.catIconBase = selectIcon;
        selectIcon.catManager = Own(Child(selectIcon.gameObject, "catManager").AddComponent<CatManager>());
        EngineHost.LeaveEmpty(selectIcon, "catSkillSelectWindow");
        EngineHost.LeaveEmpty(selectIcon, "catSkillUnlockWindow");
        // Each icon's status button opens the card of the icon's cat (an NGUI button bound to its fields).
        Child(selectIcon.gameObject, "statusButton").AddComponent<CatStatusButton>().icon = selectIcon;
        // A cat eats a food piece (the goods: a food tray) that it touches: a trigger box on the cat
        // template and on the goods template, each linked to its own manager only.
        FoodCollision(cage.catBase, "catManager", "furnitureManager", new Vector2(80f, 60f));
        // The bowl the cats eat from is the room's own BowlManager, not the template the furniture
        // is copied from (a placeholder would link every FurnitureManager field to it).
        CreateFurniture furniture = Find<CreateFurniture>();
        foreach (string field in new[] { "buildingBase", "makerBase", "decorationBase", "goodsBase" })
        {
            FurnitureManager template = Own(Child(furniture.gameObject, field).AddComponent<FurnitureManager>());
            Set(furniture, field, template);
            if (field == "goodsBase") FoodCollision(template, "furnitureManager", "catManager", new Vector2(79f, 40f));
        }
        // The box's slots (a feather toy is taken out of one) are copies of the box's own templates.
        BoxWindow box = Find<BoxWindow>();
        foreach (string field in new[] { "buildingItem", "materialItem" })
            Set(box, field, Own(Child(box.gameObject, field).AddComponent<BoxItem>()));
        CageWindowManager windows = Find<CageWindowManager>();
        windows.animalSelectWindow = Child(windows.gameObject, "animalSelectWindow").AddComponent<AnimalSelectWindow>();
        // The stamina recovery button: once paid, the stamina comes back.
        TrainingLevelManager training = Find<TrainingLevelManager>();
        training.recoveryButton = Button(training.gameObject, "recoveryButton", BuyDiamondButton.ItemType.TrainingStamina, training.gameObject, "OpenSuccessWindow");
        // Or by a video: shown in the room too, it reports back only (no roulette count).
        UnityAdsButton staminaVideo = VideoButton(training.gameObject, training.gameObject, "OpenSuccessWindow");
        Set(staminaVideo, "heartType", DiamondShop.HeartType.Stamina);
        Set(staminaVideo, "cageHideButton", false);
        Set(staminaVideo, "rouletteFlag", false);
        // The coins a stroke pays show where the roulette's button is, while it is hidden.
        RouletteManager roulette = Find<RouletteManager>();
        roulette.rouletteButtonObject = Child(roulette.gameObject, "rouletteButtonObject");
        Set(training, "rouletteButton", roulette.rouletteButtonObject);
        Set(cage, "rouletteButton", roulette.rouletteButtonObject);
        // Dress-up: the cat in the room that wears the outfit, the window's item template (each item
        // shows its own cat wearing it) and the button that buys room for one more worn item.
        cage.hamsterAnimation = Child(cage.gameObject, "hamsterAnimation").AddComponent<HamsterAnimation>();
        DressUpWindow dress = Child(cage.gameObject, "dressWindow").AddComponent<DressUpWindow>();
        Set(cage, "dressWindow", dress);
        dress.hamsterAnimation = cage.hamsterAnimation;
        DressUpItem dressItem = Own(Child(dress.gameObject, "dressUpItemBase").AddComponent<DressUpItem>());
        dressItem.hamsterAnimation = Own(Child(dressItem.gameObject, "hamsterAnimation").AddComponent<HamsterAnimation>());
        Set(dress, "dressUpItemBase", dressItem);
        dress.dressCapacityPlusButton = Button(dress.gameObject, "dressCapacityPlusButton", BuyDiamondButton.ItemType.DressCapacity, dress.gameObject, "AddCapacity");
        // The room's tutorial finger is hidden until a tutorial step shows it (it locks dress-up).
        cage.finger = Hidden(cage.gameObject, "finger").AddComponent<UISprite>();
        // The cat's card shows its own cat (a picture, not a room cat); its goodbye window holds the baby (moved by babyMove,
        // sized by babyScale), the two houses and the heart that shows at the end.
        CatStatusWindow status = Find<CatStatusWindow>();
        status.iconSprite = Own(Child(status.gameObject, "iconSprite").AddComponent<CatManager>());
        status.iconSprite.iconFlag = true;
        status.goodByeWindow = Window(status.gameObject, "goodByeWindow");
        GameObject goodBye = status.goodByeWindow.window;
        status.babyMove = Child(goodBye, "babyMove");
        status.babyScale = Child(status.babyMove, "babyScale");
        status.babySprite = Own(Child(status.babyScale, "babySprite").AddComponent<CatManager>());
        status.myHouseSprite = Child(goodBye, "myHouseSprite").AddComponent<UISprite>();
        status.otherHouseSprite = Child(goodBye, "otherHouseSprite").AddComponent<UISprite>();
        status.heartObject = Hidden(goodBye, "heartObject");
        // The guild's name window: names a new guild (GuildGen) instead of the player.
        GuildManager guild = Find<GuildManager>();
        NameInputWindow guildName = Own(Child(guild.gameObject, "guildNameInputWindow").AddComponent<NameInputWindow>());
        Set(guildName, "guildNameFlag", true);
        Set(guildName, "guildManager", guild);
        // Each window these jobs open is a window of its own (one placeholder would stand for all).
        OwnWindows(cage, cage.catSelectWindow, Find<CatStatusWindow>(), Find<CatInfoWindow>(), Find<NameInputWindow>(), guildName, training,
            Find<CatEffectWindow>(), windows.animalSelectWindow, dress);
    }

    static void FoodCollision(Component owner, string link, string other, Vector2 size)
    {
        GameObject go = Child(owner.gameObject, "foodCollision");
        CollisionCheck2DFood check = go.AddComponent<CollisionCheck2DFood>();
        Set(check, link, owner);
        EngineHost.LeaveEmpty(check, other);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
    }

    /// <summary>Gives each empty MessageWindow field of these components a window of its own.</summary>
    static void OwnWindows(params Component[] owners)
    {
        const System.Reflection.BindingFlags fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        foreach (Component owner in owners)
            foreach (System.Reflection.FieldInfo f in owner.GetType().GetFields(fields))
                if (f.FieldType == typeof(MessageWindow) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(owner) == null)
                    f.SetValue(owner, Window(owner.gameObject, f.Name));
    }
}

/// <summary>Stands for the cat select icon's NGUI button whose onClick calls
/// CageManager.OpenCatStatusWindow with parameters bound to the icon's catManager fields.</summary>
public class CatStatusButton : MonoBehaviour
{
    public CatIcon icon;

    void OnClick()
    {
        icon.cageManager.OpenCatStatusWindow(icon.catManager.catNo, icon.catManager.identityNo, icon.catManager.scale);
    }
}
