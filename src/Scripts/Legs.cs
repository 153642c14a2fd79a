/*
 * Poses two-segment legs each frame by solving the knee position from the hip-to-foot distance and
 * the two segment lengths. OnEnable must run first, because Setup caches each leg's segment
 * lengths from the segments' local z scale. LateUpdate first eases a signed angle between the
 * hip's forward axis and the feet target, turns the two foot aim transforms from it, and then
 * calls PoseLeg for the left leg and then the right. PoseLeg moves and rotates the upper and lower
 * segment transforms directly, centering each segment halfway along its bone.
 */
using System;
using UnityEngine;

public class Legs : MonoBehaviour
{
	[Serializable]
	public class LegTransforms
	{
		public Transform upperLeg;
		public Transform lowerLeg;

		[Space(5)]
		public Transform hipPoint;
		public Transform footPoint;

		[Space(5)]
		public bool left;

		/// <summary>
		/// Upper length in x and lower length in y, filled by Setup; PoseLeg relies on both being
		/// set.
		/// </summary>
		Vector2 lengths;
		const float legLean = 35f;

		[Space(10)]
		public bool debug;

		/// <summary>
		/// Mirrors the knee lean so that left and right knees tilt to opposite sides of the
		/// hip-to-foot line.
		/// </summary>
		float LegLean => left ? legLean : -legLean;

		public void Setup()
		{
			lengths = new Vector2(upperLeg.localScale.z, lowerLeg.localScale.z);
		}

		public void PoseLeg(Transform hip)
		{
			Vector3 hipToFoot = footPoint.position - hipPoint.position;
			Vector3 legLeanNormal = Quaternion.AngleAxis(LegLean, hipToFoot) * hip.up;

			float distance = hipToFoot.magnitude;
			// The hip angle of the triangle formed by the two segments and the hip-to-foot line,
			// or 0 when the foot is out of reach, which leaves the leg straight.
			float upperAngle = GetAngleFromCircleIntersection(lengths.x, lengths.y, distance);

			Vector3 bodyToFootNormal = Quaternion.FromToRotation(hip.forward, hipToFoot) * hip.right;
			// Bends the straight hip-to-foot direction by the hip angle in the plane of the leg,
			// then scales it to the upper length, which gives the hip-to-knee vector.
			Vector3 modHipToUpperLeg = Quaternion.AngleAxis(-upperAngle, bodyToFootNormal) * hipToFoot.normalized * lengths.x;
			modHipToUpperLeg = Quaternion.AngleAxis(LegLean, hipToFoot) * modHipToUpperLeg;

			Vector3 jointPos = hipPoint.position + modHipToUpperLeg;
			Vector3 newLowerHipFootVec = footPoint.position - jointPos;

			upperLeg.position = hipPoint.position + modHipToUpperLeg.normalized * 0.5f * lengths.x;
			upperLeg.rotation = Quaternion.LookRotation(modHipToUpperLeg, legLeanNormal);

			// Starts at the foot and steps back half a lower length toward the knee.
			lowerLeg.position = footPoint.position + newLowerHipFootVec.normalized * -0.5f * lengths.y;
			lowerLeg.rotation = Quaternion.LookRotation(newLowerHipFootVec, modHipToUpperLeg);
		}
	}

	public LegTransforms left;
	public LegTransforms right;

	[Space(20)]
	public Transform hip;
	public Transform feet;

	public Transform leftFootAim;
	public Transform rightFootAim;

	float angle;

	private void OnEnable()
	{
		left.Setup();
		right.Setup();
	}

	private void LateUpdate()
	{
		Vector3 hipToFoot = Vector3.ProjectOnPlane(feet.position - hip.position, hip.up);

		float side = Mathf.Sign(Vector3.Dot(hip.right, hipToFoot));
		// Mathf.Sign returns 1 for zero, so feet straight ahead count as the right side. Lerping
		// by deltaTime eases the angle toward its target, so the rate depends on frame time.
		angle = Mathf.Lerp(angle, Vector3.Angle(hip.forward, hipToFoot) * side, Time.deltaTime);

		// Foot aims turn against the hip angle at 0.55 of its size, with a 10 degree splay each
		// way; for an angle of 20 the left aim gets -21 and the right gets -1.
		leftFootAim.localEulerAngles = new Vector3(0f, 0f, (angle * -0.55f) - 10f);
		rightFootAim.localEulerAngles = new Vector3(0f, 0f, (angle * -0.55f) + 10f);

		left.PoseLeg(hip);
		right.PoseLeg(hip);
	}

	static float GetAngleFromCircleIntersection(float r1, float r2, float distance)
	{
		Vector2 c0 = Vector2.zero;
		Vector2 c1 = Vector2.right * distance;
		float signedDist = distance;

		// Returns 0 when the circles don't meet, meaning the foot is farther than both lengths
		// together or closer than their difference.
		if ((signedDist > r1 + r2) || (signedDist < Mathf.Abs(r1 - r2)))
		{
			return 0f;
		}

		// a is the distance from the hip to the chord joining both intersections; for r1 = r2 = 1
		// and distance 1, a = 0.5, h = 0.866, the intersection is (0.5, -0.866), and the returned
		// angle is 60.
		float a = (Mathf.Pow(r1, 2) - Mathf.Pow(r2, 2) + Mathf.Pow(signedDist, 2)) / (2 * signedDist);
		float h = Mathf.Sqrt((r1 * r1) - (a * a));

		Vector2 p2 = c0 + a * (c1 - c0) / signedDist;

		Vector2 i1 = new Vector2(
			p2.x + (h * (c1.y - c0.y)) / signedDist,
			p2.y - (h * (c1.x - c0.x)) / signedDist
		);

		return Vector2.Angle(c1, i1.normalized * signedDist);
	}
}
