// The scene table: the photo album and the limited-time event, beyond the managers' blank
// placeholders.
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageEvents()
    {
        AlbumManager album = Find<AlbumManager>();
        // The album's page of two photos, each linked back to the album.
        AlbumItem[] items = new AlbumItem[2];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Child(album.gameObject, "albumItem" + i).AddComponent<AlbumItem>();
            items[i].uiTexture = Child(items[i].gameObject, "uiTexture").AddComponent<UITexture>();
            Set(items[i], "albumManager", album);
        }
        Set(album, "albumItem", items);
        // The stamps of the edit window (the editor fills the list from the album's children),
        // and the stamp template each placed stamp is copied from, inside the edit view.
        GameObject stamps = Child(album.gameObject, "stamps");
        AlbumStampItem[] stampItems = new AlbumStampItem[3];
        for (int i = 0; i < stampItems.Length; i++)
        {
            stampItems[i] = Child(stamps, "stamp" + i).AddComponent<AlbumStampItem>();
            stampItems[i].stampIcon = Child(stampItems[i].gameObject, "StumpImage").AddComponent<UISprite>();
            stampItems[i].stampIcon.spriteName = "album_stamp_" + (i + 1);
            Set(stampItems[i], "selectFrame", Child(stampItems[i].gameObject, "SelectFrame"));
            Set(stampItems[i], "albumManager", album);
        }
        Set(album, "albumStampItems", stampItems);
        GameObject editView = Child(album.gameObject, "editView");
        UISprite stampBase = Child(editView, "stampBase").AddComponent<UISprite>();
        stampBase.gameObject.SetActive(false);
        Set(album, "stampBase", stampBase);

        // The captured floor: three pictures on the wall, each in its frame, and the four corners
        // of the floor's diamond that the cats are scattered in.
        AlbumFloor floor = Child(album.gameObject, "albumFloor").AddComponent<AlbumFloor>();
        Set(album, "albumFloor", floor);
        GameObject wall = Child(floor.gameObject, "wallParent");
        Set(floor, "wallParent", wall);
        Set(floor, "paintingSpriteRenderers", Parts<SpriteRenderer>(wall, "painting", 3).ToArray());
        Set(floor, "frameSpriteRenderers", Parts<SpriteRenderer>(wall, "paintingFrame", 3).ToArray());
        Vector3[] at = { new Vector3(-205f, 0f), new Vector3(0f, 160f), new Vector3(205f, 0f), new Vector3(0f, -160f) };
        Transform[] corners = new Transform[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            corners[i] = Child(floor.gameObject, "catArea" + i).transform;
            corners[i].localPosition = at[i];
        }
        Set(floor, "catAreaPositions", corners);

        // The furniture on a captured floor is drawn from the same prefabs as the room's, each
        // carrying its animation's sprites.
        foreach (Mst_Building building in Find<ORMAccessMst>().GetMstBuildingAll())
        {
            GameObject prefab = Resources.Load<GameObject>("Animation/Building_" + building.id);
            if (prefab != null && prefab.GetComponent<FurnitureAnimation>() == null) prefab.AddComponent<FurnitureAnimation>();
        }

        // The room's camera button: its shot is shown in a window of its own, with a share button
        // of its own that no album follows.
        ScreenShotButton camera = Child(album.gameObject, "screenShotButton").AddComponent<ScreenShotButton>();
        OwnWindows(camera, "screenShotWindow");
        ScreenShotShareButton share = Child(camera.gameObject, "screenShotShareButton").AddComponent<ScreenShotShareButton>();
        EngineHost.LinkedOnly(share);
        EngineHost.LeaveEmpty(share, "albumManager");
        Set(camera, "screenShotShareButton", share);

        // The event's windows, each its own; the count and the rank shown on the top, the rule's
        // pages, the reward's two tabs (points, ranking), the two materials of the event's recipe
        // in the draw's result and in the shortage notice, and the gotten-reward icon with its labels.
        EventManager events = Find<EventManager>();
        OwnWindows(events, "topWindow", "ruleWindow", "rewardWindow", "getWindow", "startGachaWindow", "resultPresentWindow",
            "resultRecipeWindow", "notEnoughWindow", "failureWindow", "successWindow", "telopWindow", "rankingWindow");
        Set(events, "topCurrentLabels", Parts<UILabel>(events.gameObject, "topCurrentLabel", 1).ToArray());
        Set(events, "topRankingTexts", Parts<UILabel>(events.gameObject, "topRankingText", 1).ToArray());
        Set(events, "topRankPointTexts", Parts<UILabel>(events.gameObject, "topRankPointText", 1).ToArray());
        GameObject rule = Child(events.gameObject, "rulePages");
        Set(events, "rulePageObjects", new[] { Child(rule, "rulePage0"), Child(rule, "rulePage1"), Child(rule, "rulePage2") });
        GameObject reward = Child(events.gameObject, "rewardTabs");
        Set(events, "rewardScrollObjects", new[] { Child(reward, "pointScroll"), Child(reward, "rankingScroll") });
        Set(events, "rewardTabFilters", new[] { Child(reward, "pointFilter"), Child(reward, "rankingFilter") });
        Set(events, "recipeMaterialSprite", Parts<UISprite>(events.gameObject, "recipeMaterialSprite", 2));
        Set(events, "recipeVolumeLabel", Parts<UILabel>(events.gameObject, "recipeVolumeLabel", 2));
        Set(events, "notEnoughSprite", Parts<UISprite>(events.gameObject, "notEnoughSprite", 2));
        Set(events, "notEnoughLabel", Parts<UILabel>(events.gameObject, "notEnoughLabel", 2));
        UISprite getSprite = Child(Child(events.gameObject, "getIcons"), "getSpriteBase").AddComponent<UISprite>();
        Child(getSprite.gameObject, "VolumeLabel").AddComponent<UILabel>();
        Child(getSprite.gameObject, "NameLabel").AddComponent<UILabel>();
        getSprite.gameObject.SetActive(false);
        Set(events, "getSpriteBase", getSprite);
    }
}
