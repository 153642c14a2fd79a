/*
 * Lets the player spin a dial by dragging vertically after pressing on its own collider, which a
 * raycast from the main camera finds. On release it eases the dial to the nearest of ten 36-degree
 * steps. The angle field holds the unwrapped z rotation that both drag and snap write.
 */
using System.Collections;
using UnityEngine;

public class NumberWheel : MonoBehaviour
{
	private bool isActive = false;

	private float angle;

	private Vector3 oldFingerPos;
	
	private const float angleMulti = -150f;

	private Collider collider;
	
	private void Start()
	{
		angle = transform.localEulerAngles.z;

		collider = GetComponent<Collider>();
	}

	private void Update() {
		if (Input.GetMouseButtonDown(0) && isActive == false) {
			
			if (IveBeenTapped() == true) {
				isActive = true;
				oldFingerPos = Input.mousePosition;
			}
		}

		if (Input.GetMouseButton(0) && isActive == true) {
			var mousePos = Input.mousePosition;
			var deltaPos = mousePos - oldFingerPos;
			oldFingerPos = mousePos;

			// Moving the pointer up the full screen height adds 150 degrees; on a 1000 pixel
			// screen, a 100 pixel upward move adds 15.
			angle -= (deltaPos.y * angleMulti) / Screen.height;
			
			transform.localEulerAngles = Vector3.forward * angle;
		}

		if (Input.GetMouseButtonUp(0) && isActive == true) {
			isActive = false;

			StartCoroutine(SnapAnimation());
		}
	}
	
	private bool IveBeenTapped()
	{
		RaycastHit hit = new RaycastHit ();
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit) && hit.collider == collider ) { 
			return true;
		}
		else return false;
	}
	private float SnapAngle(float snapThis, int divider)
	{
		float dividedAngle = 360f / divider;
		
		// For divider 10 each step is 36 degrees: 50 gives 50/36 = 1.39, rounded to 1, so 36.
		float snappedAngle = Mathf.Round(snapThis / dividedAngle) * dividedAngle;

		return snappedAngle;
	}

	private IEnumerator SnapAnimation()
	{
		float startAngle = angle;
		float endAngle = SnapAngle(angle, 10);

		float lerp = 0;

		// Lasts about 0.2 seconds; grabbing the dial again sets isActive and stops the snap where
		// it is.
		while (lerp < 1 && isActive == false)
		{
			lerp += Time.deltaTime * 5;

			angle = Mathf.Lerp(startAngle, endAngle, lerp);
			
			transform.localEulerAngles = (Vector3.forward * angle);
			
			yield return null;
		}
	}

	public void DisableCol()
	{
		collider.enabled = false;
	}
}
