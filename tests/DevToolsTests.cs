/*
 * Exercises the developer and editor tools by building small scenes from plain GameObjects,
 * driving them with simulated keys, axes, taps and elapsed time through UnityHost, and asserting
 * on the resulting objects and static flags. Components whose setup must be in place before they
 * start are added to inactive objects and activated afterwards with Asleep and Wake. DebugKeys
 * builds one hub-art and tower-gate scene that two tests share. Those two tests differ only in
 * whether Application.isEditor is set, so they check that the editor keys act in the editor and do
 * nothing otherwise.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Developer/editor tools (J152-J158).
public class DevToolsTests : GameTest
{
    /// <summary>
    /// Unity does not run Awake or OnEnable for a component on an inactive object, so fields
    /// assigned between Asleep and Wake are already set when the component starts.
    /// </summary>
    static T Asleep<T>(string name, Transform parent = null) where T : Component
    { var g = Make(name, default, parent); g.SetActive(false); return g.AddComponent<T>(); }
    /// <summary>
    /// Activates the object and returns the same component, so it can be used inline in an
    /// assignment.
    /// </summary>
    static T Wake<T>(T c) where T : Component { c.gameObject.SetActive(true); return c; }

    [Fact]
    public void J152_SaveCopyRestoreAndLevelSelect()
    {
        SaveSystem.Load(true); MainMenu.Load = true; MainCamera();
        var fancy = Asleep<FancyCam>("FancyCam"); fancy.cam = fancy.gameObject.AddComponent<Camera>(); Wake(fancy);
        SaveSystem.CurrentLevel = 2; SaveSystem.Save();
        // F11 is pressed while level 2 is saved. After level 3 is saved, F12 brings back the state
        // copied by F11, which is why the reload below reads 2 and not 3.
        UnityHost.PressKey(KeyCode.F11);
        SaveSystem.CurrentLevel = 3; SaveSystem.Save();
        UnityHost.PressKey(KeyCode.F12);
        SaveSystem.Load(); Assert.Equal(2, SaveSystem.CurrentLevel);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Build index 0 is checked first because the level select only answers on the title
        // screen.
        UnityHost.PressKey(KeyCode.F3); // level select, title screen only
        Assert.Equal(2, MainMenu.LevelToLoad);
    }

    [Fact]
    public void J153_F8CanvasButtonsSwitchEffectsOff()
    {
        var canvas = Make("DebugCanvas"); canvas.SetActive(false);
        // F8 activates the debug canvas that was created inactive.
        Add<DebugCanvasToggle>("Debug").canvas = canvas; UnityHost.PressKey(KeyCode.F8);
        Assert.True(canvas.activeSelf);
        var img = Add<Image>("button");
        var light = Add<SpriteRenderer>("light"); var blend = light.gameObject.AddComponent<BlendModes.BlendModeEffect>();
        var fxaa = Add<FXAA>("cam"); var noise = fxaa.gameObject.AddComponent<NoiseAndGrain>(); var bloom = fxaa.gameObject.AddComponent<Bloom>();
        var mist = Make("Mist02");
        var fog = Asleep<ToggleFog>("fog"); fog.type = ToggleFog.ToggleType.Mist; fog.image = img; Wake(fog);
        var fx = Add<ToggleFXAA>("fx"); fx.fxaa = fxaa; fx.image = img;
        var ie = Add<ToggleImageEffects>("ie"); ie.noise = noise; ie.bloom = bloom; ie.image = img;
        var bl = Add<ToggleBlendLights>("bl"); bl.image = img;
        var vig = Add<ToggleVignette>("vig"); vig.image = img;
        var hub = Asleep<ToggleHubItems>("hub"); hub.image = img;
        // Every toggle starts from its on state, so the single call to each toggle below must
        // switch it off.
        ToggleHubItems.show = EffectCam.ToggledOn = true; TreeAnimator.HideShowAll(false);
        var stone = Make("stone", new Vector3(0, 0, 50), Make("Props").transform); // a hub item in the front segment
        var seg = Asleep<HubSegmentManager>("Segments");
        seg.clock = Add<Clock>("Clock"); seg.spriteGroups = new Transform[0]; seg.objectGroups = new[] { stone.transform.parent };
        var trees = Asleep<TreeAnimator>("Trees"); trees.treeTypes = new Sprite[0]; trees.prefabs = new GameObject[0];
        // One frame after waking lets the segment manager show the stone, and that state is
        // recorded before the toggles run.
        Wake(seg); Wake(trees); Wake(hub); UnityHost.Frame();
        bool shown = stone.activeSelf;
        fog.ToggleFogObject(); fx.ToggleEffect(); ie.ToggleEffects(); bl.ToggleLights(); vig.ToggleV(); hub.Toggle();
        UnityHost.Frame();
        Assert.True(shown);
        Assert.False(blend.enabled || light.enabled || fxaa.enabled || noise.enabled || bloom.enabled || mist.activeSelf || EffectCam.ToggledOn || stone.activeSelf);
        // All toggles share one Image, and after switching off it must be gray.
        Assert.Equal(Color.gray, img.color);
        // Turns the static effect and hub flags back on so later tests do not start with them off.
        EffectCam.ToggledOn = true; hub.Toggle();
    }

    [Fact]
    public void J154_FpsAndWindReadouts()
    {
        var fps = Add<Text>("fps"); fps.gameObject.AddComponent<FrameCounter>();
        var wind = Add<WindAndForce>("Wind"); wind.windDir = 0.5f;
        wind.clock = Add<Clock>("Clock"); wind.clock.minuteAngle = 90;
        var readout = Add<Text>("wind"); readout.gameObject.AddComponent<ForceDebug>();
        UnityHost.Seconds(0.6f);
        // After 0.6 s of simulated frames, the counter shows 60.
        Assert.Equal("60", fps.text);
        // The readout is the wind direction with four decimals, a newline, and the clock's minute
        // angle with two decimals, for example 0.5 and 90 give "0.5000\n90.00".
        Assert.Equal(0.5f.ToString("F4") + "\n" + 90f.ToString("F2"), readout.text);
    }

    [Fact]
    public void J155_EditorCamTurnsAndIsGoneInBuilds()
    {
        Application.isEditor = true;
        var cam = Add<EditorCamControll>("EditorCam").transform;
        EditorCamControll.TurnRight(); float right = cam.eulerAngles.y;
        EditorCamControll.TurnRight90(); float right90 = cam.eulerAngles.y;
        EditorCamControll.TurnLeft(); EditorCamControll.TurnLeft90();
        // Rounded yaws are about 2 after TurnRight and 90 after TurnRight90, then back to 0 after
        // TurnLeft and TurnLeft90. The static calls act on the camera object created above.
        Assert.Equal(new[] { 2f, 90f, 0f }, new[] { right, right90, cam.eulerAngles.y }.Select(Mathf.Round));
        Object.Destroy(cam.gameObject); Application.isEditor = false;
        var build = Add<EditorCamControll>("BuildCam"); UnityHost.Frame();
        // Outside the editor, the component's object is destroyed within one frame, and Unity's
        // overloaded == makes the destroyed component compare equal to null.
        Assert.True(build == null);
        EditorCamControll.TurnRight(); // no camera left: nothing to turn
    }

    [Fact]
    public void J156_SpinScrollTravelAndWalk()
    {
        MainCamera();
        var clock = Add<Clock>("Clock");
        // With breakStartAngle and stopAngle both at 359, the trailer camera keeps turning for the
        // whole run.
        var trailer = Add<TrailerCam>("Trailer"); trailer.clock = clock; trailer.turnSpeed = 90; trailer.breakStartAngle = trailer.stopAngle = 359;
        var rig = Asleep<VerticalSwipeCam>("SwipeRig"); rig.max = 10;
        var travel = Add<CinematicMove>("Cinematic", default, rig.transform); travel.speed = 1; travel.accelCurve = AnimationCurve.Linear(0, 0, 1, 1);
        Wake(rig);
        var tower = Add<TowerCam>("TowerCam"); tower.speed = 10; tower.adjustSpeed = 60;
        var walker = Add<CharMove>("Walker"); walker.speed = 2;
        UnityHost.PressKey(KeyCode.Space); UnityHost.Axis("Vertical", 1); UnityHost.Seconds(1.1f);
        // The trailer's yaw follows the clock's minute angle wrapped into 0–360, to one decimal
        // place.
        Assert.Equal(Mathf.Repeat(clock.MinuteAngle, 360), trailer.transform.localEulerAngles.y, 1);
        // 2520 is seven full turns, so the minute angle must land between 90 and 120 degrees past
        // them.
        Assert.InRange(clock.MinuteAngle - 2520, 90f, 120f);
        Assert.Equal(10f, rig.transform.localPosition.y, 2);
        // Tower speed 10 over 1.1 s gives a height of about 11.
        Assert.Equal(11f, tower.transform.position.y, 0);
        // Walker speed 2 with the vertical axis held at 1 for 1.1 s gives z of about 2.2.
        Assert.Equal(2.2f, walker.transform.position.z, 1);
    }

    [Fact]
    public void J157_PlacerSwapperAndMarkers()
    {
        var path = Add<MeshCollider>("Pathes"); var pathRenderer = path.gameObject.AddComponent<MeshRenderer>();
        var hill = Add<MeshCollider>("Hill");
        var placer = Asleep<HubObjectPlacer>("Placer");
        // The hills array includes a null entry that waking the placer has to get past.
        placer.hills = new[] { hill.gameObject, null }; placer.pathes = path.gameObject; placer.marker = Make("Marker");
        Wake(placer);
        // Waking the placer hides the marker and disables the path renderer and both colliders.
        Assert.False(placer.marker.activeSelf || pathRenderer.enabled || path.enabled || hill.enabled);
        var s = new[] { Sprite.Create(null, new Rect(), default), Sprite.Create(null, new Rect(), default) };
        Add<TreeSwapper>("Swapper").treeSprites = s;
        // GetNextSprite steps through treeSprites and wraps from the last sprite back to the
        // first.
        Assert.True(TreeSwapper.GetNextSprite(s[0]) == s[1] && TreeSwapper.GetNextSprite(s[1]) == s[0]);
        var group = Make("Trees").transform;
        // Only t1 is active, at x = 4, and t2 is inactive.
        Make("t1", new Vector3(4, 0, 0), group); Make("t2", default, group).SetActive(false);
        var export = Asleep<LandscapeExportHelp>("Export"); export.placementGroups = new[] { group }; Wake(export);
        Assert.Equal(new Vector3(4, 5, 0), export.transform.Cast<Transform>().Single().position); // one cube, t2 is off
    }

    // Hub art and tower gate, with the editor keys M (white mist) and G (open gate).
    static OpenTowerGate DebugKeys()
    {
        // GateOpened is static, so it is reset here so that earlier tests cannot leave the gate
        // open.
        WorldLampManager.GateOpened = false;
        var art = Asleep<HubArtControll>("HubArt");
        art.materials = new Material[0]; art.hillTextures = new Texture2D[0]; art.mistColor = Color.blue;
        var gate = Asleep<OpenTowerGate>("Gate");
        // timeToOpen of 0.5 s fits inside the 0.6 s that pass after the keys are pressed.
        gate.left = Make("left"); gate.right = Make("right"); gate.timeToOpen = 0.5f; gate.openAngle = 80;
        gate.towerCollider = Add<BoxCollider>("tower"); gate.myself = gate.gameObject.AddComponent<BoxCollider>();
        Wake(art); Wake(gate);
        UnityHost.PressKey(KeyCode.M); UnityHost.PressKey(KeyCode.G);
        UnityHost.Seconds(0.6f);
        return gate;
    }

    [Fact]
    public void J158_EditorKeysWhiteMistAndGate()
    {
        Application.isEditor = true;
        var gate = DebugKeys();
        Assert.Equal(Color.white, Shader.GetGlobalColor("MistColor"));
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.name == "door_metal_open");
        Assert.True(gate.towerCollider.enabled);
        // The left door turns by openAngle in the negative direction: −80 reads back as 280.
        Assert.Equal(280f, gate.left.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void EditorKeysDoNothingInABuild()
    {
        var gate = DebugKeys();
        // Application.isEditor is left false here, so M leaves the mist color as set and G posts
        // no door sound.
        Assert.Equal(Color.blue, Shader.GetGlobalColor("MistColor"));
        Assert.Empty(AkSoundEngine.PostedEvents);
        Assert.False(gate.towerCollider.enabled);
    }
}
