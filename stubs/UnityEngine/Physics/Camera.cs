// Stand-in for the Unity engine (UnityEngine): the camera, its perspective and orthographic projections (it looks
// along its +z; viewport (0,0) is bottom-left, z is the distance along forward). It renders nothing.
using UnityEngine;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_FieldOfView = 60f;
        private bool m_Orthographic;
        private float m_OrthographicSize = 5f;
        private float m_NearClipPlane = 0.3f;
        private RenderTexture m_TargetTexture;
        private float m_Aspect = -1f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Engine.ActiveComponents<Camera>(true))
                {
                    if (cam.CompareTag("MainCamera"))
                        return cam;
                }
                return null;
            }
        }

        // Vertical, in degrees.
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        // Width / height of the target (the screen) unless set.
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)PixelWidth / Mathf.Max(PixelHeight, 1); } set { m_Aspect = value; } }

        private int PixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
        private int PixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

        // Half the view's height at distance 1 (perspective) or in world units (orthographic).
        private float HalfHeight { get { return m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = m_Orthographic ? HalfHeight : HalfHeight * p.z;
            return new Vector3(p.x / (h * aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = m_Orthographic ? HalfHeight : HalfHeight * position.z;
            Vector3 p = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * p;
        }

        // From the near plane: away from the camera (perspective) or along forward (orthographic).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x / PixelWidth, position.y / Mathf.Max(PixelHeight, 1), m_NearClipPlane));
            Vector3 dir = m_Orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, dir);
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }
    }
}
