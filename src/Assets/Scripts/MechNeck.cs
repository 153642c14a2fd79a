/*
 * While the animation is active, a coroutine keeps easing the neck's Z angle to a random target in
 * moveRange and then waits 0.5 to 4 seconds before the next move; Update applies that angle. Every
 * frame, active or not, Update also maps the current angle through angleRange to rotate the throat
 * and hinge. OnEnable restarts the coroutine if the animation was left active.
 */
using System.Collections;
using UnityEngine;
public class MechNeck : MonoBehaviour, IMechAnim
{
	public Vector2 moveRange;
	[SpaceAttribute(10)]
	public Vector2 angleRange;
	public Transform throat;
	public Transform hinge;
	[SpaceAttribute(10)]
	public Vector2 throatRange;
	public Vector2 hingeRange;

	float current = 0;
	bool activeAnim = false;
	
	float Angle
	{
		get
		{
			float angle = transform.localEulerAngles.z;
			if (angle > 180)
			{
				// Converts Unity's 0–360 reading to a signed angle, e.g. 350 becomes -10, so it
				// can ease toward the signed moveRange targets.
				angle = -(360 - angle);
			}
			return angle;
		}
	}

	void OnEnable()
	{
		if (activeAnim)
		{
			StartCoroutine(NeckAnim());
		}
	}

	IEnumerator NeckAnim()
	{
		float t = 0;
		while (activeAnim)
		{
			t = Mathf.Repeat(t, 1);
			float start = Angle;
			float end = Random.Range(moveRange.x, moveRange.y);

			while (t < 1 && activeAnim)
			{
				t += Time.deltaTime * 4;
				// current holds the eased angle; Update writes it to the transform.
				current = Mathf.SmoothStep(start, end, t);
				yield return null;
			}

			float length = Random.Range(0.5f, 4);
			t = 0;
			while (t < length && activeAnim)
			{
				t += Time.deltaTime;
				yield return null;
			}
		}
	}

	void Update()
	{
		if (activeAnim)
		{
			transform.localRotation = Quaternion.AngleAxis(current, Vector3.forward);
		}

		// InverseLerp clamps, so angles outside angleRange hold the throat and hinge at their end
		// rotations.
		float lerp = Mathf.InverseLerp(angleRange.x, angleRange.y, current);
		throat.localRotation = Quaternion.AngleAxis(Mathf.Lerp(throatRange.x, throatRange.y, lerp), Vector3.forward);
		hinge.localRotation = Quaternion.AngleAxis(Mathf.Lerp(hingeRange.x, hingeRange.y, lerp), Vector3.forward);
	}

	public void EnableAnim(bool active)
	{
		activeAnim = active;
		StartCoroutine(NeckAnim());
	}
}
