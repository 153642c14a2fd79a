/*
 * On enable, enables BetweenLevels on bLevel, fades in startYear over about one second, waits a
 * second, then counts the number toward endYear. Each time the rounded value changes, it updates
 * the text and sends a tick event and the year_counter parameter to the audio manager.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.UI;


public class CountDownYears : MonoBehaviour {

	public int startYear;
	public int endYear;

	public TextMeshPro textMeshPro;

	public GameObject bLevel;

	int yearCheck;
	bool isYear;

	void OnEnable()
	{
		StartCoroutine (TimeTravelAnim());

	}

	IEnumerator TimeTravelAnim()
	{
		textMeshPro.text = string.Empty;

		bLevel.GetComponent<BetweenLevels> ().enabled = true;

		Singleton<AudioManager>.Instance.TriggerEvent("world_year_count_reset", this.gameObject);
		Singleton<AudioManager>.Instance.TriggerEvent("world_year_count_start", this.gameObject);

		textMeshPro.text = startYear.ToString();;

		float lerp = 0;
		while (lerp < 1)
		{
			lerp += Time.deltaTime;
			textMeshPro.color = Color.white.A(Mathf.SmoothStep(0, 1, lerp));
			yield return null;
		}
			
		yield return new WaitForSeconds(1);

		int countYear = startYear;

		lerp = 0;
		while (lerp < 1)
		{
			// Advancing 0.4 per second makes the count take about 2.5 seconds.
			lerp += Time.deltaTime * .4f;
			int yearBefore = countYear;
			// SmoothStep clamps its input, so the final pass shows exactly endYear even when lerp
			// overshoots 1.
			countYear = Mathf.CeilToInt(Mathf.Lerp(startYear, endYear, Mathf.SmoothStep(0, 1, lerp)));
			if (yearBefore != countYear)
			{
				textMeshPro.text = countYear.ToString();
				Singleton<AudioManager>.Instance.TriggerEvent("world_year_count", this.gameObject);
				Singleton<AudioManager>.Instance.SetRTPC("year_counter", countYear, this.gameObject);
			}
			yield return null;
		}
	}
}
