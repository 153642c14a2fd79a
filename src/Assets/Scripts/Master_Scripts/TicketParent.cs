/*
 * Keeps this object at the flattened position of mimicThis and copies its rotation, with offset
 * applied in the local frame and offset2 in the world frame.
 */
using UnityEngine;

public class TicketParent : MonoBehaviour
{
	public Vector3 offset;
	public Vector3 offset2;

	public Transform mimicThis;
	public MeshMatrix meshMatrix;

	private void LateUpdate()
	{
		transform.position = meshMatrix.ToFlatPos(mimicThis.position);
		transform.rotation = Quaternion.Euler(offset2) * (mimicThis.rotation * Quaternion.Euler(offset));
	}
}
