/*
 * Each LateUpdate, multiplies the eye and beak pose rotations and a fixed headAngle onto the
 * head's current local rotation, and the eye and beak neck rotations onto the neck. Because the
 * rotations are multiplied onto the current ones, they add up from frame to frame unless something
 * resets them before LateUpdate.
 */
using UnityEngine;

public class Raven_Head : MonoBehaviour
{
	public Transform head;
	public Transform neck;

	public float headAngle;

	private void LateUpdate()
	{
		head.transform.localRotation =
			(Raven_Eyes.readPose.HeadRot *
			Raven_Beak.readPose.HeadRot *
			Quaternion.Euler(0f, 0f, headAngle) *
			head.transform.localRotation);

		neck.transform.localRotation =
			(Raven_Eyes.readPose.NeckRot *
			Raven_Beak.readPose.NeckRot *
			neck.transform.localRotation);
	}
}
