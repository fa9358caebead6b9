// The scene table: the post office, the friends' window with its shop, and visits to other rooms,
// beyond the managers' blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageFriends()
    {
        // Each window is its own in the scene (a placeholder would link them all to one), and a
        // list's row template sits inside the window that shows the list.
        MessageWindow Window(Component owner, string field)
        {
            MessageWindow window = Child(owner.gameObject, field).AddComponent<MessageWindow>();
            window.window = Child(window.gameObject, "window");
            Set(owner, field, window);
            return window;
        }
        T Part<T>(Component owner, GameObject parent, string field) where T : Component
        {
            T part = Child(parent, field).AddComponent<T>();
            Set(owner, field, part);
            return part;
        }

        PostManager post = Find<PostManager>();
        foreach (string field in new[] { "postmanWindow", "notEnoughLevelWindow", "receiveRequestOkWindow", "receiveRequestNoItemWindow",
            "receiveRequestNoRequestWindow", "receiveRequestSuccessWindow" })
            Window(post, field);
        // The ask window: a slot for each of the four asks, the materials' grid and the recipes' list.
        MessageWindow request = Window(post, "requestWindow");
        Set(post, "requestItemList", Parts<RequestItem>(request.window, "requestItem", 4));
        GameObject materialBox = Child(request.window, "materialBox");
        GameObject recipeBox = Child(request.window, "recipeBox");
        Set(post, "materialBox", materialBox);
        Set(post, "recipeBox", recipeBox);
        Part<RequestBoxItem>(post, materialBox, "requestBoxItem");
        Part<RequestBoxItem>(post, recipeBox, "requestBoxRecipe");
        Part<ReceiveItem>(post, Window(post, "receiveRequestWindow").window, "receiveItemBase");
        Part<RequestGetItem>(post, Window(post, "requestGetItemWindow").window, "requestGetItemBase");
        Part<LetterItem>(post, Window(post, "thankYouWindow").window, "letterItemBase");

        // The friends' window: my list, the recommended players, the search with its text field,
        // and the friend shop, each list in its own window; the friend points show in the friends'
        // window and in the shop.
        FriendManager friends = Find<FriendManager>();
        foreach (string field in new[] { "notEnoughLevelWindow", "cancelMyListWindow", "overFriendWindow", "confirmationWindow", "buyFailureWindow" })
            Window(friends, field);
        MessageWindow friendWindow = Window(friends, "friendWindow");
        Part<MyListItem>(friends, Window(friends, "myListWindow").window, "myListItemBase");
        Part<MyListItem>(friends, Window(friends, "recommendWindow").window, "recommendItemBase");
        MessageWindow search = Window(friends, "searchWindow");
        Part<MyListItem>(friends, search.window, "searchItemBase");
        Part<UIInput>(friends, search.window, "input");
        MessageWindow shop = Window(friends, "friendShopWindow");
        Part<FriendShopItem>(friends, shop.window, "friendShopItemBase");
        Set(friends, "friendPointNumList", new List<UILabel>
        {
            Child(friendWindow.window, "friendPointNum").AddComponent<UILabel>(),
            Child(shop.window, "friendPointNum").AddComponent<UILabel>(),
        });

        // Visits: the random homes' list with its button template, and in a friend's room the
        // header's vote, a choice for each floor the room has.
        VisitManager visit = Find<VisitManager>();
        foreach (string field in new[] { "visitErrorWindow", "visitDesWindow", "getItemWindow" })
            Window(visit, field);
        Part<VisitUserButton>(visit, Window(visit, "visitWindow").window, "visitUserButton");
        VisitHeader header = Find<VisitHeader>();
        Window(header, "finishVoteWindow");
        MessageWindow vote = Window(header, "popularityWindow");
        List<PopularityFloorItem> floors = new List<PopularityFloorItem>();
        foreach (FloorManager floor in Find<ExtensionManager>().floorManagers)
        {
            PopularityFloorItem item = Child(vote.window, "floor" + floor.floorId).AddComponent<PopularityFloorItem>();
            item.floorId = floor.floorId;
            floors.Add(item);
        }
        Set(header, "popularityFloorItems", floors.ToArray());
    }
}
