/*
 * Makes a stack of joints pulse along y. Their starting heights are recorded and logged. Every
 * frame each joint is then scaled by 1 + sin(time) * amount, so amount 0.2 swings the joints
 * between 0.8 and 1.2 times their start.
 */
using UnityEngine;

public class SlinkyTest : MonoBehaviour
{
	public Transform[] joints;

	private float[] yValues;

	[Range(0, 1)]
	public float amount;

	public float speed;

	private float time;

	private void Awake()
	{
		yValues = new float[joints.Length];

		for (int i = 0; i < joints.Length; i++)
		{
			yValues[i] = joints[i].localPosition.y;
		}
		for (int i = 0; i < joints.Length; i++)
		{
			Debug.Log(yValues[i]);
		}
	}

	private void Update()
	{
		time += Time.deltaTime * speed;
		var heart = 1 + Mathf.Sin(time) * amount;
		for (int i = 0; i < joints.Length; i++)
		{
			// Writes only a y component, so each joint's local x and z become zero.
			joints[i].localPosition = Vector3.up * yValues[i] * (heart);
		}
	}
}
