// Stand-in for the Unity 3.5 engine (UnityEngine): MonoBehaviour, coroutines and Invoke timers, yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            // If the behaviour has no method of that name, GetMethod gives null and this line
            // throws. Unity instead logs that the coroutine couldn't be started.
            return StartCoroutine((IEnumerator)GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(this, null));
        }
        /// <summary>
        /// Stops every coroutine of this behaviour whose iterator method has that name, however it
        /// was started. Unity stops only coroutines started with the string overload of
        /// StartCoroutine.
        /// </summary>
        public void StopCoroutine(string methodName) { Loop.StopCoroutines(this, methodName); }

        public void Invoke(string methodName, float time) { Host.invokes.Add(new Loop.Timer { owner = this, method = methodName, due = Time.time + time }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Loop.Timer { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke() { Host.invokes.RemoveAll(t => t.owner == (object)this); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(t => t.owner == (object)this && t.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine }
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        internal Wait wait;
        internal int yieldFrame;
        internal float resumeAt;
        internal Coroutine inner;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            string n = routine.GetType().Name; // the compiler names the iterator "<Method>d__N"
            int close = n.IndexOf('>');
            methodName = n.StartsWith("<") && close > 0 ? n.Substring(1, close - 1) : n;
        }

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (System.Exception e) { Host.Report(e); more = false; }
            if (!more || done) { done = true; return; }
            yieldFrame = Host.FrameCount;
            object y = routine.Current;
            inner = null;
            if (y is WaitForSeconds ws) { wait = Wait.Seconds; resumeAt = Time.time + ws.seconds; }
            else if (y is WaitForFixedUpdate) wait = Wait.Fixed;
            else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (y is Coroutine co) { wait = Wait.Routine; inner = co; }
            else if (y is IEnumerator ie) { wait = Wait.Routine; inner = owner.StartCoroutine(ie); }
            else wait = Wait.Frame;
        }
    }
}
