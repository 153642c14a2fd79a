/*
 * Lets the player twist a handle around its z axis by dragging from its collider, then snaps it to
 * the nearest 7.5 degree step on release. During a drag the handle is moved one unit lower in z
 * and turns to follow the pointer. Its start position is restored on release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rot : MonoBehaviour {
	float handleYpos;
	float handleXpos;
	float handleZpos;
	int settime;
	bool isActive;
	float angle;
	Collider collider;

	void Start () {
		handleYpos = transform.position.y;
		handleXpos = transform.position.x;
		handleZpos = transform.position.z;
		angle = transform.localEulerAngles.z;
		collider = GetComponent<Collider>();
	}

	void SetTime() {
		settime = 1;
	}

	void Update () {
		// Once SetTime has set settime to 1, no new drag can start.
		if(Input.GetMouseButtonDown(0) && !isActive && IveBeenTapped() && settime == 0){
			isActive = true;
		}
		if (isActive && Input.GetMouseButton(0)) {
			if (settime == 0) {
				transform.position = new Vector3(handleXpos,handleYpos,handleZpos-1f);
				Vector3 dir = Input.mousePosition;
				Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
				dir.x -= pos.x;
				dir.y -= pos.y;
				float ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				transform.rotation = Quaternion.Euler(new Vector3(0,0,ang-87));
			}
		}
		if(Input.GetMouseButtonUp(0) && isActive){
			transform.position = new Vector3(handleXpos,handleYpos,handleZpos);
			isActive = false;
			angle = transform.localEulerAngles.z;
			StartCoroutine(SnapAnimation());
		}
	}

	private bool IveBeenTapped() {
		RaycastHit hit = new RaycastHit();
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
		// Example with 48 segments: 100 / 7.5 = 13.33, which rounds to 13, giving 97.5.
		float snappedTo = Mathf.Round(snapThis / segment) * segment;
		return snappedTo;
	}

	IEnumerator SnapAnimation() {
		float startAngle = angle;
		float endAngle = SnapAngle(angle, 48);

		float lerp = 0;

		// The snap takes about a tenth of a second in total and stops early if a new drag begins.
		while (lerp < 1 && !isActive) {
			lerp += Time.deltaTime * 10;
			angle = Mathf.Lerp(startAngle, endAngle, lerp);
			transform.localEulerAngles = Vector3.forward * angle;
			yield return null;
		}
	}
}
