/*
 * Spins the object around its local axis at speed degrees per second, adding to its rotation every
 * frame.
 */
using UnityEngine;

public class AxisRot : MonoBehaviour
{
	public Vector3 axis;
	public float speed;

	private void Update()
	{
		transform.localRotation *= Quaternion.AngleAxis(speed * Time.deltaTime, axis.normalized);
	}
}
