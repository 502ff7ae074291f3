// Stand-in for the Unity engine (UnityEngine): colliders, as plain shapes (no physics engine). Sphere, capsule and
// wheel colliders are spheres; box and mesh colliders are world axis-aligned boxes.
using UnityEngine;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or its nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return enabled && Physics.CastShape(this, ray.origin, ray.direction.normalized, 0f, maxDistance, 0, out hitInfo);
        }

        // The world shape: true for a sphere (extents.x = radius), false for an axis-aligned box (half extents).
        internal virtual bool GetShape(out Vector3 center, out Vector3 extents)
        {
            return Box(Vector3.zero, Vector3.one, out center, out extents);
        }

        internal bool Sphere(Vector3 localCenter, float radius, out Vector3 center, out Vector3 extents)
        {
            center = transform.TransformPoint(localCenter);
            Vector3 s = transform.lossyScale;
            extents = new Vector3(radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))), 0f, 0f);
            return true;
        }

        // A box of the given local size, scaled and turned: the world axis-aligned box that holds it.
        internal bool Box(Vector3 localCenter, Vector3 size, out Vector3 center, out Vector3 extents)
        {
            center = transform.TransformPoint(localCenter);
            Vector3 s = transform.lossyScale;
            Quaternion q = transform.rotation;
            Vector3 ax = q * new Vector3(size.x * s.x * 0.5f, 0f, 0f);
            Vector3 ay = q * new Vector3(0f, size.y * s.y * 0.5f, 0f);
            Vector3 az = q * new Vector3(0f, 0f, size.z * s.z * 0.5f);
            extents = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center;
        private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override bool GetShape(out Vector3 c, out Vector3 e) { return Box(m_Center, m_Size, out c, out e); }
    }

    // No mesh data is read: a mesh collider is the unit box scaled by its transform.
    public class MeshCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        private Vector3 m_Center;
        private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool GetShape(out Vector3 c, out Vector3 e) { return Sphere(m_Center, m_Radius, out c, out e); }
    }

    public class CapsuleCollider : Collider
    {
        private Vector3 m_Center;
        private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool GetShape(out Vector3 c, out Vector3 e) { return Sphere(m_Center, m_Radius, out c, out e); }
    }
}
