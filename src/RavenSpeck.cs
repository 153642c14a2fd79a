/*
 * One particle of the raven's dissolve, built around an existing sprite renderer. It records its
 * position relative to the renderer it was sampled from and starts hidden. Spawn turns that
 * position back into world space, aims at a goal and randomizes the speeds. SetRavenLerps then
 * places, fades, spins and scales the particle from static curves, which SetCurves must set first.
 */
using UnityEngine;

[System.Serializable]
public class RavenSpeck
{
	public Transform transform;
	public Transform parent;

	public SpriteRenderer renderer;
	public SpriteRenderer parentRenderer;

	public GameObject gameObject;

	public float spin;
	public Quaternion startRot;

	public Vector3 startPos;
	public Vector3 localPos;

	private const float maxSize = 1.25f;

	public Color color;

	public Vector3 dir;
	public Vector3 sinDir;

	public float moveSpeed;
	public float fadeSpeed;
	public float scaleSpeed;

	private static AnimationCurve moveCurve;

	private static AnimationCurve sizeCurve;

	private static AnimationCurve alphaCurve;

	public RavenSpeck(SpriteRenderer renderer, Color color, SpriteRenderer parentRenderer)
	{
		this.renderer = renderer;
		parent = parentRenderer.transform;
		this.parentRenderer = parentRenderer;
		transform = renderer.transform;
		gameObject = transform.gameObject;

		// The position is stored in the parent's local space so that Spawn can recompute the start
		// point after the parent has moved.
		localPos = parent.InverseTransformPoint(transform.position);
		this.color = color;

		Randomize();

		transform.localRotation = startRot =
			Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward);
		renderer.color = new Color(color.r, color.g, color.b, 0);
		SetActive(false);
	}

	public static void SetCurves(AnimationCurve moveCurve,
		AnimationCurve sizeCurve, AnimationCurve alphaCurve)
	{
		RavenSpeck.moveCurve = moveCurve;
		RavenSpeck.sizeCurve = sizeCurve;
		RavenSpeck.alphaCurve = alphaCurve;
	}

	private void Randomize()
	{
		spin = Random.Range(60f, 200f) * (Random.Range(0, 2) == 0 ? -1 : 1);
		fadeSpeed = Random.Range(0.6f, 2);
		scaleSpeed = Random.Range(0.5f, 1.5f);
		moveSpeed = Random.Range(0.25f, 1.5f);
		// The fade speed is capped at the move speed, so the fade never runs ahead of the
		// movement.
		fadeSpeed = Mathf.Min(moveSpeed, fadeSpeed);
		renderer.color = new Color(color.r, color.g, color.b, 0);
		renderer.sortingOrder = parentRenderer.sortingOrder + 100;
		sinDir = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) *
			Vector3.up * Random.Range(0.1f, 1f);
	}

	public void SetRavenLerps(float lerp)
	{
		float moveLerp = moveCurve.Evaluate(lerp * moveSpeed);
		// Cosine minus one gives a wobble along sinDir between 0 and -2 that is zero at the start,
		// e.g. moveLerp 0 gives 0.
		float sinLerp = Mathf.Cos(moveLerp * 12) - 1;
		float alphaLerp = alphaCurve.Evaluate(lerp * fadeSpeed);
		float scaleLerp = sizeCurve.Evaluate(lerp * scaleSpeed) * RavenSpeck.maxSize;

		renderer.color = color.SetA(alphaLerp);
		transform.position = startPos + dir * moveLerp + sinDir * sinLerp;

		transform.rotation = startRot * Quaternion.AngleAxis
			(spin * lerp, Vector3.forward);
		transform.localScale = Vector3.one * scaleLerp;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
		if (active) Randomize();
	}

	public void Spawn(Transform goal)
	{
		startPos = parent.TransformPoint(localPos);

		dir = goal.position - startPos;

		SetActive(true);
	}
}
