// Replacement for the Firebase SDK: Firebase.Analytics.FirebaseAnalytics; each call prints one line.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string UserPropertySignUpMethod = "sign_up_method";

        public static void SetAnalyticsCollectionEnabled(bool enabled) { Print("collection enabled " + enabled); }
        public static void SetUserProperty(string name, string property) { Print("user property " + name + " = " + property); }
        public static void SetUserId(string userId) { Print("user id " + userId); }
        public static void LogEvent(string name) { Print("event " + name); }

        /// <summary>
        /// Each call here only writes a line to standard error, whereas the Firebase SDK records it
        /// for upload to Google Analytics.
        /// </summary>
        static void Print(string line) { Console.Error.WriteLine("[firebase] " + line); }
    }
}
