// Stand-in for UnityEngine's engine services: Time, Input, Application, Debug, PlayerPrefs, Resources, Cursor and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Starts at 1/60 here; Unity's default fixed timestep is 0.02.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static Vector3 mouse, prevMouse, mouseDelta;
        internal static bool[] buttons = new bool[3], prevButtons = new bool[3];
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool[] downNow = new bool[3], upNow = new bool[3];
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { downNow[i] = buttons[i] && !prevButtons[i]; upNow[i] = !buttons[i] && prevButtons[i]; prevButtons[i] = buttons[i]; }
            keysDown = new HashSet<KeyCode>(keys.Where(k => !prevKeys.Contains(k)));
            prevKeys = new HashSet<KeyCode>(keys);
            mouseDelta = mouse - prevMouse; prevMouse = mouse;
        }
        internal static void Clear()
        {
            mouse = prevMouse = mouseDelta = Vector3.zero; buttons = new bool[3]; prevButtons = new bool[3]; downNow = new bool[3]; upNow = new bool[3];
            keys.Clear(); prevKeys.Clear(); keysDown.Clear(); axes.Clear();
        }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return downNow[button]; }
        public static bool GetMouseButtonUp(int button) { return upNow[button]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        // "Mouse X"/"Mouse Y" follow the pointer: its movement in the frame, a tenth of a unit a pixel.
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
            if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
            return axes.TryGetValue(axisName, out var v) ? v : 0f;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static bool isEditor { get; set; }
        public static bool isMobilePlatform { get; set; }
        /// <summary>
        /// Always true here; Unity gives false in edit mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isQuitting { get; internal set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuameVio");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// This sets isQuitting and broadcasts even when isEditor is true; Unity ignores
        /// Application.Quit in the editor.
        /// </summary>
        public static void Quit() { isQuitting = true; World.Broadcast("OnApplicationQuit", null); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
        [Obsolete] public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive); }
    }

    public static class Debug
    {
        public static List<string> messages = new List<string>();
        public static bool echo;
        static void Write(string kind, object m)
        {
            string s = kind + (m?.ToString() ?? "Null");
            messages.Add(s);
            if (echo) Console.WriteLine(s);
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
        /// <summary>
        /// Both draw nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
    }

    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, string> Read()
        {
            var d = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath)) { int i = line.IndexOf('\t'); if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1); }
            return d;
        }
        static void Write(string key, string value)
        {
            var d = Read();
            if (value == null) d.Remove(key); else d[key] = value;
            File.WriteAllLines(FilePath, d.Select(kv => kv.Key + "\t" + kv.Value));
        }
        static string Get(string key) { return Read().TryGetValue(key, out var v) ? v : null; }
        public static void SetInt(string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v != null && int.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out var r) ? r : defaultValue; }
        public static void SetFloat(string key, float value) { Write(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key); return v != null && float.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out var r) ? r : defaultValue; }
        public static void SetString(string key, string value) { Write(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static bool HasKey(string key) { return Get(key) != null; }
        public static void DeleteKey(string key) { Write(key, null); }
        public static void DeleteAll() { if (File.Exists(FilePath)) File.Delete(FilePath); }
        /// <summary>
        /// Does nothing because each Set or Delete already rewrites the file; Unity keeps changes
        /// in memory until Save or quit.
        /// </summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
    }

    public static class Resources
    {
        // Data files are read from the Resources folder beside the game assembly; missing art is a blank placeholder.
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string file = Directory.Exists(Folder) ? Directory.GetFiles(Folder, path + ".*").FirstOrDefault() : null;
            // A found file is returned only as a TextAsset; for any other requested type the file
            // is ignored, where Unity would load the asset of that type.
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(file)) { name = path };
            if (type == typeof(Object) || type == typeof(TextAsset) || type.IsAbstract) return null;
            if (type == typeof(GameObject)) return UnityHost.Prefab(path);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = path;
            return o;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 here; Unity reports progress in between, stopping at 0.9 while scene
        /// activation is held back.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Always true here; Unity gives false for a scene that is not loaded.
        /// </summary>
        public bool isLoaded => true;
    }
    public static class SceneManager
    {
        // No scene file is read: a load records the active scene's name; the AsyncOperation is done on the next frame.
        internal static string[] buildScenes = { "TitleScreen_New", "Level1", "Level2", "Level3" };
        internal static Scene active = new Scene { name = "TitleScreen_New", buildIndex = 0 };
        public static List<string> loaded = new List<string>();
        internal static List<(AsyncOperation op, string name, LoadSceneMode mode)> pending = new List<(AsyncOperation, string, LoadSceneMode)>();

        public static Scene GetActiveScene() { return active; }
        internal static void Activate(string name, LoadSceneMode mode)
        {
            loaded.Add(name);
            // A name not in buildScenes still becomes the active scene here, with buildIndex -1;
            // Unity logs an error and loads nothing.
            if (mode == LoadSceneMode.Single) active = new Scene { name = name, buildIndex = Array.IndexOf(buildScenes, name) };
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Activate(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Activate(buildScenes[sceneBuildIndex], mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending.Add((op, sceneName, mode));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(buildScenes[sceneBuildIndex], mode); }
        internal static void Tick()
        {
            foreach (var p in pending.ToList())
            {
                if (!p.op.allowSceneActivation) continue;
                pending.Remove(p);
                Activate(p.name, p.mode);
                p.op.isDone = true;
            }
        }
    }
}
