// The scene table: a visiting cat's order, the city missions, the collection book, the hamsters'
// collection and the level-up window with the review prompt, beyond the managers' blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageProgress()
    {
        // Each window is its own in the scene (a placeholder would link them all to one).
        MessageWindow Window(Component owner, string field)
        {
            MessageWindow window = Child(owner.gameObject, field).AddComponent<MessageWindow>();
            window.window = Child(window.gameObject, "window");
            Set(owner, field, window);
            return window;
        }
        List<T> List<T>(Component owner, GameObject parent, string field, int count) where T : Component
        {
            List<T> list = Parts<T>(parent, field, count);
            Set(owner, field, list);
            return list;
        }
        GameObject[] Stars(GameObject parent, string name)
        {
            GameObject[] stars = new GameObject[CollectionListWindow.MaxRank];
            for (int i = 0; i < stars.Length; i++) stars[i] = Child(parent, name + i);
            return stars;
        }

        // The order window shows two foods (sprite, count asked, count held) and the coins it pays.
        EmergencyOrderManager order = Find<EmergencyOrderManager>();
        MessageWindow orderWindow = Window(order, "messageWindow");
        Window(order, "successWindow");
        Window(order, "failureWindow");
        List<UISprite>(order, orderWindow.window, "needSpriteList", 2);
        List<UILabel>(order, orderWindow.window, "needNumList", 2);
        List<UILabel>(order, orderWindow.window, "haveNumList", 2);
        List<UILabel>(order, orderWindow.window, "coinNumLabelList", 1);

        // The missions' board, a mission's card, the reward and the all-clear bonus.
        CityMissionManager missions = Find<CityMissionManager>();
        MessageWindow list = Window(missions, "listWindow");
        UIGrid grid = Child(list.window, "listGrid").AddComponent<UIGrid>();
        Set(missions, "listGrid", grid);
        CityMissionItem item = Child(grid.gameObject, "cityMissionItemBase").AddComponent<CityMissionItem>();
        Set(missions, "cityMissionItemBase", item);
        MessageWindow detail = Window(missions, "detailWindow");
        Set(missions, "rewardSprites", new[] { Child(detail.window, "rewardSprite").AddComponent<UISprite>() });
        Set(missions, "rewardLabels", new[] { Child(detail.window, "rewardLabel").AddComponent<UILabel>() });
        Window(missions, "rewardWindow");
        Window(missions, "allClearWindow");

        // The collection book: the category window, the flower/food list with its detail, the
        // rank rewards (up to three at once), and the furniture colours' list with its detail.
        CollectionListWindow book = Find<CollectionListWindow>();
        Window(book, "categoryWindow");
        MessageWindow bookList = Window(book, "listWindow");
        UIGrid bookGrid = Child(bookList.window, "scrollGrid").AddComponent<UIGrid>();
        Set(book, "scrollGrid", bookGrid);
        Set(book, "collectionListItemBase", Child(bookGrid.gameObject, "collectionListItemBase").AddComponent<CollectionListItem>());
        MessageWindow bookDetail = Window(book, "detailWindow");
        Set(book, "rankStars", Stars(bookDetail.window, "rankStar"));
        MessageWindow bookReward = Window(book, "rewardWindow");
        UIGrid rewardGrid = Child(bookReward.window, "rewardGrid").AddComponent<UIGrid>();
        Set(book, "rewardGrid", rewardGrid);
        Set(book, "rewardSprites", Parts<UISprite>(rewardGrid.gameObject, "rewardSprite", CollectionListWindow.MaxRank).ToArray());
        Set(book, "rewardLabels", Parts<UILabel>(rewardGrid.gameObject, "rewardLabel", CollectionListWindow.MaxRank).ToArray());
        MessageWindow furnitureList = Window(book, "funitureListWindow");
        UIGrid furnitureGrid = Child(furnitureList.window, "funitureScrollGrid").AddComponent<UIGrid>();
        Set(book, "funitureScrollGrid", furnitureGrid);
        Set(book, "funitureCollectionListItemBase", Child(furnitureGrid.gameObject, "funitureCollectionListItemBase").AddComponent<CollectionListItem>());
        MessageWindow furnitureDetail = Window(book, "funitureDetailWindow");
        Set(book, "furnitureRankStars", Stars(furnitureDetail.window, "furnitureRankStar"));
        // An icon for each piece of furniture a colour can have.
        int pieces = 0;
        for (int color = 1; color <= 18; color++)
            pieces = Mathf.Max(pieces, SaveData.instance == null || SaveData.instance.buildingList == null ? 0 : SaveData.instance.GetMstBuildingFromColor(color).Count);
        Set(book, "categoryIcons", Parts<UISprite>(furnitureDetail.window, "categoryIcon", Mathf.Max(pieces, 4)).ToArray());

        // The hamsters' collection and the window of a cat it gives.
        CollectionWindow collection = Find<CollectionWindow>();
        Window(collection, "collectionWindow");
        CollectionManager collector = Find<CollectionManager>();
        Window(collector, "messageWindow");
        Window(collector, "itemGetWindow");

        // The level-up window and the review prompt.
        Window(Find<CityLevelUpManager>(), "messageWindow");
        ReviewWindow review = Child(Find<CageWindowManager>().gameObject, "reviewWindow").AddComponent<ReviewWindow>();
        Window(review, "messageWindow");
        Set(Find<CageWindowManager>(), "reviewWindow", review);
    }
}
