using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Legacy: Old title menu
/// </summary>
public class MenuButtons : MonoBehaviour
{
	/// <summary>
	/// Superset of all menus
	/// </summary>
	public GameObject allMenus;

	/// <summary>
	/// The main menu: "menu room view"
	/// </summary>
	public GameObject mainMenu;

	/// <summary>
	/// The main menu: "title view"
	/// </summary>
	public GameObject mainMenuStart;

	/// <summary>
	/// The "how to play" text
	/// </summary>
	public GameObject howText;

	/// <summary>
	/// The "volume" sliders
	/// </summary>
	public GameObject volSlider;

	/// <summary>
	/// The "language" list
	/// </summary>
	public GameObject languages;

	/// <summary>
	/// If the object is the title menu
	/// </summary>
	public bool isStart;

	/// <summary>
	/// isStart chooses which root menu this object drives. Every method below repeats the same
	/// choice.
	/// </summary>
	private void Start()
	{
		if (isStart)
		{
			mainMenuStart.SetActive(true);
			mainMenu.SetActive(false);
		}
		else
		{
			mainMenu.SetActive(true);
			mainMenuStart.SetActive(false);
		}
	}

	/// <summary>
	/// Called from "how to play"
	/// </summary>
	public void HowToPlay()
	{
		if (isStart)
		{
			mainMenuStart.SetActive(false);
		}
		else
		{
			mainMenu.SetActive(false);
		}

		howText.SetActive(true);
	}

	/// <summary>
	/// Called from "return" buttons
	/// </summary>
	public void ReturnToMenu()
	{
		if (isStart)
		{
			mainMenuStart.SetActive(true);
		}
		else
		{
			mainMenu.SetActive(true);
		}

		howText.SetActive(false);

		// The volume sliders are always hidden on return. The language list is hidden only for the
		// title menu.
		volSlider.SetActive(false);

		if (isStart)
		{
			languages.SetActive(false);
		}
	}

	/// <summary>
	/// Called from "volume"
	/// </summary>
	public void Volume()
	{
		if (isStart)
		{
			mainMenuStart.SetActive(false);
		}
		else
		{
			mainMenu.SetActive(false);
		}

		volSlider.SetActive(true);
	}

	/// <summary>
	/// Called from "language"
	/// </summary>
	public void LanguageSelect()
	{
		if (isStart)
		{
			mainMenuStart.SetActive(false);
		}
		else
		{
			mainMenu.SetActive(false);
		}

		languages.SetActive(true);
	}

	/// <summary>
	/// Called from "resume"
	/// </summary>
	public void ReturnToGame()
	{
		// This hides the whole menu set; it does not restore individual panels.
		allMenus.SetActive(false);
	}

	/// <summary>
	/// Called from "exit"
	/// </summary>
	public void Exit()
	{
		if (isStart)
		{
			// The title menu quits the application, while the in-game menu goes back to the title
			// scene.
			Application.Quit();
		}
		else
		{
			StartCoroutine(LoadLevel());
		}
	}

	private IEnumerator LoadLevel()
	{
		// This must match the title scene name that Settings also checks.
		var asyncLoad = SceneManager.LoadSceneAsync("TitleScreen_New");

		while (!asyncLoad.isDone)
		{
		    yield return null;
		}
	}
}
