/*
 * Checks the game's sound hooks by building each component with Wired or Add and then reading what
 * AkSoundEngine recorded: posted events with the object they were posted on, per-object and global
 * RTPC values, states, loaded banks and the suspended flag. Count and Posted filter those events
 * by name and, optionally, by object, and Rtpc reads one object's RTPC value. The clock helpers
 * turn a minute hand in small steps with a frame after each, so the clicking and gong components
 * are checked at every angle in between.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    static int Count(string name, GameObject on = null)
    {
        // When on is null any object matches; otherwise only events posted on that object count.
        return AkSoundEngine.PostedEvents.Count(e => e.name == name && (on == null || e.gameObject == on));
    }

    static bool Posted(string name, GameObject on = null) { return Count(name, on) > 0; }

    static float Rtpc(GameObject emitter, string name) { return AkSoundEngine.ObjectRTPCs[emitter][name]; }

    // A clock whose minute hand clicks through its SoundWheel, as the scene's Clock object holds both.
    static Clock ClickingClock(Action<SoundWheel> wire)
    {
        var go = Make("Clock");
        go.SetActive(false);
        var wheel = go.AddComponent<SoundWheel>();
        wheel.amalieSound = "ama_clock_click";
        wheel.laerkeSound = "lar_clock_click";
        wheel.division = 12;
        wheel.triggerAngle = 10;
        // wire runs before Clock is added and the object turns on, so tests can set the level-3
        // fields first.
        wire(wheel);
        var clock = go.AddComponent<Clock>();
        go.SetActive(true);
        return clock;
    }

    static void TurnMinuteHand(Clock clock, float degrees, float step)
    {
        // Steps until the turned amount reaches degrees in absolute value, with a 1e-3 margin for
        // float drift. Degrees 25 and step 1 make 25 calls, and a negative step counts turned
        // downward.
        for (float turned = 0; Mathf.Abs(turned) < Mathf.Abs(degrees) - 1e-3f; turned += step)
        {
            clock.AddToMinuteAngle(step);
            UnityHost.Frame();
        }
    }

    [Fact]
    public void J107_TheSoundSystemLoadsItsBankAppliesTheSavedVolumesAndSuspendsWithoutFocus()
    {
        // The sfx volume is stored before the AudioManager instance is first fetched. Music is
        // never stored, and the test expects 1.
        PlayerPrefs.SetFloat("mixer_volume_sfx", 0.4f);
        var audio = Singleton<AudioManager>.Instance;
        Assert.Contains("wwise_bank", AkSoundEngine.LoadedBanks);
        Assert.Equal(0.4f, AkSoundEngine.GlobalRTPCs["rtpc_sfx_vol"], 3);
        Assert.Equal(1f, AkSoundEngine.GlobalRTPCs["rtpc_music_vol"], 3);
        Assert.Equal(0.4f, audio.sfxVolume, 3);

        // Losing focus suspends the engine and regaining it resumes it.
        UnityHost.Focus(false);
        Assert.True(AkSoundEngine.IsSuspended);
        UnityHost.Focus(true);
        Assert.False(AkSoundEngine.IsSuspended);
    }

    [Fact]
    public void AnEventHookWithoutAnEventNamePostsNothing()
    {
        var hook = Wired<PlayWwiseSound>("Hook", h => h.wwiseEvent = "");
        hook.PlaySound();
        Assert.Empty(AkSoundEngine.PostedEvents);
    }

    [Fact]
    public void J108_TheDelayedSoundFiresOnADesktopBuildOnlyWhenAskedTo()
    {
        // sfx asks only for device playback and desk only for desktop, both with a 0.5 s delay.
        var sfx = Wired<TriggerSoundEvent>("Sfx", t =>
        {
            t.eventName = "door_creak";
            t.delay = 0.5f;
            t.triggerOnDevice = true;
        });
        var desk = Wired<TriggerSoundEvent>("DeskSfx", t => { t.eventName = "door_creak"; t.delay = 0.5f; t.triggerOnDesktop = true; });
        // At 0.4 s the delay has not run out for either object.
        UnityHost.Seconds(0.4f);
        Assert.False(Posted("door_creak"));
        UnityHost.Seconds(2);
        Assert.False(Posted("door_creak", sfx.gameObject));
        Assert.True(Posted("door_creak", desk.gameObject));

        // A direct Trigger(true) call posts on sfx at once.
        sfx.Trigger(true);
        Assert.True(Posted("door_creak", sfx.gameObject));
    }

    [Fact]
    public void J109_TheIntroStartsLaerkesThemeAndTheAmbienceFollowsTheHourAndItsAnimation()
    {
        SisterSet.SetLærke();
        // The hour is read before and after setup, so the test still passes if it crosses an hour
        // boundary.
        int hourBefore = DateTime.Now.Hour;
        var theme = Add<ThemeAndAmbience>("ThemeAndAmbience");
        Wired<Intro>("Intro", intro =>
        {
            intro.lid = Make("Lid", default, intro.transform);
            intro.lid.AddComponent<MeshRenderer>();
            intro.faceAmalie = Make("FaceAmalie", default, intro.transform);
            intro.faceLaerke = Make("FaceLaerke", default, intro.transform);
            intro.lidText = Make("LidText", default, intro.transform);
        });
        Assert.True(Posted("ms_intro", theme.gameObject));
        Assert.False(Posted("amb_intro"));

        ThemeAndAmbience.RTPC07(); // an animation event on the intro's timeline
        UnityHost.Frame();
        // The RTPC07 call leaves percentage at 0.7 on the theme object.
        Assert.Equal(0.7f, Rtpc(theme.gameObject, "percentage"), 3);
        Assert.Contains(Rtpc(theme.gameObject, "rtpc_time_of_day"), new float[] { hourBefore, DateTime.Now.Hour });
        ThemeAndAmbience.RTPC0();
    }

    [Fact]
    public void J110_Level2StartsTheForestAmbienceInTheRain()
    {
        var amb = Wired<PlayForestAmbience>("ForestAmbience", a => a.isLevel2 = true);
        UnityHost.Frame();
        Assert.True(Posted("amb_to_forest", amb.gameObject));
        Assert.True(Posted("amb_rain_start", amb.gameObject));
        Assert.Equal("forest", AkSoundEngine.States["location"]);
    }

    [Fact]
    public void Level3ForestAmbiencePlaysEachDirectionFromItsOwnPlace()
    {
        var places = new[] { "TrainStation", "House", "Well", "ClockShop" }.Select(n => Make(n)).ToArray();
        Wired<PlayForestAmbience>("ForestAmbience", a =>
        {
            a.isLevel3 = true;
            a.tStation = places[0]; a.house = places[1]; a.well = places[2]; a.cShop = places[3];
            a.northSound = "amb_north"; a.eastSound = "amb_east"; a.southSound = "amb_south"; a.westSound = "amb_west";
        });
        UnityHost.Frame();
        Assert.True(Posted("amb_north", places[0]));
        Assert.True(Posted("amb_east", places[1]));
        Assert.True(Posted("amb_south", places[2]));
        Assert.True(Posted("amb_west", places[3]));
        Assert.True(Posted("amb_to_forest"));
        Assert.False(Posted("amb_rain_start"));
    }

    [Fact]
    public void J111_AnimationEventHooksPostTheirSounds()
    {
        // With Amalie set, the hour hook posts ama_tick and never lar_tick.
        SisterSet.SetAmalie();
        var hour = Wired<PlayHourSounds>("HourSounds", h => { h.wwiseEventTicking_Ama = "ama_tick"; h.wwiseEventTicking_Lar = "lar_tick"; });
        hour.ClockTicking();
        hour.LightOn();
        var ticking = Add<PlayTickingSound>("Ticking");
        ticking.TickingSound();
        var strike = Add<PlayTowerClockStrike>("TowerClock");
        strike.ClockStrike();
        Wired<PlayGunfire>("Gun", g => g.wwiseEvent = "gunfire");
        UnityHost.Frame();

        Assert.True(Posted("ama_tick", hour.gameObject));
        Assert.False(Posted("lar_tick"));
        Assert.True(Posted("lightbulb_on", hour.gameObject));
        Assert.True(Posted("ama_ticking_loop", ticking.gameObject));
        Assert.True(Posted("clock_strike", strike.gameObject));
        Assert.True(Posted("gunfire"));
    }

    [Fact]
    public void J112_TickingPlaysWhileTheObjectIsOn()
    {
        var tick = Wired<TickingSound>("Ticking", t => { t.ticStart = "tic_start"; t.ticStop = "tic_stop"; });
        Assert.True(Posted("tic_start", tick.gameObject));
        Assert.False(Posted("tic_stop"));
        // Deactivating the object posts the stop event.
        tick.gameObject.SetActive(false);
        Assert.True(Posted("tic_stop", tick.gameObject));
    }

    [Fact]
    public void J113_TheMinuteHandClicksOncePerNotchItPassesInLaerkesSound()
    {
        SisterSet.SetLærke();
        var clock = ClickingClock(w => { });
        UnityHost.Frame();
        // 12 notches of 30°, each clicking as the hand comes within 5° of its middle (15°, 45°, 75°, ...)
        TurnMinuteHand(clock, 25, 1);
        Assert.Equal(1, Count("lar_clock_click", clock.gameObject));
        TurnMinuteHand(clock, 10, 1); // over the edge of the next notch
        Assert.Equal(1, Count("lar_clock_click"));
        TurnMinuteHand(clock, 55, 1);
        Assert.Equal(3, Count("lar_clock_click"));
        Assert.False(Posted("ama_clock_click"));
    }

    [Fact]
    public void OnLevel3TheClickIsMixedByTheTowerCameraHeight()
    {
        SisterSet.SetAmalie();
        var cam = Wired<VerticalSwipeCam>("TowerCam", c => { c.max = 10; c.startingAtTop = true; });
        var clock = ClickingClock(w => { w.isLevel3 = true; w.cam = cam; });
        UnityHost.Frame();
        // Ten 2° steps reach 20° and pass the 15° middle once. With the tower camera starting at
        // the top, percentage is expected to be 1.
        TurnMinuteHand(clock, 20, 2);
        Assert.Equal(1, Count("ama_clock_click", clock.gameObject));
        Assert.Equal(1f, Rtpc(clock.gameObject, "percentage"), 3);
    }

    /// <summary>
    /// The minute angle is in degrees at 6° per minute, and the gong reads the clock it is given.
    /// </summary>
    static HourGong Gong(float startMinuteAngle, bool level3 = false)
    {
        var clock = Add<Clock>("Clock");
        clock.minuteAngle = startMinuteAngle;
        return Wired<HourGong>("HourGong", g => { g.clock = clock; g.isLevel3 = level3; });
    }

    [Fact]
    public void J114_TurningTheClockForwardRingsEachHourTheHandCameRoundTo()
    {
        var gong = Gong(50 * 6); // 0:50, already past :45, so 1:00 stays silent
        UnityHost.Frame();
        // Eighty 6° steps pass 1:45 and 2:00, so the bell is expected once, and level 1 never uses
        // the tower chime.
        TurnMinuteHand(gong.clock, 80 * 6, 6); // on past 1:45 to 2:10, a minute a frame
        Assert.Equal(1, Count("world_level1_bell"));
        Assert.False(Posted("tower_chime"));
    }

    [Fact]
    public void TurningTheClockBackPastTheHourStaysSilent()
    {
        var gong = Gong(110 * 6); // 1:50
        UnityHost.Frame();
        TurnMinuteHand(gong.clock, 70 * 6, -6); // back past 1:45 and 1:00 to 0:40
        // Seventy steps of -6° move from 1:50 back to 0:40.
        Assert.Equal(0, Count("world_level1_bell"));
    }

    [Fact]
    public void J115_TheTowerChimesWhenTheMinuteHandPassesTwelveAfterItsFirstPass()
    {
        // The trigger sits at (0, 2, 0) and the minute hand at (0, 2.2, 0) under a pivot at the
        // origin.
        var cam = Wired<VerticalSwipeCam>("TowerCam", c => { c.max = 10; c.startingAtTop = true; });
        var trigger = Wired<TowerHourTrigger>("HourTrigger", t => t.cam = cam, new Vector3(0, 2, 0));
        trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        var hands = Make("Hands");
        var minute = Make("MinuteHand", new Vector3(0, 2.2f, 0), hands.transform);
        minute.tag = "C1";
        minute.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        // the hour hand passes too, but only the minute hand counts
        Make("HourHand", new Vector3(0, 1.7f, 0), hands.transform).AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        // Starting at 180° about z puts the minute hand at (0, -2.2, 0), away from the trigger.
        hands.transform.localEulerAngles = new Vector3(0, 0, 180);

        // Each set of 36 steps of 10° is one full turn. The first turn must stay silent, and the
        // second must chime exactly once, with percentage 1.
        for (int i = 0; i < 36; i++) { hands.transform.Rotate(0, 0, 10); UnityHost.Frame(); }
        Assert.False(Posted("tower_chime_light"));
        for (int i = 0; i < 36; i++) { hands.transform.Rotate(0, 0, 10); UnityHost.Frame(); }
        Assert.Equal(1, Count("tower_chime_light", trigger.gameObject));
        Assert.Equal(1f, Rtpc(trigger.gameObject, "percentage"), 3);
    }
}
