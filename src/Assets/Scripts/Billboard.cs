using UnityEngine;

public class Billboard : MonoBehaviour {
	// All activated billboard will look at the main camera.
	private void LateUpdate()
	{
		// This runs in LateUpdate so the facing uses the camera's position after it has moved this
		// frame.
		transform.LookAt(Camera.main.transform.position, Vector3.up);
	}
}
