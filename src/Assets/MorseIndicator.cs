/*
 * Animates one sprite symbol. Update keeps it drifting by Perlin noise around animPos. JustShow
 * and JustHide set it instantly. GrowAnim fades it in, holds it, then stretches it sideways.
 * FadeOut drops and fades it while setting CutScene.IsPlaying. The call counter makes GrowAnim
 * cancellable: StopGrow or a new GrowAnim increments it, and a running GrowAnim quits at its next
 * check. color is static and shared by every indicator.
 */
using System.Collections;
using UnityEngine;

public class MorseIndicator : MonoBehaviour
{
	/// <summary>
	/// Generation counter; a GrowAnim keeps running only while its captured value still matches.
	/// </summary>
	int call;

	public SpriteRenderer sR;
	public float shortTime, growTime, growScale, fadeTime;
	public static Color color;

	Vector3 pos;
	Vector3 animPos;
	float r;

	void Awake()
	{
		pos = animPos = transform.localPosition;
		// Random noise offset so indicators drift out of step with each other.
		r = Random.Range(0f, 5000f);
	}

	void Update()
	{
		// subtle unseen movement
		var t = r + Time.realtimeSinceStartup * 0.7f;
		// Noise in 0..1 is mapped to -1..1 and scaled by 0.075, so the drift stays within 0.075 on
		// each axis.
		transform.localPosition = animPos + new Vector3(Mathf.Lerp(-1, 1, Mathf.PerlinNoise(t + 0.754f, 0.654f)),
														Mathf.Lerp(-1, 1, Mathf.PerlinNoise(t + 856.754f, 97.654f))) * 0.075f;
	}

	public void JustShow(bool isLong)
	{
		sR.color = color.A(1);
		// A long symbol is shown already stretched to growScale width.
		sR.size = new Vector2(isLong ? growScale : 1, 1);
	}

	public void JustHide()
	{
		sR.color = color.A(0);
	}

	public IEnumerator GrowAnim()
	{
		animPos = pos;

		call++;
		var myCall = call;
		// t is not reset between fade-in and hold, so the hold ends at shortTime in total; with
		// fadeTime 0.2 and shortTime 0.5 the hold lasts 0.3 seconds.
		var t = 0f;
		var startFade = sR.color.a;
		// coming alive
		sR.size = Vector2.one;
		// Alpha goes from the current alpha to full, scaled by color.a, while scale grows from 0.5
		// to 1.
		while (t < fadeTime && myCall == call)
		{
			t += Time.deltaTime;
			var lerp = t * (1f / fadeTime);
			sR.transform.localScale = Vector3.one * Mathf.SmoothStep(0.5f, 1f, lerp);
			sR.color = color.A(color.a * Mathf.SmoothStep(startFade, 1f, lerp));
			yield return null;
		}

		if (myCall != call)
			yield break;

		// stay for a while
		while (t < shortTime && myCall == call)
		{
			t += Time.deltaTime;
			yield return null;
		}

		if (myCall != call)
			yield break;

		// grow sidewards then quickly back
		t = 0f;
		while (t < growTime && myCall == call)
		{
			t += Time.deltaTime;
			var lerp = t * (1f / growTime);
			sR.size = new Vector2(Mathf.SmoothStep(1f, growScale, lerp), 1f);
			yield return null;
		}

		// at this point there was a cancel so we unfold
		if (t > 0f && t < growTime && myCall != call)
		{
			while (t > 0f)
			{
				// Shrinks back at half speed from wherever the stretch stopped; this loop ignores
				// call, so a further cancel cannot stop it.
				t -= Time.deltaTime * 0.5f;
				var lerp = t * (1f / growTime);
				sR.size = new Vector2(Mathf.SmoothStep(1f, growScale, lerp), 1f);
				yield return null;
			}
		}
	}

	public void StopGrow()
	{
		call++;
	}

	/// <summary>
	/// offset × 0.053 seconds staggers the fades; offset 10 starts after 0.53 seconds.
	/// </summary>
	public IEnumerator FadeOut(int offset)
	{
		// estimate
		yield return new WaitForSeconds(offset * 0.053f);

		if (!CutScene.IsPlaying)
			CutScene.IsPlaying = true;

		var t = 0f;
		var startFade = sR.color.a;
		// fade out and fall down
		while (t < fadeTime)
		{
			// The 0.4 factor makes the fade last 2.5 × fadeTime.
			t += Time.deltaTime * 0.4f;
			var lerp = t * (1f / fadeTime);
			sR.transform.localScale = Vector3.one * Mathf.SmoothStep(0.5f, 1f, 1f - lerp);
			sR.color = color.A(color.a * Mathf.SmoothStep(startFade, 0, lerp));
			// The fall is quadratic in progress and reaches 0.61 units down.
			animPos = pos + Vector3.down * lerp * lerp * 0.61f;
			yield return null;
		}

		// With several fades running, the first one to finish clears the flag.
		if (CutScene.IsPlaying)
			CutScene.IsPlaying = false;
	}
}
