/*
 * Poses the raven's bones each frame from three 0..1 weights, layered in the order flying,
 * landing, picking, so each later weight overrides the earlier ones. Setting IsFlying eases flying
 * to 1 or 0 over 1/easeSpeed seconds. On touchdown it also swings landing up and back to 0. The
 * flap phase advances only in proportion to flying, and the wing fingers spread by the larger of
 * flying and landing.
 */
using System;
using System.Collections;
using UnityEngine;

// Blends the raven puppet between its idle, flight, landing and pick poses; the wings flap in flight
public class RavenAnim : MonoBehaviour
{
	[Serializable]
	public class BonePose
	{
		public Transform bone;
		public float idle;
		public float flight;
		public float flap;
		public float land;
		public float pick;

		public void Set(float flying, float landing, float picking, float flapSin)
		{
			float angle = Mathf.Lerp(idle, flight + flap * flapSin, flying);
			angle = Mathf.Lerp(angle, land, landing);
			angle = Mathf.Lerp(angle, pick, picking);
			bone.localRotation = Quaternion.Euler(0f, 0f, angle);
		}
	}

	[Range(0f, 1f)]
	public float flying;
	[Range(0f, 1f)]
	public float landing;
	[Range(0f, 1f)]
	public float picking;

	[Space(10)]
	public BonePose[] bones;
	public Raven_Fingers[] wingFingers;

	[Space(10)]
	public float flapSpeed;
	public float easeSpeed = 2f;

	float flapTime;
	bool isFlying;
	int call;

	public bool IsFlying
	{
		get { return isFlying; }
		set
		{
			if (isFlying == value)
				return;

			isFlying = value;
			StartCoroutine(EaseFlying(value ? 1f : 0f));
		}
	}

	IEnumerator EaseFlying(float goal)
	{
		call++;
		// A newer ease raises call, which ends this loop at its next check.
		int thisCall = call;

		float start = flying;
		float time = 0f;

		while (time < 1f && thisCall == call)
		{
			time += Time.deltaTime * easeSpeed;

			flying = Mathf.SmoothStep(start, goal, time);

			// touching down: the legs reach forward on the way
			if (goal == 0f)
				landing = Mathf.Sin(Mathf.Clamp01(time) * Mathf.PI);
			else
				landing = Mathf.Min(landing, 1f - Mathf.Clamp01(time));

			yield return null;
		}
	}

	void Update()
	{
		flapTime += Time.deltaTime * flapSpeed * flying;
		float flapSin = Mathf.Sin(flapTime);

		for (int i = 0; i < bones.Length; i++)
		{
			bones[i].Set(flying, landing, picking, flapSin);
		}

		for (int i = 0; i < wingFingers.Length; i++)
		{
			wingFingers[i].spread = Mathf.Max(flying, landing);
		}
	}
}
