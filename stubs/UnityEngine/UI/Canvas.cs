// Stand-in for UnityEngine.Canvas and RenderMode: kept settings; an overlay canvas starts out covering the screen in pixels.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }

        internal override void OnAttached()
        {
            var rt = gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        }

        // Screen point of a world point on this canvas: pixels for an overlay canvas, else through its camera.
        internal Vector2 ToScreen(Vector3 world)
        {
            var cam = renderMode == RenderMode.ScreenSpaceOverlay ? null : worldCamera ?? Camera.main;
            return cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
        }
    }
}
