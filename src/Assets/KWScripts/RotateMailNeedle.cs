/*
 * Rotates a needle about z so it follows the pointer around the needle's screen position. Dragging
 * starts from a tap-start event on its own collider, and release snaps the needle to the nearest
 * 45 degrees. Each frame it also measures how far the drag turned the needle and feeds a smoothed
 * value to the drag_speed audio parameter.
 */
using System.Collections;
using UnityEngine;

public class RotateMailNeedle : MonoBehaviour
{
	private bool isActive;
	private Collider col;
	private float mousePos;
	private float ang;
	private float baseAngle;
	
	[Space(10)]
	public float smoothAngle;
	private float mapSpeed;

	private void OnEnable()
	{
		col = GetComponent<Collider>();

		Controll.onTappedCollider += Controll_onTappedCollider;
	}

	private void Controll_onTappedCollider(Collider collider, bool tapStart)
	{
		if (!tapStart || isActive) return;

		if (collider == col)
		{
            Singleton<AudioManager>.Instance.TriggerEvent("pb_metal_hands_start", gameObject);
			isActive = true;

			Vector3 screenSpace = Camera.main.WorldToScreenPoint(transform.position);
			screenSpace = Input.mousePosition - screenSpace;
			// baseAngle is the pointer's angle around the needle minus the needle's current
			// right-vector angle, so the grab offset is kept. Pointer at 90 degrees with right at
			// 0 gives 90, and moving the pointer to 135 then gives ang 45.
			baseAngle = Mathf.Atan2(screenSpace.y, screenSpace.x) * Mathf.Rad2Deg;
			baseAngle -= Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
		}
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	private void Update() {
		// Captured before the drag writes the rotation, so only the turn applied in this Update is
		// measured; the snap coroutine runs after Update and is not counted.
		Vector3 beginForward = transform.rotation * Vector3.up;

		if (isActive && Input.GetMouseButton(0)) {
			Vector3 screenSpace = Camera.main.WorldToScreenPoint(transform.position);
			screenSpace = Input.mousePosition - screenSpace;
			ang = Mathf.Atan2(screenSpace.y, screenSpace.x) * Mathf.Rad2Deg - baseAngle;
			transform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);
			mapSpeed = HelperFunctions.Map(smoothAngle, 0, 10, 0, 1);
			Singleton<AudioManager>.Instance.SetRTPC("drag_speed", mapSpeed, gameObject);
		}


		if (Input.GetMouseButtonUp(0) && isActive)
		{
            Singleton<AudioManager>.Instance.TriggerEvent("pb_metal_hands_stop", gameObject);
			isActive = false;
			StartCoroutine(SnapAnimation());
		}
		
		float angle = Quaternion.FromToRotation(beginForward, transform.rotation * Vector3.up).eulerAngles.z;

		// Euler angles are weird
		if (angle > 180) angle = 360 - angle;

		// The per-frame turn, folded into 0 to 180, is smoothed at rate 6 per second, so
		// smoothAngle trails the needle's speed. The audio parameter above reads the value from
		// the previous frame.
		smoothAngle = Mathf.Lerp(smoothAngle, Mathf.Abs(angle), Time.deltaTime * 6);
	}
		private static float SnapAngle(float snapThis, int divider)
	{
		float dividedAngle = 360f / divider;
		
		float snappedAngle = Mathf.Round(snapThis / dividedAngle) * dividedAngle;

		return snappedAngle;
	}

	private IEnumerator SnapAnimation()
	{
		float startAngle = ang;
		// Eight steps of 45 degrees: ang 100 gives 100/45 = 2.22, rounded to 2, so 90.
		float endAngle = SnapAngle(ang, 8);

		float lerp = 0;

		while (lerp < 1 && isActive == false)
		{
			// Lasts about 0.1 seconds, and a new grab stops it.
			lerp += Time.deltaTime * 10;

			ang = Mathf.Lerp(startAngle, endAngle, lerp);
			
			transform.localEulerAngles = (Vector3.forward * ang);
			
			yield return null;
		}
	}
}
