// Stand-in for the Unity 3.5 engine (UnityEngine): immediate-mode GUI driven by the host (Host.ClickGUI, Host.SetGUISlider).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static readonly List<string> clicks = new List<string>();
        internal static readonly Dictionary<int, float> sliderValues = new Dictionary<int, float>();
        static int sliderIndex;

        static GUI()
        {
            Host.FrameStarted += () => { sliderIndex = 0; changed = false; };
        }

        public static bool changed { get; set; }

        // True once for a label the host clicked.
        public static bool Button(Rect position, string text)
        {
            if (!clicks.Remove(text)) return false;
            changed = true;
            return true;
        }

        public static void Label(Rect position, string text) { }

        // Sliders are told apart by their order in the frame; a value the host set is used once.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            int index = sliderIndex++;
            if (!sliderValues.TryGetValue(index, out float v)) return value;
            sliderValues.Remove(index);
            v = Mathf.Clamp(v, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
            if (v != value) changed = true;
            return v;
        }
    }
}
