/*
 * When Space is pressed, spins the clock's minute angle from startAngle plus seven full turns and
 * turns this object about Y to match. Speed falls linearly from turnSpeed at breakStartAngle to
 * zero at stopAngle, where the loop ends.
 */
using System.Collections;
using UnityEngine;

public class TrailerCam : MonoBehaviour
{
	public Clock clock;

	[Space(10f)]
	public float turnSpeed;

	public float startAngle;

	public float breakStartAngle;

	public float stopAngle;

	private int call;

	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			StartCoroutine(CamAnim());
		}
	}

	private IEnumerator CamAnim()
	{
		call++;
		// Each press bumps call, so any older animation still running leaves its loop.
		int myCall = call;
		clock.minuteAngle = startAngle + 2520f;
		while (myCall == call)
		{
			// Wraps the angle into 0..360 so it can be compared with breakStartAngle and
			// stopAngle.
			float angle = clock.minuteAngle - Mathf.Floor(clock.minuteAngle / 360f) * 360f;
			float speedLerp = Mathf.InverseLerp(breakStartAngle, stopAngle, angle);
			float speed = Mathf.Lerp(turnSpeed, 0f, speedLerp);
			clock.AddToMinuteAngle(speed * Time.deltaTime);
			base.transform.localEulerAngles = Vector3.up * clock.MinuteAngle;
			if (stopAngle - angle < 0.02f)
			{
				break;
			}
			yield return null;
		}
	}
}
