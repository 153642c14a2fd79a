/*
 * Tests for the game's text components, run through a simulated Unity host. Each test builds
 * GameObjects inactive, attaches and configures components, then activates them so their setup
 * sees the fields already filled. It then advances frames, seconds, taps or key presses, and
 * checks the resulting text, font, colours and glyph vertices read back from the shared TMP mesh.
 * Language and sister selection are static calls that later lookups in the same test depend on.
 * Make and Add come from the base class.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Text & language (J099, J100, J102–J106); J101 is in LanguageTests.
public class TextTests : GameTest
{
    /// <summary>
    /// True once any event with this name has been posted; it checks neither order nor count.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }

    // A TMP text (10 units high, 0.5 wide per character), built inactive so its scripts can be set up first.
    static TextMeshPro Tmp(string text, Vector3 position = default)
    {
        var go = Make("Text", position);
        // Components added to an inactive GameObject run no Awake or OnEnable until it is
        // activated, so callers can set fields first.
        go.SetActive(false);
        var tmp = go.AddComponent<TextMeshPro>();
        tmp.text = text;
        // The asserted glyph positions depend on this size: five glyphs 0.5 wide centred on the
        // origin put their centres at x = -1, -0.5, 0, 0.5 and 1.
        tmp.fontSize = 10;
        return tmp;
    }

    static Vector3[] Verts(TextMeshPro tmp) { return tmp.GetComponent<MeshFilter>().sharedMesh.vertices; }

    /// <summary>
    /// Takes the midpoint of vertexIndex and vertexIndex + 2, which are opposite corners of the
    /// glyph's four-vertex quad, and maps it to world space. It reads whatever the components last
    /// wrote into the shared mesh.
    /// </summary>
    static Vector3 CharCenter(TextMeshPro tmp, int index)
    {
        var v = Verts(tmp);
        int vi = tmp.textInfo.characterInfo[index].vertexIndex;
        return tmp.transform.TransformPoint((v[vi] + v[vi + 2]) * 0.5f);
    }

    [Fact]
    public void J099_TextsAreLookedUpByIdWithLineBreakMarkup()
    {
        Assert.Equal("And so the clock stopped ticking.", XmlRead.GetText("End_Text1"));
        // The expected \r\n shows that line-break markup in the stored text comes back as a real
        // line break.
        Assert.Equal("Play together with a friend on another computer.\r\nTalk to each other!", XmlRead.GetText("Settings_HowToPlay_Text_D_PC"));
        // The language stays set, so the same ID now returns the German text.
        LanguageSet.SetLanguage(LanguageSet.Language.German);
        Assert.Equal("Und so hörte die Uhr auf zu ticken.", XmlRead.GetText("End_Text1"));
    }

    [Fact]
    public void J099_UnknownOrEmptyIdsSayNoTextIsDefined()
    {
        Assert.Equal("No text defined for that ID", XmlRead.GetText("No_Such_Text"));
        // An empty ID gets the same fallback as an unknown one.
        Assert.Equal("No text defined for that ID", XmlRead.GetText(""));
    }

    [Fact]
    public void J100_XmlTextFillsUiTextAndTextMeshAndFollowsTheSister()
    {
        // The sister is chosen before activation, so the first fill uses amelieID.
        SisterSet.SetAmalie();
        var label = Make("Label");
        label.SetActive(false);
        var ui = label.AddComponent<UnityEngine.UI.Text>();
        var sisterText = label.AddComponent<XmlText>();
        sisterText.sisters = true;
        sisterText.amelieID = "End_Text_Amalie1";
        sisterText.laerkeID = "End_Text_Laerke1";
        var sign = Make("Sign");
        sign.SetActive(false);
        var mesh = sign.AddComponent<TextMesh>();
        sign.AddComponent<XmlText>().ID = "Generator_Won";
        // The assertions follow activation with no frame in between, so activation itself fills
        // the texts.
        label.SetActive(true);
        sign.SetActive(true);
        Assert.Equal("Amalie found her way home.", ui.text);
        Assert.Equal("Well done!", mesh.text);

        SisterSet.SetLærke();
        // SetText is called again so the text is re-read for the newly chosen sister.
        sisterText.SetText();
        Assert.Equal("Lærke found her way home.", ui.text);
    }

    [Fact]
    public void J100_ChineseSwapsInTheChineseFontAndBackAgain()
    {
        var tmp = Tmp("");
        // The original font is kept so the test can check that switching back to English restores
        // it.
        var font = Resources.Load<TMP_FontAsset>("Latin");
        tmp.font = font;
        var xml = tmp.gameObject.AddComponent<XmlText>();
        xml.ID = "Generator_Won";
        LanguageSet.SetLanguage(LanguageSet.Language.Chinese);
        tmp.gameObject.SetActive(true);
        Assert.Equal("做得好！", tmp.text);
        // Assert.Same checks reference identity, not just an equal font.
        Assert.Same(XmlRead.ChineseFont, tmp.font);

        LanguageSet.SetLanguage(LanguageSet.Language.English);
        xml.SetText();
        Assert.Equal("Well done!", tmp.text);
        Assert.Same(font, tmp.font);
    }

    [Fact]
    public void J102_ChapterTitleTypesATapShowsItAllTheNextFadesToTheYear()
    {
        var tmp = Tmp("Chapter One");
        var chapter = tmp.gameObject.AddComponent<ChapterText>();
        // After 0.35 s the test expects two to four characters typed, about one per 0.1 s, with
        // slack for frame timing.
        chapter._timeInSeconds = 0.1f;
        chapter.year = Make("1906");
        chapter.year.SetActive(false);
        tmp.gameObject.SetActive(true);

        UnityHost.Seconds(0.35f);
        Assert.True(Posted("world_text_type_start"));
        Assert.InRange(tmp.text.Length, 2, 4);
        // xUnit takes the expected prefix first, so this checks that the partly typed text is a
        // prefix of the full title.
        Assert.StartsWith(tmp.text, "Chapter One");
        // The first tap completes the typing without posting the release sound. The second tap
        // posts it and starts the fade, and the year object appears only once the fade has
        // finished.
        UnityHost.Tap(new Vector2(500, 500));
        UnityHost.Frame(12);
        Assert.Equal("Chapter One", tmp.text);
        Assert.True(Posted("world_text_type_stop"));
        Assert.False(Posted("intr_release_lar"));

        UnityHost.Tap(new Vector2(500, 500));
        Assert.True(Posted("intr_release_lar"));
        Assert.False(chapter.year.activeSelf);
        UnityHost.Seconds(1.1f);
        // After 1.1 s the alpha is 0 to two decimals.
        Assert.Equal(0f, tmp.color.a, 2);
        Assert.True(chapter.year.activeSelf);
    }

    // A rope from (0,0) straight up to (0,10) with the text "ABCDE" (glyph centres at x = -1 .. 1) on it.
    static SplineText RopeText(float bVis)
    {
        var rope = Make("Rope");
        // The joints are assigned while the rope is inactive, so the path sets up with both joints
        // in place.
        rope.SetActive(false);
        var path = rope.AddComponent<SimplePath>();
        path.joints = new[] { Make("J0").transform, Make("J1", new Vector3(0, 10, 0)).transform };
        rope.SetActive(true);
        var tmp = Tmp("ABCDE");
        var text = tmp.gameObject.AddComponent<SplineText>();
        text.textMeshPro = tmp;
        text.spline = path;
        text.fadeRange = 0.02f;
        text.bVis = bVis;
        tmp.gameObject.SetActive(true);
        return text;
    }

    [Fact]
    public void J103_TextIsBentAlongTheRopeAndRevealedUpToBVis()
    {
        var text = RopeText(0.5f);
        UnityHost.Frame();
        var tmp = text.textMeshPro;

        // each glyph sits at its share of the rope, turned to run along it
        for (int i = 0; i < 5; i++)
        {
            var c = CharCenter(tmp, i);
            // Glyph 0 at x = -1 lands at y = 4 and glyph 4 at x = 1 lands at y = 6. Glyph offsets
            // are therefore laid along the rope around its midpoint at y = 5.
            Assert.True(Vector3.Distance(new Vector3(0, 4f + i * 0.5f, 0), c) < 0.1f, c.ToString());
        }
        var v = Verts(tmp);
        // A w-by-h quad diagonal (w, h) turned a quarter turn counterclockwise becomes (-h, w).
        // Here that is (-1, 0.5), so the text runs up the rope.
        Assert.Equal(-1f, (v[2] - v[0]).x, 2);
        Assert.Equal(0.5f, (v[2] - v[0]).y, 2);

        var colors = tmp.GetComponent<MeshFilter>().sharedMesh.colors32;
        // Each glyph has four vertices, so colour 0 belongs to glyph 0 and colour 16 to glyph 4.
        // With bVis 0.5, glyph 0 (at 0.4 of the rope) is visible and glyph 4 (at 0.6) is hidden.
        Assert.Equal(255, colors[0].a);
        Assert.Equal(0, colors[16].a);
    }

    [Fact]
    public void J103_MovingTheRopeMovesTheText()
    {
        var text = RopeText(1f);
        UnityHost.Frame();
        // The rope now lies along +x from 0 to 10, so glyph 0 follows to (4, 0, 0).
        text.spline.joints[1].position = new Vector3(10, 0, 0);
        UnityHost.Frame();
        var c = CharCenter(text.textMeshPro, 0);
        Assert.True(Vector3.Distance(new Vector3(4, 0, 0), c) < 0.1f, c.ToString());
        Assert.Equal(255, text.textMeshPro.GetComponent<MeshFilter>().sharedMesh.colors32[16].a);
    }

    [Fact]
    public void J104_TitleWordsBobInTurnAndWSwapsWhichGoesUp()
    {
        var tmp = Tmp("AB CD");
        var anim = tmp.gameObject.AddComponent<AnimateTitleText>();
        anim.textMeshPro = tmp;
        anim.moving = 0.5f;
        tmp.gameObject.SetActive(true);
        UnityHost.Frame(10);
        // The expected offset is recomputed from the same clock after the frames. The check above
        // guards against a near-zero value, which would make the comparisons pass trivially.
        float bob = Mathf.Sin(Time.realtimeSinceStartup * 8) * 0.5f;
        Assert.True(Mathf.Abs(bob) > 0.1f);
        // Index 3 is 'C', the first letter of the second word, because index 2 is the space.
        Assert.Equal(-bob, CharCenter(tmp, 0).y, 3);
        Assert.Equal(bob, CharCenter(tmp, 3).y, 3);

        UnityHost.PressKey(KeyCode.W);
        bob = Mathf.Sin(Time.realtimeSinceStartup * 8) * 0.5f;
        Assert.True(Mathf.Abs(bob) > 0.1f);
        Assert.Equal(bob, CharCenter(tmp, 0).y, 3);
        Assert.Equal(-bob, CharCenter(tmp, 3).y, 3);
    }

    [Fact]
    public void J104_TextAnimationSpinsTheGlyphsAndShiftsThemBetweenRedAndCyan()
    {
        var tmp = Tmp("Hi");
        tmp.gameObject.AddComponent<TextAnimation>().textMeshPro = tmp;
        tmp.gameObject.SetActive(true);
        UnityHost.Frame(5);
        var c0 = tmp.GetComponent<MeshFilter>().sharedMesh.colors32[0];
        // r + g stays near 255 (±2 for rounding) with g equal to b, so the colour is a mix of red
        // and cyan.
        Assert.InRange(c0.r + c0.g, 253, 257);
        Assert.Equal(c0.g, c0.b);
        Assert.NotEqual(new Vector3(-0.5f, -0.5f, 0), Verts(tmp)[0]);

        UnityHost.Seconds(0.3f);
        var c1 = tmp.GetComponent<MeshFilter>().sharedMesh.colors32[0];
        Assert.NotEqual(c0.r, c1.r);
        Assert.InRange(c1.r + c1.g, 253, 257);
    }

    [Fact]
    public void J105_ObjectsAndGlyphsAreWrappedOnTheSphere()
    {
        var sphere = Add<MapToSphere>("Sphere", new Vector3(0, 0, 5));
        // Scale 2 gives a radius of 1. An object at (π/2, 0, 0) is read as angles and lands at the
        // centre plus (1, 0, 0), facing outward.
        sphere.transform.localScale = Vector3.one * 2;
        var east = Make("East", new Vector3(Mathf.PI / 2, 0, 0));
        east.SetActive(false);
        east.AddComponent<MapTest>().sphereMap = sphere;
        east.SetActive(true);
        var north = Make("North", new Vector3(0, Mathf.PI / 2, 0));
        north.SetActive(false);
        north.AddComponent<MapTest>().sphereMap = sphere;
        north.SetActive(true);

        var globe = Add<MapToSphere>("Globe");
        globe.transform.localScale = Vector3.one * 2;
        var tmp = Tmp("ABCDE");
        var map = tmp.gameObject.AddComponent<TextMap>();
        map.textMeshPro = tmp;
        map.sphereMap = globe;
        tmp.gameObject.SetActive(true);
        UnityHost.Frame();

        Assert.True(Vector3.Distance(new Vector3(1, 0, 5), east.transform.position) < 1e-3f);
        Assert.True(Vector3.Distance(Vector3.right, east.transform.forward) < 1e-3f);
        Assert.True(Vector3.Distance(new Vector3(0, 1, 5), north.transform.position) < 1e-3f);

        Assert.True(DRAW.Enabled);
        // the glyphs lie on the unit sphere whose front touches the text's origin, the outer ones bent back
        Assert.Equal(0f, CharCenter(tmp, 2).z, 3);
        var outer = CharCenter(tmp, 0);
        Assert.Equal(1f, Vector3.Distance(new Vector3(0, 0, 1), outer), 3);
        // Glyph 0 is one unit along the arc from the front point. That is 1 radian on the unit
        // sphere centred at (0, 0, 1), so z = 1 - cos 1 ≈ 0.46.
        Assert.Equal(1f - Mathf.Cos(1f), outer.z, 3);
    }

    [Fact]
    public void J106_DigitalClockShowsTodaysYearDateAndWeekday()
    {
        var clock = Make("DigitalClock");
        clock.SetActive(false);
        var dc = clock.AddComponent<DigitalClockTime>();
        dc.textMeshProYear = Add<TextMeshPro>("Year");
        dc.textMeshProDate = Add<TextMeshPro>("Date");
        dc.textMeshProTime = Add<TextMeshPro>("Day");
        clock.SetActive(true);
        UnityHost.Frame();
        var now = DateTime.Now;
        Assert.Equal(now.Year.ToString(), dc.textMeshProYear.text);
        // The date is expected as month/day without leading zeros, for example 3/7.
        Assert.Equal(now.Month + "/" + now.Day, dc.textMeshProDate.text);
        Assert.Equal(now.DayOfWeek.ToString(), dc.textMeshProTime.text);
    }
}
