/*
 * Each frame copies the minute hand's world z angle to this cog and the negated angle to the
 * second cog, keeping the starting x and y.
 */
using UnityEngine;

public class RotateIntroCogwheels : MonoBehaviour {
	public GameObject minuteHand;
	public GameObject secondCog;
	float yRot;
	float xRot;
	void Start () {
		yRot = transform.rotation.eulerAngles.y;
		xRot = transform.rotation.eulerAngles.x;
	}

	void Update () {
		float rot =  minuteHand.transform.rotation.eulerAngles.z;
		transform.rotation = Quaternion.Euler(xRot,yRot,rot);
		secondCog.transform.rotation = Quaternion.Euler(xRot,yRot,-rot);
	}
}
