// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIContent, TextAnchor) and Gizmos: values kept, nothing drawn.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public GUIContent() { }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        // Plain estimate: each character half the font size wide, one line 1.2 font sizes high (13 px when fontSize is 0).
        public Vector2 CalcSize(GUIContent content)
        {
            float fs = fontSize > 0 ? fontSize : 13;
            return new Vector2((content?.text?.Length ?? 0) * fs * 0.5f, fs * 1.2f);
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, GUIContent content) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
