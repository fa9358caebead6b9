using SimpleSQL;
using UnityEngine;
using Xunit;

public class DeviceIdTests
{
    [Fact]
    public void DeviceIdIsStoredInRowOneAndUpdated()
    {
        using (new GameData())
        {
            GameObject go = new GameObject("ORMAccessDeviceId");
            SimpleSQLManager db = go.AddComponent<SimpleSQLManager>();
            db.databaseName = "deviceid.bytes";
            ORMAccessDeviceId access = go.AddComponent<ORMAccessDeviceId>();
            access.dbManager = db;

            Assert.Equal(string.Empty, access.GetDeviceId());
            access.InsertDeviceId("first");
            Assert.Equal("first", access.GetDeviceId());
            Assert.ThrowsAny<System.Exception>(() => access.InsertDeviceId("second"));
            access.UpdateDeviceId("second");
            Assert.Equal("second", access.GetDeviceId());
        }
    }
}
