/*
 * Tests the creatures' scripted animations (raven, mechanical bird, clockwork bugs, lizard, moth
 * and walking legs). Each creature is built from bare objects, run through simulated time, and
 * checked through its transforms, sprites, animator parameters and the sound events posted on
 * given objects. The constructor loads a fresh save before every case. Count and Posted filter the
 * posted events by name and, if given, by the object they were posted on. Objects are set up
 * inactive or through Wired callbacks, and static flags such as Raven_Beak.canCraw,
 * CutScene.IsPlaying and WheelNameManager.IsSolved are set by the cases themselves.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class CreatureTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance for each case, so every case starts on a freshly loaded save.
    /// </summary>
    public CreatureTests()
    {
        SaveSystem.Load(true);
    }

    static int Count(string name, GameObject on = null)
    {
        // With no object given, matching events on every object are counted.
        return AkSoundEngine.PostedEvents.Count(e => e.name == name && (on == null || e.gameObject == on));
    }

    static bool Posted(string name, GameObject on = null) { return Count(name, on) > 0; }

    static Transform[] Bones(string name, int n, Transform parent)
    {
        // Makes n children named name0 to name(n − 1), all at the parent's origin.
        return Enumerable.Range(0, n).Select(i => Make(name + i, default, parent).transform).ToArray();
    }

    /// <summary>
    /// A 4 × 4 texture with a centred pivot, enough for the sprite checks.
    /// </summary>
    static Sprite Blank() { return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); }

    static Raven_Beak Beak(Transform parent)
    {
        // The beak gets maxBeakRot 40, a linear crow curve and sorting order 7.
        var beak = Add<Raven_Beak>("Beak", default, parent);
        beak.beakControll = Make("BeakControll", default, beak.transform).transform;
        beak.maxBeakRot = 40;
        beak.crawAnim = AnimationCurve.Linear(0, 0, 1, 1);
        beak.animPose = new HeadNeckPose { headAngle = 10, neckAngle = -5 };
        beak.beakSprite = beak.gameObject.AddComponent<SpriteRenderer>();
        beak.beakSprite.sortingOrder = 7;
        return beak;
    }

    // ---- Raven ----

    [Fact]
    public void J116_TheRavenCrowsAfter9To24SecondsWithItsBeakAndThroatOpenAndBlinks()
    {
        var raven = Make("Raven");
        // The raven stays inactive while its parts are attached, so each part wakes with its links
        // already set.
        raven.SetActive(false);
        var beak = Beak(raven.transform);
        var throat = Add<Raven_Throat>("Throat", default, raven.transform);
        throat.head = Make("Head", default, raven.transform).transform;
        throat.head.localEulerAngles = new Vector3(0, 0, -30); // head level: the throat follows the beak only
        throat.beakControll = beak.beakControll;
        throat.maxAngle = 30;
        throat.feathers = new[] { new Raven_Throat.ThroatFeather { transform = Make("Feather", default, raven.transform).transform, angles = new Vector2(0, 40) } };
        var eyes = Add<Raven_Eyes>("Eyes", default, raven.transform);
        eyes.open = Add<SpriteRenderer>("Open", default, eyes.transform);
        eyes.closed = Add<SpriteRenderer>("Closed", default, eyes.transform);
        // The eyes use blinkTiming (2, 0.2) and animSpeed 4.
        eyes.blinkTiming = new Vector2(2, 0.2f);
        eyes.animSpeed = 4;
        eyes.lean = Add<Raven_HeadLean>("Lean", default, raven.transform);
        eyes.lean.posTransforms = new Raven_HeadLean.RelativePosTransform[0];
        eyes.lean.innerBeak = Make("InnerBeak", default, raven.transform).transform;
        raven.SetActive(true);

        bool sawOpen = false, sawClosed = false;
        // Up to 8.9 s of real time, both eye states must appear and no crow may be posted yet.
        while (Time.realtimeSinceStartup < 8.9f)
        {
            UnityHost.Frame();
            sawOpen |= eyes.open.enabled && !eyes.closed.enabled;
            sawClosed |= eyes.closed.enabled && !eyes.open.enabled;
        }
        Assert.True(sawOpen && sawClosed);
        Assert.False(Posted("raven_crowing"));

        while (!Posted("raven_crowing") && Time.realtimeSinceStartup < 24.2f) UnityHost.Frame();
        // The crow is posted on the beak's own object.
        Assert.True(Posted("raven_crowing", beak.gameObject));
        // 0.25 s into the crow, the beak is open 20–45° (its max is 40), and the feather, whose
        // range is 0–40, sits between 5 and 25.
        UnityHost.Seconds(0.25f);
        Assert.InRange(beak.beakControll.localEulerAngles.z, 20f, 45f);
        Assert.InRange(throat.feathers[0].transform.localEulerAngles.z, 5f, 25f);
    }

    [Fact]
    public void ARavenThatMayNotCrowStaysSilent()
    {
        Raven_Beak.canCraw = false; // as the level-2 raven summoner sets it
        var raven = Make("Raven");
        raven.SetActive(false);
        Beak(raven.transform);
        raven.SetActive(true);
        // 30 s goes past the 24 s upper end of the crow window.
        UnityHost.Seconds(30);
        Assert.False(Posted("raven_crowing"));
    }

    [Fact]
    public void J118_TheRavensEyesGlowAndItsBeakOpensThenTheGlowFades()
    {
        var go = Make("Raven");
        go.SetActive(false);
        var glow = go.AddComponent<RavenMagicGlow>();
        glow.beak = Beak(go.transform);
        glow.eyeGlow = Blank();
        glow.parent = Add<SpriteRenderer>("Eye", new Vector3(1, 2, 0), go.transform);
        glow.parent.sortingOrder = 5;
        glow.beakRay = Add<SpriteRenderer>("BeakRay", default, go.transform);
        glow.rayScaler = Make("RayScaler", default, go.transform).transform;
        glow.beakLight = Make("BeakLight", default, go.transform).transform;
        glow.beakLightParent = Make("BeakLightParent", new Vector3(0.5f, 1.5f, 0), go.transform).transform;
        go.SetActive(true);
        UnityHost.Frame();
        // Waking creates a GlowEyes child that uses the eyeGlow sprite, with sorting order 7 and
        // alpha 0.
        var eyeGlow = go.transform.Find("GlowEyes").GetComponent<SpriteRenderer>();
        Assert.Same(glow.eyeGlow, eyeGlow.sprite);
        Assert.Equal(7, eyeGlow.sortingOrder);
        Assert.Equal(0f, eyeGlow.color.a);

        glow.StartGlowing(); // no caller in src: an animation event of the raven's scene
        UnityHost.Seconds(1);
        Assert.True(eyeGlow.color.a > 0.1f);
        // The glow sits at the eye's position (1, 2, 0).
        Assert.Equal(new Vector3(1, 2, 0), eyeGlow.transform.position);
        // After 1 s the beak is fully open and the ray is scaled to 1 on y.
        Assert.Equal(1f, glow.beak.lerp, 2);
        Assert.Equal(1f, glow.rayScaler.localScale.y, 2);
        // The beak light moves to its parent's position (0.5, 1.5, 0).
        Assert.Equal(new Vector3(0.5f, 1.5f, 0), glow.beakLight.position);

        // By 2.5 s in total, the glow alpha has dropped to 0 or below.
        UnityHost.Seconds(1.5f);
        Assert.True(eyeGlow.color.a <= 0);
    }

    // The raven prefab: a collider facing the centre, and the Puppet2D puppet as its first child.
    static GameObject RavenPrefab(out GameObject puppet)
    {
        var prefab = UnityHost.Prefab("Raven");
        prefab.AddComponent<BoxCollider>();
        prefab.AddComponent<FaceCenter>();
        puppet = new GameObject("puppet");
        puppet.transform.SetParent(prefab.transform, false);
        puppet.AddComponent<Puppet2D_GlobalControl>();
        return prefab;
    }

    [Fact]
    public void J117_TheHubRavenTakesItsFlightPoseInTheAirAndItsIdlePoseOnceLanded()
    {
        var prefab = RavenPrefab(out var puppet);
        puppet.AddComponent<Raven>();
        var wing = new GameObject("wing").transform;
        wing.SetParent(puppet.transform, false);
        var prefabAnim = puppet.AddComponent<RavenAnim>();
        prefabAnim.wingFingers = new Raven_Fingers[0];
        // One wing bone, with flight pose 40 and idle pose 0.
        prefabAnim.bones = new[] { new RavenAnim.BonePose { bone = wing, idle = 0, flight = 40, land = -20, pick = 10 } };
        var tail = puppet.AddComponent<Raven_Tail>();
        tail.mimicThis = wing;
        tail.tails = new[] { new GameObject("tail").transform };
        tail.tails[0].SetParent(puppet.transform, false);

        var engine = Wired<RavenEngine>("HubRaven", e => // the hub's scene wakes and the engine makes the raven
        {
            e.ravenPrefab = prefab;
            e.landingSpotGroup = Make("spots").transform;
            e.coolSpots = new[] { new Vector3(0, 10, 50) };
            e.landingSpots = new[] { new Vector3(0, 10, 50), new Vector3(50, 10, 0) };
            // All four curves are the same empty AnimationCurve.
            e.landing = e.starting = e.landingAngle = e.startingAngle = new AnimationCurve();
        });
        // engine.anim is read right after Wired returns, so the raven exists by then.
        var anim = engine.anim;

        UnityHost.Seconds(1);
        // After 1 s the raven is fully in flight, and the wing bone, the puppet's first child, is
        // at 40.
        Assert.Equal(1f, anim.flying, 3);
        Assert.Equal(40f, anim.transform.GetChild(0).localEulerAngles.z, 1);

        // 4 s later the raven has landed: the landing sound is posted, the flying and landing
        // weights are 0, and the wing is back at idle 0.
        UnityHost.Seconds(4);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.name == "raven_landing");
        Assert.Equal(0f, anim.flying, 3);
        Assert.Equal(0f, anim.landing, 3);
        Assert.Equal(0f, anim.transform.GetChild(0).localEulerAngles.z, 1);
    }

    [Fact]
    public void J119_TheRavenFliesInPicksTheLizardOffTheTreasureAndLeaves()
    {
        var prefab = RavenPrefab(out var puppet);
        puppet.AddComponent<Raven>().beak = Beak(puppet.transform);
        var ravenAnim = puppet.AddComponent<RavenAnim>();
        ravenAnim.bones = new RavenAnim.BonePose[0];
        ravenAnim.wingFingers = new Raven_Fingers[0];

        var anchor = Make("AnchorSphere");
        // The marker is the anchor's first child, so the raven the summoner makes is child 1.
        var marker = Add<SpriteRenderer>("Marker", default, anchor.transform);
        var lizard = Add<SpriteRenderer>("Lizard", new Vector3(2, 0, 0));
        var treasure = Wired<FlatTreasure>("Treasure", t =>
        {
            t.flattener = Add<MeshMatrix>("Flattener");
            t.ticket = Make("Ticket").transform;
            t.ticketTarget = Make("TicketTarget").transform;
            t.lizzard = lizard.transform;
            // The lizard's target is its own position.
            t.lizzardTarget = Make("LizardTarget", new Vector3(2, 0, 0)).transform;
        });
        var pick = new[] { Blank(), Blank() };
        var fall = Wired<LizardAnimFall>("LizardFall", f => { f.lizardSprite = lizard; f.ravenPick = pick; });
        var summoner = Wired<RavenSummoner>("RavenSummoner", s =>
        {
            s.ravenPrefab = prefab;
            s.anchorSphere = anchor.transform;
            s.animator = s.gameObject.AddComponent<Animator>();
            s.flightCurve = s.landCurve = s.pickCurve = s.beakCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // The flap sound plays at 1 s and the leave sound at 4 s.
            s.sounds = new[]
            {
                new RavenSummoner.SoundAndTime { soundName = "raven_flap", time = 1 },
                new RavenSummoner.SoundAndTime { soundName = "raven_leave", time = 4 },
            };
            s.pickPoint = Make("PickPoint", new Vector3(0.5f, 1, 0), s.transform).transform;
            s.treasure = treasure;
            s.fallAnim = fall;
        });
        var raven = anchor.transform.GetChild(1).gameObject;
        var beak = raven.GetComponentInChildren<Raven_Beak>(true);
        // Before the summons, the raven is hidden, the marker is off and crowing is forbidden.
        Assert.False(raven.activeSelf);
        Assert.False(marker.enabled);
        Assert.False(Raven_Beak.canCraw);

        CutScene.IsPlaying = true; // the treasure's fall started the cut-scene
        summoner.ComeInRavenCome(lizard.transform); // no caller in src
        // At 1.5 s the flap at 1 s has sounded, the leave at 4 s has not, and the lizard is still
        // unparented.
        UnityHost.Seconds(1.5f);
        Assert.True(raven.activeSelf);
        Assert.True(Posted("raven_flap", raven));
        Assert.False(Posted("raven_leave"));
        Assert.Null(lizard.transform.parent);

        // At 5 s the lizard hangs from the beak, sorts one step above it (8) and shows the second
        // pick sprite, and the raven is flying off. The summoner's animator has reached its end
        // and the cut-scene flag is cleared.
        UnityHost.Seconds(3.5f);
        Assert.Same(beak.transform, lizard.transform.parent);
        Assert.Equal(8, lizard.sortingOrder);
        Assert.Same(pick[1], lizard.sprite);
        Assert.True(Posted("raven_leave", raven));
        Assert.Equal(1f, raven.GetComponentInChildren<RavenAnim>().flying, 3);
        Assert.Equal(1f, summoner.animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        Assert.True(summoner.ravenIsGone);
        Assert.False(CutScene.IsPlaying);
    }

    // ---- Mechanical bird ----

    static MechAnimEnable MechBird(out GearTurn gear, out GearTwitch twitch, out MechNeck neck)
    {
        var go = Make("MechBird");
        go.SetActive(false);
        var mech = go.AddComponent<MechAnimEnable>();
        mech.animator = go.AddComponent<Animator>();
        gear = Add<GearTurn>("Gear", default, go.transform);
        // The gear turns 90° per second. The twitch uses range 20 with offset 0.25.
        gear.speed = 90;
        twitch = Add<GearTwitch>("Twitch", default, go.transform);
        twitch.range = 20;
        twitch.offset = 0.25f;
        neck = Add<MechNeck>("Neck", default, go.transform);
        // The neck moves and turns within ±20. The throat range is ±10, and the hinge range runs
        // from 5 to −5.
        neck.moveRange = neck.angleRange = new Vector2(-20, 20);
        neck.throat = Make("Throat", default, neck.transform).transform;
        neck.hinge = Make("Hinge", default, neck.transform).transform;
        neck.throatRange = new Vector2(-10, 10);
        neck.hingeRange = new Vector2(5, -5);
        // These are the three parts the bird turns on once awake.
        mech.mechAnims = new[] { gear.gameObject, twitch.gameObject, neck.gameObject };
        go.SetActive(true);
        return mech;
    }

    /// <summary>
    /// Maps an Euler angle in 0–360 to −180–180: 350 becomes −10, while 180 stays 180.
    /// </summary>
    static float Signed(float angle) { return angle > 180 ? angle - 360 : angle; }

    [Fact]
    public void J120_SpellingTheNameWakesTheMechanicalBirdWhoseGearsThenTurn()
    {
        var mech = MechBird(out var gear, out var twitch, out var neck);
        var names = Add<WheelNameManager>("NameWheels");
        names.mechRaven = mech;
        names.cam = Add<VerticalSwipeCam>("Cam");
        UnityHost.Frame();
        // The wake-up animator stays off until the name is spelled.
        Assert.False(mech.animator.enabled);

        for (int i = 0; i < 3; i++) names.AddInt(); // the three right letters touch their triggers
        UnityHost.Frame();
        // The third AddInt turns on the animator and posts the assemble sound, but not the
        // movement sound yet.
        Assert.True(mech.animator.enabled);
        Assert.True(Posted("bird_assemble"));
        Assert.False(Posted("bird_movement_start"));

        mech.EnableAnim(); // animation event at the end of the wake-up clip
        Assert.True(Posted("bird_movement_start", mech.gameObject));
        // EnableAnim switches the animator off again and starts the parts moving.
        Assert.False(mech.animator.enabled);
        UnityHost.Seconds(1);
        // One second at 90° per second.
        Assert.Equal(90f, gear.transform.localEulerAngles.z, 1);
        Assert.NotEqual(0f, Signed(twitch.transform.localEulerAngles.z), 1);
        float neckAngle = Signed(neck.transform.localEulerAngles.z);
        Assert.InRange(neckAngle, -20f, 20f);
        Assert.NotEqual(0f, neckAngle, 2);
        // The throat follows the neck at half its angle, matching the throat's ±10 range against
        // the neck's ±20.
        Assert.Equal(neckAngle / 2, Signed(neck.throat.localEulerAngles.z), 1);
    }

    [Fact]
    public void ABirdLeftAsleepStaysStillButOneWokenInTheSaveMovesOnEntry()
    {
        // A bird made while IsSolved is false stays still for a full second.
        var asleep = MechBird(out var stillGear, out _, out _);
        UnityHost.Seconds(1);
        Assert.False(asleep.animator.enabled);
        Assert.Equal(0f, stillGear.transform.localEulerAngles.z);
        Assert.False(Posted("bird_movement_start"));

        // A solved save wakes the next bird as it enters. The flag is cleared again at the end.
        WheelNameManager.IsSolved = true;
        var awake = MechBird(out var gear, out _, out _);
        UnityHost.Seconds(1);
        Assert.True(Posted("bird_movement_start", awake.gameObject));
        // Over 45° after 1 s, at least half of the 90° per second turn.
        Assert.True(gear.transform.localEulerAngles.z > 45f);
        WheelNameManager.IsSolved = false;
    }

    // ---- Clockwork bugs ----

    // The clockwork body both bugs share: a collider, the angled body with its key, legs and wings.
    static void BugBody(Component bug, out Transform angler, out Transform windy, out Transform[] legsA, out Transform[] legsB, out Transform[] wings)
    {
        // Adds a collider for taps, the angled body, the key, three legs per side and two wings.
        bug.gameObject.AddComponent<BoxCollider>();
        angler = Make("BugAngler", default, bug.transform).transform;
        windy = Make("Windy", default, bug.transform).transform;
        legsA = Bones("LegA", 3, bug.transform);
        legsB = Bones("LegB", 3, bug.transform);
        wings = Bones("Wing", 2, bug.transform);
    }

    static PostOfficeBug PostBug()
    {
        MainCamera();
        Add<Controll>("Controll");
        return Wired<PostOfficeBug>("PostOfficeBug", bug =>
        {
            BugBody(bug, out bug.bugAngler, out bug.windy, out bug.legsA, out bug.legsB, out bug.wings);
            // Both steering curves are constant at 1.
            bug.steerCurve = bug.steerRotCurve = AnimationCurve.Constant(0, 1, 1);
            bug.posA = Make("PosA", new Vector3(0, 0, 0)).transform;
            // The walk runs from the origin to (0, 3, 2).
            bug.posB = Make("PosB", new Vector3(0, 3, 2)).transform;
        });
    }

    [Fact]
    public void J121_TappedPostOfficeBugWindsUpThreeTimesAndWalksUpTheBoxes()
    {
        var bug = PostBug();
        UnityHost.Frame();
        UnityHost.Tap(ScreenOf(bug.transform.position));
        // The tap posts the start sound on the angled body and turns the collider off at once.
        Assert.True(Posted("cs_bug_move_start", bug.bugAngler.gameObject));
        Assert.False(bug.myCollider.enabled);

        // At 2.3 s there have been three wind-ups, and the bug is still at posA.
        UnityHost.Seconds(2.3f);
        Assert.Equal(3, Count("cs_bug_wind_up", bug.bugAngler.gameObject));
        Assert.True(Vector3.Distance(bug.bugAngler.position, bug.posA.position) < 0.1f);

        // Six more seconds bring it to posB within 0.01 and post the stop sound.
        UnityHost.Seconds(6);
        Assert.True(Vector3.Distance(bug.bugAngler.position, bug.posB.position) < 0.01f);
        Assert.True(Posted("cs_bug_move_stop", bug.bugAngler.gameObject));
    }

    [Fact]
    public void LeavingThePostOfficeWhileTheBugWindsUpPutsItBackReadyForAnotherTap()
    {
        var bug = PostBug();
        UnityHost.Frame();
        UnityHost.Tap(ScreenOf(bug.transform.position));
        UnityHost.Seconds(1);
        // Deactivating during the wind-up posts the stop sound, turns the collider back on and
        // puts the body back at posA.
        bug.gameObject.SetActive(false);
        Assert.True(Posted("cs_bug_move_stop"));
        Assert.True(bug.myCollider.enabled);
        Assert.True(Vector3.Distance(bug.bugAngler.position, bug.posA.position) < 0.01f);

        bug.gameObject.SetActive(true);
        int windUps = Count("cs_bug_wind_up");
        // A second tap must add wind-ups beyond those already counted.
        UnityHost.Tap(ScreenOf(bug.transform.position));
        UnityHost.Seconds(1);
        Assert.True(Count("cs_bug_wind_up") > windUps);
    }

    static StairBug StairBugOnStairs()
    {
        // The camera is placed higher and further back to frame the stairs.
        MainCamera(new Vector3(0, 5, -20));
        Add<Controll>("Controll");
        var stairs = Make("Stairs");
        var scaler = Make("StairScaler", default, stairs.transform);
        return Wired<StairBug>("StairBug", bug =>
        {
            BugBody(bug, out bug.bugAngler, out bug.windy, out bug.legsA, out bug.legsB, out bug.wings);
            bug.steerCurve = bug.steerRotCurve = AnimationCurve.Constant(0, 1, 1);
            bug.stairs = stairs.transform;
            bug.stairScaler = scaler.transform;
            bug.bugEleavator = Make("Elevator", default, bug.transform).transform;
            bug.stepCurve = bug.stepElevateCurve = AnimationCurve.Linear(0, 0, 1, 1);
            bug.windCurve = AnimationCurve.Constant(0, 1, 1);
        }, default, stairs.transform);
    }

    [Fact]
    public void J122_TheStairBugWalksDownAndATapSendsItBackUp()
    {
        var bug = StairBugOnStairs();
        UnityHost.Frame();
        // The bug starts above y 9.
        float top = bug.transform.position.y;
        Assert.True(top > 9);

        bug.ComeDown(); // by RadioJumble, the radio tuned near 0.22
        Assert.True(StairBug.NoTapWhileClimbing);
        // After 7 s it stands at about y 2. At least eight step impacts and the stop sound have
        // been posted, and the climbing flag is cleared.
        UnityHost.Seconds(7);
        Assert.InRange(bug.transform.position.y, 1.9f, 2.1f);
        Assert.True(Count("cs_bug_move_impact") >= 8);
        Assert.True(Posted("cs_bug_move_stop", bug.bugAngler.gameObject));
        Assert.False(StairBug.NoTapWhileClimbing);

        // A tap at the bottom sets the flag and winds the bug up three times within 3 s. 7 s later
        // the bug is back at its top height.
        UnityHost.Tap(ScreenOf(bug.transform.position));
        Assert.True(StairBug.NoTapWhileClimbing);
        UnityHost.Seconds(3);
        Assert.Equal(3, Count("cs_bug_wind_up"));
        UnityHost.Seconds(7);
        Assert.Equal(top, bug.transform.position.y, 1);
        Assert.False(StairBug.NoTapWhileClimbing);
    }

    [Fact]
    public void TappingTheStairBugOnTopDoesNothing()
    {
        var bug = StairBugOnStairs();
        UnityHost.Frame();
        // At the top, a tap posts no bug sound and leaves the flag clear.
        UnityHost.Tap(ScreenOf(bug.transform.position));
        UnityHost.Seconds(1);
        Assert.DoesNotContain(AkSoundEngine.PostedEvents, e => e.name.StartsWith("cs_bug"));
        Assert.False(StairBug.NoTapWhileClimbing);
    }

    // ---- Lizard, moth, legs ----

    static AnimateFootSteps Footsteps()
    {
        // A straight 4-unit path along x.
        var path = Wired<SimplePath>("FootstepPath", p => p.joints = new[]
        {
            Make("From", default, p.transform).transform,
            Make("To", new Vector3(4, 0, 0), p.transform).transform,
        });
        var mesh = Wired<SplineMesh>("FootstepMesh", m =>
        {
            m.gameObject.AddComponent<MeshFilter>();
            m.gameObject.AddComponent<MeshRenderer>();
            m.spline = path;
            // bVis 0 on both the mesh and the text, so the footprints start hidden.
            m.bVis = 0;
        });
        return Wired<AnimateFootSteps>("FootstepText", f =>
        {
            var tmp = f.gameObject.AddComponent<TextMeshPro>();
            tmp.text = "footsteps";
            f.text = f.gameObject.AddComponent<SplineText>();
            f.text.textMeshPro = tmp;
            f.text.spline = path;
            f.text.bVis = 0;
            f.mesh = mesh;
        });
    }

    [Fact]
    public void J123_TheTutorialLizardRunsOutAndDiesTheFootprintsShowAndTheCageShuts()
    {
        var lizard = Make("Lizard");
        lizard.tag = "Lizard";
        // The lizard is tagged Lizard, has a 0.5 collider, and starts inside the zone at the
        // origin.
        lizard.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        var dead = Make("LizardDead");
        dead.SetActive(false);
        var act = Wired<ActivateLizard>("LizardZone", a =>
        {
            a.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            a.anim = Add<Animator>("LizardAnimator");
            a.lizard = lizard;
            a.lizardDead = dead;
            a.footStepsText = Footsteps();
            // The cage door starts at the open anchor (3, 0, 0).
            a.fromAnchor = Make("DoorOpen", new Vector3(3, 0, 0));
            a.toAnchor = Make("DoorShut", new Vector3(3, 2, 0));
            a.cageDoor = Make("CageDoor", new Vector3(3, 0, 0));
        });
        // While the lizard is inside the zone, the run flag stays off.
        UnityHost.Frame(2);
        Assert.False(act.anim.GetBool("isRunning"));

        // Moving the lizard to x 5 takes it out of the zone, and the next frame sets isRunning.
        lizard.transform.position = new Vector3(5, 0, 0);
        UnityHost.Frame();
        Assert.True(act.anim.GetBool("isRunning"));
        Assert.False(dead.activeSelf);

        // 1.6 s later the dead lizard is shown, the live one is destroyed, and the door has moved
        // to the shut anchor. Both footprint parts are fully visible, and the zone's component has
        // destroyed itself.
        UnityHost.Seconds(1.6f);
        Assert.True(dead.activeSelf);
        Assert.True(lizard == null);
        Assert.Equal(new Vector3(3, 2, 0), act.cageDoor.transform.position);
        Assert.Equal(1f, act.footStepsText.text.bVis, 3);
        Assert.Equal(1f, act.footStepsText.mesh.bVis, 3);
        Assert.True(act == null);
    }

    [Fact]
    public void J124_TheMothDriftsAboutWithinTwoUnits()
    {
        var home = new Vector3(3, 1, 0);
        var drift = Wired<MothMovement>("MothHome", m =>
        {
            // The moth starts at home, as a child of the MothHome object.
            m.moth = Make("Moth", home, m.transform).transform;
            m.time = 0.5f;
        }, home);
        // Over 300 frames, the moth's farthest distance from home must be at least 0.3 and at most
        // 2.
        float farthest = 0;
        for (int i = 0; i < 300; i++)
        {
            UnityHost.Frame();
            farthest = Mathf.Max(farthest, Vector3.Distance(drift.moth.position, home));
        }
        Assert.InRange(farthest, 0.3f, 2f);
    }

    [Fact]
    public void J125_BothLegsReachTheirFootPoints()
    {
        Legs.LegTransforms Leg(Transform parent, bool left, float x)
        {
            // Each bone is scaled 0.2 × 0.2 × 1, so it spans one unit along its forward axis, 0.5
            // either side of its centre.
            Transform Bone(string n) { var t = Make(n, default, parent).transform; t.localScale = new Vector3(0.2f, 0.2f, 1); return t; }
            // The hip point at (x, 2, 0) and the foot point at (x, 0.6, 0.4) are about 1.456
            // apart, sqrt(1.4² + 0.4²). That is shorter than the two unit bones together, so the
            // knee must bend.
            return new Legs.LegTransforms
            {
                upperLeg = Bone("Upper"), lowerLeg = Bone("Lower"), left = left,
                hipPoint = Make("Hip", new Vector3(x, 2, 0), parent).transform,
                footPoint = Make("Foot", new Vector3(x, 0.6f, 0.4f), parent).transform,
            };
        }
        var legs = Wired<Legs>("Legs", l =>
        {
            l.hip = Make("Hip", new Vector3(0, 2, 0), l.transform).transform;
            l.feet = Make("Feet", new Vector3(0, 0.6f, 0.4f), l.transform).transform;
            l.leftFootAim = Make("LeftAim", default, l.transform).transform;
            l.rightFootAim = Make("RightAim", default, l.transform).transform;
            l.left = Leg(l.transform, true, -0.3f);
            l.right = Leg(l.transform, false, 0.3f);
        });
        UnityHost.Frame();
        foreach (var leg in new[] { legs.left, legs.right })
        {
            // Rebuilds the bone ends from their centres. The lower bone's front end must touch the
            // foot, the two inner ends must meet at the knee, and the upper bone's back end must
            // touch the hip.
            Vector3 foot = leg.lowerLeg.position + leg.lowerLeg.forward * 0.5f;
            Vector3 kneeFromBelow = leg.lowerLeg.position - leg.lowerLeg.forward * 0.5f;
            Vector3 kneeFromAbove = leg.upperLeg.position + leg.upperLeg.forward * 0.5f;
            Vector3 hip = leg.upperLeg.position - leg.upperLeg.forward * 0.5f;
            Assert.True(Vector3.Distance(foot, leg.footPoint.position) < 1e-3f);
            Assert.True(Vector3.Distance(kneeFromBelow, kneeFromAbove) < 1e-3f);
            Assert.True(Vector3.Distance(hip, leg.hipPoint.position) < 1e-3f);
        }
    }
}
