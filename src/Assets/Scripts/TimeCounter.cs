/*
 * Keeps a static count of seconds played, started only when MainMenu.Load is set. While
 * DoTheCounting holds, each second adds one and saves, except while Settings or HowTo is shown.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class TimeCounter : MonoBehaviour
{
	private readonly WaitForSeconds second = new WaitForSeconds(1);

	public static int SecondsPlayed;

	public static bool DoTheCounting;

	void Start()
	{
		if (MainMenu.Load)
			StartCoroutine(Count());
	}

	IEnumerator Count()
	{
		while (DoTheCounting)
		{
			yield return second;
			// Checked again after the wait, so clearing the flag mid-second adds nothing.
			if (!DoTheCounting)
				break;
			if (Settings.AreVisible || HowTo.IsActive)
				continue;
			SecondsPlayed++;
			SaveSystem.Save();
		}
	}

	public static int Minutes
	{
		get
		{
			// Whole minutes rounded down, e.g. 125 seconds gives 2.
			return Mathf.FloorToInt(SecondsPlayed / 60f);
		}
	}
	public static string GetMinutes
	{
		get
		{
			return Minutes.ToString("F0");
		}
	}
}
