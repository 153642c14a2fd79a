/*
 * Runs a timed symbol-code puzzle on a nine-button machine. Switching it on resets progress,
 * shuffles the buttons, maps each button to a grid number by its position relative to button index
 * 8, and runs a three-step countdown before the first hint. Each correct press advances codeIndex,
 * speeds the wheel and restarts the hint timer. A wrong press or an expired timer switches the
 * machine off and resets to the first symbol. Finishing the code unlocks the slider, lights the
 * shop, sets the static IsRunning flag and calls SaveSystem.Save; Start restores the unlocked
 * state when IsRunning is already set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class Generator : MonoBehaviour, IAllowSwiping
{
	public enum Button
	{
		A,
		B,
		C,
		D,
		E,
		F,
		G,
		H,
		I,
		ONOFF
	}

	public enum Symbol
	{
		Wolf,
		Bird,
		Snake,
		Doll,
		Track,
		Gear,
		HourGlas,
		KeyHole,
		Moth
	}

	public enum HintType
	{
		JustSymbol,
		ButtonNumber,
		Association,
		SymbolMath,
		NumberDir,
		Nothing
	}

	public static bool IsRunning;

	/// <summary>
	/// True while the startup countdown runs; it blocks the on/off switch and code checking.
	/// </summary>
	private static bool IsStartingUp;

	private const string Button_Sound = "intr_press_ama";

	private const string SwitchingOn_Sound = "gen_turn_on";

	private const string SwitchingOff_Sound = "lightbulb_off";

	private const string NextHint_Sound = "gen_change_image";

	private const string ShutDown_Sound = "gen_stop_spin";

	private const string Won_Sound = "gen_win";

	private const string Wrong_Sound = "gen_wrong_reset";

	private const string Correct_Sound = "gen_correct";

	private const string On_Sound_Loop = "gen_win_loop_start";

	private const string Stop_Sound_Loop = "gen_win_loop_stop";

	private readonly Dictionary<Symbol, Sprite> symbol2Screen = new Dictionary<Symbol, Sprite>();

	private readonly Dictionary<Symbol, Sprite> symbolSprite = new Dictionary<Symbol, Sprite>();

	/// <summary>
	/// Keyed by the button sprite, so association text is found through symbolSprite first.
	/// </summary>
	private readonly Dictionary<Sprite, string> symbolString = new Dictionary<Sprite, string>();

	/// <summary>
	/// Symbol shown on each button, read at Start from its child sprite's name.
	/// </summary>
	private readonly Symbol[] buttonSymbols = new Symbol[9];

	/// <summary>
	/// Grid number from 0 to 8 for each button index, in reading order from the top left;
	/// numberIndex is the inverse mapping.
	/// </summary>
	private readonly int[] buttonNumber = new int[9];

	private readonly int[] numberIndex = new int[9];

	private readonly List<int> closeButtons = new List<int>(9);

	/// <summary>
	/// Rounded direction of each button from button index 8. Index 8 itself is never written, so it
	/// stays at zero and maps to the centre cell.
	/// </summary>
	private readonly Vector2[] buttonPos = new Vector2[9];

	private readonly Vector2[] order;

	[Header("Wolf, Bird, Snake, Doll, Track, Gear, HourGlas, KeyHole, Moth")]
	[Space(10f)]
	public Symbol[] code;

	[Space(10f)]
	public Symbol currentSymbol;

	[Space(10f)]
	public Sprite[] symbolSprites;

	public Sprite[] screenSprites;

	[Space(10f)]
	public HintType[] startHints;

	[Space(10f)]
	public HintType[] randomHints;

	[Space(10f)]
	public float timing;

	public int codeIndex;

	[Space(10f)]
	public Sprite[] countSprites;

	[Space(50f)]
	public SpriteRenderer[] buttons;

	[Space(10f)]
	public SpriteRenderer bigSymbol;

	public SpriteRenderer symbolAdd_Symbol;

	public SpriteRenderer dirArrow;

	[Space(10f)]
	public TextMeshPro justNumber;

	public TextMeshPro association;

	public TextMeshPro symbolAdd;

	public TextMeshPro numberDir;

	public TextMeshPro waitDots;

	[Space(10f)]
	public SpriteRenderer baseLight;

	[Space(10f)]
	public SpriteRenderer topLight;

	private const float baseMin = 0.1f;

	private const float topMin = 0.02f;

	private const float topMax = 0.4f;

	[Space(10f)]
	public Sprite wrongSprite;

	public Sprite amalieWon;

	public Sprite laerkeWon;

	[Space(10f)]
	public ButtonShuffle buttonShuffler;

	public GeneratorOnOffSwitch onOff;

	public Gauge[] gauges;

	[Space(10f)]
	public ProgressDots dots;

	public GeneratorWheel wheel;

	[Space(10f)]
	public GameObject litScreen;

	public GameObject slider;

	public GameObject darkness;

	public GameObject postNote;

	public GameObject clockshopLight;

	public VerticalSwipeCam cam;

	[Space(10f)]
	public GameObject vCam;

	private string[] associations;

	private HintType myHint = HintType.Nothing;

	private string wonText;

	private float genRange;

	private bool running;

	private bool won;

	private bool lost;

	public Generator()
	{
		// Grid cells in reading order: the y = 1 row left to right, then y = 0, then y = -1, so
		// index 4 is the centre.
		order = new Vector2[9]
		{
			new Vector2(-1f, 1f),
			new Vector2(0f, 1f),
			new Vector2(1f, 1f),
			new Vector2(-1f, 0f),
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
			new Vector2(-1f, -1f),
			new Vector2(0f, -1f),
			new Vector2(1f, -1f)
		};
	}

	/// <summary>
	/// Hint steps alternate between the sisters: with Amalie even codeIndex values show a hint,
	/// otherwise odd ones do. The remaining steps show only the wait dots.
	/// </summary>
	private bool ShowHint
	{
		get
		{
			if (SisterSet.Amalie && codeIndex % 2 == 0)
			{
				return true;
			}
			return !SisterSet.Amalie && codeIndex % 2 == 1;
		}
	}

	private void Start()
	{
		// The puzzle is already solved, so restore the unlocked scene state.
		if (IsRunning)
		{
			slider.GetComponent<BoxCollider>().enabled = true;
			darkness.SetActive(false);
			postNote.SetActive(false);
			clockshopLight.SetActive(true);
		}
		cam.SetSwipeAllow(this);
		for (int i = 0; i < 9; i++)
		{
			// Each button's child sprite name must match a Symbol member exactly, otherwise
			// Enum.Parse throws.
			buttonSymbols[i] = (Symbol)Enum.Parse(typeof(Symbol), buttons[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
		}
		string[] names = Enum.GetNames(typeof(Symbol));
		associations = new string[names.Length];
		for (int j = 0; j < names.Length; j++)
		{
			associations[j] = XmlRead.GetText("Generator_Hint_" + names[j]);
		}
		wonText = XmlRead.GetText("Generator_Won");
		if (LanguageSet.IsActive(LanguageSet.Language.Chinese))
		{
			association.font = XmlRead.ChineseFont;
		}
		// symbolSprites, screenSprites and associations are all in Symbol declaration order, so
		// index k belongs to Symbol k.
		for (int k = 0; k < symbolSprites.Length; k++)
		{
			symbolSprite.Add((Symbol)k, symbolSprites[k]);
			symbolString.Add(symbolSprites[k], associations[k]);
			symbol2Screen.Add((Symbol)k, screenSprites[k]);
		}
		// Starts switched off without playing the switch-off sound.
		OnOff(false);
	}

	private void OnEnable()
	{
		buttonShuffler.StartShuffle();
		if (IsRunning)
		{
			Singleton<AudioManager>.Instance.TriggerEvent(On_Sound_Loop, gameObject);
		}
	}

	private void LateUpdate()
	{
		genRange = cam.height;
		// The camera height feeds the generator volume parameter each frame.
		Singleton<AudioManager>.Instance.SetRTPC("clockshop_3_generator_volume", genRange, gameObject);
	}

	private void RandomButtons()
	{
		StartCoroutine(buttonShuffler.Shuffle(delegate
		{
			for (int i = 0; i < 9; i++)
			{
				if (i != 8)
				{
					Vector3 normalized = (buttons[i].transform.position - buttons[8].transform.position).normalized;
					// Rounding snaps each axis of the unit direction to -1, 0 or 1. A button up
					// and right of index 8 gives about (0.707, 0.707), which becomes (1, 1) and
					// cell 2; a button directly right becomes cell 5.
					buttonPos[i] = new Vector2(Mathf.Round(normalized.x), Mathf.Round(normalized.y));
				}
			}
			for (int j = 0; j < 9; j++)
			{
				for (int k = 0; k < 9; k++)
				{
					if (buttonPos[j] == order[k])
					{
						buttonNumber[j] = k;
						numberIndex[k] = j;
					}
				}
			}
		}));
	}

	/// <summary>
	/// Only releases count. The press sound and squash animation play even while the machine is off
	/// or locked.
	/// </summary>
	public void ButtonPress(Button button, bool up)
	{
		if (!up)
		{
			return;
		}
		if (button == Button.ONOFF)
		{
			if (!IsStartingUp)
			{
				OnOff_Button_Click();
			}
			return;
		}
		int pressedIndex = (int)button;
		Singleton<AudioManager>.Instance.TriggerEvent(Button_Sound, gameObject);
		StartCoroutine(ButtonPress(buttons[pressedIndex].transform));
		if (!running || lost || IsStartingUp)
		{
			return;
		}
		// A press is correct when it matches the next code symbol; holding left Shift in the
		// editor forces a match. Once codeIndex has reached code.Length, any press passes.
		if (codeIndex >= code.Length || buttonSymbols[pressedIndex] == code[codeIndex] || (Application.isEditor && Input.GetKey(KeyCode.LeftShift)))
		{
			// Wheel speed is (codeIndex + 1) / (code.Length - 1); with 5 symbols, the first
			// correct press gives 1/4 = 0.25.
			wheel.SetSpeed((float)(codeIndex + 1) / (code.Length - 1));
			if (!won)
			{
				codeIndex++;
				if (codeIndex < code.Length)
				{
					GiveNextHint();
					return;
				}
				// The last symbol is entered: mark won, fill every progress dot, unlock the slider
				// and show the win sprite for the active sister.
				won = true;
				dots.ShowProgress(code.Length);
				Singleton<AudioManager>.Instance.TriggerEvent(Won_Sound, gameObject);
				Singleton<AudioManager>.Instance.TriggerEvent(On_Sound_Loop, gameObject);
				slider.GetComponent<BoxCollider>().enabled = true;
				darkness.SetActive(false);
				postNote.SetActive(false);
				DisableEverything();
				bigSymbol.enabled = true;
				bigSymbol.sprite = (SisterSet.Amalie ? amalieWon : laerkeWon);
				StartCoroutine(WonAnim());
			}
		}
		else
		{
			StartCoroutine(WrongThing());
		}
	}

	/// <summary>
	/// Ignored during the wrong-answer flash. Toggling off plays the spin-down sound before OnOff
	/// resets everything.
	/// </summary>
	private void OnOff_Button_Click()
	{
		if (!lost)
		{
			running = !running;
			if (!running)
			{
				Singleton<AudioManager>.Instance.TriggerEvent(ShutDown_Sound, gameObject);
			}
			OnOff();
		}
	}

	/// <summary>
	/// Each step starts a new MachineTiming; the previous one stops on its own because codeIndex
	/// has changed.
	/// </summary>
	private void GiveNextHint()
	{
		currentSymbol = code[codeIndex];
		dots.ShowProgress(codeIndex);
		Singleton<AudioManager>.Instance.TriggerEvent(NextHint_Sound, gameObject);
		Singleton<AudioManager>.Instance.TriggerEvent(Correct_Sound, gameObject);
		StartCoroutine(MachineTiming());
		DisableEverything();
		if (!ShowHint)
		{
			waitDots.enabled = true;
			return;
		}
		SelectNextHint();
		switch (myHint)
		{
		case HintType.JustSymbol:
			bigSymbol.sprite = symbol2Screen[code[codeIndex]];
			bigSymbol.enabled = true;
			break;
		case HintType.ButtonNumber:
			justNumber.enabled = true;
			justNumber.text = (GetButtonNumber() + 1).ToString();
			break;
		case HintType.Association:
			association.enabled = true;
			association.text = symbolString[symbolSprite[code[codeIndex]]];
			break;
		case HintType.SymbolMath:
		{
			symbolAdd_Symbol.enabled = true;
			symbolAdd.enabled = true;
			int targetNumber = GetButtonNumber();
			int otherNumber = targetNumber;
			// Picks a different grid number from 3 below to 3 above the target, clamped to 0..8.
			// The +4 is needed because Random.Range excludes its upper bound; for example, target
			// 1 draws from 0..4 excluding 1.
			while (otherNumber == targetNumber)
			{
				otherNumber = Random.Range(Mathf.Max(0, targetNumber - 3), Mathf.Min(buttons.Length, targetNumber + 4));
			}
			// Shows the other button's symbol plus the offset to the target. Target 5 with other 3
			// shows that symbol and "+2"; a negative offset carries its own minus sign.
			int difference = targetNumber - otherNumber;
			symbolAdd_Symbol.sprite = symbol2Screen[buttonSymbols[numberIndex[otherNumber]]];
			symbolAdd.text = ((difference > 0) ? ("+" + difference) : (string.Empty + difference));
			break;
		}
		case HintType.NumberDir:
		{
			closeButtons.Clear();
			int targetIndex = GetButtonIndex();
			for (int i = 0; i < buttons.Length; i++)
			{
				// 1.692 takes in orthogonal neighbours (distance 1) and diagonal ones (about
				// 1.414), but not cells two apart (distance 2 or more).
				if (i != targetIndex && Vector2.Distance(buttonPos[i], buttonPos[targetIndex]) <= 1.692f)
				{
					closeButtons.Add(i);
				}
			}
			int index = closeButtons[Random.Range(0, closeButtons.Count)];
			// The arrow points from a random neighbour toward the target and is labelled with that
			// neighbour's one-based grid number.
			Vector3 normalized = (buttons[targetIndex].transform.position - buttons[index].transform.position).normalized;
			dirArrow.enabled = true;
			numberDir.enabled = true;
			dirArrow.transform.localRotation = Quaternion.FromToRotation(Vector3.up, normalized);
			numberDir.text = string.Empty + (buttonNumber[index] + 1);
			break;
		}
		}
	}

	/// <summary>
	/// Draws until the type differs from the previous hint. Steps covered by startHints take that
	/// fixed entry, and later steps take a random randomHints entry. The final code step always
	/// gets Association.
	/// </summary>
	private void SelectNextHint()
	{
		HintType hintType = myHint;
		while (myHint == hintType)
		{
			myHint = ((codeIndex < startHints.Length) ? startHints[codeIndex] : randomHints[Random.Range(0, randomHints.Length)]);
			if (codeIndex == code.Length - 1)
			{
				myHint = HintType.Association;
				break;
			}
			// KeyHole never gets an Association hint; restoring the previous type forces another
			// draw.
			if (currentSymbol == Symbol.KeyHole && myHint == HintType.Association)
			{
				myHint = hintType;
			}
		}
	}

	private void OnOff(bool playSound = true)
	{
		// Switching on and switching off both restart the code from its first symbol.
		codeIndex = 0;
		myHint = HintType.Nothing;
		onOff.SetSwitch(running);
		dots.ShowProgress(-1);
		if (!running)
		{
			baseLight.color = new Color(1f, 1f, 1f, 0f);
			topLight.color = new Color(1f, 1f, 1f, 0f);
			if (playSound)
			{
				Singleton<AudioManager>.Instance.TriggerEvent(SwitchingOff_Sound, gameObject);
			}
			wheel.SetSpeed(0f);
			won = false;
			DisableEverything();
		}
		else
		{
			baseLight.color = new Color(1f, 1f, 1f, 1f);
			topLight.color = new Color(1f, 1f, 1f, topMax);
			if (playSound)
			{
				Singleton<AudioManager>.Instance.TriggerEvent(SwitchingOn_Sound, gameObject);
			}
			// Because codeIndex was just reset, the wheel starts at 1 / (code.Length - 1).
			wheel.SetSpeed((float)(codeIndex + 1) / (code.Length - 1));
			RandomButtons();
			StartCoroutine(StartUp());
		}
	}

	/// <summary>
	/// Returns 0 when no button shows the current code symbol; GetButtonIndex below behaves the
	/// same way.
	/// </summary>
	private int GetButtonNumber()
	{
		for (int i = 0; i < 9; i++)
		{
			if (buttonSymbols[i] == code[codeIndex])
			{
				return buttonNumber[i];
			}
		}
		return 0;
	}

	private int GetButtonIndex()
	{
		for (int i = 0; i < 9; i++)
		{
			if (buttonSymbols[i] == code[codeIndex])
			{
				return i;
			}
		}
		return 0;
	}

	private void DisableEverything()
	{
		dirArrow.enabled = false;
		symbolAdd_Symbol.enabled = false;
		bigSymbol.enabled = false;
		numberDir.enabled = false;
		symbolAdd.enabled = false;
		association.enabled = false;
		justNumber.enabled = false;
		waitDots.enabled = false;
	}

	/// <summary>
	/// Squashes the button to 0.85 over about 1/9 s, then restores it over about 1/6 s, all at a
	/// 1.2 base scale. Any overshoot of t carries into the second phase.
	/// </summary>
	private static IEnumerator ButtonPress(Transform trans)
	{
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * 9f;
			trans.localScale = Vector3.one * Mathf.SmoothStep(1f, 0.85f, t) * 1.2f;
			yield return null;
		}
		t -= 1f;
		while (t < 1f)
		{
			t += Time.deltaTime * 6f;
			trans.localScale = Vector3.one * Mathf.SmoothStep(0.85f, 1f, t) * 1.2f;
			yield return null;
		}
	}

	/// <summary>
	/// Moves the camera to height 0, then shows three count sprites for about one second each.
	/// Switching off cuts this short. The first hint appears only if the machine is still running.
	/// </summary>
	private IEnumerator StartUp()
	{
		IsStartingUp = true;
		cam.AnimateToHeight(0f);
		DisableEverything();
		bigSymbol.enabled = true;
		int message = 0;
		while (message < 3 && running)
		{
			StartCoroutine(DotFlash());
			bigSymbol.sprite = countSprites[message];
			message++;
			for (float t = 0f; t < 1f && running; t += Time.deltaTime)
			{
				yield return null;
			}
		}
		if (running)
		{
			GiveNextHint();
		}
		IsStartingUp = false;
	}

	private IEnumerator DotFlash()
	{
		dots.ShowProgress(code.Length);
		yield return new WaitForSeconds(0.5f);
		dots.ShowProgress(0);
	}

	private IEnumerator MachineTiming()
	{
		baseLight.color = new Color(1f, 1f, 1f, 1f);
		topLight.color = new Color(1f, 1f, 1f, topMax);
		int currentCodeIndex = codeIndex;
		float t = 0f;
		int count = 3;
		// Ends early if the machine is switched off or the player advances to another step.
		while (t < timing && running && currentCodeIndex == codeIndex)
		{
			t += Time.deltaTime;
			// lerp stays below 0 until the last 3 seconds (Mathf.Lerp clamps it to 0), then rises
			// to 0.9. For example, timing 10 and t 8.5 give (8.5 - 7) / 3 * 0.9 = 0.45.
			float lerp = (t - (timing - 3f)) / 3f * 0.9f;
			baseLight.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, baseMin, lerp));
			topLight.color = new Color(1f, 1f, 1f, Mathf.Lerp(topMax, topMin, lerp));
			// Plays the countdown sound once as the remaining time enters each of the last three
			// whole seconds, since count drops after each play.
			if (Mathf.CeilToInt(timing - t) == count)
			{
				Singleton<AudioManager>.Instance.TriggerEvent("gen_countdown", gameObject);
				count--;
			}
			yield return null;
		}
		// Time ran out on the same step: switch off, which also resets progress.
		if (running && currentCodeIndex == codeIndex)
		{
			Singleton<AudioManager>.Instance.TriggerEvent(ShutDown_Sound, gameObject);
			running = false;
			OnOff();
		}
	}

	private IEnumerator WrongThing()
	{
		// lost blocks code presses and the switch for the whole flash: five 0.2 s steps, with the
		// wrong sprite visible on even steps.
		lost = true;
		running = false;
		DisableEverything();
		bigSymbol.sprite = wrongSprite;
		Singleton<AudioManager>.Instance.TriggerEvent(Wrong_Sound, gameObject);
		for (int i = 0; i < 5; i++)
		{
			bigSymbol.enabled = i % 2 == 0;
			yield return new WaitForSeconds(0.2f);
		}
		lost = false;
		running = false;
		OnOff();
	}

	private IEnumerator WonAnim()
	{
		// If the puzzle is already solved, skip the unlock effects.
		if (IsRunning)
		{
			yield break;
		}
		IsRunning = true;
		SaveSystem.Save();
		Singleton<AudioManager>.Instance.TriggerEvent(On_Sound_Loop, gameObject);
		clockshopLight.SetActive(true);
		for (int i = 0; i < 2; i++)
		{
			StartCoroutine(gauges[i].OpenLidAnim());
		}
	}

	/// <summary>
	/// Swiping is locked only while the machine is running an unsolved code.
	/// </summary>
	public bool CanSwipe()
	{
		if (!won)
		{
			return !running;
		}
		return true;
	}

	public void StopGen()
	{
		Singleton<AudioManager>.Instance.TriggerEvent(Stop_Sound_Loop, gameObject);
	}
}
