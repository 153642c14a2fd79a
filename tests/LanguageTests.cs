/*
 * Checks that picking Danish in the title screen's settings re-texts a live XmlText sign and that
 * the choice survives restarting the scene. The sign first reads its English line; Escape and a
 * one-second wait come before the taps on the language entry and on the object named Danish.
 */
using UnityEngine;
using Xunit;

public class LanguageTests : GameTest
{
    public LanguageTests() : base("TitleScreen_New") { }

    [Fact]
    public void J101_LanguageChosenInTheTitleMenuRetextsAndIsKeptAcrossARestart()
    {
        CutScene.IsPlaying = false;
        var mainMenu = Add<MainMenu>("MainMenu");
        mainMenu.startGame = Make("start"); mainMenu.newGame = Make("new"); mainMenu.resume = Make("resume");
        var experience = Add<ExperienceAnim>("Experience");
        experience.image = Make("image"); experience.text = Make("text"); experience.menu = mainMenu;
        var scene = new SettingsScene();
        var sign = Make("sign");
        // Inactive while XmlText is added, so its ID is set before Unity runs any Awake and
        // OnEnable.
        sign.SetActive(false);
        sign.AddComponent<TMPro.TextMeshPro>();
        sign.AddComponent<XmlText>().ID = "Generator_Won";
        sign.SetActive(true);
        UnityHost.Frame();
        Assert.Equal("Well done!", sign.GetComponent<TMPro.TextMeshPro>().text);

        UnityHost.PressKey(KeyCode.Escape);
        UnityHost.Seconds(1);
        UnityHost.Tap(scene.ScreenOf(scene.language));
        UnityHost.Tap(scene.ScreenOf(GameObject.Find("Danish").transform));

        Assert.Equal("Godt klaret!", sign.GetComponent<TMPro.TextMeshPro>().text);

        // Reloading the title scene checks that the language choice itself was kept, not just the
        // texts already shown.
        UnityHost.Start("TitleScreen_New");
        Assert.True(LanguageSet.IsActive(LanguageSet.Language.Danish));
        Assert.Equal("Godt klaret!", XmlRead.GetText("Generator_Won"));
        // no Danish line of its own: the English one
        Assert.Equal("Plus", XmlRead.GetText("Level3_Clockshop_Phone_Plus"));
    }
}
