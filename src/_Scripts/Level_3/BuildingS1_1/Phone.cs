/*
 * Runs the keypad puzzle. Start picks the code and button symbols for the active sister and gives
 * button i the i-th symbol. Each press fills the next slot, shows the symbol through PhoneTexts
 * and wobbles the cup. Once as many symbols as the code holds are entered, the cup keeps wobbling
 * until it is tapped. CupTouched then either sets the static IsSolved, saves, rings and lowers the
 * ladder, or plays a failure and resets everything. Because IsSolved is static, a later Start
 * restores the solved look directly.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Phone : MonoBehaviour, IAllowSwiping
{
	public string amalieButtons, amalieCode;
	[Space(10)] public string laerkeButtons, laerkeCode;

	[Space(20)] public PhoneSlot[] slots;
	public PhoneButton[] buttons;
	[Space(20)] public GameObject[] butLights;
	[Space(10)] public StartAnimation sAnim;
	public GameObject cup;
	public VerticalSwipeCam cam;
	public Ladder ladder;

	[Space(20)] public PhoneTexts texts;
	[Space(20)] public BirdBeakAnim birdBeakAnim;

	/// <summary>
	/// Also indexes slots through buttonCount, so slots needs at least code.Length entries.
	/// </summary>
	private string code;
	private int buttonCount;
	private bool autoSolve;
	/// <summary>
	/// Turns false at the first mismatching press and stays false until Reset. It is only checked
	/// when the cup is touched.
	/// </summary>
	private bool correctBut = true;
	private const float duration = 0.2f;
	public static bool IsSolved;

	public bool PressedEnoughButtons
	{
		get { return buttonCount >= code.Length; }
	}

	private void Start()
	{
		code = SisterSet.Amalie ? amalieCode : laerkeCode;
		// The symbol string must have at least as many characters as there are buttons.
		// PhoneTexts.Setup receives the same string, so symbol i maps to floating text i.
		string buttons = SisterSet.Amalie ? amalieButtons : laerkeButtons;
		for (int i = 0; i < this.buttons.Length; i++)
		{
			this.buttons[i].Setup(buttons[i], this);
		}
		texts.Setup(buttons);
		Reset();
		cam.SetSwipeAllow(this);
		if (IsSolved)
		{
			foreach (var item in butLights)
				item.SetActive(false);
			texts.AlreadySolved(code);
			ladder.AlreadySolved();
			// When SisterSet.Amalie is false, swipe permission passes from this phone to
			// birdBeakAnim.
			if (!SisterSet.Amalie)
				cam.SetSwipeAllow(birdBeakAnim);
		}
	}

	private void OnEnable()
	{
		// Coroutines stop when the object is disabled. This resumes the repeating wobble if a full
		// entry was still waiting for the cup tap.
		if (buttonCount > 0 && PressedEnoughButtons && !IsSolved)
			StartCoroutine(RotateCup(2f, true));
	}

	private void AutoSolve()
	{
		autoSolve = true;
		Reset();
		for (int i = 0; i < code.Length; i++)
		{
			ButtonPressed(code[i]);
		}
	}

	public void ButtonPressed(char symbol)
	{
		// In the editor, holding LeftShift feeds every code character through ButtonPressed. The
		// autoSolve flag keeps those nested calls out of this branch.
		if (!autoSolve && Application.isEditor && Input.GetKey(KeyCode.LeftShift))
		{
			AutoSolve();
			return;
		}
		if (buttonCount >= code.Length)
			return;
		if (code[buttonCount] != symbol)
			correctBut = false;
		slots[buttonCount].SetSymbol(symbol);
		texts.Show(symbol);
		AudioManager.Instance.TriggerEvent("phone_spill_letters", gameObject);
		buttonCount++;
		// A full entry starts a repeating 2° wobble and turns the lights off. Any other press
		// gives a single 3° wobble.
		if (PressedEnoughButtons)
		{
			StartCoroutine(RotateCup(2f, true));
			foreach (var item in butLights)
				item.SetActive(false);
		}
		else
			StartCoroutine(RotateCup(3f, false));
	}

	private IEnumerator StopAnimatingSoon()
	{
		yield return new WaitForSeconds(1f);
		sAnim.DontAnimate();
	}

	private IEnumerator ChillForASecond()
	{
		CutScene.IsPlaying = true;
		AudioManager.Instance.TriggerEvent("gen_negative", gameObject);
		StartCoroutine(texts.VanishAnim());
		// Each new RotateCup call bumps cupCall, which ends any repeating wobble.
		// CutScene.IsPlaying stays true until this 5° wobble and a short pause finish.
		yield return StartCoroutine(RotateCup(5f));
		yield return new WaitForSeconds(0.3f);
		CutScene.IsPlaying = false;
		Reset();
	}

	private void Reset()
	{
		buttonCount = 0;
		correctBut = true;

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].Reset();
		}

		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].Clear();
		}

		texts.Clear();

		foreach (var item in butLights)
		{
			item.SetActive(true);
		}
	}

	/// <summary>
	/// Each RotateCup call increments this counter. Older calls see a mismatch and exit, so only
	/// the newest animation moves the cup.
	/// </summary>
	private int cupCall;
	private IEnumerator RotateCup(float angle, bool repeat = false)
	{
		cupCall++;
		int myCall = cupCall;
		Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward), q = Quaternion.identity;

		while (myCall == cupCall)
		{
			float t = 0;
			while (t < 2f && myCall == cupCall)
			{
				// t runs to 2 at 5 per second, about 0.4 s. PingPong swings lerp 0→1 by t=1 and
				// back to 0 by t=2.
				t += Time.deltaTime * 5f;
				float lerp = Mathf.PingPong(t, 1f);
				cup.transform.rotation = Quaternion.Slerp(q, rot, lerp);
				yield return null;
			}
			// Loops only while a full entry waits for the cup tap.
			if (!(repeat && PressedEnoughButtons && !IsSolved))
				break;
		}
	}

	public void CupTouched()
	{
		if (IsSolved)
			return;
		if (buttonCount >= code.Length && correctBut)
		{
			IsSolved = true;
			SaveSystem.Save();
			if (!SisterSet.Amalie)
				cam.SetSwipeAllow(birdBeakAnim);
			sAnim.Animate();
			AudioManager.Instance.TriggerEvent("phone_ring", gameObject);
			StartCoroutine(StopAnimatingSoon());
			ladder.MoveDown();
		}
		else
		{
			StartCoroutine(ChillForASecond());
		}
	}

	public bool CanSwipe()
	{
		return IsSolved && !Ladder.MovingDown;
	}
}
