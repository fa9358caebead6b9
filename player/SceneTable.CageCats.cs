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
        // The bowl the cats eat from is the room's own BowlManager, not the template the furniture
        // is copied from (a placeholder would link every FurnitureManager field to it).
        CreateFurniture furniture = Find<CreateFurniture>();
        foreach (string field in new[] { "buildingBase", "makerBase", "decorationBase", "goodsBase" })
            Set(furniture, field, Own(Child(furniture.gameObject, field).AddComponent<FurnitureManager>()));
        // The box's slots (a feather toy is taken out of one) are copies of the box's own templates.
        BoxWindow box = Find<BoxWindow>();
        foreach (string field in new[] { "buildingItem", "materialItem" })
            Set(box, field, Own(Child(box.gameObject, field).AddComponent<BoxItem>()));
        CageWindowManager windows = Find<CageWindowManager>();
        windows.animalSelectWindow = Child(windows.gameObject, "animalSelectWindow").AddComponent<AnimalSelectWindow>();
        // The stamina recovery button: once paid, the stamina comes back.
        TrainingLevelManager training = Find<TrainingLevelManager>();
        training.recoveryButton = Button(training.gameObject, "recoveryButton", BuyDiamondButton.ItemType.TrainingStamina, training.gameObject, "OpenSuccessWindow");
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
        // Each window these jobs open is a window of its own (one placeholder would stand for all).
        OwnWindows(cage, cage.catSelectWindow, Find<CatStatusWindow>(), Find<CatInfoWindow>(), Find<NameInputWindow>(), training,
            Find<CatEffectWindow>(), windows.animalSelectWindow, dress);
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
