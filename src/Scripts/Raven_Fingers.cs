/*
 * Fans the finger transforms and feather transforms apart by spread (0 to 1), and also runs in
 * edit mode. Each item also gets a Perlin-noise wobble about x scaled by random. An extra feather
 * slides between two local points as the wing opens.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Raven_Fingers : MonoBehaviour
{
	public Transform[] fingers;
	[Range(0f, 1f)]
	public float spread;
	public float spreadAmount;
	[HideInInspector]
	public float random;

	[Space(10)]
	public Transform[] feathers;
	public float[] closedAngles;

	[Space(10)]
	public Transform extraFeather;
	public Vector2 extraA;
	public Vector2 extraB;

	private void Update()
	{
		for (int i = 0; i < fingers.Length; i++)
		{
			float lerpPos = Mathf.InverseLerp(0f, fingers.Length, i + 1);
			// This reduces to 2 x spread x spreadAmount x (i + 1) / n; with four fingers, a spread
			// of 1 and a spreadAmount of 10, the angles are 5, 10, 15 and 20.
			float zAng = spread * spreadAmount * (Mathf.Lerp(-1f, 1f, lerpPos) + 1f);
			// The index offset keeps each finger on a different part of the noise; a noise value
			// of 0 to 1 becomes -0.5 to 1.5 before scaling.
			float yAng = ((Mathf.PerlinNoise(Time.realtimeSinceStartup + (i * 355.54f), 0.325f) * 2f) - 0.5f) * random * spreadAmount;
			fingers[i].localEulerAngles = new Vector3(yAng, 0f, zAng);
		}

		for (int i = 0; i < feathers.Length; i++)
		{
			float yAng = ((Mathf.PerlinNoise(Time.realtimeSinceStartup + (i * 355.54f), 0.325f) * 2f) - 0.5f) * random * spreadAmount;
			// closedAngles needs at least as many entries as feathers; each feather goes from its
			// closed angle at spread 0 to 0 at spread 1.
			feathers[i].localEulerAngles = new Vector3(yAng, 0f, Mathf.Lerp(closedAngles[i], 0f, spread));
		}

		extraFeather.localPosition = Vector2.Lerp(extraA, extraB, spread);
	}
}
