/*
 * Drives two camera moves as coroutines that write transform.localPosition every frame. The first
 * is a curve-driven pan from topPos down to bottomPos; it also shifts a particle material and
 * keeps CutScene.IsPlaying set until interactionStart. The second is a dive toward clockPos,
 * started through DiveIntoClock.
 */
using System.Collections;
using UnityEngine;

public class IntroCam : MonoBehaviour
{
	[Space(10)]
	public float panTime = 16;
	public float interactionStart = 14;
	public Vector3 topPos;
	public Vector3 bottomPos;
	public Vector3 clockPos;

	[Space(10)]
	public AnimationCurve pan;
	[Space(10)]
	public Material particleMat;
	public Vector2 offsetShift;

	private void OnEnable()
	{
		// Puts the camera at the end pose of the pan as soon as it is enabled.
		transform.localPosition = bottomPos;
	}

	private IEnumerator IntroAnim()
	{
		CutScene.IsPlaying = true;

		float time = 0;
		while (time < panTime)
		{
			time += Time.deltaTime;
			// A click jumps time to panTime, so this frame evaluates the curve at 1 and the loop
			// ends.
			if (Input.GetMouseButtonDown(0))
			{
				time = panTime;
			}
			var lerp = pan.Evaluate(time/panTime);

			transform.localPosition = Vector3.Lerp(topPos, bottomPos, lerp);

			particleMat.SetTextureOffset("_Area", new Vector2(Mathf.Lerp(offsetShift.x, offsetShift.y, lerp), 0));
			particleMat.SetFloat("_yVis", Mathf.Lerp(1, 0.45f, lerp));

			// Player input is released from interactionStart on, which can be before the pan
			// finishes: 14 of 16 seconds by default.
			if (time > interactionStart)
			{
				if (CutScene.IsPlaying)
				{
					CutScene.IsPlaying = false;
				}
			}

			yield return null;
		}

		// Writes the end pose with a blend of exactly 1, whatever value the curve has at its end.
		transform.localPosition = Vector3.Lerp(topPos, bottomPos, 1);
		particleMat.SetTextureOffset("_Area", new Vector2(Mathf.Lerp(offsetShift.x, offsetShift.y, 1), 0));
		particleMat.SetFloat("_yVis", Mathf.Lerp(1, 0.45f, 1));
	}

	public void DiveIntoClock(float duration)
	{
		StartCoroutine(ClockDive(duration));
	}

	private IEnumerator ClockDive(float duration)
	{
		Vector3 startPos = transform.localPosition;
		float lerp = 0;
		float lerpB = 0;
		// Two blends run at once. lerpB pulls the base toward bottomPos within about 0.67 seconds,
		// because SmoothStep clamps past 1, while lerp eases that base toward clockPos over
		// duration seconds.
		while (lerp < 1)
		{
			lerp += Time.deltaTime / duration;
			lerpB += Time.deltaTime * 1.5f;
			var pos = Vector3.Lerp(startPos, bottomPos, Mathf.SmoothStep(0, 1, lerpB));
			transform.localPosition = Vector3.Lerp(pos, clockPos, SineIn(lerp));
			yield return null;
		}
	}
	/// <summary>
	/// Squares its input for an ease-in: 0.5 gives 0.25.
	/// </summary>
	private static float SineIn(float lerp)
	{
		return Mathf.Pow(lerp, 2);
	}
}
