// Stand-in for the Unity 3.5 engine (UnityEngine): Application (platform, level loading, URLs, paths).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static string pendingLevel;

        public static RuntimePlatform platform { get { return Host.Platform; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Fixed here; Unity reports the device's actual connection, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Loads at the end of the frame.
        public static void LoadLevel(string name) { pendingLevel = name; }
        public static void LoadLevel(int index)
        {
            if (Host.Levels == null || index < 0 || index >= Host.Levels.Length) { Debug.LogError("Level " + index + " couldn't be loaded."); return; }
            pendingLevel = Host.Levels[index];
        }

        /// <summary>
        /// Only records the URL for the host; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        public static void Quit() { Host.QuitCalled = true; }
    }
}
