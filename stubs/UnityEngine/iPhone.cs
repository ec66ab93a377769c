// Stand-in for the Unity 3.5 engine (UnityEngine): iPhoneKeyboard, iPhoneSettings, iPhoneGeneration, SystemInfo.
namespace UnityEngine
{
    public class iPhoneKeyboard
    {
        internal static iPhoneKeyboard last;

        public static bool autorotateToPortrait = true;
        public static bool autorotateToPortraitUpsideDown = true;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;

        public string text = "";
        public bool done;

        /// <summary>
        /// This stub opens no keyboard, unlike Unity, which shows the on-screen one; it only keeps
        /// the new instance in last.
        /// </summary>
        public static iPhoneKeyboard Open(string text) => last = new iPhoneKeyboard { text = text };
    }

    public enum iPhoneGeneration { Unknown, iPad1Gen, iPad2Gen }

    public static class iPhoneSettings
    {
        public static iPhoneGeneration generation { get; internal set; } = iPhoneGeneration.Unknown;
    }

    public static class SystemInfo
    {
        public static string processorType => "Stand-in CPU";
        public static string graphicsDeviceName => "Stand-in GPU";
        public static string graphicsDeviceVendor => "Stand-in";
        public static string graphicsDeviceVersion => "Stand-in 1.0";
        public static int graphicsMemorySize => 256;
        public static int graphicsPixelFillrate => 1000;
        public static int graphicsShaderLevel => 20;
    }
}
