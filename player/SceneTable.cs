// The scene table: each scene the game names, in its plainest form — the root objects with the game's
// components on them, and only the field links a blank placeholder can't stand for (DESIGN.md).
using System;
using SimpleSQL;
using UnityEngine;

public static partial class SceneTable
{
    public static void Register()
    {
        EngineHost.RegisterScene("Start", BuildStart);
        EngineHost.RegisterScene("AssetBundleLoad", () => Root("AssetBundleLoadManager", typeof(AssetBundleLoadManager)));
        EngineHost.RegisterScene("Title", BuildTitle);
        EngineHost.RegisterScene("Cage", BuildCage);
        EngineHost.RegisterScene("Stage", BuildStage);
        EngineHost.RegisterScene("StageSelect000", BuildStageSelect);
        EngineHost.RegisterScene("Babyroom", BuildBabyroom);
        EngineHost.RegisterScene("Paradise", BuildParadise);
        EngineHost.RegisterScene("Showroom", BuildShowroom);
        EngineHost.RegisterScene("Shareroom", BuildShareroom);
        EngineHost.RegisterScene("EventTutorial", BuildEventTutorial);
    }

    /// <summary>A root object named after its first component, carrying the given components.</summary>
    public static GameObject Root(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static void Roots(params Type[] components)
    {
        foreach (Type t in components) Root(t.Name, t);
    }

    // The persistent objects live through every scene: SceneManager2's object is kept by its
    // DontDestroyOnLoad, so MainManager, SoundManager and SaveData ride on it; each database
    // accessor keeps its own object.
    static void BuildStart()
    {
        Root("StartManager", typeof(StartManager));
        Root("SceneManager2", typeof(SceneManager2), typeof(MainManager), typeof(SoundManager), typeof(SaveData));
        Database("DBManagerBasic", typeof(DBManagerBasic), "user.bytes", typeof(ORMAccess));
        Database("DBManagerBasicMst", typeof(DBManagerBasicMst), "mst.bytes", typeof(ORMAccessMst));
        Database("DBManagerBasicSrv", typeof(DBManagerBasicSrv), "srv.bytes", typeof(ORMAccessSrv));
        Database("DBManagerBasicDeviceId", typeof(DBManagerBasicDeviceId), "deviceid.bytes", typeof(ORMAccessDeviceId));
        Root("JsonManager", typeof(ObveZa.MonoBehaviour.WWW.Json.JsonManager));
        Root("NetworkManagerCustom", typeof(NetworkManagerCustom)).GetComponent<NetworkManagerCustom>().playerPrefab = Prefab("NetworkPlayer", typeof(NetworkPlayer));
    }

    static void Database(string name, Type manager, string file, Type access)
    {
        GameObject go = Root(name, manager, typeof(SimpleSQLManager));
        SimpleSQLManager db = go.GetComponent<SimpleSQLManager>();
        db.databaseName = file;
        Component accessor = Root(access.Name, access).GetComponent(access);
        access.GetField("dbManager").SetValue(accessor, db);
        System.Reflection.FieldInfo database = access.GetField("database");
        if (database != null) database.SetValue(accessor, new TextAsset(new byte[0]) { name = System.IO.Path.GetFileNameWithoutExtension(file) });
    }

    /// <summary>An inactive object kept out of the scene, whose copies carry the given components.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Root(name, components);
        go.SetActive(false);
        DontDestroyOnLoadPrefab(go);
        return go;
    }

    static void DontDestroyOnLoadPrefab(GameObject go) { UnityEngine.Object.DontDestroyOnLoad(go); }

    static void BuildTitle()
    {
        Roots(typeof(TitleManager), typeof(Cross.Android.AndroidButtonDialogQuitCustom), typeof(TitleAdOpner));
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>Sets a field the scene would set, private ones included.</summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Count children of a parent, each carrying a T, as a list.</summary>
    public static System.Collections.Generic.List<T> Parts<T>(GameObject parent, string name, int count) where T : Component
    {
        System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
        for (int i = 0; i < count; i++) list.Add(Child(parent, name + i).AddComponent<T>());
        return list;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
