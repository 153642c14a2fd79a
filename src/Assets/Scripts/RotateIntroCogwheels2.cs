/*
 * Drives two cogs from the minute hand's local z angle, with this one turning along with it and
 * the second turning the opposite way.
 */
using UnityEngine;

public class RotateIntroCogwheels2 : MonoBehaviour {
	public GameObject minuteHand;
	public GameObject secondCog;

	void Update () {
		float rot =  minuteHand.transform.localRotation.eulerAngles.z;
		transform.localRotation = Quaternion.AngleAxis(rot,Vector3.forward);
		secondCog.transform.localRotation =  Quaternion.AngleAxis(-rot, Vector3.forward);
	}
}
