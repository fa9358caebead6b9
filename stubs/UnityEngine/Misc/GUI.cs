// Stand-in for the Unity engine: UnityEngine.GUI, the immediate-mode debug GUI (nothing is drawn here).
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }
}
