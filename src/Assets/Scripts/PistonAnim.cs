/*
 * Solves a crank-and-slider linkage for a given wheel angle. The crank pin circles the wheel at
 * the radius measured in Awake, and the piston end stays on the wheel's horizontal line, one rod
 * length from the pin.
 */
using UnityEngine;
public class PistonAnim : MonoBehaviour
{
	public Transform wheel;
	[SpaceAttribute(10)]
	public Transform weelPoint;
	public Transform pistonPoint;
	[SpaceAttribute(10)]
	public Transform pistonSprite;
	public Transform barSprite;

	float pistonLength;
	float aDistance;
	float rad;

	public bool otherSide;

	void Awake()
	{
		aDistance = Vector3.Distance(wheel.position, weelPoint.position);
		pistonLength = Vector3.Distance(weelPoint.position, pistonPoint.position);
		SetAngle(0);
	}

	public void SetAngle(float angle)
	{
		// otherSide shifts the crank by 180°.
		rad = angle * Mathf.Deg2Rad + (otherSide ? Mathf.PI : 0);

		float wX = Mathf.Sin(rad) * aDistance;
		float wY = Mathf.Cos(rad) * aDistance;
		weelPoint.position = wheel.position + new Vector3(wX, wY);

		// The rod is the hypotenuse and the pin height is one leg, e.g. rod 5 and height 3 put the
		// piston 4 to the right of the pin.
		float pX = Mathf.Sqrt(pistonLength * pistonLength - Mathf.Abs(wY) * Mathf.Abs(wY));
		pistonPoint.position = new Vector3(weelPoint.position.x, wheel.position.y, wheel.position.z) + Vector3.right * pX;

		if (pistonSprite != null)
		{
			pistonSprite.position = weelPoint.position;
			pistonSprite.rotation = Quaternion.FromToRotation(Vector3.right, (pistonPoint.position - weelPoint.position).normalized);
		}

		if (barSprite != null)
		{
			barSprite.position = pistonPoint.position;
		}
	}
}
