// Replacement for the SocialConnector plug-in: SocialConnector.Share, which prints what would be shared, on one line.
using System;

public static class SocialConnector
{
    public static void Share(string text, string url) { Share(text, url, null); }

    public static void Share(string text, string url, string textureUrl)
    {
        string line = "[share] " + text;
        if (!string.IsNullOrEmpty(url)) line += " " + url;
        if (!string.IsNullOrEmpty(textureUrl)) line += " [image " + textureUrl + "]";
        Console.Error.WriteLine(line);
    }
}
