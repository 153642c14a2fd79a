/*
 * Eases the object back and forth along Z between range.x and range.y, stepping by speed each
 * frame.
 */
using UnityEngine;
public class camtest : MonoBehaviour {

	public Vector2 range;
	public float speed;

	float t = 0;

	void Update ()
	{
		t += speed;
		transform.position = new Vector3(0, 0, Mathf.SmoothStep(range.x, range.y, Mathf.PingPong(t, 1)));
	}
}
