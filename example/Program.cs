// The start: the part of Unity's player that opens the title screen. It builds the title screen's
// objects as the scene holds them, runs frames, taps "start game" with the mouse and prints what the
// game did. Everything else is the game's own code.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        UnityHost.Start("TitleScreen_New");

        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject("Controll").AddComponent<Controll>();

        var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.levelToLoad = 1;
        menu.startGame = Button(menu, "Start game", 1, true);
        menu.resume = Button(menu, "Resume", 0, false);
        menu.newGame = Button(menu, "New game", -1, true);
        UnityHost.Frame(2);

        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Save found: " + SaveSystem.FoundSaveGame + ", buttons shown: " + Shown(menu));

        var start = menu.startGame.activeSelf ? menu.startGame : menu.newGame;
        Console.WriteLine("Tapping \"" + start.name + "\"");
        UnityHost.Tap(camera.WorldToScreenPoint(start.transform.position));
        UnityHost.Frame(2);
        Console.WriteLine("Scene loaded: " + SceneManager.GetActiveScene().name + ", saving on: " + MainMenu.Load);

        // The level's own objects: its play-time counter saves every second.
        new GameObject("TimeCounter").AddComponent<TimeCounter>();
        UnityHost.Seconds(3.05f);
        string save = Path.Combine(Application.persistentDataPath, "savegame.tkt");
        Console.WriteLine("Seconds played: " + TimeCounter.SecondsPlayed);
        Console.WriteLine("Save file: " + save + " (" + new FileInfo(save).Length + " bytes)");
    }

    static GameObject Button(MainMenu menu, string name, float y, bool newGame)
    {
        var button = new GameObject(name);
        button.transform.SetParent(menu.transform, false);
        button.transform.localPosition = new Vector3(0, y, 0);
        button.AddComponent<BoxCollider>().size = new Vector3(3, 0.8f, 0.1f);
        button.AddComponent<OptionsButton>().newGame = newGame;
        return button;
    }

    static string Shown(MainMenu menu)
    {
        string s = "";
        foreach (var b in new[] { menu.startGame, menu.resume, menu.newGame }) if (b.activeSelf) s += (s == "" ? "" : ", ") + b.name;
        return s;
    }
}
