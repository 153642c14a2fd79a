/*
 * Drives each Level 1 puzzle through player input and checks the result. A helper per puzzle
 * creates and wires its components, Wake turns the scene on and runs a frame, and UnityHost then
 * feeds taps, drags, key presses or the circular finger paths of Circle, with world points
 * converted by ScreenOf. Results are read from component state, from the events and RTPCs recorded
 * by AkSoundEngine, and from static flags such as SteamMachine.IsRunning. Several tests end by
 * clearing that flag and calling Reload, so a passing assertion shows the flag reached the save
 * file.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Level 1 puzzles (J054–J065; the well machine J062 is in PuzzleTests), built as the level scene holds them.
public class Level1Tests : LevelTest
{
    public Level1Tests()
    {
        // Every test needs a main camera: Bulb wires Camera.main into the bulb, and Calendar
        // reparents it under a swipe rig.
        MainCamera();
    }

    /// <summary>
    /// Shortcut for the anchor and path points that only need a position.
    /// </summary>
    Transform T(string name, Vector3 position = default) { return Obj(name, position).transform; }

    /// <summary>
    /// Adds a uniform cube collider, one unit by default, and returns it so callers can reshape it,
    /// as Radio does for the slider, or reach its gameObject.
    /// </summary>
    static BoxCollider Box(Component c, float size = 1, bool trigger = false)
    {
        var box = c.gameObject.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The scene root is switched on only here, so every field a helper sets is in place before the
    /// components' Awake runs; the frame then lets Start and a first Update run.
    /// </summary>
    void Wake() { scene.SetActive(true); UnityHost.Frame(); }

    /// <summary>
    /// True when any recorded event has that name; the record keeps every earlier event of the test
    /// unless it is cleared, as the second J055 test does.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }

    // Reads the save file back into the statics.
    static void Reload() { SaveSystem.Load(false); }

    // Presses at the first angle on a circle round center, moves the finger through the angles (degrees,
    // about `step` a frame), holds a moment and lets go.
    static void Circle(Vector3 center, float radius, float step, params float[] angles)
    {
        // Angle 0 is radius to the right of center and 90 is straight above, because Vector3.right
        // is turned about z by deg.
        Vector2 At(float deg) => ScreenOf(center + Quaternion.Euler(0, 0, deg) * Vector3.right * radius);
        UnityHost.Mouse(At(angles[0])); UnityHost.Button(true); UnityHost.Frame();
        for (int k = 1; k < angles.Length; k++)
        {
            // Frames for one leg: Crank(-10) goes from 90 to -810, 900 degrees / 10 = 90 frames,
            // and Lerp with i / n puts the last frame exactly on the target angle; two equal
            // angles give no frames.
            int n = Mathf.CeilToInt(Mathf.Abs(angles[k] - angles[k - 1]) / step);
            for (int i = 1; i <= n; i++) { UnityHost.Mouse(At(Mathf.Lerp(angles[k - 1], angles[k], i / (float)n))); UnityHost.Frame(); }
        }
        UnityHost.Frame(20); UnityHost.Button(false); UnityHost.Frame();
    }

    // ---------- J054 steam machine, J055 bulb and moth, J056 their text ----------

    SteamMachine Steam(SMTextManager textMan = null)
    {
        var machine = In<SteamMachine>("steam machine");
        machine.wheel = In<SphereCollider>("wheel").transform;
        // Scale 2 makes the sphere collider's default 0.5 radius one unit, so the 0.8 radius used
        // by Crank and by the J054 tap lands on the wheel.
        machine.wheel.localScale = Vector3.one * 2;
        machine.activationSpeed = 200; machine.activationTime = 1; machine.runSpeed = 300;
        machine.puffPrefab = UnityHost.Prefab("puff");
        machine.puffPrefab.AddComponent<Puff>().animator = machine.puffPrefab.AddComponent<Animator>();
        machine.spawnPoint = T("puff spawn", new Vector3(2, 2, 0));
        machine.textMan = textMan;
        var piston = In<PistonAnim>("piston");
        piston.wheel = machine.wheel;
        piston.weelPoint = T("wheel point", new Vector3(0, 0.5f, 0));
        // The bar runs from (0, 0.5) to (2, 0), length sqrt(2² + 0.5²) = sqrt(4.25), the length
        // J054 expects to stay the same while the wheel turns.
        piston.pistonPoint = T("piston point", new Vector3(2, 0, 0));
        machine.pistons = new[] { piston };
        var trail = machine.steamTrail = In<SteamTrail>("plume");
        trail.steps = 4; trail.length = trail.width = 1;
        trail.meshRenderer = trail.gameObject.AddComponent<MeshRenderer>();
        trail.meshFilter = trail.gameObject.AddComponent<MeshFilter>();
        machine.anim = In<MachineAnim>("machine anim");
        // An empty part list leaves the animator nothing to move, while its animSpeed can still be
        // checked.
        machine.anim.parts = new MachineAnim.AnimPart[0];
        return machine;
    }

    /// <summary>
    /// Builds the bulb with a weightless, damped 2D body, its switch to the left, and a moth at
    /// (-6, -2) whose three-point path ends at the bulb's position; returns the switch, through
    /// which the tests reach the moth.
    /// </summary>
    LightBulbSwitch Bulb(SMTextManager textMan)
    {
        var bulb = In<BulbCollider>("bulb", new Vector3(3, 2, 0));
        bulb.cam = Camera.main; bulb.bulb = bulb.transform; bulb.tapImpact = 1; bulb.mothImpact = 0.2f;
        bulb.coll = bulb.gameObject.AddComponent<CircleCollider2D>();
        bulb.rigidbody2d = bulb.gameObject.AddComponent<Rigidbody2D>();
        bulb.rigidbody2d.gravityScale = 0; // it hangs on its cord
        bulb.rigidbody2d.drag = 5;
        var sw = bulb.bulbSwitch = In<LightBulbSwitch>("switch", new Vector3(-3, 2, 0));
        sw.switchColl = sw.gameObject.AddComponent<BoxCollider2D>();
        sw.bulbGlow = Obj("glow").AddComponent<SpriteRenderer>();
        sw.shine = Obj("shine").AddComponent<SpriteRenderer>();
        sw.lampSwitch = sw.gameObject.AddComponent<LampSwitch>();
        // J055 waits 0.3 s and then expects the switch scaled to this 0.8.
        sw.lampSwitch.moveDir = Vector3.down * 0.2f; sw.lampSwitch.endScale = 0.8f;
        var moth = sw.moth = In<Moth>("moth", new Vector3(-6, -2, 0));
        moth.state = MothState.OnTap; // waits off screen until the light comes on
        moth.f1 = T("f1"); moth.f2 = T("f2"); moth.b1 = T("b1"); moth.b2 = T("b2");
        moth.flapRange = 60; moth.flapSpeed = 20;
        moth.bulb = bulb.transform; moth.bulbCollider = bulb; moth.bulbRadius = 0.2f;
        moth.mothPath = In<SimplePath>("moth path");
        moth.mothPath.joints = new[] { T("p0", new Vector3(-6, -2, 0)), T("p1", new Vector3(0, -3, 0)), T("p2", bulb.transform.position) };
        moth.flightSpeed = 0.5f;
        moth.textMan = textMan;
        return sw;
    }

    /// <summary>
    /// Starts at the top of the wheel and sweeps for 90 frames at |degPerFrame| degrees each: -10
    /// ends at -810, two and a half clockwise turns, while +10 turns the same amount anticlockwise.
    /// </summary>
    static void Crank(SteamMachine machine, float degPerFrame) { Circle(machine.wheel.position, 0.8f, Mathf.Abs(degPerFrame), 90, 90 + degPerFrame * 90); }

    [Fact]
    public void J054_FastClockwiseCrankStartsTheSteamMachine()
    {
        var machine = Steam();
        Wake();

        Crank(machine, -10);

        Assert.True(SteamMachine.IsRunning && Posted("steam_wheel_turn_start") && Posted("steam_machine_run_start"));
        Assert.All(machine.puffLerps, l => Assert.True(l > 0));
        Assert.Equal(0, machine.transform.childCount); // each of the four puffs has played and gone
        Assert.Equal(0.3f, machine.anim.animSpeed, 3);
        Vector3 wheelPoint = machine.pistons[0].weelPoint.position;
        UnityHost.Seconds(3.5f);
        Assert.NotEqual(wheelPoint, machine.pistons[0].weelPoint.position); // the piston runs with the wheel
        Assert.Equal(Mathf.Sqrt(4.25f), Vector3.Distance(machine.pistons[0].weelPoint.position, machine.pistons[0].pistonPoint.position), 3); // its bar keeps its length
        Assert.Equal(2f, machine.steamTrail.meshRenderer.material.GetFloat("_Visibility"), 2);

        // Clearing the flag first means only the save file can bring it back; the later tests
        // repeat this pattern.
        SteamMachine.IsRunning = false;
        Reload();
        Assert.True(SteamMachine.IsRunning);
    }

    [Fact]
    public void J054_CrankingTheWrongWayOrTappingOnlyNudgesTheWheel()
    {
        var machine = Steam();
        Wake();

        Crank(machine, 10);
        Assert.False(SteamMachine.IsRunning);
        Assert.All(machine.puffLerps, l => Assert.Equal(0f, l));
        Assert.True(Posted("steam_wheel_turn_stop"));

        float z = machine.wheel.eulerAngles.z;
        // The tap lands 0.8 above the wheel's center, on its rim.
        UnityHost.Tap(ScreenOf(machine.wheel.position + Vector3.up * 0.8f));
        UnityHost.Frame(5);
        Assert.True(Mathf.DeltaAngle(z, machine.wheel.eulerAngles.z) < -2); // pulled clockwise ...
        UnityHost.Seconds(0.5f);
        Assert.Equal(0f, Mathf.DeltaAngle(z, machine.wheel.eulerAngles.z), 1); // ... and back
    }

    [Fact]
    public void J055_SwitchingOnTheBulbCallsTheMoth()
    {
        var sw = Bulb(In<SMTextManager>("text manager"));
        Wake();

        UnityHost.Tap(ScreenOf(sw.transform.position));
        Assert.True(LightBulbSwitch.SwitchedOn && Posted("steam_bulb_turn_on") && Posted("steam_moth_fly_start"));
        Assert.True(sw.bulbGlow.enabled && sw.shine.enabled);
        UnityHost.Seconds(0.3f);
        Assert.Equal(0.8f, sw.transform.localScale.x, 3); // the switch is flipped

        UnityHost.Seconds(2.5f);
        Assert.True(Posted("steam_moth_fly_land"));
        // Landing counts as being within one unit of the bulb.
        Assert.True(Vector3.Distance(sw.moth.transform.position, sw.moth.bulb.position) < 1f);

        LightBulbSwitch.SwitchedOn = false;
        Reload();
        Assert.True(LightBulbSwitch.SwitchedOn);
    }

    [Fact]
    public void J055_TapsAreRefusedWhileTheMothFlies()
    {
        var sw = Bulb(In<SMTextManager>("text manager"));
        Wake();
        UnityHost.Tap(ScreenOf(sw.transform.position));
        // Drops the switch's events, so only sounds caused by the taps below count.
        AkSoundEngine.PostedEvents.Clear();

        // This point is 0.3 left of the bulb's center, inside the default 0.5 radius of its circle
        // collider.
        Vector2 bulb = ScreenOf(sw.moth.bulb.position + Vector3.left * 0.3f);
        UnityHost.Tap(bulb);
        Assert.False(Posted("steam_bulb_touch"));

        UnityHost.Seconds(2.5f);
        UnityHost.Tap(bulb);
        Assert.True(Posted("steam_bulb_touch"));
    }

    [Fact]
    public void J055_AMothPutAwayInFlightLandsAndFreesTaps()
    {
        var sw = Bulb(In<SMTextManager>("text manager"));
        Wake();
        UnityHost.Tap(ScreenOf(sw.transform.position));
        sw.moth.gameObject.SetActive(false); // its room is left while it flies
        UnityHost.Frame();
        // The input block held during the flight must not outlast the moth being disabled.
        Assert.False(Controll.IsBlocked);
    }

    [Fact]
    public void J056_MothAndSteamRevealTheTextThenItWobbles()
    {
        // One text object is shared by the text manager, the reveal and the wobble, and the
        // machine and the bulb both get the same manager.
        var textMan = In<SMTextManager>("text manager");
        var text = In<TextMeshPro>("steam moth text", new Vector3(0, 3, 0));
        text.text = "the moth and the steam know";
        var wobble = text.gameObject.AddComponent<AnimateTitleText>();
        // The wobble starts disabled; the test expects it to be turned on only after the reveal
        // has finished.
        wobble.textMeshPro = text; wobble.moving = 0.1f; wobble.enabled = false;
        textMan.fText = text.gameObject;
        var machine = Steam(textMan);
        var sw = Bulb(textMan);
        var reveal = text.gameObject.AddComponent<SteamMothText>();
        reveal.textMeshPro = text; reveal.moth = sw.moth; reveal.mothSpline = sw.moth.mothPath;
        reveal.mothSpawnPoints = 10; reveal.steamMachine = machine;
        Wake();
        // TextMeshPro gives each character quad four vertex colors in meshInfo[0], so taking every
        // fourth one yields one alpha per character.
        byte[] Alphas() => text.textInfo.meshInfo[0].colors32.Where((c, i) => i % 4 == 0).Select(c => c.a).ToArray();
        Assert.All(Alphas(), a => Assert.Equal(0, a));

        Crank(machine, -10);
        UnityHost.Seconds(3f);
        Assert.Contains(Alphas(), a => a == 255); // the steam's words
        Assert.Contains(Alphas(), a => a == 0);   // the moth's are still out

        UnityHost.Tap(ScreenOf(sw.transform.position));
        // 2.2 s into the moth's flight every character is at least partly visible but the wobble
        // still waits; 2.6 s later it is on.
        UnityHost.Seconds(2.2f);
        Assert.All(Alphas(), a => Assert.True(a > 0));
        Assert.False(wobble.enabled);
        UnityHost.Seconds(2.6f);
        Assert.True(wobble.enabled);
    }

    // ---------- J057 jack-in-the-box, J058 the older crank ----------

    JackHandle JackInTheBox(params bool[] combination)
    {
        var flat = In<MeshMatrix>("box matrix");
        var box = In<JackBox>("jack box");
        box.combination = combination;
        box.lid = T("lid", Vector3.up);
        var puppet = box.jack = In<PuppetController>("puppet");
        puppet.meshMatrix = flat; puppet.top = T("puppet top"); puppet.clicky = T("puppet click", Vector3.up * 5);
        puppet.meshFilter = puppet.gameObject.AddComponent<MeshFilter>();
        puppet.animator = puppet.gameObject.AddComponent<Animator>();
        box.ticketBox = In<TicketBox>("ticket box");
        box.ticketBox.animator = box.ticketBox.gameObject.AddComponent<Animator>();
        box.ticketBox.ticket = Obj("ticket");
        var crank = T("crank", new Vector3(3, 0, 0));
        var handle = Add<JackHandle>("handle", crank.position, crank);
        handle.flattener = flat; handle.root = crank; handle.jackBox = box; handle.resetSpeed = 180;
        // a and c share one transform half a unit left of the crank, and b sits the same distance
        // to the right.
        handle.a = handle.c = Make("a", crank.position + Vector3.left * 0.5f, crank).transform;
        handle.b = Make("b", crank.position + Vector3.right * 0.5f, crank).transform;
        handle.grip = Make("grip", crank.position, handle.transform).transform;
        handle.refPlane = Make("ref plane", default, crank).transform;
        handle.refPlane.rotation = Quaternion.Euler(-90, 0, 0); // faces the camera
        handle.shadow = new Material(Shader.Find("Sprites/Default"));
        handle.jackMel = handle.gameObject.AddComponent<JackMelody>();
        handle.jackMel.melodySounds = new float[] { 0, 90, 180, 270 };
        handle.jackMel.endGap = 90;
        var lockPin = In<LockTest>("lock", new Vector3(3, -2, 0));
        lockPin.handle = handle.transform; lockPin.jackBox = box;
        lockPin.movementRange = lockPin.reactionRange = 0.1f;
        return handle;
    }

    [Fact]
    public void J057_RightCrankSequenceOpensTheJackInTheBox()
    {
        var handle = JackInTheBox(true, true, false);
        Wake();

        // At radius 0.8 and 5 degrees a frame, the -540 leg takes 108 frames and the way back 36.
        Circle(handle.root.position, 0.8f, 5, 0, -540, -360); // twice past the lock one way, once back

        Assert.True(JackBox.Solved && Posted("jib_handle_tick") && Posted("jib_box_open_lid"));
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.name.StartsWith("jib_music_box_part_"));
        var box = handle.jackBox;
        UnityHost.Seconds(1.5f);
        // DeltaAngle turns Unity's 0 to 360 reading into a signed angle, so the lid must end
        // tipped -90 degrees about x.
        Assert.Equal(-90f, Mathf.DeltaAngle(0, box.lid.localEulerAngles.x), 1);
        Assert.Equal(22f, box.ticketBox.ticket.transform.localScale.x, 1);
        Assert.True(box.jack.clicky.gameObject.activeSelf); // the puppet has jumped and can be tapped

        JackBox.Solved = false;
        Reload();
        Assert.True(JackBox.Solved);
    }

    [Fact]
    public void J057_OnlyFullPassesInTheRightOrderCount()
    {
        var handle = JackInTheBox(true, true, false);
        Wake();

        // into the lock and back out the same side, then past it one way, back, one way, back
        Circle(handle.root.position, 0.8f, 5, 0, -100, 0, -180, 0, -180, 0);

        // The passes still tick, but their order does not match the combination.
        Assert.True(Posted("jib_handle_tick"));
        Assert.False(JackBox.Solved);
    }

    /// <summary>
    /// Builds the older crank box: a clock carries the BoxHandle, whose crank is a box collider
    /// wired to a JackInBoxManager and to a minute hand that follows the clock; the out parameters
    /// give the clock and crank to the assertions.
    /// </summary>
    JackInBoxManager OldJackBox(out Clock clock, out Transform crank)
    {
        clock = In<Clock>("box clock");
        var boxHandle = clock.gameObject.AddComponent<BoxHandle>();
        crank = boxHandle.boxHandle = In<BoxCollider>("crank").transform;
        var jack = boxHandle.jack = In<JackInBoxManager>("jack manager");
        jack.flash = Obj("flash", default, false); jack.map = Obj("map", default, false);
        jack.boxHandle = crank.gameObject; jack.targetHandle = Obj("handle rest"); jack.speed = 90;
        var hand = In<BoxHandleMove>("minute hand");
        hand.clock = clock;
        hand.minuteHandle = new BoxHandleMove.Handle { transform = crank };
        return jack;
    }

    [Fact]
    public void J058_ThirteenTurnsInTheRightOrderFireTheShot()
    {
        var jack = OldJackBox(out var clock, out var crank);
        Wake();

        // 3 turns back, 2 on, 1 back, 7 on: counts -1,-2,-3,-2,-1,-2,-1,0,1,2,3,4,5
        Circle(crank.position, 0.4f, 20, 90, 920, 520, 560, -1640);

        Assert.True(Posted("ama_gunshot") && jack.map.activeSelf && jack.flash.activeSelf);
        Assert.NotEqual(0f, clock.minuteAngle);
        // The crank shows the minute angle negated and wrapped into 0 to 360, so a minuteAngle of
        // 30 gives a z of 330.
        Assert.Equal(Mathf.Repeat(-clock.minuteAngle, 360), crank.localEulerAngles.z, 1);
        UnityHost.Seconds(1.2f);
        // Unity's == reports a destroyed object as null, so this shows the flash has removed
        // itself within 1.2 s.
        Assert.True(jack.flash == null);
    }

    [Fact]
    public void J058_ThirteenTurnsOneWayDoNothing()
    {
        var jack = OldJackBox(out _, out var crank);
        Wake();

        // 4680 degrees clockwise in 20-degree steps, 234 frames, with no reversal.
        Circle(crank.position, 0.4f, 20, 90, 90 - 13 * 360);

        Assert.False(Posted("ama_gunshot") || jack.map.activeSelf);
    }

    [Fact]
    public void J058_LetGoTheHandleTurnsBackToRest()
    {
        var jack = OldJackBox(out _, out var crank);
        jack.boxHandle = Obj("box handle"); jack.boxHandle.transform.rotation = Quaternion.Euler(0, 0, 90); // left a quarter turned
        Wake();

        // From 90 to 0 in five frames, then the finger is released.
        Circle(crank.position, 0.4f, 20, 90, 0); // a short turn, let go
        UnityHost.Seconds(1.5f);

        // Unity's Quaternion == allows a tiny tolerance, so the two rotations need not match
        // exactly.
        Assert.True(jack.boxHandle.transform.rotation == jack.targetHandle.transform.rotation);
    }

    // ---------- J059 calendar ----------

    // A wheel whose right number comes under its trigger after one segment anticlockwise.
    Transform Wheel(Vector3 position, int segments, CalendarManager manager, out GameObject trigger)
    {
        var wheel = In<SphereCollider>("wheel", position);
        // The right number sits 1.5 right of center; the trigger at the same radius is turned 360
        // / segments anticlockwise, 36 degrees for the year's 10 segments and about 51.4 for the
        // month's 7.
        Box(Make("right number", position + Vector3.right * 1.5f, wheel.transform).transform, 0.3f);
        var contact = In<TriggerCalendar>("trigger", position + Quaternion.Euler(0, 0, 360f / segments) * Vector3.right * 1.5f);
        contact.calMan = manager;
        Box(contact, 0.3f, true);
        trigger = contact.gameObject;
        return wheel.transform;
    }

    // The calendar's door opens only a crack until the calendar is solved.
    static void Ajar(DragCalendarDoor door)
    {
        Box(door);
        // J059 expects a drag before solving to leave the door between 10 and 30 degrees.
        door.maxAng = 30;
        door.speed = 10;
    }

    /// <summary>
    /// Wires the calendar: the camera under a swipe rig, a disabled win collider, the ajar door,
    /// seven days at x = -3 to 3 with day 4 as the marker's right day, a 10-segment year wheel on
    /// the left and a 7-segment month wheel on the right.
    /// </summary>
    CalendarManager Calendar(out Transform year, out Transform month, out Transform[] days)
    {
        // true keeps the camera's world position as it moves under the rig.
        Camera.main.transform.SetParent(Make("camera rig").AddComponent<VerticalSwipeCam>().transform, true);
        var manager = In<CalendarManager>("calendar");
        manager.win = Box(T("win", new Vector3(8, -4, 0))).gameObject;
        manager.win.GetComponent<Collider>().enabled = false;
        manager.dates = Obj("dates"); manager.ticket = Obj("ticket"); manager.redundant = new[] { Obj("cover") };
        manager.dragDoor = In<DragCalendarDoor>("door", new Vector3(0, 4.5f, 0));
        Ajar(manager.dragDoor);
        var dayRow = T("days");
        days = Enumerable.Range(0, 7).Select(i => Make("day" + i, new Vector3(i - 3, -3, 0), dayRow).transform).ToArray();
        var marker = In<DragCalendarMarker>("marker");
        manager.marker = Box(marker, 0.5f).gameObject;
        marker.days = dayRow; marker.rightDay = days[4];
        year = Wheel(new Vector3(-4, 1, 0), 10, manager, out var yearTrigger);
        var yearTurn = year.gameObject.AddComponent<RotateCalendarWheel>();
        yearTurn.trigger = yearTrigger;
        yearTurn.swipeH = Make("swipe holder").AddComponent<SwipeVertical>().gameObject;
        month = Wheel(new Vector3(4, 1, 0), 7, manager, out var monthTrigger);
        month.gameObject.AddComponent<RotateCalendarMonthWheel>().trigger = monthTrigger;
        return manager;
    }

    /// <summary>
    /// The finger circles 0.3 from center, from angle 0 to degrees, in 5-degree frames; 36 takes 8
    /// frames, and a negative value turns the wheel clockwise.
    /// </summary>
    static void Turn(Transform wheel, float degrees) { Circle(wheel.position, 0.3f, 5, 0, degrees); }

    [Fact]
    public void J059_RightYearAndDayOpenTheCalendar()
    {
        var manager = Calendar(out var year, out var month, out var days);
        var door = manager.dragDoor;
        var cover = manager.redundant[0];
        Wake();
        // A 200-pixel drag to the left before solving may only open the crack.
        UnityHost.Drag(ScreenOf(door.transform.position), ScreenOf(door.transform.position) + new Vector2(-200, 0));
        UnityHost.Frame(30);
        Assert.InRange(door.transform.localEulerAngles.y, 10, 30); // touched before it is solved

        Turn(year, 36);
        Turn(month, 360f / 7);
        Assert.False(CalendarManager.Solved); // the day is not marked yet

        // Dragging from day 0 to day 4 marks the marker's right day, the last part of the
        // solution.
        UnityHost.Drag(ScreenOf(days[0].position), ScreenOf(days[4].position));
        UnityHost.Frame();
        Assert.InRange(AkSoundEngine.PostedEvents.Count(e => e.name == "_01clockshop_calendar_marker"), 1, 5); // a click a day, not a frame

        Assert.True(CalendarManager.Solved && Posted("event_chimes"));
        // Unity's == reports destroyed objects as null: solving removes both the manager and the
        // cover.
        Assert.True(manager == null && cover == null);
        UnityHost.Seconds(2.2f);
        // 2.2 s later the door has swung well past its 30-degree crack.
        Assert.Equal(111f, door.transform.localEulerAngles.y, 1);

        CalendarManager.Solved = false;
        Reload();
        Assert.True(CalendarManager.Solved);
        var reopened = Wired<DragCalendarDoor>("door", Ajar, new Vector3(-8, 4.5f, 0)); // the level loaded again
        // A plain tap on the reloaded door now opens it all the way, because the save says solved.
        UnityHost.Tap(ScreenOf(reopened.transform.position));
        UnityHost.Frame(30);
        Assert.Equal(111f, reopened.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void J059_WheelTurnedPastItsNumberTakesItsContactBack()
    {
        Calendar(out var year, out var month, out var days);
        Wake();
        // The day is marked first, so only the wheels decide the result below.
        UnityHost.Drag(ScreenOf(days[0].position), ScreenOf(days[4].position));

        Turn(year, 36);
        Turn(year, 36); // on past the right number
        Turn(month, 360f / 7);
        UnityHost.Frame(3);
        Assert.False(CalendarManager.Solved);

        // Turning back one segment brings the number under its trigger again, and the calendar
        // counts as solved.
        Turn(year, -36);
        UnityHost.Frame(3);
        Assert.True(CalendarManager.Solved);
    }

    // ---------- J060 radio ----------

    StairBug Bug()
    {
        var bug = In<StairBug>("stair bug", new Vector3(6, 3, 0));
        bug.stairs = bug.stairScaler = T("stairs"); bug.bugAngler = T("angler"); bug.bugEleavator = T("elevator"); bug.windy = T("windy");
        bug.steerCurve = bug.steerRotCurve = bug.stepCurve = bug.stepElevateCurve = bug.windCurve = AnimationCurve.Linear(0, 0, 1, 1);
        bug.legsA = new[] { T("a0"), T("a1"), T("a2") };
        bug.legsB = new[] { T("b0"), T("b1"), T("b2") };
        bug.wings = new[] { T("w0"), T("w1") };
        return bug;
    }

    // Stations at slider 0.22 and 0.75; the station text shows while the slider is in the on zone.
    RadioJumble Radio()
    {
        var radio = In<Radio>("radio");
        radio.slider = Make("slider", new Vector3(-2, -1, 0), radio.transform).transform;
        // A thin upright box for grabbing the slider, whose x runs over the range -2 to 2.
        Box(radio.slider).size = new Vector3(0.2f, 1, 1);
        radio.slider.gameObject.tag = "Lever";
        radio.range = new Vector2(-2, 2);
        radio.stations = Make("stations", default, radio.transform).transform;
        // Station 1 sits at x = -2 + 4 × 0.22 = -1.12, and station 2 at x = 1, the 0.75 point of
        // that range.
        Make("1", new Vector3(-2 + 4 * 0.22f, 0, 0), radio.stations);
        Make("2", new Vector3(1, 0, 0), radio.stations);
        radio.lightSprite = Obj("radio light", default, false);
        radio.swipeCam = In<VerticalSwipeCam>("swipe cam");
        radio.eventWwiseStart = "_01clockshop_radio_tune_start"; radio.eventWWiseStop = "_01clockshop_radio_tune_stop";
        var jumble = In<RadioJumble>("station text");
        jumble.gameObject.SetActive(false);
        jumble.textMeshPro = jumble.gameObject.AddComponent<TextMeshPro>();
        jumble.radio = radio; jumble.stations = new float[2];
        jumble.alphaMap = jumble.jumbleMap = jumble.blobMap = AnimationCurve.Linear(0, 0, 1, 1);
        jumble.radius = jumble.speed = jumble.maxMovement = 1;
        jumble.blob = Obj("blob").AddComponent<SpriteRenderer>().transform;
        jumble.bug = Bug(); jumble.bugWaitTime = 1;
        var onZone = In<RadioOnOff>("on zone", new Vector3(0.4f, -1, 0));
        // Centred at x 0.4 and 4.2 wide, the on zone spans x -1.7 to 2.5, so both stations lie
        // inside it.
        Box(onZone, 1, true).size = new Vector3(4.2f, 1, 1);
        onZone.isON = true;
        onZone.triggers = Obj("station triggers"); onZone.light = Obj("on light"); onZone.stationText = jumble.gameObject;
        return jumble;
    }

    /// <summary>
    /// Drags the slider to Lerp(-2, 2, lerp): 0.75 gives x 1, station 2, and 0.22 gives -1.12,
    /// station 1.
    /// </summary>
    static void Slide(Radio radio, float lerp) { UnityHost.Drag(ScreenOf(radio.slider.position), ScreenOf(new Vector3(Mathf.Lerp(-2, 2, lerp), -1, 0))); }

    [Fact]
    public void J060_TuningToAStationUnscramblesItsText()
    {
        var jumble = Radio();
        Wake();
        // Start-up alone must set the clockshop state, before any tuning.
        Assert.Equal("clockshop_1", AkSoundEngine.States["clockshop"]);
        Assert.False(jumble.gameObject.activeSelf);

        Slide(jumble.radio, 0.75f);
        UnityHost.Seconds(2f);

        Assert.True(jumble.gameObject.activeSelf && jumble.radio.lightSprite.activeSelf);
        Assert.True(Posted("_01clockshop_radio_tune_start") && Posted("_01clockshop_radio_on_music"));
        // The frequency RTPC equals the slider's fraction, 0.75.
        Assert.Equal(0.75f, AkSoundEngine.ObjectRTPCs[jumble.radio.gameObject]["radio_frequency"], 2);
        var info = jumble.textMeshPro.textInfo;
        Assert.Equal(XmlRead.GetText("Level1_Clockshop_Radio_Station2_Part2"), jumble.textMeshPro.text); // Lærke's half
        // Each visible character's first vertex must be back on its bottom-left corner and nearly
        // opaque.
        foreach (var ch in info.characterInfo.Take(info.characterCount).Where(c => c.isVisible))
        {
            var v = info.meshInfo[0].vertices;
            Assert.True(Vector3.Distance(v[ch.vertexIndex], ch.bottomLeft) < 0.05f); // back in place
            Assert.True(info.meshInfo[0].colors32[ch.vertexIndex].a > 250);
        }
    }

    [Fact]
    public void J060_RestingNearTheBugStationCallsTheBugDown()
    {
        var jumble = Radio();
        Wake();

        Slide(jumble.radio, 0.22f);
        UnityHost.Seconds(0.5f);
        // bugWaitTime is 1 s: at 0.5 s the bug has not been called, and by 1.2 s it has.
        Assert.False(RadioJumble.ShowedBug);

        UnityHost.Seconds(0.7f);
        Assert.True(RadioJumble.ShowedBug && Posted("cs_bug_move_start"));
        StairBug.NoTapWhileClimbing = false; // the climb outlasts the test; the back button reads it
    }

    // ---------- J061 well lid ----------

    DragHorizontal WellLid(Vector3 position)
    {
        var lid = In<DragHorizontal>("well lid", position);
        Box(lid);
        // The lid slides on x between min = x - 4 and max = x and starts at max, so opening it
        // means dragging left.
        lid.min = position.x - 4; lid.max = position.x;
        lid.eventWwiseStart = "well_lid_slide_start"; lid.eventWWiseStop = "well_lid_slide_stop";
        return lid;
    }

    [Fact]
    public void J061_DraggingSlidesTheWellLidOpenWhileTheCameraHolds()
    {
        var cam = Make("camera rig").AddComponent<VerticalSwipeCam>();
        // The camera's limits are -5 to 5, starting at the top; false keeps its local values, so
        // it moves with the rig.
        cam.min = -5; cam.max = 5; cam.startingAtTop = true;
        Camera.main.transform.SetParent(cam.transform, false);
        var lid = WellLid(new Vector3(2, 5, 0));
        Wake();
        // Presses, then moves over 11 frames, each 30 pixels further left and 20 higher after a
        // first 16-pixel shift, ending 316 left and 200 up; on the lid the percentage RTPC must be
        // above 0 mid-drag.
        void DragUpLeft(Vector2 at, bool onLid)
        {
            UnityHost.Mouse(at); UnityHost.Button(true); UnityHost.Frame();
            for (int i = 0; i <= 10; i++) { UnityHost.Mouse(at + new Vector2(-16 - 30 * i, 20 * i)); UnityHost.Frame(); }
            if (onLid) Assert.True(AkSoundEngine.ObjectRTPCs[lid.gameObject]["percentage"] > 0);
            UnityHost.Button(false); UnityHost.Frame(30);
        }

        DragUpLeft(ScreenOf(lid.transform.position), true);
        Assert.Equal(5f, cam.transform.position.y, 3); // the lid vetoes the swipe
        Assert.True(lid.opening > 0.5f);
        Assert.Equal(5f, lid.transform.position.y, 3);
        Assert.True(Posted("intr_press_lar") && Posted("intr_release_lar"));
        Assert.True(Posted("well_lid_slide_start") && Posted("well_lid_slide_stop"));
        // After release the percentage is back to 0, although the lid stays open.
        Assert.Equal(0f, AkSoundEngine.ObjectRTPCs[lid.gameObject]["percentage"]);

        DragUpLeft(ScreenOf(new Vector3(-4, 3, 0)), false); // off the lid the same drag swipes the camera down
        Assert.True(cam.transform.position.y < 4.5f);
    }

    [Fact]
    public void J061_TapNudgesTheLidHandleOnlyWhileTheLidIsShut()
    {
        var lid = WellLid(new Vector3(2, 0, 0));
        // The handle's anchors lie 0.5 apart, from its own position to the right.
        var handle = In<ClickWellLid>("lid handle", new Vector3(-4, 2, 0));
        Box(handle);
        handle.dragScript = lid;
        handle.fromAnchor = Obj("from", handle.transform.position);
        handle.toAnchor = Obj("to", handle.transform.position + Vector3.right * 0.5f);
        Wake();
        Vector2 tapAt = ScreenOf(handle.transform.position);

        UnityHost.Tap(tapAt);
        UnityHost.Frame(5);
        // Five frames after the tap it has moved right toward the second anchor; half a second
        // later it is back at -4.
        Assert.True(handle.transform.position.x > -3.9f);
        UnityHost.Seconds(0.5f);
        Assert.Equal(-4f, handle.transform.position.x, 2);

        // Dragging the lid 2 units left opens it, and after that the same tap must leave the
        // handle still.
        UnityHost.Drag(ScreenOf(lid.transform.position), ScreenOf(lid.transform.position + Vector3.left * 2));
        UnityHost.Tap(tapAt);
        UnityHost.Frame(5);
        Assert.Equal(-4f, handle.transform.position.x, 2);
    }

    // ---------- J063 ticket-booth button, J064 the booth ----------

    GetTicketKey WellButton()
    {
        // The tap target is the hole's collider at (0, -2); the button sits just behind it at z
        // 0.5, and the icon stays hidden until the button is taken.
        var key = Box(Obj("button hole", new Vector3(0, -2, 0)).transform).gameObject.AddComponent<GetTicketKey>();
        key.button = Obj("button", new Vector3(0, -2, 0.5f));
        key.buttonRenderer = key.button.AddComponent<SpriteRenderer>();
        key.localUIShow = key.button.AddComponent<LocalUIShow>();
        key.buttonIcon = Make("button icon");
        key.buttonIcon.SetActive(false);
        return key;
    }

    [Fact]
    public void J063_TheButtonIsTakenOnceTheWellIsOpen()
    {
        var key = WellButton();
        Wake();
        UnityHost.Tap(ScreenOf(key.transform.position));
        Assert.False(Posted("well_push_button_clicked")); // the well is still shut

        MachineListener.OpenedUp = true; // the well machine opens (J062)
        UnityHost.Frame();
        UnityHost.Tap(ScreenOf(key.transform.position));
        Assert.True(Posted("well_push_button_clicked") && CutScene.IsPlaying);
        UnityHost.Seconds(0.5f);
        Assert.True(key.button.transform.localPosition.y > -1.5f); // rises out of the well

        UnityHost.Seconds(1.2f);
        Assert.True(LocalUIAnchor.ItemVisible && !CutScene.IsPlaying);
        Assert.Equal(new Vector3(0, 0, -7), key.button.transform.position); // shown in front of the camera

        // A tap away from the item puts it away, hiding the hole and the button and showing the
        // icon.
        UnityHost.Tap(new Vector2(100, 100));
        Assert.False(LocalUIAnchor.ItemVisible || key.gameObject.activeSelf || key.button.activeSelf);
        Assert.True(key.buttonIcon.activeSelf);
        GetTicketKey.FoundTicketBoothButton = false;
        Reload();
        Assert.True(GetTicketKey.FoundTicketBoothButton);
    }

    TicketBoothButtonInserter BoothSlot()
    {
        // The slot's own box collider takes the taps; the held button starts 3 below the origin,
        // and buttonEndPos is where it ends.
        var slot = Box(Obj("booth slot").transform).gameObject.AddComponent<TicketBoothButtonInserter>();
        slot.button = Obj("booth button", default, false);
        slot.hole = Obj("hole");
        slot.buttonIcon = Make("button icon");
        slot.animButton = Obj("held button", new Vector3(0, -3, 0), false).transform;
        slot.localUIShow = slot.animButton.gameObject.AddComponent<LocalUIShow>();
        slot.buttonEndPos = T("button end");
        return slot;
    }

    [Fact]
    public void J064_TheButtonIsFittedIntoTheBooth()
    {
        var slot = BoothSlot();
        Wake();
        UnityHost.Key(KeyCode.K, true); // the editor's shortcut does nothing in a build
        UnityHost.Tap(ScreenOf(slot.transform.position));
        Assert.False(Posted("trainstation_put_button_in")); // no button yet

        GetTicketKey.FoundTicketBoothButton = true; // taken from the well (J063)
        UnityHost.Tap(ScreenOf(slot.transform.position));
        Assert.True(Posted("trainstation_put_button_in") && slot.animButton.gameObject.activeSelf);
        Assert.False(slot.buttonIcon.activeSelf);
        UnityHost.Seconds(0.6f);
        Assert.True(LocalUIAnchor.ItemVisible);

        // Dismissing the item completes the insert: the booth button appears and the slot's
        // collider is switched off.
        UnityHost.Tap(new Vector2(100, 100));
        Assert.True(TicketBoothButtonInserter.InsertedIt && slot.button.activeSelf);
        Assert.False(slot.hole.activeSelf || slot.animButton.gameObject.activeSelf || slot.myCollider.enabled);
        TicketBoothButtonInserter.InsertedIt = false;
        Reload();
        Assert.True(TicketBoothButtonInserter.InsertedIt);
    }

    // ---------- J065 train grid ----------

    const string RightPath = "RRRUULUURRRRDDR"; // L, U, R, D are TicketBoothButton.TicButton 1..4

    /// <summary>
    /// Lays the four buttons along y -2 at x = 2 × index - 3 in LURD order: L at -3, U at -1, R at
    /// 1, D at 3.
    /// </summary>
    static Vector3 ButtonAt(char move) { return new Vector3(2 * "LURD".IndexOf(move) - 3, -2, 0); }

    GridManager TrainGrid()
    {
        TicketBooth.ZoomedIn = true; // zoomed into the booth
        var grid = In<GridManager>("grid");
        // The grid lines start at (-4, 0) with one-unit steps, so the train marker's local
        // position counts the moves.
        var draw = grid.draw = In<DrawGridLine>("grid lines", new Vector3(-4, 0, 0));
        draw.gridManager = grid; draw.lR = draw.uD = 1;
        draw.train = Make("train marker", default, draw.transform);
        grid.openFence = In<OpenFence>("fence", new Vector3(0, 40, 0));
        grid.openFence.coll = Box(grid.openFence);
        grid.train = Obj("train", default, false); grid.sparks = Obj("sparks", default, false);
        // Each letter becomes its TicButton by its LURD index plus 1, so 'R' maps to 3.
        grid.rightPath = RightPath.Select(c => (TicketBoothButton.TicButton)("LURD".IndexOf(c) + 1)).ToArray();
        var buttons = "LURD".Select(c =>
        {
            var b = Box(Obj("button " + c, ButtonAt(c)).transform).gameObject.AddComponent<TicketBoothButton>();
            b.gridMan = grid; b.draw = draw; b.ticBut = (TicketBoothButton.TicButton)("LURD".IndexOf(c) + 1);
            b.pressed = Obj("pressed", default, false); b.notPressed = Obj("not pressed");
            return b.gameObject;
        }).ToArray();
        // buttons follows LURD order, matching the indexes used above.
        grid.leftButton = buttons[0]; grid.upButton = buttons[1]; grid.rightButton = buttons[2]; grid.downButton = buttons[3];
        var reset = Box(Obj("reset", new Vector3(0, -4, 0)).transform).gameObject.AddComponent<ResetTicketGrid>();
        reset.gridMan = grid; reset.drawMan = draw;
        reset.pressed = Obj("pressed", default, false); reset.notPressed = Obj("not pressed");
        grid.resetButton = reset.gameObject;
        return grid;
    }

    /// <summary>
    /// Taps one button per letter, in order.
    /// </summary>
    static void Press(string moves) { foreach (var c in moves) UnityHost.Tap(ScreenOf(ButtonAt(c))); }

    [Fact]
    public void J065_FifteenRightMovesFinishTheTrackAndOpenTheFence()
    {
        var grid = TrainGrid();
        Wake();

        // RRRUULUURRRRDDR nets 3 - 1 + 4 + 1 = 7 right and 2 + 2 - 2 = 2 up, hence the marker at
        // (7, 2, 0), and it lays one line per move, 15 in all.
        Press(RightPath);

        Assert.True(GridManager.SolvedLevel1 && Posted("_01trainstation_train_complete"));
        Assert.Equal(new Vector3(7, 2, 0), grid.draw.train.transform.localPosition);
        Assert.Equal(15, GameObject.FindGameObjectsWithTag("Line").Length);
        Assert.True(grid.train.activeSelf && grid.sparks.activeSelf);
        Assert.False(grid.leftButton.GetComponent<Collider>().enabled);
        UnityHost.Seconds(2.2f);
        Assert.Equal(-60f, Mathf.DeltaAngle(0, grid.openFence.transform.localEulerAngles.y), 1);
        Assert.False(grid.openFence.coll.enabled);

        GridManager.SolvedLevel1 = false;
        Reload();
        Assert.True(GridManager.SolvedLevel1);
    }

    [Fact]
    public void J065_BlockedMovesAreRefusedAndAWrongMoveNeedsAReset()
    {
        var grid = TrainGrid();
        Wake();

        Press("LU" + RightPath); // off the grid, then a wrong first move and the path one row up
        Assert.False(GridManager.SolvedLevel1);
        // Tapping the reset button at (0, -4) must clear every line and return the marker to the
        // origin.
        UnityHost.Tap(ScreenOf(new Vector3(0, -4, 0)));
        UnityHost.Frame();
        Assert.Equal(Vector3.zero, grid.draw.train.transform.localPosition);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Line"));

        Press("RL" + RightPath.Substring(1)); // back onto its own track is refused and does not count
        Assert.True(GridManager.SolvedLevel1);
        // PostedEvents is never cleared in this test, so both refused moves are counted: the L off
        // the grid and the L back onto the track.
        Assert.Equal(2, AkSoundEngine.PostedEvents.Count(e => e.name == "gen_negative"));
    }
}
