// Stand-in for the Unity 3.5 engine (UnityEngine): Input, KeyCode, DeviceOrientation; state the host sets (Host.Input.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, Home = 278, Menu = 319 }

    public enum DeviceOrientation { Unknown, LandscapeLeft, LandscapeRight }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        // Mouse buttons clicked by the host wait for the next frame start, then read as down for that frame only.
        internal static readonly bool[] mousePending = new bool[3];
        static readonly bool[] mouseDown = new bool[3];

        static Input()
        {
            Host.FrameStarted += () =>
            {
                for (int i = 0; i < mouseDown.Length; i++) { mouseDown[i] = mousePending[i]; mousePending[i] = false; }
            };
        }

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }
        public static int touchCount { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        // No host sets axes or buttons: they read as at rest.
        public static bool GetButton(string name) => false;
        public static float GetAxis(string name) => 0f;
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < mouseDown.Length && mouseDown[button];

        internal static void Clear()
        {
            keys.Clear();
            for (int i = 0; i < mouseDown.Length; i++) { mouseDown[i] = false; mousePending[i] = false; }
            mousePosition = Vector3.zero; acceleration = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown; touchCount = 0; multiTouchEnabled = true;
        }
    }
}
