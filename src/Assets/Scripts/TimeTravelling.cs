/*
 * Shows a four-digit year counter that other code starts through the static GoThroughTime, which
 * runs the animation on the singleton instance. TimeTravelAnim fades the digits in over about a
 * second and counts from start to end over duration seconds along an eased curve. It calls the
 * callback once, when progress first passes callBackTime or else after the count. It then waits a
 * quarter second and fades out. SetYear splits a year across the four digit texts.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TimeTravelling : QuameVioSingleton<TimeTravelling>
{
	public TextMeshPro a;
	public TextMeshPro b;
	public TextMeshPro c;
	public TextMeshPro d;

	string[] numbers;

	void Awake()
	{
		numbers = new string[10];
		for (int i = 0; i < numbers.Length; i++)
		{
			numbers[i] = i.ToString();
		}
		// SetYear(0) blanks all four digits, since each digit needs a positive year.
		SetYear(0);
	}

	public static void GoThroughTime(int start, int end, System.Action callBack, float duration, float callBackTime = 1)
	{
		Inst.StartCoroutine(Inst.TimeTravelAnim(start, end, duration, callBackTime, callBack));
	}

	IEnumerator TimeTravelAnim(int startYear, int endYear, float duration, float callBackTime, System.Action callBack)
	{
		Singleton<AudioManager>.Instance.TriggerEvent("world_year_count_reset", gameObject);
		Singleton<AudioManager>.Instance.TriggerEvent("world_year_count_start", gameObject);

		SetYear(startYear);

		float lerp = 0;
		while (lerp < 1)
		{
			lerp += Time.deltaTime;
			SetColor(Color.white.A(Mathf.SmoothStep(0, 1, lerp)));
			yield return null;
		}

		int countYear = startYear;
		bool calledBack = false;

		lerp = 0;
		while (lerp < 1f)
		{
			lerp += Time.deltaTime * (1f/duration);
			int yearBefore = countYear;
			// FloorToInt on the clamped eased value, so endYear is shown only once the curve
			// reaches 1.
			countYear = Mathf.FloorToInt(Mathf.Lerp(startYear, endYear, Mathf.SmoothStep(0, 1, lerp)));
			if (yearBefore != countYear)
			{
				SetYear(countYear);
				Singleton<AudioManager>.Instance.TriggerEvent("world_year_count", gameObject);
				Singleton<AudioManager>.Instance.SetRTPC("year_counter", countYear, gameObject);
			}
			// With the default callBackTime of 1, lerp may pass 1 only on the last step; the check
			// after the loop ensures exactly one call.
			if (!calledBack && lerp > callBackTime)
			{
				calledBack = true;
				callBack();
			}
			yield return null;
		}

		if (!calledBack)
			callBack();

		yield return new WaitForSeconds(.25f);
		lerp = 0;
		while (lerp < 1)
		{
			lerp += Time.deltaTime;
			SetColor(Color.white.A(Mathf.SmoothStep(1, 0, lerp)));
			yield return null;
		}
	}

	void SetColor(Color color)
	{
		a.color = color;
		b.color = color;
		c.color = color;
		d.color = color;
	}

	void SetYear(int year)
	{
		// Leading digits stay blank, e.g. 905 gives empty, 9, 0, 5. Only years 0 to 9999 index
		// within the ten digit strings.
		a.text = year >= 1000 ? numbers[Mathf.FloorToInt(year / 1000f)] : string.Empty;
		b.text = year >= 100 ? numbers[Mathf.FloorToInt((year % 1000) / 100f)] : string.Empty;
		c.text = year >= 10 ? numbers[Mathf.FloorToInt((year % 100) / 10f)] : string.Empty;
		d.text = year > 0 ? numbers[year % 10] : string.Empty;
	}
}
