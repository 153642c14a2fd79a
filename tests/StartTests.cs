/*
 * Tests for the title screen, the pause and settings menu, the how-to pages, the sister choice and
 * the intro clock. UnityHost drives them: it starts scenes, presses keys, taps, drags and advances
 * frames or seconds. Results are read from static flags, active states, the active scene's name
 * and the sound events AkSoundEngine has posted. The helpers build small object graphs, often
 * inactive until their fields are set. They then run a frame before any input. Static state such
 * as the save, Settings.AreVisible and CutScene.IsPlaying outlives a test, so most tests begin
 * with Unblocked, LevelSettings or Lid.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Start, title menu & settings (J001-J015).
public class StartTests : GameTest
{
    /// <summary>
    /// True if any event in AkSoundEngine.PostedEvents has this name; order and count are not
    /// checked.
    /// </summary>
    static bool Posted(string name) { return AkSoundEngine.PostedEvents.Any(e => e.name == name); }

    // Clears what blocks taps and swipes and what an earlier test may have left behind; a scene's own
    // Settings/HowTo/MainMenu reset the rest when they wake.
    static void Unblocked()
    {
        SaveSystem.Load(true);
        // A chained assignment, so all three blocking flags end up false.
        CutScene.IsPlaying = TowerLadder.LadderMoving = RavenSpecks.VanishingAnim = false;
        Settings.AreVisible = HowTo.IsActive = false;
        MainMenu.Load = false;
    }

    // A save as a game in progress leaves it: level index (0 = Level1), the sister, one solved puzzle.
    static void SavedGame(int level, bool amalie)
    {
        // Load is raised only while the save is written and lowered again afterwards. The title
        // screen therefore starts with it false, and J001 and the resume test can show that
        // tapping a button sets it.
        MainMenu.Load = true;
        SaveSystem.Load(true);
        // The level index is zero-based: SavedGame(2, …) resumes into Level3 in the resume test.
        SaveSystem.CurrentLevel = level;
        SisterSet.SetSister(amalie);
        JackBox.Solved = true;
        SaveSystem.Save();
        MainMenu.Load = false;
    }

    // The title screen: camera, Controll and the start/resume/new-game buttons (OptionsButton).
    static MainMenu Title(bool withCamera = true)
    {
        UnityHost.Start("TitleScreen_New");
        CutScene.IsPlaying = TowerLadder.LadderMoving = RavenSpecks.VanishingAnim = HowTo.IsActive = false;
        // withCamera false skips the camera and Controll; TitleSettings uses that form.
        if (withCamera) { MainCamera(); Add<Controll>("Controll"); }
        var menu = Add<MainMenu>("MainMenu");
        menu.levelToLoad = 1;
        // The three buttons are stacked at y = 1, 0 and -1. Start and New game carry newGame =
        // true, and Resume carries false.
        menu.startGame = OptionsButton(menu.transform, "Start game", 1, true);
        menu.resume = OptionsButton(menu.transform, "Resume", 0, false);
        menu.newGame = OptionsButton(menu.transform, "New game", -1, true);
        return menu;
    }

    static GameObject OptionsButton(Transform parent, string name, float y, bool newGame)
    {
        var b = Make(name, new Vector3(0, y, 0), parent);
        // A 3 by 0.8 collider: a tap at a button's centre hits only that button, because the
        // buttons are 1 unit apart.
        b.AddComponent<BoxCollider>().size = new Vector3(3, 0.8f, 0.1f);
        b.AddComponent<OptionsButton>().newGame = newGame;
        return b;
    }

    // The title picture (tap to hide it) and its text; image sits right of the buttons.
    static ExperienceAnim Picture(MainMenu menu)
    {
        var anim = Add<ExperienceAnim>("Experience", new Vector3(5, 0, 0));
        anim.image = Make("image", new Vector3(5, 0, 0), anim.transform);
        anim.image.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);
        anim.image.AddComponent<TouchHideImage>();
        anim.text = Make("text", new Vector3(5, 0, 0), anim.transform);
        anim.menu = menu;
        // These distances are the ones the tests measure. Hiding moves the image to local y -6 and
        // the text to y 3. The title menu moves the image to x = 4 / Controll.AspectXAdjust.
        anim.sideMove = 4; anim.downMove = -6; anim.textMove = 3;
        return anim;
    }

    static SettingsScene TitleSettings(out MainMenu menu, out ExperienceAnim anim)
    {
        menu = Title(false);
        anim = Picture(menu);
        var scene = new SettingsScene();
        // One frame passes so the new components are running before any key or tap.
        UnityHost.Frame();
        return scene;
    }

    static SettingsScene LevelSettings()
    {
        Unblocked();
        var scene = new SettingsScene();
        UnityHost.Frame();
        return scene;
    }

    /// <summary>
    /// Escape opens (or is refused by) the menu; the extra second lets any slide or fade finish
    /// before the asserts.
    /// </summary>
    static void OpenMenu() { UnityHost.PressKey(KeyCode.Escape); UnityHost.Seconds(1); }

    [Fact]
    public void J001_NewGameWipesTheSaveTurnsSavingOnAndLoadsLevel1()
    {
        // A game in progress, so the title must hide Start and show Resume and New game.
        SavedGame(1, false);
        var menu = Title();
        UnityHost.Frame();
        Assert.False(menu.startGame.activeSelf);
        Assert.True(menu.resume.activeSelf && menu.newGame.activeSelf);

        UnityHost.Tap(ScreenOf(menu.newGame.transform.position));
        UnityHost.Frame();

        Assert.True(MainMenu.Load);
        Assert.Equal(0, SaveSystem.CurrentLevel);
        Assert.False(JackBox.Solved);
        // New game empties savegame.tkt in the persistent data folder to zero bytes instead of
        // keeping the old save.
        Assert.Equal(0, new FileInfo(Path.Combine(Application.persistentDataPath, "savegame.tkt")).Length);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.False(menu.newGame.activeSelf);
    }

    [Fact]
    public void ResumeLoadsTheSavedLevelAsTheSavedSister()
    {
        SavedGame(2, true);
        // The live choice is switched to Lærke after saving Amalie, so the Amalie assert after
        // Resume proves the sister was read back from the save.
        SisterSet.SetLærke();
        var menu = Title();
        UnityHost.Frame();

        UnityHost.Tap(ScreenOf(menu.resume.transform.position));
        UnityHost.Frame();

        Assert.True(MainMenu.Load);
        Assert.True(SisterSet.Amalie);
        Assert.True(JackBox.Solved);
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithoutASaveOnlyStartIsShownAndTheEditorKeysPickItsLevel()
    {
        Unblocked();
        var menu = Title();
        UnityHost.Frame();
        Assert.True(menu.startGame.activeSelf);
        Assert.False(menu.resume.activeSelf || menu.newGame.activeSelf);

        // In the editor the number keys pick the level: Alpha3 chooses Level3. Alpha2, pressed
        // once isEditor is false again, must not change that choice.
        Application.isEditor = true;
        UnityHost.PressKey(KeyCode.Alpha3);
        Application.isEditor = false;
        UnityHost.PressKey(KeyCode.Alpha2);  // a player build ignores the keys
        UnityHost.Tap(ScreenOf(menu.startGame.transform.position));
        UnityHost.Frame();

        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J002_TappingThePictureSlidesItDownAndTappingAgainBringsItAndTheButtonsBack()
    {
        Unblocked();
        var menu = Title();
        var anim = Picture(menu);
        UnityHost.Frame();

        // The tap hides the picture at once and takes the buttons with it. The 1.7 seconds let the
        // slide down to (0,-6,0) and the text's move up to (0,3,0) finish.
        UnityHost.Tap(ScreenOf(anim.image.transform.position));
        Assert.True(ExperienceAnim.AnimatedOut);
        Assert.False(menu.startGame.activeSelf);
        UnityHost.Seconds(1.7f);
        Assert.Equal(new Vector3(0, -6, 0), anim.image.transform.localPosition);
        Assert.Equal(new Vector3(0, 3, 0), anim.text.transform.localPosition);

        UnityHost.Tap(ScreenOf(anim.image.transform.position));
        UnityHost.Seconds(1.7f);
        Assert.Equal(Vector3.zero, anim.image.transform.localPosition);
        Assert.Equal(Vector3.zero, anim.text.transform.localPosition);
        Assert.False(ExperienceAnim.AnimatedOut);
        Assert.True(menu.startGame.activeSelf);
    }

    [Fact]
    public void OnTheTitleTheMenuSlidesThePictureAsideAndCloseBringsItBack()
    {
        Unblocked();
        var scene = TitleSettings(out var menu, out var anim);

        OpenMenu();
        Assert.True(Settings.AreVisible);
        Assert.False(menu.startGame.activeSelf);
        // The picture slides sideways by sideMove divided by the aspect factor; the check runs to
        // three decimals. The title form of the menu shows Close and Exit but not Return to game.
        Assert.Equal(4 / Controll.AspectXAdjust, anim.image.transform.localPosition.x, 3);
        Assert.True(scene.settings.closeSettings.gameObject.activeSelf && scene.settings.exitGame.gameObject.activeSelf);
        Assert.False(scene.settings.returnToGame.gameObject.activeSelf);

        UnityHost.Tap(scene.ScreenOf(scene.settings.closeSettings));
        UnityHost.Seconds(1);
        Assert.False(Settings.AreVisible);
        Assert.False(scene.settings.menu.activeSelf);
        Assert.Equal(0, anim.image.transform.localPosition.x, 3);
        Assert.True(menu.startGame.activeSelf);
    }

    [Fact]
    public void EscapeDoesNotOpenTheTitleMenuWhileThePictureIsHidden()
    {
        Unblocked();
        TitleSettings(out var menu, out var anim);
        // Hides the picture directly, with an empty callback, and waits out the slide. Escape must
        // then leave the menu shut, and the image's x stays 0 because hiding moves it only on y.
        ExperienceAnim.HideImage(() => { });
        UnityHost.Seconds(1.7f);

        OpenMenu();
        Assert.False(Settings.AreVisible);
        Assert.Equal(0, anim.image.transform.localPosition.x, 3);
    }

    [Fact]
    public void J003_TappingTheTitleOpensTheMenu()
    {
        Unblocked();
        MainCamera();
        Add<Controll>("Controll");
        var title = Add<OpenTitleMenu>("OpenTitleMenu");
        // The title collider sits at the origin with Unity's default 1-unit size. A tap at world x
        // = 3 misses it, and a tap at the origin opens the menu.
        title.col = Add<BoxCollider>("Title");
        title.menu = Make("Menu");
        title.menu.SetActive(false);
        UnityHost.Frame();

        UnityHost.Tap(ScreenOf(new Vector3(3, 0, 0)));
        Assert.False(title.menu.activeSelf);
        UnityHost.Tap(ScreenOf(Vector3.zero));
        Assert.True(title.menu.activeSelf);
    }

    static MenuButtons OldMenu(bool isStart)
    {
        var all = Make("AllMenus");
        var b = Add<MenuButtons>("MenuButtons");
        b.isStart = isStart;
        b.allMenus = all;
        b.mainMenu = Make("MainMenu", default, all.transform);
        b.mainMenuStart = Make("MainMenuStart", default, all.transform);
        // The three side panels start inactive, and each is wired to its field by name. isStart
        // decides whether mainMenu or mainMenuStart shows.
        foreach (var name in new[] { "How", "Volume", "Languages" })
        {
            var panel = Make(name, default, all.transform);
            panel.SetActive(false);
            if (name == "How") b.howText = panel; else if (name == "Volume") b.volSlider = panel; else b.languages = panel;
        }
        UnityHost.Frame();
        return b;
    }

    [Fact]
    public void J004_OldMenuButtonsSwitchPanelsAndExitLoadsTheTitle()
    {
        var b = OldMenu(false);
        Assert.True(b.mainMenu.activeSelf);
        Assert.False(b.mainMenuStart.activeSelf);

        b.HowToPlay();
        Assert.False(b.mainMenu.activeSelf);
        Assert.True(b.howText.activeSelf);
        b.ReturnToMenu();
        Assert.True(b.mainMenu.activeSelf);
        Assert.False(b.howText.activeSelf);
        b.Volume();
        Assert.True(b.volSlider.activeSelf);
        Assert.False(b.mainMenu.activeSelf);
        // ReturnToGame hides the whole AllMenus root, not just the current panel.
        b.ReturnToGame();
        Assert.False(b.allMenus.activeSelf);

        // Outside the title, Exit goes back to TitleScreen_New and does not quit.
        b.Exit();
        UnityHost.Frame();
        Assert.Equal("TitleScreen_New", SceneManager.GetActiveScene().name);
        Assert.False(Application.isQuitting);
    }

    [Fact]
    public void OnTheOldTitleMenuExitQuitsAndLanguagesCloseOnReturn()
    {
        var b = OldMenu(true);
        Assert.True(b.mainMenuStart.activeSelf);
        Assert.False(b.mainMenu.activeSelf);
        b.LanguageSelect();
        Assert.True(b.languages.activeSelf);
        Assert.False(b.mainMenuStart.activeSelf);
        b.ReturnToMenu();
        Assert.False(b.languages.activeSelf);
        Assert.True(b.mainMenuStart.activeSelf);

        // On the title form, Exit quits instead: isQuitting is set and no title scene is loaded.
        b.Exit();
        UnityHost.Frame();
        Assert.True(Application.isQuitting);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J005_EscapeOpensThePauseMenuWhichBlocksGameTapsUntilReturn()
    {
        var scene = LevelSettings();
        var game = Make("GameThing", new Vector3(0, 1000, 10)).AddComponent<BoxCollider>();
        // A large collider, so the fixed screen point (100, 100) lands on it. The handler counts
        // only taps on this collider.
        game.size = new Vector3(100, 100, 1);
        int taps = 0;
        Controll.TappedCollider onTap = (c, start) => { if (c == game) taps++; };
        Controll.onTappedCollider += onTap;
        try
        {
            OpenMenu();
            Assert.True(Settings.AreVisible);
            Assert.True(scene.settings.menu.activeSelf && scene.settings.fade.gameObject.activeSelf);
            Assert.True(scene.settings.returnToGame.gameObject.activeSelf && scene.settings.backToMenu.gameObject.activeSelf);
            Assert.False(scene.settings.exitGame.gameObject.activeSelf || scene.settings.language.gameObject.activeSelf);
            // While the menu is open, a tap on the game behind it must not reach onTappedCollider.
            UnityHost.Tap(new Vector2(100, 100));
            Assert.Equal(0, taps);

            UnityHost.Tap(scene.ScreenOf(scene.settings.returnToGame));
            UnityHost.Seconds(1);
            Assert.False(Settings.AreVisible);
            Assert.False(scene.settings.menu.activeSelf || scene.settings.fade.gameObject.activeSelf);
            // After the reset, one tap counts 2. The event fires twice for this single tap, and
            // the handler ignores the start flag, so both calls count.
            taps = 0;  // (the tap on Return itself also reaches the game behind it)
            UnityHost.Tap(new Vector2(100, 100));
            Assert.Equal(2, taps);
        }
        finally { Controll.onTappedCollider -= onTap; }
    }

    [Fact]
    public void J005_OnAnIPhoneATapTopLeftShowsTheGearThatOpensAndClosesTheMenu()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        var scene = LevelSettings();
        var gear = scene.settings.gear;
        // The gear is put on the Menu layer and given two empty sprites before any tap.
        gear.gameObject.layer = LayerMask.NameToLayer("Menu");
        scene.settings.gearSprites = new Sprite[2];
        // Unity screen y grows upward, so a high y near the left edge is the top-left corner. This
        // tap makes the gear show, and tapping the gear then toggles the menu.
        UnityHost.Tap(new Vector2(100, 1070));
        UnityHost.Seconds(1);
        Assert.True(gear.enabled);

        UnityHost.Tap(scene.ScreenOf(gear));
        UnityHost.Seconds(1);
        Assert.True(Settings.AreVisible);
        UnityHost.Tap(scene.ScreenOf(gear));
        UnityHost.Seconds(1);
        Assert.False(Settings.AreVisible);
    }

    [Fact]
    public void EscapeDoesNotOpenThePauseMenuDuringACutScene()
    {
        var scene = LevelSettings();
        CutScene.IsPlaying = true;
        OpenMenu();
        // The flag is lowered right after Escape is handled, so only that key press is blocked.
        CutScene.IsPlaying = false;
        Assert.False(Settings.AreVisible);
        Assert.False(scene.settings.menu.activeSelf);
    }

    [Fact]
    public void J007_OldMasterSliderSetsTheMasterVolume()
    {
        var levels = Add<ChangeVolumeLevels>("Volume");
        levels.thisSlider = levels.gameObject.AddComponent<UnityEngine.UI.Slider>();
        levels.thisSlider.value = 0.35f;
        // The slider's 0.35 must reach the MasterVolume global RTPC, compared to three decimals.
        levels.SetVolume("master");
        Assert.Equal(0.35f, AkSoundEngine.GlobalRTPCs["MasterVolume"], 3);
    }

    // The how-to pages as the settings scene holds them.
    static HowTo HowToPages()
    {
        var go = Make("HowTo");
        go.SetActive(false);
        var h = go.AddComponent<HowTo>();
        // The local function named Sprite hides the Sprite type in this method. That is why the
        // sprite array below spells out UnityEngine.Sprite.
        GameObject Page(string name) { return Make(name, default, go.transform); }
        SpriteRenderer Sprite(GameObject page, string name) { return Make(name, default, page.transform).AddComponent<SpriteRenderer>(); }
        TextMeshPro Text(GameObject page, string name) { return Make(name, default, page.transform).AddComponent<TextMeshPro>(); }
        h.howTo1 = Page("HowTo1");
        h.left = Sprite(h.howTo1, "left"); h.right = Sprite(h.howTo1, "right"); h.plus = Sprite(h.howTo1, "plus");
        h.sprites = Enumerable.Range(0, 3).Select(i => UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f)).ToArray();
        h.tmp1 = Text(h.howTo1, "tmp1");
        h.howTo2 = Page("HowTo2");
        h.tmp2 = Text(h.howTo2, "tmp2");
        h.xmlText2 = h.tmp2.gameObject.AddComponent<XmlText>();
        h.fadeSprites = new[] { Sprite(h.howTo2, "fade") };
        h.tapGroup = Page("TapGroup");
        h.clickGroup = Page("ClickGroup");
        h.howTo3 = Page("HowTo3");
        h.tmp3 = Text(h.howTo3, "tmp3");
        h.howTo4 = Page("HowTo4");
        h.tmp4 = Text(h.howTo4, "tmp4");
        h.xmlText4 = h.tmp4.gameObject.AddComponent<XmlText>();
        h.link = Text(h.howTo4, "link");
        h.link.gameObject.AddComponent<BoxCollider>();
        // HowTo wakes only here, after every field is set. It is then that it chooses the tap or
        // click group and the text IDs.
        go.SetActive(true);
        return h;
    }

    [Fact]
    public void J008_HowToPlayShowsItsFourPagesTapByTapThenReturnsToTheMenu()
    {
        var scene = LevelSettings();
        var h = HowToPages();
        OpenMenu();

        UnityHost.Tap(scene.ScreenOf(scene.settings.how));
        UnityHost.Seconds(0.5f);
        Assert.True(HowTo.IsActive);
        Assert.False(Settings.AreVisible || scene.settings.menu.activeSelf);
        Assert.True(h.howTo1.activeSelf);
        // Outside a mobile platform, the first page shows the click controls.
        Assert.True(h.clickGroup.activeSelf);
        Assert.False(h.tapGroup.activeSelf);

        // Taps walk the pages in the order HowTo3, HowTo2, HowTo4. After each tap, exactly one of
        // the four pages is active.
        var pages = new[] { h.howTo3, h.howTo2, h.howTo4 };
        foreach (var page in pages)
        {
            UnityHost.Tap(new Vector2(100, 100));
            UnityHost.Seconds(0.8f);
            Assert.True(page.activeSelf);
            Assert.Equal(1, pages.Concat(new[] { h.howTo1 }).Count(p => p.activeSelf));
        }
        // The PC variants of the texts end up in pages two and four.
        Assert.Equal(XmlRead.GetText("Settings_HowToPlay_Text_C_PC"), h.tmp2.text);
        Assert.Equal(XmlRead.GetText("Settings_HowToPlay_Text_D_PC"), h.tmp4.text);

        // A tap on the last page closes how-to and returns to the settings main panel.
        UnityHost.Tap(new Vector2(100, 100));
        UnityHost.Seconds(0.8f);
        Assert.False(HowTo.IsActive);
        Assert.False(h.howTo4.activeSelf);
        Assert.True(Settings.AreVisible && scene.settings.mainPanel.activeSelf);
    }

    [Fact]
    public void OnMobileHowToPlayShowsTheTouchControls()
    {
        // Set before the pages are built, so HowTo sees a mobile platform when it wakes.
        Application.isMobilePlatform = true;
        var h = HowToPages();
        Assert.True(h.tapGroup.activeSelf);
        Assert.False(h.clickGroup.activeSelf);
        Assert.Equal("Settings_HowToPlay_Text_C_Mobile", h.xmlText2.ID);
        Assert.Equal("Settings_HowToPlay_Text_D_Mobile", h.xmlText4.ID);
    }

    [Fact]
    public void J009_BackToMenuStopsAllSoundAndLoadsTheTitle()
    {
        var scene = LevelSettings();
        OpenMenu();
        UnityHost.Tap(scene.ScreenOf(scene.settings.backToMenu));
        // Both effects are checked straight after the tap, with no frame in between.
        Assert.True(Posted("stop_all"));
        Assert.Equal("TitleScreen_New", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J010_ExitInTheTitleMenuQuitsTheGame()
    {
        Unblocked();
        var scene = TitleSettings(out _, out _);
        OpenMenu();
        Assert.False(Application.isQuitting);
        UnityHost.Tap(scene.ScreenOf(scene.settings.exitGame));
        // Exit on the title menu quits at once, without waiting a frame.
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void J011_BuildSisterSetChoosesTheSisterForTheGame()
    {
        // Lærke is set first, so an Amalie result can only come from BuildSisterSet.
        SisterSet.SetLærke();
        var go = Make("BuildSisterSet");
        go.SetActive(false);
        go.AddComponent<BuildSisterSet>().amalie = true;
        go.SetActive(true);
        // Amalie is stored in PlayerPrefs under SisterSet as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("SisterSet"));
        Assert.True(SisterSet.Amalie);
    }

    [Fact]
    public void J012_SisterPropsShowTheChosenSistersObject()
    {
        SisterSet.SetLærke();
        var paper = Add<SisterNewspaper>("Newspaper");
        // The newspaper objects start inactive and the phone objects active, so the asserts see
        // one object switched on and one switched off.
        paper.Amalie = Make("PaperAmalie"); paper.Amalie.SetActive(false);
        paper.Laerke = Make("PaperLaerke"); paper.Laerke.SetActive(false);
        var phone = Add<PhoneUpstairs>("Phone");
        phone.amalie = Make("PhoneAmalie");
        phone.laerke = Make("PhoneLaerke");
        UnityHost.Frame();

        Assert.True(paper.Laerke.activeSelf);
        Assert.False(paper.Amalie.activeSelf);
        Assert.True(phone.laerke.activeSelf);
        Assert.False(phone.amalie.activeSelf);
        // For Lærke, the house camera's x position is 0.
        Assert.Equal(0f, Add<SisterHouseCamera>("HouseCam").GetXPos());
    }

    [Fact]
    public void J013_NoScreenSleepKeepsTheScreenAwake()
    {
        // The timeout is reset first, so NeverSleep can only come from NoScreenSleep.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Add<NoScreenSleep>("NoScreenSleep");
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    // The intro clock's lid, closed at 200 degrees, in front of the camera.
    static RotateLid Lid()
    {
        Unblocked();
        MainCamera();
        Add<Controll>("Controll");
        var go = Make("Lid");
        // The lid starts at 200 degrees around y, inside the 180 to 330 range and below
        // closedAngle 210. Its 2-unit box at the origin is what the taps and drags hit.
        go.transform.localEulerAngles = new Vector3(0, 200, 0);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        var lid = go.AddComponent<RotateLid>();
        lid.closedAngle = 210; lid.minAng = 180; lid.maxAng = 330; lid.speed = 10;
        UnityHost.Frame();
        return lid;
    }

    [Fact]
    public void J014_DraggingTheLidSidewaysOpensItWithoutSwipingTheView()
    {
        var lid = Lid();
        int swipes = 0;
        Controll.SwipeStart onSwipe = (f, s) => swipes++;
        Controll.onSwipeStart += onSwipe;
        try
        {
            var center = ScreenOf(Vector3.zero);
            // A drag from the screen centre 960 pixels to the left, passed to UnityHost with 100.
            UnityHost.Drag(center, center - new Vector2(960, 0), 100);
            UnityHost.Seconds(1);
        }
        finally { Controll.onSwipeStart -= onSwipe; }

        // The lid ends open at 275 degrees. The drag must raise no swipe on Controll, and it must
        // post the press and release sounds.
        Assert.Equal(275f, lid.transform.localEulerAngles.y, 0);
        Assert.Equal(0, swipes);
        Assert.True(Posted("intr_press_lar"));
        Assert.True(Posted("intr_release_lar"));
    }

    [Fact]
    public void TappingTheClosedLidWobblesItAndLetsItFallBack()
    {
        var lid = Lid();
        UnityHost.Mouse(ScreenOf(Vector3.zero));
        // Mouse button down for one frame, up, then six more frames. The lid must have wobbled to
        // 203 to 208.1 degrees, and half a second later it is back at 200 to one decimal.
        UnityHost.Button(true); UnityHost.Frame(); UnityHost.Button(false); UnityHost.Frame(6);
        Assert.InRange(lid.transform.eulerAngles.y, 203f, 208.1f);
        UnityHost.Seconds(0.5f);
        Assert.Equal(200f, lid.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void J015_SolvingTheIntroClockStrikesShakesAndDivesIntoHub1()
    {
        Unblocked();
        SisterSet.SetLærke();
        Hub01.HasBeenEntered = true;
        var f = AddFade();
        Add<ThemeAndAmbience>("ThemeAndAmbience");
        var cam = Add<IntroCam>("IntroCam");
        cam.bottomPos = new Vector3(0, 0, -10); cam.clockPos = new Vector3(0, 0, -1);
        var funnelGo = Make("Funnel");
        funnelGo.SetActive(false);
        var funnel = funnelGo.AddComponent<ClockFunnel>();
        // A single ring whose fade and scale curves stay at 1, with visMulti 1, so the ring's
        // alpha shows directly whether the funnel has started.
        funnel.rings = new[] { new ClockFunnel.Ring { transform = Make("Ring", default, funnel.transform).transform } };
        funnel.rings[0].transform.gameObject.AddComponent<SpriteRenderer>();
        funnel.fadeCurve = funnel.scaleCurve = AnimationCurve.Linear(0, 1, 1, 1);
        funnel.visMulti = 1;
        funnelGo.SetActive(true);
        var rooms = Add<RoomManager>("Rooms");

        var go = Make("Intro", default, rooms.transform);
        // The intro room is built inactive under RoomManager and woken only once all its fields
        // are set. The Hub01 room beside it stays inactive until the switch.
        go.SetActive(false);
        var intro = go.AddComponent<Intro>();
        intro.RoomName = Room.Name.Intro;
        intro.fadeTiming = new Fade.Timing { fadeOutTime = 0.5f, fadeInTime = 0.5f };
        intro.cam = cam;
        intro.funnel = funnel;
        intro.clock = Make("Clock", default, go.transform).AddComponent<Clock>();
        intro.drag = intro.clock.gameObject.AddComponent<ClockHandDrag>();
        intro.drag.minuteHand = Make("MinuteHand", default, intro.clock.transform).transform;
        intro.drag.minuteHand.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 2, 0.1f);
        var hands = intro.clock.gameObject.AddComponent<ClockHandles>();
        hands.clock = intro.clock;
        hands.minuteHandle = new ClockHandles.Handle { transform = intro.drag.minuteHand };
        hands.hourHandle = new ClockHandles.Handle { transform = Make("HourHand", default, intro.clock.transform).transform };
        intro.clockBody = intro.clock.transform;
        intro.clockLid = Make("Lid", default, go.transform).AddComponent<RotateLid>();
        intro.clockLid.transform.localEulerAngles = new Vector3(0, 200, 0);
        intro.clockLid.minAng = 180; intro.clockLid.maxAng = 340;
        intro.lid = Make("LidFace", default, go.transform);
        intro.lid.AddComponent<MeshRenderer>();
        intro.amalie = new Material(Shader.Find("Standard")); intro.laerke = new Material(Shader.Find("Standard"));
        intro.faceAmalie = Make("FaceAmalie", default, go.transform);
        intro.faceLaerke = Make("FaceLaerke", default, go.transform);
        intro.lidText = Make("LidText", default, go.transform);
        var amb = Add<PlayForestAmbience>("ForestAmbience", default, go.transform);
        amb.tStation = amb.house = amb.well = amb.cShop = amb.gameObject;
        intro.forAmb = amb;
        var hubGo = Make("Hub01", default, rooms.transform);
        hubGo.SetActive(false);
        hubGo.AddComponent<Hub01>().RoomName = Room.Name._01_Hub;
        go.SetActive(true);
        var sw = Add<IntroSceneSwitch>("SceneSwitch");
        sw.clock = intro.clock;
        // The switch fires when the clock reads 0:30, half past.
        sw.triggertime = new Clock.Time(0, 30);
        sw.room = intro;
        MainCamera();
        Add<Controll>("Controll");
        UnityHost.Seconds(0.5f); // the fade-in lets taps through
        Assert.True(intro.faceLaerke.activeSelf);
        Assert.False(intro.faceAmalie.activeSelf);
        // With Lærke chosen, the intro shows her face and puts her material on the lid.
        Assert.Same(intro.laerke, intro.lid.GetComponent<MeshRenderer>().sharedMaterial);

        // round to just past a quarter past (a wrong time): the hand stops on the whole minute
        UnityHost.Drag(ScreenOf(new Vector3(0, 0.8f, 0)), ScreenOf(Quaternion.Euler(0, 0, -93) * Vector3.up * 0.8f));
        UnityHost.Frame(5);
        // A 93-degree turn is 15.5 minutes at 6 degrees a minute. It rounds down to 90 degrees,
        // quarter past, which is not the trigger time, so no strike.
        Assert.Equal(90f, intro.clock.minuteAngle, 2);
        Assert.False(Posted("intro_clock_strike"));
        // The minute hand goes from three o'clock to just past six, which is half past. Letting go
        // must strike the clock, start the fall and disable the hand drag.
        UnityHost.Drag(ScreenOf(new Vector3(0.8f, 0, 0)), ScreenOf(new Vector3(-0.05f, -0.8f, 0))); // to half past, let go
        Assert.True(Posted("intro_clock_strike") && Posted("intro_start_falling_into_clock"));
        Assert.False(intro.drag.enabled);
        UnityHost.Seconds(1.1f);
        // After 1.1 seconds the clock body has shaken off zero, the minute hand has moved, the
        // ring fades in past 0.3 alpha and the lid has opened more than 10 degrees. The room is
        // still Intro.
        Assert.NotEqual(0f, Mathf.DeltaAngle(0, intro.clockBody.localEulerAngles.z));
        Assert.NotEqual(0f, intro.clock.minuteAngle);
        Assert.True(funnel.rings[0].sR.color.a > 0.3f);
        Assert.True(Mathf.DeltaAngle(200, intro.clockLid.transform.localEulerAngles.y) > 10);
        Assert.Equal(Room.Name.Intro, RoomManager.ActiveRoom);

        UnityHost.Seconds(0.8f);
        // 0.8 seconds later the camera has reached clockPos, the fall sound has played and Hub01
        // has replaced the intro as the active room.
        Assert.Equal(cam.clockPos, cam.transform.localPosition);
        Assert.True(Posted("intro_fall_into_clock"));
        Assert.Equal(Room.Name._01_Hub, RoomManager.ActiveRoom);
        Assert.True(hubGo.activeSelf);
        Assert.False(go.activeSelf);
    }
}
