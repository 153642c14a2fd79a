/*
 * Rocks a set of transforms about Z, each part following its own sine wave on one shared clock.
 */
using UnityEngine;
using System;
public class MachineAnim : MonoBehaviour
{
	public float multi;
	public float animSpeed;
	[SpaceAttribute(10)]
	public AnimPart[] parts;

	[Serializable]
	public class AnimPart
	{
		public Transform trans;
		public float offset;
		public float speed = 1;
		public float amount = 1;
		public float hardness = 1;

		public void SetTime(float time)
		{
			float value = Mathf.Sin(offset + time * speed);
			// hardness reshapes the sine: at 1 the value is unchanged, and higher values push it
			// toward ±1 so the swing lingers at its ends, e.g. 0.5 with hardness 2 gives 0.75.
			float hard = Mathf.Sign(value) * (1 - Mathf.Pow(1 - Mathf.Abs(value), hardness));
			trans.localRotation = Quaternion.AngleAxis(hard * amount, Vector3.forward);
		}
	}

	float time;

	void Update()
	{
		time += Time.deltaTime * multi * animSpeed;
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].SetTime(time);
		}
	}
}
