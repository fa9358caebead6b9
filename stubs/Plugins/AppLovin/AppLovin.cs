// Replacement for the AppLovin SDK: AppLovin, loading a rewarded interstitial (prints one line).
using System;

public static class AppLovin
{
    public static void LoadRewardedInterstitial() { Console.Error.WriteLine("[applovin] rewarded interstitial loaded"); }
}
