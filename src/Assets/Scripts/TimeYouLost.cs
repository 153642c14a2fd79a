/*
 * Writes TimeCounter's whole minutes played into the text on ShowMinutes and clears it on
 * RemoveMinutes. In the editor, pressing T logs the minutes.
 */
using UnityEngine;
using TMPro;

public class TimeYouLost : MonoBehaviour
{
	public TextMeshPro textMeshPro;

	public void ShowMinutes()
	{
		textMeshPro.text = TimeCounter.GetMinutes;
	}

	public void RemoveMinutes()
	{
		textMeshPro.text = string.Empty;
	}

	void Update()
	{
		if (Application.isEditor && Input.GetKeyDown(KeyCode.T))
		{
			Debug.Log("Minutes Played: " + TimeCounter.GetMinutes);
		}
	}
}
