using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs in a fresh stand-in world with its own persistentDataPath.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A fresh directory for each test, so save files written by one test are never read by
    /// another.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "qv-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest() : this("Level1") { }

    protected GameTest(string scene)
    {
        Directory.CreateDirectory(dataPath);
        // Set before the host starts and before any save loads, so persistentDataPath already
        // points at dataPath.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        AkSoundEngine.Reset();
        // Off before on, so a stream left open by an earlier test is closed before one opens for
        // this test.
        SaveSystem.ToggleFileStream(false);
        SaveSystem.ToggleFileStream(true);
        UnityHost.Start(scene);
    }

    public virtual void Dispose()
    {
        // Files still held open must not fail a test that otherwise passed.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    protected static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        var g = new GameObject(name);
        // Parented without keeping the world position; the next line then sets the world position,
        // so position is never relative to parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.position = position;
        return g;
    }

    protected static T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component
    {
        return Make(name, position, parent).AddComponent<T>();
    }

    // A scene object wired while inactive and then woken, as a scene load does.
    protected static T Wired<T>(string name, Action<T> wire, Vector3 position = default, Transform parent = null) where T : Component
    {
        var go = Make(name, position, parent);
        // Inactive while wired, so Awake and OnEnable run only after wire has filled the fields.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        wire(c);
        go.SetActive(true);
        return c;
    }

    // A perspective main camera at z = -10 looking along +z.
    protected static Camera MainCamera(Vector3? position = null)
    {
        var cam = Add<Camera>("Main Camera", position ?? new Vector3(0, 0, -10));
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    protected static Vector2 ScreenOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    // The scene's Fade, which fades in at start.
    protected static Fade AddFade()
    {
        var fade = Make("Fade");
        // Wired asleep like Wired, so the fade finds its sprite and curve when it wakes.
        fade.SetActive(false);
        var f = fade.AddComponent<Fade>();
        f.fadeObject = Make("FadeSprite", default, fade.transform);
        f.spriteRenderer = f.fadeObject.AddComponent<SpriteRenderer>();
        f.fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        fade.SetActive(true);
        return f;
    }
}

// A level with a new game's save and Controll; its objects are wired while inactive under `scene`,
// then woken together as a scene load does.
public abstract class LevelTest : GameTest
{
    protected readonly GameObject scene;

    protected LevelTest(string sceneName = "Level1") : base(sceneName)
    {
        SaveSystem.Load(true);
        MainMenu.Load = true;
        Add<Controll>("Controll");
        scene = Make("scene");
        // Kept inactive, so everything added with In or Obj stays asleep until the test activates
        // scene.
        scene.SetActive(false);
    }

    protected T In<T>(string name, Vector3 position = default) where T : Component { return Add<T>(name, position, scene.transform); }

    protected GameObject Obj(string name, Vector3 position = default, bool active = true) { var g = Make(name, position, scene.transform); g.SetActive(active); return g; }
}
