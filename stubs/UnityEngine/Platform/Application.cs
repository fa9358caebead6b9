// Stand-in for the Unity engine: UnityEngine.Application and SystemLanguage, the members the game calls.
// The device is an Android phone on a local network; files go to GAME_DATA_DIR.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get { return Settings.DataDir(); } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.obveza.catroom"; } }
        public static string productName { get { return "CatRoom"; } }
        public static string version { get { return "7.8"; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// The language comes from this process's UI culture rather than the device setting; the
        /// invariant culture ("iv") counts as English.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "it": return SystemLanguage.Italian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ko": return SystemLanguage.Korean;
                    case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": case "iv": return SystemLanguage.English;
                }
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                    if (l.ToString() == c.Parent.EnglishName || l.ToString() == c.EnglishName) return l;
                return SystemLanguage.Unknown;
            }
        }

        // Set by Quit; the host reads it and ends the run.
        public static bool quitRequested { get; set; }

        /// <summary>
        /// The address is only written to the console; Unity would open it in the device's browser
        /// or handler app.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        public static void Quit()
        {
            EngineHost.Quit();
            PlayerPrefs.Save();
            quitRequested = true;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
}
