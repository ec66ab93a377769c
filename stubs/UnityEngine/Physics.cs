// Stand-in for the Unity 3.5 engine (UnityEngine): Physics (raycasts, sphere overlap, the fixed-step simulation), RaycastHit, Collision.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    /// <summary>
    /// Only gameObject and rigidbody are filled in here; Unity's Collision also gives the collider,
    /// transform, relativeVelocity and contact points.
    /// </summary>
    public class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            // Unlike Unity, which tests each collider's real shape, this ray hits only the
            // axis-aligned world bounds of the colliders the filter passes.
            return Cast(origin, direction, distance, false, out hitInfo, c => !c.isTrigger && ((1 << c.gameObject.layer) & layerMask) != 0);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var list = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Vector3 min, max;
                c.GetBounds(out min, out max);
                Vector3 q = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((q - position).sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }

        // Enabled colliders on active objects.
        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
                if (((Collider)o).enabled) list.Add((Collider)o);
            return list;
        }

        // Nearest hit of the ray against the bounds of the colliders the filter lets through (of cols, when the caller has them).
        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, bool insideHits, out RaycastHit hit, Func<Collider, bool> filter,
            List<Collider> cols = null)
        {
            hit = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 d = direction / len;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in cols ?? Colliders())
            {
                if (!filter(c)) continue;
                Vector3 min, max, n;
                float t;
                c.GetBounds(out min, out max);
                if (!RayBox(origin, d, min, max, insideHits, out t, out n) || t > best) continue;
                best = t;
                found = true;
                hit.point = origin + d * t;
                hit.normal = n;
                hit.distance = t;
                hit.collider = c;
            }
            return found;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, bool insideHits, out float t, out Vector3 n)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            n = Vector3.zero;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(min, i), hi = Get(max, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; n = Axis(i, di > 0 ? -1f : 1f); }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            if (tmin < 0)
            {
                if (!insideHits) return false;
                n = -d;
                return true;
            }
            t = tmin;
            return true;
        }

        static HashSet<Pair> lastTriggers = new HashSet<Pair>(), lastCollisions = new HashSet<Pair>();

        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            lastTriggers = new HashSet<Pair>();
            lastCollisions = new HashSet<Pair>();
        }

        // Called by the loop after FixedUpdate.
        internal static void Step(float dt)
        {
            // Unlike Unity's physics engine, bodies never collide with one another here: each
            // non-kinematic body is integrated on its own and only pushed out of the bounds of
            // colliders that have no rigidbody.
            if (dt <= 0) return;
            List<Collider> cols = Colliders();
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                Rigidbody b = (Rigidbody)o;
                if (!b.isKinematic) Simulate(b, cols, dt);
                b.force = b.accel = b.torque = Vector3.zero;
            }
            SendContacts(cols);
        }

        static void Simulate(Rigidbody b, List<Collider> cols, float dt)
        {
            Transform tr = b.transform;
            float m = Math.Max(b.mass, 1e-6f);
            // One scalar serves every axis, where Unity uses a per-axis inertia tensor, so a body
            // here turns equally easily about all axes.
            float inertia = Inertia(b, cols, m);
            Vector3 com = b.worldCenterOfMass;

            // Wheels: spring and damper along the wheel's up, motor and brake along its forward; a wheel pressed
            // past its suspension travel is a hard contact (stops).
            var wheels = new List<WheelCollider>();
            foreach (Collider c in cols)
                if (c is WheelCollider && c.attachedRigidbody == b) wheels.Add((WheelCollider)c);
            var stops = new List<Vector3[]>();
            foreach (WheelCollider w in wheels)
            {
                WheelHit hit;
                float d;
                if (!w.Cast(out hit, out d, cols)) continue;
                Vector3 p = w.transform.position, up = w.transform.up, vp = PointVelocity(b, p);
                float travel = w.suspensionDistance, comp = travel + w.radius - d;
                JointSpring s = w.suspensionSpring;
                float f = s.spring * (Math.Min(comp, travel) - s.targetPosition * travel) - s.damper * Vector3.Dot(vp, up);
                if (f > 0) b.AddForceAtPosition(up * f, p);
                if (comp > travel) stops.Add(new[] { p - com, hit.normal, new Vector3(comp - travel, 0, 0) });
                Vector3 fw = w.transform.rotation * Vector3.forward;
                fw = (fw - hit.normal * Vector3.Dot(fw, hit.normal)).normalized;
                float vf = Vector3.Dot(vp, fw), drive = w.motorTorque / w.radius;
                // A braked wheel locks: the tyre slides with friction up to the wheel's share of the weight.
                if (w.brakeTorque > 0) drive -= Math.Sign(vf) * Math.Min(m * gravity.magnitude / wheels.Count, Math.Abs(vf) * m / dt / wheels.Count);
                // Only forward drive and braking act on the tyre; Unity's WheelCollider also
                // applies forward and sideways friction curves, and no sideways tyre force exists
                // here.
                if (drive != 0) b.AddForceAtPosition(fw * drive, hit.point);
            }

            Vector3 v = b.velocity + ((b.useGravity ? gravity : Vector3.zero) + b.force / m + b.accel) * dt;
            Vector3 av = b.angularVelocity + b.torque * (dt / inertia);
            v = v * Mathf.Clamp(1f - b.drag * dt, 0f, 1f);
            av = av * Mathf.Clamp(1f - b.angularDrag * dt, 0f, 1f);
            b.Freeze(ref v, ref av);

            for (int it = 0; it < 4; it++)
                foreach (Vector3[] s in stops)
                {
                    Vector3 r = s[0], n = s[1], rn = Vector3.Cross(r, n);
                    float vn = Vector3.Dot(v + Vector3.Cross(av, r), n), target = Math.Min(0.2f * s[2].x / dt, 1f);
                    if (vn >= target) continue;
                    float j = (target - vn) / (1f / m + Vector3.Dot(rn, rn) / inertia);
                    v += n * (j / m);
                    av += rn * (j / inertia);
                    b.Freeze(ref v, ref av);
                }

            com += v * dt;
            Quaternion rot = tr.rotation;
            float ang = av.magnitude * dt;
            if (ang > 1e-9f)
            {
                Vector3 a = av / av.magnitude;
                float sn = (float)Math.Sin(ang / 2);
                rot = new Quaternion(a.x * sn, a.y * sn, a.z * sn, (float)Math.Cos(ang / 2)) * rot;
                float l = (float)Math.Sqrt(rot.x * rot.x + rot.y * rot.y + rot.z * rot.z + rot.w * rot.w);
                rot = new Quaternion(rot.x / l, rot.y / l, rot.z / l, rot.w / l);
                tr.rotation = rot;
            }
            tr.position = com - rot * b.centerOfMass;
            b.velocity = v;
            b.angularVelocity = av;
            PushOut(b, cols);
        }

        // Scalar inertia of a box the size of the body's largest solid collider (a unit box without one).
        static float Inertia(Rigidbody b, List<Collider> cols, float m)
        {
            float k = 0;
            foreach (Collider c in cols)
                if (!c.isTrigger && !(c is WheelCollider) && c.attachedRigidbody == b) k = Math.Max(k, c.LocalHalfExtents().sqrMagnitude);
            return m * (k > 0 ? k * 2f / 9f : 1f / 6f);
        }

        // A body's solid colliders overlapping a static collider's bounds: out along the axis of least overlap,
        // the velocity into it removed.
        static void PushOut(Rigidbody b, List<Collider> cols)
        {
            foreach (Collider c in cols)
            {
                if (c.isTrigger || c is WheelCollider || c.attachedRigidbody != b) continue;
                foreach (Collider s in cols)
                {
                    if (s.isTrigger || s is WheelCollider || s.attachedRigidbody != null) continue;
                    Vector3 amin, amax, bmin, bmax;
                    c.GetBounds(out amin, out amax);
                    s.GetBounds(out bmin, out bmax);
                    int axis = -1;
                    float best = float.MaxValue, sign = 1;
                    for (int i = 0; i < 3; i++)
                    {
                        float o = Math.Min(Get(amax, i), Get(bmax, i)) - Math.Max(Get(amin, i), Get(bmin, i));
                        if (o <= 0) { axis = -1; break; }
                        if (o < best)
                        {
                            best = o;
                            axis = i;
                            sign = Get(amin, i) + Get(amax, i) >= Get(bmin, i) + Get(bmax, i) ? 1f : -1f;
                        }
                    }
                    if (axis < 0) continue;
                    Vector3 n = Axis(axis, sign);
                    b.transform.position = b.transform.position + n * best;
                    float vn = Vector3.Dot(b.velocity, n);
                    if (vn < 0) b.velocity = b.velocity - n * vn;
                }
            }
        }

        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        // Trigger pairs (a trigger involved, a body involved) and collision pairs (two solids, a moving body involved)
        // whose bounds meet: Enter the first step, Stay after, Exit (triggers) when they part.
        static void SendContacts(List<Collider> all)
        {
            var cols = new List<Collider>();
            foreach (Collider c in all) if (!(c is WheelCollider)) cols.Add(c);
            int n = cols.Count;
            var mins = new Vector3[n];
            var maxs = new Vector3[n];
            var bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++) { cols[i].GetBounds(out mins[i], out maxs[i]); bodies[i] = cols[i].attachedRigidbody; }
            var triggers = new HashSet<Pair>();
            var collisions = new HashSet<Pair>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ra == rb) continue;
                    if (cols[i].isTrigger || cols[j].isTrigger)
                    {
                        if ((ra != null || rb != null) && Meet(mins[i], maxs[i], mins[j], maxs[j], 0f)) triggers.Add(new Pair(cols[i], cols[j]));
                    }
                    else if (((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)) && Meet(mins[i], maxs[i], mins[j], maxs[j], 0.01f))
                        collisions.Add(new Pair(cols[i], cols[j]));
                }
            HashSet<Pair> lastT = lastTriggers, lastC = lastCollisions;
            lastTriggers = triggers;
            lastCollisions = collisions;
            foreach (Pair p in triggers) TriggerMessage(lastT.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p);
            foreach (Pair p in lastT) if (!triggers.Contains(p)) TriggerMessage("OnTriggerExit", p);
            // Collision pairs that part send nothing here, whereas Unity sends OnCollisionExit.
            foreach (Pair p in collisions)
            {
                string msg = lastC.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter";
                CollisionMessage(msg, p.a, p.b);
                CollisionMessage(msg, p.b, p.a);
            }
        }

        static bool Meet(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float tol)
        {
            return amin.x <= bmax.x + tol && bmin.x <= amax.x + tol && amin.y <= bmax.y + tol && bmin.y <= amax.y + tol
                && amin.z <= bmax.z + tol && bmin.z <= amax.z + tol;
        }

        static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.active; }

        // To the collider's object and, if different, its body's object.
        static void TriggerMessage(string msg, Pair p)
        {
            if (!Alive(p.a) || !Alive(p.b)) return;
            Notify(p.a, msg, p.b);
            if (Alive(p.a) && Alive(p.b)) Notify(p.b, msg, p.a);
        }

        static void Notify(Collider self, string msg, Collider other)
        {
            GameObject go = self.gameObject;
            go.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != go && r.gameObject.active) r.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
        }

        // To the body's object (the collider's own when static).
        static void CollisionMessage(string msg, Collider self, Collider other)
        {
            if (!Alive(self) || !Alive(other)) return;
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            GameObject target = rs != null ? rs.gameObject : self.gameObject;
            var collision = new Collision { gameObject = ro != null ? ro.gameObject : other.gameObject, rigidbody = ro };
            target.SendMessage(msg, collision, SendMessageOptions.DontRequireReceiver);
        }

        internal static Vector3 PointVelocity(Rigidbody b, Vector3 p) { return b.velocity + Vector3.Cross(b.angularVelocity, p - b.worldCenterOfMass); }
        internal static Vector3 Abs(Vector3 a) { return new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)); }
        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Axis(int i, float s) { return i == 0 ? new Vector3(s, 0, 0) : i == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s); }
    }
}
