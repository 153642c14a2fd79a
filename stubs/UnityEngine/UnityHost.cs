// The host's driver: the one API Unity does not have. The example and the tests start the stand-in engine,
// run frames and feed mouse and key input through it.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class UnityHost
{
    static bool afterSceneLoadPending;
    static Assembly[] gameAssemblies = new Assembly[0];

    // Resets the world and calls the game's [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)] methods; the
    // AfterSceneLoad ones run at the first frame, after the scene's objects (built by the caller) have woken.
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void Start(string sceneName = "TitleScreen_New")
    {
        World.Clear();
        Input.Clear();
        Time.time = 0; Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.deltaTime = Time.fixedDeltaTime;
        Application.isEditor = false; Application.isMobilePlatform = false; Application.isQuitting = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        SceneManager.active = new Scene { name = sceneName, buildIndex = Array.IndexOf(SceneManager.buildScenes, sceneName) };
        SceneManager.loaded.Clear(); SceneManager.pending.Clear();
        Debug.messages.Clear();
        Screen.Set(1920, 1080, 96);
        var stubs = typeof(UnityHost).Assembly.GetName().Name;
        gameAssemblies = AppDomain.CurrentDomain.GetAssemblies()
            .Concat(Assembly.GetCallingAssembly().GetReferencedAssemblies().Select(Assembly.Load))
            .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs)).Distinct().ToArray();
        RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
        afterSceneLoadPending = true;
    }

    static void RunInitializers(RuntimeInitializeLoadType type)
    {
        foreach (var a in gameAssemblies)
            foreach (var t in a.GetTypes())
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attr != null && attr.loadType == type) m.Invoke(null, null);
                }
    }

    // Runs n frames of the player loop.
    public static void Frame(int n = 1)
    {
        for (int i = 0; i < n; i++)
        {
            if (afterSceneLoadPending) { afterSceneLoadPending = false; RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad); }
            Time.frameCount++;
            Time.deltaTime = Time.fixedDeltaTime;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.fixedDeltaTime;
            Input.BeginFrame();
            SceneManager.Tick();
            World.RunFrame();
        }
    }

    // Runs frames until the given number of seconds of game time has passed.
    public static void Seconds(float seconds) { Frame(Mathf.Max(1, Mathf.CeilToInt(seconds / Time.fixedDeltaTime - 1e-3f))); }

    public static GameObject Prefab(string name)
    {
        var g = new GameObject(name, true) { asset = true };
        World.objects.Remove(g);
        return g;
    }

    public static void Mouse(Vector2 screenPosition) { Input.mouse = screenPosition; }
    public static void Button(bool down, int button = 0) { Input.buttons[button] = down; }
    public static void Key(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }
    public static void Axis(string name, float value) { Input.axes[name] = value; }
    public static void SetScreen(int width, int height, float dpi) { Screen.Set(width, height, dpi); }
    public static void Focus(bool focus) { World.Broadcast("OnApplicationFocus", focus); }
    public static void Pause(bool pause) { World.Broadcast("OnApplicationPause", pause); }

    // A tap: the pointer goes down at the position for one frame and comes up the next.
    public static void Tap(Vector2 screenPosition, int framesDown = 1)
    {
        Mouse(screenPosition); Button(true); Frame(framesDown); Button(false); Frame();
    }
    public static void PressKey(KeyCode key) { Key(key, true); Frame(); Key(key, false); Frame(); }

    // A drag: down at from, moved in steps to to (one frame each), up at to.
    public static void Drag(Vector2 from, Vector2 to, int steps = 10)
    {
        Mouse(from); Button(true); Frame();
        for (int i = 1; i <= steps; i++) { Mouse(Vector2.Lerp(from, to, i / (float)steps)); Frame(); }
        Button(false); Frame();
    }
}
