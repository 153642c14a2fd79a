/*
 * Runs a closing screen. Start fades in every non-null text over about one second, shows firstText
 * and has lostTime display the minutes played. Six seconds later, Wait starts ShowLinks, which
 * after two more seconds fades the texts out and activates buttons. Wait sets isTheEnd and clears
 * it again in the same step.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndSequence2 : MonoBehaviour
{
	public GameObject firstText;
	public TextMeshPro[] textMeshPro;

	[Space(10)]
	public TimeYouLost lostTime;

	public GameObject buttons;

	bool isTheEnd;

	void Start()
	{
		StartCoroutine (StartFade());
		firstText.SetActive(true);
		lostTime.ShowMinutes ();
		StartCoroutine (Wait(6));
	}

	void Update()
	{
		if (isTheEnd)
		{
			StartCoroutine (Wait(1));
		}
	}

	IEnumerator StartFade()
	{
		float lerp = 0;
		while (lerp < 1)
		{
			lerp += Time.deltaTime;
			for (int i = 0; i < textMeshPro.Length; i++)
			{
				// Null entries are skipped, so empty slots in the array are allowed.
				if (textMeshPro[i] != null)
				{
					textMeshPro[i].color = Color.white.A(Mathf.SmoothStep(0, 1, lerp));
				}
			}
			yield return null;
		}
	}

	IEnumerator Fade()
	{
		float lerp = 0;
		while (lerp < 1)
		{
			lerp += Time.deltaTime;
			for (int i = 0; i < textMeshPro.Length; i++)
			{
				if (textMeshPro[i] != null)
				{
					textMeshPro[i].color = Color.white.A(Mathf.SmoothStep(1, 0, lerp));
				}
			}
			yield return null;
		}
	}

	IEnumerator Wait(int waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		isTheEnd = true;

		if (isTheEnd)
		{
			StartCoroutine (ShowLinks());
			isTheEnd = false;
		}

	}

	IEnumerator ShowLinks()
	{

		yield return new WaitForSeconds (2);
		StartCoroutine (Fade ());
		buttons.SetActive (true);
	}
}
