/*
 * Poses a beak from one openness value. At lerp 0 both jaws and both brows have zero rotation, and
 * at lerp 1 they reach their open angles in degrees about Z. The bottom jaw also slides from a's
 * local position to b's.
 */
using UnityEngine;

public class MechBeak : MonoBehaviour
{
	public Transform top;
	public Transform bottom;

	public Transform brow;
	public Transform brow2;

	[Space(height = 10)]
	public float openTop;

	[Space(height = 10)]
	public float openBottom;

	[Space(height = 10)]
	public float openBrow;

	[Space(height = 10)]
	public float openBrow2;

	[Space(height = 10)]
	public Transform a;

	[Space(height = 10)]
	public Transform b;

	public void Animate(float lerp)
	{
		top.localRotation = Quaternion.AngleAxis(openTop * lerp, Vector3.forward);
		bottom.localRotation = Quaternion.AngleAxis(openBottom * lerp, Vector3.forward);
		brow.localRotation = Quaternion.AngleAxis(openBrow * lerp, Vector3.forward);
		brow2.localRotation = Quaternion.AngleAxis(openBrow2 * lerp, Vector3.forward);
		bottom.localPosition = Vector3.Lerp(a.transform.localPosition, b.transform.localPosition, lerp);
	}
}
