/*
 * Moves a set of transforms up or down in proportion to a lean angle between -1 and 1, and opens
 * an inner beak rotation with the same angle.
 */
using System;
using UnityEngine;

public class Raven_HeadLean : MonoBehaviour
{
	[Serializable]
	public class RelativePosTransform
	{
		public Transform transform;
		public float multi;
		[Range(-1f, 1f)]
		public float offset;

		public void Set(float angle, float angleMulti)
		{
			// Local y becomes (offset + angle) x multi x angleMulti; x and z are reset to zero.
			transform.localPosition = Vector3.up * (offset + angle) * multi * angleMulti;
		}
	}

	public RelativePosTransform[] posTransforms;

	[Space(10)]
	[Range(-1f, 1f)]
	public float angle;
	public float angleMulti;

	[Space(10)]
	public Transform innerBeak;
	public float innerAngle;

	private void Update()
	{
		for (int i = 0; i < posTransforms.Length; i++)
		{
			posTransforms[i].Set(angle, angleMulti);
		}

		// Maps angle -1 to 0 degrees and angle 1 to innerAngle, so an angle of 0 gives half of
		// innerAngle.
		innerBeak.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0f, innerAngle, Mathf.InverseLerp(-1f, 1f, angle)));
	}
}
