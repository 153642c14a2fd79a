/*
 * Exercises four level puzzles by building each one's objects in code, activating the scene, then
 * driving frames, taps, mouse drags or simulated seconds through UnityHost. Each test asserts on
 * the puzzle's static flags, the active state of its child objects and the sound events recorded
 * by AkSoundEngine. The setup helpers only fill fields, and every test wires all of them before
 * calling scene.SetActive(true). Most tests end by clearing a solved flag by hand and calling
 * Reload, so they also show that the flag reached the save file and comes back from it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests : LevelTest
{
    /// <summary>
    /// Camera.main is read by the clock test for the lid, and taps and the gear drag are aimed at
    /// screen points from ScreenOf.
    /// </summary>
    public PuzzleTests()
    {
        MainCamera();
    }

    /// <summary>
    /// With trigger set the box becomes a trigger volume, as the machine triggers and the
    /// camera-look zone use; otherwise it is a solid collider for taps to hit.
    /// </summary>
    static BoxCollider Box(GameObject g, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// True if AkSoundEngine's recorded events hold one with exactly this name, posted on any
    /// object.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }

    // Reads the save file back into the statics.
    static void Reload() { SaveSystem.Load(false); }

    [Fact]
    public void J062_WellMachineOpensWhenAllContactsTouch()
    {
        // Two contacts are needed. Triggers sit at x = 0 and x = 5, and each symbol collider
        // starts 3 units above its trigger, out of contact.
        var listener = In<MachineListener>("machine");
        listener.contactsNeeded = 2;
        var contacts = new List<GameObject>();
        for (int i = 0; i < 2; i++)
        {
            var trigger = In<MachineTrigger>("trigger" + i, new Vector3(i * 5, 0, 0));
            trigger.machineListener = listener;
            Box(trigger.gameObject, true);
            var symbol = In<BoxCollider>("symbol" + i, new Vector3(i * 5, 3, 0));
            contacts.Add(symbol.gameObject);
        }
        scene.SetActive(true);

        // Moving symbol 0 onto trigger 0 makes one contact of two, so the machine must still be
        // shut.
        contacts[0].transform.position = Vector3.zero;
        // Several frames are run so the physics contact is registered before the check.
        UnityHost.Frame(3);
        Assert.False(MachineListener.OpenedUp);

        // Symbol 1 reaches trigger 1 at (5, 0, 0). With both contacts touching, the listener opens
        // and posts the chimes.
        contacts[1].transform.position = new Vector3(5, 0, 0);
        UnityHost.Frame(3);
        Assert.True(MachineListener.OpenedUp);
        Assert.True(Posted("event_chimes"));

        // The flag is cleared by hand, so only a value already written to the save can make it
        // true again after Reload.
        MachineListener.OpenedUp = false;
        Reload();
        Assert.True(MachineListener.OpenedUp);
    }

    /// <summary>
    /// Each key is tagged with its own name, gets a light child and points at the machine, with its
    /// own 0.3 s and 0.6 s timings next to the machine's 0.2 s and 0.5 s.
    /// </summary>
    MorseButton MorseKey(string tag, float x, MorseMachine machine, GameObject[] all)
    {
        var key = In<MorseButton>(tag, new Vector3(x, 0, 0));
        key.gameObject.tag = tag;
        Box(key.gameObject);
        // All keys share one array that the caller fills after creating them, so each key sees the
        // full set once the test writes it.
        key.button = all;
        key.buttonLight = Make("light", default, key.transform);
        key.morseMac = machine;
        key.shortTime = 0.3f;
        key.longTime = 0.6f;
        return key;
    }

    /// <summary>
    /// Builds a machine expecting code, with a key transform, a glow object, a red indicator
    /// colour, one indicator per symbol and a lamp with on, off and half objects.
    /// </summary>
    MorseMachine MorseSetup(string code)
    {
        var machine = In<MorseMachine>("morse machine", new Vector3(0, 5, 0));
        machine.key = Make("key", default, machine.transform).transform;
        machine.keyDepth = 0.1f;
        machine.shortTime = 0.2f;
        machine.longTime = 0.5f;
        machine.code = code;
        machine.indicatorColor = Color.red;
        machine.buttonGlow = Make("glow", default, machine.transform);
        // The array length follows code.Length, so "-..---" gets six indicators.
        machine.indicators = new MorseIndicator[code.Length];
        for (int i = 0; i < code.Length; i++)
        {
            var indicator = In<MorseIndicator>("indicator" + i);
            indicator.sR = indicator.gameObject.AddComponent<SpriteRenderer>();
            indicator.shortTime = 0.1f; indicator.growTime = 0.2f; indicator.growScale = 3f; indicator.fadeTime = 0.1f;
            machine.indicators[i] = indicator;
        }
        var lamp = In<MorseLamp>("lamp");
        lamp.lampOn = Make("on", default, lamp.transform);
        lamp.lampOff = Make("off", default, lamp.transform);
        lamp.halfOff = Make("half", default, lamp.transform);
        machine.lamp = lamp;
        return machine;
    }

    [Fact]
    public void J082_RightMorseCodeMakesTheButtonGlow()
    {
        // Six symbols and only two keys, tagged C1 and C6, in the scene.
        var machine = MorseSetup("-..---");
        var all = new GameObject[2];
        var c1 = MorseKey("C1", -2, machine, all);
        var c6 = MorseKey("C6", 2, machine, all);
        all[0] = c1.gameObject; all[1] = c6.gameObject;
        scene.SetActive(true);
        UnityHost.Frame();

        // Tapping C1 starts playback, and while it runs NoTapWhileMorsing is set. Two seconds
        // later there is still no glow, so C1 does not solve the puzzle.
        UnityHost.Tap(ScreenOf(c1.transform.position));
        UnityHost.Frame();
        Assert.True(MorseMachine.NoTapWhileMorsing);
        UnityHost.Seconds(2f);
        Assert.False(MorseMachine.ButtonGlows);

        // Tapping C6 and waiting 2.5 s lets it play out. The test then expects the glow, the lamp
        // on and taps allowed again.
        UnityHost.Tap(ScreenOf(c6.transform.position));
        UnityHost.Seconds(2.5f);

        Assert.True(MorseMachine.ButtonGlows);
        Assert.False(MorseMachine.NoTapWhileMorsing);
        Assert.True(machine.buttonGlow.activeSelf);
        Assert.True(machine.lamp.lampOn.activeSelf);
        // Counts every morse_button_beep_…_start event over both taps; the test expects six, one
        // per symbol of the code.
        Assert.Equal(6, AkSoundEngine.PostedEvents.Count(e => e.name.StartsWith("morse_button_beep_") && e.name.EndsWith("_start")));
        Assert.Equal(Color.red, MorseIndicator.color);
        // The expected width of 3 equals the growScale given to every indicator in MorseSetup.
        Assert.Equal(3f, machine.indicators[3].sR.size.x); // the first dash of ---

        MorseMachine.ButtonGlows = false;
        Reload();
        Assert.True(MorseMachine.ButtonGlows);
    }

    [Fact]
    public void J082_WrongMorseCodeFadesTheIndicatorsOut()
    {
        // A three-symbol code and a single key C4. After 6 s the wrong entry is expected to post
        // gen_negative, show the lamp's off object and bring every indicator's alpha to 0 within
        // two decimals.
        var machine = MorseSetup("-..");
        var all = new GameObject[1];
        var c4 = MorseKey("C4", 0, machine, all);
        all[0] = c4.gameObject;
        scene.SetActive(true);
        UnityHost.Frame();

        UnityHost.Tap(ScreenOf(c4.transform.position));
        UnityHost.Seconds(6f);

        Assert.False(MorseMachine.ButtonGlows);
        Assert.True(Posted("gen_negative"));
        Assert.True(machine.lamp.lampOff.activeSelf);
        Assert.All(machine.indicators, i => Assert.Equal(0f, i.sR.color.a, 2));
    }

    [Fact]
    public void J083_LitLampsOpenTheGateWhenTheCameraLooksAtTheTower()
    {
        // Clears the static fields On01 to On24 by reflection; ToString("00") builds the two-digit
        // names, e.g. 2 gives "On02".
        for (int i = 1; i <= 24; i++) typeof(WorldLamps).GetField("On" + i.ToString("00")).SetValue(null, false);
        var manager = In<WorldLampManager>("lamp manager");
        manager.lamps = new GateLights[2];
        for (int i = 0; i < 2; i++)
        {
            // The two lamps sit at x = -1.5 and x = 1.5.
            var lamp = In<GateLights>("lamp" + i, new Vector3(i * 3 - 1.5f, 0, 0));
            lamp.light = Make("light", default, lamp.transform);
            Box(lamp.gameObject);
            manager.lamps[i] = lamp;
        }
        // The solution has only the second lamp lit.
        manager.solution = new[] { false, true };

        var gate = In<OpenTowerGate>("gate", new Vector3(0, 20, 0));
        gate.left = Make("left", default, gate.transform);
        gate.right = Make("right", default, gate.transform);
        gate.towerCollider = Box(Make("tower", new Vector3(0, 30, 0), gate.transform));
        gate.myself = Box(gate.gameObject);
        gate.timeToOpen = 1f;
        gate.openAngle = 80f;
        manager.gate = gate;

        var doors = In<IsCameraLookingAtDoors>("looking at doors", new Vector3(50, 0, 0));
        doors.woMan = manager;
        Box(doors.gameObject, true);
        var camLook = In<BoxCollider>("camera look", new Vector3(-50, 0, 0));
        scene.SetActive(true);
        UnityHost.Frame();

        // The tap reaches the lamp with no frame run after it. The test expects On02, the light on
        // and GateOpened at once, while the door sound still waits.
        UnityHost.Tap(ScreenOf(manager.lamps[1].transform.position));
        Assert.True(WorldLamps.On02);
        Assert.True(manager.lamps[1].light.activeSelf);
        Assert.True(WorldLampManager.GateOpened);
        Assert.False(Posted("door_metal_open"));

        // The camera-look collider moves from x = -50 into the trigger at x = 50. After 1.5 s,
        // beyond timeToOpen of 1 s, the right door is expected at openAngle 80° and the tower
        // collider enabled.
        camLook.transform.position = doors.transform.position;
        UnityHost.Seconds(1.5f);

        Assert.True(Posted("door_metal_open"));
        Assert.Equal(80f, gate.right.transform.localEulerAngles.y, 1);
        Assert.True(gate.towerCollider.enabled);

        // Both the gate flag and the lamp flag are cleared, and Reload must restore both.
        WorldLampManager.GateOpened = false;
        WorldLamps.On02 = false;
        Reload();
        Assert.True(WorldLampManager.GateOpened);
        Assert.True(WorldLamps.On02);
    }

    [Fact]
    public void J072_ClockShopClockTrapsTheRavenAfterTheGear()
    {
        var manager = In<ClockShopClockManager>("clock manager");
        var lid = In<ClockFaceLid>("lid");
        // The lid starts turned 120° about Y, and closing it is expected to bring it back to
        // identity.
        lid.transform.localRotation = Quaternion.Euler(0, 120, 0);
        lid.internalStuff = Make("internal", default, lid.transform);
        lid.cam = Camera.main.transform;
        lid.lidMats = new[] { new Material(Shader.Find("Sprites/Default")), new Material(Shader.Find("Sprites/Default")) };
        lid.meshRenderer = lid.gameObject.AddComponent<MeshRenderer>();
        var specks = In<RavenSpecks>("specks");
        specks.raven = Make("raven", default, specks.transform);
        specks.ravenShadow = Make("shadow", default, specks.transform).AddComponent<SpriteRenderer>();
        // One linear 0-to-1 curve serves as the move, alpha and size curve.
        specks.moveCurve = specks.alphaCurve = specks.sizeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        specks.activeSpecs = new List<RavenSpeck>();
        specks.spriteInfos = new RavenSpecks.SpriteInfo[0];
        manager.lid = lid;
        manager.ravenSpecks = specks;
        var gear = In<RotateCogwheelRight>("gear", new Vector3(0, -2, 0));
        Box(gear.gameObject);
        gear.cogWheel = Make("cogwheel");
        gear.onlyGearLeft = true;
        gear.clockMan = manager;
        scene.SetActive(true);
        UnityHost.Frame();

        // turn the gear clockwise, a little more than two full turns
        Vector2 center = ScreenOf(gear.transform.position);
        // The mouse presses 20 px above the gear's centre, then the loop drags it around a 200 px
        // circle.
        UnityHost.Mouse(center + Vector2.up * 20);
        UnityHost.Button(true);
        UnityHost.Frame();
        // The angle runs 90, 70, … -650 while it stays above -670. That is 38 positions and 740°
        // swept clockwise, just over the 720° of two turns.
        for (float a = 90; a > 90 - 760; a -= 20)
        {
            UnityHost.Mouse(center + new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)) * 200);
            UnityHost.Frame();
        }
        UnityHost.Button(false);
        UnityHost.Frame();
        // On release the puzzle is solved, the raven is sucked in, a cutscene runs and the lid
        // starts to close.
        Assert.True(ClockShopClockManager.IsSolved);
        Assert.True(ClockShopClockManager.SuckedInRaven);
        Assert.True(CutScene.IsPlaying);
        Assert.True(Posted("mc_close_begin"));

        // After 2.5 s the lid is shut and the vanishing animation has begun, while the cutscene
        // still runs.
        UnityHost.Seconds(2.5f);
        Assert.Equal(Quaternion.identity, lid.transform.localRotation);
        Assert.True(Posted("mc_closed_complete"));
        Assert.True(RavenSpecks.VanishingAnim);
        Assert.True(CutScene.IsPlaying);

        // After 5 s more the raven is hidden and the cutscene is over.
        UnityHost.Seconds(5f);
        Assert.False(specks.raven.activeSelf);
        Assert.False(CutScene.IsPlaying);

        // Both flags are cleared together, and Reload must restore each of them.
        ClockShopClockManager.IsSolved = ClockShopClockManager.SuckedInRaven = false;
        Reload();
        Assert.True(ClockShopClockManager.IsSolved);
        Assert.True(ClockShopClockManager.SuckedInRaven);

        var again = Wired<RavenSpecks>("specks", s => // the level's scene loaded again: the raven stays trapped
        {
            s.raven = Make("raven", default, s.transform);
            s.ravenShadow = Make("shadow", default, s.transform).AddComponent<SpriteRenderer>();
        });
        // Fails if either the raven object or its shadow renderer still shows.
        Assert.False(again.raven.activeSelf || again.ravenShadow.enabled);
    }
}
