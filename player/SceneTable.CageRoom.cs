// The scene table: the room's own jobs — the furniture shop, placing, moving and boxing furniture,
// the box, interiors, harvest, care, cooking, planting and speed-up — beyond the managers' blank
// placeholders. What is made here is the own part of the link it is set to (Own), as each window,
// list template and piece is in the scene.
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageRoom()
    {
        // The bar shown while a piece is held: put it down, cancel, box it or flip it.
        Root("SelectBuilding", typeof(SelectBuilding));
        // What a harvest, a dish or a boxed piece shows flying to its counter.
        if (Find<HarvestEffect>() == null) Root("HarvestEffect", typeof(HarvestEffect));
        // The header's coin counter, which a harvest, a purchase or a sale moves.
        CityHeader header = Find<CityHeader>();
        if (RoomField<System.Collections.Generic.List<UILabel>>(header, "coinNumList").Count == 0)
            Set(header, "coinNumList", Parts<UILabel>(header.gameObject, "coinNum", 1));

        // Each kind of furniture is copied from its own template, whose piece moves itself and
        // carries its own flip collider and animation; copies go beside the template. The room is
        // seen through one field camera, sized so that a point of the screen is a point of the
        // room: a new piece appears at the middle of the screen, and a held piece follows the finger.
        CreateFurniture create = Find<CreateFurniture>();
        Camera field = Child(create.gameObject, "camera").AddComponent<Camera>();
        field.orthographicSize = Screen.height / 2f;
        Set(create, "camera", field);
        foreach (string name in new[] { "buildingBase", "makerBase", "decorationBase", "goodsBase" })
        {
            FurnitureManager piece = RoomField<FurnitureManager>(create, name) ?? Child(create.gameObject, name).AddComponent<FurnitureManager>();
            RoomPiece(piece, field);
            Set(create, name, piece);
        }

        // The shop: its list, confirmation and new-item windows are three windows, its list, page
        // title and type tab templates are its own, and a tab for each category switches the list.
        ShopWindow shop = Find<ShopWindow>();
        shop.messageWindow = RoomWindow(shop.gameObject, "messageWindow");
        shop.confirmationWindow = RoomWindow(shop.gameObject, "confirmationWindow");
        shop.newItemWindow = RoomWindow(shop.gameObject, "newItemWindow");
        GameObject grid = Child(shop.messageWindow.window, "itemGrid");
        Set(shop, "itemGrid", grid.AddComponent<UIGrid>());
        ShopItem item = Own(Child(grid, "shopItemBase").AddComponent<ShopItem>());
        item.buyDiamondButton = Own(Child(item.gameObject, "buyDiamondButton").AddComponent<BuyDiamondButton>());
        EngineHost.LeaveEmpty(item.buyDiamondButton, "successTarget");
        Set(shop, "shopItemBase", item);
        Set(shop, "shopTitleItemBase", Own(Child(grid, "shopTitleItemBase").AddComponent<ShopTitleItem>()));
        GameObject tabs = Child(shop.messageWindow.window, "typeTabGrid");
        Set(shop, "typeTabGrid", tabs.AddComponent<UIGrid>());
        TypeTabItem tab = Own(Child(tabs, "typeTabItemBase").AddComponent<TypeTabItem>());
        Set(tab, "shopWindow", shop);
        EngineHost.LeaveEmpty(tab, "boxWindow");
        Set(shop, "typeTabItemBase", tab);
        GameObject categories = Child(shop.messageWindow.window, "tabs");
        foreach (BuyDiamondWindow.Category category in new[] { BuyDiamondWindow.Category.Building, BuyDiamondWindow.Category.Maker,
            BuyDiamondWindow.Category.Decoration, BuyDiamondWindow.Category.Interior, BuyDiamondWindow.Category.Goods })
        {
            TabItem tabItem = Own(Child(categories, category.ToString()).AddComponent<TabItem>());
            tabItem.shopWindow = shop;
            tabItem.category = category;
            tabItem.buildingFlag = true;
        }

        RoomBox();
        RoomInterior();
        RoomWork();
    }

    // The box: a window that wakes when it is first opened (its Start builds the list and opens
    // it), with its own templates for a piece, an item and a type tab, its room-full, sale quantity
    // and sale confirmation windows, and the labels the sale and the room's counts are shown in.
    static void RoomBox()
    {
        BoxWindow box = Find<BoxWindow>();
        GameObject go = box.gameObject;
        go.SetActive(false);
        MessageWindow window = Own(go.AddComponent<MessageWindow>());
        window.window = Child(go, "window");
        Set(box, "messageWindow", window);
        foreach (string field in new[] { "buildingItem", "materialItem" })
        {
            BoxItem item = RoomField<BoxItem>(box, field) ?? Child(window.window, field).AddComponent<BoxItem>();
            item.transform.SetParent(window.window.transform, false);
            item.gameObject.SetActive(false);
            Set(box, field, Own(item));
        }
        TypeTabItem tab = Own(Child(window.window, "typeTabItemBase").AddComponent<TypeTabItem>());
        Set(tab, "boxWindow", box);
        EngineHost.LeaveEmpty(tab, "shopWindow");
        Set(box, "typeTabItemBase", tab);
        Set(box, "buildingLimitLabels", Parts<UILabel>(window.window, "limitLabel", (int)ORMAccessMst.BuildingCategory.max).ToArray());
        box.limitWindow = RoomWindow(go, "limitWindow");
        box.limitWindow.textMesh = Child(box.limitWindow.window, "textMesh").AddComponent<UILabel>();
        box.limitValueWindow = RoomWindow(go, "limitValueWindow");
        MessageWindow volume = RoomWindow(go, "saleVolumeWindow");
        Set(box, "saleVolumeWindow", volume);
        // The quantity slider: a drag sets its value, which the window reads back.
        UISlider slider = Child(volume.window, "saleSlider").AddComponent<UISlider>();
        slider.onChange.Add(new EventDelegate(box, "UpdateSaleSlider"));
        Set(box, "saleSlider", slider);
        Set(box, "buildingSprites", Parts<UISprite>(volume.window, "buildingSprite", 1).ToArray());
        Set(box, "buildingPriceLabels", Parts<UILabel>(volume.window, "buildingPriceLabel", 1).ToArray());
        Set(box, "saleNumLabels", Parts<UILabel>(volume.window, "saleNumLabel", 1).ToArray());
        Set(box, "saleConfirmationWindow", RoomWindow(go, "saleConfirmationWindow"));
    }

    // Interiors: the bar shown while one is tried on, the wall the wallpaper is drawn on, and the
    // first floor's painting slot.
    static void RoomInterior()
    {
        Root("SelectInterior", typeof(SelectInterior));
        ExtensionManager extension = Find<ExtensionManager>();
        Set(extension, "wallSpriteRenderers", new[] { Child(extension.gameObject, "wall").AddComponent<SpriteRenderer>() });
        WallPaintingManager painting = Own(Child(extension.gameObject, "WallPainting1_0").AddComponent<WallPaintingManager>());
        painting.floorId = 1;
        painting.floorIndex = 0;
        Set(extension, "wallPaintingManagers", new[] { painting });
    }

    // The windows a building's work is chosen in — a cat to care, a dish to cook, a vegetable to
    // plant, diamonds to finish a timer: each list copies its own template, and a recipe shows its
    // four materials (and the ones missing) in fixed slots.
    static void RoomWork()
    {
        CareSelectWindow care = Find<CareSelectWindow>();
        MessageWindow animals = RoomWindow(care.gameObject, "animalSelectWindow");
        Set(care, "animalSelectWindow", animals);
        animals.closeFinishMethodList.Add(new CallMethod(care.gameObject, "CloseFinish"));
        Set(care, "confirmationWindow", RoomWindow(care.gameObject, "confirmationWindow"));
        GameObject catGrid = Child(animals.window, "scrollGrid");
        Set(care, "scrollGrid", catGrid.AddComponent<UIGrid>());
        Set(care, "careSelectButtonBase", Own(Child(catGrid, "careSelectButtonBase").AddComponent<CareSelectButton>()));

        RecipeWindow recipe = Find<RecipeWindow>();
        MessageWindow recipes = RoomWindow(recipe.gameObject, "messageWindow");
        Set(recipe, "messageWindow", recipes);
        recipe.confirmationMessageWindow = RoomWindow(recipe.gameObject, "confirmationMessageWindow");
        MessageWindow charge = RoomWindow(recipe.gameObject, "chargeMessageWindow");
        Set(recipe, "chargeMessageWindow", charge);
        Set(recipe, "notEnoughMaterialSpriteList", Parts<UISprite>(charge.window, "notEnoughMaterialSprite", 4));
        Set(recipe, "notEnoughMaterialNumList", Parts<UILabel>(charge.window, "notEnoughMaterialNum", 4));
        RecipeItem recipeItem = Own(Child(recipes.window, "recipeItemBase").AddComponent<RecipeItem>());
        recipeItem.recipeMaterialSpriteList = Parts<UISprite>(recipeItem.gameObject, "recipeMaterialSprite", 4);
        recipeItem.recipeMaterialNumList = Parts<UILabel>(recipeItem.gameObject, "recipeMaterialNum", 4);
        Set(recipe, "recipeItemBase", recipeItem);

        SelectVegetables vegetables = Find<SelectVegetables>();
        Set(vegetables, "confirmWindow", RoomWindow(vegetables.gameObject, "confirmWindow"));
        Set(vegetables, "selectVegetablesButtonBase", Own(Child(vegetables.gameObject, "selectVegetablesButtonBase").AddComponent<SelectVegetablesButton>()));

        ShorterWorkingWindow shorter = Find<ShorterWorkingWindow>();
        Set(shorter, "messageWindow", RoomWindow(shorter.gameObject, "messageWindow"));
        Set(shorter, "confirmsionWindow", RoomWindow(shorter.gameObject, "confirmsionWindow"));
    }

    // A piece of furniture: the manager and its mover on one object, seen through the field camera,
    // with the parts that are its own (a placeholder would share one among all copies).
    static void RoomPiece(FurnitureManager piece, Camera field)
    {
        GameObject go = piece.gameObject;
        go.SetActive(false);
        Own(piece);
        StationaryMove move = Own(go.GetComponent<StationaryMove>() ?? go.AddComponent<StationaryMove>());
        piece.stationaryMove = move;
        move.furnitureManager = piece;
        move.camera = field;
        move.editPolygonColliderCity = Own(Child(go, "editPolygonColliderCity").AddComponent<EditPolygonColliderCity>());
        piece.furnitureAnimation = Own(Child(go, "furnitureAnimation").AddComponent<FurnitureAnimation>());
    }

    // A field's value; null when a Unity object is missing.
    static T RoomField<T>(object target, string field) where T : class
    {
        System.Reflection.FieldInfo f = target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        T value = f.GetValue(target) as T;
        return value is UnityEngine.Object && value as UnityEngine.Object == null ? null : value;
    }

    static MessageWindow RoomWindow(GameObject owner, string name)
    {
        MessageWindow window = Window(owner, name);
        window.fillter = Child(window.gameObject, "fillter");
        return window;
    }
}
