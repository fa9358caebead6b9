// The scene table: the room (Cage), its managers and the links a blank placeholder can't stand for.
using UnityEngine;

public static partial class SceneTable
{
    static void BuildCage()
    {
        Roots(typeof(CageManager), typeof(CageWindowManager), typeof(CityHeader), typeof(CityFooter), typeof(CityMenuWindow),
            typeof(CityCamera), typeof(BowlManager), typeof(BedManager), typeof(WheelManager), typeof(SwingManager), typeof(FeatherToyManager),
            typeof(BoxWindow), typeof(RecipeWindow), typeof(SelectVegetables), typeof(CareSelectWindow), typeof(CatStatusWindow),
            typeof(CatInfoWindow), typeof(EmergencyOrderManager), typeof(CityMissionManager), typeof(CityLevelUpManager),
            typeof(TrainingLevelManager), typeof(CollectionListWindow), typeof(CatEffectWindow), typeof(LoginBonus), typeof(NewsManager),
            typeof(GiftWinodw), typeof(PostManager), typeof(FriendManager), typeof(SendStampManager), typeof(StampShopWindow),
            typeof(VisitManager), typeof(VisitHeader), typeof(EventManager), typeof(RouletteManager), typeof(AlbumManager),
            typeof(InviteManager), typeof(DiamondShop), typeof(UnityAdsButton), typeof(TapjoyPlacement), typeof(CityTutorial),
            typeof(HelpManager), typeof(ShopWindow), typeof(CreateFurniture), typeof(ExtensionManager), typeof(NameInputWindow),
            typeof(DeviceChangeCode), typeof(GuildManager), typeof(ShorterWorkingWindow), typeof(CollectionWindow), typeof(CollectionManager));
        // The room's first floor: cats and furniture are placed inside it.
        ExtensionManager extension = Find<ExtensionManager>();
        FloorManager floor = Child(extension.gameObject, "Floor1").AddComponent<FloorManager>();
        floor.floorId = 1;
        extension.floorManagers = new[] { floor };
        // Lists the code reads at fixed places: one visitor marker, a tab sprite for each box tab.
        Set(Find<EventManager>(), "visitorOnObjects", new[] { Child(Find<EventManager>().gameObject, "visitorOn") });
        Set(Find<BoxWindow>(), "tabBackSpriteList", Parts<UISprite>(Find<BoxWindow>().gameObject, "tabBack", (int)BoxWindow.Type.Max));
        CageWelcome();
        CageCats();
        CageRoom();
        CageProgress();
        CageRewards();
        CageFriends();
        CageSocial();
        CageEvents();
    }

    // What each part of the room needs beyond its managers, one file a part.
    static partial void CageWelcome();
    static partial void CageCats();
    static partial void CageRoom();
    static partial void CageProgress();
    static partial void CageRewards();
    static partial void CageFriends();
    static partial void CageSocial();
    static partial void CageEvents();
}
