/*
 * Drag-to-turn wheel. A tap on its collider, reported by Controll.onTappedCollider, starts a drag.
 * While the mouse is held, vertical motion turns it about z and the trigger is shifted aside. On
 * release it snaps to the nearest of divider steps, or snaps then steps back one division if the
 * finger barely moved. Start places a solved wheel at solvedAngle and switches it off. LateUpdate
 * reports the angle to an optional SoundWheel.
 */
using UnityEngine;

public class RotateNameWheel : MonoBehaviour
{
	bool isActive;
	bool clickedOnce;
	public GameObject trigger;
	public float moveAngle;
	
	Vector3 fromAnchor;
    Vector3 toAnchor;

	Vector3 mouseDownPosition;
	Vector3 oldFingerPos;

	Vector3 triggerPos;
	float angle, offset;
	/// <summary>
	/// A drag across the full screen height turns -150°. For example, 540 px up on a 1080 px screen
	/// turns -75°.
	/// </summary>
	const float angleMulti = -150f;
	new Collider collider;
	new Collider col;
	public int divider;
	SoundWheel soundWheel;

	[Space(10)] public float solvedAngle;

	void Start()
	{
		// angle accumulates relative to this starting z rotation, so snapping works in steps from
		// the start pose.
		offset = transform.localEulerAngles.z;
		collider = GetComponent<Collider>();
		triggerPos = trigger.transform.position;
		if (WheelNameManager.IsSolved)
		{
			transform.localEulerAngles = Vector3.forward * SnapAngle(solvedAngle, divider);
			collider.enabled = false;
			enabled = false;
		}
	}

	void OnEnable()
	{
		col = GetComponent<Collider>();
		// Subscribing here and unsubscribing in OnDisable means a disabled wheel, including a
		// solved one switched off in Start, ignores taps.
		Controll.onTappedCollider += Controll_onTappedCollider;
		soundWheel = GetComponent<SoundWheel>();
	}

	private void Controll_onTappedCollider(Collider collider, bool tapStart)
	{
		if (tapStart && !isActive && collider == col && !WheelNameManager.IsSolved)
		{
			mouseDownPosition = Input.mousePosition;
			isActive = true;
			oldFingerPos = Input.mousePosition;
		}
	}

	void OnDisable()
	{
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	void Update()
	{
		if (Input.GetMouseButton(0) && isActive)
		{
			Vector3 currentFingerPos = Input.mousePosition;
			Vector3 moveDist = currentFingerPos - oldFingerPos;
			oldFingerPos = currentFingerPos;
			angle += moveDist.y * angleMulti / Screen.height;
			transform.localEulerAngles = Vector3.forward * (angle + offset);
			trigger.transform.position = triggerPos - Vector3.right * 2f;
		}
		if (Input.GetMouseButtonUp(0) && isActive)
		{
			isActive = false;
			trigger.transform.position = triggerPos;
			bool moved = Controll.FingerMoved(mouseDownPosition);
			// A drag only snaps, while a tap that did not move turns the wheel one step backwards.
			StartCoroutine(SnapAnimation(moved ? 0f : -360f / divider));
		}
	}

	private void LateUpdate()
	{
		if (!(soundWheel == null))
		{
			soundWheel.SetAngle(transform.localEulerAngles.z);
		}
	}

	private static float SnapAngle(float snapThis, int divider)
	{
		// Example: divider 8 gives 45° steps, so 100° rounds from 2.22 to 2 and becomes 90°.
		float snapVal = 360f / divider;
		return Mathf.Round(snapThis / snapVal) * snapVal;
	}

	private System.Collections.IEnumerator SnapAnimation(float addAngle)
	{
		float startAngle = angle;
		float endAngle = SnapAngle(angle, divider) + addAngle;
		float lerp = 0f;

		// Finishes in about 0.2 s. A new drag setting isActive stops it where it is.
		while (lerp < 1f && !isActive)
		{
			lerp += Time.deltaTime * 5f;
			angle = Mathf.Lerp(startAngle, endAngle, lerp);
			transform.localEulerAngles = Vector3.forward * (angle + offset);
			yield return null;
		}
	}

	public void DisableCol()
	{
		collider.enabled = false;
	}
}
