/*
 * Supplies the parent VerticalSwipeCam with a progress value shaped by accelCurve; the Space key
 * toggles the movement for testing.
 */
using UnityEngine;

public class CinematicMove : MonoBehaviour
{
	public float speed;
	public AnimationCurve accelCurve;

	bool moving;
	float lerp;

	bool startingAtTop;

	/// <summary>
	/// Registers itself on the parent's VerticalSwipeCam, which must exist.
	/// </summary>
	void Awake() {
		var vertCam = transform.parent.GetComponent<VerticalSwipeCam>();
		vertCam.cimematicMove = this;
		startingAtTop = vertCam.startingAtTop;
		lerp = startingAtTop ? 1 : 0;
	}

	public float GetLerp() {
		// testing
		if (Input.GetKeyDown(KeyCode.Space)) {
			moving = !moving;
			if (!moving)
			{
				lerp = startingAtTop ? 1 : 0;
			}
		}

		if (moving) {
			// Advances only when GetLerp is called. Called once per frame at speed 0.5, it covers
			// the full 0 to 1 range in 2 seconds.
			lerp += Time.deltaTime * speed * (startingAtTop ? -1 : 1);
		}

		return accelCurve.Evaluate(lerp);
	}
}
