/*
 * Each test builds a small level scene in the constructor: the controller, an effect camera
 * carrying Fade and Vignette, the back-arrow Image with its BackButton on a canvas, and the forest
 * ambience. The test then adds a hub and its rooms through Hub, Building and Booth, and drives
 * taps, drags and time through UnityHost. Hub must run first, because it creates the RoomManager
 * kept in `rooms` and the ZoomCam kept in `zoom`. Building parents rooms under that RoomManager,
 * and AddZoom extends that ZoomCam. Assertions read what the game reported to AkSoundEngine
 * (posted events, RTPCs, states) and static flags such as RoomManager.ActiveRoom, ZoomCam.Zooming
 * and BackButton.Inst.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Rooms & navigation (J039–J053): a level scene with Controll, Fade, EffectCam, the back arrow on a UI canvas,
// the forest ambience and a RoomManager holding a hub (entered on Start) and the rooms behind its doors.
public class NavigationTests : GameTest
{
    /// <summary>
    /// The constructor places the arrow image at this screen point, and Back and the tests tap it,
    /// so a tap aims at the centre of the 100×100 image.
    /// </summary>
    static readonly Vector2 ArrowScreen = new Vector2(160, 940);
    /// <summary>
    /// The hub camera's first zoom entry, for Room.Name.None. After the player leaves a room, the
    /// tests expect the camera's local position to return to this value.
    /// </summary>
    static readonly Vector3 Overview = new Vector3(0, 0, -10);

    /// <summary>
    /// The tests read `enabled` and `color` on this Image to tell whether the back arrow is
    /// showing.
    /// </summary>
    readonly Image arrow;
    /// <summary>
    /// J041 reads `gradientColor` and the renderer's material from this Vignette to check what
    /// Hub01 set.
    /// </summary>
    readonly Vignette vignette;
    /// <summary>
    /// All four of its location fields point at its own GameObject, so every forest ambience event
    /// the game posts lands on forest.gameObject, which is where Posted looks.
    /// </summary>
    readonly PlayForestAmbience forest;
    /// <summary>
    /// Hub fills this with each door's collider, keyed by the room it leads to. EnterThrough and
    /// the tests take tap positions from it.
    /// </summary>
    readonly Dictionary<Room.Name, Collider> doors = new Dictionary<Room.Name, Collider>();
    /// <summary>
    /// `rooms` and `zoom` stay null until Hub or HubCamera runs. Building dereferences `rooms` and
    /// AddZoom dereferences `zoom`, so neither can be called before then.
    /// </summary>
    RoomManager rooms;
    ZoomCam zoom;

    /// <summary>
    /// xUnit creates a new instance for each test, so this setup runs before every test and Dispose
    /// runs after it.
    /// </summary>
    public NavigationTests()
    {
        SaveSystem.Load(true);
        // Dispose sets this back to false so the flag does not carry into later tests.
        MainMenu.Load = true;
        SaveSystem.Save(); // a new game's save: read-backs come from this test's file, not an earlier test's values
        Hub01.HasBeenEntered = true; // the first arrival is RoomTests' part
        // These static switches may still be set by an earlier test, for example one whose
        // assertion failed while NoTapWhileMorsing was true, so each is cleared here.
        HowTo.IsActive = false;
        BackButton.visible = false;
        StairBug.NoTapWhileClimbing = MorseMachine.NoTapWhileMorsing = BirdBeakAnim.NoTapWhileSinging = false;
        // Amalie is the default sister; the Lærke tests switch at their start.
        SisterSet.SetAmalie();
        Add<Controll>("Controll");

        var fx = Make("EffectCam");
        fx.SetActive(false);
        var effect = fx.AddComponent<EffectCam>();
        effect.cam = fx.AddComponent<Camera>();
        effect.cam.orthographic = true;
        var fadeGo = Make("Fade", default, fx.transform);
        var fade = effect.fade = fadeGo.AddComponent<Fade>();
        fade.fadeObject = Make("FadeSprite", default, fadeGo.transform);
        fade.spriteRenderer = fade.fadeObject.AddComponent<SpriteRenderer>();
        // A straight 0→1 curve, so fade progress follows elapsed time in proportion.
        fade.fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        fade.multi = new Material(Shader.Find("Standard"));
        fade.add = new Material(Shader.Find("Standard"));
        var vigGo = Make("Vignette", default, fx.transform);
        vignette = effect.vignette = vigGo.AddComponent<Vignette>();
        vignette.skinnedMeshRenderer = vigGo.AddComponent<SkinnedMeshRenderer>();
        // The three radius transforms are children of the vignette object and move with it.
        vignette.radii = new[] { Make("r0", default, vigGo.transform).transform, Make("r1", default, vigGo.transform).transform, Make("r2", default, vigGo.transform).transform };
        vignette.anim = vigGo.AddComponent<VignetteAnim>();
        vignette.effectCam = effect;
        vignette.multi = new Material(Shader.Find("Standard"));
        vignette.add = new Material(Shader.Find("Standard"));
        fx.SetActive(true);

        // UI input needs an EventSystem to reach the arrow image.
        Add<EventSystem>("EventSystem");
        var canvas = Add<Canvas>("Canvas");
        var back = Make("BackButton", default, canvas.transform);
        // Inactive for the same reason as the effect camera: BackButton wakes up only once
        // buttonImage and scaling are assigned.
        back.SetActive(false);
        arrow = back.AddComponent<Image>();
        arrow.rectTransform.position = ArrowScreen;
        arrow.rectTransform.sizeDelta = new Vector2(100, 100);
        var button = back.AddComponent<BackButton>();
        button.buttonImage = arrow;
        // A flat curve at 1, so whatever scale it drives stays constant and the arrow's screen
        // area does not change between taps.
        button.scaling = AnimationCurve.Linear(0, 1, 1, 1);
        back.SetActive(true);

        forest = Add<PlayForestAmbience>("ForestAmbience");
        forest.tStation = forest.house = forest.well = forest.cShop = forest.gameObject;
    }

    /// <summary>
    /// MainMenu.Load is the one flag the constructor sets that is reset here instead of in the next
    /// constructor.
    /// </summary>
    public override void Dispose()
    {
        MainMenu.Load = false;
        base.Dispose();
    }

    /// <summary>
    /// Matches on both name and target object, so the same event posted on another object does not
    /// count. Count ignores the object: J039 expects exactly 1 world_zoom_movement after a single
    /// door tap.
    /// </summary>
    static bool Posted(string name, GameObject on) { return AkSoundEngine.PostedEvents.Any(e => e.name == name && e.gameObject == on); }
    static int Count(string name) { return AkSoundEngine.PostedEvents.Count(e => e.name == name); }
    /// <summary>
    /// The RTPC named "percentage" as set on the component's GameObject.
    /// </summary>
    static float Percentage(Component c) { return AkSoundEngine.ObjectRTPCs[c.gameObject]["percentage"]; }
    static string Location => AkSoundEngine.States["location"];
    /// <summary>
    /// The controller's swipe threshold. The tests expect 10 inside houses and 5 again once the hub
    /// is back.
    /// </summary>
    static float Swipe => Controll.Inst.swipeActivationMillimeter;

    // The hub camera: a main camera with a ZoomCam whose first zoom is the overview.
    ZoomCam HubCamera(Transform parent)
    {
        // SetParent with worldPositionStays false keeps the camera's local transform, so its zoom
        // positions are local to the hub.
        var cam = MainCamera();
        cam.transform.SetParent(parent, false);
        zoom = cam.gameObject.AddComponent<ZoomCam>();
        zoom.speed = 2;
        // The zoom list starts with only the overview. AddZoom appends one entry per door or
        // booth.
        zoom.zooms = new[] { new ZoomCam.RoomZoom { room = Room.Name.None, camPos = Overview } };
        return zoom;
    }

    void AddZoom(Room.Name room, Vector3 at)
    {
        // Each target gets a camera position 5 units in front of it. A door at (0,0,0) gives
        // (0,0,-5), asserted in J039; the booth at (-3,0,0) gives (-3,0,-5), asserted in J045.
        // Append and ToArray build a new array on each call.
        zoom.zooms = zoom.zooms.Append(new ZoomCam.RoomZoom { room = room, camPos = at + new Vector3(0, 0, -5) }).ToArray();
    }

    // The hub, with a RoomChangeTrigger door for each room; its fade-out outlasts the zoom into the house.
    T Hub<T>(Room.Name name, params Room.Name[] to) where T : Hub
    {
        // The RoomManager is created here, so a test calls Hub once and before Building or Booth.
        rooms = Add<RoomManager>("Rooms");
        var go = Make(name.ToString(), default, rooms.transform);
        go.SetActive(false);
        var hub = go.AddComponent<T>();
        hub.RoomName = name;
        hub.fadeTiming = new Fade.Timing { fadeOutTime = 0.6f, fadeInTime = 0.2f };
        hub.zoom = HubCamera(go.transform);
        var trigger = go.AddComponent<RoomChangeTrigger>();
        trigger.myRoom = hub;
        trigger.zoomCam = zoom;
        // Doors are spaced 3 units apart along x by their index: the first at x=0, the second at
        // x=3. Each door also gets a zoom entry and a `doors` slot. The same room listed twice
        // would keep both colliders but overwrite the dictionary slot with the later one.
        trigger.colliders = to.Select((r, i) =>
        {
            var door = Add<BoxCollider>("door " + r, new Vector3(3 * i, 0, 0), go.transform);
            AddZoom(r, door.transform.position);
            return new RoomChangeTrigger.ColliderRoom { collider = doors[r] = door, toRoom = r };
        }).ToArray();
        go.SetActive(true);
        return hub;
    }

    // A room behind a door; its camera rig (VerticalSwipeCam over the main camera) starts at the top.
    T Building<T>(Room.Name name, Action<T, VerticalSwipeCam> wire) where T : Room
    {
        // Uses `rooms`, which only Hub sets.
        var go = Make(name.ToString(), default, rooms.transform);
        // The room object is never activated here. It stays off until RoomManager switches to it,
        // which J039 checks through activeSelf.
        go.SetActive(false);
        var rig = Add<VerticalSwipeCam>("CameraRig", default, go.transform);
        rig.max = 4;
        rig.startingAtTop = true;
        MainCamera().transform.SetParent(rig.transform, false);
        var room = go.AddComponent<T>();
        room.RoomName = name;
        room.fadeTiming = new Fade.Timing { fadeOutTime = 0.2f, fadeInTime = 0.2f };
        // The callback sets the room-specific fields. The night clock shop and the tower get no
        // rig assigned, so J053 finds its rig with GetComponentInChildren.
        wire(room, rig);
        return room;
    }

    // Lets the level's opening fade clear, as a player would wait before the first tap.
    static void Begin() { UnityHost.Frame(); UnityHost.Seconds(0.3f); }

    static void RunUntil(Room.Name active)
    {
        // Capped at 300 frames, so a room that is never reached fails the assertion below instead
        // of hanging the run. The loop stops on the first frame where the room matches.
        for (int i = 0; i < 300 && RoomManager.ActiveRoom != active; i++) UnityHost.Frame();
        Assert.Equal(active, RoomManager.ActiveRoom);
    }

    // Taps the hub's door and stops at the frame the room is entered (before the room's camera rig starts).
    void EnterThrough(Room.Name to)
    {
        // ScreenOf turns the door's world position into the screen point to tap.
        UnityHost.Tap(ScreenOf(doors[to].transform.position));
        RunUntil(to);
    }

    // Waits for the arrow to fade in, presses it and runs until the hub is back.
    static void Back(Room.Name hub)
    {
        // J040 shows the arrow is still off 0.5 s after Show and on by 1 s, so one second is
        // waited before pressing.
        UnityHost.Seconds(1f);
        UnityHost.Tap(ArrowScreen);
        RunUntil(hub);
    }

    /// <summary>
    /// Rounded so float noise still compares exactly with whole numbers. Euler angles come back in
    /// 0–360, so a downward arrow reads 270, not -90.
    /// </summary>
    static float ArrowAngle => Mathf.Round(BackButton.Inst.buttonImage.rectTransform.localEulerAngles.z);

    [Fact]
    public void J039_TappingADoorZoomsInAndEntersTheBuilding()
    {
        var hub = Hub<Hub01>(Room.Name._01_Hub, Room.Name._01_Well);
        var well = Building<Well01>(Room.Name._01_Well, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();

        // Tapped directly instead of through EnterThrough, so the zoom state can be checked before
        // any frame runs.
        UnityHost.Tap(ScreenOf(doors[Room.Name._01_Well].transform.position));
        Assert.Equal(1, Count("world_zoom_movement"));
        Assert.True(ZoomCam.Zooming);
        Assert.True(Controll.IsBlocked);
        UnityHost.Seconds(0.55f);
        // The only door sits at x=0, so its zoom target is (0,0,-5). The camera has reached it
        // within 0.55 s.
        Assert.Equal(new Vector3(0, 0, -5), zoom.transform.localPosition);

        RunUntil(Room.Name._01_Well);
        Assert.False(hub.gameObject.activeSelf);
        Assert.True(well.gameObject.activeSelf);
    }

    [Fact]
    public void J039_ASwipeStartingOnADoorDoesNotEnter()
    {
        Hub<Hub01>(Room.Name._01_Hub, Room.Name._01_Well);
        Building<Well01>(Room.Name._01_Well, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();

        // Starts on the door but ends far to the right, so this is a drag rather than a tap.
        UnityHost.Drag(ScreenOf(doors[Room.Name._01_Well].transform.position), new Vector2(1700, 540));
        UnityHost.Seconds(1f);
        Assert.Equal(Room.Name._01_Hub, RoomManager.ActiveRoom);
        Assert.Equal(0, Count("world_zoom_movement"));
    }

    [Fact]
    public void J040_ArrowFadesInAfterADelayAndRunsTheExitAction()
    {
        MainCamera();
        int pressed = 0;
        Begin();

        // 90 is the arrow angle, read back through ArrowAngle below.
        BackButton.Show(() => pressed++, 90);
        UnityHost.Seconds(0.5f);
        Assert.False(arrow.enabled);
        UnityHost.Seconds(0.5f);
        Assert.True(arrow.enabled);
        Assert.True(arrow.color.a > 0);
        Assert.Equal(90, ArrowAngle);

        UnityHost.Tap(ArrowScreen);
        Assert.Equal(1, pressed);
        // After one press the arrow hides, and a second tap at the same spot runs nothing.
        UnityHost.Seconds(1f);
        Assert.False(arrow.enabled);
        UnityHost.Tap(ArrowScreen);
        Assert.Equal(1, pressed);
    }

    [Fact]
    public void J040_ArrowPressedWhileTheRoomFadesInKeepsInputOffUntilTheHubIsBack()
    {
        var hub = Hub<Hub01>(Room.Name._01_Hub, Room.Name._01_Well);
        // Lengthened so the change is still running 0.1 s after the arrow is pressed. The test
        // requires IsChanging to stay true until the hub is back and 0.3 s more has passed.
        hub.fadeTiming.fadeInTime = 2;
        Building<Well01>(Room.Name._01_Well, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();
        EnterThrough(Room.Name._01_Well);

        UnityHost.Seconds(1f);
        UnityHost.Tap(ArrowScreen);
        UnityHost.Seconds(0.1f);
        Assert.True(RoomManager.IsChanging);
        RunUntil(Room.Name._01_Hub);
        UnityHost.Seconds(0.3f);
        Assert.False(RoomManager.IsChanging);
    }

    [Fact]
    public void J040_ArrowHidesWhileMorsingAndRefusesTaps()
    {
        MainCamera();
        int pressed = 0;
        Begin();
        BackButton.Show(() => pressed++);
        UnityHost.Seconds(2f);

        // Setting the static flag is enough; no morse machine exists in this scene.
        MorseMachine.NoTapWhileMorsing = true;
        UnityHost.Seconds(1f);
        Assert.False(arrow.enabled);
        UnityHost.Tap(ArrowScreen);
        Assert.Equal(0, pressed);

        MorseMachine.NoTapWhileMorsing = false;
        UnityHost.Seconds(1f);
        Assert.True(arrow.enabled);
        UnityHost.Tap(ArrowScreen);
        Assert.Equal(1, pressed);
    }

    [Fact]
    public void J040_ArrowHidesWhenTheRoomCameraLeavesTheTop()
    {
        Hub<Hub01>(Room.Name._01_Hub, Room.Name._01_Well);
        Building<Well01>(Room.Name._01_Well, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();
        EnterThrough(Room.Name._01_Well);
        UnityHost.Seconds(2f);
        Assert.True(arrow.enabled);

        // Screen y grows upward, so this drags from near the bottom to near the top and moves the
        // rig, which started at the top, away from it.
        UnityHost.Drag(new Vector2(960, 100), new Vector2(960, 900));
        UnityHost.Seconds(1f);
        Assert.False(arrow.enabled);
        UnityHost.Tap(ArrowScreen);
        UnityHost.Seconds(1f);
        Assert.Equal(Room.Name._01_Well, RoomManager.ActiveRoom);
    }

    [Fact]
    public void J041_Hub1SetsLightAndGradientAndZoomsOutOfTheLastHouse()
    {
        // Set to other values first, so the checks after Begin prove that Hub01 changed them.
        EffectCam.SetGradientColor(Color.white);
        EffectCam.SetGradientMultiply(false);
        Hub<Hub01>(Room.Name._01_Hub, Room.Name._01_Well);
        Building<Well01>(Room.Name._01_Well, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();
        Assert.Equal(55, TapCircles.LightAngle);
        Assert.Equal(Color.black, vignette.gradientColor);
        // The multiply material in use confirms that gradient multiply was switched on.
        Assert.Same(vignette.multi, vignette.skinnedMeshRenderer.sharedMaterial);
        Assert.Equal(0, Count("world_zoom_movement"));

        EnterThrough(Room.Name._01_Well);
        Assert.Equal(new Vector3(0, 0, -5), zoom.transform.localPosition);
        Back(Room.Name._01_Hub);
        // 0.6 s after the return, the second world_zoom_movement has been posted and the camera is
        // back at the overview.
        UnityHost.Seconds(0.6f);
        Assert.Equal(2, Count("world_zoom_movement"));
        Assert.Equal(Overview, zoom.transform.localPosition);
        Assert.Equal(55, TapCircles.LightAngle);
    }

    [Fact]
    public void J042_Hub2SavesLevel2AndZoomsOutOfTheLastHouse()
    {
        Hub<Hub02>(Room.Name._02_Hub, Room.Name._02_Clockshop_Night);
        Building<Clockshop02_Night>(Room.Name._02_Clockshop_Night, (r, cam) => r.forAmb = forest);
        Begin();
        Assert.Equal(55, TapCircles.LightAngle);
        // The level is zeroed and then reloaded from the save file, so reading 1 shows that Hub02
        // stored it.
        SaveSystem.CurrentLevel = 0;
        SaveSystem.Load(false);
        Assert.Equal(1, SaveSystem.CurrentLevel);

        EnterThrough(Room.Name._02_Clockshop_Night);
        Back(Room.Name._02_Hub);
        UnityHost.Seconds(0.6f);
        Assert.Equal(Overview, zoom.transform.localPosition);
    }

    [Fact]
    public void J043_Hub3SavesLevel3AndZoomsOutOfTheLastHouse()
    {
        Hub<Hub03>(Room.Name._03_Hub, Room.Name._03_PostOffice);
        Building<PostOffice03>(Room.Name._03_PostOffice, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();
        Assert.Equal(55, TapCircles.LightAngle);
        SaveSystem.CurrentLevel = 0;
        SaveSystem.Load(false);
        Assert.Equal(2, SaveSystem.CurrentLevel);

        EnterThrough(Room.Name._03_PostOffice);
        Back(Room.Name._03_Hub);
        UnityHost.Seconds(0.6f);
        Assert.Equal(Overview, zoom.transform.localPosition);
    }

    [Fact]
    public void J044_WellIsUnderwaterAndItsArrowPointsDownToTheHub()
    {
        Hub<Hub01>(Room.Name._01_Hub, Room.Name._01_Well);
        var well = Building<Well01>(Room.Name._01_Well, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();

        EnterThrough(Room.Name._01_Well);
        Assert.True(Posted("well_enter_ama", well.gameObject));
        // The underwater ambience goes on the rig, not the room, and its percentage RTPC is 1 on
        // entry.
        Assert.True(Posted("amb_underwater", well.VerticalSwipeCam.gameObject));
        Assert.Equal(1f, Percentage(well.VerticalSwipeCam));
        Assert.Equal(0, TapCircles.LightAngle);
        UnityHost.Seconds(1f);
        // 270 makes the well's arrow point down.
        Assert.Equal(270, ArrowAngle);

        Back(Room.Name._01_Hub);
        Assert.True(Posted("well_exit_ama", well.gameObject));
        Assert.True(Posted("amb_to_forest", forest.gameObject));
    }

    TicketBooth Booth(ZoomCam zoomCam)
    {
        // Built outside the RoomManager at x=-3, away from the door at x=0, with its own collider
        // and a zoom entry at (-3,0,-5).
        var go = Make("TicketBooth", new Vector3(-3, 0, 0));
        go.SetActive(false);
        var booth = go.AddComponent<TicketBooth>();
        booth.name = Room.Name._01_TicketBooth;
        booth.collider = go.AddComponent<BoxCollider>();
        booth.zoomCam = zoomCam;
        AddZoom(Room.Name._01_TicketBooth, go.transform.position);
        go.SetActive(true);
        return booth;
    }

    [Fact]
    public void J045_TicketBoothZoomsInAndTheArrowZoomsBackOut()
    {
        Hub<Hub01>(Room.Name._01_Hub);
        var booth = Booth(zoom);
        Begin();

        UnityHost.Tap(ScreenOf(booth.transform.position));
        Assert.True(TicketBooth.ZoomedIn);
        Assert.Equal("train_station", Location);
        UnityHost.Seconds(1f);
        Assert.Equal(new Vector3(-3, 0, -5), zoom.transform.localPosition);
        // The booth shows the arrow at 90, while the well uses 270.
        Assert.Equal(90, ArrowAngle);

        UnityHost.Tap(ArrowScreen);
        UnityHost.Seconds(1f);
        Assert.False(TicketBooth.ZoomedIn);
        Assert.Equal("forest", Location);
        Assert.Equal(Overview, zoom.transform.localPosition);
        // After zooming back out, the booth's collider is enabled again so it can be tapped once
        // more.
        Assert.True(booth.collider.enabled);
    }

    [Fact]
    public void J045_BoothStaysShutInLevel1UntilHub1WasEntered()
    {
        // Overrides the constructor's value. HubCamera(null) gives a camera and ZoomCam with no
        // hub and no RoomManager.
        Hub01.HasBeenEntered = false;
        HubCamera(null);
        var booth = Booth(zoom);
        Begin();

        UnityHost.Tap(ScreenOf(booth.transform.position));
        Assert.False(TicketBooth.ZoomedIn);
        Assert.False(ZoomCam.Zooming);
        Assert.Equal(0, Count("world_zoom_movement"));
    }

    [Fact]
    public void J039_WhileTheCameraZoomsToTheBoothADoorTapIsIgnored()
    {
        Hub<Hub01>(Room.Name._01_Hub, Room.Name._01_Well);
        Building<Well01>(Room.Name._01_Well, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        var booth = Booth(zoom);
        Begin();

        // The door is tapped while the camera is still zooming to the booth. The test requires the
        // hub to stay active and no room change to start.
        UnityHost.Tap(ScreenOf(booth.transform.position));
        UnityHost.Tap(ScreenOf(doors[Room.Name._01_Well].transform.position));
        Assert.True(ZoomCam.Zooming);
        UnityHost.Seconds(1f);
        Assert.Equal(Room.Name._01_Hub, RoomManager.ActiveRoom);
        Assert.False(RoomManager.IsChanging);
    }

    Clockshop02_Day DayShop()
    {
        // Both start active. The day shop must turn them off for Amalie (J046) and leave them on
        // for Lærke.
        var raven = Make("raven");
        var gems = Make("gems");
        return Building<Clockshop02_Day>(Room.Name._02_Clockshop_Day, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; r.raven = raven; r.gems = gems; });
    }

    [Fact]
    public void J046_DayClockShopSoundsAndAmalieFindsItEmptyAfterTheNight()
    {
        // Marks the night shop as already visited before the day shop is built.
        Clockshop02_Night.HasBeenEntered = true;
        Hub<Hub02>(Room.Name._02_Hub, Room.Name._02_Clockshop_Day);
        var shop = DayShop();
        Begin();

        EnterThrough(Room.Name._02_Clockshop_Day);
        var rig = shop.VerticalSwipeCam.gameObject;
        Assert.True(Posted("clock_shop_enter", shop.gameObject));
        Assert.True(Posted("amb_rain_inside", shop.gameObject));
        Assert.True(Posted("amb_cs_open", rig));
        Assert.Equal(0f, Percentage(shop.VerticalSwipeCam));
        Assert.Equal("house", Location);
        Assert.Equal(-55, TapCircles.LightAngle);
        Assert.False(shop.raven.activeSelf);
        Assert.False(shop.gems.activeSelf);

        Back(Room.Name._02_Hub);
        Assert.Equal("forest", Location);
    }

    [Fact]
    public void J046_LaerkeStillMeetsTheRavenAfterTheNight()
    {
        SisterSet.SetLærke();
        Clockshop02_Night.HasBeenEntered = true;
        Hub<Hub02>(Room.Name._02_Hub, Room.Name._02_Clockshop_Day);
        var shop = DayShop();
        Begin();

        EnterThrough(Room.Name._02_Clockshop_Day);
        Assert.True(shop.raven.activeSelf);
        Assert.True(shop.gems.activeSelf);
    }

    [Fact]
    public void J047_NightClockShopIsRememberedAsEntered()
    {
        Hub<Hub02>(Room.Name._02_Hub, Room.Name._02_Clockshop_Night);
        var shop = Building<Clockshop02_Night>(Room.Name._02_Clockshop_Night, (r, cam) => r.forAmb = forest);
        var sprite = Add<SpriteRenderer>("sprite", default, shop.transform);
        var sort = sprite.gameObject.AddComponent<SpriteSortHelp>();
        sort.update = true; sort.orderOffset = 2;
        Begin();

        EnterThrough(Room.Name._02_Clockshop_Night);
        Assert.Equal(52, sprite.sortingOrder); // J138: the night shop's sprites sort 50 in front
        Assert.True(Posted("clock_shop_enter", shop.gameObject));
        Assert.True(Posted("amb_cs_open", shop.gameObject));
        Assert.True(Posted("amb_rain_inside", shop.gameObject));
        Assert.Equal("house", Location);
        Assert.Equal(-55, TapCircles.LightAngle);
        // The flag is cleared and then reloaded, so true means entering the night shop saved it.
        Clockshop02_Night.HasBeenEntered = false;
        SaveSystem.Load(false);
        Assert.True(Clockshop02_Night.HasBeenEntered);

        Back(Room.Name._02_Hub);
        Assert.Equal("forest", Location);
    }

    [Fact]
    public void J048_LaerkesHouseSoundsAndSwipesLikeInside()
    {
        SisterSet.SetLærke();
        Hub<Hub02>(Room.Name._02_Hub, Room.Name._02_House);
        var house = Building<House02>(Room.Name._02_House, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();

        EnterThrough(Room.Name._02_House);
        var rig = house.VerticalSwipeCam.gameObject;
        Assert.True(Posted("door_wood_enter_lar", house.gameObject));
        Assert.True(Posted("amb_house_larke", rig));
        Assert.True(Posted("amb_rain_inside", rig));
        Assert.Equal(1f, Percentage(house.VerticalSwipeCam));
        Assert.Equal("house", Location);
        // Inside, the swipe threshold rises to 10; Back restores 5.
        Assert.Equal(10f, Swipe);

        Back(Room.Name._02_Hub);
        Assert.True(Posted("door_wood_exit_lar", house.gameObject));
        Assert.Equal("forest", Location);
        Assert.Equal(5f, Swipe);
    }

    [Fact]
    public void J049_PostOffice2SoundsAndLeadsBackToHub2()
    {
        Hub<Hub02>(Room.Name._02_Hub, Room.Name._02_PostOffice);
        var post = Building<PostOffice02>(Room.Name._02_PostOffice, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();

        EnterThrough(Room.Name._02_PostOffice);
        Assert.True(Posted("door_wood_enter_ama", post.gameObject));
        Assert.True(Posted("amb_post_boxes", post.gameObject));
        Assert.True(Posted("amb_rain_inside", post.VerticalSwipeCam.gameObject));
        Assert.Equal(0f, Percentage(post.VerticalSwipeCam));
        Assert.Equal("house", Location);
        Assert.Equal(10f, Swipe);

        Back(Room.Name._02_Hub);
        Assert.True(Posted("door_wood_exit_ama", post.gameObject));
        Assert.Equal("forest", Location);
        Assert.Equal(5f, Swipe);
    }

    [Fact]
    public void J050_ClockShop3SoundsAndStopsTheGeneratorOnExit()
    {
        // Kept inactive, and the Generator is added inside the wiring callback. The stop event on
        // exit is then checked on this object.
        var gen = Make("Generator");
        gen.SetActive(false);
        Hub<Hub03>(Room.Name._03_Hub, Room.Name._03_Clockshop);
        var shop = Building<Clockshop03>(Room.Name._03_Clockshop, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; r.gen = gen.AddComponent<Generator>(); });
        Begin();

        EnterThrough(Room.Name._03_Clockshop);
        Assert.True(Posted("clock_shop_enter", shop.gameObject));
        Assert.True(Posted("amb_clockshop_3", shop.VerticalSwipeCam.gameObject));
        Assert.Equal(0f, Percentage(shop.VerticalSwipeCam));
        Assert.Equal(-55, TapCircles.LightAngle);

        Back(Room.Name._03_Hub);
        Assert.True(Posted("gen_win_loop_stop", gen));
        Assert.True(Posted("amb_to_forest", forest.gameObject));
    }

    House03 House3()
    {
        var bird = Add<MechAnimEnable>("bird");
        bird.animator = bird.gameObject.AddComponent<Animator>();
        // An empty array, so this MechAnimEnable has only its animator to act on.
        bird.mechAnims = new GameObject[0];
        return Building<House03>(Room.Name._03_House, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; r.birdAnim = bird; });
    }

    [Fact]
    public void J051_LaerkeLeavingHouse3StopsTheBird()
    {
        SisterSet.SetLærke();
        Hub<Hub03>(Room.Name._03_Hub, Room.Name._03_House);
        var house = House3();
        Begin();

        EnterThrough(Room.Name._03_House);
        Assert.True(Posted("door_wood_enter_lar", house.gameObject));
        Assert.True(Posted("amb_house_3", house.VerticalSwipeCam.gameObject));
        Assert.Equal(10f, Swipe);

        Back(Room.Name._03_Hub);
        Assert.True(Posted("door_wood_exit_lar", house.gameObject));
        Assert.True(Posted("bird_movement_stop", house.birdAnim.gameObject));
        Assert.Equal(5f, Swipe);
    }

    [Fact]
    public void J051_AmalieLeavingHouse3LeavesTheBirdAlone()
    {
        Hub<Hub03>(Room.Name._03_Hub, Room.Name._03_House);
        House3();
        Begin();

        EnterThrough(Room.Name._03_House);
        Back(Room.Name._03_Hub);
        // With Amalie as the sister, leaving House03 posts no bird stop.
        Assert.Equal(0, Count("bird_movement_stop"));
    }

    [Fact]
    public void J052_PostOffice3SoundsAndLeadsBackToHub3()
    {
        Hub<Hub03>(Room.Name._03_Hub, Room.Name._03_PostOffice);
        var post = Building<PostOffice03>(Room.Name._03_PostOffice, (r, cam) => { r.VerticalSwipeCam = cam; r.forAmb = forest; });
        Begin();

        EnterThrough(Room.Name._03_PostOffice);
        Assert.True(Posted("door_wood_enter_ama", post.gameObject));
        Assert.True(Posted("amb_clockshop_3", post.gameObject));
        Assert.Equal(10f, Swipe);

        Back(Room.Name._03_Hub);
        Assert.True(Posted("door_wood_exit_ama", post.gameObject));
        Assert.True(Posted("amb_to_forest", forest.gameObject));
        Assert.Equal(5f, Swipe);
    }

    [Fact]
    public void J053_TowerFindsItsCameraAndLeadsBackToHub3()
    {
        Hub<Hub03>(Room.Name._03_Hub, Room.Name._03_Tower);
        var tower = Building<Tower03>(Room.Name._03_Tower, (r, cam) => r.forAmb = forest);
        Begin();

        EnterThrough(Room.Name._03_Tower);
        // Tower03 was given no rig in its callback, so the rig is found among the tower's
        // children.
        var rig = tower.GetComponentInChildren<VerticalSwipeCam>();
        Assert.True(Posted("tower_enter", tower.gameObject));
        Assert.True(Posted("amb_tower", rig.gameObject));
        Assert.Equal(1f, Percentage(rig));
        Assert.Equal(10f, Swipe);

        Back(Room.Name._03_Hub);
        // By the time the hub is back, tower_enter must have been posted a second time.
        Assert.Equal(2, Count("tower_enter"));
        Assert.Equal(5f, Swipe);
    }
}
