// Stand-in for the Unity engine (UnityEngine): scene queries against the collider shapes, and Physics.Step, the
// plain stand-in of the physics step (moves bodies, drives wheel cars, sends trigger and collision messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        /// <summary>
        /// The queries here treat this like Collide, so triggers are hit. Unity instead reads its
        /// Physics.queriesHitTriggers setting, which has no counterpart here.
        /// </summary>
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                    return body.transform;
                return collider != null ? collider.transform : null;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    // What the receiving side is told about the other side.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        /// <summary>
        /// Every car turns as if its axles were this fixed distance apart, whatever its wheels'
        /// positions, unlike Unity, where steering comes from forces at each wheel.
        /// </summary>
        private const float Wheelbase = 2.5f;
        /// <summary>
        /// There is no Physics.gravity to change, unlike Unity. This pull acts only on wheeled
        /// bodies whose wheels are all off the ground.
        /// </summary>
        private const float Gravity = 9.81f;

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, 0).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, 0).Count > 0;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, 0), results);
        }

        // Colliders the sphere overlaps at the start are hits at distance 0 (point zero, normal against the sweep).
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, 1), results);
        }

        // The capsule is swept as spheres along its axis; colliders it overlaps at the start are not hits.
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Only n + 1 spheres are cast: roughly one per radius of axis length, with n at most
            // 16. A thin collider between two of them can be missed, unlike Unity's sweep of the
            // whole capsule.
            int n = Mathf.Clamp(Mathf.CeilToInt((point2 - point1).magnitude / Mathf.Max(radius, 0.01f)), 1, 16);
            for (int k = 0; k <= n; k++)
            {
                Vector3 p = point1 + (point2 - point1) * ((float)k / n);
                if (Cast(p, direction, radius, maxDistance, layerMask, queryTriggerInteraction, 0).Count > 0)
                    return true;
            }
            return false;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            foreach (Collider c in LiveColliders())
            {
                if (Accepts(c, layerMask, queryTriggerInteraction) && OverlapsSphere(c, position, radius))
                    return true;
            }
            return false;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            foreach (Collider c in LiveColliders())
            {
                if (n >= results.Length)
                    break;
                if (Accepts(c, layerMask, queryTriggerInteraction) && OverlapsSphere(c, position, radius))
                    results[n++] = c;
            }
            return n;
        }

        // ---- queries ----

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = Engine.ActiveComponents<Collider>();
            list.RemoveAll(c => !c.enabled);
            return list;
        }

        private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            QueryTriggerInteraction q, int insideMode)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude < 0.5f)
                return hits;
            foreach (Collider c in LiveColliders())
            {
                RaycastHit h;
                if (Accepts(c, layerMask, q) && CastShape(c, origin, dir, radius, maxDistance, insideMode, out h))
                    hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++)
                results[i] = hits[i];
            return n;
        }

        // Sweeps a sphere of the given radius (0: a ray) along the normalized dir against one collider. A start inside
        // it is no hit (insideMode 0), a hit at 0 with point zero (1), or a hit at 0 at the origin (2); normal -dir.
        internal static bool CastShape(Collider col, Vector3 o, Vector3 dir, float radius, float maxDistance, int insideMode, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 c, e;
            bool sphere = col.GetShape(out c, out e);
            float t;
            Vector3 normal;
            if (sphere)
            {
                float r = e.x + radius;
                Vector3 oc = o - c;
                float b = Vector3.Dot(oc, dir);
                float cc = Vector3.Dot(oc, oc) - r * r;
                if (cc <= 0f)
                    return Inside(col, o, dir, insideMode, out hit);
                float disc = b * b - cc;
                if (b > 0f || disc < 0f)
                    return false;
                t = -b - Mathf.Sqrt(disc);
                normal = (o + dir * t - c).normalized;
            }
            else
            {
                Vector3 grow = new Vector3(radius, radius, radius);
                Vector3 lo = c - e - grow, hi = c + e + grow;
                if (o.x > lo.x && o.x < hi.x && o.y > lo.y && o.y < hi.y && o.z > lo.z && o.z < hi.z)
                    return Inside(col, o, dir, insideMode, out hit);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = -1;
                if (!Slab(o.x, dir.x, lo.x, hi.x, 0, ref near, ref far, ref axis) || !Slab(o.y, dir.y, lo.y, hi.y, 1, ref near, ref far, ref axis)
                    || !Slab(o.z, dir.z, lo.z, hi.z, 2, ref near, ref far, ref axis) || axis < 0 || near < 0f)
                    return false;
                t = near;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float s = d > 0f ? -1f : 1f;
                // The normal is a world axis of the enclosing axis-aligned box, so a turned box
                // reports a face of that box and not of its own face, as Unity would.
                normal = axis == 0 ? new Vector3(s, 0f, 0f) : axis == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s);
            }
            if (t > maxDistance)
                return false;
            hit.distance = t;
            hit.normal = normal;
            hit.point = Closest(sphere, c, e, o + dir * t);
            hit.collider = col;
            return true;
        }

        private static bool Inside(Collider col, Vector3 o, Vector3 dir, int insideMode, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (insideMode == 0)
                return false;
            hit.point = insideMode == 2 ? o : Vector3.zero;
            hit.normal = -dir;
            hit.collider = col;
            return true;
        }

        private static bool Slab(float o, float d, float lo, float hi, int ax, ref float near, ref float far, ref int axis)
        {
            if (Mathf.Abs(d) < 1e-9f)
                return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2)
            {
                float tmp = t1;
                t1 = t2;
                t2 = tmp;
            }
            if (t1 > near)
            {
                near = t1;
                axis = ax;
            }
            if (t2 < far)
                far = t2;
            return near <= far;
        }

        // The point of a shape closest to x.
        private static Vector3 Closest(bool sphere, Vector3 c, Vector3 e, Vector3 x)
        {
            if (sphere)
            {
                Vector3 d = x - c;
                return d.sqrMagnitude < 1e-12f ? c : c + d.normalized * e.x;
            }
            return new Vector3(Mathf.Clamp(x.x, c.x - e.x, c.x + e.x), Mathf.Clamp(x.y, c.y - e.y, c.y + e.y), Mathf.Clamp(x.z, c.z - e.z, c.z + e.z));
        }

        private static bool OverlapsSphere(Collider col, Vector3 p, float r)
        {
            Vector3 c, e;
            bool sphere = col.GetShape(out c, out e);
            if (sphere)
                return (p - c).sqrMagnitude < (e.x + r) * (e.x + r);
            return (p - Closest(false, c, e, p)).sqrMagnitude < r * r;
        }

        private static bool Overlaps(bool sa, Vector3 ca, Vector3 ea, bool sb, Vector3 cb, Vector3 eb)
        {
            if (sa && sb)
                return (ca - cb).sqrMagnitude < (ea.x + eb.x) * (ea.x + eb.x);
            if (sa)
                return (ca - Closest(false, cb, eb, ca)).sqrMagnitude < ea.x * ea.x;
            if (sb)
                return (cb - Closest(false, ca, ea, cb)).sqrMagnitude < eb.x * eb.x;
            return Mathf.Abs(ca.x - cb.x) < ea.x + eb.x && Mathf.Abs(ca.y - cb.y) < ea.y + eb.y && Mathf.Abs(ca.z - cb.z) < ea.z + eb.z;
        }

        // ---- the step ----

        private sealed class Shape
        {
            public Collider col;
            public Rigidbody body;
            public bool sphere;
            public Vector3 center, extents;
        }

        private struct Pair
        {
            public Collider a, b;
        }

        private sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y)
            {
                return (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            }

            public int GetHashCode(Pair p)
            {
                return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
            }
        }

        // A touching pair of non-trigger colliders: what each side is told.
        private sealed class Touch
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public Collision forA, forB;
        }

        private static Dictionary<Pair, Touch> touching = new Dictionary<Pair, Touch>(new PairComparer());
        private static HashSet<Pair> triggering = new HashSet<Pair>(new PairComparer());

        // Called by the core after every FixedUpdate of a fixed step.
        internal static void Step(float dt)
        {
            List<Collider> colliders = LiveColliders();
            List<Rigidbody> bodies = Engine.ActiveComponents<Rigidbody>();
            List<Rigidbody> owners = new List<Rigidbody>(colliders.Count);
            foreach (Collider c in colliders)
                owners.Add(c.attachedRigidbody);

            // Bodies without wheels keep only the velocity they already have: no gravity or drag
            // is applied, unlike a non-kinematic Rigidbody in Unity.
            foreach (Rigidbody body in bodies)
            {
                if (body.isKinematic)
                    continue;
                List<WheelCollider> wheels = new List<WheelCollider>();
                for (int i = 0; i < colliders.Count; i++)
                {
                    WheelCollider w = colliders[i] as WheelCollider;
                    if (w != null && ReferenceEquals(owners[i], body))
                        wheels.Add(w);
                }
                if (wheels.Count > 0)
                    Drive(body, wheels, colliders, dt);
                Transform t = body.transform;
                t.position += body.velocity * dt;
                Vector3 av = body.angularVelocity;
                if (av.sqrMagnitude > 1e-12f)
                    t.rotation = Quaternion.AngleAxis(av.magnitude * dt * Mathf.Rad2Deg, av.normalized) * t.rotation;
            }

            // Contacts only send messages. Overlapping bodies are not pushed apart and their
            // velocities stay as they are, unlike Unity, which resolves collisions.
            Contacts(colliders, owners);
        }

        // The toy car: grounded wheels push it along its heading and the steered ones turn it; with none grounded it
        // falls. Each wheel keeps the step's slips (in g) for its ground hit: cornering and braking.
        private static void Drive(Rigidbody body, List<WheelCollider> wheels, List<Collider> colliders, float dt)
        {
            float invMass = 1f / Mathf.Max(body.mass, 1e-4f);
            float accel = 0f, brake = 0f, steer = 0f;
            int steered = 0;
            bool grounded = false;
            Vector3 normal = Vector3.zero;
            foreach (WheelCollider w in wheels)
            {
                if (w.steerAngle != 0f)
                {
                    steer += w.steerAngle;
                    steered++;
                }
                WheelHit hit;
                if (!w.GroundHit(colliders, body, out hit))
                    continue;
                grounded = true;
                normal += hit.normal;
                float r = Mathf.Max(w.WorldRadius, 0.01f);
                accel += w.motorTorque / r * invMass;
                brake += Mathf.Abs(w.brakeTorque) / r * invMass;
            }
            if (!grounded)
            {
                foreach (WheelCollider w in wheels)
                    w.forwardSlip = w.sidewaysSlip = 0f;
                body.velocity += Vector3.down * Gravity * dt;
                return;
            }

            Transform t = body.transform;
            Vector3 v = body.velocity;
            Vector3 heading = Flat(t.forward);
            float unbraked = Vector3.Dot(v, heading) + accel * dt;
            float speed = unbraked > 0f ? Mathf.Max(0f, unbraked - brake * dt) : Mathf.Min(0f, unbraked + brake * dt);
            float yawRate = steered > 0 ? speed * Mathf.Tan(steer / steered * Mathf.Deg2Rad) / Wheelbase : 0f;
            yawRate += body.angularVelocity.y;
            float forwardSlip = (Mathf.Abs(unbraked) - Mathf.Abs(speed)) / dt / Gravity;
            float sidewaysSlip = Mathf.Abs(speed * yawRate) / Gravity;
            // The ground holds the car upright on it: only yaw (steering and torque about y) turns it; spin stops.
            float yaw = yawRate * dt * Mathf.Rad2Deg;
            t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
            t.rotation = Quaternion.FromToRotation(t.up, normal.normalized) * t.rotation;
            body.angularVelocity = Vector3.zero;
            // A wheel on the ground stops the fall.
            body.velocity = Flat(t.forward) * speed + new Vector3(0f, Mathf.Max(v.y, 0f), 0f);
            foreach (WheelCollider w in wheels)
            {
                // Every wheel on the body, grounded or not, gets the same rpm, taken from the
                // body's speed, unlike Unity, where each wheel spins on its own.
                w.rpm = speed / (2f * Mathf.PI * Mathf.Max(w.WorldRadius, 0.01f)) * 60f;
                w.forwardSlip = forwardSlip;
                w.sidewaysSlip = sidewaysSlip;
            }
        }

        private static Vector3 Flat(Vector3 v)
        {
            v.y = 0f;
            return v.sqrMagnitude > 1e-8f ? v.normalized : Vector3.zero;
        }

        // Pairs with a Rigidbody on at least one side (not both on the same body): triggers against anything send
        // OnTriggerEnter; other colliders (not wheels, a non-kinematic body on one side) OnCollisionEnter/Exit.
        private static void Contacts(List<Collider> colliders, List<Rigidbody> owners)
        {
            List<Shape> shapes = new List<Shape>(colliders.Count);
            for (int i = 0; i < colliders.Count; i++)
            {
                Shape s = new Shape { col = colliders[i], body = owners[i] };
                s.sphere = s.col.GetShape(out s.center, out s.extents);
                shapes.Add(s);
            }

            Dictionary<Pair, Touch> nowTouching = new Dictionary<Pair, Touch>(new PairComparer());
            HashSet<Pair> nowTriggering = new HashSet<Pair>(new PairComparer());
            List<Touch> entered = new List<Touch>();
            List<Pair> triggered = new List<Pair>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if ((a.body == null && b.body == null) || (a.body != null && ReferenceEquals(a.body, b.body)))
                        continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    if (!trigger && (a.col is WheelCollider || b.col is WheelCollider || !(Dynamic(a.body) || Dynamic(b.body))))
                        continue;
                    if (!Overlaps(a.sphere, a.center, a.extents, b.sphere, b.center, b.extents))
                        continue;
                    Pair p = new Pair { a = a.col, b = b.col };
                    if (trigger)
                    {
                        nowTriggering.Add(p);
                        if (!triggering.Contains(p))
                            triggered.Add(p);
                        continue;
                    }
                    Touch touch;
                    if (!touching.TryGetValue(p, out touch))
                    {
                        touch = new Touch { a = a.col, b = b.col, bodyA = a.body, bodyB = b.body, forA = Tell(a, b), forB = Tell(b, a) };
                        entered.Add(touch);
                    }
                    // A pair that keeps touching is carried over silently: no OnCollisionStay is
                    // sent, unlike Unity.
                    nowTouching[p] = touch;
                }
            }

            List<Touch> left = new List<Touch>();
            foreach (KeyValuePair<Pair, Touch> kv in touching)
            {
                if (!nowTouching.ContainsKey(kv.Key))
                    left.Add(kv.Value);
            }
            touching = nowTouching;
            triggering = nowTriggering;

            foreach (Touch touch in left)
            {
                Notify(touch.a, touch.bodyA, "OnCollisionExit", touch.forA);
                Notify(touch.b, touch.bodyB, "OnCollisionExit", touch.forB);
            }
            // Triggers report only entry: no OnTriggerStay or OnTriggerExit is ever sent, unlike
            // Unity.
            foreach (Pair p in triggered)
            {
                Notify(p.a, p.a.attachedRigidbody, "OnTriggerEnter", p.b);
                Notify(p.b, p.b.attachedRigidbody, "OnTriggerEnter", p.a);
            }
            foreach (Touch touch in entered)
            {
                Notify(touch.a, touch.bodyA, "OnCollisionEnter", touch.forA);
                Notify(touch.b, touch.bodyB, "OnCollisionEnter", touch.forB);
            }
        }

        private static bool Dynamic(Rigidbody body)
        {
            return body != null && !body.isKinematic;
        }

        // What self's side is told about other.
        private static Collision Tell(Shape self, Shape other)
        {
            Vector3 point = Closest(other.sphere, other.center, other.extents, self.center);
            Vector3 normal = self.center - point;
            normal = normal.sqrMagnitude > 1e-12f ? normal.normalized : Vector3.up;
            Vector3 v = (self.body != null ? self.body.velocity : Vector3.zero) - (other.body != null ? other.body.velocity : Vector3.zero);
            ContactPoint contact = new ContactPoint { point = point, normal = normal, thisCollider = self.col, otherCollider = other.col };
            return new Collision { collider = other.col, rigidbody = other.body, relativeVelocity = v, contacts = new ContactPoint[] { contact } };
        }

        // Sends to the collider's object, and to its body's object if that is another one.
        private static void Notify(Collider self, Rigidbody body, string message, object arg)
        {
            if (self == null)
                return;
            GameObject go = self.gameObject;
            if (go != null)
                Engine.Send(go, message, arg);
            if (body != null && body.gameObject != go)
                Engine.Send(body.gameObject, message, arg);
        }
    }
}
