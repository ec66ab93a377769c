// Stand-in for the Unity 3.5 engine (UnityEngine): what the host sets for the device (input, screen, GUI, keyboard).
namespace UnityEngine
{
    public static partial class Host
    {
        public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }

        // A click (screen pixels, origin bottom-left) reads as GetMouseButtonDown in the next frame only.
        public static void ClickMouse(int button, Vector3 position)
        {
            Input.mousePosition = position;
            Input.mousePending[button] = true;
        }

        public static void SetAcceleration(Vector3 acceleration) => Input.acceleration = acceleration;
        public static void SetOrientation(DeviceOrientation orientation) => Input.deviceOrientation = orientation;
        public static void SetTouchCount(int count) => Input.touchCount = count;

        // Clears all input above, plus pending GUI clicks and slider values.
        static void ClearInput()
        {
            Input.Clear();
            GUI.clicks.Clear();
            GUI.sliderValues.Clear();
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        // GUI.Button(_, label) returns true once, in a later OnGUI.
        public static void ClickGUI(string label) => GUI.clicks.Add(label);
        // The index-th GUI.HorizontalSlider of a frame returns this value once.
        public static void SetGUISlider(int index, float value) => GUI.sliderValues[index] = value;

        // The keyboard last opened by iPhoneKeyboard.Open (null if none); TypeOnKeyboard fills it and closes it.
        public static iPhoneKeyboard Keyboard => iPhoneKeyboard.last;
        public static void TypeOnKeyboard(string text) { iPhoneKeyboard.last.text = text; iPhoneKeyboard.last.done = true; }

        static partial void ResetMisc()
        {
            ClearInput();
            SetScreen(480, 320);
            iPhoneKeyboard.last = null;
            iPhoneSettings.generation = iPhoneGeneration.Unknown;
        }

        public static void SetDeviceGeneration(iPhoneGeneration generation) => iPhoneSettings.generation = generation;
    }
}
