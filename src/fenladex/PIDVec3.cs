/*
 * Computes a proportional-integral-derivative correction for a 3D error, one call per step. The
 * integral and the previous error persist between calls. Because of that, one instance should
 * serve a single controlled quantity, and its calls should follow each other in time order.
 */
using UnityEngine;

namespace fenladex {
    /// <summary>
    /// From https://udn.epicgames.com/Three/rsrc/Three/DirectionalMovement/PID.pdf
    /// </summary>
    [System.Serializable]
    public class PIDVec3
    {
        /// <summary>
        /// Proportional gain.
        /// </summary>
        public float Kp = 10;
        /// <summary>
        /// Integral gain.
        /// </summary>
        public float Ki = 0f;
        /// <summary>
        /// Derivative gain.
        /// </summary>
        public float Kd = 0.1f;

        Vector3 P, I, D;
        Vector3 prevError;

        public Vector3 GetOutput(Vector3 currentError, float deltaTime)
        {
            P = currentError;
            // The integral keeps adding every call and has no limit, so a lasting error keeps
            // growing this term whenever Ki is nonzero.
            I += P * deltaTime;
            // deltaTime must be nonzero. On the first call prevError is zero, so D is the whole
            // error divided by deltaTime.
            D = (P - prevError) / deltaTime;

            prevError = currentError;

            return new Vector3(
                P.x* Kp + I.x* Ki + D.x* Kd,
                P.y* Kp + I.y* Ki + D.y* Kd,
                P.z* Kp + I.z* Ki + D.z* Kd
            );
        }
    }
}
