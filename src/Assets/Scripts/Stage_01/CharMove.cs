/*
 * Moves the character on the ground plane from the Vertical and Horizontal axes, relative to the
 * camera's view, and turns it toward the direction of travel.
 */
using UnityEngine;

public class CharMove : MonoBehaviour
{
	public float speed;

	public float turnSpeed;
	public float turnMin;

	private void Update()
	{
		// The camera's forward and right axes are flattened onto the ground and normalized, so
		// camera pitch does not change the speed.
		var forward = Vector3.ProjectOnPlane(Camera.main.transform.forward, Vector3.up).normalized;
		var right = Vector3.ProjectOnPlane(Camera.main.transform.right, Vector3.up).normalized;

		var mov = forward * Input.GetAxis("Vertical") + right * Input.GetAxis("Horizontal");
		transform.position += mov * speed * Time.deltaTime;

		// Below turnMin the facing is kept, which also keeps LookRotation from getting a zero
		// vector when there is no input.
		if (mov.magnitude < turnMin)
		{
			return;
		}

		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(mov, Vector3.up), Time.deltaTime * turnSpeed);

	}
}
