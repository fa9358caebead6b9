/*
 * Opens each database through its game accessor component, then checks reads from the master data
 * and writes to the player and device-id tables. Accessor builds a GameObject that carries a
 * SimpleSQLManager pointed at a database file together with the accessor component, and links the
 * two by reflection. Each test runs inside a GameData scope. The master test reads known ids, the
 * player test inserts a row and finds it in the refetched list, and the device-id test checks the
 * insert-once-then-update rule.
 */
using System;
using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;
using Xunit;

// The four databases, made from data/*.sql on first open, read and written through the game's accessors.
public class DatabaseTests
{
    /// <summary>
    /// The accessor's public instance field named dbManager is found by reflection; a type without
    /// such a field makes GetField return null, so SetValue throws.
    /// </summary>
    static T Accessor<T>(string file) where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        SimpleSQLManager db = go.AddComponent<SimpleSQLManager>();
        db.databaseName = file;
        T access = go.AddComponent<T>();
        typeof(T).GetField("dbManager").SetValue(access, db);
        return access;
    }

    [Fact]
    public void EachMasterDatabaseAnswersThroughItsAccessor()
    {
        using (new GameData())
        {
            ORMAccessMst mst = Accessor<ORMAccessMst>("mst.bytes");
            Mst_Cat cat = mst.GetMstCat(1);
            Assert.Equal(1, cat.id);
            Assert.NotEmpty(mst.GetMstUserLevelAll());
            Assert.Equal(2, mst.GetMstLevel(2).id);

            ORMAccessSrv srv = Accessor<ORMAccessSrv>("srv.bytes");
            Assert.NotEmpty(srv.GetMstVersion());
            List<Mst_Srv> stages = srv.GetMstSrv(ORMAccessSrv.Category.PuzzleStage);
            Assert.Contains(stages, s => s.id == 1);
        }
    }

    [Fact]
    public void APlayerRowIsWrittenAndReadBack()
    {
        using (new GameData())
        {
            ORMAccess user = Accessor<ORMAccess>("user.bytes");
            int before = user.GetDataItemList(ORMAccess.CategoryType.Cat).Count;
            // The asserts below read the positional arguments back by column: 3 lands in state01,
            // 4 in state02, 7 in state03 and 5 in state06.
            user.InsertDataItem(ORMAccess.CategoryType.Cat, 2, 3, 4, 7, 0, 0, 5, 0, 0, 0, 0, ORMAccess.UseFlagType.Cage1);
            List<Tbl_User_Item> cats = user.GetDataItemList(ORMAccess.CategoryType.Cat);
            Assert.Equal(before + 1, cats.Count);
            Tbl_User_Item row = cats.Find(r => r.item_id == 2 && r.state03 == 7);
            Assert.Equal(3, row.state01);
            Assert.Equal(4, row.state02);
            Assert.Equal(5, row.state06);
        }
    }

    [Fact]
    public void DeviceIdIsStoredInRowOneAndUpdated()
    {
        using (new GameData())
        {
            ORMAccessDeviceId access = Accessor<ORMAccessDeviceId>("deviceid.bytes");
            Assert.Equal(string.Empty, access.GetDeviceId());
            access.InsertDeviceId("first");
            Assert.Equal("first", access.GetDeviceId());
            // With row one already present, a second insert fails, so changing the id needs
            // UpdateDeviceId.
            Assert.ThrowsAny<Exception>(() => access.InsertDeviceId("second"));
            access.UpdateDeviceId("second");
            Assert.Equal("second", access.GetDeviceId());
        }
    }
}
