// Stand-in for the Unity 3.5 engine (UnityEngine): Collider, BoxCollider, WheelCollider (a downward ray with a spring), WheelHit, JointSpring.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody b = t.GetComponent<Rigidbody>();
                    if (b != null) return b;
                }
                return null;
            }
        }

        internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
        internal virtual Vector3 BoxSize { get { return Vector3.one; } }

        // Half extents in the collider's own axes (for the body's inertia).
        internal Vector3 LocalHalfExtents() { return Physics.Abs(Transform.Mul(BoxSize, transform.lossyScale)) * 0.5f; }

        // World axis-aligned bounds of the box through the transform.
        internal virtual void GetBounds(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 c = t.position + r * Transform.Mul(BoxCenter, t.lossyScale);
            Vector3 e = LocalHalfExtents();
            Vector3 h = Physics.Abs(r * new Vector3(e.x, 0, 0)) + Physics.Abs(r * new Vector3(0, e.y, 0)) + Physics.Abs(r * new Vector3(0, 0, e.z));
            min = c - h;
            max = c + h;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 BoxCenter { get { return center; } }
        internal override Vector3 BoxSize { get { return size; } }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelHit
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.1f;
        public JointSpring suspensionSpring;
        public float motorTorque;
        public float brakeTorque;
        float lastRpm;

        public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }

        public bool GetGroundHit(out WheelHit hit)
        {
            float d;
            return Cast(out hit, out d);
        }

        // Turns a minute of the ground speed along the wheel's forward; kept from the last contact while in the air.
        public float rpm
        {
            get
            {
                WheelHit h;
                float d;
                Rigidbody b = attachedRigidbody;
                if (b != null && Cast(out h, out d))
                    lastRpm = Vector3.Dot(Physics.PointVelocity(b, transform.position), transform.rotation * Vector3.forward) / (2f * (float)Math.PI * radius) * 60f;
                return lastRpm;
            }
        }

        // The suspension ray: straight down the wheel's -up from its position, suspensionDistance + radius long,
        // against non-trigger colliders of other bodies (a start inside a collider counts as a hit at 0).
        internal bool Cast(out WheelHit hit, out float distance, List<Collider> cols = null)
        {
            hit = new WheelHit();
            distance = 0;
            if (!enabled) return false;
            Rigidbody own = attachedRigidbody;
            RaycastHit rh;
            if (!Physics.Cast(transform.position, -transform.up, suspensionDistance + radius, true, out rh,
                c => !c.isTrigger && !(c is WheelCollider) && (own == null || c.attachedRigidbody != own), cols))
                return false;
            hit.point = rh.point;
            hit.normal = rh.normal;
            distance = rh.distance;
            return true;
        }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 r = new Vector3(radius, radius, radius);
            min = transform.position - r;
            max = transform.position + r;
        }
    }
}
