/*
 * Rocks this object about the Z axis by up to range degrees in either direction, with each
 * instance starting from its own random phase.
 */
using UnityEngine;

public class SwayingLantern : MonoBehaviour
{
	private float offset;

	public float multi;

	public float range;

	private void Awake()
	{
		offset = Random.Range(0f, 345f);
	}

	private void Update()
	{
		float t = Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.realtimeSinceStartup * 0.6f * multi + offset, 1f));
		// Blends 85 percent linear with 15 percent eased, so the swing slows slightly near both
		// ends.
		float sway = Mathf.Lerp(Mathf.SmoothStep(-1f, 1f, t), Mathf.Lerp(-1f, 1f, t), 0.85f);
		base.transform.rotation = Quaternion.AngleAxis(sway * range, Vector3.forward);
	}
}
