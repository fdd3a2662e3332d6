// Stand-in for UnityEngine.Camera: full-screen camera with Unity's orthographic projection.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// The whole screen is used, whereas Unity gives the size of the camera's viewport rect,
        /// which may cover only part of the screen.
        /// </summary>
        public int pixelWidth => EngineHost.ScreenWidth;
        public int pixelHeight => EngineHost.ScreenHeight;
        public float aspect => (float)EngineHost.ScreenWidth / EngineHost.ScreenHeight;

        /// <summary>
        /// This stub always projects orthographically; Unity uses a perspective projection unless
        /// the camera is set to orthographic, and this stub has no such switch.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            Quaternion q = t.rotation;
            float x = Vector3.Dot(d, q * Vector3.right), y = Vector3.Dot(d, q * Vector3.up), z = Vector3.Dot(d, q * Vector3.forward);
            float hy = orthographicSize, hx = hy * aspect;
            return new Vector3((x / hx + 1f) * 0.5f, (y / hy + 1f) * 0.5f, z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            float hy = orthographicSize, hx = hy * aspect;
            return t.position + q * Vector3.right * ((position.x * 2f - 1f) * hx) + q * Vector3.up * ((position.y * 2f - 1f) * hy)
                + q * Vector3.forward * position.z;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 v = ScreenToViewportPoint(pos);
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, transform.forward);
        }
    }
}
