using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Class making it so the player can start a new game or start at a specific
/// level on the title screen.
/// </summary>
public class MainMenu : QuameVioSingleton<MainMenu>
{
	/// <summary>
	/// Special value setting which level to start at, with 1 being the first
	/// and 3 being the third
	/// </summary>
	[Range(1, 3)]
	public int levelToLoad;

	/// <summary>
	/// Button to start a new game
	/// </summary>
	[Space(20)]
	public GameObject startGame;

	/// <summary>
	/// Button to restart level-progression
	/// </summary>
	public GameObject newGame;

	/// <summary>
	/// Button to resume level-progression
	/// </summary>
	public GameObject resume;

	/// <summary>
	/// The current level which will be loaded
	/// </summary>
	public static int LevelToLoad;

	/// <summary>
	/// If the level should be loaded when controls are unblocked
	/// </summary>
	public static bool Load;

	private void Start()
	{
		//We indicate which level to play.
		LevelToLoad = levelToLoad - 1;

		//We then start the load of the save game.
		SaveSystem.Load(false);

		// SetActive reads SaveSystem.FoundSaveGame, so it has to come after SaveSystem.Load.
		SetActive(true);
	}

	/// <summary>
	/// Called when OptionsButton hides image
	/// </summary>
	/// <param name="active">Hide or show</param>
	public void SetActive(bool active)
	{
		// When active, either Start alone or Resume plus New Game is shown, depending on the save.
		// When inactive, all three are hidden.
		startGame.SetActive(active && !SaveSystem.FoundSaveGame);
		resume.SetActive(active && SaveSystem.FoundSaveGame);
		newGame.SetActive(active && SaveSystem.FoundSaveGame);
	}

	private void Update()
	{
		//This lets us choose which level to play as if this was a script
		//signifying a specific level to start at except, to skip the cutscene.
		if (!Application.isEditor)
			return;
		if (Input.GetKeyDown(KeyCode.Alpha1))
			LevelToLoad = 0;
		if (Input.GetKeyDown(KeyCode.Alpha2))
			LevelToLoad = 1;
		if (Input.GetKeyDown(KeyCode.Alpha3))
			LevelToLoad = 2;
	}

	/// <summary>
	/// Called by OptionsButton to start or resume the game
	/// </summary>
	/// <param name="newGame">New game or resume</param>
	public static void LoadGame(bool newGame)
	{
		// Set before the scene load starts.
		Load = true;

		//If the player chose to start a new game, we start the game at the
		//specified level.
		if (newGame)
		{
			SaveSystem.Load(true);

			Inst.StartCoroutine(LoadLevel(LevelToLoad));
		}
		else
		{
			SisterSet.SetSister(SaveSystem.IsAmalie);

			Inst.StartCoroutine(LoadLevel(SaveSystem.CurrentLevel));
		}
	}

	private static IEnumerator LoadLevel(int level)
	{
		// 1 maps to Level2 and 2 maps to Level3. Any other value, including 0 or out-of-range
		// ones, falls back to Level1.
		var levelName = level == 1 ? "Level2" : level == 2 ? "Level3" : "Level1";

		var asyncLoad = SceneManager.LoadSceneAsync(levelName);

		while (!asyncLoad.isDone) yield return null;
	}
}
