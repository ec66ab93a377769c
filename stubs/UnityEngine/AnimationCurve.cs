// Stand-in for the Unity 3.5 engine (UnityEngine): AnimationCurve and Keyframe (Hermite curve through keys with flat tangents, clamped outside them).
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        Keyframe[] k;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])k.Clone(); }
            set { k = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); }
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            int n = k.Length - 1;
            if (time >= k[n].time) return k[n].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            // Tangents are always flat here, because this Keyframe has no tangent fields; Unity's
            // keyframes carry in and out tangents that shape each segment.
            return (2f * s3 - 3f * s2 + 1f) * a.value + (-2f * s3 + 3f * s2) * b.value;
        }
    }
}
