/*
 * Spreads the throat feathers as the head tilts or the beak opens, taking whichever of the two
 * gives the larger amount. Each feather interpolates its z angle between its two angles by that
 * amount.
 */
using System;
using UnityEngine;

public class Raven_Throat : MonoBehaviour
{
	[Serializable]
	public class ThroatFeather
	{
		public Transform transform;
		public Vector2 angles;

		public void SetFeather(float lerp)
		{
			transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.LerpAngle(angles.x, angles.y, lerp));
		}
	}

	public Transform head;
	[Space(10)]
	public ThroatFeather[] feathers;
	public float maxAngle;
	public float downMulti;

	[Space(10)]
	public Transform beakControll;

	public void LateUpdate()
	{
		// Shifts the head angle by 30 and wraps it to signed; a head z of 300 gives -30, and with
		// a maxAngle of 60 that gives 0.5.
		float angle = head.localEulerAngles.z + 30f;
		if (angle > 180f) angle = -(360f - angle);
		// Only positive tilts are scaled by downMulti.
		if (angle > 0f) angle *= downMulti;
		float lerp = Mathf.InverseLerp(0f, maxAngle, Mathf.Abs(angle));

		// A beak opened to 40 degrees gives 0.5.
		float beakLerp = (beakControll.localEulerAngles.z / 40f) * 0.5f;

		float featherLerp = Mathf.Max(lerp, beakLerp);

		for (int i = 0; i < feathers.Length; i++)
		{
			feathers[i].SetFeather(featherLerp);
		}
	}
}
