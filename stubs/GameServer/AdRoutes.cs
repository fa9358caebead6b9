// Stands in for the native ad network the game asks for an ad (a-usa.applovin.com/ad, reached here
// through GAME_SERVER_URL): one house ad in the NAST XML the game reads, and its images and trackers.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace LocalServer
{
    internal static class AdRoutes
    {
        const string Host = "https://a-usa.applovin.com/ad/";

        const string Nast = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><NAST><Ad>"
            + "<Assets>"
            + "<Image id=\"1\" type=\"icon\" width=\"80\" height=\"80\">" + Host + "icon.png</Image>"
            + "<Image id=\"2\" type=\"main\" width=\"320\" height=\"180\">" + Host + "main.png</Image>"
            + "<Video id=\"3\" type=\"video\" width=\"320\" height=\"180\">" + Host + "video.mp4</Video>"
            + "<Text id=\"4\" type=\"headline\">Cat Puzzle Friends</Text>"
            + "<Text id=\"5\" type=\"main\">Match blocks with your cats.</Text>"
            + "<Text id=\"6\" type=\"cta\">Install</Text>"
            + "<Text id=\"7\" type=\"rating\">4.5</Text>"
            + "</Assets>"
            + "<Actions><Action id=\"8\" type=\"click\">https://download.example/cat-puzzle-friends</Action></Actions>"
            + "<Trackers><Tracker type=\"impression\">" + Host + "impression</Tracker><Tracker type=\"completion\">" + Host + "completion</Tracker></Trackers>"
            + "</Ad></NAST>";

        public static void Add(Dictionary<string, Func<Call, JsonObject>> r)
        {
            r["/ad"] = c => { c.Text = Nast; return null; };
            // The images come back blank (no picture is drawn here); the trackers only count.
            foreach (string part in new[] { "icon.png", "main.png", "video.mp4", "impression", "completion" })
                r["/ad/" + part] = c => Call.Ok();
        }
    }
}
