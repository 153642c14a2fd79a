/*
 * Counter-rotates a leg feather against how far its parent has turned from defaultAngle, and adds
 * a slight breathing squash; also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Raven_LegFeathers : MonoBehaviour
{
	public float defaultAngle;
	public float animOffset;

	private void LateUpdate()
	{
		float angle = Mathf.Repeat(transform.parent.localEulerAngles.z - defaultAngle, 360f);
		// Wraps the difference into -180 to 180, so a parent at 30 against a default of 0 turns
		// the feather by -10.5.
		if (angle > 180f) angle = -(360f - angle);
		transform.localEulerAngles = new Vector3(0f, 0f, angle * -0.35f);

		float scaleY = 1f + Mathf.Sin((Time.realtimeSinceStartup * 15f) + animOffset) * 0.01f;
		// X grows as Y shrinks, with a swing of about 1 percent, and animOffset puts each feather
		// out of phase with the others.
		float scaleX = 1f + (1f - scaleY);

		transform.localScale = new Vector3(scaleX, scaleY, 1f);
	}
}
