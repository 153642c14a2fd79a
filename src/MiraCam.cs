/*
 * Third-person camera rig. Each LateUpdate the pivot eases toward the target and turns toward a
 * smoothed forward direction, and the child camera slides along its local Z between two zoom
 * distances. Space toggles between following the target's facing and manual aiming with Y and X,
 * and Z toggles the zoom.
 */
using UnityEngine;

public class MiraCam : MonoBehaviour
{
	public Transform target;

	[Space(height = 10)]
	public Transform focus;

	[Space(height = 10)]
	public Transform cam;

	[Space(height = 10)]
	public float followSpeed;

	public float turnSpeed;
	public float aimSpeed;
	public Vector3 targetForward;
	public bool ownAim;

	private float currentZoom;
	private bool zoomed;

	private float zoomGoal
	{
		get
		{
			if (zoomed)
			{
				return -6;
			}
			else
			{
				return -17.76f;
			}
		}
	}

	private void Start()
	{
		targetForward = target.forward;
		currentZoom = cam.localPosition.z;
	}

	private void LateUpdate()
	{
		// Move new pivot towards the player.
		transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * followSpeed);

		//if own aim is enabled, it won't follow the target
		if (Input.GetKeyDown(KeyCode.Space))
		{
			ownAim = !ownAim;
		}

		if (!ownAim)
		{
			targetForward = Vector3.Lerp(targetForward, target.forward, Time.deltaTime * aimSpeed).normalized;
		}
		else
		{
			float rotation = 0;
			if (Input.GetKey(KeyCode.Y))
			{
				rotation += Time.deltaTime * aimSpeed;
			}
			if (Input.GetKey(KeyCode.X))
			{
				rotation -= Time.deltaTime * aimSpeed;
			}
			targetForward = Quaternion.AngleAxis(rotation, Vector3.up) * targetForward;
		}


		// RotateTowards caps the step at turnSpeed degrees, and Slerp then smooths it further by
		// deltaTime times turnSpeed.
		Quaternion toRotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetForward, Vector3.up), turnSpeed);

		transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, Time.deltaTime * turnSpeed);

		//zoom
		if (Input.GetKeyDown(KeyCode.Z)) zoomed = !zoomed;
		// The zoom eases about five times per second toward -6 when zoomed or -17.76 otherwise.
		currentZoom = Mathf.Lerp(currentZoom, zoomGoal, Time.deltaTime * 5);
		cam.localPosition = Vector3.forward * currentZoom;
	}
}
