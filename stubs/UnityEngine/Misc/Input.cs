// Stand-in for the Unity engine: UnityEngine.Input, Touch, TouchPhase and KeyCode. The host program
// sets keys and touches for one frame (PressKey, SetTouches); they are cleared when the frame ends.
// As on a phone, the first touch also drives the mouse calls (button 0 and mousePosition).
// KeyCode.Escape is Android's back button.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] frameTouches = new Touch[0];
        static Vector3 mouse;

        static Input() { EngineHost.FrameEnded += EndFrame; }

        static void EndFrame()
        {
            keys.Clear();
            frameTouches = new Touch[0];
        }

        // Host API: a key pressed and released within the coming frame (GetKeyDown, GetKey and GetKeyUp all see it).
        public static void PressKey(KeyCode key) { keys.Add(key); }

        // Host API: the touches of the coming frame.
        public static void SetTouches(params Touch[] touches)
        {
            frameTouches = touches ?? new Touch[0];
            if (frameTouches.Length > 0) mouse = frameTouches[0].position;
        }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }

        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }

        public static Vector3 mousePosition { get { return mouse; } }

        static bool FirstTouch(int button, out TouchPhase phase)
        {
            phase = TouchPhase.Canceled;
            if (button != 0 || frameTouches.Length == 0) return false;
            phase = frameTouches[0].phase;
            return true;
        }
        public static bool GetMouseButtonDown(int button) { return FirstTouch(button, out TouchPhase p) && p == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return FirstTouch(button, out TouchPhase p) && (p == TouchPhase.Ended || p == TouchPhase.Canceled); }
        public static bool GetMouseButton(int button) { return FirstTouch(button, out TouchPhase p) && p != TouchPhase.Ended && p != TouchPhase.Canceled; }
    }
}
