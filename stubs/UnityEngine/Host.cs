// Stand-in for the Unity 3.5 engine (UnityEngine): what the host (tests, example) uses to run frames and watch the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<Object> objects = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Loop.Timer> invokes = new List<Loop.Timer>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

        // Unscaled length of one frame, in seconds.
        internal const float FrameTime = 1f / 30f;
        internal static int FrameCount { get; set; }
        internal static event Action FrameStarted;
        // Scene names by build index (Application.LoadLevel(int)); SceneLoader builds the named scene's objects.
        public static string[] Levels;
        public static Action<string> SceneLoader;
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        // Exceptions thrown by game scripts in messages, coroutines and invokes (also logged).
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitCalled;

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        public static void Frame() { Loop.Frame(); }
        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Loop.Frame(); }
        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

        // Loads the scene now, as a level load at the end of a frame does.
        public static void LoadLevelNow(string name) { Application.pendingLevel = null; Loop.LoadLevel(name); }

        // A root object outside the scene (like a prefab asset): no messages, not found by Find*, kept across level loads,
        // and its children too. Add its components after creating it; Instantiate gives live scene copies.
        public static GameObject Prefab(string name) { return new GameObject(name) { prefab = true }; }

        // Destroys every object (kept ones and prefabs too), drops pending work and the scene loader, puts time back to zero.
        public static void Reset()
        {
            foreach (Object o in objects.ToArray())
                if (o is GameObject go && !go.destroyed && go.transform.parentT == null) Loop.DestroyGameObject(go);
            foreach (Object o in objects) o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            Application.pendingLevel = null;
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
            Time.Reset();
            FrameCount = 0;
            Errors.Clear();
            OpenedUrls.Clear();
            QuitCalled = false;
            SceneLoader = null;
            Levels = null;
            Platform = RuntimePlatform.Android;
            ResetMath(); ResetMisc(); ResetPhysics(); ResetPlugins();
        }

        // Each other part may implement its own to clear its state on Reset.
        static partial void ResetMath();
        static partial void ResetMisc();
        static partial void ResetPhysics();
        static partial void ResetPlugins();

        internal static void RaiseFrameStarted() { FrameStarted?.Invoke(); }
    }
}
