// Stand-in for the Unity engine (UnityEngine): the rigid body, plain state that Physics.Step moves by its velocity
// (no gravity, but for a wheeled car with no wheel on the ground); forces change the velocity at once.
using UnityEngine;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        private float m_Mass = 1f;
        private bool m_IsKinematic;
        private Vector3 m_CenterOfMass;
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        // World axes, radians per second.
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public Vector3 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!m_IsKinematic)
                m_Velocity += Change(force, mode);
        }

        // Only the linear part: the stand-in has no inertia tensor.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            if (!m_IsKinematic)
                m_AngularVelocity += Change(new Vector3(x, y, z), mode);
        }

        private Vector3 Change(Vector3 f, ForceMode mode)
        {
            float m = Mathf.Max(m_Mass, 1e-7f);
            switch (mode)
            {
                case ForceMode.VelocityChange: return f;
                case ForceMode.Impulse: return f / m;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f / m * Time.fixedDeltaTime;
            }
        }
    }
}
