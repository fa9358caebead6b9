// The scene table: the nursery, the shared plaza, the showroom, the shareroom and the event tutorial.
using UnityEngine;

public static partial class SceneTable
{
    // The room's manager and windows are in no other scene: the links of cats and furniture to them stay empty there.
    static readonly System.Type[] RoomOnly = { typeof(CageManager), typeof(TrainingLevelManager), typeof(FeelingCheckWindow), typeof(ShopItem), typeof(BoxItem) };

    static void BuildBabyroom()
    {
        Roots(typeof(BabyroomManager), typeof(BabyroomListWindow), typeof(CreateBabyroomFurniture), typeof(CityHeader), typeof(TouchMove));
        EngineHost.LeaveEmpty(RoomOnly);
        // The nursery's furniture template: its copies are the nursery's own items.
        FurnitureManager building = Child(Find<CreateBabyroomFurniture>().gameObject, "buildingBase").AddComponent<FurnitureManager>();
        building.itemType = ORMAccess.CategoryType.BabyroomBuilding;
        Set(Find<CreateBabyroomFurniture>(), "buildingBase", building);
        // Each window is its own; the baby's icons, the gauge, a frame for each of the five cares and each of the two sizes.
        BabyroomManager manager = Find<BabyroomManager>();
        Windows(manager, "finishCareWindow", "selectSizeWindow", "careSellectWindow", "careConfirmationWindow", "errorWindow");
        Windows(Find<BabyroomListWindow>(), "listWindow", "confirmationWindow");
        Set(manager, "animalIcons", Parts<UISprite>(manager.gameObject, "animalIcon", 1).ToArray());
        Set(manager, "careBabySprites", Parts<UISprite>(manager.gameObject, "careBabySprite", 1).ToArray());
        Set(manager, "careGaugeSprites", Parts<UISprite>(manager.gameObject, "careGaugeSprite", 1).ToArray());
        Set(manager, "careGaugeLabels", Parts<UILabel>(manager.gameObject, "careGaugeLabel", 1).ToArray());
        Set(manager, "careObjectFrames", Frames(manager.gameObject, "careObjectFrame", 5));
        Set(manager, "selectSizeFrames", Frames(manager.gameObject, "selectSizeFrame", 2));
        // The nursery's button back to the room.
        Child(manager.gameObject, "backButton").AddComponent<TouchMessage>().nextSceneName = "Cage";
    }

    // A window of the scene's own for each named field (one placeholder would stand for them all).
    static MessageWindow[] Windows(Component owner, params string[] fields)
    {
        MessageWindow[] windows = new MessageWindow[fields.Length];
        for (int i = 0; i < fields.Length; i++) Set(owner, fields[i], windows[i] = Child(owner.gameObject, fields[i]).AddComponent<MessageWindow>());
        return windows;
    }

    // The same, each window reached by its own field only (no other link is given it).
    static void OwnWindows(Component owner, params string[] fields)
    {
        foreach (MessageWindow window in Windows(owner, fields)) EngineHost.LinkedOnly(window);
    }

    static GameObject[] Frames(GameObject parent, string name, int count)
    {
        GameObject[] frames = new GameObject[count];
        for (int i = 0; i < count; i++) frames[i] = Child(parent, name + i);
        return frames;
    }

    static void BuildParadise()
    {
        Roots(typeof(ParadiseManager), typeof(ParadiseTrainManager), typeof(SendMessageWindow));
        EngineHost.LeaveEmpty(RoomOnly);
        ParadiseManager manager = Find<ParadiseManager>();
        Windows(manager, "startUseWindow", "finishUseWindow", "pointAchievementWindow", "targetNameWindow", "loadingWindow", "failedLoadWindow");
        Windows(Find<SendMessageWindow>(), "listWindow");
        Set(manager, "areaFacilitySprites", Parts<UISprite>(manager.gameObject, "areaFacilitySprite", 1).ToArray());
        // The plaza's areas the server names (the hot spring, building 1, and the flower garden, building 2), a look for each of the three levels.
        ParadiseAreaBase[] areas = { Area<ParadiseAreaHotSpring1>(manager, "HotSpring1"), Area<ParadiseAreaFlowerGarden1>(manager, "FlowerGarden1") };
        Set(manager, "paradiseAreas", areas);
        // The train: four seats, a picture and a dialog look for each passenger the server sends, and comments that follow their seat.
        ParadiseTrainManager train = Find<ParadiseTrainManager>();
        SpriteRenderer[] seats = new SpriteRenderer[4];
        for (int i = 0; i < seats.Length; i++) seats[i] = Child(Child(train.gameObject, "seat" + i), "passenger").AddComponent<SpriteRenderer>();
        Set(train, "passengerRenderers", seats);
        Set(train, "passengerSprites", new[] { new Sprite { name = "train_1" }, new Sprite { name = "train_2" } });
        Set(train, "dialogObjects", new[] { Child(train.gameObject, "train_1"), Child(train.gameObject, "train_2") });
        GameObject comment = Child(train.gameObject, "commentItemBase");
        comment.AddComponent<WorldToScreenNGUIObject>();
        Set(train, "commentItemBase", comment.AddComponent<ParadiseTextItem>());
        Windows(train, "window");
    }

    static ParadiseAreaBase Area<T>(Component parent, string name) where T : ParadiseAreaBase
    {
        T area = Child(parent.gameObject, name).AddComponent<T>();
        Set(area, "levelObjects", Frames(area.gameObject, "level", 3));
        return area;
    }

    static void BuildShowroom()
    {
        Roots(typeof(ShowroomManager), typeof(CreateShowroomFurniture), typeof(ShowroomTouchMove), typeof(HelpManager));
        EngineHost.LeaveEmpty(RoomOnly);
        ShowroomManager manager = Find<ShowroomManager>();
        Windows(manager, "infoWindow");
        // Two cats walk the showroom; each floor the server sends is one of the builder's floors; a piece of furniture is a copy of the template.
        Set(manager, "catManagers", Parts<CatManager>(manager.gameObject, "cat", 2).ToArray());
        CreateShowroomFurniture floors = Find<CreateShowroomFurniture>();
        Set(floors, "showroomFloors", Parts<ShowroomFloor>(floors.gameObject, "Floor", 4).ToArray());
        floors.buildingBase = FurnitureBase(floors.gameObject);
    }

    static void BuildShareroom()
    {
        Roots(typeof(ShareroomManager), typeof(CreateShareroomFloor), typeof(HelpManager));
        EngineHost.LeaveEmpty(RoomOnly);
        Windows(Find<ShareroomManager>(), "infoWindow");
        // Each shared floor is a copy of the floor template, its furniture copies of the template's own.
        CreateShareroomFloor floors = Find<CreateShareroomFloor>();
        ShareroomFloor floor = Child(floors.gameObject, "shareroomFloorBase").AddComponent<ShareroomFloor>();
        Set(floor, "buildingBase", FurnitureBase(floor.gameObject));
        Set(floors, "shareroomFloorBase", floor);
    }

    // A piece of furniture: a copy of the template, showing the game's animation prefab of its building (which carries its FurnitureAnimation).
    static GameObject FurnitureBase(GameObject parent)
    {
        EngineHost.ResourcePrefab("Animation/Building_", typeof(FurnitureAnimation));
        GameObject building = Child(parent, "buildingBase");
        building.AddComponent<ShowroomFurnitureManager>();
        building.SetActive(false);
        return building;
    }

    // The event's tutorial: its manager, a kitchen of the event dish's colour (mst_building 98) and a planter (95),
    // and the windows their work is chosen in, each window its own, a recipe's four materials in fixed slots.
    static void BuildEventTutorial()
    {
        EngineHost.LeaveEmpty(RoomOnly);
        Roots(typeof(EventTutorialManager), typeof(RecipeWindow), typeof(SelectVegetables), typeof(ShorterWorkingWindow), typeof(HarvestEffect));
        Set(Root("Kitchen", typeof(EventTutorialFurniture)).GetComponent<EventTutorialFurniture>(), "id", 98);
        Set(Root("Planter", typeof(EventTutorialFurniture)).GetComponent<EventTutorialFurniture>(), "id", 95);
        RecipeWindow recipe = Find<RecipeWindow>();
        OwnWindows(recipe, "messageWindow", "confirmationMessageWindow", "chargeMessageWindow");
        Set(recipe, "notEnoughMaterialSpriteList", Parts<UISprite>(recipe.gameObject, "notEnoughMaterialSprite", 4));
        Set(recipe, "notEnoughMaterialNumList", Parts<UILabel>(recipe.gameObject, "notEnoughMaterialNum", 4));
        RecipeItem item = Child(recipe.gameObject, "recipeItemBase").AddComponent<RecipeItem>();
        item.recipeMaterialSpriteList = Parts<UISprite>(item.gameObject, "recipeMaterialSprite", 4);
        item.recipeMaterialNumList = Parts<UILabel>(item.gameObject, "recipeMaterialNum", 4);
        Set(recipe, "recipeItemBase", item);
        OwnWindows(Find<SelectVegetables>(), "messageWindow", "confirmWindow");
        OwnWindows(Find<ShorterWorkingWindow>(), "messageWindow", "confirmsionWindow");
        EventTutorialManager manager = Find<EventTutorialManager>();
        GetWindow reward = Child(manager.gameObject, "getWindow").AddComponent<GetWindow>();
        OwnWindows(reward, "window");
        Set(manager, "getWindow", reward);
    }
}
