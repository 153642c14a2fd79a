/*
 * Makes each tail transform copy mimicThis's local rotation and adds its own sine sway about z.
 */
using UnityEngine;

public class Raven_Tail : MonoBehaviour
{
	public Transform mimicThis;

	public Transform[] tails;
	float[] offsets;
	[Space(10)]
	public float speed;
	public float range;

	float animTime;

	private void OnEnable()
	{
		offsets = new float[tails.Length];
		for (int i = 0; i < tails.Length; i++)
		{
			// Phases are spread evenly over one cycle; four tails get 0, π/2, π and 3π/2. The
			// offsets are built only here, so tails must not change size after enabling.
			offsets[i] = Mathf.PI * 2f * ((float)i / tails.Length);
		}
		animTime = 0f;
	}

	private void Update()
	{
		animTime += Time.deltaTime * speed;
		for (int i = 0; i < tails.Length; i++)
		{
			// Adding 1 keeps the sway non-negative, from 0 to 2 x range degrees.
			float sin = ((Mathf.Sin(animTime + offsets[i]) + 1f) * range);
			tails[i].localRotation = mimicThis.localRotation * Quaternion.Euler(0f, 0f, sin);
		}
	}
}
