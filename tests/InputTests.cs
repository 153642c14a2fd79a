/*
 * Input tests drive the game through UnityHost's mouse, key, tap and drag calls, then check what
 * the input code and the props report, mainly through AkSoundEngine's list of posted events,
 * object transforms and the log of Controll and UIManager events. A typical test builds props
 * inactive with Prop, wires their fields, wakes them with Wake and then taps, presses or drags at
 * screen points projected from world positions by the main camera. Listen hooks the static input
 * events into the per-test log, and Dispose unhooks them and resets the static flags tests set.
 * Static state carries over between tests because the assembly turns off parallel runs, so every
 * test depends on the constructor and Dispose clearing it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Input, camera & swiping (J027 is in CameraTests).
public class InputTests : GameTest
{
    /// <summary>
    /// Filled by the handlers Listen attaches, one entry per event in the order raised, so tests
    /// can compare whole sequences.
    /// </summary>
    readonly List<string> log = new List<string>();
    readonly Controll controll;

    /// <summary>
    /// Besides the base class setup, gives each test a new game's save, a main camera at z = -10
    /// and a Controll, and clears static flags another test could have left set.
    /// </summary>
    public InputTests()
    {
        SaveSystem.Load(true);
        HowTo.IsActive = false;
        TowerLadder.LadderMoving = RavenSpecks.VanishingAnim = false;
        // J024 checks that the sprite cursor hides the system cursor, so it must start visible.
        Cursor.visible = true;
        MainCamera();
        controll = Add<Controll>("Controll");
    }

    /// <summary>
    /// Static events outlive this instance; without the unhooking, a later test's input would also
    /// log into this test's list.
    /// </summary>
    public override void Dispose()
    {
        Controll.onTappedCollider -= Tapped; Controll.onTappedColliders2D -= Tapped2D; Controll.onTapUp -= TapUp;
        Controll.onSwipeStart -= SwipeStart; Controll.onSwipeStop -= SwipeStop; UIManager.onUITap -= UITap;
        UIManager.hits.Clear();
        // J021 and J026 set these flags; clearing them keeps later taps and swipes unblocked.
        CutScene.IsPlaying = TicketBooth.ZoomedIn = false;
        base.Dispose();
    }

    /// <summary>
    /// Only tests that read the log call this, so the others run without the handlers attached.
    /// </summary>
    void Listen()
    {
        Controll.onTappedCollider += Tapped; Controll.onTappedColliders2D += Tapped2D; Controll.onTapUp += TapUp;
        Controll.onSwipeStart += SwipeStart; Controll.onSwipeStop += SwipeStop; UIManager.onUITap += UITap;
    }
    void Tapped(Collider c, bool start) { log.Add((start ? "down " : "up ") + c.name); }
    /// <summary>
    /// Logs only the first collider of the array, which is enough for the single 2D collider in
    /// J021.
    /// </summary>
    void Tapped2D(Collider2D[] c, int n, bool start) { log.Add("2d " + c[0].name); }
    void TapUp() { log.Add("tapUp"); }
    void SwipeStart(Vector2 finger, Vector2 start) { log.Add("swipeStart"); }
    void SwipeStop() { log.Add("swipeStop"); }
    void UITap(bool down) { log.Add("ui " + down); }

    static void Frame(int n = 1) { UnityHost.Frame(n); }
    static void Seconds(float s) { UnityHost.Seconds(s); }
    /// <summary>
    /// Deactivated right after creation, so components added to it wait for activation before their
    /// Awake runs.
    /// </summary>
    static GameObject Asleep(string name, Transform parent = null) { var g = Make(name, default, parent); g.SetActive(false); return g; }
    static BoxCollider Box(string name, Vector3 position = default) { return Add<BoxCollider>(name, position); }

    // A tappable prop wired while asleep; Wake() activates it as the scene load does.
    static T Prop<T>(string name, Vector3 position = default) where T : Component
    {
        // The BoxCollider is added while the object is still active, and the component goes on
        // after deactivation, so the collider exists before that component's Awake.
        var box = Box(name, position);
        box.gameObject.SetActive(false);
        return box.gameObject.AddComponent<T>();
    }
    /// <summary>
    /// The extra frame lets Start run on the woken components before the test sends input.
    /// </summary>
    static void Wake(params Component[] cs) { foreach (var c in cs) c.gameObject.SetActive(true); Frame(); }
    static Transform[] Parts(int n) { return Enumerable.Range(0, n).Select(i => Make("part" + i).transform).ToArray(); }

    /// <summary>
    /// Checks all events posted so far in this test, whichever object posted them.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }
    /// <summary>
    /// Counts only events posted on the given component's GameObject, so two props posting the same
    /// event are told apart.
    /// </summary>
    static int Count(string name, Component on) { return AkSoundEngine.PostedEvents.Count(e => e.name == name && e.gameObject == on.gameObject); }
    static void TapAt(Vector3 world) { UnityHost.Tap(ScreenOf(world)); }
    /// <summary>
    /// The pointer moves first, then the button goes down and one frame runs, leaving the press
    /// held.
    /// </summary>
    static void Press(Vector3 world) { UnityHost.Mouse(ScreenOf(world)); UnityHost.Button(true); Frame(); }
    static void MoveTo(Vector2 screen, int frames = 1) { UnityHost.Mouse(screen); Frame(frames); }
    static void Release() { UnityHost.Button(false); Frame(); }
    /// <summary>
    /// The offset is in screen pixels from the projected world point, split over the given steps.
    /// </summary>
    static void DragBy(Vector3 world, Vector2 by, int steps = 10) { var s = ScreenOf(world); UnityHost.Drag(s, s + by, steps); }
    /// <summary>
    /// Shortest difference, so Angle(359, 1) is 2 rather than 358, which also covers Euler
    /// readbacks in 0..360 compared with negative targets.
    /// </summary>
    static float Angle(float euler, float expected) { return Mathf.Abs(Mathf.DeltaAngle(euler, expected)); }
    static bool Turned(Component c, Transform pose) { return Quaternion.Angle(c.transform.rotation, pose.rotation) < 0.5f; }

    [Fact]
    public void J021_TapReportsTheColliderOnDownThenUp()
    {
        Listen();
        Box("prop");
        Frame();
        // With the camera at z = -10 looking along +z, the world origin projects to the screen
        // centre, where the box sits.
        TapAt(Vector3.zero);
        Assert.Equal(new[] { "down prop", "up prop", "tapUp" }, log);
    }

    [Fact]
    public void J021_SwipeRaisesStartAndStopButNoTap()
    {
        Listen();
        Frame();
        // A 400 pixel horizontal drag with no collider under it counts as a swipe and raises no
        // tap events.
        UnityHost.Drag(new Vector2(500, 500), new Vector2(900, 500));
        Assert.Equal(new[] { "swipeStart", "swipeStop" }, log);
        Assert.True(Controll.SwipedALot);
    }

    [Fact]
    public void J021_CastOrderLayerBeatsNearerDefaultAnd2DIsReported()
    {
        Listen();
        Box("near", new Vector3(0, 0, -2));
        // The 2D collider is further away than the box at z = -2, yet its CastOrder0 layer wins;
        // both down and up arrive through the 2D event.
        Add<BoxCollider2D>("flat").gameObject.layer = LayerMask.NameToLayer("CastOrder0");
        Frame();
        TapAt(Vector3.zero);
        Assert.Equal(new[] { "2d flat", "2d flat", "tapUp" }, log);
    }

    [Fact]
    public void J021_CutSceneBlocksTapsAndSwipes()
    {
        Listen();
        Box("prop");
        Frame();
        // Set after the frame so the box is registered, then both a tap and a swipe must log
        // nothing.
        CutScene.IsPlaying = true;
        TapAt(Vector3.zero);
        UnityHost.Drag(new Vector2(500, 500), new Vector2(900, 500));
        Assert.Empty(log);
    }

    [Fact]
    public void J021_DragStartedOnASwipeBlockStaysATap()
    {
        Listen();
        // The SwipeBlock tag turns a 300 pixel drag into a press with a tapUp, with no swipe
        // events and no "up" for the box.
        Box("slider").gameObject.tag = "SwipeBlock";
        Frame();
        DragBy(Vector3.zero, new Vector2(300, 0));
        Assert.Equal(new[] { "down slider", "tapUp" }, log);
    }

    [Fact]
    public void J021_AVetoFromAnEarlierPressDoesNotBlockASwipeElsewhere()
    {
        Listen();
        // A negative min lets the lid slide left, the direction of the drag below.
        var lid = Prop<DragHorizontal>("lid");
        lid.min = -4;
        Wake(lid);
        Press(Vector3.zero);
        MoveTo(ScreenOf(Vector3.zero) + new Vector2(-16, 0)); // past the lid's 3 mm, short of a swipe: the lid vetoes swiping
        MoveTo(ScreenOf(Vector3.zero) + new Vector2(-200, 0));
        lid.gameObject.SetActive(false); // its room is switched off before the finger lifts
        Release();
        // Drops the first gesture's events so the assertion covers only the second drag, which
        // starts away from the lid.
        log.Clear();
        UnityHost.Drag(new Vector2(500, 900), new Vector2(900, 900));
        Assert.Equal(new[] { "swipeStart", "swipeStop" }, log);
    }

    [Fact]
    public void J022_TapUpColliderReactsOnlyToATapStartedOnIt()
    {
        // Both thresholds so high that the press-move-release below stays a tap in Controll's
        // eyes.
        controll.swipeActivationMillimeter = controll.swipeActivationTime = 1000f; // nothing turns into a swipe
        // A large floor behind everything gives the press at x = 2 a collider to start on.
        Box("floor", new Vector3(0, 0, 1)).size = new Vector3(10, 10, 1);
        var shopLock = Prop<ClockShopOpening>("lock");
        shopLock.shopDoor = Box("shopDoor", new Vector3(4, 3, 0));
        Wake(shopLock);

        // The press starts on the floor and ends over the lock, so the lock must not react.
        Press(new Vector3(2, 0, 0));
        MoveTo(ScreenOf(Vector3.zero));
        Release();
        Assert.False(Posted("door_wood_locked"));

        TapAt(Vector3.zero);
        Assert.True(Posted("door_wood_locked"));
    }

    [Fact]
    public void J022_TapDownAndTapCollidersReactOnThePress()
    {
        var bug = Prop<PostOfficeBug>("bug");
        bug.wings = Parts(2); bug.legsA = Parts(3); bug.legsB = Parts(3);
        // One transform fills all the bug's pose fields, enough for the press reaction the test
        // checks.
        bug.bugAngler = bug.windy = bug.posA = bug.posB = Make("angler").transform;
        bug.steerCurve = bug.steerRotCurve = new AnimationCurve();
        var cup = Prop<PhoneCheck>("cup", new Vector3(3, 0, 0));
        cup.eventPress = "cup_press";
        Wake(bug, cup);

        Press(Vector3.zero);
        // The bug turns its collider off on the press, before any release.
        Assert.False(bug.myCollider.enabled);
        Assert.True(Posted("cs_bug_move_start"));
        Release();

        // The cup posts its press event on the down, not on the release.
        Press(cup.transform.position);
        Assert.True(Posted("cup_press"));
        MoveTo(new Vector2(100, 100)); // released off the cup: its Phone is not built here
        Release();
    }

    [Fact]
    public void J023_UITapKeepsTheTapFromTheWorld()
    {
        Listen();
        Add<EventSystem>("EventSystem");
        // J025 maps a tap at (1440, 810) to viewport (0.75, 0.75), so the screen is 1920 by 1080
        // and (960, 540) is its centre, right over the box at the origin.
        var button = Add<Image>("pauseButton", default, Add<Canvas>("Canvas").transform);
        button.rectTransform.position = new Vector3(960, 540, 0);
        button.rectTransform.sizeDelta = new Vector2(200, 200);
        Box("prop");
        Frame();
        // Only the UI down and up are logged; the box under the button gets no tap.
        TapAt(Vector3.zero);
        Assert.Equal(new[] { "ui True", "ui False" }, log);
    }

    [Fact]
    public void J024_SpriteCursorFollowsAndSquashes()
    {
        // Orthographic, so the cursor's world position lands exactly on the projected point (2,
        // 1).
        Camera.main.orthographic = true;
        var go = Asleep("cursor");
        var rend = go.AddComponent<SpriteRenderer>();
        var cursor = go.AddComponent<MouseCursor>();
        cursor.cam = Camera.main;
        go.SetActive(true);
        MoveTo(ScreenOf(new Vector3(2, 1, 0)));
        Assert.False(Cursor.visible);
        Assert.Equal(2f, cursor.transform.position.x, 2);
        Assert.Equal(1f, cursor.transform.position.y, 2);

        // A held button squashes the cursor to 1.02 by 0.98; releasing restores unit scale.
        UnityHost.Button(true);
        Frame();
        Assert.Equal(1.02f, cursor.transform.localScale.x, 3);
        Assert.Equal(0.98f, cursor.transform.localScale.y, 3);
        Release();
        Assert.Equal(Vector3.one, cursor.transform.localScale);

        MouseCursor.ToggleCursor();
        Assert.False(rend.enabled);
        // The C key brings the hidden cursor back only because the run claims to be in the editor.
        Application.isEditor = true;
        UnityHost.PressKey(KeyCode.C);
        Assert.True(rend.enabled);
    }

    [Fact]
    public void J025_TapShowsARingAtTheFingerLitByTheRoom()
    {
        var go = Asleep("EffectCam");
        var effect = go.AddComponent<EffectCam>();
        effect.cam = go.AddComponent<Camera>();
        effect.cam.orthographic = true;
        var circles = go.AddComponent<TapCircles>();
        circles.effectCam = effect;
        Wake(circles);
        // Set after waking, so the ring spawned by the next tap takes this z rotation.
        TapCircles.LightAngle = 55;

        // 1440 by 810 is three quarters of each screen axis, matching the viewport point the ring
        // is checked against.
        UnityHost.Tap(new Vector2(1440, 810));
        // Single fails unless exactly one ring child is active after one tap.
        var ring = circles.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
        Assert.Equal(effect.GetPosition(new Vector2(0.75f, 0.75f), 2), ring.localPosition);
        Assert.Equal(55f, ring.localEulerAngles.z, 1);

        // By 0.4 s every ring has gone inactive again.
        Seconds(0.4f);
        Assert.DoesNotContain(circles.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
    }

    MoveCameraSwipe HubRig(out Clock clock)
    {
        // Hub and clock are active from the start; only the camera rig is wired asleep and woken
        // with both references set.
        var hub = Add<Hub01>("Hub01");
        clock = Add<Clock>("HubClock");
        var turn = Asleep("CameraRig").AddComponent<MoveCameraSwipe>();
        turn.hub = hub; turn.clock = clock;
        Wake(turn);
        return turn;
    }

    [Fact]
    public void J026_SwipeTurnsHubAQuarterAndSaves()
    {
        MainMenu.Load = true;
        var turn = HubRig(out var clock);
        // A 400 pixel leftward drag turns the hub by one quarter.
        UnityHost.Drag(new Vector2(1200, 500), new Vector2(800, 500));
        Seconds(2f);

        Assert.Equal(90f, clock.minuteAngle, 1);
        Assert.Equal(90f, turn.transform.localEulerAngles.y, 1);
        Assert.Equal(1, Hub01.FacingDir);
        // Clearing the static and loading again proves the 1 came from the saved game, not a
        // leftover.
        Hub01.FacingDir = 0;
        SaveSystem.Load();
        Assert.Equal(1, Hub01.FacingDir);
    }

    [Fact]
    public void J026_RestoredFacingHeldInTicketBooth()
    {
        // Set before the rig wakes, so waking shows the restored facing of 180 degrees on clock
        // and rig.
        Hub01.FacingDir = 2;
        var turn = HubRig(out var clock);
        // While zoomed into the ticket booth the same swipe that turns the hub in J026 leaves the
        // facing at 2.
        TicketBooth.ZoomedIn = true;
        UnityHost.Drag(new Vector2(1200, 500), new Vector2(800, 500));
        Seconds(2f);
        Assert.Equal(180f, clock.minuteAngle, 1);
        Assert.Equal(180f, turn.transform.localEulerAngles.y, 1);
        Assert.Equal(2, Hub01.FacingDir);
    }

    SwipeLakeGrav Lake(float y = 0)
    {
        var lake = Add<SwipeLakeGrav>("LakeCamera", new Vector3(0, y, 0));
        // A 0..10 range with 0.01 per pixel, so a 1000 pixel drag covers the whole range.
        lake.min = 0; lake.max = 10;
        lake.moveMultiplier = lake.swipeMultiplier = 0.01f;
        lake.swipeThreshold = 0.5f;
        lake.swipeCurveUp = AnimationCurve.Linear(0, 0, 1, 1);
        return lake;
    }

    [Fact]
    public void J028_DiveCameraFollowsFingerClamped()
    {
        var lake = Lake();
        Frame();
        // The underwater ambience starts on the first frame.
        Assert.True(Posted("amb_underwater"));
        Assert.False(lake.ButtonVisible);

        // Dragging the finger down moves the camera up; 1000 pixels times 0.01 gives 10, the max,
        // and percentage 1.
        UnityHost.Drag(new Vector2(960, 1000), new Vector2(960, 0));
        Assert.Equal(10f, lake.transform.position.y, 3);
        Assert.Equal(1f, AkSoundEngine.ObjectRTPCs[lake.gameObject]["percentage"], 3);
        Assert.True(lake.ButtonVisible);
    }

    [Fact]
    public void J028_FlickGlidesOnAfterRelease()
    {
        var lake = Lake();
        Frame();
        // The press at 600 and a move to 500 is 100 pixels, which gives y = 1 at 0.01 per pixel.
        UnityHost.Mouse(new Vector2(960, 600));
        UnityHost.Button(true);
        Frame();
        MoveTo(new Vector2(960, 500));
        Assert.Equal(1f, lake.transform.position.y, 3);
        // The pointer moves another 100 pixels on the release frame; that last motion carries the
        // camera on to y = 2 within 1.2 s.
        UnityHost.Mouse(new Vector2(960, 400));
        Release();
        Seconds(1.2f);
        Assert.Equal(2f, lake.transform.position.y, 2);
    }

    [Fact]
    public void J029_OldVerticalCameraIsClampedAndCanBeHeld()
    {
        var cam = Add<SwipeVertical>("Camera");
        cam.max = 5; cam.moveMultiplier = 0.01f;
        Frame();
        // While held, an 800 pixel drag leaves the camera at 0; after RemoveInt the same drag
        // stops at max 5 instead of 8.
        cam.AddInt();
        UnityHost.Drag(new Vector2(960, 900), new Vector2(960, 100));
        Assert.Equal(0f, cam.transform.position.y, 3);

        cam.RemoveInt();
        UnityHost.Drag(new Vector2(960, 900), new Vector2(960, 100));
        Assert.Equal(5f, cam.transform.position.y, 3);
    }

    UIItemDisplay Display()
    {
        // Built under a Canvas and woken only after its fields are set.
        var go = Asleep("UIItemDisplay", Add<Canvas>("Canvas").transform);
        var display = go.AddComponent<UIItemDisplay>();
        display.animObject = Make("anim", default, go.transform).AddComponent<RectTransform>();
        display.image = Add<Image>("itemImage", default, display.animObject);
        display.button = Add<NonDrawingGraphic>("itemButton", default, display.animObject);
        display.bg = Add<Image>("bg", default, go.transform).gameObject;
        go.SetActive(true);
        return display;
    }

    static T Poses<T>(T item, FadeGroup hide) where T : UIItem
    {
        item.soundID = "paper_pickup";
        item.hideThis = hide;
        // The in pose puts the item at y = 50, the value the display tests read back from
        // anchoredPosition.
        item.InPose = new UIItem.ItemPose { pos = new Vector2(0, 50), scale = 1 };
        item.OutPose = new UIItem.ItemPose { pos = new Vector2(0, -600), rot = 30, scale = 0.2f };
        return item;
    }

    [Fact]
    public void J030_PropShowsItemAndTapPutsItBack()
    {
        var display = Display();
        var prop = Prop<ClickAndShowUIItem>("letter");
        var sprite = Add<SpriteRenderer>("letterSprite", default, prop.transform);
        // The FadeGroup on the prop is what fades the prop's sprite while the item is shown.
        prop.uiItem = Poses(new UIItemDisplay.Item(), prop.gameObject.AddComponent<FadeGroup>());
        Wake(prop);

        TapAt(Vector3.zero);
        Seconds(0.6f);
        Assert.True(UIItemDisplay.IsVisible);
        Assert.True(display.image.gameObject.activeSelf && display.bg.activeSelf);
        Assert.True(Posted("paper_pickup"));
        Assert.Equal(50f, display.animObject.anchoredPosition.y, 2);
        // The prop's sprite is faded out while its item is shown and back to 1 after the put back.
        Assert.Equal(0f, sprite.color.a, 2);

        // A tap away from the item at (100, 100) puts it back.
        UnityHost.Tap(new Vector2(100, 100));
        Seconds(0.4f);
        Assert.True(Posted("gen_put_back"));
        Assert.False(UIItemDisplay.IsVisible);
        Assert.False(display.image.gameObject.activeSelf || display.bg.activeSelf);
        Assert.Equal(1f, sprite.color.a, 2);
    }

    [Fact]
    public void J030_WorldTapsAreOffWhileAnItemIsShown()
    {
        Display();
        var prop = Prop<ClickAndShowUIItem>("letter");
        prop.uiItem = Poses(new UIItemDisplay.Item(), prop.gameObject.AddComponent<FadeGroup>());
        var bell = Prop<TapToPlaySound>("bell", new Vector3(3, 0, 0));
        bell.sound = "bell";
        Wake(prop, bell);

        TapAt(Vector3.zero);
        Seconds(0.6f);
        // The bell tap during display posts nothing; after 0.4 s more the display is closed and
        // the same tap rings it.
        TapAt(bell.transform.position);
        Assert.False(Posted("bell"));

        Seconds(0.4f);
        TapAt(bell.transform.position);
        Assert.True(Posted("bell"));
    }

    [Fact]
    public void J030_PaperShowsItsComplexItemOnTapUp()
    {
        var display = Display();
        var prefab = UnityHost.Prefab("paperView");
        // The page's scale of 300 by 400 is what the display's button takes as its size.
        Make("page", default, prefab.transform).transform.localScale = new Vector3(300, 400, 1);
        var paper = Prop<DragPaper>("paper");
        paper.item = Poses(new UIItemDisplay.Complex_UIItem { prefab = prefab }, paper.gameObject.AddComponent<FadeGroup>());
        Wake(paper);

        TapAt(Vector3.zero);
        Seconds(0.6f);
        Assert.True(UIItemDisplay.IsVisible);
        // The complex item's prefab is instanced under the display's animated object and active
        // there.
        Assert.Equal(display.animObject, paper.item.instance.transform.parent);
        Assert.True(paper.item.instance.activeInHierarchy);
        Assert.Equal(new Vector2(300, 400), display.button.rectTransform.sizeDelta);
    }

    [Fact]
    public void J030_ItemsWithoutAHideGroupShowAndGoBack()
    {
        var display = Display();
        var prefab = UnityHost.Prefab("paperView");
        Make("page", default, prefab.transform);
        var letter = Prop<ClickAndShowUIItem>("letter");
        // A null hide group must not stop either item kind from showing and going back.
        letter.uiItem = Poses(new UIItemDisplay.Item(), null);
        var paper = Prop<DragPaper>("paper", new Vector3(3, 0, 0));
        paper.item = Poses(new UIItemDisplay.Complex_UIItem { prefab = prefab }, null);
        Wake(letter, paper);

        foreach (var at in new[] { letter.transform.position, paper.transform.position })
        {
            TapAt(at);
            Seconds(0.6f);
            Assert.Equal(50f, display.animObject.anchoredPosition.y, 2);
            UnityHost.Tap(new Vector2(100, 100));
            Seconds(0.4f);
            // Both flags false means the put back finished inside 0.4 s.
            Assert.False(UIItemDisplay.IsVisible || UIItemDisplay.IsAnimating);
        }
    }

    [Fact]
    public void J031_TapOnPropsPlaysTheirSounds()
    {
        var bell = Prop<TapToPlaySound>("bell", new Vector3(-3, 0, 0));
        var pot = Prop<ClickToPlaySound>("pot");
        var drum = Prop<Clicked>("drum", new Vector3(3, 0, 0));
        bell.sound = "bell"; pot.sound = "pot";
        drum.eventWwise = "drum_press"; drum.eventWwise2 = "drum_release";
        Wake(bell, pot, drum);

        // Taps play the bell and the pot; the drum instead posts press on the down and release
        // only on the up.
        TapAt(bell.transform.position);
        TapAt(Vector3.zero);
        Assert.True(Posted("bell") && Posted("pot"));
        Press(drum.transform.position);
        Assert.True(Posted("drum_press") && !Posted("drum_release"));
        Release();
        Assert.True(Posted("drum_release"));
    }

    static AnimCurves.Curve Bump(AnimCurves.CurveName name, float peak)
    {
        // Starts and ends at 1 with the peak at the curve's middle, so the prop returns to its own
        // scale.
        return new AnimCurves.Curve { curveName = name, animCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, peak), new Keyframe(1, 1)) };
    }

    [Fact]
    public void J032_TapSquashesAndStretchesByTheCurves()
    {
        // Peaks of 1.4 in x and 0.7 in y on a scale of 2 give 2.8 and 1.4 at the middle of the
        // animation.
        Add<AnimCurves>("AnimCurves").curves = new[] { Bump(AnimCurves.CurveName.TapAnimX, 1.4f), Bump(AnimCurves.CurveName.TapAnimY, 0.7f) };
        var lamp = Prop<TapAnim>("lamp");
        lamp.sound = "lamp_wobble";
        lamp.transform.localScale = 2 * Vector3.one;
        Wake(lamp);

        TapAt(Vector3.zero);
        Assert.True(Posted("lamp_wobble"));
        // 0.34 s is close to the peak, hence the ranges just below 2.8 and just above 1.4.
        Seconds(0.34f);
        Assert.InRange(lamp.transform.localScale.x, 2.7f, 2.8f);
        Assert.InRange(lamp.transform.localScale.y, 1.4f, 1.5f);
        Seconds(0.5f);
        Assert.Equal(new Vector3(2, 2, 2), lamp.transform.localScale);
    }

    [Fact]
    public void J033_TapRevealsTicketHalfAndKey()
    {
        var ticket = Prop<ClickTicket>("ticket", new Vector3(-2, 0, 0));
        var envelope = Prop<OpenEnvelope>("envelope", new Vector3(2, 0, 0));
        (ticket.ticketHalf = Make("ticketHalf")).SetActive(false);
        (envelope.key = Make("key")).SetActive(false);
        Wake(ticket, envelope);

        // Short 40 pixel drags must reveal nothing; only the taps below do.
        DragBy(ticket.transform.position, new Vector2(40, 0));
        DragBy(envelope.transform.position, new Vector2(40, 0));
        Assert.False(ticket.ticketHalf.activeSelf || envelope.key.activeSelf);

        TapAt(ticket.transform.position);
        TapAt(envelope.transform.position);
        Assert.True(ticket.ticketHalf.activeSelf && envelope.key.activeSelf);
        // One parchment sound each, posted by the taps and not by the earlier drags.
        Assert.Equal(1, Count("parchment", ticket));
        Assert.Equal(1, Count("parchment", envelope));
    }

    DragHorizontalInBuildings Drawer()
    {
        var drawer = Prop<DragHorizontalInBuildings>("drawer");
        // Closed at 0 and fully open at -2, so a leftward drag opens it.
        drawer.min = -2; drawer.max = 0;
        drawer.eventWwiseStart = "drawer_start"; drawer.eventWWiseStop = "drawer_stop";
        return drawer;
    }

    [Fact]
    public void J034_DrawerFollowsClampedAndVetoesSwipe()
    {
        Listen();
        var drawer = Drawer();
        Wake(drawer);
        // 400 pixels left in 40 steps ends clamped at -2, full opening 1, and the drawer vetoes
        // the swipe such a drag would start.
        DragBy(Vector3.zero, new Vector2(-400, 0), 40);

        Assert.Equal(-2f, drawer.transform.position.x, 3);
        Assert.Equal(1f, drawer.opening, 3);
        Assert.True(Posted("intr_press_lar") && Posted("drawer_start") && Posted("intr_release_lar") && Posted("drawer_stop"));
        Assert.True(AkSoundEngine.ObjectRTPCs[drawer.gameObject].ContainsKey("percentage"));
        Assert.DoesNotContain("swipeStart", log);
    }

    [Fact]
    public void J034_TapNudgesDrawerAndSlider()
    {
        var drawer = Drawer();
        var knob = Prop<ClickFeedbackSlide>("knob", new Vector3(3, 0, 0));
        knob.dragScript = drawer;
        Wake(drawer, knob);

        TapAt(Vector3.zero);
        TapAt(knob.transform.position);
        // Two taps give two press sounds on the drawer and one on the knob.
        Assert.Equal(2, Count("intr_press_lar", drawer));
        Assert.Equal(1, Count("intr_press_lar", knob));
        Seconds(0.1f);
        // After 0.1 s both have moved left; by 0.6 s both are back at their starting x.
        Assert.True(drawer.transform.position.x < -0.05f && knob.transform.position.x < 2.95f);
        Seconds(0.5f);
        Assert.Equal(0f, drawer.transform.position.x, 2);
        Assert.Equal(3f, knob.transform.position.x, 2);
    }

    [Fact]
    public void J035_PropsDragVerticallyWithinTheirLimits()
    {
        var weight = Prop<Drag1>("weight");
        weight.min = -1; weight.max = 2;
        weight.eventWwiseStart = "w_start"; weight.eventWWiseStop = "w_stop";
        weight.evenWwisePress = "w_press"; weight.evenWwiseRelease = "w_release";
        var rope = Prop<Drag>("rope", new Vector3(3, 0, 0));
        rope.min = -1; rope.max = 1;
        Wake(weight, rope);

        // 400 pixels up ends at the weight's max of 2, with all four sounds posted.
        DragBy(Vector3.zero, new Vector2(0, 400));
        Assert.Equal(new Vector3(0, 2, 0), weight.transform.position);
        Assert.True(Posted("w_start") && Posted("w_press") && Posted("w_stop") && Posted("w_release"));
        Assert.True(AkSoundEngine.ObjectRTPCs[weight.gameObject].ContainsKey("percentage"));

        // The rope stops at its max of 1 even with a 300 pixel drag in small steps.
        DragBy(rope.transform.position, new Vector2(0, 300), 100);
        Assert.Equal(1f, rope.transform.position.y, 3);
    }

    [Fact]
    public void J036_HandlesTurnAndSnap48()
    {
        // Orthographic, so a drag angle on screen matches the handle's angle in the world.
        Camera.main.orthographic = true;
        var hour = Prop<Rot>("hourHandle", new Vector3(-3, 0, 0));
        var minute = Prop<RotMinute>("minuteHandle", new Vector3(3, 0, 0));
        Wake(hour, minute);
        foreach (var handle in new Component[] { hour, minute })
        {
            DragBy(handle.transform.position, new Vector2(100, 60));
            Seconds(0.3f);
            // 307.5 is 41 steps of 7.5 degrees, one of 48 positions around a full turn, and z must
            // stay 0.
            Assert.Equal(307.5f, handle.transform.localEulerAngles.z, 1);
            Assert.Equal(0f, handle.transform.position.z, 3);
        }
    }

    [Fact]
    public void J036_WheelPausesDiveCamAndSnaps29()
    {
        var lake = Lake(5);
        var wheel = Prop<RotWheel>("wheel");
        wheel.swipeH = lake.gameObject;
        Wake(wheel);

        // The wheel disables the lake camera while pressed and re-enables it on release without
        // moving it from 5.
        Press(Vector3.zero);
        Assert.False(lake.enabled);
        MoveTo(ScreenOf(Vector3.zero) + new Vector2(0, 200));
        Release();
        Assert.True(lake.enabled);
        Seconds(0.5f);
        Assert.Equal(5f, lake.transform.position.y, 3);
        // The 200 pixel upward drag leaves the wheel two of 29 equal steps below zero.
        Assert.True(Angle(wheel.transform.localEulerAngles.z, -2 * 360f / 29) < 0.1f);
    }

    [Fact]
    public void J036_LeverFollowsWithinLimitsAndSpringsBack()
    {
        var lever = Prop<RotateLever>("lever");
        // The lever turns with the finger between -30 and 80; after release it ends at 56.
        lever.min = -30; lever.max = 80; lever.multi = 2;
        Wake(lever);

        Press(Vector3.zero);
        MoveTo(ScreenOf(Vector3.zero) + new Vector2(100, 0));
        Assert.True(Angle(lever.transform.eulerAngles.z, 0) < 0.1f);
        MoveTo(ScreenOf(Vector3.zero) + new Vector2(0, -100));
        // Pulling the finger below the pivot reaches the lower limit of -30.
        Assert.True(Angle(lever.transform.eulerAngles.z, -30) < 0.1f);
        Release();
        Seconds(0.6f);
        Assert.True(Angle(lever.transform.eulerAngles.z, 56) < 0.1f);
    }

    [Fact]
    public void J036_DoorTurnsWithTheMouseWhileDragged()
    {
        var door = Prop<RotateDoor>("door");
        door.rotSpeed = 3;
        Wake(door);
        MoveTo(ScreenOf(Vector3.zero)); // the pointer comes over the door, then drags it
        DragBy(Vector3.zero, new Vector2(100, 0));
        // Extra frames let the door settle at 30 degrees about y.
        Frame(5);
        Assert.True(Angle(door.transform.eulerAngles.y, 30) < 0.1f);
    }

    [Fact]
    public void J036_LidSnapsToQuarterTurns()
    {
        var lid = Prop<RotateLidThereandBack>("lid");
        // Starts at 270 degrees; after the leftward drag and 3 s it must rest at 0, the next
        // quarter turn.
        lid.transform.localEulerAngles = new Vector3(0, 270, 0);
        lid.speed = 5;
        Wake(lid);
        DragBy(Vector3.zero, new Vector2(-600, 0));
        Seconds(3f);
        Assert.True(Angle(lid.transform.localEulerAngles.y, 0) < 0.5f);
    }

    [Fact]
    public void J036_PictureSwingsClampedAndCaws()
    {
        var picture = Prop<RotatePicture>("picture");
        picture.speed = 5;
        Wake(picture);
        // The press on the picture posts the raven sound once; the drag after does not post it
        // again.
        TapAt(Vector3.zero);
        Assert.True(Posted("larke_press_raven"));
        DragBy(Vector3.zero, new Vector2(800, 0));
        // An 800 pixel drag swings the picture no further than 21 degrees.
        Assert.Equal(21f, picture.transform.localEulerAngles.z, 1);
        Assert.Equal(1, Count("larke_press_raven", picture));
    }

    [Fact]
    public void J037_TapOpensAndClosesBothLids()
    {
        var back = Box("backArrow", new Vector3(0, 4, 0));
        var open = Make("openPose").transform;
        open.rotation = Quaternion.Euler(0, 0, 90);
        var closed = Make("closedPose").transform;
        var left = Prop<ClickLid>("leftLid", new Vector3(-1, 0, 0));
        var right = Prop<ClickLid>("rightLid", new Vector3(1, 0, 0));
        // Both lids share the same poses, partners and back arrow, so a tap on either moves the
        // pair.
        foreach (var lid in new[] { left, right })
        {
            lid.Left = left; lid.Right = right; lid.targetOpen = open; lid.targetClosed = closed;
            lid.speed = 60; lid.backButton = back.gameObject;
        }
        Wake(left, right);

        TapAt(left.transform.position);
        Assert.True(Posted("intr_press_ama") && Posted("intr_release_ama"));
        Assert.Equal(1, Count("ama_drag_cuck", right));
        // The back arrow's collider is off while the lids move and back on once they arrive.
        Assert.False(back.enabled);
        Seconds(0.9f);
        Assert.True(back.enabled);
        Assert.True(Turned(left, open) && Turned(right, open));

        // A tap on the right lid closes both again.
        TapAt(right.transform.position);
        Seconds(0.9f);
        Assert.True(Turned(left, closed) && Turned(right, closed));
    }

    [Fact]
    public void J038_BeadFollowsTheFingerInXOnlyWhileHeld()
    {
        Camera.main.orthographic = true;
        var bead = Prop<DragBeads>("bead", new Vector3(2, 0, 0));
        bead.m_Speed = 100;
        Wake(bead);

        // Pressed on the bead, a move to (4, 1) puts it at x = 4 while y stays 0.
        Press(bead.transform.position);
        MoveTo(ScreenOf(new Vector3(4, 1, 0)), 3);
        Assert.Equal(4f, bead.transform.position.x, 3);
        Assert.Equal(0f, bead.transform.position.y, 3);
        MoveTo(ScreenOf(new Vector3(0.5f, 0, 0)), 3);
        // Both the move back toward 0.5 while held and the move after release leave x at 4.
        Assert.Equal(4f, bead.transform.position.x, 3);
        Release();
        MoveTo(ScreenOf(new Vector3(3, 0, 0)), 3);
        Assert.Equal(4f, bead.transform.position.x, 3);
    }

    [Fact]
    public void J038_PeanutIsPulledToTheFinger()
    {
        Camera.main.orthographic = true;
        // A large box behind the scene sits under the finger for the whole drag.
        Box("backdrop", new Vector3(0, 0, 1)).size = new Vector3(20, 20, 0.1f);
        var peanut = Add<CircleCollider2D>("peanut");
        // The tag is how the drag component finds this body to pull.
        peanut.gameObject.tag = "PuffyPeanut";
        var body = peanut.gameObject.AddComponent<Rigidbody2D>();
        // No gravity, so only the pull moves the peanut.
        body.gravityScale = 0;
        var drag = Add<DragPuffyPeanut>("PuffyPeanutDrag");
        drag.magnetForce = 5; drag.magnetMax = 10;
        Frame();

        Press(Vector3.zero);
        // Over 60 frames the peanut is pulled to about x = 2 under the finger.
        MoveTo(ScreenOf(new Vector3(2, 0, 0)), 60);
        Assert.InRange(body.position.x, 1.95f, 2.01f);
        Release();
    }
}
