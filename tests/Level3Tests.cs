/*
 * Tests for the level 3 puzzles: the generator keypad, the phone, the cage name wheels, the
 * singing bird, the tower ladders, the tower clock, the bottles and the code pad. Each test builds
 * its puzzle from bare GameObjects under the shared scene and wires every inspector field by hand.
 * Wake then switches the scene on, and the test drives it with simulated taps, drags and elapsed
 * seconds from UnityHost. Results are read from component state, static flags and the names in
 * AkSoundEngine.PostedEvents. Several tests then clear a static "solved" flag and call
 * SaveSystem.Load to check that loading sets it again.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = Generator.Symbol;
using Object = UnityEngine.Object;

// Level 3 puzzles (J078–J087); the morse keys (J082) and the lamps/gate (J083) are in PuzzleTests.
public class Level3Tests : LevelTest
{
    /// <summary>
    /// Static flags outlive a test instance, so each one is reset here before any puzzle is built.
    /// Generator's private static IsStartingUp is only reachable through reflection, and it is
    /// cleared the same way.
    /// </summary>
    public Level3Tests()
    {
        TowerLadder.LadderMoving = Ladder.MovingDown = BirdBeakAnim.NoTapWhileSinging = false;
        typeof(Generator).GetField("IsStartingUp", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        MainCamera();
    }
    /// <summary>
    /// Activating the scene runs the new components' enable logic, and the single frame lets them
    /// set up before the test starts tapping.
    /// </summary>
    void Wake() { scene.SetActive(true); UnityHost.Frame(); }

    /// <summary>
    /// Adds a collider so the object can be hit by taps. A size of 1 gives a unit cube, and passing
    /// trigger makes it a trigger volume, as the name wheels' letter triggers need.
    /// </summary>
    static BoxCollider Box(GameObject g, bool trigger = false, float size = 1f)
    {
        var box = g.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        box.size = Vector3.one * size;
        return box;
    }

    /// <summary>
    /// Posted checks whether an event name appears at all, and Count tallies every repeat of it.
    /// Tests use Count where the number of presses or rings matters.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }
    static int Count(string name) { return AkSoundEngine.PostedEvents.Count(e => e.name == name); }
    /// <summary>
    /// Taps the screen point where the component's world position projects.
    /// </summary>
    static void TapAt(Component c) { UnityHost.Tap(ScreenOf(c.transform.position)); }
    static Transform Point(string name, Transform parent, Vector3 position = default) { return Make(name, position, parent).transform; }
    /// <summary>
    /// Part creates a named child at the default position and returns only the added component.
    /// </summary>
    static T Part<T>(string name, Transform parent) where T : Component { return Make(name, default, parent).AddComponent<T>(); }

    // inspector wiring of numbered fields (Button1..Button5 and the like)
    static void Numbered(object o, string field, int count, Func<int, object> value)
    {
        // Field names are built from a format pattern with 1-based numbers, so "Button{0}" with
        // count 5 sets Button1 to Button5 from value(0) to value(4). GetField with default binding
        // finds only public instance fields, and a misspelt name makes it return null, so SetValue
        // throws.
        for (int i = 0; i < count; i++) o.GetType().GetField(string.Format(field, i + 1)).SetValue(o, value(i));
    }

    static Sprite Art(string name)
    {
        // A 4x4 texture with a centred pivot. The name is the only thing that tells these sprites
        // apart in a failing assertion.
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
        sprite.name = name;
        return sprite;
    }

    VerticalSwipeCam Rig()
    {
        // The rig sits at z -40 with a scroll range of 0 to 10. Tests read rig.height and rig.max
        // to see where a solved puzzle sends the camera.
        var rig = In<VerticalSwipeCam>("camera rig", new Vector3(0, 0, -40));
        rig.min = 0; rig.max = 10; rig.animSpeed = 1;
        return rig;
    }

    Ladder LadderSetup(string name, Vector3 from, Vector3 to)
    {
        var ladder = In<Ladder>(name);
        // The steps start at from and must end exactly at to. With a linear curve and speed 1, the
        // tests wait 1.2 to 1.5 seconds and expect the ladder to have arrived.
        ladder.ladder = Point("steps", ladder.transform, from); ladder.target = Point("target", ladder.transform, to);
        ladder.curve = AnimationCurve.Linear(0, 0, 1, 1); ladder.soundTime = 0.5f; ladder.speed = 1f;
        return ladder;
    }

    // ---------- J078 generator ----------

    GameObject onOffKey;

    Generator Gen(params S[] code)
    {
        var gen = In<Generator>("generator", new Vector3(0, 0, 5));
        var t = gen.transform;
        gen.code = code;
        gen.symbolSprites = Enumerable.Range(0, 9).Select(i => Art(((S)i).ToString())).ToArray();
        gen.screenSprites = Enumerable.Range(0, 9).Select(i => Art("screen " + i)).ToArray();
        gen.startHints = new[] { Generator.HintType.JustSymbol, Generator.HintType.ButtonNumber };
        gen.randomHints = new[] { Generator.HintType.JustSymbol, Generator.HintType.ButtonNumber, Generator.HintType.SymbolMath, Generator.HintType.NumberDir };
        gen.timing = 10f; gen.countSprites = new[] { Art("3"), Art("2"), Art("1") };

        // 3x3 keypad, key i shows symbol i; the last key sits in the middle
        gen.buttonShuffler = In<ButtonShuffle>("shuffler");
        // The shuffler and gen.buttons have room for 9 keys. The loop below builds 10 objects, and
        // the tenth is the on/off key.
        gen.buttonShuffler.shuffleTime = 0.3f; gen.buttonShuffler.buttons = new Transform[9]; gen.buttons = new SpriteRenderer[9];
        for (int i = 0; i < 10; i++)
        {
            // Keys 0 to 3 take cells 0 to 3, key 8 takes the centre cell 4, and keys 4 to 7 move
            // up by one to cells 5 to 8. For example, key 5 goes to cell 6, which gives x = 6 % 3
            // - 1 = -1 and y = 1 - 6 / 3 = -1, so it sits at (-1.5, -1.5), bottom left.
            int cell = i < 4 ? i : i == 8 ? 4 : i + 1;
            var key = In<GeneratorButton>("key " + i, i == 9 ? new Vector3(4, 0, 0) : new Vector3(cell % 3 - 1, 1 - cell / 3) * 1.5f);
            Box(key.gameObject);
            key.button = (Generator.Button)i; key.game = gen;
            // Key 9 sits off the grid at x = 4. The loop stops here, before it gets a
            // SpriteRenderer or joins the shuffler, so gen.buttons stays at 9 entries.
            if (i == 9) { onOffKey = key.gameObject; break; }
            gen.buttons[i] = key.gameObject.AddComponent<SpriteRenderer>();
            Part<SpriteRenderer>("symbol", key.transform).sprite = gen.symbolSprites[i];
            gen.buttonShuffler.buttons[i] = key.transform;
        }

        gen.bigSymbol = Part<SpriteRenderer>("big symbol", t); gen.symbolAdd_Symbol = Part<SpriteRenderer>("add symbol", t);
        gen.dirArrow = Part<SpriteRenderer>("arrow", t);
        gen.baseLight = Part<SpriteRenderer>("base light", t); gen.topLight = Part<SpriteRenderer>("top light", t);
        gen.justNumber = Part<TextMeshPro>("number", t); gen.association = Part<TextMeshPro>("association", t);
        gen.symbolAdd = Part<TextMeshPro>("add", t); gen.numberDir = Part<TextMeshPro>("dir", t); gen.waitDots = Part<TextMeshPro>("wait", t);
        gen.wrongSprite = Art("wrong"); gen.amalieWon = Art("amalie won"); gen.laerkeWon = Art("laerke won");
        gen.onOff = In<GeneratorOnOffSwitch>("switch"); gen.onOff.onAngle = 40; gen.onOff.offAngle = -40;
        gen.gauges = new Gauge[2];
        for (int i = 0; i < 2; i++)
        {
            var gauge = gen.gauges[i] = In<Gauge>("gauge " + i);
            gauge.needle = Point("needle", gauge.transform); gauge.lid = Point("lid", gauge.transform); gauge.nesw = Point("nesw", gauge.transform);
        }
        gen.dots = In<ProgressDots>("dots");
        gen.dots.prefab = UnityHost.Prefab("dot"); gen.dots.prefab.AddComponent<SpriteRenderer>();
        gen.dots.on = Art("dot on"); gen.dots.off = Art("dot off"); gen.dots.spread = new Vector2(2, 0.3f); gen.dots.scale = 0.1f;
        gen.wheel = In<GeneratorWheel>("wheel"); gen.wheel.maxAdjust = 50; gen.wheel.adjustSpeed = 1; gen.wheel.maxSpeed = 100;
        gen.slider = Make("radio slider", default, t); Box(gen.slider).enabled = false;
        gen.darkness = Make("darkness", default, t); gen.postNote = Make("post note", default, t);
        // Starts inactive so the win test can see it switched on.
        gen.clockshopLight = Make("clockshop light", default, t); gen.clockshopLight.SetActive(false);
        gen.cam = Rig();
        return gen;
    }

    /// <summary>
    /// Symbol s is pressed by tapping gen.buttons[(int)s], wherever the shuffler has moved it.
    /// </summary>
    static void Press(Generator gen, S symbol) { TapAt(gen.buttons[(int)symbol]); }

    // switched on: one second of camera, three of countdown, then the first hint
    void SwitchOn() { UnityHost.Tap(ScreenOf(onOffKey.transform.position)); UnityHost.Seconds(3.5f); }

    // the number of a key on the 3x3 grid (1 top left .. 9 bottom right), read from where the key stands now
    static int GridNumber(Generator gen, S symbol)
    {
        // The offset from key 8 is measured in 1.5-unit cells, and the formula treats key 8 as
        // standing in the centre cell. The top-left cell has d = (-1, 1), which gives 0 * 3 - 1 +
        // 2 = 1. The bottom-right cell has d = (1, -1), which gives 2 * 3 + 1 + 2 = 9. The centre
        // gives 5.
        Vector3 d = (gen.buttons[(int)symbol].transform.position - gen.buttons[8].transform.position) / 1.5f;
        return (1 - Mathf.RoundToInt(d.y)) * 3 + Mathf.RoundToInt(d.x) + 2;
    }

    /// <summary>
    /// Runs the whole 18-step code with the default sister. After the first press, the number hint
    /// for the next symbol is checked against the key's current grid place. Just before the last
    /// press, the association text for the last symbol is checked.
    /// </summary>
    [Fact]
    public void J078_EighteenRightSymbolsPowerTheGenerator()
    {
        // Each digit character becomes the symbol with that value, so '8' maps to (S)8.
        var code = "801245673081524376".Select(c => (S)(c - '0')).ToArray();
        var gen = Gen(code);
        Wake();
        SwitchOn();
        Assert.True(gen.waitDots.enabled); // Lærke waits at the even steps and gets the hints at the odd ones

        Press(gen, code[0]);
        Assert.Equal(GridNumber(gen, code[1]).ToString(), gen.justNumber.text);
        for (int i = 1; i < 17; i++) Press(gen, code[i]);
        Assert.Equal(XmlRead.GetText("Generator_Hint_" + code[17]), gen.association.text);
        Press(gen, code[17]);

        Assert.Equal(18, Count("gen_correct")); // the first hint rings it too
        Assert.True(Posted("gen_win"));
        Assert.True(Generator.IsRunning);
        // One dot is expected per code step, and every dot must show the lit sprite once the code
        // is complete.
        var dots = gen.dots.GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal(18, dots.Length);
        Assert.All(dots, d => Assert.Same(gen.dots.on, d.sprite));
        Assert.Same(gen.laerkeWon, gen.bigSymbol.sprite);
        Assert.True(gen.clockshopLight.activeSelf);
        Assert.True(gen.slider.GetComponent<BoxCollider>().enabled);
        Assert.False(gen.darkness.activeSelf);
        // After 1.2 seconds the first gauge's lid is expected to have turned to 180°.
        UnityHost.Seconds(1.2f);
        Assert.Equal(180f, gen.gauges[0].lid.localEulerAngles.z, 1);

        // Clearing the static flag and then loading must set it again, so a powered generator
        // survives a reload.
        Generator.IsRunning = false;
        SaveSystem.Load(false);
        Assert.True(Generator.IsRunning);
    }

    /// <summary>
    /// With SetSister(true) the roles swap: the first hint appears as a big screen symbol, and the
    /// wait dots show only after the first correct press.
    /// </summary>
    [Fact]
    public void J078_AmalieSeesTheFirstHintAndWaitsAtTheSecond()
    {
        SisterSet.SetSister(true);
        var gen = Gen(S.Snake, S.Wolf, S.Gear);
        Wake();
        SwitchOn();

        Assert.True(gen.bigSymbol.enabled);
        Assert.Same(gen.screenSprites[(int)S.Snake], gen.bigSymbol.sprite);
        Assert.False(gen.waitDots.enabled);

        Press(gen, S.Snake);
        Assert.True(gen.waitDots.enabled);
        Assert.False(gen.bigSymbol.enabled);
    }

    /// <summary>
    /// Moth is not the second symbol of the code, so it counts as a wrong press after one correct
    /// one.
    /// </summary>
    [Fact]
    public void J078_WrongSymbolResetsAndSwitchesTheGeneratorOff()
    {
        var gen = Gen(S.Snake, S.Wolf, S.Gear);
        Wake();
        SwitchOn();
        Press(gen, S.Snake);

        Press(gen, S.Moth);
        Assert.True(Posted("gen_wrong_reset"));
        // After 1.2 seconds the reset is expected to be complete: the code index is back to 0 and
        // the base light is faded out.
        UnityHost.Seconds(1.2f);
        Assert.Equal(0, gen.codeIndex);
        Assert.Equal(0f, gen.baseLight.color.a);
        Assert.True(Posted("lightbulb_off"));

        // switched off, the keys no longer count
        Press(gen, S.Snake);
        Assert.Equal(0, gen.codeIndex);
        Assert.False(Generator.IsRunning);
    }

    /// <summary>
    /// The switch-on already waits 3.5 s. The extra 4.2 s then passes the 4-second limit set just
    /// below, before any key is pressed.
    /// </summary>
    [Fact]
    public void J078_TooSlowShutsTheGeneratorDown()
    {
        var gen = Gen(S.Snake, S.Wolf);
        gen.timing = 4f;
        Wake();
        SwitchOn();
        Assert.False(Posted("gen_stop_spin"));

        UnityHost.Seconds(4.2f);
        Assert.True(Posted("gen_countdown"));
        Assert.True(Posted("gen_stop_spin"));
        Assert.Equal(0f, gen.topLight.color.a);
        Press(gen, S.Snake);
        Assert.Equal(0, gen.codeIndex);
    }

    // ---------- J079 phone ----------

    Phone PhoneSetup()
    {
        var phone = In<Phone>("phone", new Vector3(0, 0, 5));
        // Each sister gets her own key labels and code. Key i shows character i of the active
        // sister's label string, so with the default sister key 3 reads "9" and keys 3, 1, 0 dial
        // "9#5", which is laerkeCode.
        phone.amalieButtons = "1234"; phone.amalieCode = "312";
        phone.laerkeButtons = "5#*9"; phone.laerkeCode = "9#5";
        var words = phone.texts = In<PhoneTexts>("words");
        // The four word texts and blobs line up with the four keys by index. Pressing key i is
        // expected to reveal word i.
        words.texts = new TextMeshPro[4]; words.blobs = new SpriteRenderer[4]; phone.buttons = new PhoneButton[4];
        words.group = Point("group", words.transform, new Vector3(0, 2, 0)); words.pivot = Point("pivot", words.transform, new Vector3(0, -2, 0));
        words.source = Point("source", words.transform, new Vector3(1, 0, 0)); words.rotator = Point("rotator", words.transform, new Vector3(1, 1, 0));
        for (int i = 0; i < 4; i++)
        {
            var key = phone.buttons[i] = In<PhoneButton>("key " + i, new Vector3(i * 1.5f - 2.25f, 0, 0));
            Box(key.gameObject);
            key.upButton = Make("up", default, key.transform); key.downButton = Make("down", default, key.transform);
            key.upText = Part<TextMeshPro>("up text", key.transform); key.downText = Part<TextMeshPro>("down text", key.transform);
            key.eventPress = "phone_key_down"; key.eventRelease = "phone_key_up";
            words.texts[i] = Part<TextMeshPro>("word " + i, words.transform);
            words.blobs[i] = Part<SpriteRenderer>("blob " + i, words.transform);
        }
        // Three slots hold one dialled character each, matching the three-character codes.
        phone.slots = new PhoneSlot[3];
        for (int i = 0; i < 3; i++)
        {
            phone.slots[i] = In<PhoneSlot>("slot " + i, new Vector3(i, 3, 0));
            phone.slots[i].text = phone.slots[i].gameObject.AddComponent<TextMeshPro>();
        }
        phone.butLights = new[] { Make("key light", default, phone.transform) };
        phone.sAnim = In<StartAnimation>("ringer"); phone.sAnim.anim = phone.sAnim.gameObject.AddComponent<Animator>();
        // The code is only judged when the cup is tapped. The cup sits below the keys.
        var cup = In<PhoneCheck>("cup", new Vector3(0, -2.5f, 0));
        Box(cup.gameObject); cup.manager = phone; cup.eventPress = "cup_down"; phone.cup = cup.gameObject;
        phone.cam = Rig();
        // The ladder starts at y 10 and must come down to y 4 once the phone is solved.
        phone.ladder = LadderSetup("phone ladder", new Vector3(6, 10, 0), new Vector3(6, 4, 0));
        return phone;
    }

    /// <summary>
    /// The numbers are key indices, not the characters the keys show.
    /// </summary>
    static void Dial(Phone phone, params int[] keys) { foreach (int k in keys) TapAt(phone.buttons[k]); }

    /// <summary>
    /// Dialling alone must not solve the phone. Only the cup tap that follows checks the code,
    /// rings the phone and lowers the ladder.
    /// </summary>
    [Fact]
    public void J079_LaerkesCodeAndTheCupBringTheLadderDown()
    {
        var phone = PhoneSetup();
        Wake();
        Assert.Equal("9", phone.buttons[3].upText.text);

        Dial(phone, 3, 1, 0); // 9 # 5
        Assert.Equal(3, Count("press_phone"));
        Assert.Equal("#", phone.slots[1].text.text);
        Assert.True(phone.texts.texts[3].gameObject.activeSelf);
        Assert.Equal(XmlRead.GetText("Level3_Clockshop_Phone_9"), phone.texts.texts[3].text);
        // Key 2 is not part of the code, so its word stays hidden.
        Assert.False(phone.texts.texts[2].gameObject.activeSelf);
        Assert.False(Phone.IsSolved);

        TapAt(phone.cup.transform);
        Assert.True(Phone.IsSolved);
        Assert.True(Posted("phone_ring"));
        Assert.True(Posted("ladder_down"));
        Assert.True(phone.sAnim.anim.GetBool("startMoving"));
        UnityHost.Seconds(1.5f);
        Assert.Equal(phone.ladder.target.position, phone.ladder.ladder.position);

        Phone.IsSolved = false;
        SaveSystem.Load(false);
        Assert.True(Phone.IsSolved);
    }

    /// <summary>
    /// The right characters in the wrong order fail. The refusal plays as a cutscene of under a
    /// second, after which the keys, their lights and the empty slots are restored so the right
    /// code can still be entered.
    /// </summary>
    [Fact]
    public void J079_WrongCodeIsRefusedAndTheKeysComeBack()
    {
        var phone = PhoneSetup();
        Wake();

        Dial(phone, 0, 1, 3); // 5 # 9
        TapAt(phone.cup.transform);
        Assert.True(Posted("gen_negative"));
        Assert.False(Phone.IsSolved);
        Assert.True(CutScene.IsPlaying);
        Assert.False(Posted("ladder_down"));

        UnityHost.Seconds(1f);
        Assert.False(CutScene.IsPlaying);
        Assert.True(phone.butLights[0].activeSelf);
        Assert.True(phone.buttons[0].upButton.activeSelf);
        Assert.Equal("", phone.slots[0].text.text);

        Dial(phone, 3, 1, 0);
        TapAt(phone.cup.transform);
        Assert.True(Phone.IsSolved);
    }

    /// <summary>
    /// With IsSolved set before the scene wakes, the phone must come up already solved: keys
    /// hidden, light off, ladder already down, the cup disabled, and the word under key 1 shown.
    /// </summary>
    [Fact]
    public void J079_SolvedPhoneIsRestoredOnLoad()
    {
        Phone.IsSolved = true;
        var phone = PhoneSetup();
        Wake();

        Assert.All(phone.buttons, b => Assert.False(b.gameObject.activeSelf));
        Assert.False(phone.butLights[0].activeSelf);
        Assert.Equal(phone.ladder.target.position, phone.ladder.ladder.position);
        Assert.True(phone.texts.texts[1].gameObject.activeSelf);
        Assert.False(phone.cup.GetComponent<PhoneCheck>().enabled);
    }

    // ---------- J080 cage name wheels ----------

    // three wheels; the right letters need 1, 1 and 2 notches
    WheelNameManager Cage(VerticalSwipeCam rig, out RotateNameWheel[] wheels)
    {
        // The mech raven has no extra animated parts and just an Animator. The test reads
        // animator.enabled to see the bird start up.
        var cage = In<WheelNameManager>("cage");
        cage.mechRaven = In<MechAnimEnable>("mech raven"); cage.mechRaven.mechAnims = new GameObject[0];
        cage.mechRaven.animator = cage.mechRaven.gameObject.AddComponent<Animator>(); cage.cam = rig;
        wheels = new[] { NameWheel(0, cage, 1), NameWheel(1, cage, 1), NameWheel(2, cage, 2) };
        return cage;
    }

    // A wheel of four letters turning about z with its trigger at the top; the letter tagged for the
    // trigger reaches the top after 'notches' taps (a tap turns one notch, -90°).
    RotateNameWheel NameWheel(int i, WheelNameManager cage, int notches)
    {
        // The wheels stand 4 units apart at x -4, 0 and 4. Each has a 2-unit collider, so it can
        // be tapped or dragged.
        var wheel = In<RotateNameWheel>("wheel " + i, new Vector3(i * 4 - 4, 0, 0));
        Box(wheel.gameObject, false, 2f);
        wheel.divider = 4;
        for (int k = 0; k < 4; k++)
        {
            // Letter k starts at 90° + 90°k: k 0 at the top, k 1 on the left, k 2 at the bottom, k
            // 3 on the right. A tap turns the wheel by -90°. After one tap the left letter reaches
            // the top, and after two taps the bottom letter does, so the tagged letter k = notches
            // is the one that arrives.
            float a = (90 + 90 * k) * Mathf.Deg2Rad;
            var letter = Make("letter " + k, wheel.transform.position + new Vector3(Mathf.Cos(a), Mathf.Sin(a)) * 0.6f, wheel.transform);
            Box(letter, false, 0.2f);
            if (k == notches) letter.tag = "Letter" + i;
        }
        // The trigger is a small volume 0.6 above the centre, at the top letter position. It only
        // counts a letter whose tag matches tagName.
        var trigger = In<TriggerLetter>("trigger " + i, wheel.transform.position + Vector3.up * 0.6f);
        Box(trigger.gameObject, true, 0.2f);
        trigger.nameManObj = cage.gameObject; trigger.tagName = "Letter" + i; wheel.trigger = trigger.gameObject;
        return wheel;
    }

    /// <summary>
    /// The 0.4-second wait lets the turn finish before the next step.
    /// </summary>
    static void Turn(RotateNameWheel wheel) { TapAt(wheel); UnityHost.Seconds(0.4f); }

    [Fact]
    public void J080_ThreeRightLettersWakeTheBird()
    {
        var rig = Rig();
        var cage = Cage(rig, out var w);
        Wake();

        // One tap is expected to give exactly -90° about z. DeltaAngle maps the stored 270° into
        // the range -180 to 180.
        Turn(w[0]);
        Assert.Equal(-90f, Mathf.DeltaAngle(0, w[0].transform.localEulerAngles.z), 1);
        // a drag of 0.6 screen heights upwards turns a wheel by -90°
        Vector2 at = ScreenOf(w[1].transform.position);
        UnityHost.Drag(at, at + Vector2.up * Screen.height * 0.6f);
        UnityHost.Seconds(0.4f);
        Assert.Equal(-90f, Mathf.DeltaAngle(0, w[1].transform.localEulerAngles.z), 1);
        Turn(w[2]);
        Assert.False(WheelNameManager.IsSolved);

        // The third wheel needs its second notch. Only then do all three tagged letters sit in
        // their triggers.
        Turn(w[2]);
        Assert.True(WheelNameManager.IsSolved);
        Assert.True(Posted("event_chimes"));
        Assert.True(Posted("bird_assemble"));
        Assert.True(cage.mechRaven.animator.enabled);
        UnityHost.Seconds(1.2f);
        Assert.Equal(1f, rig.height, 2);

        WheelNameManager.IsSolved = false;
        SaveSystem.Load(false);
        Assert.True(WheelNameManager.IsSolved);
    }

    /// <summary>
    /// All three wheels are later in their right positions, but the first wheel's turns go past its
    /// letter. Solving must look at where the letters stand now, not at whether each one ever
    /// reached its trigger.
    /// </summary>
    [Fact]
    public void J080_ALetterTurnedAwayNoLongerCounts()
    {
        Cage(Rig(), out var w);
        Wake();

        Turn(w[0]); Turn(w[1]);
        // The second tap moves the tagged letter from the top (90°) to the right (0°), out of its
        // trigger.
        Turn(w[0]); // the first wheel's letter leaves its trigger
        Turn(w[2]); Turn(w[2]);

        Assert.False(WheelNameManager.IsSolved);
        Assert.False(Posted("event_chimes"));
    }

    // ---------- J081 bird morse ----------

    BirdBeakAnim Bird(VerticalSwipeCam rig)
    {
        var bird = In<BirdBeakAnim>("bird", new Vector3(0, 1, 0));
        Box(bird.gameObject);
        var beak = bird.mechBeak = In<MechBeak>("beak");
        beak.top = Point("top", beak.transform); beak.bottom = Point("bottom", beak.transform);
        beak.brow = Point("brow", beak.transform); beak.brow2 = Point("brow2", beak.transform);
        // Only b is offset, 0.2 below.
        beak.a = Point("a", beak.transform); beak.b = Point("b", beak.transform, new Vector3(0, -0.2f, 0));
        beak.openTop = 30; beak.openBottom = -20; beak.openBrow = 10; beak.openBrow2 = -10;
        bird.gears = new GearTurn[0]; bird.twitches = new GearTwitch[0]; bird.eyeLight = Part<SpriteRenderer>("eye light", bird.transform);
        // The timings for short and long beeps, the two gaps and timeDown are passed straight to
        // the bird. The test reads results from the posted events, not from these numbers.
        bird.shortTime = 0.1f; bird.longTime = 0.3f; bird.shortWait = 0.5f; bird.longWait = 0.9f; bird.timeDown = 5f; bird.cam = rig;
        return bird;
    }

    static string BirdMorse()
    {
        // Reads the beeps in the order they were posted. Each start event containing "short"
        // becomes '.', and any other start event becomes '-'. End events are left out, so each
        // beep counts once.
        return string.Concat(AkSoundEngine.PostedEvents.Select(e => e.name)
            .Where(n => n.StartsWith("morse_bird_beep_") && n.EndsWith("_start")).Select(n => n.Contains("short") ? '.' : '-'));
    }

    /// <summary>
    /// The cage is marked solved first, since the bird does not sing before that. BackButton.Show
    /// puts the back button on screen, so the test can see it hidden while the bird sings and shown
    /// again afterwards.
    /// </summary>
    [Fact]
    public void J081_TheBirdSingsTheMorseCode()
    {
        WheelNameManager.IsSolved = true;
        var rig = Rig();
        var bird = Bird(rig);
        var back = In<BackButton>("back button");
        back.buttonImage = Part<Image>("arrow", back.transform);
        Wake();
        BackButton.Show(() => { }); // as the room's Enter does
        UnityHost.Seconds(2f);
        Assert.True(BackButton.visible);

        TapAt(bird);
        UnityHost.Frame();
        Assert.True(BirdBeakAnim.NoTapWhileSinging);
        Assert.False(BackButton.visible);

        float eye = 0, beak = 0;
        // The 600 frames sample the eye light alpha and the top beak angle at each step and keep
        // their peaks. The opening must come close to openTop (30°), with a 29 to 33 band.
        for (int f = 0; f < 600; f++)
        {
            UnityHost.Frame();
            eye = Mathf.Max(eye, bird.eyeLight.color.a);
            beak = Mathf.Max(beak, Mathf.DeltaAngle(0, bird.mechBeak.top.localEulerAngles.z));
        }
        Assert.Equal(".-.---..---.", BirdMorse());
        Assert.True(eye >= 1f);
        Assert.InRange(beak, 29f, 33f);
        Assert.Equal(1f, rig.height, 2);
        Assert.False(BirdBeakAnim.NoTapWhileSinging);
        Assert.True(BackButton.visible);
    }

    /// <summary>
    /// Before the cage is solved, a tap produces no beeps at all. Once it is solved, a second tap
    /// 1.5 seconds into the song must stop it: the singing flag clears, the beep count holds steady
    /// for five more seconds, and the song stays shorter than the full 12 beeps.
    /// </summary>
    [Fact]
    public void J081_SilentBeforeTheCageIsSolvedAndASecondTapStopsTheSong()
    {
        var bird = Bird(Rig());
        Wake();
        UnityHost.Seconds(1f);
        TapAt(bird);
        UnityHost.Seconds(1f);
        Assert.Equal("", BirdMorse());

        WheelNameManager.IsSolved = true; // the cage is solved
        TapAt(bird);
        UnityHost.Seconds(1.5f);
        TapAt(bird);
        Assert.False(BirdBeakAnim.NoTapWhileSinging);
        int sung = BirdMorse().Length;
        UnityHost.Seconds(5f);
        Assert.Equal(sung, BirdMorse().Length);
        Assert.True(sung < 12);
    }

    // ---------- J084 tower ladders ----------

    TowerLadder TowerLadderSetup(string name, float x, VerticalSwipeCam rig)
    {
        // Each ladder button stands at x on the floor. Its ladder drops from y 10 to y 4, and its
        // text floats at y 6 with a source point at y 2.
        var button = In<TowerLadder>(name, new Vector3(x, 0, 0));
        Box(button.gameObject);
        button.ladder = LadderSetup(name + " ladder", new Vector3(x, 10, 0), new Vector3(x, 4, 0));
        // isLast defaults to true. The chained test switches it off on the first ladder.
        button.vCam = rig; button.isLast = true;
        var text = button.text = In<TowerText>(name + " text", new Vector3(x, 6, 0));
        text.gameObject.AddComponent<TextMeshPro>(); text.gameObject.AddComponent<XmlText>();
        text.amalieID = "End_Text_Amalie1"; text.laerkeID = "End_Text_Laerke1";
        text.source = Point("source", text.transform, new Vector3(x, 2, 0));
        // The dip curve is flat at 0, unlike the rising grow curve.
        text.growCurve = AnimationCurve.Linear(0, 0, 1, 1); text.dipCurve = AnimationCurve.Linear(0, 0, 1, 0);
        text.blob = Part<SpriteRenderer>("blob", text.transform);
        return button;
    }

    /// <summary>
    /// Ladders are chained: the first sets rig.max to its curMaxCam (5), and once its ladder lands
    /// it activates the second and raises rig.max to its maxCam (9). Tapping the second ladder then
    /// lifts rig.max to 14.
    /// </summary>
    [Fact]
    public void J084_TappedLaddersComeDownOneAfterTheOther()
    {
        var rig = Rig();
        var first = TowerLadderSetup("first", -2, rig);
        var second = TowerLadderSetup("second", 2, rig);
        first.curMaxCam = 5; first.maxCam = 9;
        first.isLast = false; first.nextLadder = second.gameObject;
        second.curMaxCam = 9; second.maxCam = 14;
        second.gameObject.SetActive(false);
        Wake();
        Assert.Equal(5f, rig.max);

        TapAt(first);
        Assert.Equal(1, Count("ladder_down"));
        Assert.True(TowerLadder.LadderMoving);
        // The tapped ladder's collider goes off right away, so it cannot be tapped twice.
        Assert.False(first.GetComponent<Collider>().enabled);
        var tmp = first.text.GetComponent<TextMeshPro>();
        Assert.True(tmp.enabled);
        Assert.Equal(XmlRead.GetText("End_Text_Laerke1"), tmp.text);
        Assert.True(first.text.blob.enabled);
        // Just after the tap the text is still mostly transparent: the first vertex alpha must be
        // under 50.
        Assert.True(tmp.textInfo.meshInfo[0].colors32[0].a < 50);

        UnityHost.Seconds(1.5f);
        Assert.False(TowerLadder.LadderMoving);
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal(9f, rig.max);
        Assert.Equal(first.ladder.target.position, first.ladder.ladder.position);

        TapAt(second);
        UnityHost.Seconds(5f);
        Assert.Equal(2, Count("ladder_down"));
        Assert.Equal(14f, rig.max);
        // tmp is the first ladder's text. Five seconds later its first vertex is fully opaque.
        Assert.Equal(255, tmp.textInfo.meshInfo[0].colors32[0].a); // the text has flown out
    }

    /// <summary>
    /// A drag over a ladder must not trigger it. While one ladder is coming down, a tap on another
    /// is dropped rather than queued. Its collider stays on, so it works once the first ladder has
    /// landed after about 1.7 s.
    /// </summary>
    [Fact]
    public void J084_DragsAndTapsWhileALadderComesDownAreIgnored()
    {
        var rig = Rig();
        var a = TowerLadderSetup("a", -2, rig);
        var b = TowerLadderSetup("b", 2, rig);
        Wake();
        Vector2 at = ScreenOf(a.transform.position);
        UnityHost.Drag(at, at + Vector2.up * 100);
        Assert.False(Posted("ladder_down"));

        TapAt(a);
        UnityHost.Seconds(0.5f);
        TapAt(b);
        Assert.Equal(1, Count("ladder_down"));
        Assert.True(b.GetComponent<Collider>().enabled);

        UnityHost.Seconds(1.2f);
        TapAt(b);
        Assert.Equal(2, Count("ladder_down"));
    }

    // ---------- J085 tower clock ----------

    [Fact]
    public void J085_TowerClockShowsTheTimePlayed()
    {
        var tower = In<TowerClock>("tower clock");
        var clock = tower.gameObject.AddComponent<Clock>();
        var handles = tower.gameObject.AddComponent<ClockHandles>();
        handles.clock = clock;
        handles.hourHandle = new ClockHandles.Handle { transform = Point("hour hand", tower.transform) };
        handles.minuteHandle = new ClockHandles.Handle { transform = Point("minute hand", tower.transform) };
        tower.shadow = Part<MeshRenderer>("shadow", tower.transform);
        // 125 minutes have been played. minuteAngle is 6° per minute with no wrap, so 125 × 6 =
        // 750.
        TimeCounter.SecondsPlayed = 125 * 60; // 2:05
        Wake();
        UnityHost.Frame();

        Assert.Equal(750f, clock.minuteAngle);
        // The shader's angles wrap and run the other way, in radians. Minutes: 750 mod 360 = 30,
        // and 360 - 30 = 330. Hours move at a twelfth of that: 750 / 12 = 62.5, and 360 - 62.5 =
        // 297.5.
        Assert.Equal(330f * Mathf.Deg2Rad, tower.shadow.material.GetFloat("_MinuteAngle"), 3);
        Assert.Equal(297.5f * Mathf.Deg2Rad, tower.shadow.material.GetFloat("_HourAngle"), 3);

        // Below one minute played, minuteAngle follows elapsed real time at 6° per second, so 3
        // seconds give 18.
        TimeCounter.SecondsPlayed = 30; // under a minute played, the clock runs on real seconds
        UnityHost.Seconds(3f);
        Assert.Equal(3 * 6f, clock.minuteAngle);
    }

    // ---------- J086 tower bottles ----------

    [Fact]
    public void J086_TheSistersBottlesShowThePlaythroughNumbers()
    {
        // SetSister(true) is expected to show only the amalie set.
        SisterSet.SetSister(true);
        var bottles = In<PropBottles>("bottles");
        bottles.amalie = Make("amalie bottles", default, bottles.transform);
        bottles.laerke = Make("laerke bottles", default, bottles.transform);
        // Each sister's set gets 26 labels.
        foreach (var set in new[] { bottles.amalie, bottles.laerke })
            for (int i = 0; i < 26; i++) Part<TextMeshPro>("label " + i, set.transform);
        // No frame runs after activation, so the bottles' visibility and labels must already be
        // set when the scene turns on.
        scene.SetActive(true);

        Assert.True(bottles.amalie.activeSelf);
        Assert.False(bottles.laerke.activeSelf);
        var labels = bottles.amalie.GetComponentsInChildren<TextMeshPro>();
        Assert.Equal("120", labels[0].text);
        Assert.Equal("1308", labels[24].text); // the last of the playthrough list, then random ones
        // The last label is only checked to hold a number from 120 to 1499.
        Assert.InRange(int.Parse(labels[25].text), 120, 1499);
    }

    // ---------- J087 code pad ----------

    // keys C1..C5; the code is C3 C1 C5 C2, C4 is in none of it
    ClickButton[] CodePad()
    {
        // Key Ci gets order[i-1], so C3, C1, C5 and C2 carry Button1 to Button4. The right code is
        // therefore the keys in the order of their Button numbers, and C4 (None) never belongs to
        // it.
        var order = new[] { ClickButton.Button.Button2, ClickButton.Button.Button4, ClickButton.Button.Button1, ClickButton.Button.None, ClickButton.Button.Button3 };
        var manager = In<ButtonManager>("pad");
        var digitParent = Make("digits", default, scene.transform);
        // Five digit prefabs tagged "number". Digits() finds the spawned copies by that tag.
        var digits = Enumerable.Range(1, 5).Select(n => UnityHost.Prefab("digit " + n)).ToArray();
        foreach (var d in digits) d.tag = "number";
        // Four spawn points along y 3 at x -1.5, -0.5, 0.5 and 1.5, one for each press in order.
        var spawns = Enumerable.Range(0, 4).Select(n => Point("spawn " + n, scene.transform, new Vector3(n - 1.5f, 3, 0))).ToArray();
        Box(manager.BackButton = Make("back", new Vector3(0, -4, 0), scene.transform));
        var destroyer = manager.gameObject.AddComponent<RemoteDestroy>();

        var keys = new ClickButton[5];
        for (int i = 0; i < 5; i++)
        {
            var key = keys[i] = In<ClickButton>("C" + (i + 1), new Vector3(i * 1.5f - 3, 0, 0));
            key.gameObject.tag = "C" + (i + 1);
            Box(key.gameObject);
            key.butMan = manager; key.parent = digitParent; key.button = order[i];
            key.rendObj = Make("lit", default, key.transform); key.textObj = Make("label", default, key.transform);
            key.eventPress = "pad_down"; key.eventRelease = "pad_up";
            // Every key gets the same digit, spawn, destroy and button references. The keys differ
            // only in position, tag and the Button value taken from order.
            Numbered(key, "Number{0}", 5, n => digits[n]);
            Numbered(key, "spawnPoint{0}", 4, n => spawns[n]);
            Numbered(key, "destroy{0}", 5, n => destroyer);
        }
        foreach (var key in keys) Numbered(key, "Button{0}", 5, n => keys[n].gameObject);
        Numbered(manager, "clickBut{0}", 5, n => keys[n]);
        Numbered(manager, "Button{0}", 5, n => keys[n].gameObject);
        Numbered(manager, "Button{0}On", 5, n => keys[n].rendObj);
        Numbered(manager, "Text{0}", 5, n => keys[n].textObj);
        return keys;
    }

    static GameObject[] Digits() { return GameObject.FindGameObjectsWithTag("number"); }
    /// <summary>
    /// The numbers are 1-based key labels, so 3 taps C3.
    /// </summary>
    static void Key(ClickButton[] keys, params int[] numbers) { foreach (int n in numbers) UnityHost.Tap(ScreenOf(keys[n - 1].transform.position)); }

    /// <summary>
    /// After the right code, the four spawned digits are read left to right by spawn point. All key
    /// colliders are checked disabled, and every key must be destroyed; Unity's == null is true for
    /// a destroyed component.
    /// </summary>
    [Fact]
    public void J087_RightCodeSpawnsTheDigitsAndSwitchesTheKeysOff()
    {
        var keys = CodePad();
        var colliders = keys.Select(k => k.GetComponent<Collider>()).ToArray();
        Wake();

        Key(keys, 3, 1, 5, 2);
        Assert.Equal(4, Count("press_phone"));
        UnityHost.Seconds(1f);

        // Substring(0, 7) keeps just "digit n" and drops the "(Clone)" that Unity adds to
        // instantiated copies.
        var digits = Digits().OrderBy(d => d.transform.position.x).Select(d => d.name.Substring(0, 7));
        Assert.Equal(new[] { "digit 3", "digit 1", "digit 5", "digit 2" }, digits);
        Assert.False(Posted("gen_negative"));
        Assert.All(colliders, c => Assert.False(c.enabled));
        Assert.All(keys, k => Assert.True(k == null));
    }

    /// <summary>
    /// A wrong order is judged only after the fourth press. All four digits exist at that moment,
    /// and within half a second they are gone and the keys are unlit and tappable again. A correct
    /// retry must then spawn four digits with no second refusal.
    /// </summary>
    [Fact]
    public void J087_WrongCodeClearsTheDigitsForAnotherTry()
    {
        var keys = CodePad();
        Wake();

        Key(keys, 1, 3, 5, 2);
        Assert.True(Posted("gen_negative"));
        Assert.Equal(4, Digits().Length);
        UnityHost.Seconds(0.5f);
        Assert.Empty(Digits());
        Assert.False(keys[0].rendObj.activeSelf);
        Assert.True(keys[0].GetComponent<Collider>().enabled);

        Key(keys, 3, 1, 5, 2);
        Assert.Equal(1, Count("gen_negative"));
        UnityHost.Seconds(1f);
        Assert.Equal(4, Digits().Length);
    }
}
