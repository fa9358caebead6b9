using System;
using System.IO;
using SimpleSQL;
using UnityEngine;

/// <summary>A fresh GAME_DATA_DIR for a test, and the engine's loop set back.</summary>
public sealed class GameData : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameData()
    {
        Directory.CreateDirectory(Dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
        EngineHost.Reset();
    }

    /// <summary>A database component on an inactive object, its SimpleSQLManager naming the file.</summary>
    public static T Db<T>(string file) where T : Component
    {
        GameObject go = new GameObject(file);
        go.SetActive(false);
        go.AddComponent<SimpleSQLManager>().databaseName = file;
        return go.AddComponent<T>();
    }

    /// <summary>SaveData on its own object, linked to the four databases, after its first frame.</summary>
    public static SaveData MakeSaveData()
    {
        GameObject go = new GameObject("SaveData");
        go.SetActive(false);
        SaveData save = go.AddComponent<SaveData>();
        save.oRMAccess = Db<ORMAccess>("user.bytes");
        save.oRMAccess.dbManager = save.oRMAccess.GetComponent<SimpleSQLManager>();
        save.oRMAccessMst = Db<ORMAccessMst>("mst.bytes");
        save.oRMAccessMst.dbManager = save.oRMAccessMst.GetComponent<SimpleSQLManager>();
        save.oRMAccessSrv = Db<ORMAccessSrv>("srv.bytes");
        save.oRMAccessSrv.dbManager = save.oRMAccessSrv.GetComponent<SimpleSQLManager>();
        save.oRMAccessDeviceId = Db<ORMAccessDeviceId>("deviceid.bytes");
        save.oRMAccessDeviceId.dbManager = save.oRMAccessDeviceId.GetComponent<SimpleSQLManager>();
        go.SetActive(true);
        EngineHost.RunFrames(1);
        return save;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
