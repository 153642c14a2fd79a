using System.Collections;
using TMPro;
using UnityEngine;

public class ChapterTextAnim : QuameVioSingleton<ChapterTextAnim>
{
	public static bool Animating;

	public GameObject screen;
	public ChapterText chapterText;

	public static void ShowText(string xmlKey, System.Action onDone)
	{
		Inst.StartCoroutine(Inst.TextAnim(xmlKey, onDone));
	}

	IEnumerator TextAnim(string xmlKey, System.Action onDone)
	{
		Animating = true;
		screen.SetActive(true);

		// a fresh ChapterText types the text, fades it after the tap and then shows its year object
		ChapterText text = Instantiate(chapterText, screen.transform);
		text.GetComponent<TextMeshPro>().text = XmlRead.GetText(xmlKey);
		text.gameObject.SetActive(true);

		while (!text.year.activeSelf)
		{
			yield return null;
		}

		Destroy(text.gameObject);
		screen.SetActive(false);
		Animating = false;
		onDone();
	}
}
