/*
 * Counts AddInt calls. While the count is exactly 2, Update starts a coroutine each frame that
 * enables the title text's AnimateTitleText after 2.5 seconds.
 */
using System.Collections;
using UnityEngine;
public class SMTextManager : MonoBehaviour
{
	int allText = 0;
	public GameObject fText;

	void Update()
	{
		if (allText == 2)
		{
			StartCoroutine(StartAnimating());
		}
	}

	public void AddInt()
	{
		allText++;
	}

	IEnumerator StartAnimating()
	{
		yield return new WaitForSeconds(2.50f);
		fText.GetComponent<AnimateTitleText>().enabled = true;
	}
}
