/*
 * Rotates around world up by horizontal mouse motion while dragged.
 */
using UnityEngine;

public class RotateDoor : MonoBehaviour {
	public float rotSpeed;
	public float min;
	public float max;
	
	void OnMouseDrag() {
		float rotY = Input.GetAxis("Mouse X")*rotSpeed*Mathf.Deg2Rad;
		transform.RotateAround(Vector3.up, rotY);
	}
}
