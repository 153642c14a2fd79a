/*
 * Turns a day wheel with vertical drags, snaps it to divider equal steps, and hides number labels
 * that face away from the viewer. A drag starts from the shared Controll tap event on this
 * collider. Update turns vertical pointer motion into rotation and snaps on release, and a plain
 * tap steps the wheel one slot. LateUpdate then passes the final angle to an attached SoundWheel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RotateDayWheel : MonoBehaviour {
	bool isActive;
	bool clickedOnce;
	public GameObject trigger;
	Vector3 mouseDownPosition;
	Vector3 oldFingerPos;
	Vector3 triggerPos;
	float angle;
	float offset;
	const float angleMulti = -150;
	Collider col;

	public int divider;
    SoundWheel soundWheel;

    [Space(10)]
    public float solvedAngle;

    [Space(10)]
    public Transform doorForward;
    public float visThreshold;

    readonly bool tick = true;

    TextMeshPro[] tmps;
    MeshRenderer[] tmpRs;

    void Awake() {
        col = GetComponent<Collider>();

        if (CalendarManager.Solved) {
            transform.localEulerAngles = new Vector3(0, 0, solvedAngle);
        }

        tmps = transform.GetComponentsInChildren<TextMeshPro>();
        tmpRs = new MeshRenderer[tmps.Length];
        for (int i=0; i<tmps.Length; i++) {
            tmpRs[i] = tmps[i].GetComponent<MeshRenderer>();
        }
    }

    void Start() {
        // Start runs after Awake, so a solved angle becomes the offset and angle counts from it.
        offset = transform.localEulerAngles.z;
        triggerPos = trigger.transform.position;
    }

    void OnEnable() {
		Controll.onTappedCollider += Controll_onTappedCollider;

        soundWheel = GetComponent<SoundWheel>();
	}

	void Controll_onTappedCollider (Collider collider, bool tapStart) {
		if (tapStart && !isActive && collider == col) {
			mouseDownPosition = Input.mousePosition;
			isActive = true;
			oldFingerPos = Input.mousePosition;
		}
	}

	void OnDisable() {
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	void Update () {
		if(Input.GetMouseButton(0) && isActive){
            var mouse = Input.mousePosition;
            var distance = mouse - oldFingerPos;
            oldFingerPos = mouse;

            // Upward motion raises the angle by 150 degrees per screen height. On a 1080 px
            // screen, a 108 px move adds 15 degrees.
            angle -= distance.y * angleMulti / Screen.height;

            transform.localEulerAngles = Vector3.forward * (angle + offset);
            trigger.transform.position = new Vector3(triggerPos.x, triggerPos.y, triggerPos.z - 2f);
		}

		if(Input.GetMouseButtonUp(0) && isActive){
			isActive = false;
			bool moved = Controll.FingerMoved(mouseDownPosition, 15);
			// If FingerMoved reports no movement beyond 15, the release counts as a tap and the
			// target shifts one extra step, which is -30 degrees when divider is 12. divider must
			// be nonzero.
			StartCoroutine(SnapAnimation(moved ? 0 : -360f / divider));
			trigger.transform.position = triggerPos;
		}

        Vector3 toEye = -doorForward.forward;
        Vector3 yAxis = doorForward.right;
        Vector3 pos = transform.position;
        // Each label stays visible only while one of its bound points, seen from the wheel centre
        // in the plane across doorForward.right, lies within visThreshold degrees of the direction
        // back toward the viewer.
        for (int i = 0; i < tmps.Length; i++) {
            // Skips labels destroyed since Awake.
            if (tmps[i] == null) continue;

            Vector3 max = tmps[i].transform.TransformPoint(tmps[i].mesh.bounds.max);
            Vector3 topRight = tmps[i].transform.TransformPoint(tmps[i].mesh.bounds.min);
            Vector3 bottomLeft = tmps[i].transform.TransformPoint(tmps[i].mesh.bounds.min);

            Vector3 toMax = Vector3.ProjectOnPlane(max - pos, yAxis).normalized;
            Vector3 toTr = Vector3.ProjectOnPlane(topRight - pos, yAxis).normalized;
            Vector3 toBl = Vector3.ProjectOnPlane(bottomLeft - pos, yAxis).normalized;

            float a = Vector3.Angle(toMax, toEye);
            float b = Vector3.Angle(toTr, toEye);
            float c = Vector3.Angle(toBl, toEye);

            tmpRs[i].enabled = Mathf.Min(a, b, c) < visThreshold;
        }
	}

    void LateUpdate() {
        // Runs after Update and the snap coroutine, so the sound gets this frame's final angle.
        if (soundWheel != null && tick) {
            soundWheel.SetAngle(transform.localEulerAngles.z);
        }
    }

	static float SnapAngle(float snapThis, int divider) {
		float segment = 360f / divider;
		float snappedTo = Mathf.Round(snapThis / segment) * segment;
		return snappedTo;
	}

	IEnumerator SnapAnimation(float addAngle) {
		float startAngle = angle;
		float endAngle = (SnapAngle(angle, divider)) + addAngle;

		float lerp = 0;

		while (lerp < 1 && !isActive) {
			lerp += Time.deltaTime * 5;
			angle = Mathf.Lerp(startAngle, endAngle, lerp);
			transform.localEulerAngles = Vector3.forward * (angle + offset);
			yield return null;
		}
	}
}
