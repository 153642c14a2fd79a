/*
 * Turns a wheel by dragging around its centre and snaps it to ten 36 degree positions on release.
 * While dragging, it disables the SwipeVertical component taken from swipeH and moves the trigger
 * object two units lower in z. Both are restored on release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateCalendarWheel : MonoBehaviour {
	public SwipeVertical swipeHolder;
	public GameObject swipeH;
	public GameObject trigger;
	float baseAngle;
	float ang;
	bool isActive;
	float triggerYpos;
	float triggerXpos;
	float triggerZpos;
	void Start () {
		// This overwrites any inspector value of swipeHolder with the component on swipeH, so
		// swipeH must hold one.
		swipeHolder = swipeH.GetComponent<SwipeVertical>();
		triggerXpos = trigger.transform.position.x;
		triggerYpos = trigger.transform.position.y;
		triggerZpos = trigger.transform.position.z;
	}

	void Update () {
		if(Input.GetMouseButtonDown(0) && !isActive && IveBeenTapped()){
			swipeHolder.enabled = false;
			isActive = true;
			Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
			dir = Input.mousePosition - dir;
			baseAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			// Keeps the angle between the pointer and the wheel's heading, so grabbing anywhere on
			// the wheel causes no jump.
			baseAngle -= Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
		}
		if (isActive && Input.GetMouseButton(0)) {
			Vector3 v3 = Camera.main.WorldToScreenPoint(transform.position);
			v3 = Input.mousePosition - v3;
			ang =  Mathf.Atan2(v3.y, v3.x)*Mathf.Rad2Deg - baseAngle;
			transform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);
			trigger.transform.position = new Vector3(triggerXpos,triggerYpos,triggerZpos-2);
		}
		if(Input.GetMouseButtonUp(0) && isActive){
			isActive = false;
			StartCoroutine(SnapAnimation());
			swipeHolder.enabled = true;
			trigger.transform.position = new Vector3(triggerXpos,triggerYpos,triggerZpos);
		}
	}
	
	private bool IveBeenTapped(){
		RaycastHit hit;
		hit = new RaycastHit();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(ray, out hit)){
			if (hit.collider == GetComponent<Collider>()) {
				return true;
			}
		}
		return false;
	}

	float SnapAngle(float snapThis, int divider) {
		float segment = 360f / divider;
		// With 10 segments of 36 degrees, -50 gives -1.39, which rounds to -1 and snaps to -36.
		float snappedTo = Mathf.Round(snapThis / segment) * segment;
		return snappedTo;
	}

	IEnumerator SnapAnimation() {
		float startAngle = ang;
		float endAngle = SnapAngle(ang, 10);

		float lerp = 0;

		// Lerp rises by ten times the frame time, so the snap ends in about 0.1 s unless a new
		// drag starts.
		while (lerp < 1 && !isActive) {
			lerp += Time.deltaTime * 10;
			ang = Mathf.Lerp(startAngle, endAngle, lerp);
			transform.localEulerAngles = Vector3.forward * ang;
			yield return null;
		}
	}
}
