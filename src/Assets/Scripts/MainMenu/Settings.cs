using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

/// <summary>
/// Class for handling all interactions and movement on the In-game settings
/// and title settings
/// </summary>
public class Settings : MonoBehaviour
{
	/// <summary>
	/// Const value checked to check for iOS platform instead of using
	/// UnityEngine. Application.isMobilePlatform as legacy behaviour of
	/// iOS platforms is still parsed through isMobilePlatform of Android
	/// </summary>
	public const bool PretendToBeIOs = false;

	/// <summary>
	/// Const value to indicate that iOS platform still have a volume slider
	/// </summary>
	public const bool ShowVolumeSliderOnMobile = true;

	/// <summary>
	/// Camera managing the placement and interactions of the pause menu
	/// </summary>
	public Camera settingsCam;

	/// <summary>
	/// Root of all menu items
	/// </summary>
	public GameObject menu;

	/// <summary>
	/// Offset of the menu camera, so that x offset can be made differently
	/// between platforms
	/// </summary>
	[Space(10)]
	public float xOffset;

	/// <summary>
	/// Back button only visible in the title screen
	/// </summary>
	[Space(10)]
	public Collider mainMenuBackButton;

	/// <summary>
	/// Pause screen
	/// </summary>
	[Space(10)]
	public GameObject mainPanel;

	/// <summary>
	/// Pause screen close button
	/// </summary>
	public Collider closeSettings;

	/// <summary>
	/// Pause screen go back to game button
	/// </summary>
	public Collider returnToGame;

	/// <summary>
	/// Pause screen show how to play
	/// </summary>
	public Collider how;

	/// <summary>
	/// Pause screen show volume controls
	/// </summary>
	public Collider volume;

	/// <summary>
	/// Pause screen show language selection
	/// </summary>
	public Collider language;

	/// <summary>
	/// Pause screen go back to title screen
	/// </summary>
	public Collider backToMenu;

	/// <summary>
	/// Pause screen exit game
	/// </summary>
	public Collider exitGame;

	/// <summary>
	/// Volume screen
	/// </summary>
	[Space(10)]
	public GameObject volumePanel;

	/// <summary>
	/// Volume screen return to pause-screens
	/// </summary>
	public Collider volumeReturn;

	/// <summary>
	/// Language selection screen
	/// </summary>
	[Space(10)]
	public GameObject languagePanel;

	/// <summary>
	/// Language selection screen return to pause-screens
	/// </summary>
	public Collider languageReturn;

	/// <summary>
	/// Left pointer of selected language
	/// </summary>
	public Transform languagePointer;

	/// <summary>
	/// Right pointer of selected language
	/// </summary>
	public Transform languagePointerR;

	/// <summary>
	/// Black fade behind pause screen
	/// </summary>
	[Space(10)]
	public SpriteRenderer fade;

	private Color fadeColor;

	/// <summary>
	/// Gear only on mobile platforms where clicking it will toggle the pause
	/// screen
	/// </summary>
	[Space(10)]
	public SpriteRenderer gear;

	/// <summary>
	/// Actual and disabled sprite of gear depending on if the game is blocked
	/// or not
	/// </summary>
	public Sprite[] gearSprites;

	/// <summary>
	/// Sprite gear offset
	/// </summary>
	public float gearOffset;

	private Quaternion gearRot;

	private Collider gearCollider;

	private bool showingGear;

	private bool canShowGear;

	private float showGearTime;

	private bool isMain;

	/// <summary>
	/// If pause screen is visible
	/// </summary>
	public static bool AreVisible;

	/// <summary>
	/// If gear/pause-screen can be clicked
	/// </summary>
	private static bool GearWorks => !Controll.IsBlocked && !ChapterTextAnim.Animating;

	private static Settings Inst;

	private float buttonHeight;

	private readonly List<Collider> languageButtons = new List<Collider>();

	private readonly List<LanguageSet.Language> languages = new List<LanguageSet.Language>();

	private int languageCount;

	private bool isIOs;

	private VolumeSlider volumeSlider;

	private void Awake()
	{
		Inst = this;

		menu.SetActive(false);

		fadeColor = fade.color;

		fade.gameObject.SetActive(false);

		AreVisible = false;

		// All menu buttons take their height from this collider. `how` must be a BoxCollider,
		// otherwise the cast yields null and this line throws.
		buttonHeight = (how as BoxCollider).size.y;

		gearCollider = gear.GetComponent<Collider>();

		volumeSlider = GetComponent<VolumeSlider>();

		isIOs = PretendToBeIOs || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	private void OnEnable()
	{
		// The right edge of the settings camera at mid-height is converted into the menu parent's
		// space, so the menu hugs the right edge at any aspect ratio. The depth is fixed at 24.
		var botRight = settingsCam.ScreenPointToRay(new Vector3(Screen.width, Screen.height * 0.5f, 0));
		var worldpos = menu.transform.parent.InverseTransformPoint(botRight.origin);
		var xOff = Vector3.right * xOffset;
		menu.transform.localPosition = new Vector3(worldpos.x, 0, 24) + xOff;

		// The gear sits at the top-left corner, inset by gearOffset on both axes.
		var topLeft = settingsCam.ScreenPointToRay(new Vector3(0, Screen.height, 0));
		var worldpos2 = menu.transform.parent.InverseTransformPoint(topLeft.origin);
		var gOff = new Vector3(gearOffset, -gearOffset, 0);
		gear.transform.localPosition = worldpos2.Z(24) + gOff;

		gear.enabled = showingGear = false;

		gearCollider.enabled = false;

		canShowGear = true;

		// This scene-name check decides between title behaviour and in-game behaviour for the
		// whole class.
		isMain = SceneManager.GetActiveScene().name == "TitleScreen_New";

		mainMenuBackButton.gameObject.SetActive(isMain);
	}

	private void OnTappedCollider(Collider collider)
	{
		// Taps on a volume slider handle are consumed before any button is handled.
		if (volumeSlider.TappedHandle(collider))
		{
			return;
		}

		if (collider == gearCollider)
		{
			AreVisible = !AreVisible;
			StartCoroutine(TurnGear(AreVisible));

			if (isMain)
			{
				StartCoroutine(ExperienceAnim.SettingsAnim(AreVisible, ShowHideMenu));
			}
			else
			{
				StartCoroutine(FadeAnim(ShowHideMenu));
			}
		}

		// Every check below applies only while the menu is visible, including when the gear tap
		// above has just opened it.
		if (!AreVisible)
		{
			return;
		}

		if (collider == returnToGame || collider == closeSettings || (isMain && collider == mainMenuBackButton))
		{
			// The menu is hidden at once, before the close animation finishes.
			menu.SetActive(false);
			AreVisible = false;

			if (isMain)
			{
				StartCoroutine(ExperienceAnim.SettingsAnim(AreVisible, ShowHideMenu));
			}
			else
			{
				StartCoroutine(FadeAnim(ShowHideMenu));
			}

			StartCoroutine(TurnGear(false));
		}

		if (collider == how)
		{
			// The menu is hidden while the how-to screen is up, and the callback reopens it.
			AreVisible = false;

			ShowHideMenu();

			HowTo.Show(() =>
			{
				AreVisible = true;
				ShowHideMenu();
			}, isMain, true);
		}

		if (collider == volume)
		{
			ShowVolumePanel();
		}

		if (collider == volumeReturn)
		{
			ShowMainPanel();
		}

		if (collider == language)
		{
			ShowLanguagePanel();
		}

		if (collider == exitGame)
		{
			Application.Quit();
		}

		if (collider == backToMenu)
		{
			StartCoroutine(LoadLevel());
		}

		if (collider == languageReturn)
		{
			ShowMainPanel();
		}

		// Language buttons exist only on the title screen.
		if (isMain)
		{
			for (var i = 0; i < languageButtons.Count; i++)
			{
				if (collider == languageButtons[i])
				{
					LanguageSet.SetLanguage(languages[i]);

					var all = FindObjectsOfType<XmlText>();

					for (var k = 0; k < all.Length; k++)
					{
						// Only texts that already show a string are refreshed.
						if (all[k].CurrentString != string.Empty)
						{
							all[k].SetText();
						}
					}

					UpdateLanguagePointer(false);

					break;
				}
			}
		}
	}

	private void Update()
	{
		// On iOS, the gear fades in when the title image is still in place, when the menu is open,
		// or when the player presses the top 10% of the screen within its left third. Mouse y
		// counts from the bottom of the screen.
		if (!showingGear && canShowGear && isIOs && ((isMain && !ExperienceAnim.AnimatedOut) || AreVisible || Input.GetMouseButton(0) && Input.mousePosition.y / Screen.height > 0.9f && Input.mousePosition.x / Screen.width <= 0.33f))
		{
			StartCoroutine(ShowGear(true));

			showGearTime = Time.realtimeSinceStartup;
		}

		if (showingGear)
		{
			// While input is blocked, the gear stays unrotated, uses the disabled sprite and
			// ignores taps.
			gear.transform.localRotation = GearWorks ? gearRot : Quaternion.identity;

			gear.sprite = gearSprites[GearWorks ? 0 : 1];

			gearCollider.enabled = GearWorks;

			// The gear hides 5 seconds after it was shown while the menu is closed. The exception
			// is the title screen while the image is still in place.
			if (!isMain || ExperienceAnim.AnimatedOut)
			{
				if (!AreVisible && Time.realtimeSinceStartup - showGearTime > 5)
				{
					StartCoroutine(ShowGear(false));

					// Showing stays off until the button is released, so the same held press
					// cannot bring the gear straight back.
					canShowGear = false;
				}
			}

		}

		if (!canShowGear && Input.GetMouseButtonUp(0))
		{
			canShowGear = true;
		}

		// On the title screen, Escape works only while the image is shown.
		if (Input.GetKeyDown(KeyCode.Escape) && !Controll.IsBlocked && (!isMain || !ExperienceAnim.AnimatedOut))
		{
			AreVisible = !AreVisible;

			if (isMain)
			{
				StartCoroutine(ExperienceAnim.SettingsAnim(AreVisible, ShowHideMenu));
			}
			else
			{
				StartCoroutine(FadeAnim(ShowHideMenu));
			}
		}
	}

	/// <summary>
	/// Show pause menu
	/// </summary>
	private void ShowHideMenu()
	{
		menu.SetActive(AreVisible);

		if (!AreVisible)
		{
			// Backdating by 5 seconds makes the gear hide on the next Update after the menu
			// closes.
			showGearTime = Time.realtimeSinceStartup - 5;
		}

		if (AreVisible)
		{
			ShowMainPanel();
		}
	}

	/// <summary>
	/// Pause menu fade animation
	/// </summary>
	private IEnumerator FadeAnim(Action callBack)
	{
		// When closing, the menu hides before the fade. When opening, it appears only after the
		// fade completes.
		if (!AreVisible)
		{
			callBack();
		}

		// Starting from the current alpha lets an interrupted fade continue without a jump.
		var start = fade.color.a;
		var end = AreVisible ? 1.0f : 0;

		fade.gameObject.SetActive(true);

		var t = 0f;

		while (t < 1)
		{
			t += Time.deltaTime * 3;
			fade.color = fadeColor.A(Mathf.SmoothStep(start, end, t));
			yield return null;
		}

		if (!AreVisible)
		{
			fade.gameObject.SetActive(false);
		}
		else
		{
			callBack();
		}
	}

	/// <summary>
	/// Running to the title screen
	/// </summary>
	private IEnumerator LoadLevel()
	{
		var asyncLoad = SceneManager.LoadSceneAsync("TitleScreen_New");

		Singleton<AudioManager>.Instance.TriggerEvent("stop_all", gameObject);

		while (!asyncLoad.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Ran by Controll to raycast interactions with menu
	/// </summary>
	/// <returns></returns>
	public static bool Interaction()
	{
		// Returns false when no Settings exists in the scene.
		if (!Inst)
		{
			return false;
		}

		// Only colliders on the Menu layer, within 10000 units, receive taps.
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(TapRay, out RaycastHit hit, 10000, 1 << LayerMask.NameToLayer("Menu")))
		{
			Inst.OnTappedCollider(hit.collider);
		}

		return AreVisible;
	}

	/// <summary>
	/// Referenced in raycasts using settingscamera
	/// </summary>
	public static Ray TapRay => Inst.settingsCam.ScreenPointToRay(Input.mousePosition);

	private void ShowMainPanel()
	{
		PanelActive(mainPanel);

		// showVolume is 0 or 1 because it also serves as a multiplier in the height sums below.
		var showVolume = Application.isMobilePlatform ? (ShowVolumeSliderOnMobile ? 1 : 0) : 1;

		volume.gameObject.SetActive(showVolume != 0);

		language.gameObject.SetActive(isMain);

		exitGame.gameObject.SetActive(isMain && !Application.isMobilePlatform);
		closeSettings.gameObject.SetActive(isMain);

		returnToGame.gameObject.SetActive(!isMain);
		backToMenu.gameObject.SetActive(!isMain);

		var i = 0;

		if (isMain)
		{
			// Desktop has five buttons: close, how, volume, language and exit. With height h, all
			// = 5h and the buttons sit at 2.5h, 1.5h, 0.5h, -0.5h and -1.5h.
			var all = (Application.isMobilePlatform ? 3 : 4) * buttonHeight + showVolume * buttonHeight;

			var halfAll = all * 0.5f;

			// Each call advances the shared i, so the order of calls below sets the top-to-bottom
			// order.
			Vector3 Pos() => Vector3.up * (halfAll - buttonHeight * i++);

			closeSettings.transform.localPosition = Pos();

			how.transform.localPosition = Pos();

			if (showVolume != 0)
			{
				volume.transform.localPosition = Pos();
			}

			language.transform.localPosition = Pos();

			if (!Application.isMobilePlatform)
			{
				exitGame.transform.localPosition = Pos();
			}
		}
		else
		{
			// The in-game menu has return, how, optionally volume, and back to menu, giving 3 or 4
			// buttons.
			var all = 3 * buttonHeight + showVolume * buttonHeight;

			var halfAll = all * 0.5f;

			Vector3 Pos() => Vector3.up * (halfAll - buttonHeight * i++);

			returnToGame.transform.localPosition = Pos();

			how.transform.localPosition = Pos();

			if (showVolume != 0)
			{
				volume.transform.localPosition = Pos();
			}

			backToMenu.transform.localPosition = Pos();
		}
	}

	private void ShowLanguagePanel()
	{
		PanelActive(languagePanel);

		// Buttons are built only on the first open. Later changes to ActiveLanguages are not
		// picked up.
		if (languageCount == 0)
		{
			languageCount = LanguageSet.ActiveLanguages.Length;

			// With 3 languages, listHeight = 3.5h and half = 1.75h. The buttons land at 1.75h,
			// 0.75h and -0.25h, and the return button at -1.75h.
			var listHeight = (languageCount + 0.5f) * buttonHeight;

			var halfListHeight = listHeight * 0.5f;

			for (var i = 0; i < languageCount; i++)
			{
				// The return button serves as a template. Its XmlText is removed so it cannot
				// overwrite the language name.
				var newButton = Instantiate(languageReturn.gameObject, languageReturn.transform.parent).GetComponent<Collider>();

				newButton.transform.localPosition = Vector3.up * (halfListHeight - buttonHeight * i);

				Destroy(newButton.GetComponent<XmlText>());

				newButton.GetComponent<TMPro.TextMeshPro>().text = LanguageSet.ActiveLanguages[i].ToString();

				newButton.name = LanguageSet.ActiveLanguages[i].ToString();

				languageButtons.Add(newButton);
				// languages and languageButtons must stay index-aligned, because the tap handler
				// and the pointer look up one by the other's index.
				languages.Add(LanguageSet.ActiveLanguages[i]);
			}

			languageReturn.transform.localPosition = Vector3.up * (halfListHeight - buttonHeight * (languageCount + 0.5f));
		}

		StartCoroutine(DelayedPointer());
	}

	private void ShowVolumePanel()
	{
		PanelActive(volumePanel);

		volumeSlider.Show(buttonHeight);
	}

	private IEnumerator DelayedPointer()
	{
		// Waits one frame before measuring the button text widths.
		yield return null;

		UpdateLanguagePointer(true);
	}

	private int moveCall;

	private void UpdateLanguagePointer(bool directly)
	{
		var pos = Vector3.zero;
		var posR = Vector3.zero;

		for (var k = 0; k < languages.Count; k++)
		{
			if (LanguageSet.IsActive(languages[k]))
			{
				var p = languageButtons[k].transform.localPosition;
				// The 0.5 adds padding so the pointers sit just outside the text.
				var x = languageButtons[k].GetComponent<TMPro.TextMeshPro>().preferredWidth + 0.5f;
				var halfWidth = Vector3.right * x * 0.5f;
				pos = p - halfWidth;
				posR = p + halfWidth;
				break;
			}
		}

		// If no language is active, both pointers go to the local origin.
		if (directly)
		{
			languagePointer.localPosition = pos;
			languagePointerR.localPosition = posR;
		}
		else
		{
			StartCoroutine(PointerMove(pos, posR));
		}
	}

	private IEnumerator PointerMove(Vector3 pos, Vector3 posR)
	{
		// Each call takes a new number, and an older loop stops as soon as a newer move starts.
		moveCall++;

		var myCall = moveCall;

		var startPos = languagePointer.localPosition;
		var startPosR = languagePointerR.localPosition;

		var t = 0f;
		while (t < 1 && myCall == moveCall)
		{
			t += Time.deltaTime * 3;
			languagePointer.localPosition = Vector3.Lerp(startPos, pos, Mathf.SmoothStep(0, 1, t));
			languagePointerR.localPosition = Vector3.Lerp(startPosR, posR, Mathf.SmoothStep(0, 1, t));
			yield return null;
		}
	}

	private void PanelActive(GameObject panel)
	{
		mainPanel.SetActive(panel == mainPanel);
		volumePanel.SetActive(panel == volumePanel);
		languagePanel.SetActive(panel == languagePanel);
	}

	private IEnumerator ShowGear(bool fadeIn)
	{
		// Set before the fade so Update does not start another fade-in meanwhile.
		showingGear = fadeIn;

		// Fully shown means an alpha of 0.65.
		var start = fadeIn ? 0.0f : 0.65f;
		var end = fadeIn ? 0.65f : 0.0f;

		gear.enabled = true;

		var c = gear.color;

		// The collider is turned off at the start of a fade-out. A fade-in never enables it,
		// because Update sets it from GearWorks.
		if (!fadeIn)
		{
			gearCollider.enabled = false;
		}

		var t = 0f;

		while (t < 1)
		{
			t += Time.deltaTime * 3;
			gear.color = c.A(Mathf.SmoothStep(start, end, t));
			yield return null;
		}

		if (!fadeIn)
		{
			gear.enabled = false;
		}
	}

	private IEnumerator TurnGear(bool showMenu)
	{
		// This turns 90 degrees from the current angle. Update applies gearRot only while
		// GearWorks is true.
		var startAngle = gearRot.eulerAngles.z;
		var endAngle = showMenu ? startAngle + 90 : startAngle - 90;

		var t = 0f;

		while (t < 1)
		{
			t += Time.deltaTime * 3;
			gearRot = Quaternion.AngleAxis(Mathf.SmoothStep(startAngle, endAngle, t), Vector3.forward);
			yield return null;
		}
	}
}
