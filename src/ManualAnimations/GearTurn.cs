/*
 * Spins the object about its local Z axis while enabled; the angle in degrees grows by elapsed
 * time times speed times multi.
 */
using UnityEngine;

public class GearTurn : MonoBehaviour, IMechAnim
{
	public float speed;

	private float time;
	private bool activeAnim;

	[HideInInspector]
	public float multi = 1;

	private void Update()
	{
		if (!activeAnim) return;
		time += Time.deltaTime * speed * multi;
		transform.localRotation = Quaternion.AngleAxis(time, Vector3.forward);
	}

	public void EnableAnim(bool active)
	{
		activeAnim = active;
		time = 0;
	}
}
