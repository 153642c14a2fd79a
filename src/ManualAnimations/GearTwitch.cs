/*
 * Rocks the object about its local Z axis while enabled. It follows a ping-pong between -1 and 1
 * with a two-second period, eases it, and scales it by range and by a value that slowly tracks
 * multi, then adds angleOffset.
 */
using UnityEngine;

public class GearTwitch : MonoBehaviour, IMechAnim
{
	public float range;
	public float offset;
	public float angleOffset;

	[Space(height = 10)]
	public bool smooth;

	private float time;
	private float currentMulti;
	private bool activeAnim;

	[HideInInspector]
	public float multi = 1;

	private void Awake()
	{
		currentMulti = multi;
	}

	private void Update()
	{
		if (!activeAnim) return;
		time += Time.deltaTime;

		float pLerp = Mathf.Lerp(-1, 1, Mathf.PingPong(time + offset, 1));
		// Smooth eases out so the swing lingers at the ends, while squaring lingers near zero;
		// Sign keeps the direction, e.g. -0.5 gives -0.75 smooth or -0.25 otherwise.
		if (smooth)
			pLerp = (1 - Mathf.Pow(1 - Mathf.Abs(pLerp), 2)) * Mathf.Sign(pLerp);
		else
			pLerp = Mathf.Pow(Mathf.Abs(pLerp), 2) * Mathf.Sign(pLerp);

		currentMulti = Mathf.Lerp(currentMulti, multi, Time.deltaTime);

		transform.localRotation = Quaternion.AngleAxis(pLerp * range * currentMulti + angleOffset, Vector3.forward);
	}

	public void EnableAnim(bool active)
	{
		activeAnim = active;
		time = 0;
	}
}
