// Stand-in for the Unity 3.5 engine (UnityEngine): Time and the frame loop (messages, coroutines, Invoke, destroys, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        internal static float fixedAccumulator;

        internal static void Reset()
        {
            scale = 1f; fixedDeltaTime = 0.02f; deltaTime = 0; time = 0; timeSinceLevelLoad = 0; realtimeSinceStartup = 0; fixedAccumulator = 0;
        }
    }

    internal static class Loop
    {
        internal class Timer { public MonoBehaviour owner; public string method; public float due, repeat; }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The method a message of that name reaches: most derived first, private and inherited ones included.
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0)) found = m;
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour b, string name) { return Call(b, name, null, false); }
        internal static bool Call(MonoBehaviour b, string name, object value, bool withValue)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new object[] { value != null || !pt.IsValueType ? value : Activator.CreateInstance(pt) };
            }
            object r;
            try { r = m.Invoke(b, args); }
            catch (TargetInvocationException e) { Host.Report(e.InnerException ?? e); return true; }
            catch (ArgumentException e) { Host.Report(e); return true; }
            if (r is IEnumerator routine && !b.destroyed) b.StartCoroutine(routine);
            return true;
        }

        // Awake once (on the first activation), then OnEnable if enabled.
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabledFlag && !b.destroyed && b.go.activeFlag) Call(b, "OnEnable");
        }

        internal static void StopCoroutines(MonoBehaviour b, string name)
        {
            foreach (Coroutine c in Host.coroutines)
                if (c.owner == (object)b && (name == null || c.methodName == name)) c.done = true;
        }

        internal static void DestroyComponent(Component c, bool detach)
        {
            if (c.destroyed) return;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (c is MonoBehaviour b)
            {
                if (b.awoken && b.enabledFlag && b.go.activeFlag && !b.go.IsAsset) Call(b, "OnDisable");
                if (b.awoken && !b.go.IsAsset) Call(b, "OnDestroy");
                StopCoroutines(b, null);
                Host.invokes.RemoveAll(t => t.owner == (object)b);
            }
            c.destroyed = true;
            Host.objects.Remove(c);
            if (detach) c.go.components.Remove(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            Transform t = go.transform;
            foreach (Transform child in t.children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c, false);
            if (t.parentT != null) t.parentT.children.Remove(t);
            t.parentT = null;
            t.destroyed = true;
            Host.objects.Remove(t);
            go.destroyed = true;
            Host.objects.Remove(go);
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabledFlag && b.go.activeFlag && !b.go.IsAsset; }

        static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (Object o in Host.objects) if (o is MonoBehaviour b && Runs(b)) list.Add(b);
            return list.ToArray();
        }

        static void StartPass()
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.awoken && Runs(b)) { b.started = true; Call(b, "Start"); }
        }

        static void Message(string name)
        {
            foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Call(b, name);
        }

        static void Resume(Coroutine.Wait kind)
        {
            foreach (Coroutine c in Host.coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeFlag) { c.done = true; continue; }
                if (c.wait != kind) continue;
                bool ready;
                switch (kind)
                {
                    case Coroutine.Wait.Seconds: ready = Time.time >= c.resumeAt && Host.FrameCount > c.yieldFrame; break;
                    case Coroutine.Wait.Routine: ready = c.inner.done; break;
                    case Coroutine.Wait.Frame: ready = Host.FrameCount > c.yieldFrame; break;
                    default: ready = true; break;
                }
                if (ready) c.Step();
            }
            Host.coroutines.RemoveAll(c => c.done);
        }

        static void Invokes()
        {
            foreach (Timer t in Host.invokes.ToArray())
            {
                if (!Host.invokes.Contains(t) || Time.time < t.due) continue;
                if (t.owner.destroyed) { Host.invokes.Remove(t); continue; }
                if (t.repeat > 0) t.due += t.repeat; else Host.invokes.Remove(t);
                if (!Call(t.owner, t.method)) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }

        static void Destroys()
        {
            while (true)
            {
                var ready = Host.pendingDestroys.FindAll(p => p.Value <= Time.time);
                if (ready.Count == 0) return;
                Host.pendingDestroys.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in ready) Object.DestroyImmediate(p.Key);
            }
        }

        internal static void LoadLevel(string name)
        {
            foreach (Object o in Host.objects.ToArray())
                if (o is GameObject go && !go.destroyed && go.transform.parentT == null && !go.keepOnLoad && !go.prefab) DestroyGameObject(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = Host.Levels == null ? -1 : Array.IndexOf(Host.Levels, name);
            Time.timeSinceLevelLoad = 0;
            Host.SceneLoader?.Invoke(name);
        }

        internal static void Frame()
        {
            Host.FrameCount++;
            Host.RaiseFrameStarted();
            float dt = Host.FrameTime * Time.timeScale;
            // Time here is simulated. Every frame lasts Host.FrameTime, and time and deltaTime
            // grow by that amount scaled by timeScale. realtimeSinceStartup grows by the unscaled
            // FrameTime, not by wall-clock time as in Unity.
            Time.realtimeSinceStartup += Host.FrameTime;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            Time.deltaTime = dt;
            StartPass();
            Time.fixedAccumulator += dt;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Message("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Resume(Coroutine.Wait.Fixed);
            }
            Time.deltaTime = dt;
            StartPass();
            Message("Update");
            Resume(Coroutine.Wait.Frame);
            Resume(Coroutine.Wait.Seconds);
            Resume(Coroutine.Wait.Routine);
            Invokes();
            Message("LateUpdate");
            // OnGUI gets exactly one call per frame here. Unity calls it at least twice per frame,
            // for layout and for repaint, and again for each input event.
            Message("OnGUI");
            Resume(Coroutine.Wait.EndOfFrame);
            Destroys();
            if (Application.pendingLevel != null)
            {
                string level = Application.pendingLevel;
                Application.pendingLevel = null;
                LoadLevel(level);
            }
        }
    }
}
