// Stand-in for the Unity engine (UnityEngine): the wheel collider, a sphere that finds the ground with a ray cast
// down by radius + suspensionDistance; Physics.Step drives its body as a toy car and sets the slips its hit reports.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        private Vector3 m_Center;
        private float m_Radius = 0.5f;
        private float m_SuspensionDistance = 0.3f;
        private WheelFrictionCurve m_ForwardFriction = new WheelFrictionCurve { stiffness = 1f };
        private WheelFrictionCurve m_SidewaysFriction = new WheelFrictionCurve { stiffness = 1f };

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float suspensionDistance { get { return m_SuspensionDistance; } set { m_SuspensionDistance = value; } }
        public WheelFrictionCurve forwardFriction { get { return m_ForwardFriction; } set { m_ForwardFriction = value; } }
        public WheelFrictionCurve sidewaysFriction { get { return m_SidewaysFriction; } set { m_SidewaysFriction = value; } }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; internal set; }
        internal float forwardSlip, sidewaysSlip;

        internal override bool GetShape(out Vector3 c, out Vector3 e) { return Sphere(m_Center, m_Radius, out c, out e); }

        internal float WorldRadius
        {
            get
            {
                Vector3 c, e;
                GetShape(out c, out e);
                return e.x;
            }
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            return GroundHit(Physics.LiveColliders(), attachedRigidbody, out hit);
        }

        // The closest non-trigger collider (not a wheel, not the car's own) below the wheel centre within reach.
        internal bool GroundHit(List<Collider> colliders, Rigidbody own, out WheelHit hit)
        {
            hit = default(WheelHit);
            Vector3 origin = transform.TransformPoint(m_Center);
            Vector3 down = -transform.up;
            float reach = WorldRadius + m_SuspensionDistance;
            float best = float.PositiveInfinity;
            foreach (Collider c in colliders)
            {
                RaycastHit h;
                if (c.isTrigger || c is WheelCollider || !Physics.CastShape(c, origin, down, 0f, reach, 2, out h) || h.distance >= best)
                    continue;
                if (own != null && ReferenceEquals(c.attachedRigidbody, own))
                    continue;
                best = h.distance;
                hit.collider = c;
                hit.point = h.point;
                hit.normal = h.normal;
                hit.forwardSlip = forwardSlip;
                hit.sidewaysSlip = sidewaysSlip;
            }
            return hit.collider != null;
        }

        /// <summary>
        /// Gives only the wheel centre and the steer rotation, with no suspension travel and no
        /// rolling spin, unlike Unity, whose pose follows both.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(m_Center);
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float forwardSlip { get; set; }
        public float sidewaysSlip { get; set; }
    }

    [Serializable]
    public struct WheelFrictionCurve
    {
        /// <summary>
        /// Only stiffness is kept here, unlike Unity, whose friction curve also has extremum and
        /// asymptote slip and value.
        /// </summary>
        private float m_Stiffness;

        public float stiffness { get { return m_Stiffness; } set { m_Stiffness = value; } }
    }
}
