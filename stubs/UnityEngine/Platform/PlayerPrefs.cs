// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, a key-value file (playerprefs.json) in
// Application.persistentDataPath, read on first use and written by Save and at Application.Quit.
// When GAME_DATA_DIR names another folder, the next call reads that folder's file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's PlayerPrefs, this stub has no DeleteAll, so a test can only clear keys one by
    /// one with DeleteKey.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };
        static Store store;
        static string loadedFrom;

        static string FilePath() { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }

        static Store Data()
        {
            string path = FilePath();
            if (store != null && path == loadedFrom) return store;
            loadedFrom = path;
            store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), json) ?? new Store() : new Store();
            return store;
        }

        static void Remove(Store s, string key) { s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data().ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Store s = Data(); Remove(s, key); s.ints[key] = value; }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data().floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static void SetFloat(string key, float value) { Store s = Data(); Remove(s, key); s.floats[key] = value; }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data().strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Store s = Data(); Remove(s, key); s.strings[key] = value ?? ""; }

        public static bool HasKey(string key) { Store s = Data(); return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(Data(), key); }

        public static void Save()
        {
            Store s = Data();
            string tmp = loadedFrom + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(s, json));
            File.Move(tmp, loadedFrom, true);
        }
    }
}
