// Stand-in for the Unity engine: where the player's files, the game's data and the server are (settings
// GAME_DATA_DIR, GAME_DATA_ROOT, GAME_SERVER_URL). Unity has no such type; Application, PlayerPrefs,
// Resources and the web requests read it.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class Settings
    {
        static string createdDir;
        static string rootKey, rootFound;

        internal static string DataDir()
        {
            string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
            dir = Path.GetFullPath(dir);
            if (dir != createdDir || !Directory.Exists(dir)) { Directory.CreateDirectory(dir); createdDir = dir; }
            return dir;
        }

        // The data/ folder of the repository: GAME_DATA_ROOT (the folder holding data/, or data/ itself),
        // else the first folder holding data/ up from the working folder or the program's folder.
        internal static string DataFolder()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_DATA_ROOT") ?? "";
            string key = setting + "|" + Directory.GetCurrentDirectory();
            if (key == rootKey) return rootFound;
            rootKey = key;
            rootFound = null;
            if (setting != "")
            {
                string full = Path.GetFullPath(setting);
                rootFound = Directory.Exists(Path.Combine(full, "data")) ? Path.Combine(full, "data") : full;
                return rootFound;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "data"))) return rootFound = Path.Combine(d.FullName, "data");
            return null;
        }

        // GAME_SERVER_URL takes the place of the scheme, host and port of every http(s) URL, and is
        // the base of a path-only one.
        internal static string MapUrl(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(url)) return url;
            Uri baseUri = new Uri(server.EndsWith("/") ? server : server + "/");
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri abs) && !url.StartsWith("/"))
            {
                if (abs.Scheme != Uri.UriSchemeHttp && abs.Scheme != Uri.UriSchemeHttps) return url;
                return new UriBuilder(abs) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port }.Uri.AbsoluteUri;
            }
            return new Uri(baseUri, url.TrimStart('/')).AbsoluteUri;
        }
    }
}
