/*
 * Builds the pause/settings menu in code the way its scene lays it out, so tests can drive
 * Settings and VolumeSlider by tapping colliders. It first creates a Controll object and a main
 * camera tagged MainCamera, then a separate settings camera. The menu panels, buttons and slider
 * bars hang under the settings camera, and ScreenOf maps a collider to the screen through that
 * camera. The Settings object stays inactive until every reference, including the VolumeSlider on
 * the same object, is set, then turns on.
 */
using TMPro;
using UnityEngine;

// The pause/settings menu as its scene holds it: a settings camera with the menu in front of it, on layer "Menu".
public class SettingsScene
{
    public Camera cam;
    public Settings settings;
    public VolumeSlider slider;
    /// <summary>
    /// Kept as fields so tests can tap these three buttons.
    /// </summary>
    public Collider volume, language, volumeReturn;

    /// <summary>
    /// Resolved once from the layer name, and every Button collider is put on it.
    /// </summary>
    static readonly int MenuLayer = LayerMask.NameToLayer("Menu");

    public SettingsScene()
    {
        Add<Controll>("Controll");
        var main = new GameObject("Main Camera").AddComponent<Camera>();
        main.gameObject.tag = "MainCamera";
        // Placed at y = 1000, away from the settings camera and its menu at the origin.
        main.transform.position = new Vector3(0, 1000, 0);

        cam = new GameObject("Settings Camera").AddComponent<Camera>();
        var menu = Child("menu", cam.transform);

        var go = new GameObject("Settings");
        go.SetActive(false);
        settings = go.AddComponent<Settings>();
        slider = go.AddComponent<VolumeSlider>();
        settings.settingsCam = cam;
        settings.menu = menu;
        settings.mainMenuBackButton = Button("back", cam.transform);
        settings.mainPanel = Child("mainPanel", menu.transform);
        var main0 = settings.mainPanel.transform;
        settings.closeSettings = Button("close", main0);
        settings.returnToGame = Button("return", main0);
        settings.how = Button("how", main0);
        settings.volume = volume = Button("volume", main0);
        settings.language = language = Button("language", main0);
        settings.backToMenu = Button("backToMenu", main0);
        settings.exitGame = Button("exit", main0);

        settings.volumePanel = Child("volumePanel", menu.transform);
        settings.volumeReturn = volumeReturn = Button("volumeReturn", settings.volumePanel.transform);
        // Each bar is 4 long, and its handle is a 0.5-wide collider.
        slider.barLength = 4;
        slider.sfxBar = Child("sfxBar", settings.volumePanel.transform).transform;
        slider.sfxHandle = Button("sfxHandle", slider.sfxBar, 0.5f);
        slider.musicBar = Child("musicBar", settings.volumePanel.transform).transform;
        slider.musicHandle = Button("musicHandle", slider.musicBar, 0.5f);

        settings.languagePanel = Child("languagePanel", menu.transform);
        settings.languageReturn = Button("languageReturn", settings.languagePanel.transform);
        settings.languageReturn.gameObject.AddComponent<TextMeshPro>();
        settings.languageReturn.gameObject.AddComponent<XmlText>();
        settings.languagePointer = Child("pointer", settings.languagePanel.transform).transform;
        settings.languagePointerR = Child("pointerR", settings.languagePanel.transform).transform;

        settings.fade = Child("fade", cam.transform).AddComponent<SpriteRenderer>();
        settings.gear = Child("gear", cam.transform).AddComponent<SpriteRenderer>();
        settings.gear.gameObject.AddComponent<BoxCollider>();
        go.SetActive(true);
    }

    /// <summary>
    /// Goes through the settings camera, not the main camera, because the menu is only in its view.
    /// </summary>
    public Vector2 ScreenOf(Component c) { return cam.WorldToScreenPoint(c.transform.position); }

    static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

    static GameObject Child(string name, Transform parent)
    {
        var g = new GameObject(name);
        // With worldPositionStays false, a child sits at its parent's origin with no offset.
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Adds a box of width × 1 × 0.1 on the Menu layer; width defaults to 4.
    /// </summary>
    static Collider Button(string name, Transform parent, float width = 4)
    {
        var box = Child(name, parent).AddComponent<BoxCollider>();
        box.size = new Vector3(width, 1, 0.1f);
        box.gameObject.layer = MenuLayer;
        return box;
    }
}
