/*
 * Swings the object back and forth between -range and +range degrees about axis, and replaces its
 * local rotation each frame.
 */
using UnityEngine;

public class AxisSway : MonoBehaviour
{
	public Vector3 axis;
	public float speed;
	public float range;

	private void Update()
	{
		// PingPong runs on real time, so the sway ignores time scale; one full back-and-forth
		// takes 2/speed seconds.
		transform.localRotation = Quaternion.AngleAxis(Mathf.SmoothStep(-range, range, Mathf.PingPong(Time.realtimeSinceStartup * speed, 1)), axis.normalized);
	}
}
