using System.Reflection;
using SimpleSQL;
using UnityEngine;
using Xunit;

// A cat's strokes and meals go to its Tbl_User_Item row (state01 / state02) and are read back.
public class CatManagerTests
{
    // The starting cat of data/user.sql: cat 1, identity 1. Its room stays inactive (only its
    // checks are used).
    static CatManager MakeCat()
    {
        GameObject room = new GameObject("CageManager");
        room.SetActive(false);
        CageManager cage = room.AddComponent<CageManager>();

        GameObject go = new GameObject("Cat1");
        go.SetActive(false);
        CatManager cat = go.AddComponent<CatManager>();
        typeof(CatManager).GetField("cageManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cat, cage);
        cat.catNo = 1;
        cat.identityNo = 1;
        Mst_Cat mst = SaveData.instance.GetMstCat(1);
        cat.ChangeInfo(0, 0, mst.need_stroke, mst.need_eat);
        go.SetActive(true);
        return cat;
    }

    static void Touch(CatManager cat, string message, float x, TouchPhase phase)
    {
        Input.SetTouches(new UnityEngine.Touch { position = new Vector2(x, 100f), phase = phase });
        cat.gameObject.SendMessage(message);
    }

    [Fact]
    public void StrokesAreSavedAndReadBack()
    {
        using (new GameData())
        {
            SaveData save = GameData.MakeSaveData();
            CatManager cat = MakeCat();

            // Down, then three moves of 100 pixels (a stroke is 80), then up.
            Touch(cat, "TouchEventDown", 100f, TouchPhase.Began);
            Touch(cat, "TouchEventMove", 200f, TouchPhase.Moved);
            Touch(cat, "TouchEventMove", 300f, TouchPhase.Moved);
            Touch(cat, "TouchEventMove", 400f, TouchPhase.Moved);
            Touch(cat, "TouchEventUp", 400f, TouchPhase.Ended);

            Assert.Equal(3, save.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 1).state01);
            Assert.Equal(3, cat.thisStrokeNum);
            Assert.Equal(3, save.loginStrokeNum);
            Assert.Equal(3, CatManager.StrokeNum);

            save.LoadUserCat();
            Assert.Equal(3, save.tbl_user_catList.Find(c => c.item_id == 1 && c.state03 == 1).state01);
        }
    }

    [Fact]
    public void AMealIsSavedAndTheFoodIsGone()
    {
        using (new GameData())
        {
            SaveData save = GameData.MakeSaveData();
            CatManager cat = MakeCat();
            FurnitureManager food = new GameObject("Food").AddComponent<FurnitureManager>();
            cat.AddCityFoodList(food);

            // The cat's first motion ends within 3 s, then it eats for 3 s.
            EngineHost.RunFrames(300);

            Assert.True(food == null);
            Assert.Equal(1, save.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 1).state02);
            Assert.Equal(1, save.loginEatNum);
            Assert.Equal(1, CatManager.EatNum);
        }
    }

    [Fact]
    public void LoveIsFullWhenStrokesAndMealsAreEnough()
    {
        Assert.Equal(0.75f, CatManager.CheckLoveFillAmount(10, 5, 1, 0, 10, 10), 3);
        Assert.False(CatManager.CheckLoveMax(10, 5, 1, 0, 10, 10));
        Assert.True(CatManager.CheckLoveMax(12, 10, 1, 0, 10, 10));
        // Cats that are not the player's have no love.
        Assert.False(CatManager.CheckLoveMax(12, 10, 1, -1, 10, 10));
    }
}
