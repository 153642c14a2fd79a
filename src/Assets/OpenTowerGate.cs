/*
 * Opens a two-leaf gate by rotating the leaves in opposite directions around Y, disabling its own
 * collider and enabling towerCollider. Awake restores the open pose and the collider states from
 * the static WorldLampManager.GateOpened. OpenSesame animates the opening over timeToOpen seconds.
 */
using System.Collections;
using UnityEngine;

public class OpenTowerGate : MonoBehaviour
{
	public GameObject left;
	public GameObject right;
	public Collider towerCollider;
	public Collider myself;

	[Space(10)]
	public float timeToOpen;
	public float openAngle;

	void Awake()
	{
		towerCollider.enabled = WorldLampManager.GateOpened;

		// rotate to right angle
		if (WorldLampManager.GateOpened)
		{
			left.transform.localRotation = Quaternion.Euler(0, -openAngle, 0);
			right.transform.localRotation = Quaternion.Euler(0, openAngle, 0);
			myself.enabled = false;
		}
	}

	void Update()
	{
		if (Application.isEditor && Input.GetKeyDown(KeyCode.G))
		{
			StartCoroutine(OpenSesame());
		}
	}

	public IEnumerator OpenSesame()
	{
		Singleton<AudioManager>.Instance.TriggerEvent("door_metal_open", gameObject);
		myself.enabled = false;
		towerCollider.enabled = true;
		var time = 0f;
		// time is progress from 0 to 1; with timeToOpen 2, each frame adds deltaTime / 2, so the
		// gate opens in 2 seconds. Mathf.SmoothStep clamps the last overshooting step.
		while (time < 1f)
		{
			// timeToOpen -> time
			// 1f -> Time.deltaTime
			time += Time.deltaTime / timeToOpen;
			left.transform.localRotation = Quaternion.Euler(0, Mathf.SmoothStep(0f, -openAngle, time), 0);
			right.transform.localRotation = Quaternion.Euler(0, Mathf.SmoothStep(0f, openAngle, time), 0);
			yield return null;
		}
	}
}
