// Stand-in for UnityEngine's Camera (exact perspective/orthographic point conversions, no drawing), Screen and SleepTimeout.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These stay at 1920 by 1080 and 96 dpi until Set changes them, whereas Unity reports the
        /// actual display or window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi { get; private set; } = 96;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        internal static void Set(int w, int h, float d) { width = w; height = h; dpi = d; }
    }

    public class Camera : Behaviour
    {
        float? aspectSet;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float aspect { get => aspectSet ?? (float)Screen.width / Screen.height; set => aspectSet = value; }

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Half extents of the view at distance z in camera space.
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = Half(v.z);
            return new Vector3((v.x / h.x + 1) * 0.5f, (v.y / h.y + 1) * 0.5f, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        Vector3 ViewportToWorld(Vector3 v)
        {
            var h = Half(v.z);
            return transform.position + transform.rotation * new Vector3((2 * v.x - 1) * h.x, (2 * v.y - 1) * h.y, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorld(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.forward : o - transform.position);
        }
    }
}
