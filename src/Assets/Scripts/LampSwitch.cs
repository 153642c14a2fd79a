/*
 * Plays a one-shot tween that slides the object by moveDir from its Awake-time local position and
 * scales it from 1 to endScale.
 */
using UnityEngine;
using System.Collections;

public class LampSwitch : MonoBehaviour
{
	Vector3 startPos;
	public Vector3 moveDir;
	public float endScale;

	void Awake()
	{
		startPos = transform.localPosition;
	}

	public void SwitchIt()
	{
		StartCoroutine(SwitchingIt());
	}

	IEnumerator SwitchingIt()
	{
		float t = 0;
		while (t < 1)
		{
			// A rate of 5 finishes the SmoothStep ease in about 0.2 s.
			t += Time.deltaTime * 5;
			float lerp = Mathf.SmoothStep(0, 1, t);
			transform.localPosition = Vector3.Lerp(startPos, startPos + moveDir, lerp);
			transform.localScale = Vector3.one * Mathf.Lerp(1, endScale, lerp);
			yield return null;
		}
	}
}
