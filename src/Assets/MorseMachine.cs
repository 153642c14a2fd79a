/*
 * A morse key puzzle. Each ShortDown or LongDown press lowers the key, grows the next indicator
 * and adds a dot or dash to typed. When the last running press ends with as many symbols as code,
 * typed is compared with code. A match sets the static ButtonGlows, lights the glow and saves. A
 * mismatch fades the indicators and clears typed. Start rebuilds the solved look from ButtonGlows,
 * and the static NoTapWhileMorsing stays true while any press runs.
 */
using System.Collections;
using UnityEngine;

public class MorseMachine : MonoBehaviour
{
	public Transform key;
	public float keyDepth;

	[Space(10)]
	public float shortTime;
	public float longTime;

	[Space(10)]
	public MorseIndicator[] indicators;
	public Color indicatorColor;
	public MorseLamp lamp;

	[Space(10)]
	// dots and dashes, one indicator each
	public string code;
	public GameObject buttonGlow;

	public static bool NoTapWhileMorsing;
	public static bool ButtonGlows;

	string typed = "";
	/// <summary>
	/// Counts presses still running. Overlapping presses each add one, so the check waits until all
	/// of them have ended.
	/// </summary>
	int playing;
	Vector3 keyPos;

	void Start()
	{
		keyPos = key.localPosition;
		MorseIndicator.color = indicatorColor;
		buttonGlow.SetActive(ButtonGlows);

		for (int i = 0; i < indicators.Length; i++)
		{
			if (ButtonGlows)
				indicators[i].JustShow(code[i] == '-');
			else
				indicators[i].JustHide();
		}

		if (ButtonGlows)
			lamp.TurnOn();
		else
			lamp.TurnOff();
	}

	public IEnumerator ShortDown()
	{
		return Morse(false);
	}

	public IEnumerator LongDown()
	{
		return Morse(true);
	}

	IEnumerator Morse(bool isLong)
	{
		if (ButtonGlows)
			yield break;

		playing++;
		NoTapWhileMorsing = true;
		// Taken before the symbol is added, so each press uses the indicator at the position its
		// symbol takes; the third press uses indicators[2].
		var indicator = indicators[typed.Length];
		typed += isLong ? "-" : ".";

		Singleton<AudioManager>.Instance.TriggerEvent(isLong ? "morse_button_beep_long_start" : "morse_button_beep_short_start", gameObject);
		lamp.TurnOn();
		key.localPosition = keyPos + Vector3.down * keyDepth;
		StartCoroutine(indicator.GrowAnim());

		yield return new WaitForSeconds(isLong ? longTime : shortTime);

		if (!isLong)
			indicator.StopGrow();
		indicator.JustShow(isLong);
		Singleton<AudioManager>.Instance.TriggerEvent(isLong ? "morse_button_beep_long_stop" : "morse_button_beep_short_stop", gameObject);
		lamp.TurnHalfOff();
		key.localPosition = keyPos;

		playing--;
		if (playing == 0 && typed.Length == code.Length)
		{
			if (typed == code)
			{
				Singleton<AudioManager>.Instance.TriggerEvent("gen_positive", gameObject);
				ButtonGlows = true;
				buttonGlow.SetActive(true);
				lamp.TurnOn();
				SaveSystem.Save();
			}
			else
			{
				Singleton<AudioManager>.Instance.TriggerEvent("gen_negative", gameObject);
				for (int i = 0; i < typed.Length; i++)
					StartCoroutine(indicators[i].FadeOut(i));
				typed = "";
				lamp.TurnOff();
			}
		}
		NoTapWhileMorsing = playing > 0;
	}
}
