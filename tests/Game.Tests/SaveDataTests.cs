/*
 * Builds the four game databases and a SaveData component over them, then checks persistence, the
 * layering of server master rows and the update-version check. Each test runs inside a GameData
 * scope. MakeDatabases wires every accessor to its SimpleSQLManager, and MakeSaveData hands those
 * accessors to a new SaveData and runs one frame. The first test builds SaveData twice over the
 * same Databases object, so whatever the first instance wrote is what the second one reads when it
 * starts.
 */
using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;
using Xunit;

// SaveData and AssetBundleLoadManager over the databases made from data/*.sql.
public class SaveDataTests
{
    /// <summary>
    /// Groups the four accessors so that a second SaveData can be built over the very same
    /// databases the first one wrote to.
    /// </summary>
    sealed class Databases
    {
        public ORMAccess access;
        public ORMAccessMst mst;
        public ORMAccessSrv srv;
        public ORMAccessDeviceId device;
    }

    // The accessors stay inactive: their Awake (keep-alive and the one-instance rule) is not what
    // is tested, only their queries.
    static Databases MakeDatabases()
    {
        Databases d = new Databases();
        d.access = GameData.Db<ORMAccess>("user.bytes");
        // Queries go through dbManager, so each accessor is given the SimpleSQLManager found on
        // its own GameObject before any call is made.
        d.access.dbManager = d.access.GetComponent<SimpleSQLManager>();
        d.mst = GameData.Db<ORMAccessMst>("mst.bytes");
        d.mst.dbManager = d.mst.GetComponent<SimpleSQLManager>();
        d.srv = GameData.Db<ORMAccessSrv>("srv.bytes");
        d.srv.dbManager = d.srv.GetComponent<SimpleSQLManager>();
        d.device = GameData.Db<ORMAccessDeviceId>("deviceid.bytes");
        d.device.dbManager = d.device.GetComponent<SimpleSQLManager>();
        return d;
    }

    static SaveData MakeSaveData(Databases d)
    {
        // The object is made inactive before the component is added, so Unity holds back
        // SaveData's Awake until the four accessors below are assigned.
        GameObject go = new GameObject("SaveData");
        go.SetActive(false);
        SaveData save = go.AddComponent<SaveData>();
        save.oRMAccess = d.access;
        save.oRMAccessMst = d.mst;
        save.oRMAccessSrv = d.srv;
        save.oRMAccessDeviceId = d.device;
        // Activating the object runs Awake. The single frame gives the component its first update
        // cycle before it is returned.
        go.SetActive(true);
        EngineHost.RunFrames(1);
        return save;
    }

    [Fact]
    public void WhatIsSavedIsThereAfterAFreshLoad()
    {
        using (new GameData())
        {
            Databases d = MakeDatabases();
            SaveData save = MakeSaveData(d);
            Assert.Same(save, SaveData.instance);
            // A fresh save starts with exactly one cat row.
            Assert.Single(save.tbl_user_catList);

            save.data.coinNum = 4321;
            save.data.userName = "Tama";
            save.data.trainingExp = 260;
            save.data.stageStars.AddRange(new[] { 3, 2, 1 });
            save.stageStarsData.difficult.Add(2);
            // Counts add up: adding 5 and then -2 leaves plant 2 at 3, which is the value read
            // back after the reload.
            save.AddItemCity(ORMAccessMst.MstItemCategory.plant, 2, 5, true);
            save.AddItemCity(ORMAccessMst.MstItemCategory.plant, 2, -2, true);
            save.CheckStageItemRecipe();
            save.ClearItemCityNew(ORMAccessMst.MstItemCategory.recipe, 1);
            save.headDressList.AddRange(new[] { 1, 2 });
            save.SetDress(DressUp.Type.head, 2, SaveData.UseFlag.Use);
            save.SaveDialogOkIdList(7, false);
            // The int overload sets request 1's mstId to 24 and the float overload sets its timer
            // to 100. Both values are checked separately below.
            save.SetRequestItemData(1, 24);
            save.SetRequestItemData(1, 100f);
            // The default Maker item 97 is granted only once: the first call answers true and the
            // second answers false.
            Assert.True(save.GetDefaultItem(ORMAccess.CategoryType.Maker, 97, new Vector2(1, 2)));
            Assert.False(save.GetDefaultItem(ORMAccess.CategoryType.Maker, 97, new Vector2(1, 2)));
            SaveData.BuildingItem kitchen = save.GetBuildingItem(ORMAccess.CategoryType.Maker, 97);
            kitchen.maxTime = 120;
            kitchen.restTime = 120;
            kitchen.createNo = 21;
            kitchen.catIdentityNo = 2;
            kitchen.SaveBuildingItem();

            // One second of frames: the timers run while the game is open.
            EngineHost.RunFrames(30);
            // Thirty frames make one second here. The kitchen timer set to 120 should therefore
            // read about 119, and the request timer set to 100 about 99.
            Assert.InRange(kitchen.restTime, 118.5f, 119.5f);
            Assert.InRange(save.GetRequestItemData(1).time, 98.5f, 99.5f);
            // The timer state is saved explicitly before the component goes away, so the reloaded
            // instance can pick it up.
            save.SaveOtherData();

            Object.Destroy(save.gameObject);
            // Object.Destroy takes effect at the end of a frame, so one frame runs before the
            // cleared instance is checked.
            EngineHost.RunFrames(1);
            Assert.Null(SaveData.instance);

            SaveData loaded = MakeSaveData(d);
            Assert.Equal(4321, loaded.data.coinNum);
            Assert.Equal("Tama", loaded.data.userName);
            Assert.Equal(new List<int> { 3, 2, 1 }, loaded.data.stageStars);
            Assert.Equal("321", loaded.JoinNormalStageStars());
            Assert.Equal("2", loaded.JoinDifficultStageStars());
            // 260 training experience is expected to reach level 3.
            Assert.Equal(3, loaded.GetLevel().currentLevel.id);
            Assert.Equal(3, loaded.GetItemCityNum(ORMAccessMst.MstItemCategory.plant, 2));
            // Recipe 1 has no condition and was seen; recipe 2 came with stage 2 and is still new.
            Assert.Equal(1, loaded.GetItemCityNum(ORMAccessMst.MstItemCategory.recipe, 1));
            // -2 is the value that the still-new recipe 2 reads back as.
            Assert.Equal(-2, loaded.GetItemCityNum(ORMAccessMst.MstItemCategory.recipe, 2));
            Assert.Equal(2, loaded.GetUseDress(DressUp.Type.head));
            Assert.True(loaded.GetDialogOkIdList(7));
            Assert.Equal(24, loaded.GetRequestItemData(1).mstId);
            SaveData.BuildingItem back = loaded.GetBuildingItem(ORMAccess.CategoryType.Maker, 97);
            Assert.Equal(21, back.createNo);
            Assert.Equal(2, back.catIdentityNo);
            Assert.Equal(120f, back.maxTime);
            // The range is wider than before the reload, allowing for time that passes between
            // saving and loading.
            Assert.InRange(back.restTime, 117.5f, 119.5f);
        }
    }

    [Fact]
    public void ServerRowsLieOverTheBundledMasterData()
    {
        using (new GameData())
        {
            SaveData save = MakeSaveData(MakeDatabases());
            // srv.sql adds item 4 and building 203; building 204 needs a newer app.
            Assert.NotNull(save.GetMstItem(4));
            Assert.NotNull(save.GetMstBuilding(203));
            Assert.Null(save.GetMstBuilding(204));

            // Replaces the server rows of the Item category with a single row for item 2 at a
            // higher version.
            save.oRMAccessSrv.ReplaceMstSrv(ORMAccessSrv.Category.Item, new List<AssetBundleLoadManager.MstData> {
                new AssetBundleLoadManager.MstData { id = 2, version = 2, need_app_ver = 1, data = "1[spl]1[spl]item2[spl]2[spl]99[spl]99[spl]0" } });
            // LoadMstData reads the master tables again, so the new server row lies over the
            // bundled item 2 and its time reads 99.
            save.LoadMstData();
            Assert.Equal(99, save.GetMstItem(2).time);
        }
    }

    [Fact]
    public void CheckUpdateVersionIsTrueOnlyWhenTheServerHasANewerCategory()
    {
        using (new GameData())
        {
            SaveData save = MakeSaveData(MakeDatabases());
            List<AssetBundleLoadManager.VersionDto> same = new List<AssetBundleLoadManager.VersionDto> {
                new AssetBundleLoadManager.VersionDto { id = 3, version = 1 } };
            List<AssetBundleLoadManager.VersionDto> newer = new List<AssetBundleLoadManager.VersionDto> {
                new AssetBundleLoadManager.VersionDto { id = 2, version = 1 },
                new AssetBundleLoadManager.VersionDto { id = 4, version = 2 } };

            // A null list and a list whose versions match the stored ones both mean there is no
            // update.
            Assert.False(AssetBundleLoadManager.CheckUpdateVersion(null));
            Assert.False(AssetBundleLoadManager.CheckUpdateVersion(same));
            // Category 4 at version 2 is newer than the version the srv database holds, so this
            // list counts as an update.
            Assert.True(AssetBundleLoadManager.CheckUpdateVersion(newer));

            // Once the stored version of category 4 is raised to 2, the same list no longer holds
            // anything newer.
            save.oRMAccessSrv.ReplaceVersion(4, 2);
            Assert.False(AssetBundleLoadManager.CheckUpdateVersion(newer));
        }
    }
}
