/*
 * Moves the camera vertically with the Vertical input axis. The target height is clamped to
 * 0..1000, and the position eases toward it every frame.
 */
using UnityEngine;

public class TowerCam : MonoBehaviour
{
	public float speed;

	public float adjustSpeed;

	private float yGoal;

	private float smoothY;

	private void Update()
	{
		yGoal = Mathf.Clamp(yGoal + Input.GetAxis("Vertical") * Time.deltaTime * speed, 0f, 1000f);
		smoothY = Mathf.Lerp(smoothY, yGoal, Time.deltaTime * adjustSpeed);
		base.transform.position = Vector3.up * smoothY;
	}
}
