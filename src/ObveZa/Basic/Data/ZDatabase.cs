/*
 * Static front end over the MonoBehaviour singleton global::ZDatabase, storing values under string
 * keys. Save picks a typed Write overload by the exact runtime type of data for nine built-in
 * types. For other types it serializes data to JSON with JsonFx and writes the result as a string.
 * Load<T> reverses only that JSON path, reading the string and deserializing it, while each typed
 * Load method forwards straight to the matching Read call on the singleton.
 */
using UnityEngine;

namespace ObveZa.Basic.Data {

    /// <summary>
    /// Holds no state of its own; every call reaches storage through
    /// MonoSingleton&lt;global::ZDatabase&gt;.instance.
    /// </summary>
    public static class ZDatabase {

        #region セーブ・ロード

        /// <summary>
        /// セーブ
        /// </summary>
        public static void Save<T>(string key, object data) {

            if (string.IsNullOrEmpty(key)) {

                Debug.Log("keyが設定されていません。");

            }

            // Null data is logged and nothing is written.
            if (data == null) {

                Debug.Log("dataが設定されていません。");

                return;

            }

            // Matching compares exact runtime types. Because data arrives as object, a value such
            // as an int is boxed and still reports typeof(int) whatever T is, so Save<int>("n", 5)
            // takes the int branch.
            if (data.GetType() == typeof(bool)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (bool)data);
                Debug.Log("Key : " + key + "\nSave : " + (bool)data);


            } else if (data.GetType() == typeof(byte[])) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (byte[])data);
                Debug.Log("Key : " + key + "\nSave : " + (byte[])data);

            } else if (data.GetType() == typeof(float)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (float)data);
                Debug.Log("Key : " + key + "\nSave : " + (float)data);

            } else if (data.GetType() == typeof(int)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (int)data);
                Debug.Log("Key : " + key + "\nSave : " + (int)data);

            } else if (data.GetType() == typeof(string)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (string)data);
                Debug.Log("Key : " + key + "\nSave : " + (string)data);

            } else if (data.GetType() == typeof(Texture2D)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (Texture2D)data);
                Debug.Log("Key : " + key + "\nSave : " + (Texture2D)data);

            } else if (data.GetType() == typeof(Vector2)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (Vector2)data);
                Debug.Log("Key : " + key + "\nSave : " + (Vector2)data);


            } else if (data.GetType() == typeof(Vector3)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (Vector3)data);
                Debug.Log("Key : " + key + "\nSave : " + (Vector3)data);

            } else if (data.GetType() == typeof(Vector4)) {

                MonoSingleton<global::ZDatabase>.instance.Write(key, (Vector4)data);
                Debug.Log("Key : " + key + "\nSave : " + (Vector4)data);

            } else if (typeof(T) == data.GetType()) {

                // Reached only when data's runtime type is none of the nine above and equals T
                // exactly. Save<Player>(key, player) serializes, but Save<object>(key, player)
                // matches no branch and returns without writing or logging.
                try {

                    string text = JsonFx.Json.JsonWriter.Serialize(data);

                    // An empty serialization result is logged and not written.
                    if (string.IsNullOrEmpty(text)) {

                        Debug.Log("jsonの生成に失敗しました。");

                        return;

                    }

                    MonoSingleton<global::ZDatabase>.instance.Write(key, text);
                    Debug.Log("Key : " + key + "\nSave : " + text);

                } catch {

                    // Any exception from serializing or writing is caught and only logged, so the
                    // caller gets no error.
                    Debug.Log("dataの保存に失敗しました。");

                }

            }

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static T Load<T>(string key, T defaultValue) {

            // Reads the raw stored string. Only values stored as JSON text, such as those written
            // by the last branch of Save, deserialize here.
            string data = MonoSingleton<global::ZDatabase>.instance.ReadString(key);

            // A missing or empty entry returns defaultValue without parsing.
            if (string.IsNullOrEmpty(data)) {

                return defaultValue;

            }

            try {

                return JsonFx.Json.JsonReader.Deserialize<T>(data);
            
            } catch {

                // Malformed JSON or a type mismatch returns defaultValue instead of throwing.
                Debug.Log("読み込みに失敗しました。");
                return defaultValue;

            }

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static bool LoadBool(string key, bool defaultValue) {

            // The typed loaders forward straight to the singleton, and those that take a
            // defaultValue pass it through unchanged.
            return MonoSingleton<global::ZDatabase>.instance.ReadBool(key, defaultValue);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static byte[] LoadBytes(string key) {

            // Loaders without a default return whatever the singleton's Read call gives for the
            // key, including one that is missing.
            return MonoSingleton<global::ZDatabase>.instance.ReadBytes(key);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static float LoadFloat(string key, float defaultValue) {

            return MonoSingleton<global::ZDatabase>.instance.ReadFloat(key, defaultValue);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static int LoadInt(string key, int defaultValue) {

            return MonoSingleton<global::ZDatabase>.instance.ReadInt(key, defaultValue);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static string LoadString(string key) {

            return MonoSingleton<global::ZDatabase>.instance.ReadString(key);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static Texture2D LoadUnityTexture2D(string key) {

            return MonoSingleton<global::ZDatabase>.instance.ReadTexture2D(key);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static Vector2 LoadVector2(string key) {

            return MonoSingleton<global::ZDatabase>.instance.ReadVector2(key);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static Vector3 LoadVector3(string key) {

            return MonoSingleton<global::ZDatabase>.instance.ReadVector3(key);

        }

        /// <summary>
        /// ロード
        /// </summary>
        public static Vector4 LoadVector4(string key) {

            return MonoSingleton<global::ZDatabase>.instance.ReadVector4(key);

        }

        #endregion

    }

}
