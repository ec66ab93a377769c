// Stand-in for the Unity 3.5 engine (UnityEngine): Rigidbody, its force modes and constraints.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Impulse and VelocityChange; only these two exist here.
    /// </summary>
    public enum ForceMode { Force, Acceleration }

    [Flags]
    public enum RigidbodyConstraints { FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 velocity;
        public Vector3 angularVelocity; // world space, rad/s
        public bool isKinematic;
        public bool useGravity = true;
        /// <summary>
        /// Stays zero unless set, whereas Unity computes it from the attached colliders.
        /// </summary>
        public Vector3 centerOfMass; // local to the transform
        public RigidbodyConstraints constraints;

        // What was applied since the last step: forces (N), accelerations, torques (N m).
        internal Vector3 force, accel, torque;

        public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: accel += f; break;
            }
        }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(x, y, z, ForceMode.Force); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddForce(transform.rotation * new Vector3(x, y, z), mode); }
        public void AddRelativeTorque(float x, float y, float z) { torque += transform.rotation * new Vector3(x, y, z); }
        public void AddForceAtPosition(Vector3 f, Vector3 at)
        {
            force += f;
            torque += Vector3.Cross(at - worldCenterOfMass, f);
        }

        internal void Freeze(ref Vector3 v, ref Vector3 w)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
        }
    }
}
