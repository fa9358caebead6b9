/*
 * Turns on Firebase Analytics for a user and logs login events. Initialize checks Firebase
 * dependencies. If they are available, it enables collection and sets the sign-up property and
 * user id at once. Otherwise it tries to fix them asynchronously and runs the same setup only if
 * the recheck succeeds.
 */
using Firebase;
using Firebase.Analytics;
using UnityEngine;

public static class FirebaseAnalyticsCustom
{

    private static DependencyStatus _dependencyStatus = DependencyStatus.UnavailableOther;

    public static void Initialize(string userId)
    {
        System.Action initialize = () => {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            FirebaseAnalytics.SetUserProperty(
                FirebaseAnalytics.UserPropertySignUpMethod,
                "Google");
            FirebaseAnalytics.SetUserId(userId);
        };

        _dependencyStatus = FirebaseApp.CheckDependencies();
        if (_dependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                _dependencyStatus = FirebaseApp.CheckDependencies();

                if (_dependencyStatus == DependencyStatus.Available)
                {
                    initialize();
                }
                else
                {
                    Debug.LogError(
                        "Could not resolve all Firebase dependencies: " + _dependencyStatus);
                }
            });
            // Returns before the fix completes, so the setup may run later on the task's
            // continuation.
            return;
        }

        initialize();
    }

    public static void Login()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }
}
