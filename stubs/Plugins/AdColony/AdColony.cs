// Replacement for the AdColony SDK: AdColony, the rewarded video (V4VC) calls; a video is always there and is shown to
// the end (printing one line).
using System;

public static class AdColony
{
    public static bool IsV4VCAvailable(string zoneId) { return true; }

    public static void ShowV4VC(bool popup, string zoneId)
    {
        Console.Error.WriteLine("[adcolony] rewarded video in zone " + zoneId + " shown to the end");
    }
}
