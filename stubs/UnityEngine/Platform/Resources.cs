// Stand-in for the Unity engine: UnityEngine.Resources, the members the game calls, plus the maker's own
// additions (LoadStop, and Load with a third flag). Assets are read from data/Resources/: a TextAsset is
// the file at the path (any extension), missing ones are null; a Texture2D or Sprite is the image file or
// a blank placeholder; a prefab (GameObject, or a component on one) and any other asset is a blank
// placeholder named after the last part of the path. Loading the same path again gives the same asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        static readonly List<(string prefix, Type[] components)> prefabParts = new List<(string, Type[])>();

        // A prefab of the game's own assets under this path carries these components (EngineHost.ResourcePrefab).
        internal static void PrefabParts(string prefix, Type[] components)
        {
            if (!prefabParts.Exists(p => p.prefix == prefix)) prefabParts.Add((prefix, components));
            foreach (var entry in loaded)
                if (entry.Key.Item1.StartsWith(prefix) && entry.Value is GameObject prefab) AddParts(prefab, components);
        }

        static void AddParts(GameObject prefab, Type[] components)
        {
            foreach (Type t in components) if (prefab.GetComponent(t) == null) prefab.AddComponentQuiet(t);
        }

        // Set by the game when a scene change begins; loading goes on as before.
        public static bool LoadStop;

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // The third argument is the maker's flag; the load is the same.
        public static Object Load(string path, Type systemTypeInstance, bool flag) { return Load(path, systemTypeInstance); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || systemTypeInstance == null) return null;
            if (loaded.TryGetValue((path, systemTypeInstance), out Object cached) && cached != null) return cached;
            Object asset = Make(path, systemTypeInstance);
            if (asset is null) return null;
            loaded[(path, systemTypeInstance)] = asset;
            return asset;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>(EngineHost.FindAll(type, true));
            Array typed = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
            return (Object[])typed;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var entry in new List<KeyValuePair<(string, Type), Object>>(loaded))
                if (ReferenceEquals(entry.Value, assetToUnload)) loaded.Remove(entry.Key);
        }

        static Object Make(string path, Type type)
        {
            string file = FindFile(path);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (type == typeof(TextAsset))
            {
                if (file == null) return null;
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                Texture2D tex = new Texture2D();
                if (file != null) tex.LoadImage(File.ReadAllBytes(file));
                tex.name = name;
                asset = type == typeof(Texture2D) ? tex : Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                GameObject prefab = new GameObject(name);
                EngineHost.RemoveRoot(prefab);
                foreach (var part in prefabParts) if (path.StartsWith(part.prefix)) AddParts(prefab, part.components);
                asset = type == typeof(GameObject) ? prefab : prefab.AddComponentQuiet(type);
            }
            else
            {
                if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = name;
            return asset;
        }

        static string FindFile(string path)
        {
            string data = Settings.DataFolder();
            if (data == null) return null;
            string full = Path.Combine(data, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string[] matches = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            Array.Sort(matches, StringComparer.Ordinal);
            foreach (string m in matches) if (!m.EndsWith(".meta")) return m;
            return null;
        }
    }
}
