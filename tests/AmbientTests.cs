/*
 * Drives the ambient animation and effect components through simulated frames and seconds, then
 * checks what they leave behind: transforms, renderer and GameObject states, shader globals,
 * posted sound events and camera settings. Most cases build a component with Asleep on an inactive
 * object, fill in its fields and then call Wake. The component's Awake and OnEnable therefore run
 * only after every field is set, as after a scene load. Time moves only through Frame and Seconds,
 * which both pass to UnityHost. Static flags that outlive a case, such as ClockShopOpening.IsOpen,
 * ToggleHubItems.show or a private static written by Static, are set at the start of the cases
 * that read them.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Ambient animation & effects (J126-J151).
public class AmbientTests : GameTest
{
    // Wired while inactive; Wake activates it as the scene load does.
    static T Asleep<T>(string name, Vector3 pos = default, Transform parent = null) where T : Component
    { var g = Make(name, pos, parent); g.SetActive(false); return g.AddComponent<T>(); }
    /// <summary>
    /// Returns the same component so calls can chain, as in Wake(HubArt()) or
    /// Wake(funnel).ShowAnim(). Activating a GameObject that is already active does nothing.
    /// </summary>
    static T Wake<T>(T c) where T : Component { c.gameObject.SetActive(true); return c; }
    static void Frame(int n = 1) { UnityHost.Frame(n); }
    static void Seconds(float s) { UnityHost.Seconds(s); }
    /// <summary>
    /// Both keys sit at times 0 and 1. Line() ramps from 0 to 1, while Line(1, 1) stays flat at 1,
    /// which keeps the funnel's fade and scale out of its timing check.
    /// </summary>
    static AnimationCurve Line(float from = 0, float to = 1) { return AnimationCurve.Linear(0, from, 1, to); }
    /// <summary>
    /// Compares the length of the difference against a 1e-3 tolerance, so small float error from
    /// rotations still passes. The failure message prints both vectors.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) { Assert.True((want - got).magnitude < 1e-3f, want + " != " + got); }
    /// <summary>
    /// Writes a non-public static field of T through reflection, to clear state left by an earlier
    /// case. A misspelled field name makes GetField return null and SetValue throw.
    /// </summary>
    static void Static<T>(string field, object value) { typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value); }

    /// <summary>
    /// Gives the component empty materials and hillTextures arrays and returns it still asleep, so
    /// the caller can set fog distances before Wake. swipeCam stays null unless one is passed.
    /// </summary>
    static HubArtControll HubArt(Transform swipeCam = null)
    {
        var art = Asleep<HubArtControll>("HubArt");
        art.materials = new Material[0]; art.hillTextures = new Texture2D[0]; art.swipeCam = swipeCam; return art;
    }

    // The level's sorter: at distance 10 (min) in front, at 100 (max) behind.
    static void Sorter(Transform level, float min = 10, float max = 100)
    {
        // The sorter is parented under the level, so destroying the level removes it too. With
        // sortOnEnable set, sorting happens while Wake runs, which is why the order asserts after
        // Sorter need no frame first.
        var s = Asleep<SortRenderers>("Sorter", default, level);
        s.min = Make("min", new Vector3(0, 0, min)).transform; s.max = Make("max", new Vector3(0, 0, max)).transform;
        s.sortOnEnable = true; Wake(s);
    }

    static EffectCam EffectCamera()
    {
        // Adds an orthographic Camera and an FXAA effect and leaves the object asleep, so a fade
        // and a vignette can be attached before it wakes. The sparkler case wakes it straight
        // away.
        var fx = Asleep<EffectCam>("EffectCam");
        fx.cam = fx.gameObject.AddComponent<Camera>(); fx.cam.orthographic = true;
        fx.fxaa = fx.gameObject.AddComponent<FXAA>(); return fx;
    }

    [Fact]
    public void J126_AxisRotSpinsAtItsSpeed()
    {
        var rot = Add<AxisRot>("gear");
        rot.axis = Vector3.forward;
        rot.speed = 90f;
        UnityHost.Seconds(1f);
        // 90 degrees per second for one second gives 90 on z, compared to one decimal place.
        Assert.Equal(90f, rot.transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void J127_PulseWaveAndAnimatorPhase()
    {
        // Scale 1 and duration 0.5: after 0.5 s the x scale rounds to 2, and after another 0.5 s
        // it is back to 1.
        var lantern = Asleep<LanternLight>("lantern"); lantern.scale = 1; lantern.duration = 0.5f;
        var wave = Asleep<wavecube>("wave"); wave.speed = 1; wave.amount = 2;
        // Cube c1 starts at y 5. After the 1 s run in total, its expected y is sin(1) ≈ 0.841, so
        // the wave sets the height outright rather than adding to it, while x and z stay as they
        // were.
        wave.cubes = new[] { Make("c0", new Vector3(0, 5, 3)).transform, Make("c1", new Vector3(1, 5, 3)).transform };
        Wake(lantern); Wake(wave);
        // AnimatorOffset is added to an object that is already active, and the phase is read with
        // no frame in between. The random start phase must therefore be in place as soon as the
        // component is added.
        var a = Add<Animator>("bat"); a.gameObject.AddComponent<AnimatorOffset>();
        Assert.NotEqual(0f, a.GetCurrentAnimatorStateInfo(0).normalizedTime); // a random start phase
        // The peak is sampled at 0.5 s and the second value at 1 s. Select(Mathf.Round) rounds
        // both, so frame timing jitter does not change the result.
        Seconds(0.5f); float peak = lantern.transform.localScale.x;
        Seconds(0.5f);
        Assert.Equal(new[] { 2f, 1f }, new[] { peak, lantern.transform.localScale.x }.Select(Mathf.Round));
        Near(new Vector3(1, Mathf.Sin(1), 3), wave.cubes[1].position); // amplitude 1, depth kept
    }

    [Fact]
    public void J128_SpritesFlickerThenShow()
    {
        // Seed 3 makes the flicker's random sequence the same on every run.
        Random.InitState(3);
        // Clears Flickering's private static flag, which can be left set by an earlier case.
        Static<Flickering>("isFlickering", false);
        var bulb = Add<SpriteRenderer>("bulb"); bulb.gameObject.AddComponent<FlickeringLight>().flickering = 0.5f;
        var glow = Add<SpriteRenderer>("glow"); glow.gameObject.AddComponent<Flickering>();
        bool off = false; float min = 1;
        // Over 3000 frames the bulb must be off at least once within the first 55 frames, and the
        // lowest glow alpha is tracked. The asserts then require the bulb to be back on and the
        // glow to be back to exactly 1.
        for (int i = 0; i < 3000; i++) { Frame(); off |= i < 55 && !bulb.enabled; min = Mathf.Min(min, glow.color.a); }
        Assert.True(off && bulb.enabled && min < 0.9f);
        Assert.Equal(1f, glow.color.a);
    }

    [Fact]
    public void J129_HandsCogsGearsFollowTheClock()
    {
        SisterSet.SetSister(true);
        var clock = Asleep<Clock>("Clock");
        clock.gameObject.AddComponent<SetClockTime>().amalieStartTime = new Clock.Time(3, 30); Wake(clock);
        var face = Add<ClockHandles>("Face"); face.clock = clock;
        var hour = Make("hour").transform; var minute = Make("minute").transform;
        face.hourHandle = new ClockHandles.Handle { transform = hour }; face.minuteHandle = new ClockHandles.Handle { transform = minute, divisions = 60 };
        Add<Gears>("Gears").clock = clock;
        // 1024 × 768 gives the 4:3 aspect that the FovAdjust reading depends on.
        UnityHost.SetScreen(1024, 768, 96);
        var bg = Asleep<FOVClockHandles>("Background");
        bg.adjust = Add<Camera>("cam").gameObject.AddComponent<FovAdjust>();
        bg.handles = new[] { new FOVClockHandles.HandlePosition { transform = Make("h").transform, posB = Vector3.one } };
        Wake(bg); Frame();
        // 3:30 gives 1260 = 3.5 × 360, one full minute-hand turn per hour.
        Assert.Equal(1260f, clock.minuteAngle);
        // The minute hand shows 1260 mod 360 = 180. The hour hand's 255 is −105 wrapped into
        // 0..360: 3.5 hours at 30° each, turned the negative way around z.
        Assert.Equal(new[] { 255f, 180f }, new[] { hour.localEulerAngles.z, minute.localEulerAngles.z }.Select(Mathf.Round));
        Assert.Equal(Mathf.Sin(63f), Shader.GetGlobalFloat("GearSin"), 4);
        Assert.Equal(1f, bg.handles[0].transform.localPosition.x, 3); // 4:3 screen: FOV 32
    }

    [Fact]
    public void J130_HubFogCentreAndGroundLights()
    {
        // Clears a static flag that can remain set from an earlier case.
        ClockShopOpening.IsOpen = false;
        var art = HubArt(Make("SwipeCam").transform);
        // The four fog distances are all different, so the order in which they land in Distances
        // is visible: near max, near min, far min and far max become x, y, z and w.
        art.fogActive = true; art.nearFogMax = 1; art.nearFogMin = 2; art.farFogMin = 3; art.farFogMax = 4;
        var centre = Asleep<WorldCenterOverride>("Centre"); centre.worldRoot = Make("Root", new Vector3(1, 2, 3)).transform;
        Wake(art); Wake(centre);
        Frame();
        // Waking HubArtControll registers it as SpriteLOD's controller.
        Assert.Same(art, SpriteLOD.LODControll);
        Assert.Equal(new Vector4(1, 2, 3, 4), Shader.GetGlobalVector("Distances"));
        // WorldCenter carries the override root's position (1, 2, 3), with w set to 0.
        Assert.Equal(new Vector4(1, 2, 3, 0), Shader.GetGlobalVector("WorldCenter"));
        Assert.Equal(1f, Shader.GetGlobalFloat("GroundLightFactor"));
        art.swipeCam.forward = Vector3.left; Frame(); // facing the dark side: ground lights off
        Assert.Equal(0f, Shader.GetGlobalFloat("GroundLightFactor"));
    }

    [Fact]
    public void J131_VisibleSegmentTreesFaceCentreAndSway()
    {
        // Resets two statics shared with other cases before the trees wake.
        TreeAnimator.HideShowAll(false); ToggleHubItems.show = true;
        var clock = Add<Clock>("Clock");
        var wind = Add<WindAndForce>("Wind"); wind.clock = clock; wind.windDir = 1;
        // spriteGroups and objectGroups share one empty array. Only the segment angle matters
        // here.
        var seg = Asleep<HubSegmentManager>("Segments"); seg.clock = clock; seg.spriteGroups = seg.objectGroups = new Transform[0]; Wake(seg);
        var prefab = UnityHost.Prefab("Pine");
        // The prefab's TreeAnim gets its own FaceCenter and two child pieces. Index 1, the top, is
        // the one checked for sway.
        var tree = prefab.AddComponent<TreeAnim>(); tree.faceCenter = prefab.AddComponent<FaceCenter>();
        tree.pieces = new[] { Make("trunk", default, prefab.transform).transform, Make("top", default, prefab.transform).transform };
        tree.sortHelper = new SpriteSortHelp[0]; tree.spriteLods = new SpriteLODUpdate[0]; tree.swayAmount = tree.swaySpeed = 10;
        // A sprite with no texture stands for the tree type. The placed renderer carries the same
        // sprite, and index 1 in treeTypes pairs it with the prefab at index 1.
        var pine = Sprite.Create(null, new Rect(), default);
        var trees = Asleep<TreeAnimator>("Trees"); trees.treeTypes = new[] { null, pine }; trees.prefabs = new[] { null, prefab }; // a type with no prefab first
        trees.treeGroup = Make("Pines").transform; trees.deadTrees = Make("Dead").transform;
        var placed = Add<SpriteRenderer>("pine", new Vector3(0, 0, 100), trees.treeGroup); placed.sprite = pine;
        Wake(trees); Frame(5);
        var shown = Object.FindObjectsOfType<TreeAnim>().Single(t => t.active); // pooled, for the placed tree
        Near(placed.transform.position, shown.transform.position);
        // Placed at z 100, the tree must turn its forward to within about 2.6° of Vector3.back (a
        // dot product above 0.999).
        Assert.True(Vector3.Dot(shown.transform.forward, Vector3.back) > 0.999f);
        // A nonzero z angle on the top piece shows that the sway has moved it.
        Assert.NotEqual(0f, shown.pieces[1].localEulerAngles.z);
        clock.minuteAngle = 180; Frame(2); // the tree's segment leaves the view
        Assert.DoesNotContain(Object.FindObjectsOfType<TreeAnim>(), t => t.active);
    }

    [Fact]
    public void J132_OnlySegmentsNearTheClockAngleLive()
    {
        ToggleHubItems.show = true;
        var clock = Add<Clock>("Clock");
        var props = Make("Props").transform;
        var front = Make("front", new Vector3(0, 0, 50), props);
        // The three props sit at 0°, 50° and 180° around y, each 50 units out.
        var side = Make("side", Quaternion.Euler(0, 50, 0) * Vector3.forward * 50, props); // segment 3
        var back = Make("back", new Vector3(0, 0, -50), props);
        var seg = Asleep<HubSegmentManager>("Segments"); seg.clock = clock; seg.spriteGroups = new Transform[0]; seg.objectGroups = new[] { props };
        Wake(seg); Frame();
        // At minute angle 0 only the front prop is live. The side prop at 50° and the back prop at
        // 180° are off.
        Assert.True(front.activeSelf); Assert.False(side.activeSelf || back.activeSelf);
        // Turning the clock to 50 brings the side prop live and switches the front prop off, so
        // the live window is narrower than 50°.
        clock.minuteAngle = 50; Frame();
        Assert.True(side.activeSelf); Assert.False(front.activeSelf || back.activeSelf);
    }

    [Fact]
    public void J133_ThunderFlashAndRollAfter4To24s()
    {
        // Seed 5 fixes when the random thunder falls.
        Random.InitState(5);
        // nearFogMin is set after waking, so the flash's change and its restore can both be
        // measured against 50.
        var art = Wake(HubArt()); art.nearFogMin = 50;
        // A single linear curve from 0 to 1 shapes the lightning.
        var thunder = Asleep<HubThunder>("Thunder"); thunder.hubC = art; thunder.lightningCurves = new[] { Line() }; Wake(thunder);
        while (!AkSoundEngine.PostedEvents.Any(e => e.name == "thunder_roll_one_shot") && Time.time < 30) Frame();
        // The loop ends on the roll event or after 30 s, so Time.time here must fall between 4 and
        // 24.6 s. One more frame lets the flash apply.
        Assert.InRange(Time.time, 4f, 24.6f); Frame();
        Assert.True(art.nearFogMin < 10 && Shader.GetGlobalColor("SkyTop").r > 0.9f); // flash: near fog, white sky
        // 2.1 s later the near fog is back to its base of 50, to one decimal place.
        Seconds(2.1f);
        Assert.Equal(50f, art.nearFogMin, 1);
    }

    [Fact]
    public void J134_MeteorsOnlyInTheirHours()
    {
        // 3 × 360 puts the clock at hour 3, inside the 2–4 window.
        var clock = Add<Clock>("Clock"); clock.minuteAngle = 3 * 360;
        var meteors = Add<ParticleSystem>("Meteors"); var pp = Add<PlayPause>("PlayPause"); pp.bubbles = meteors.gameObject;
        var shower = Asleep<MeteorShower>("Shower"); shower.clock = clock; shower.hours = new Vector2(2, 4); shower.playPause = pp;
        // Read right after Wake, before any frame has run: emission is still off.
        Wake(shower); bool atStart = meteors.enableEmission;
        Frame(); bool inHours = meteors.enableEmission;
        // 5 × 360 is hour 5, outside the window, so emission stops on the next frame.
        clock.minuteAngle = 5 * 360; Frame();
        Assert.True(!atStart && inHours && !meteors.enableEmission);
    }

    [Fact]
    public void J135_LitOrDefaultBushes()
    {
        var bushes = Add<ClockshopBushes>("Bushes"); bushes.litBushes = Make("lit"); bushes.defaultBushes = Make("default");
        // The static SetActive switches both of the instance's bush sets at once: true turns lit
        // on and default off, and false does the reverse.
        ClockshopBushes.SetActive(true); bool lit = bushes.litBushes.activeSelf && !bushes.defaultBushes.activeSelf;
        ClockshopBushes.SetActive(false);
        Assert.True(lit && !bushes.litBushes.activeSelf && bushes.defaultBushes.activeSelf);
    }

    [Fact]
    public void J136_BricksFollowCameraHeight()
    {
        var cam = Make("cam", new Vector3(0, 2, -10));
        // The bricks start at (3, 0, 5) with offset 1. Only y is expected to change.
        var bricks = Add<MoveBricks>("bricks", new Vector3(3, 0, 5)); bricks.camera = cam; bricks.offset = 1;
        // The camera rises from y 2 to y 10 between the two frames. The expected brick y is −1 −
        // 10.1 = −11.1, with x 3 and z 5 kept.
        Frame(); cam.transform.position = new Vector3(0, 10, -10); Frame();
        Near(new Vector3(3, -1 - 10.1f, 5), bricks.transform.position);
    }

    [Fact]
    public void J137_SetsSquashedAndFlatPos()
    {
        // Scale z is 0.5 and yOffset is 1. The box sits at z 2 inside the set, so its vertex at
        // local z 1 is at world z 3.
        var set = Asleep<MeshFlattener>("JackBox"); set.scale = new Vector3(1, 1, 0.5f); set.yOffset = 1;
        var box = Make("box", new Vector3(0, 0, 2), set.transform); box.AddComponent<MeshRenderer>();
        box.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 1) } };
        Wake(set); Frame();
        // The vertex is stored flattened and relative to the box. World z 3 flattens to (0, 1.5,
        // 1.5), as ToFlatPos shows next, and taking off the box's z of 2 leaves −0.5.
        Near(new Vector3(0, 1.5f, -0.5f), box.GetComponent<MeshFilter>().mesh.vertices[0]);
        // The z comes from 3 × 0.5 = 1.5.
        Near(new Vector3(0, 1.5f, 1.5f), set.ToFlatPos(new Vector3(0, 0, 3)));
    }

    [Fact]
    public void J138_NearerSortsInFront()
    {
        var level = Make("Level").transform;
        // The distances 20, 50 and 90 lie inside the sorter's 10–100 range. The house sorts by its
        // MeshSortHelp point at 50.
        var near = Add<SpriteRenderer>("near", new Vector3(0, 0, 20), level);
        var far = Add<SpriteRenderer>("far", new Vector3(0, 0, 90), level);
        var house = Add<MeshRenderer>("house", new Vector3(0, 0, 50), level);
        Add<MeshSortHelp>("sortPoint", new Vector3(0, 0, 50), house.transform);
        Sorter(level);
        var moth = Asleep<SpriteRenderer>("moth", new Vector3(0, 0, 95));
        // update makes the moth re-sort as it moves. It starts at 95, behind everything else.
        moth.gameObject.AddComponent<SpriteSortHelp>().update = true; Wake(moth);
        Assert.True(near.sortingOrder > house.sortingOrder && house.sortingOrder > far.sortingOrder);
        // Moved to 15, nearer than near at 20, the moth must sort in front of it after one frame.
        moth.transform.position = new Vector3(0, 0, 15); Frame();
        Assert.True(moth.sortingOrder > near.sortingOrder);
        Object.Destroy(level.gameObject); Frame(); // the next scene sorts by its own sorter's distances
        var level2 = Make("Level2").transform;
        var front = Add<SpriteRenderer>("front", new Vector3(0, 0, 150), level2);
        var back = Add<SpriteRenderer>("back", new Vector3(0, 0, 190), level2);
        // The second sorter spans 110–200, and front at 150 must still sort ahead of back at 190.
        Sorter(level2, 110, 200);
        Assert.True(front.sortingOrder > back.sortingOrder);
    }

    [Fact]
    public void J139_ShadowAnglesWithDoor()
    {
        var door = Make("door");
        var rend = Add<MeshRenderer>("shadow"); var filter = rend.gameObject.AddComponent<MeshFilter>();
        var shadow = rend.gameObject.AddComponent<QuadShadow>(); shadow.quadSize = new Vector2(1, 2);
        // Read after one frame with no angledThing set: an angle of 0 leaves the renderer off.
        Frame(); bool hidden = !rend.enabled; // angle 0: no shadow
        shadow.angledThing = door.transform; door.transform.localEulerAngles = new Vector3(0, 45, 0);
        Frame();
        Assert.True(hidden && rend.enabled && Mathf.Abs(shadow.angle - 45) < 0.01f);
        // With the door at 45°, the quad's second vertex leans out to sin 45° ≈ 0.707 on x.
        Assert.Equal(Mathf.Sin(45 * Mathf.Deg2Rad), filter.mesh.vertices[1].x, 3);
        shadow.enabled = false; shadow.enabled = true; Frame(2); // turned off and on: the shadow is still drawn
        Assert.Equal(Mathf.Sin(45 * Mathf.Deg2Rad), filter.mesh.vertices[1].x, 3);
    }

    [Fact]
    public void J140_BillboardFacesTheMainCamera()
    {
        // With the camera at z −10 and the board at x 5, the board must turn about 27° off the z
        // axis to face it.
        MainCamera(new Vector3(0, 0, -10));
        var board = Add<Billboard>("board", new Vector3(5, 0, 0));
        UnityHost.Frame();
        Vector3 toCamera = (Camera.main.transform.position - board.transform.position).normalized;
        Assert.True(Vector3.Dot(board.transform.forward, toCamera) > 0.999f);
    }

    [Fact]
    public void J141_GrabModePerPlatform()
    {
        var light = Add<BlendModes.BlendModeEffect>("light");
        // The platform is set before the conditions wake. On Android the effect gets UnifiedGrab.
        Application.platform = RuntimePlatform.Android;
        // The bModes list holds a null entry as well as the light's object.
        var cond = Asleep<BlendmodeConditions>("conditions"); cond.bModes = new[] { light.gameObject, null }; Wake(cond);
        Assert.Equal(BlendModes.RenderMode.UnifiedGrab, light.RenderMode);
        Application.platform = RuntimePlatform.IPhonePlayer;
        // Disabling and re-enabling applies the mode again for the new platform: on iPhone that is
        // Grab.
        cond.enabled = false; cond.enabled = true;
        Assert.Equal(BlendModes.RenderMode.Grab, light.RenderMode);
    }

    [Fact]
    public void J142_FadeBlocksInputVignetteFlickers()
    {
        // Loads a fresh save and clears two statics before the fade's input block is checked.
        SaveSystem.Load(true); TowerLadder.LadderMoving = RavenSpecks.VanishingAnim = false;
        // On mobile, the effect camera is expected to set a 30 fps target and turn FXAA off.
        Application.isMobilePlatform = true;
        var fx = EffectCamera();
        var fade = fx.fade = Asleep<Fade>("Fade"); fade.fadeObject = Make("FadeSprite"); fade.fadeCurve = Line();
        fade.spriteRenderer = fade.fadeObject.AddComponent<SpriteRenderer>();
        var v = fx.vignette = Asleep<Vignette>("Vignette");
        // flicker 1 and flickerSpeed 3 make the middle radius change within 0.3 s.
        v.effectCam = fx; v.anim = v.gameObject.AddComponent<VignetteAnim>(); v.anim.flicker = 1; v.anim.flickerSpeed = 3;
        v.skinnedMeshRenderer = v.gameObject.AddComponent<SkinnedMeshRenderer>();
        v.radii = new[] { Make("r0").transform, Make("r1").transform, Make("r2").transform };
        Wake(fx); Wake(fade); Wake(v); Frame();
        Assert.True(Application.targetFrameRate == 30 && !fx.fxaa.enabled && Controll.IsBlocked);
        // The radius after the first frame, compared after 0.3 s to show the flicker.
        float r = v.radii[1].localScale.x;
        Seconds(0.3f);
        Assert.True(!Controll.IsBlocked && fade.fadeObject.activeSelf); // still fading in, but input is free
        Assert.NotEqual(r, v.radii[1].localScale.x);
        // After 4.3 s in total, the fade object is hidden.
        Seconds(4f);
        Assert.False(fade.fadeObject.activeSelf);
        Assert.Equal(1f, Fade.VignetteFactor, 3); // the screen is clear: the vignette's centre is full size again
        // The static setter reaches the vignette's shared material, where it is read back as
        // GradientColor.
        EffectCam.SetGradientColor(Color.red);
        Assert.Equal(Color.red, v.skinnedMeshRenderer.sharedMaterial.GetColor("GradientColor"));
    }

    [Fact]
    public void J143_GrainOnDesktopOnly()
    {
        // Both grain effects start disabled. The desktop one is made before isMobilePlatform is
        // switched on, so each EnableCamNoise sees a different platform and only the desktop grain
        // ends up enabled.
        var desk = Add<NoiseAndGrain>("desk"); desk.enabled = false; desk.gameObject.AddComponent<EnableCamNoise>();
        Application.isMobilePlatform = true;
        var phone = Add<NoiseAndGrain>("phone"); phone.enabled = false; phone.gameObject.AddComponent<EnableCamNoise>();
        Assert.True(desk.enabled && !phone.enabled);
    }

    [Fact]
    public void J144_SparksUntilStopped()
    {
        // The sparkler's effect camera is woken first, then the sparkler itself.
        var sparkler = Asleep<Sparkler>("Sparkler"); sparkler.effectCam = Wake(EffectCamera()); Wake(sparkler);
        var anchors = new[] { Make("a1").transform, Make("a2").transform };
        // Two anchors and the main camera are passed in, and two frames let the sparks spawn.
        Sparkler.ShowSparks(anchors, MainCamera()); Frame(2);
        // The sparks are the sparkler's direct children, 20 of them.
        var sparks = sparkler.transform.Cast<Transform>().Select(t => t.gameObject).ToList(); Assert.Equal(20, sparks.Count);
        // Every spark is on the camera-filter layer.
        Assert.All(sparks, s => Assert.Equal(LayerMask.NameToLayer("QuameVio_CamFilter"), s.layer));
        // Exactly one spark is active, at local z 2. Single throws if there are none or more than
        // one.
        Assert.Equal(2f, sparks.Single(s => s.activeSelf).transform.localPosition.z);
        Sparkler.StopSparks(anchors);
        // After StopSparks, all 20 sparks are inactive.
        Assert.DoesNotContain(sparks, s => s.activeSelf);
    }

    [Fact]
    public void J145_RideAndRibbonOnSpline()
    {
        var path = Asleep<SimplePath>("path");
        // Joints at x 0, 5 and 10 give a straight path of length 10.
        path.joints = new[] { Make("j0").transform, Make("j1", new Vector3(5, 0, 0)).transform, Make("j2", new Vector3(10, 0, 0)).transform }; Wake(path);
        // Offset 0.5 is half the length, which is x 5.
        var pin = Add<AttachToSpline>("text"); pin.spline = path; pin.offset = 0.5f;
        // After 0.5 s at speed 1, the moth has also reached x 5, half of the 10-unit path.
        var moth = Add<SplineAnimPoint>("moth"); moth.spline = path; moth.speed = 1;
        var rope = Asleep<MeshRenderer>("rope"); var filter = rope.gameObject.AddComponent<MeshFilter>();
        rope.gameObject.AddComponent<SplineMesh>().spline = path;
        Wake(rope); Seconds(0.5f);
        Assert.Equal(10f, path.length);
        Assert.Equal(5f, pin.transform.position.x, 2);
        Near(new Vector3(5, 0, 0), moth.transform.position);
        var verts = filter.sharedMesh.vertices;
        // The ribbon's first vertex is at (0, −0.5, 0), half a unit below the start. Vertex 19
        // reaches x 10, the end of the path.
        Near(new Vector3(0, -0.5f, 0), verts[0]);
        Assert.Equal(10f, verts[19].x, 2);
        // a bent path, point-symmetric about (10, 5): its middle lies there
        var bent = Asleep<SimplePath>("bent"); bent.joints = new[] { Make("b0").transform, Make("b1", new Vector3(10, 0, 0)).transform,
            Make("b2", new Vector3(10, 10, 0)).transform, Make("b3", new Vector3(20, 10, 0)).transform }; Wake(bent);
        // One frame lets the pin take its place on the bent path.
        var mid = Add<AttachToSpline>("mid"); mid.spline = bent; mid.offset = 0.5f; Frame();
        Near(new Vector3(10, 5, 0), mid.transform.position);
    }

    [Fact]
    public void J146_FunnelShowsAbout7s()
    {
        var funnel = Asleep<ClockFunnel>("Funnel");
        var ring = Add<SpriteRenderer>("ring", default, funnel.transform);
        // There is one ring, flat curves at 1 and visMulti 1, so alpha reads 1 while the ring is
        // shown and 0 once it is hidden.
        funnel.rings = new[] { new ClockFunnel.Ring { transform = ring.transform } };
        funnel.fadeCurve = funnel.scaleCurve = Line(1, 1); funnel.visMulti = 1;
        // 3 s after ShowAnim, the ring is fully visible.
        Wake(funnel).ShowAnim(); Seconds(3f);
        Assert.Equal(1f, ring.color.a);
        // By 7.5 s the alpha is 0, so the show ends somewhere between 3 and 7.5 s.
        Seconds(4.5f); Assert.Equal(0f, ring.color.a);
    }

    [Fact]
    public void J146_SpiralBandJoinsEachPointToTheNext()
    {
        var spiral = Asleep<Spiral>("Spiral");
        spiral.gameObject.AddComponent<MeshFilter>();
        // Three points, with radius and width powers of 1.
        spiral.pointsCount = 3; spiral.radius = 1; spiral.width = 0.1f; spiral.radPow = spiral.widthPow = 1;
        spiral.fade = spiral.tex = Line();
        Wake(spiral); Frame();
        var mesh = spiral.GetComponent<MeshFilter>().mesh;
        Assert.Equal(3, mesh.triangles[12]); // the second quad starts at the second point's first vertex
        // Every triangle index must name a real vertex, from 0 to vertexCount − 1.
        Assert.All(mesh.triangles, t => Assert.InRange(t, 0, mesh.vertexCount - 1));
    }

    [Fact]
    public void J147_LightsLampsAndGate()
    {
        var lights = Add<EnableClockLights>("ClockLights"); lights.maxScale = Vector3.one;
        // time3 starts inactive so that Set3 can be seen turning it on.
        lights.time12 = Make("12"); lights.time3 = Make("3"); lights.time6 = Make("6"); lights.time9 = Make("9"); lights.time3.SetActive(false);
        var lamp = Add<MeshRenderer>("lamp"); var onOff = lamp.gameObject.AddComponent<OnOff>();
        // The gate sound starts inactive, and Open must switch it on.
        var gate = Add<OpenGate>("gate"); gate.speed = 2; gate.gateSound = Make("gateSound"); gate.gateSound.SetActive(false);
        gate.targetOpen = Make("open").transform; gate.targetOpen.rotation = Quaternion.Euler(0, 90, 0);
        // After one frame the lamp's renderer is off.
        Frame(); bool off = !lamp.enabled;
        // After Set3, LightOn and Open plus 3 s: time3 is on and scaled up to maxScale (1, 1, 1),
        // the lamp is lit, and the gate has turned to about 40°.
        lights.Set3(); onOff.LightOn(); gate.Open(); Seconds(3f);
        Assert.True(off && lights.time3.activeSelf && lamp.enabled && gate.gateSound.activeSelf);
        Near(Vector3.one, lights.time3.transform.localScale);
        Assert.InRange(gate.transform.eulerAngles.y, 39f, 41f); // 20°/s, stopped after 2 s
        // NoTime hides the time objects and LightOff turns the lamp off, with no frame needed.
        lights.NoTime(); onOff.LightOff();
        Assert.False(lights.time3.activeSelf || lights.time12.activeSelf || lamp.enabled);
    }

    [Fact]
    public void J148_AnimatorTriggers()
    {
        var well = Add<Animator>("well"); var play = well.gameObject.AddComponent<PlayAnimation>(); play.anim = well;
        var ladder = Add<Animator>("ladder"); var phone = ladder.gameObject.AddComponent<StartAnimation>(); phone.anim = ladder;
        var lights = Add<Animator>("lights"); var bed = lights.gameObject.AddComponent<AnimateLightsWell>(); bed.anim = lights;
        // Before any call, startMoving and isClosing are both false.
        Frame(); bool idle = !ladder.GetBool("startMoving") && !lights.GetBool("isClosing");
        play.Animate(); phone.Animate(); bed.Animate(); Frame();
        Assert.True(idle && well.GetBool("startMoving") && ladder.GetBool("startMoving") && lights.GetBool("isClosing"));
        // DontAnimate sets stopMoving on the ladder.
        phone.DontAnimate(); Frame();
        Assert.True(ladder.GetBool("stopMoving"));
    }

    [Fact]
    public void J149_HingeTorqueChainReset()
    {
        var door = Add<Rigidbody>("door");
        // forceAmount 10 is expected to spin the door in the positive direction around z.
        door.gameObject.AddComponent<hingeMovement>().forceAmount = 10;
        var chain = Make("chain");
        // The link hangs one unit below the chain root.
        var link = Add<Rigidbody2D>("link", new Vector3(0, -1, 0), chain.transform);
        chain.AddComponent<RigidChain2DReset>();
        // Two settling frames, then a push of 3 units per second on x for ten frames, which must
        // move the link more than 0.1 to the side.
        Frame(2); link.velocity = new Vector2(3, 0); Frame(10);
        Assert.True(door.angularVelocity.z > 0 && link.transform.localPosition.x > 0.1f);
        // Deactivating the chain resets it at once: no frame runs before the link is back at (0,
        // −1, 0) with zero velocity.
        chain.SetActive(false);
        Near(new Vector3(0, -1, 0), link.transform.localPosition);
        Assert.Equal(Vector2.zero, link.velocity);
    }

    [Fact]
    public void J150_WellWhileInside()
    {
        var well = Make("trumpetWell"); well.SetActive(false);
        // The trigger zone sits at the origin.
        var zone = Add<BoxCollider>("zone"); zone.isTrigger = true;
        zone.gameObject.AddComponent<EnterTrigger>().trumpetWell = well;
        // The trumpet box starts at x 5, outside the zone.
        var trumpet = Add<BoxCollider>("trumpet", new Vector3(5, 0, 0));
        Frame(); bool before = well.activeSelf;
        // Moving the trumpet onto the zone turns the well on after one frame. Moving it back out
        // turns the well off.
        trumpet.transform.position = Vector3.zero;
        Frame(); bool inside = well.activeSelf;
        trumpet.transform.position = new Vector3(5, 0, 0);
        Frame();
        Assert.True(!before && inside && !well.activeSelf);
    }

    [Fact]
    public void J151_ObjectsRemoved()
    {
        var puff = Add<DestroyMe>("puff");
        // The object is still there at 0.4 s and gone by 0.6 s, so DestroyMe removes it between
        // those times. Unity's == null is true once an object is destroyed.
        Seconds(0.4f); bool kept = puff != null;
        Seconds(0.2f);
        Assert.True(kept && puff == null);
        // Only the object tagged number is removed; the untagged key stays.
        var digit = Make("7"); digit.tag = "number";
        var key = Make("key");
        Add<RemoteDestroy>("pad").Destroy(); Frame();
        Assert.True(digit == null && key != null);
        var col = Add<BoxCollider>("lizard");
        // VanishIntoTheNight disables the collider at once, without a frame.
        col.gameObject.AddComponent<DisableCollider>().VanishIntoTheNight();
        Assert.False(col.enabled);
    }
}
