// The scene table: the room's windows with other players — stamps and the stamp shop, letters,
// visitors and floor votes, invite codes, the device change code, account linking, the share
// buttons and guilds — beyond the managers' blank placeholders.
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageSocial()
    {
        // Each window below is its own in the scene (a placeholder would link them all to one), and
        // each list clones its own row into its own window (a placeholder row would be shared).
        SendStampManager send = Find<SendStampManager>();
        MessageWindow sendWindow = PlainWindow(send.gameObject, "sendStampWindow");
        Set(send, "sendStampWindow", sendWindow);
        Set(send, "stampRewardWindow", PlainWindow(send.gameObject, "stampRewardWindow"));
        Set(send, "stampItemBase", SocialRow<StampItem>(sendWindow, "stampItemBase"));

        StampShopWindow shop = Find<StampShopWindow>();
        MessageWindow shopWindow = PlainWindow(shop.gameObject, "listWindow");
        Set(shop, "listWindow", shopWindow);
        Set(shop, "confirmWindow", PlainWindow(shop.gameObject, "confirmWindow"));
        Set(shop, "buyFailureWindow", PlainWindow(shop.gameObject, "buyFailureWindow"));
        Set(shop, "stampItemBase", SocialRow<StampItem>(shopWindow, "stampItemBase"));

        FriendManager friends = Find<FriendManager>();
        MessageWindow stampWindow = PlainWindow(friends.gameObject, "stampWindow");
        Set(friends, "stampWindow", stampWindow);
        Set(friends, "stampListItemBase", SocialRow<StampListItem>(stampWindow, "stampListItemBase"));
        Set(friends, "stampRewardWindow", PlainWindow(friends.gameObject, "stampRewardWindow"));
        Set(friends, "overFriendWindow", PlainWindow(friends.gameObject, "overFriendWindow"));
        // The letters and the visitors each list their rows in their own window; the rows are
        // copies of the friends' row, made once the placeholders are in (a row made here would
        // stand for the friends' own lists too).
        MessageWindow letterWindow = PlainWindow(friends.gameObject, "letterWindow");
        Set(friends, "letterWindow", letterWindow);
        MessageWindow historyWindow = PlainWindow(friends.gameObject, "historyWindow");
        Set(friends, "historyWindow", historyWindow);
        // The popularity window shows a flag for each floor of the room.
        MessageWindow popularityWindow = PlainWindow(friends.gameObject, "popularityWindow");
        Set(friends, "popularityWindow", popularityWindow);
        Set(friends, "clearPopularityWindow", PlainWindow(friends.gameObject, "clearPopularityWindow"));
        PopularityFloorItem[] floors = new PopularityFloorItem[4];
        for (int i = 0; i < floors.Length; i++)
        {
            floors[i] = Child(popularityWindow.window, "floor" + (i + 1)).AddComponent<PopularityFloorItem>();
            floors[i].floorId = i + 1;
        }
        Set(friends, "popularityFloorItems", floors);

        // The invite reward rows are laid out under the reward window's panel.
        InviteManager invite = Find<InviteManager>();
        invite.messageWindow = PlainWindow(invite.gameObject, "messageWindow");
        MessageWindow rewardWindow = PlainWindow(invite.gameObject, "inviteRewardWindow");
        Set(invite, "inviteRewardWindow", rewardWindow);
        GameObject panel = Child(rewardWindow.window, "draggablePanel");
        Set(invite, "draggablePanel", panel);
        Set(invite, "rewardIndexBase", Child(panel, "rewardIndexBase").AddComponent<InviteRewardIndex>());

        DeviceChangeCode change = Find<DeviceChangeCode>();
        change.changeWindow = PlainWindow(change.gameObject, "changeWindow");
        change.codeWindow = PlainWindow(change.gameObject, "codeWindow");
        change.errorWindow = PlainWindow(change.gameObject, "errorWindow");

        // Account linking: its windows sit in the object it shows when opened.
        AccountCooperationWindow account = Root("AccountCooperationWindow", typeof(AccountCooperationWindow)).GetComponent<AccountCooperationWindow>();
        GameObject accountWindows = Child(account.gameObject, "activeFalseObject");
        Set(account, "activeFalseObject", accountWindows);
        foreach (string window in new[] { "descriptionWindow", "selectMethodWindow", "confirmationWindow", "accountWindow", "informationWindow", "nameWindow", "passwordWindow" })
            Set(account, window, PlainWindow(accountWindows, window));

        // The share buttons (set in the room here; no scene of the code names their place): their
        // text, and a life for the first share of a day of each kind (type 0).
        const string shareText = "Forest Cityで遊んでるよ!!\nhttp://download.example/forest-city\n\n#catroom_game";
        TweetButtonCustom tweet = Root("TweetButtonCustom", typeof(TweetButtonCustom)).GetComponent<TweetButtonCustom>();
        tweet.text = shareText;
        Set(tweet, "limit", 1);
        LineSendMessageButtonCustom line = Root("LineSendMessageButtonCustom", typeof(LineSendMessageButtonCustom)).GetComponent<LineSendMessageButtonCustom>();
        line.text = shareText;
        Set(line, "limit", 1);

        // Guilds: one main window showing one of its panels, each panel listing rows cloned from
        // its own row.
        GuildManager guild = Find<GuildManager>();
        MessageWindow mainWindow = PlainWindow(guild.gameObject, "mainWindow");
        Set(guild, "mainWindow", mainWindow);
        Set(guild, "messageWindow", PlainWindow(guild.gameObject, "messageWindow"));
        Set(guild, "checkMessageWindow", PlainWindow(guild.gameObject, "checkMessageWindow"));
        Set(guild, "guildInfo", GuildPanel<GuildInfo>(guild, mainWindow, "guildList", "guildInfo"));
        Set(guild, "guildMemberInfo", GuildPanel<GuildMemberInfo>(guild, mainWindow, "guildMemberList", "guildMemberInfo"));
        Set(guild, "choiceGuildInfo", GuildPanel<GuildInfo>(guild, mainWindow, "myGuildGenerate", "choiceGuildInfo"));
        Set(guild, "myGuildMemberInfo", GuildPanel<GuildMemberInfo>(guild, mainWindow, "myGuildList", "myGuildMemberInfo"));
        Set(guild, "leagueMemberInfo", GuildPanel<GuildMemberInfo>(guild, mainWindow, "leagueList", "leagueMemberInfo"));

        SocialAfterPlaceholders(() =>
        {
            foreach (string row in new[] { "letterItemBase", "historyItemBase" })
            {
                MyListItem copy = Object.Instantiate(SocialGet<MyListItem>(friends, row));
                copy.name = row;
                copy.transform.SetParent((row == "letterItemBase" ? letterWindow : historyWindow).window.transform, false);
                Set(friends, row, copy);
            }
            // The create button is the guild window's own, paying through the room's purchase
            // window (the placeholder button stands for every other button of the room); its item
            // type takes the price the window shows on it.
            BuyDiamondButton create = Child(mainWindow.window, "myGuildCreateButton").AddComponent<BuyDiamondButton>();
            create.buyDiamondWindow = SocialGet<BuyDiamondButton>(guild, "myGuildCreateButton").buyDiamondWindow;
            create.itemType = BuyDiamondButton.ItemType.GuildCreate;
            Set(guild, "createPriceSpriteList", Parts<UISprite>(create.gameObject, "priceSprite", 1));
            Set(guild, "createPriceLabelList", Parts<UILabel>(create.gameObject, "priceLabel", 1));
            Set(guild, "myGuildCreateButton", create);
        });
    }

    static T SocialGet<T>(object target, string field) where T : class
    {
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target) as T;
    }

    /// <summary>Runs once the scene being built has its placeholders.</summary>
    static void SocialAfterPlaceholders(System.Action set)
    {
        System.Action once = null;
        once = () => { EngineHost.FrameEnded -= once; set(); };
        EngineHost.FrameEnded += once;
    }

    static T SocialRow<T>(MessageWindow window, string name) where T : Component
    {
        return Child(window.window, name).AddComponent<T>();
    }

    // A panel of the guild window (set on the manager's field of that name) with its row.
    static T GuildPanel<T>(GuildManager guild, MessageWindow mainWindow, string panel, string row) where T : Component
    {
        GameObject go = Child(mainWindow.window, panel);
        Set(guild, panel, go);
        return Child(go, row).AddComponent<T>();
    }
}
