/*
 * Covers room changes, the first arrival in hub 1, the chapter text overlay, the field-of-view
 * fitting of the clock handles and the train ride between levels. Rooms and their parts are built
 * on inactive GameObjects, wired, then activated. Simulated time is stepped with UnityHost.Seconds
 * so the state can be checked partway through a fade or a cutscene. Static flags and event
 * handlers set in a test are reset or removed at its end, because later tests share them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests : GameTest
{
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }

    // The level scene: a Fade, the ambience object and the RoomManager holding the rooms, only the first active.
    static RoomManager Rooms()
    {
        var f = AddFade();
        Add<ThemeAndAmbience>("ThemeAndAmbience");
        return Add<RoomManager>("Rooms");
    }

    /// <summary>
    /// The room object stays inactive while its fields are set, then turns on. The fade is 0.5 s
    /// out and 0.5 s in.
    /// </summary>
    static Intro IntroRoom(Transform parent)
    {
        var go = Make("Intro", default, parent);
        go.SetActive(false);
        var intro = go.AddComponent<Intro>();
        intro.RoomName = Room.Name.Intro;
        intro.fadeTiming = new Fade.Timing { fadeOutTime = 0.5f, fadeInTime = 0.5f };
        intro.lid = Make("Lid", default, go.transform);
        intro.lid.AddComponent<MeshRenderer>();
        intro.faceAmalie = Make("FaceAmalie", default, go.transform);
        intro.faceLaerke = Make("FaceLaerke", default, go.transform);
        intro.lidText = Make("LidText", default, go.transform);
        var amb = Add<PlayForestAmbience>("ForestAmbience", default, go.transform);
        // One object stands in for all four ambience places.
        amb.tStation = amb.house = amb.well = amb.cShop = amb.gameObject;
        intro.forAmb = amb;
        go.SetActive(true);
        return intro;
    }

    /// <summary>
    /// The room is returned inactive; it is activated either by RoomManager or by the caller.
    /// </summary>
    static Hub01 Hub01Room(Transform parent)
    {
        var go = Make("Hub01", default, parent);
        go.SetActive(false);
        var hub = go.AddComponent<Hub01>();
        hub.RoomName = Room.Name._01_Hub;
        hub.enterTheWorld = Add<EnterTheClockWorld>("EnterTheWorld", default, go.transform);
        // With worldPositionStays false, the camera keeps (0, 2, -10) as its local position under
        // the room. The test later expects it back there after the fall from (0, 40, -10).
        hub.enterTheWorld.cam = MainCamera(new Vector3(0, 2, -10)).transform;
        hub.enterTheWorld.cam.SetParent(go.transform, false);
        hub.enterTheWorld.fallFrom = new Vector3(0, 40, -10);
        return hub;
    }

    [Fact]
    public void ChangeRoomFadesOutTheLeavingRoomAndEntersTheNewOne()
    {
        // Load(true) starts from an empty save.
        SaveSystem.Load(true);
        // Hub 1 counts as already entered, so this change is not its first arrival.
        Hub01.HasBeenEntered = true;
        var rooms = Rooms();
        var intro = IntroRoom(rooms.transform);
        var hub = Hub01Room(rooms.transform);
        Room.Name changedTo = Room.Name.None;
        // The handler records the room name passed to onRoomChange.
        RoomManager.RoomChange onChange = r => changedTo = r;
        RoomManager.onRoomChange += onChange;
        UnityHost.Frame();
        Assert.Equal(Room.Name.Intro, RoomManager.ActiveRoom);

        // At 0.3 s the 0.5 s fade-out is still running: the change is in progress, input is
        // blocked and the fall sound has not been posted.
        RoomManager.ChangeRoom(Room.Name.Intro, Room.Name._01_Hub);
        UnityHost.Seconds(0.3f);
        Assert.True(RoomManager.IsChanging);
        Assert.True(Controll.IsBlocked);
        Assert.False(Posted("intro_fall_into_clock"));

        // At 0.6 s the fade-out is over. The fall sound has played, the rooms have swapped, the
        // handler saw _01_Hub and the light angle is 55, while the fade-in keeps IsChanging set.
        UnityHost.Seconds(0.3f);
        Assert.True(Posted("intro_fall_into_clock"));
        Assert.False(intro.gameObject.activeSelf);
        Assert.True(hub.gameObject.activeSelf);
        Assert.Equal(Room.Name._01_Hub, RoomManager.ActiveRoom);
        Assert.Equal(Room.Name._01_Hub, changedTo);
        Assert.Equal(55, TapCircles.LightAngle);
        Assert.True(RoomManager.IsChanging);

        // At 1.2 s, past both 0.5 s fades, the change has finished.
        UnityHost.Seconds(0.6f);
        Assert.False(RoomManager.IsChanging);
        // onRoomChange is static, so the handler is removed to keep it from firing in later tests.
        RoomManager.onRoomChange -= onChange;
    }

    [Fact]
    public void FirstArrivalInHub1FallsOutOfTheClockAndSavesTheEntry()
    {
        // MainMenu.Load turns saving on, so the entry can reach the save file.
        MainMenu.Load = true;
        SaveSystem.Load(true);
        var rooms = Rooms();
        var hub = Hub01Room(rooms.transform);
        hub.gameObject.SetActive(true);
        UnityHost.Frame();
        // Activation alone starts the cutscene and the fall sound, but the entry is not recorded
        // yet.
        Assert.True(CutScene.IsPlaying);
        Assert.True(Posted("fall_out_of_clock"));
        Assert.False(Hub01.HasBeenEntered);

        // After 3.1 s the cutscene is over, the entry is recorded and the camera is back at its
        // local start.
        UnityHost.Seconds(3.1f);
        Assert.False(CutScene.IsPlaying);
        Assert.True(Hub01.HasBeenEntered);
        Assert.Equal(new Vector3(0, 2, -10), hub.enterTheWorld.cam.localPosition);

        Hub01.HasBeenEntered = false;
        SaveSystem.Load(false);
        Assert.True(Hub01.HasBeenEntered);
        // Reset because the flag is static.
        MainMenu.Load = false;
    }

    [Fact]
    public void ChapterTextCallsBackAfterTheTap()
    {
        var anim = Add<ChapterTextAnim>("ChapterTextAnim");
        anim.screen = Make("Screen", default, anim.transform);
        anim.screen.SetActive(false);
        var template = Make("ChapterText", default, anim.transform);
        template.SetActive(false);
        template.AddComponent<TMPro.TextMeshPro>();
        var chapter = template.AddComponent<ChapterText>();
        chapter._timeInSeconds = 0.02f;
        chapter.year = Make("Year", default, template.transform);
        chapter.year.SetActive(false);
        anim.chapterText = chapter;
        bool done = false;
        UnityHost.Frame();

        // The callback waits for a tap. After 1.5 s the screen shows the text XmlRead gives for
        // the key, but done is still false.
        ChapterTextAnim.ShowText("End_Text1", () => done = true);
        UnityHost.Seconds(1.5f);
        Assert.True(ChapterTextAnim.Animating);
        Assert.Equal(XmlRead.GetText("End_Text1"), anim.screen.GetComponentInChildren<TMPro.TextMeshPro>().text);
        Assert.False(done);

        // A tap anywhere ends the text. 1.2 s later the callback has run and the screen is hidden.
        UnityHost.Tap(new Vector2(500, 500));
        UnityHost.Seconds(1.2f);
        Assert.True(done);
        Assert.False(ChapterTextAnim.Animating);
        Assert.False(anim.screen.activeSelf);
    }

    [Fact]
    public void ClockHandlesFollowTheFovFittedToTheScreen()
    {
        // A 1600×1200 screen at 96 dpi, a 4:3 shape.
        UnityHost.SetScreen(1600, 1200, 96);
        var cam = MainCamera();
        var adjust = cam.gameObject.AddComponent<FovAdjust>();
        var handle = Make("Handle");
        var go = Make("ClockHandles");
        go.SetActive(false);
        var handles = go.AddComponent<FOVClockHandles>();
        handles.adjust = adjust;
        handles.handles = new[] { new FOVClockHandles.HandlePosition { transform = handle.transform, posA = Vector3.zero, posB = Vector3.up } };
        // The asserts follow with no frame run, so the fitting must happen on activation. The
        // expected FOV is 32°, and the handle's y of 1 equals posB.
        go.SetActive(true);
        Assert.Equal(32f, cam.fieldOfView, 1);
        Assert.Equal(1f, handle.transform.localPosition.y, 2);
    }

    [Fact]
    public void J088_TheYearsCountDownOnTheTrainRideThenTheTrainStopsAndTheNextLevelLoads()
    {
        var train = Add<TrainTravelling>("Train");
        train.speed = 2;
        var ride = Make("Ride");
        // The ride object is inactive while wired, and BetweenLevels starts disabled.
        ride.SetActive(false);
        var between = ride.AddComponent<BetweenLevels>();
        between.enabled = false;
        between.levelName = "Level2";
        between.tTrav = train;
        between.waitTime = 5;
        var years = ride.AddComponent<CountDownYears>();
        years.startYear = 1890;
        years.endYear = 1900;
        years.textMeshPro = Add<TMPro.TextMeshPro>("Year");
        years.bLevel = ride;
        ride.SetActive(true);
        // After 4.6 s the counter reads 1900. Counting from 1890 posts world_year_count ten times,
        // the year_counter RTPC on the ride is 1900, and Level1 is still active.
        UnityHost.Seconds(4.6f);
        Assert.Equal("1900", years.textMeshPro.text);
        Assert.Equal(10, AkSoundEngine.PostedEvents.FindAll(e => e.name == "world_year_count").Count);
        Assert.Equal(1900f, AkSoundEngine.ObjectRTPCs[ride]["year_counter"]);
        Assert.Equal("Level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // This brings the total to 5.2 s, beyond waitTime of 5. Over the next second the train's x
        // must not change and Level2 must be the active scene.
        UnityHost.Seconds(0.6f);
        float x = train.transform.position.x;
        UnityHost.Seconds(1);
        Assert.Equal(x, train.transform.position.x);
        Assert.Equal("Level2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
