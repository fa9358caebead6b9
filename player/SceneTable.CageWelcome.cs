// The scene table: what greets the player in the room — the login bonus, the news and presents window,
// the tutorial, the help pages — beyond the managers' blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageWelcome()
    {
        // Each of these windows is its own in the scene; a placeholder would link them all to one.
        LoginBonus bonus = Find<LoginBonus>();
        bonus.messageWindow = PlainWindow(bonus.gameObject, "messageWindow");
        Set(bonus, "beginnerMessageWindow", PlainWindow(bonus.gameObject, "beginnerMessageWindow"));
        Set(bonus, "beginnerImageWindow", PlainWindow(bonus.gameObject, "beginnerImageWindow"));
        Set(bonus, "eventMessageWindow", PlainWindow(bonus.gameObject, "eventMessageWindow"));
        // The bonus table is one row of a cell a day, copied from its own template; the first week
        // has a cell for each of its seven rewards, and the event window one title and a template.
        bonus.bonusBase = Child(bonus.gameObject, "bonusBase").AddComponent<LoginBonusBase>();
        Set(bonus, "eventLoginBonusBase", Child(bonus.gameObject, "eventLoginBonusBase").AddComponent<LoginBonusBase>());
        bonus.bonusTotalY = 1;
        bonus.offsetPos = new Vector3(90f, 90f, 0f);
        Set(bonus, "beginnerLoginBonusBases", Parts<LoginBonusBase>(bonus.gameObject, "beginnerDay", 7).ToArray());
        Set(bonus, "eventTitleLabels", Parts<UILabel>(bonus.gameObject, "eventTitleLabel", 1).ToArray());

        // News and presents are tabs of one window: both managers show their list in it and
        // switch the same scroll views and tab sprites.
        NewsManager news = Find<NewsManager>();
        GiftWinodw gift = Find<GiftWinodw>();
        MessageWindow listWindow = PlainWindow(news.gameObject, "_listWindow");
        GameObject newsScroll = Child(listWindow.window, "newsScroll");
        GameObject presentScroll = Child(listWindow.window, "presentScroll");
        UISprite giftTab = Child(listWindow.window, "giftTabSprite").AddComponent<UISprite>();
        UISprite recordTab = Child(listWindow.window, "recordTabSprite").AddComponent<UISprite>();
        UISprite newsTab = Child(listWindow.window, "newsTabSprite").AddComponent<UISprite>();
        Set(news, "_listWindow", listWindow);
        Set(news, "_detailWindow", PlainWindow(news.gameObject, "_detailWindow"));
        Set(news, "newsScroll", newsScroll);
        Set(news, "presentScroll", presentScroll);
        Set(news, "giftTabSprite", giftTab);
        Set(news, "recordTabSprite", recordTab);
        Set(news, "newsTabSprite", newsTab);
        gift.messageWindow = listWindow;
        Set(gift, "newsScroll", newsScroll);
        Set(gift, "presentScroll", presentScroll);
        gift.giftTabSprite = giftTab;
        gift.recordTabSprite = recordTab;
        gift.newsTabSprite = newsTab;
        // A present's row carries its own receive button, which goes once the present is taken.
        gift.indexOriginal = Child(gift.gameObject, "indexOriginal").AddComponent<GiftIndex>();
        gift.indexOriginal.getButton = Child(gift.indexOriginal.gameObject, "getButton").AddComponent<TouchMessage>();
        Child(gift.indexOriginal.getButton.gameObject, "label").AddComponent<UILabel>();

        CityTutorial tutorial = Find<CityTutorial>();
        Set(tutorial, "skipConfirmationWindow", PlainWindow(tutorial.gameObject, "skipConfirmationWindow"));

        // The room's manual on its own paper: its pages in two tabs, each remembering its own page.
        HelpManager help = Find<HelpManager>();
        help.helpPaper = Child(help.gameObject, "helpPaper");
        help.resourcesBytesLoader = Child(help.helpPaper, "paper").AddComponent<ResourcesBytesLoader>();
        help.helpStatusList = new List<HelpManager.HelpStatus> { WelcomeHelpTab(help, 0, 1, 4), WelcomeHelpTab(help, 1, 5, 8) };

        // The settings window, opened from the room's menu.
        GameObject settings = Root("SettingWindow", typeof(SettingWindow));
        Set(settings.GetComponent<SettingWindow>(), "messageWindow", PlainWindow(settings, "messageWindow"));

        // The first furniture that makes food shows its dish over the starting sprite it has.
        FurnitureManager maker = Child(Find<CreateFurniture>().gameObject, "makerBase").AddComponent<FurnitureManager>();
        maker.foodSpriteRenderer = Child(maker.gameObject, "foodSpriteRenderer").AddComponent<SpriteRenderer>();
        maker.foodSpriteRenderer.sprite = new Sprite { name = "food_0" };
        Set(Find<CreateFurniture>(), "makerBase", maker);
    }

    static HelpManager.HelpStatus WelcomeHelpTab(HelpManager help, int index, int first, int last)
    {
        GameObject tab = Child(help.gameObject, "tab" + index);
        return new HelpManager.HelpStatus
        {
            tabSpriteList = new List<UISprite> { tab.AddComponent<UISprite>() },
            tabLabelList = new List<UILabel> { Child(tab, "label").AddComponent<UILabel>() },
            paperMin = first,
            paperMax = last,
        };
    }
}
