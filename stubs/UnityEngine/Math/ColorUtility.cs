// Stand-in for the Unity engine: UnityEngine.ColorUtility, the members the game calls.
using System;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // Each channel as a byte (clamped, rounded, as Color -> Color32), upper-case hex, e.g. "FF8000FF".
        public static string ToHtmlStringRGBA(Color color) =>
            Byte(color.r).ToString("X2") + Byte(color.g).ToString("X2") + Byte(color.b).ToString("X2") + Byte(color.a).ToString("X2");

        private static byte Byte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
    }
}
