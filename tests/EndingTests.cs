/*
 * Covers the level-to-level sign, the end sign, the end texts and return to the intro, the demo
 * ending, the restart after the end, and the loading screen. Each test starts in a scene named
 * Level3 and checks scene changes through SceneManager and sounds through
 * AkSoundEngine.PostedEvents. Sign builds a tappable collider whose script and label are wired
 * while inactive. EndRooms, IntroRoom and ReturnScene assemble RoomManager children, and the tests
 * then check which room is active. Most timings are checked by advancing simulated seconds until
 * just before and just after a threshold.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Between levels and the endings (J089–J098).
public class EndingTests : GameTest
{
    /// <summary>
    /// Every test starts in Level3, and the tests that must not change scene assert it is still
    /// Level3.
    /// </summary>
    public EndingTests() : base("Level3") { }

    /// <summary>
    /// True when any sound event with that name was posted during the test.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }

    // Taps on world objects go through Controll and the main camera.
    static void TapScene()
    {
        SaveSystem.Load(true);
        MainCamera();
        Add<Controll>("Controll");
    }

    // A tappable sign: a collider with its TMP label (colObj) as a child; the script is set up before it wakes.
    static T Sign<T>(System.Action<T, GameObject> set) where T : MonoBehaviour
    {
        var go = Make(typeof(T).Name);
        // The object stays inactive until set has run, so the script's Awake sees the collider,
        // the label and the fields.
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        var label = Make("Label", default, go.transform);
        label.AddComponent<TextMeshPro>();
        var t = go.AddComponent<T>();
        set(t, label);
        go.SetActive(true);
        return t;
    }

    // The end scene's rooms: the end text (first, entered at start) and the return-to-intro room.
    static ExitToIntro EndRooms()
    {
        Add<ThemeAndAmbience>("ThemeAndAmbience");
        var rooms = Add<RoomManager>("Rooms");
        // EndText is the first child, and the end scene enters it at start.
        Add<ExitToIntro>("EndText", default, rooms.transform).RoomName = Room.Name.EndText;
        var exit = Add<ExitToIntro>("ExitToIntro", default, rooms.transform);
        exit.RoomName = Room.Name.ExitToIntro;
        // The exit room stays inactive until the room manager enters it.
        exit.gameObject.SetActive(false);
        return exit;
    }

    // The intro room as the finale returns to it (inactive until entered).
    static Intro IntroRoom(Transform rooms)
    {
        var go = Make("Intro", default, rooms);
        go.SetActive(false);
        var intro = go.AddComponent<Intro>();
        intro.RoomName = Room.Name.Intro;
        intro.lid = Make("Lid", default, go.transform);
        intro.lid.AddComponent<MeshRenderer>();
        intro.faceAmalie = Make("FaceAmalie", default, go.transform);
        intro.faceLaerke = Make("FaceLaerke", default, go.transform);
        intro.lidText = Make("LidText", default, go.transform);
        return intro;
    }

    static ContinueToNextLevel Continue(TrainTravelling train, GameObject cont)
    {
        return Sign<ContinueToNextLevel>((c, label) =>
        {
            c.levelName = "Level2"; c.Cont = cont; c.colObj = label; c.tTrav = train;
            c.fontSizeEnter = 12; c.fontSizeExit = 10;
            // The collider starts disabled, so taps are refused until the sign shows.
            c.GetComponent<BoxCollider>().enabled = false;
        });
    }

    [Fact]
    public void J089_TappingContinueChimesStopsTheTrainAndLoadsTheLevel()
    {
        TapScene();
        var train = Add<TrainTravelling>("Train");
        train.speed = 1;
        var cont = Make("Cont");
        cont.SetActive(false);
        var sign = Continue(train, cont);
        // After 5.1 s the sign's Cont object has been shown.
        UnityHost.Seconds(5.1f);
        Assert.True(cont.activeSelf);

        // Hovering over the sign raises the font to fontSizeEnter of 12, and moving the mouse away
        // later lowers it to fontSizeExit of 10.
        UnityHost.Mouse(ScreenOf(Vector3.zero));
        UnityHost.Frame();
        Assert.Equal(12, sign.m_Text.fontSize);
        UnityHost.Tap(ScreenOf(Vector3.zero));
        UnityHost.Frame();
        Assert.True(Posted("event_chimes"));
        float x = train.transform.position.x;
        UnityHost.Seconds(0.5f);
        // The train has stopped: half a second later its x position has not changed.
        Assert.Equal(x, train.transform.position.x);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);

        UnityHost.Mouse(new Vector2(10, 10));
        UnityHost.Frame();
        Assert.Equal(10, sign.m_Text.fontSize);
    }

    [Fact]
    public void J089_TheSignRefusesTapsBeforeItShowsAndSwipesAfter()
    {
        TapScene();
        var train = Add<TrainTravelling>("Train");
        var cont = Make("Cont");
        cont.SetActive(false);
        Continue(train, cont);
        UnityHost.Frame();
        UnityHost.Tap(ScreenOf(Vector3.zero));
        Assert.False(Posted("event_chimes"));

        UnityHost.Seconds(5.1f);
        // A 200-pixel drag across the sign counts as a swipe, not a tap, so no chime sounds and
        // the scene stays Level3.
        UnityHost.Drag(ScreenOf(Vector3.zero), ScreenOf(Vector3.zero) + new Vector2(200, 0));
        UnityHost.Frame();
        Assert.False(Posted("event_chimes"));
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J090_TappingTheEndSignDropsTheTowerExtensionsAndShowsTheEnd()
    {
        TapScene();
        var tower = Make("Tower", new Vector3(0, 0, 5));
        var towerTest = tower.AddComponent<TowerTest>();
        towerTest.extend = UnityHost.Prefab("Extend").transform;
        // A height of 2 makes two Extend copies on the first frame.
        towerTest.height = 2;
        var end = Make("End");
        end.SetActive(false);
        Sign<ToEndEverything>((s, label) => { s.tower = tower; s.end = end; s.colObj = label; s.toW = towerTest; });
        UnityHost.Frame();
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Extend")));

        UnityHost.Tap(ScreenOf(Vector3.zero));
        UnityHost.Frame();
        Assert.True(Posted("world_zoom_movement"));
        Assert.True(end.activeSelf);
        Assert.False(tower.activeSelf);
        // Tapping the end sign removes every Extend copy and hides the tower.
        Assert.Empty(Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Extend")));
    }

    [Fact]
    public void J091_EndTextsThenTheSistersTextThenFallIntoTheClock()
    {
        SaveSystem.Load(true);
        SisterSet.SetAmalie();
        var exit = EndRooms();
        var anim = Add<ChapterTextAnim>("ChapterTextAnim");
        anim.screen = Make("Screen", default, anim.transform);
        anim.screen.SetActive(false);
        var template = Make("ChapterText", default, anim.transform);
        template.SetActive(false);
        template.AddComponent<TextMeshPro>();
        anim.chapterText = template.AddComponent<ChapterText>();
        // A short time per character lets each end text finish typing well within a second.
        anim.chapterText._timeInSeconds = 0.02f;
        anim.chapterText.year = Make("Year", default, template.transform);
        anim.chapterText.year.SetActive(false);
        UnityHost.Frame();
        Add<EndSequence>("EndSequence");

        UnityHost.Seconds(1.5f);
        // The first end text has shown after 1.5 s without any tap.
        Assert.Equal("And so the clock stopped ticking.", anim.screen.GetComponentInChildren<TextMeshPro>().text);
        UnityHost.Tap(new Vector2(500, 500));
        UnityHost.Seconds(2f);
        Assert.Equal("Amalie found her way home.", anim.screen.GetComponentInChildren<TextMeshPro>().text);
        // The first tap only advances to the sister's text, and the zoom waits for the next tap.
        Assert.False(Posted("world_zoom_movement"));

        UnityHost.Tap(new Vector2(500, 500));
        UnityHost.Seconds(1.5f);
        Assert.True(Posted("world_zoom_movement"));
        Assert.True(Posted("intro_fall_into_clock"));
        // The second tap moves on to the return-to-intro room and activates it.
        Assert.Equal(Room.Name.ExitToIntro, RoomManager.ActiveRoom);
        Assert.True(exit.gameObject.activeSelf);
    }

    [Fact]
    public void J092_EndCardShowsTheMinutesAndTheLinksAfterEightSeconds()
    {
        // 185 seconds played shows as 3 minutes.
        TimeCounter.SecondsPlayed = 185;
        var first = Make("FirstText");
        first.SetActive(false);
        var text = Add<TextMeshPro>("Text");
        var links = Make("Links");
        links.SetActive(false);
        var end = Make("EndSequence2");
        end.SetActive(false);
        var seq = end.AddComponent<EndSequence2>();
        seq.firstText = first; seq.textMeshPro = new[] { text }; seq.buttons = links;
        seq.lostTime = Add<TimeYouLost>("Minutes");
        seq.lostTime.textMeshPro = seq.lostTime.gameObject.AddComponent<TextMeshPro>();
        end.SetActive(true);

        UnityHost.Seconds(1.1f);
        Assert.True(first.activeSelf);
        Assert.Equal("3", seq.lostTime.textMeshPro.text);
        Assert.Equal(1f, text.color.a, 2);
        // The links appear between 7.8 s and 8.1 s after activation, and the text has faded out by
        // 9.2 s.
        UnityHost.Seconds(6.7f);
        Assert.False(links.activeSelf);
        UnityHost.Seconds(0.3f);
        Assert.True(links.activeSelf);
        UnityHost.Seconds(1.1f);
        Assert.Equal(0f, text.color.a, 2);

        Application.isEditor = true;
        // In the editor, T logs the minutes played.
        UnityHost.PressKey(KeyCode.T);
        Assert.Contains("Minutes Played: 3", Debug.messages);
    }

    [Fact]
    public void J093_TappingTheEndTextRemovesTheMinutesAndReturnsToTheIntro()
    {
        TapScene();
        var exit = EndRooms();
        var minutes = Add<TimeYouLost>("Minutes");
        minutes.textMeshPro = minutes.gameObject.AddComponent<TextMeshPro>();
        minutes.textMeshPro.text = "42";
        var sign = Sign<FromTextToExit>((s, label) => { s.colObj = label; s.timeNumber = minutes; });
        UnityHost.Frame();

        UnityHost.Tap(ScreenOf(Vector3.zero));
        UnityHost.Frame();
        // The tap clears the minutes text and hides the sign's own label.
        Assert.Equal("", minutes.textMeshPro.text);
        Assert.True(Posted("world_zoom_movement"));
        Assert.True(Posted("intro_fall_into_clock"));
        Assert.False(sign.m_Text.enabled);
        UnityHost.Seconds(0.5f);
        Assert.Equal(Room.Name.ExitToIntro, RoomManager.ActiveRoom);
        Assert.True(exit.gameObject.activeSelf);
    }

    // The return-to-intro room first, then the intro; the effect camera and the fade as in a level scene.
    ExitToIntro exitRoom;
    /// <summary>
    /// ReturnScene sets both fields for the tests that follow it.
    /// </summary>
    Vignette vignette;

    void ReturnScene()
    {
        SaveSystem.Load(true);
        Add<ThemeAndAmbience>("ThemeAndAmbience");
        var f = AddFade();
        var effect = Make("EffectCam");
        // The effect camera is wired while inactive, so it starts with its camera, fade and
        // vignette set.
        effect.SetActive(false);
        var effectCam = effect.AddComponent<EffectCam>();
        effectCam.cam = effect.AddComponent<Camera>();
        effectCam.fade = f;
        vignette = effectCam.vignette = Add<Vignette>("Vignette", default, effect.transform);
        vignette.effectCam = effectCam;
        vignette.skinnedMeshRenderer = vignette.gameObject.AddComponent<SkinnedMeshRenderer>();
        vignette.anim = vignette.gameObject.AddComponent<VignetteAnim>();
        vignette.radii = new[] { Make("r0").transform, Make("r1").transform, Make("r2").transform };
        vignette.gradientColor = Color.white;
        effect.SetActive(true);
        var rooms = Add<RoomManager>("Rooms");
        exitRoom = Add<ExitToIntro>("ExitToIntro", default, rooms.transform);
        exitRoom.RoomName = Room.Name.ExitToIntro;
        // Fade-out and fade-in of 0.2 s each finish within the 0.5 s the tests wait after leaving.
        exitRoom.fadeTiming = new Fade.Timing { fadeOutTime = 0.2f, fadeInTime = 0.2f };
        // The intro room stays inactive until the exit room leaves for it.
        IntroRoom(rooms.transform);
    }

    [Fact]
    public void J094_ReturnRoomDarkensOnEntryAndItsExitChangesToTheIntro()
    {
        ReturnScene();
        TapCircles.LightAngle = 55;
        UnityHost.Frame(2);
        // Two frames after the return room is entered, LightAngle has been reset from 55 to 0.
        Assert.Equal(0, TapCircles.LightAngle);
        // The vignette gradient is set to black even though gradientColor was white.
        Assert.Equal(Color.black, vignette.skinnedMeshRenderer.sharedMaterial.GetColor("GradientColor"));

        exitRoom.Exit(Room.Name.Intro);
        UnityHost.Seconds(0.5f);
        Assert.Equal(Room.Name.Intro, RoomManager.ActiveRoom);
        Assert.False(exitRoom.gameObject.activeSelf);
    }

    [Fact]
    public void J095_DoorTextTypesATapShowsItAllAndTheNextTapLeavesForTheIntro()
    {
        ReturnScene();
        var door = Make("DoorText", default, exitRoom.transform);
        door.SetActive(false);
        var tmp = door.AddComponent<TextMeshPro>();
        tmp.text = "Go home now";
        var typer = door.AddComponent<FadeInCharacters>();
        typer._timeInSeconds = 0.1f;
        typer.room = exitRoom;
        door.SetActive(true);

        UnityHost.Seconds(0.35f);
        Assert.True(Posted("world_text_type_start"));
        // At 0.1 s per character, about 0.35 s typed two to four characters.
        Assert.InRange(tmp.text.Length, 2, 4);
        // xUnit's StartsWith takes the expected start first, so this checks that the typed text is
        // a prefix of the full line.
        Assert.StartsWith(tmp.text, "Go home now");
        UnityHost.Tap(new Vector2(500, 500));
        // The first tap completes the text at once but stays in the room.
        UnityHost.Frame(12);
        Assert.Equal("Go home now", tmp.text);
        Assert.True(Posted("world_text_type_stop"));
        Assert.Equal(Room.Name.ExitToIntro, RoomManager.ActiveRoom);

        UnityHost.Tap(new Vector2(500, 500));
        // The second tap leaves right away and posts its sound before any time passes.
        Assert.True(Posted("intr_release_lar"));
        UnityHost.Seconds(0.5f);
        Assert.Equal(Room.Name.Intro, RoomManager.ActiveRoom);
    }

    static ValentineDemoEnd DemoEnd(out GameObject restart)
    {
        var go = Make("DemoEnd");
        go.SetActive(false);
        var demo = go.AddComponent<ValentineDemoEnd>();
        demo.tmp1 = Add<TextMeshPro>("Text1");
        demo.tmpA = Add<TextMeshPro>("TextAmalie");
        restart = demo.resText = Make("Restart");
        restart.SetActive(false);
        go.SetActive(true);
        return demo;
    }

    [Fact]
    public void J096_DemoEndHoldsEachTextUntilATapAndShowsAmaliesSecondText()
    {
        SisterSet.SetAmalie();
        var demo = DemoEnd(out var restart);
        // Without a tap, the first text is shown fully after 4 s, and Amalie's second text is
        // still hidden.
        UnityHost.Seconds(4f);
        Assert.Equal(1f, demo.tmp1.color.a, 2);
        Assert.Equal(0f, demo.tmpA.color.a);

        UnityHost.Tap(new Vector2(500, 500));
        UnityHost.Seconds(1.5f);
        Assert.Equal(0f, demo.tmp1.color.a, 2);
        Assert.Equal(1f, demo.tmpA.color.a, 2);
        // The restart text waits for a tap rather than for time.
        UnityHost.Seconds(3f);
        Assert.False(restart.activeSelf);

        // The second tap fades Amalie's text out and shows the restart text within 0.8 s.
        UnityHost.Tap(new Vector2(500, 500));
        UnityHost.Seconds(0.8f);
        Assert.Equal(0f, demo.tmpA.color.a, 2);
        Assert.True(restart.activeSelf);
    }

    [Fact]
    public void J096_LaerkesTextHoldsSevenSecondsDespiteAnEarlyTapAndHasNoSecondText()
    {
        SisterSet.SetLærke();
        var demo = DemoEnd(out var restart);
        UnityHost.Seconds(1f);
        // This tap comes 1 s in and is ignored: the text is still fully shown at 7 s and the
        // restart text is not.
        UnityHost.Tap(new Vector2(500, 500));
        UnityHost.Seconds(6f);
        Assert.Equal(1f, demo.tmp1.color.a, 2);
        Assert.False(restart.activeSelf);
        UnityHost.Seconds(1.5f);
        Assert.True(restart.activeSelf);
        // Lærke's ending never shows the second text.
        Assert.Equal(0f, demo.tmpA.color.a);
    }

    static (GameObject restart, GameObject loading) Restart()
    {
        var restart = Make("TextRestart");
        restart.SetActive(false);
        var loading = Make("TextLoading");
        loading.SetActive(false);
        var r = Add<RestartWhenDone>("RestartWhenDone");
        r.textRestart = restart; r.textLoading = loading;
        return (restart, loading);
    }

    [Fact]
    public void J097_TapAfterTheEndWipesTheSaveAndLoadsTheTitle()
    {
        // MainMenu.Load is static, so it is set back to false at the end of the test.
        MainMenu.Load = true;
        SaveSystem.Load(true);
        SaveSystem.CurrentLevel = 2;
        SaveSystem.Save();
        var (restart, loading) = Restart();
        // The restart text appears once 5 s have passed.
        UnityHost.Seconds(5.1f);
        Assert.True(restart.activeSelf);

        UnityHost.Tap(new Vector2(500, 500));
        Assert.Equal("TitleScreen_New", SceneManager.GetActiveScene().name);
        Assert.False(restart.activeSelf);
        Assert.True(loading.activeSelf);
        SaveSystem.Load(false);
        // The tap wiped the save before it loaded the title screen.
        Assert.False(SaveSystem.FoundSaveGame);
        MainMenu.Load = false;
    }

    [Fact]
    public void J097_TapsBeforeFiveSecondsDoNotRestart()
    {
        MainMenu.Load = true;
        SaveSystem.Load(true);
        SaveSystem.CurrentLevel = 2;
        SaveSystem.Save();
        var (restart, loading) = Restart();
        UnityHost.Seconds(4f);
        UnityHost.Tap(new Vector2(500, 500));
        // A tap at 4 s comes before the restart is offered, so the scene and the save stay as they
        // were.
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
        Assert.False(loading.activeSelf);
        SaveSystem.Load(false);
        Assert.True(SaveSystem.FoundSaveGame);
        MainMenu.Load = false;
    }

    [Fact]
    public void J098_LoadingScreenFadesToBlackLoadsTheLoadingSceneThenAddsTheLevel()
    {
        var changer = Add<SceneChanger>("SceneChanger");
        var fade = Add<FadeToBlack>("FadeToBlack");
        fade.sprite = fade.gameObject.AddComponent<SpriteRenderer>();
        fade.sceneChanger = changer;
        fade.fadeInTime = fade.fadeOutTime = 1;
        changer.fade = fade;
        UnityHost.Frame();
        // The fade sprite starts transparent.
        Assert.Equal(0f, fade.sprite.color.a);

        changer.FadeIn();
        UnityHost.Seconds(0.5f);
        // Halfway through the 1 s fade-in, the alpha is between 0.3 and 0.7.
        Assert.InRange(fade.sprite.color.a, 0.3f, 0.7f);
        UnityHost.Seconds(0.6f);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        // At 1.1 s the loading scene is active, but the level has not been added yet.
        Assert.DoesNotContain("TockAmalie", SceneManager.loaded);
        UnityHost.Seconds(10); // fade out, the level added, fade in and out once; then it rests
        Assert.Equal(new[] { "LoadingScene", "TockAmalie" }, SceneManager.loaded);
        Assert.Equal(0f, fade.sprite.color.a, 1);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);

        changer.FadeIn(); // the screen is started again on the persistent objects
        UnityHost.Seconds(12);
        // The second run loads the loading scene and the level again, so each appears twice in
        // order.
        Assert.Equal(new[] { "LoadingScene", "TockAmalie", "LoadingScene", "TockAmalie" }, SceneManager.loaded);
    }
}
