/*
 * Tests for the Level2 puzzles. Each test builds its puzzle in code from game components and
 * drives it with simulated taps, drags, pointer moves, frames and seconds through UnityHost. It
 * then checks component state, the events posted to AkSoundEngine and the static puzzle flags.
 * Each builder (House, Rope, Lizard, Barrel and so on) must finish wiring every field before it
 * activates the scene. Save tests clear a flag and call SaveSystem.Load to show the flag was
 * saved. Restore tests set the flag before building the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Bell = ClickBell.Bell;

// Level 2 puzzles, J066-J077 (the raven trapped by the clock and the secret key: PuzzleTests, ItemTests).
public class Level2Tests : LevelTest
{
    public Level2Tests() : base("Level2")
    {
        // Every test starts with the sister chosen by SetLærke. Tests that need the other sister
        // switch with SetAmalie.
        SisterSet.SetLærke();
    }

    /// <summary>
    /// Only width and height vary. The depth stays 0.2, so a box is a thin panel that a tap at its
    /// screen point can hit.
    /// </summary>
    BoxCollider Box(string name, Vector3 position, float w = 1, float h = 1) { var box = In<BoxCollider>(name, position); box.size = new Vector3(w, h, 0.2f); return box; }

    /// <summary>
    /// Posted needs an exact event name. Count matches by prefix, so Count("bell_") counts bell_1
    /// through bell_6 together.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }
    static int Count(string name) { return AkSoundEngine.PostedEvents.Count(e => e.name.StartsWith(name)); }
    /// <summary>
    /// Activates the scene and runs one frame, so components wired before this call start with
    /// their fields set.
    /// </summary>
    void Wake() { scene.SetActive(true); UnityHost.Frame(); }
    static void TapOn(Component c) { UnityHost.Tap(ScreenOf(c.transform.position)); }
    /// <summary>
    /// Compares local rotation to the expected Euler angles, allowing up to 0.5° of difference.
    /// </summary>
    static void AssertAngle(Vector3 euler, Component c) { Assert.True(Quaternion.Angle(Quaternion.Euler(euler), c.transform.localRotation) < 0.5f); }
    /// <summary>
    /// Reads the Collider on the object. Every object passed here is built with one.
    /// </summary>
    static bool Enabled(GameObject g) { return g.GetComponent<Collider>().enabled; }

    // The room's camera rig: VerticalSwipeCam on the main camera's parent, at its top (y 0), bottom at y -5.
    static VerticalSwipeCam Rig()
    {
        // Passing false to SetParent keeps the camera's local pose, so it sits at the rig's
        // origin.
        var rig = Make("CameraRig");
        MainCamera().transform.SetParent(rig.transform, false);
        var cam = rig.AddComponent<VerticalSwipeCam>();
        // min -5 is why the falling-rope, lizard and barrel tests expect the rig at local y -5
        // once it has scrolled down.
        cam.min = -5; cam.startingAtTop = true;
        return cam;
    }

    // ---------- J066 bells and house door ----------

    static readonly Bell[] Melody = { Bell.Bell3, Bell.Bell1, Bell.Bell4, Bell.Bell2, Bell.Bell6, Bell.Bell5, Bell.Bell1, Bell.Bell3 };
    /// <summary>
    /// Filled by House and indexed by Ring. xUnit makes a new class instance for each test, so the
    /// array never carries over between tests.
    /// </summary>
    ClickBell[] bells;

    OpenDoor House()
    {
        var cam = Rig();
        var man = In<BellManager>("bell manager");
        man.secretMelody = Melody;
        bells = new ClickBell[6];
        for (int i = 0; i < 6; i++)
        {
            // Bells sit at x = i * 1.5 - 3.75, that is -3.75, -2.25, -0.75, 0.75, 2.25 and 3.75, a
            // row centred on the door. The chained assignment stores the bell in the array and in
            // the local at once.
            var bell = bells[i] = Box("bell" + (i + 1), new Vector3(i * 1.5f - 3.75f, 2, 0)).gameObject.AddComponent<ClickBell>();
            bell.gameObject.tag = "Bell";
            // bells[i] gets enum value i + 1. Ring relies on this pairing.
            bell.bellMan = man; bell.bell = (Bell)(i + 1); bell.sound = "bell_" + (i + 1); bell.isSecretMelody = true;
            bell.anim = bell.gameObject.AddComponent<Animator>();
            // Each bell gets a second Animator on a child "stick" object.
            bell.anim2 = Make("stick", default, bell.transform).AddComponent<Animator>();
        }
        var door = Box("door", new Vector3(0, -2, 0), 1, 2).gameObject.AddComponent<OpenDoor>();
        // The door gets the same array as the test, so assertions over bells see what the door
        // changed.
        door.coll = door.GetComponent<Collider>(); door.bells = bells; door.VerticalSwipeCam = cam;
        Wake();
        return door;
    }

    /// <summary>
    /// Maps each note to bells[(int)n - 1], the bell given enum value n in House. Each note is one
    /// tap.
    /// </summary>
    void Ring(params Bell[] notes) { foreach (var n in notes) TapOn(bells[(int)n - 1]); }

    [Fact]
    public void J066_EightRightNotesOpenTheDoor()
    {
        var door = House();
        Ring(Melody);
        // Eight taps post eight bell events: one per tap, with no extra bell sounds on success.
        Assert.Equal(8, Count("bell_"));
        // bells[2] holds Bell3, the last note of Melody, so its ring animation is still playing
        // after the final tap.
        Assert.True(bells[2].anim.GetCurrentAnimatorStateInfo(0).IsName("bellRing"));
        Assert.True(BellManager.DoorOpened && Posted("gen_positive"));
        Assert.All(bells, b => Assert.True(b.solved));
        var at = ScreenOf(bells[0].transform.position);
        // Checks that a swipe starting on a bell still leaves the VerticalSwipeCam enabled after
        // the melody is solved.
        UnityHost.Drag(at, at + new Vector2(0, 200)); // a swipe that starts on a bell
        Assert.True(door.VerticalSwipeCam.enabled);

        // After 2.1 s the door is swung to -140° about y and its collider is off.
        UnityHost.Seconds(2.1f);
        AssertAngle(new Vector3(0, -140, 0), door);
        Assert.False(door.coll.enabled);
        // Clearing the static flag and then loading brings it back, which proves the opened door
        // was saved.
        BellManager.DoorOpened = false;
        SaveSystem.Load();
        Assert.True(BellManager.DoorOpened);
    }

    [Fact]
    public void J066_AWrongBellStartsTheMelodyAgain()
    {
        House();
        // The first three notes are right. Bell6 then breaks the run, so the remaining five notes
        // alone no longer open the door.
        Ring(Melody.Take(3).ToArray());
        Ring(Bell.Bell6);
        Ring(Melody.Skip(3).ToArray());
        Assert.False(BellManager.DoorOpened);

        // a wrong Bell3 counts as the melody's first note
        Ring(Melody[0], Melody[1], Bell.Bell3);
        // Worked through: Bell3, Bell1, then Bell3 where Bell4 was due. That last Bell3 restarts
        // the run as note one, so Bell1, Bell4, Bell2, Bell6, Bell5, Bell1, Bell3 completes the
        // melody.
        Ring(Melody.Skip(1).ToArray());
        Assert.True(BellManager.DoorOpened);
    }

    [Fact]
    public void J066_LaerkesDoorIsLockedAndRingsAllBellsAmaliesOpens()
    {
        var door = House();
        // With the first sister, tapping the door posts the locked sound and six bell events, one
        // for each bell, and the door keeps its identity rotation.
        TapOn(door);
        UnityHost.Seconds(1f);
        Assert.True(Posted("door_wood_locked"));
        Assert.Equal(6, Count("bell_"));
        Assert.Equal(Quaternion.identity, door.transform.localRotation);

        // The second sister opens the door directly. The test then checks that DoorOpened stays
        // false, so the melody flag is not set by this route.
        SisterSet.SetAmalie();
        TapOn(door);
        UnityHost.Seconds(2.1f);
        Assert.True(Posted("_01house_opening_door"));
        AssertAngle(new Vector3(0, -140, 0), door);
        Assert.False(BellManager.DoorOpened);
    }

    [Fact]
    public void J066_OpenedDoorIsRestoredOnLoad()
    {
        // Setting the flag before House builds the scene shows the opened state is applied when
        // the scene wakes, without playing the opening sound.
        BellManager.DoorOpened = true;
        var door = House();
        AssertAngle(new Vector3(0, -140, 0), door);
        Assert.False(door.coll.enabled);
        Assert.All(bells, b => Assert.True(b.solved));
        Assert.False(Posted("_01house_opening_door"));
    }

    // ---------- J067 rope ----------

    SplineText Text(string name, Spline spline)
    {
        var text = In<SplineText>(name);
        // A TextMeshPro is added and given text, so the tests can read the text's visibility
        // values and check later that the component gets disabled.
        text.textMeshPro = text.gameObject.AddComponent<TMPro.TextMeshPro>();
        text.textMeshPro.text = "TEXT ON A ROPE";
        text.spline = spline;
        return text;
    }

    HouseRope Rope(out BoxCollider click)
    {
        var rope = In<HouseRope>("rope");
        rope.verticalCam = Rig();
        // Three Rigidbody2D joints are stacked at y 3, 2 and 1. They start kinematic and are
        // expected to turn dynamic when the rope falls.
        rope.joints = Enumerable.Range(0, 3).Select(i => In<Rigidbody2D>("joint" + i, new Vector3(0, 3 - i, 0)).transform).ToArray();
        click = Box("rope click", new Vector3(0, 2, 0), 0.5f, 2);
        // The rope is tapped through this separate collider, which the fall is expected to
        // disable.
        rope.clickCollider = new Collider[] { click };
        // The rope itself is passed as the text's Spline, so the text follows the rope's shape.
        rope.text = Text("rope text", rope);
        Wake();
        return rope;
    }

    [Fact]
    public void J067_TappedRopeFallsAndShowsItsText()
    {
        var rope = Rope(out var click);
        // bVis starts at 0 and is expected to reach 1 within 1.2 s of the tap.
        Assert.Equal(0f, rope.text.bVis);
        Assert.All(rope.joints, j => Assert.True(j.GetComponent<Rigidbody2D>().isKinematic));

        TapOn(click);
        Assert.True(HouseRope.HasFallen && Posted("_01basement_rope_fall"));
        Assert.False(click.enabled);
        Assert.All(rope.joints, j => Assert.False(j.GetComponent<Rigidbody2D>().isKinematic));
        UnityHost.Seconds(1.2f);
        Assert.Equal(1f, rope.text.bVis, 3);
        Assert.Equal(-5f, rope.verticalCam.transform.localPosition.y, 2);

        HouseRope.HasFallen = false;
        SaveSystem.Load();
        Assert.True(HouseRope.HasFallen);
    }

    [Fact]
    public void J067_FallenRopeHidesItsTextOnceTheTextsAreSolved()
    {
        HouseRope.HasFallen = true;
        var rope = Rope(out var click);
        Assert.False(click.enabled);
        // When the room is built with HasFallen already set, the first joint is posed at 177°
        // about z and the text is fully visible at once, with no fall played.
        Assert.Equal(177f, rope.joints[0].localEulerAngles.z, 2);
        Assert.Equal(1f, rope.text.visiblity);

        // the room is left and entered again after the texts were solved
        scene.SetActive(false);
        SolvedTexts.Solved = true;
        scene.SetActive(true);
        Assert.Equal(0f, rope.text.visiblity);
        Assert.False(rope.text.textMeshPro.enabled);
    }

    // ---------- J068 lizard ----------

    SimplePath Path(string name, params Vector3[] points)
    {
        var path = In<SimplePath>(name);
        // Each point becomes a child transform named after the path plus its index, in the given
        // order.
        path.joints = points.Select((p, i) => Obj(name + i, p).transform).ToArray();
        return path;
    }

    HuntTheLizzard Lizard()
    {
        var hunt = In<HuntTheLizzard>("hunt");
        hunt.swipeCam = Rig();
        hunt.lizzard = In<SpriteRenderer>("lizard").transform;
        hunt.cageAnimator = In<Animator>("cage anim");
        hunt.hideSpline = Path("hide", new Vector3(-4, -2, 0), new Vector3(-3, -1.5f, 0), new Vector3(-2, -2, 0));
        hunt.textSpline = Path("footprints", new Vector3(-1, -2, 0), new Vector3(0.5f, -2.2f, 0), new Vector3(2, -2, 0));
        hunt.footSteps = In<AnimateFootSteps>("footsteps");
        hunt.footSteps.text = Text("footsteps text", hunt.textSpline);
        var mesh = In<MeshFilter>("footsteps mesh").gameObject;
        mesh.AddComponent<MeshRenderer>();
        (hunt.footSteps.mesh = mesh.AddComponent<SplineMesh>()).spline = hunt.textSpline;
        hunt.vaseA = Obj("vaseA", new Vector3(-4, 0, 0)).transform;
        hunt.vaseB = Obj("vaseB", new Vector3(0, 1, 0)).transform;
        hunt.cageEntry = Obj("cage entry", new Vector3(3, -2, 0)).transform;
        hunt.cage = Obj("cage", new Vector3(3.5f, -2.5f, 0)).transform;
        hunt.anim = In<LizardAnim>("lizard anim");
        hunt.anim.lizzardRenderer = hunt.lizzard.GetComponent<SpriteRenderer>();
        hunt.anim.runCycle = new[] { Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) };
        // The trapped sprite is a separate 1×1 slice of the run-cycle texture, so Assert.Same can
        // tell it apart from the run sprite.
        hunt.anim.trapped = Sprite.Create(hunt.anim.runCycle[0].texture, new Rect(0, 0, 1, 1), Vector2.zero);
        scene.SetActive(true);
        // Three frames instead of one let the hunt settle before the vases are moved.
        UnityHost.Frame(3);
        return hunt;
    }

    [Fact]
    public void J068_VaseAThenVaseBTrapsTheLizard()
    {
        var hunt = Lizard();
        // vase B first does not wake the lizard
        hunt.vaseB.position += Vector3.right;
        UnityHost.Seconds(1f);
        Assert.False(Posted("_01basement_lizard_footstep_start"));

        // Moving vase A starts the cut-scene on the next frame. Within a second the lizard is
        // hidden again and the cut-scene has ended.
        hunt.vaseA.position += Vector3.right;
        UnityHost.Frame();
        Assert.True(CutScene.IsPlaying);
        UnityHost.Seconds(1f);
        Assert.Equal(HuntTheLizzard.LizzardState.HiddenAgain, hunt.state);
        Assert.False(CutScene.IsPlaying);

        // This moves vase B back to its start, undoing the earlier shift. Four seconds later the
        // lizard is in the cage and shows the trapped sprite.
        hunt.vaseB.position += Vector3.left;
        UnityHost.Seconds(4f);
        Assert.True(HuntTheLizzard.Trapped && Posted("_01basement_cage_closing"));
        Assert.True(Vector3.Distance(hunt.lizzard.position, hunt.cage.position) < 0.05f);
        Assert.Same(hunt.anim.trapped, hunt.anim.lizzardRenderer.sprite);
        Assert.True(hunt.footSteps.text.bVis >= 1f);
        Assert.Equal(-5f, hunt.swipeCam.transform.localPosition.y, 2);

        HuntTheLizzard.Trapped = false;
        SaveSystem.Load();
        Assert.True(HuntTheLizzard.Trapped);
    }

    // ---------- J069 hanging barrel ----------

    BarrelCrash Barrel(out PhysicsBottomSound bottom, out TreasureFall fall)
    {
        var crash = In<BarrelCrash>("barrel crash");
        crash.verticalCam = Rig();
        // One box serves both as the tapped barrel transform and as its tap collider.
        crash.barrel = (crash.tapCollider = Box("barrel", Vector3.zero)).transform;
        crash.turnBarrel = Obj("turn").transform;
        // Both curves are flat at 1, so any scaling they apply stays constant.
        crash.xz = crash.y = AnimationCurve.Linear(0, 1, 1, 1);
        crash.animator = In<Animator>("barrel anim");
        crash.ropeEnd = Obj("rope end").transform;
        // barrelA and barrelB share one Rigidbody2D. The same pairing is used for piece1 and
        // piece2 below.
        crash.barrelA = crash.barrelB = In<Rigidbody2D>("barrels", new Vector3(0, 5, 0));
        (crash.spline = In<SimplePath>("barrel rope")).joints = new Transform[0];
        crash.piece1 = crash.piece2 = In<Rigidbody>("pieces", new Vector3(8, 0, 0));
        crash.animBottom = Obj("anim bottom");
        crash.treasure = Obj("treasure").transform;
        // Zero end poses and zero rope joints keep the crash from needing more scene objects.
        crash.endPoses = new BarrelCrash.EndPose[0];
        // The floor's top is at y -3.5. Its only visible role in these tests is to catch the
        // physics bottom.
        Box("floor", new Vector3(0, -4, 0), 10, 1);

        fall = crash.treasureFall = In<TreasureFall>("treasure fall");
        fall.lizard = (fall.lizardSprite = In<SpriteRenderer>("falling lizard", new Vector3(-6, 0, 0))).transform;
        fall.paper2D = Box("paper clock", new Vector3(-8, 3, 0)).transform;
        // The paper clock's collider starts off. The tests assert it is enabled once the cut-scene
        // is done or the state is restored.
        fall.paper2D.GetComponent<Collider>().enabled = false;
        fall.lizardGoal = Obj("lizard goal", new Vector3(-6, -3, 0)).transform;
        // A flat zero curve gives the lizard's fall no offset along the curve.
        fall.lizardFallCurve = AnimationCurve.Linear(0, 0, 1, 0);
        fall.clockRenderers = new[] { In<SpriteRenderer>("clock sprite") };
        fall.clockMR = In<MeshRenderer>("clock mesh");
        fall.tint = Color.gray;
        fall.fallAnim = In<LizardAnimFall>("lizard fall anim");
        fall.fallAnim.lizardSprite = fall.lizardSprite; fall.fallAnim.fallOne = fall.fallAnim.fallTwo = new Sprite[0];
        fall.minHand = Obj("minute hand");
        // The minute hand's sound starts disabled. The tests expect it enabled after the
        // cut-scene, or after the scene is switched off mid-fall.
        fall.minHand.AddComponent<ClockHandAnimationSound>().enabled = false;

        crash.clock = Obj("clock");
        var hands = crash.clock.AddComponent<ClockHandles>();
        hands.clock = crash.clock.AddComponent<Clock>();
        crash.clock.AddComponent<SetClockTime>();
        hands.hourHandle = new ClockHandles.Handle { transform = Obj("hour").transform };
        hands.minuteHandle = new ClockHandles.Handle { transform = fall.minHand.transform };

        crash.physicsBottom = Box("physics bottom", new Vector3(0, -1.5f, 0), 0.5f, 0.5f).gameObject;
        // The bottom starts inactive, with a Rigidbody. Opened at y -1.5 with a 0.5 height, it
        // drops 1.75 units onto the floor.
        crash.physicsBottom.SetActive(false);
        crash.physicsBottom.AddComponent<Rigidbody>();
        bottom = crash.physicsBottom.AddComponent<PhysicsBottomSound>();
        bottom.treasureFall = fall;
        (bottom.uiClockTrigger = Box("ui clock trigger", new Vector3(8, 3, 0))).enabled = false;
        bottom.clockAnimator = In<Animator>("paper clock anim");
        bottom.anim = new AnimationClip();
        Wake();
        return crash;
    }

    [Fact]
    public void J069_FortyTapsBurstTheBarrelAndDropThePaperClock()
    {
        var crash = Barrel(out var bottom, out var fall);
        // 39 taps leave the barrel shut. Every tap posts barrel_empty, and three of them also post
        // barrel_break.
        for (int i = 0; i < 39; i++) TapOn(crash.barrel);
        Assert.Equal(39, Count("_01basement_barrel_empty"));
        Assert.Equal(3, Count("_01basement_barrel_break"));
        Assert.False(BarrelCrash.OpenBottom);

        // The 40th tap opens the bottom, hides the animated bottom and starts the cut-scene.
        TapOn(crash.barrel);
        Assert.True(BarrelCrash.OpenBottom && Posted("event_chimes"));
        Assert.False(crash.animBottom.activeSelf);
        Assert.True(CutScene.IsPlaying);

        // the bottom hits the floor: the lizard falls, the cut-scene runs, then the paper clock can be used
        UnityHost.Seconds(1f);
        Assert.True(Posted("_01well_chest_lever_impact"));
        Assert.Same(fall.lizardGoal, fall.lizard.parent);
        Assert.True(bottom.uiClockTrigger.enabled);
        Assert.Equal(-5f, crash.verticalCam.transform.localPosition.y, 2);
        UnityHost.Seconds(3f);
        Assert.False(CutScene.IsPlaying);
        Assert.True(Enabled(fall.paper2D.gameObject));
        Assert.True(fall.minHand.GetComponent<ClockHandAnimationSound>().enabled);

        BarrelCrash.OpenBottom = false;
        SaveSystem.Load();
        Assert.True(BarrelCrash.OpenBottom);
    }

    [Fact]
    public void J069_TheCutSceneEndsWhenTheBasementIsSwitchedOffDuringIt()
    {
        var crash = Barrel(out var bottom, out var fall);
        for (int i = 0; i < 40; i++) TapOn(crash.barrel);
        // Deactivating the scene during the fall still ends the cut-scene. On reactivation the
        // paper clock and minute-hand sound are already on.
        scene.SetActive(false); // while the paper clock falls
        UnityHost.Seconds(2f);
        Assert.False(CutScene.IsPlaying);
        scene.SetActive(true);
        Assert.True(Enabled(fall.paper2D.gameObject) && fall.minHand.GetComponent<ClockHandAnimationSound>().enabled);
        UnityHost.Seconds(0.8f); // the bottom has hit the floor; the clock's 3.5 s animation runs
        Assert.True(Posted("_01well_chest_lever_impact") && CutScene.IsPlaying);
        // The second deactivation comes during the 3.5 s clock animation. Four seconds later the
        // cut-scene is over and the clock animator is disabled.
        scene.SetActive(false);
        UnityHost.Seconds(4f);
        scene.SetActive(true);
        Assert.False(CutScene.IsPlaying);
        Assert.False(bottom.clockAnimator.enabled);
    }

    [Fact]
    public void J069_OpenedBarrelIsRestoredOnLoad()
    {
        BarrelCrash.OpenBottom = true;
        var crash = Barrel(out var bottom, out var fall);
        Assert.False(crash.animBottom.activeSelf);
        // On restore, the treasure is parented under the physics bottom, and both the Clock
        // component and the clock animator are off.
        Assert.Same(crash.physicsBottom.transform, crash.treasure.parent);
        Assert.True(Enabled(fall.paper2D.gameObject));
        Assert.True(bottom.uiClockTrigger.enabled);
        Assert.False(bottom.clockAnimator.enabled);
        Assert.False(crash.clock.GetComponent<Clock>().enabled);
    }

    // ---------- J070 three texts ----------

    [Fact]
    public void J070_ThirdTextLightsTheGlowsAndEndsTheSound()
    {
        var basement = In<BasementTextManager>("basement texts");
        basement.text1Glow = Obj("glow1", default, false); basement.text2Glow = Obj("glow2", default, false); basement.text3Glow = Obj("glow3", default, false);
        var texts = In<TextManager>("texts");
        texts.sound = Obj("sound", default, false);
        // time is 1, and the gen_positive check waits 1.1 s, just past it.
        texts.time = 1f;
        Wake();

        // Two calls to each manager are not enough. Neither the first glow nor the sound is active
        // after them.
        for (int i = 0; i < 2; i++) { basement.AddInt(); texts.AddInt(); }
        UnityHost.Frame();
        Assert.False(basement.text1Glow.activeSelf);
        Assert.False(texts.sound.activeSelf);

        basement.AddInt(); texts.AddInt();
        UnityHost.Frame();
        Assert.True(basement.text3Glow.activeSelf);
        Assert.True(texts.sound.activeSelf);
        UnityHost.Seconds(1.1f);
        Assert.Equal(1, Count("gen_positive"));
        // This relies on Unity's overloaded == treating destroyed objects as null. It checks that
        // both the sound object and the TextManager were destroyed.
        Assert.True(texts.sound == null && texts == null);
    }

    // ---------- J071 older barrel ----------

    BarrelManager OldBarrel(ClickBarrel.Barrel type, out ClickBarrel click)
    {
        MainCamera();
        var man = In<BarrelManager>("barrel manager");
        click = Box("old barrel", Vector3.zero).gameObject.AddComponent<ClickBarrel>();
        click.barMan = man; click.barrel = type;
        man.barrel = click.gameObject;
        man.barrel1 = Obj("stage1");
        // Only stage1 starts active. The stages are swapped one for another as the tap count
        // grows.
        man.barrel2 = Obj("stage2", default, false); man.barrel3 = Obj("stage3", default, false);
        man.barrel4 = Obj("stage4", default, false); man.barrel5 = Obj("stage5", default, false);
        Wake();
        return man;
    }

    [Fact]
    public void J071_TwentyTapsCrackTheOldBarrelStageByStage()
    {
        var man = OldBarrel(ClickBarrel.Barrel.Barrel1, out var click);
        TapOn(click);
        // Tap counts traced: tap 1 shows stage2, tap 5 stage3, tap 11 stage4, and tap 20 stage5
        // with gen_positive and the barrel's collider off. Each of the 20 taps posts
        // intr_press_ama.
        Assert.True(man.barrel2.activeSelf);
        Assert.False(man.barrel1.activeSelf);
        for (int i = 1; i < 5; i++) TapOn(click);
        Assert.True(man.barrel3.activeSelf);
        for (int i = 5; i < 11; i++) TapOn(click);
        Assert.True(man.barrel4.activeSelf);
        Assert.False(Posted("gen_positive"));
        for (int i = 11; i < 20; i++) TapOn(click);
        Assert.True(man.barrel5.activeSelf && !man.barrel4.activeSelf && Posted("gen_positive"));
        Assert.False(Enabled(click.gameObject));
        Assert.Equal(20, Count("intr_press_ama"));
    }

    [Fact]
    public void J071_AWrongBarrelStartsTheTapsAgain()
    {
        var man = OldBarrel(ClickBarrel.Barrel.Barrel1, out var click);
        // The other barrel's type is left at its field default, making it the wrong barrel. One
        // tap on it before the 20 right taps still lets them finish the puzzle.
        var wrong = Box("other barrel", new Vector3(3, 0, 0)).gameObject.AddComponent<ClickBarrel>();
        wrong.barMan = man;
        TapOn(wrong);
        for (int i = 0; i < 20; i++) TapOn(click);
        Assert.True(man.barrel5.activeSelf && Posted("gen_positive"));
    }

    // ---------- J072 clock-shop gears (the gear that traps the raven is in PuzzleTests) ----------

    // Drags the finger around the object's screen point, counter-clockwise for to > from (degrees from +x).
    static void Turn(Component around, float from, float to, float radius = 100f)
    {
        Vector2 center = ScreenOf(around.transform.position);
        // Angle a in degrees maps to the point radius pixels from center, in direction (cos a, sin
        // a). For example, Turn(gear, 90, 140) starts straight above the centre and ends 50°
        // counter-clockwise from there.
        System.Func<float, Vector2> at = a => center + new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)) * radius;
        UnityHost.Mouse(at(from));
        UnityHost.Button(true);
        // Samples 21 points from from to to, with a frame after each move. The step per frame is
        // (to - from) / 20, for example 38° when turning 760°.
        for (int i = 0; i <= 20; i++)
        {
            UnityHost.Mouse(at(Mathf.Lerp(from, to, i / 20f)));
            UnityHost.Frame();
        }
        UnityHost.Button(false);
        UnityHost.Frame();
    }

    T Gear<T>() where T : Component
    {
        MainCamera();
        // A 3×3 box at the origin gives the drag circle of radius 100 px a collider to start on.
        return Box(typeof(T).Name, Vector3.zero, 3, 3).gameObject.AddComponent<T>();
    }

    [Fact]
    public void J072_GearTurnsItsLinkedWheelBackAndSnaps()
    {
        var gear = Gear<RotateClockCogwheel>();
        gear.left = true;
        gear.cogWheel = Obj("linked gear");
        Wake();
        Turn(gear, 90, 140);
        Assert.True(Posted("mc_gear_drag_start") && Posted("mc_gear_drag_stop"));
        // The 50° counter-clockwise drag leaves the linked wheel at 310°, that is -50°, turned the
        // opposite way. After a further 0.3 s the dragged gear itself sits at 54°.
        Assert.Equal(310f, gear.cogWheel.transform.eulerAngles.z, 1);
        // Checks that a drag_speed RTPC was set on the gear's own object.
        Assert.True(AkSoundEngine.ObjectRTPCs[gear.gameObject].ContainsKey("drag_speed"));
        UnityHost.Seconds(0.3f);
        Assert.Equal(54f, gear.transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void J072_MagnetFollowsTheFingerWithItsSounds()
    {
        var magnet = Gear<DragMagnet>();
        Wake();
        Turn(magnet, 0, 90);
        Assert.True(Posted("mc_magnet_drag_start") && Posted("mc_magnet_drag_stop"));
        Assert.Equal(3f, magnet.transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void J072_GearTurnedTheWrongWayDoesNotCount()
    {
        var gear = Gear<RotateCogwheelRight>();
        gear.cogWheel = Obj("cogwheel"); gear.onlyGearLeft = true;
        gear.clockMan = In<ClockShopClockManager>("clock manager");
        Wake();
        // 760° is turned counter-clockwise in 38° steps. The gear's angle passes 720, yet with
        // onlyGearLeft set, didGear stays false.
        Turn(gear, 90, 90 + 760);
        Assert.True(gear.angle > 720);
        Assert.False(gear.clockMan.didGear);
    }

    // ---------- J074 night note close-up ----------

    ZoomInRoom Zoom()
    {
        // The camera starts at z -10, the same spot as fromAnchor. toAnchor is 6 units nearer, in
        // front of the note.
        var zoom = In<ZoomInRoom>("camera", new Vector3(0, 0, -10));
        zoom.fromAnchor = Obj("from", new Vector3(0, 0, -10)); zoom.toAnchor = Obj("to", new Vector3(2, 1, -4));
        zoom.noteCol = Box("note", new Vector3(2, 1, 0)).gameObject;
        zoom.noteCol.GetComponent<Collider>().enabled = false;
        scene.SetActive(true);
        // Half a second gives the zoom time to reach the note before the tests compare positions.
        UnityHost.Seconds(0.5f);
        return zoom;
    }

    [Fact]
    public void J074_AmalieZoomsToTheNoteAndBack()
    {
        SisterSet.SetAmalie();
        var zoom = Zoom();
        Assert.Equal(zoom.toAnchor.transform.position, zoom.transform.position);
        Assert.True(Enabled(zoom.noteCol));

        // the note's tap zooms out
        zoom.ZoomOut();
        // ZoomOut is called directly rather than by tapping the note. After 0.3 s the camera is
        // back at fromAnchor.
        UnityHost.Seconds(0.3f);
        Assert.True(Posted("world_zoom_movement"));
        Assert.Equal(zoom.fromAnchor.transform.position, zoom.transform.position);
    }

    [Fact]
    public void J074_NoZoomOnceTheRavenIsTrapped()
    {
        SisterSet.SetAmalie();
        // With the raven already trapped, the camera stays at fromAnchor and the note collider
        // stays off.
        ClockShopClockManager.SuckedInRaven = true;
        var zoom = Zoom();
        Assert.Equal(zoom.fromAnchor.transform.position, zoom.transform.position);
        Assert.False(Enabled(zoom.noteCol));
    }

    // ---------- J076 post the letter ----------

    ClickPostBox PostBox(out ClickLetter letter)
    {
        var box = Box("post box", Vector3.zero).gameObject.AddComponent<ClickPostBox>();
        box.vCam = Rig().gameObject;
        (box.reciept = Obj("receipt", default, false)).AddComponent<Animator>();
        box.topHatch = Obj("hatch", new Vector3(0, 0.5f, 0));
        box.envelopeIcon = Obj("envelope icon", default, false);
        box.localUIShow = Obj("letter to post", new Vector3(3, 0, 0), false).AddComponent<LocalUIShow>();
        box.letterInBoxPos = Obj("slot", new Vector3(0, 0.5f, 0)).transform;
        letter = Box("letter", new Vector3(-3, 0, 0)).gameObject.AddComponent<ClickLetter>();
        // The letter and the post box share one envelope icon, so the box's icon reflects the
        // letter being taken.
        letter.localUIShow = letter.gameObject.AddComponent<LocalUIShow>(); letter.envelopeIcon = box.envelopeIcon;
        Wake();
        return box;
    }

    [Fact]
    public void J076_TakenLetterIsPostedAndSaved()
    {
        var box = PostBox(out var letter);
        // without the letter the hatch only wiggles
        TapOn(box);
        Assert.True(Posted("touch_metal"));
        // The hatch tips to between 10° and 14.7° about x after 0.15 s, and is back at 0 by 0.45
        // s.
        UnityHost.Seconds(0.15f);
        Assert.InRange(box.topHatch.transform.eulerAngles.x, 10f, 14.7f);
        UnityHost.Seconds(0.3f);
        Assert.Equal(0f, box.topHatch.transform.eulerAngles.x, 1);

        TapOn(letter);
        UnityHost.Seconds(0.6f);
        // The tap at screen point (100, 100) hits neither object. GotEnvelope and the icon are
        // asserted only after this tap.
        UnityHost.Tap(new Vector2(100, 100));
        Assert.True(ClickPostBox.GotEnvelope);
        Assert.True(box.envelopeIcon.activeSelf);

        // Tapping the box with the envelope hides the icon and shows the letter close-up, not the
        // hatch wiggle.
        TapOn(box);
        Assert.False(box.envelopeIcon.activeSelf);
        Assert.True(box.localUIShow.gameObject.activeSelf);
        UnityHost.Seconds(0.6f);
        UnityHost.Tap(new Vector2(100, 100));
        UnityHost.Seconds(1.1f);
        Assert.False(box.localUIShow.gameObject.activeSelf);
        Assert.True(box.reciept.activeSelf);
        Assert.True(ClickPostBox.SendEnvelope);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.name == "parchment" && e.gameObject == box.gameObject);
        TapOn(box);
        // Two touch_metal events are counted: the wiggle before the letter and this final tap
        // after posting. The posting tap added none.
        Assert.Equal(2, Count("touch_metal"));

        ClickPostBox.SendEnvelope = ClickPostBox.GotEnvelope = false;
        SaveSystem.Load();
        Assert.True(ClickPostBox.SendEnvelope && ClickPostBox.GotEnvelope);
    }

    // ---------- J077 post-box combination lock ----------

    CombinationManager lockManager;
    /// <summary>
    /// Set by PostBoxLock and tapped by PressButton.
    /// </summary>
    ClickMailButton mailButton;

    TriggerCombination Reader(string name, Vector3 at)
    {
        var box = Box(name, at, 0.4f, 0.4f);
        // The reader is a trigger. It reports to the manager when the wheel's "right number"
        // collider overlaps it.
        box.isTrigger = true;
        var reader = box.gameObject.AddComponent<TriggerCombination>();
        // Reads lockManager, so PostBoxLock must assign the manager before making any dial or
        // reader.
        reader.combManO = lockManager.gameObject;
        return reader;
    }

    // A wheel whose right number is read a tenth of a turn counter-clockwise from where it starts.
    T Dial<T>(string name, Vector3 at) where T : Component
    {
        var dial = Box(name, at).gameObject;
        dial.tag = "SwipeBlock";
        Make("right number", at + new Vector3(0, 1.5f, 0), dial.transform).AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.2f);
        // The reader sits at the number's offset (0, 1.5) rotated 36° about z, which is (-0.88,
        // 1.21). One Roll of 36° brings the number onto it.
        var reader = Reader(name + " reader", at + Quaternion.Euler(0, 0, 36) * new Vector3(0, 1.5f, 0));
        var wheel = dial.AddComponent<T>();
        // Only CombinationWheel has a trigger field. A NumberWheel gets the reader without being
        // told about it.
        if (wheel is CombinationWheel w) w.trigger = reader.gameObject;
        return wheel;
    }

    // a drag up by 259.2 px turns a wheel by 36°
    static void Roll(Component dial) { var at = ScreenOf(dial.transform.position); UnityHost.Drag(at, at + new Vector2(0, 259.2f)); }

    /// <summary>
    /// Built by PostBoxLock and turned by SetRightCombination. Rolling first again takes it off its
    /// number.
    /// </summary>
    CombinationWheel first, second;
    NumberWheel numbers;
    RotateMailNeedle needle;

    void PostBoxLock()
    {
        MainCamera();
        lockManager = In<CombinationManager>("combination");
        lockManager.doorIdentifier = DoorIdentifier.PostBoxA;
        lockManager.win = Box("win", new Vector3(8, 4, 0)).gameObject;
        lockManager.win.GetComponent<Collider>().enabled = false;
        lockManager.key = Obj("key", default, false);
        lockManager.dragDoor = Box("post box door", new Vector3(0, -4, 0), 4, 1).gameObject.AddComponent<DragCalendarDoor>();
        lockManager.dragDoor.doorIdentifier = DoorIdentifier.PostBoxA;
        mailButton = lockManager.cmBut = Box("button", new Vector3(6, -3, 0)).gameObject.AddComponent<ClickMailButton>();
        mailButton.isButton = true; mailButton.combMan = lockManager;
        mailButton.buttonOn = Obj("button on"); mailButton.buttonOff = Obj("button off");

        first = Dial<CombinationWheel>("wheel1", new Vector3(-6, 0, 0));
        second = Dial<CombinationWheel>("wheel2", new Vector3(-3, 0, 0));
        numbers = Dial<NumberWheel>("wheel3", Vector3.zero);
        var needleBox = Box("needle", new Vector3(3, 0, 0), 2, 0.3f);
        // Shifting the center by 1 makes the needle reach from its pivot out to +2 in x. The tip
        // can then meet a reader 1.5 units out along 45°.
        needleBox.center = new Vector3(1, 0, 0);
        needle = needleBox.gameObject.AddComponent<RotateMailNeedle>();
        // The needle's reader is not stored. It sits at (3, 0) plus 1.5 units along 45°, about
        // (1.06, 1.06) from the pivot.
        Reader("needle reader", new Vector3(3, 0, 0) + Quaternion.Euler(0, 0, 45) * new Vector3(1.5f, 0, 0));
        Wake();
    }

    void SetRightCombination()
    {
        Roll(first); Roll(second); Roll(numbers);
        // Each wheel is rolled once by 36°, and the needle is dragged 45° counter-clockwise on a
        // 150 px circle. Then 0.5 s passes so the triggers register.
        Turn(needle, 0, 45, 150);
        UnityHost.Seconds(0.5f);
    }

    void PressButton() { TapOn(mailButton); UnityHost.Frame(); }

    [Fact]
    public void J077_RightCombinationAndButtonOpenThePostBox()
    {
        PostBoxLock();
        SetRightCombination();
        Assert.True(Posted("pb_metal_hands_start") && Posted("pb_metal_hands_stop"));
        PressButton();
        Assert.True(CombinationManager.DoorOpenA && Posted("pb_button_release_win"));
        // The manager is destroyed after opening, as Unity's == null shows. Its fields can still
        // be read.
        Assert.True(lockManager == null);
        Assert.True(lockManager.key.activeSelf);
        Assert.True(Enabled(lockManager.win));
        UnityHost.Seconds(2.1f);
        // Two seconds after the win, the post-box door has swung to 111° about y.
        Assert.Equal(111f, lockManager.dragDoor.transform.localEulerAngles.y, 1);

        CombinationManager.DoorOpenA = false;
        SaveSystem.Load();
        Assert.True(CombinationManager.DoorOpenA);
    }

    [Fact]
    public void J077_WheelTurnedOffItsNumberLocksTheButtonAgain()
    {
        PostBoxLock();
        SetRightCombination();
        // A second roll puts wheel1 72° from its start, off its reader. The same button then posts
        // the wrong sound.
        Roll(first);
        UnityHost.Seconds(0.5f);
        PressButton();
        Assert.True(Posted("pb_button_release_wrong"));
        Assert.False(CombinationManager.DoorOpenA || Posted("pb_button_release_win"));
        Assert.False(lockManager.key.activeSelf);
    }

    [Fact]
    public void J077_AnUnsetSecondPostBoxLeavesTheButtonLocked()
    {
        PostBoxLock();
        var other = In<CombinationManager>("combination B");
        other.doorIdentifier = DoorIdentifier.PostBoxB;
        // A second manager for PostBoxB is given a button but no wheels.
        other.cmBut = Obj("button B").AddComponent<ClickMailButton>();
        SetRightCombination();
        Roll(first);
        UnityHost.Seconds(0.5f);
        PressButton();
        var at = ScreenOf(first.transform.position);
        // The drag down undoes the extra roll and puts wheel1 back on its number. Without another
        // press, DoorOpenA stays false.
        UnityHost.Drag(at, at - new Vector2(0, 259.2f)); // back on its number, with no new press
        UnityHost.Seconds(0.5f);
        Assert.False(CombinationManager.DoorOpenA);
    }

    [Fact]
    public void J077_OpenedPostBoxIsRestoredOnLoad()
    {
        // Setting the flag before building shows the manager applies the opened state on wake: it
        // destroys itself, shows the key, enables the win collider and poses the door at 111°.
        CombinationManager.DoorOpenA = true;
        PostBoxLock();
        Assert.True(lockManager == null);
        Assert.True(lockManager.key.activeSelf);
        Assert.True(Enabled(lockManager.win));
        Assert.Equal(111f, lockManager.dragDoor.transform.localEulerAngles.y, 1);
    }
}
