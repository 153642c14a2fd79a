/*
 * Measures the upper and lower leg lengths from the joint positions each time the component is
 * enabled, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Raven_Leg : MonoBehaviour
{
	public Transform upper;
	public Transform lower;
	public Transform foot;

	float upperLength;
	float lowerLength;

	private void OnEnable()
	{
		upperLength = Vector3.Distance(upper.position, lower.position);
		lowerLength = Vector3.Distance(lower.position, foot.position);
	}

	private void Update()
	{
	}
}
