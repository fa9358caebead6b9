// Stand-in for the Unity engine: UnityEngine.ScreenCapture. There is no picture to take: at the end of
// the frame a blank PNG of the screen's size is written, a relative name under persistentDataPath as on a phone.
using System;
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string path = filename;
            if (!Path.IsPathRooted(filename))
            {
                // On a phone the app's folder is Android/data/<package>/files under the storage root,
                // so a name climbs four folders to reach it; here both are persistentDataPath (as
                // the game's UserData.ExternalStorageDirectory), so such a climb stays in it.
                string name = filename.Replace('\\', '/');
                for (int i = 0; i < 4 && name.StartsWith("../"); i++) name = name.Substring(3);
                path = Path.Combine(Application.persistentDataPath, name);
            }
            Action write = null;
            write = () =>
            {
                EngineHost.FrameEnded -= write;
                try { File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height)); }
                catch (Exception e) { Debug.LogError("CaptureScreenshot " + path + ": " + e.Message); }
            };
            EngineHost.FrameEnded += write;
        }
    }
}
