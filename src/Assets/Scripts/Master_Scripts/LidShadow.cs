/*
 * Makes a shadow follow the clock lid as it opens: the lid's y angle sets the shadow's z rotation,
 * and the shadow's x scale is squashed most at half open.
 */
using UnityEngine;

public class LidShadow : MonoBehaviour
{
	public Transform clockLid;
	public Vector2 angles;
	public float squash;

	private float scale;

	private void OnEnable()
	{
		scale = transform.localScale.x;
	}

	private void LateUpdate()
	{
		// Lid angles are read relative to 180 and clamped to 1..179 before being mapped to 0..1.
		var rot = Mathf.Clamp(clockLid.localEulerAngles.y - 180, 1, 179);
		var lerp = Mathf.InverseLerp(1, 179, rot);

		transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(angles.x, angles.y, lerp));

		// PingPong peaks at half open: a blend of 0.25 or 0.75 squashes by half as much as 0.5
		// does.
		var scaleLerp = Mathf.PingPong(lerp, 0.5f) * 2;
		transform.localScale = new Vector3(scale * Mathf.Lerp(1, squash, scaleLerp), scale, scale);
	}
}
