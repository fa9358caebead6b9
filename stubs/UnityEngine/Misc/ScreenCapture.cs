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
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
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
