/*
 * Checks the save system against the real save file in Application.persistentDataPath: what Save
 * writes, what Load(false) reads back into the static game flags and runtime state, and what
 * Load(true) clears. Playing turns saving on through MainMenu.Load, and tests put it back to false
 * at the end because it is static. The tests write the file directly only between
 * ToggleFileStream(false) and ToggleFileStream(true), putting back bytes from an earlier point as
 * a later start would find them.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Save & load (J016-J019).
public class SaveTests : GameTest
{
    string SaveFile => Path.Combine(Application.persistentDataPath, "savegame.tkt");

    // Saving is on, as after "start game" on the title screen; the save starts empty, no menu shows.
    static void Playing()
    {
        MainMenu.Load = true;
        SaveSystem.Load(true);
        // Hides the settings and the how-to panel.
        Settings.AreVisible = HowTo.IsActive = false;
    }

    [Fact]
    public void J016_LoadReadsTheSaveFileBackAndResetsTheRuntimeState()
    {
        // First snapshot: level 1, hub entered, rope fallen.
        Playing();
        SaveSystem.CurrentLevel = 1;
        Hub01.HasBeenEntered = true;
        HouseRope.HasFallen = true;
        SaveSystem.Save();
        SaveSystem.ToggleFileStream(false);
        var earlierRun = File.ReadAllBytes(SaveFile);
        SaveSystem.ToggleFileStream(true);
        // A second save at level 2 without the rope replaces the file contents.
        SaveSystem.CurrentLevel = 2;
        HouseRope.HasFallen = false;
        SaveSystem.Save();
        // the file of the earlier run is what the next start finds
        SaveSystem.ToggleFileStream(false);
        // Puts the first snapshot back, as if the program had stopped after the first save.
        File.WriteAllBytes(SaveFile, earlierRun);
        SaveSystem.ToggleFileStream(true);
        // The title scene is started and runtime flags are set to values Load should change, so
        // each assert shows Load acting on them.
        UnityHost.Start("TitleScreen_New");
        MainMenu.Load = false;
        Hub01.HasBeenEntered = false;
        CutScene.IsPlaying = RoomManager.IsChanging = ClockShopOpening.IsOpen = true;
        TimeCounter.DoTheCounting = false;

        SaveSystem.Load(false);

        Assert.True(SaveSystem.FoundSaveGame);
        Assert.Equal(1, SaveSystem.CurrentLevel);
        Assert.True(Hub01.HasBeenEntered);
        Assert.True(HouseRope.HasFallen);
        Assert.False(CutScene.IsPlaying || RoomManager.IsChanging || ClockShopOpening.IsOpen);
        Assert.True(TimeCounter.DoTheCounting);

        // Load(true) truncates the file to 0 bytes and clears the flags.
        SaveSystem.Load(true);
        Assert.Equal(0, new FileInfo(SaveFile).Length);
        Assert.False(SaveSystem.FoundSaveGame);
        Assert.False(Hub01.HasBeenEntered || HouseRope.HasFallen);
    }

    [Fact]
    public void J017_SaveKeepsTheProgressOfAllThreeLevels()
    {
        Playing();
        SaveSystem.CurrentLevel = 2;
        SisterSet.SetAmalie();
        TimeCounter.SecondsPlayed = 125;
        Hub01.FacingDir = 3;
        CalendarManager.Solved = true;
        ClockShopOpening.HasSecretKey = true;
        ClickPostBox.SendEnvelope = true;
        WorldLampManager.GateOpened = true;
        WorldLamps.On07 = true;
        Generator.IsRunning = true;
        SaveSystem.Save();
        // Every saved value is then changed or cleared, so the asserts can only pass if Load
        // restores them.
        SisterSet.SetLærke();
        SaveSystem.CurrentLevel = TimeCounter.SecondsPlayed = Hub01.FacingDir = 0;
        CalendarManager.Solved = ClockShopOpening.HasSecretKey = ClickPostBox.SendEnvelope = false;
        WorldLampManager.GateOpened = WorldLamps.On07 = Generator.IsRunning = false;

        SaveSystem.Load(false);

        Assert.Equal(2, SaveSystem.CurrentLevel);
        Assert.True(SaveSystem.IsAmalie);
        Assert.Equal(125, TimeCounter.SecondsPlayed);
        Assert.Equal(3, Hub01.FacingDir);
        Assert.True(CalendarManager.Solved && ClockShopOpening.HasSecretKey && ClickPostBox.SendEnvelope);
        Assert.True(WorldLampManager.GateOpened && WorldLamps.On07 && Generator.IsRunning);
        // On08 and GotEnvelope were never set, so loading must leave them off.
        Assert.False(WorldLamps.On08 || ClickPostBox.GotEnvelope);
        MainMenu.Load = false;
    }

    [Fact]
    public void NothingIsSavedBeforeAGameIsStartedFromTheTitle()
    {
        // On the title screen, with Load false, Save leaves the file empty and Load leaves JackBox
        // unsolved.
        MainMenu.Load = false;
        SaveSystem.Load(true);
        SaveSystem.CurrentLevel = 1;
        JackBox.Solved = true;
        SaveSystem.Save();

        SaveSystem.Load(false);
        Assert.Equal(0, new FileInfo(SaveFile).Length);
        Assert.False(SaveSystem.FoundSaveGame);
        Assert.False(JackBox.Solved);
    }

    [Fact]
    public void ALevel1SaveCountsAsFoundOnlyOnceHub1WasEntered()
    {
        // A level-1 save without Hub01.HasBeenEntered does not count as found; after entering and
        // saving again it does.
        Playing();
        JackBox.Solved = true;
        SaveSystem.Save();
        SaveSystem.Load(false);
        Assert.False(SaveSystem.FoundSaveGame);

        Hub01.HasBeenEntered = true;
        SaveSystem.Save();
        SaveSystem.Load(false);
        Assert.True(SaveSystem.FoundSaveGame);
        MainMenu.Load = false;
    }

    [Fact]
    public void J018_PlayTimeCountsEverySecondAndIsSaved()
    {
        Playing();
        Add<TimeCounter>("TimeCounter");
        // 3.05 s covers three whole seconds.
        UnityHost.Seconds(3.05f);
        Assert.Equal(3, TimeCounter.SecondsPlayed);
        Assert.Equal(0, TimeCounter.Minutes);

        var onDisk = new byte[1024]; // what the disk holds if the program ends now is what the next start finds
        // FileShare.ReadWrite lets the read open the file alongside any handle still writing to
        // it. ReadExactly throws if fewer than 1024 bytes are there.
        using (var file = new FileStream(SaveFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) file.ReadExactly(onDisk);
        SaveSystem.ToggleFileStream(false);
        File.WriteAllBytes(SaveFile, onDisk);
        SaveSystem.ToggleFileStream(true);
        // The counter is zeroed and no Save is called, so the 3 s must already have been on disk.
        TimeCounter.SecondsPlayed = 0;
        SaveSystem.Load(false);
        Assert.Equal(3, TimeCounter.SecondsPlayed);
        MainMenu.Load = false;
    }

    [Fact]
    public void PlayTimeStandsStillWhileThePauseMenuIsOpen()
    {
        Playing();
        // Builds the Controll object and the Settings menu that Escape opens.
        new SettingsScene();
        Add<TimeCounter>("TimeCounter");
        UnityHost.Seconds(1.05f);
        Assert.Equal(1, TimeCounter.SecondsPlayed);

        UnityHost.PressKey(KeyCode.Escape);
        // Three seconds with the menu open leave the count at 1.
        UnityHost.Seconds(3);
        Assert.True(Settings.AreVisible);
        Assert.Equal(1, TimeCounter.SecondsPlayed);
        MainMenu.Load = false;
    }

    [Fact]
    public void PlayTimeIsNotCountedOnTheTitleScreen()
    {
        // Title-screen state: saving off and no menu showing, yet the counter stays at 0.
        MainMenu.Load = false;
        SaveSystem.Load(true);
        Settings.AreVisible = HowTo.IsActive = false;
        Add<TimeCounter>("TimeCounter");
        UnityHost.Seconds(2.05f);
        Assert.Equal(0, TimeCounter.SecondsPlayed);
    }

    /// <summary>
    /// Built inactive with both icons hidden, then activated, so any icon that shows was switched
    /// on by the component when it became active.
    /// </summary>
    static EnvelopeAndKeyIconSave Icons()
    {
        var go = Make("Icons");
        go.SetActive(false);
        var icons = go.AddComponent<EnvelopeAndKeyIconSave>();
        icons.envelopeIcon = Make("Envelope", default, go.transform);
        icons.keyIcon = Make("Key", default, go.transform);
        icons.envelopeIcon.SetActive(false);
        icons.keyIcon.SetActive(false);
        go.SetActive(true);
        return icons;
    }

    [Fact]
    public void J019_Hub2ShowsTheSavedLetterAndKeyIcons()
    {
        Playing();
        ClickPostBox.GotEnvelope = true;
        ClockShopOpening.HasSecretKey = true;
        SaveSystem.Save();
        ClickPostBox.GotEnvelope = ClockShopOpening.HasSecretKey = false;
        SaveSystem.Load(false);

        var icons = Icons();
        Assert.True(icons.envelopeIcon.activeSelf);
        Assert.True(icons.keyIcon.activeSelf);
        MainMenu.Load = false;
    }

    [Fact]
    public void APostedLetterShowsNoEnvelopeIcon()
    {
        SaveSystem.Load(true);
        // The letter was received and also posted, so its icon stays hidden. The key flag is clear
        // after Load(true).
        ClickPostBox.GotEnvelope = ClickPostBox.SendEnvelope = true;
        var icons = Icons();
        Assert.False(icons.envelopeIcon.activeSelf);
        Assert.False(icons.keyIcon.activeSelf);
    }
}
