using System;
using System.Collections;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace JALNEDOR.GoogleAnalytics {
    public class GoogleAnalyticsManager : ScriptableObject {
        private static readonly StringBuilder _stringBuilder = new StringBuilder();

        //static values
        private static string _screenUrl = null;
        private static string _eventUrl = null;
        private static string _transactionUrl = null;

        [SerializeField]
        private TrackingId _trackingId;

        [Serializable]
        public class TrackingId {
            public string android = string.Empty;
            public string iOS = string.Empty;

            public string GetTrackingId() {
#if UNITY_IPHONE
                return iOS;
#else
                return android;
#endif
            }
        }

        private static GoogleAnalyticsManager _instance;
        private static GoogleAnalyticsManager Instance {
            get {
                if (_instance == null) {
                    _instance = Resources.Load<GoogleAnalyticsManager>("GoogleAnalyticsManager");
                }
                return _instance;
            }
        }

        // MonoBehaviour取得用GameObject用
        private static MonoBehaviour _monoBehaviour;
        private static MonoBehaviour MonoBehaviour {
            get {
                if (_monoBehaviour == null) {
                    var obj = new GameObject("GoogleAnalyticsManagerThread");
                    DontDestroyOnLoad(obj);
                    _monoBehaviour = obj.AddComponent<GoogleAnalyticsThread>();
                }
                return _monoBehaviour;
            }
        }

        public static void LogScreen(string title) {

            if (Instance == null) {
                return;
            }

            if (_screenUrl == null) {
                _screenUrl = "https://ssl.google-analytics.com/collect?v=1&ul="
                        + WWW.EscapeURL(Application.systemLanguage.ToString())
                        + "&t=appview"
                        + "&an="
                        + WWW.EscapeURL(Application.productName)
                        + "&a=448166238"
                        + "&tid="
                        + Instance._trackingId.GetTrackingId()
                        + "&aid="
                        + Application.identifier
                        + "&cid="
                        + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier)
                        + "&_u=.sB&av="
                        + Application.version
                        + "&_v=ma1b3&qt=2500&z=185";
            }

            _stringBuilder.Append(_screenUrl);
            _stringBuilder.Append("&sr=").Append(Screen.width).Append("x").Append(Screen.height); //Screen rez
            _stringBuilder.Append("&cd=").Append(WWW.EscapeURL(title)); //Screen name

            var url = _stringBuilder.ToString();
            _stringBuilder.Length = 0;
            Run(url);
        }

        public static void LogEvent(string eventName, string description) {

            if (Instance == null) {
                return;
            }

            if (_eventUrl == null) {
                _eventUrl = "https://ssl.google-analytics.com/collect?v=1&ul="
                        + WWW.EscapeURL(Application.systemLanguage.ToString())
                        + "&t=event"
                        + "&an="
                        + WWW.EscapeURL(Application.productName)
                        + "&a=448166238"
                        + "&tid="
                        + Instance._trackingId.GetTrackingId()
                        + "&aid="
                        + Application.identifier
                        + "&cid="
                        + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier)
                        + "&_u=.sB&av="
                        + Application.version
                        + "&_v=ma1b3&qt=2500&z=185";
            }

            _stringBuilder.Append(_eventUrl);
            _stringBuilder.Append("&sr=").Append(Screen.width).Append("x").Append(Screen.height); //Screen rez
            _stringBuilder.Append("&ec=").Append(WWW.EscapeURL(eventName)); // event category
            _stringBuilder.Append("&ea=").Append(WWW.EscapeURL(description)); // event action

            var url = _stringBuilder.ToString();
            _stringBuilder.Length = 0;

            Run(url);
        }

        public static void LogTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currency) {

            if (Instance == null) {
                return;
            }

            if (_transactionUrl == null) {
                _transactionUrl = "https://ssl.google-analytics.com/collect?v=1&ul="
                    + WWW.EscapeURL(Application.systemLanguage.ToString())
                    + "&an="
                    + WWW.EscapeURL(Application.productName)
                    + "&a=448166238"
                    + "&tid="
                    + Instance._trackingId.GetTrackingId()
                    + "&aid="
                    + Application.identifier
                    + "&cid="
                    + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier)
                    + "&av="
                    + Application.version
                    + "&t=transaction";
            }
            _stringBuilder.Append(_transactionUrl);
            _stringBuilder.Append("&sr=").Append(Screen.width).Append("x").Append(Screen.height); //Screen rez
            _stringBuilder.Append("&ti=").Append(transactionId);
            _stringBuilder.Append("&ta=").Append(affiliation);
            _stringBuilder.Append("&tr=").Append(revenue.ToString(CultureInfo.InvariantCulture));
            _stringBuilder.Append("&tt=").Append(tax.ToString(CultureInfo.InvariantCulture));
            _stringBuilder.Append("&ts=").Append(shipping.ToString(CultureInfo.InvariantCulture));
            _stringBuilder.Append("&cu=").Append(currency);

            var url = _stringBuilder.ToString();
            _stringBuilder.Length = 0;
            Run(url);
        }

        private static void Run(string url) {
            MonoBehaviour.StartCoroutine(Thread(url));
        }

        private static IEnumerator Thread(string url) {
            using (var www = new WWW(url)) {
                while (!www.isDone) {
                    yield return null;
                }
            }
        }
    }
}
