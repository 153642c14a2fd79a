/*
 * Turns a drag on the minute hand into clock rotation. A tap start on the hand's collider turns
 * dragging on. Each frame the pointer is projected onto the hand's plane, and the clock is
 * advanced toward that point in whole-minute steps through Clock.AddToMinuteAngle.
 */
using UnityEngine;

public class ClockHandDrag : MonoBehaviour
{

    public Transform minuteHand;
    private Collider minuteCollider;
    private Clock clock;
	private bool draggingHand;
    private bool hasBeenTapped;
    private Vector3 dirGoal;

	private void OnEnable()
	{
		minuteCollider = minuteHand.gameObject.GetComponent<Collider>();
		clock = GetComponent<Clock>();
		hasBeenTapped = false;
		Controll.onTappedCollider += onTappedCollider;
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= onTappedCollider;
	}

	private void Update()
	{
		// Always follow finger
		if (draggingHand)
		{
			if (Input.GetMouseButtonUp(0))
			{
				draggingHand = false;
			}
			else
			{
				dirGoal = FingerDir;
			}
			
		}
		if(hasBeenTapped)
		{
		    // The sign is positive when the goal lies on the hand's right side, and negative
		    // otherwise.
		    float sign = Vector3.Dot(minuteHand.right, dirGoal) > 0 ? 1 : -1;
		    // Vector3.Angle is unsigned (0 to 180), so the sign above gives the direction.
		    // Example: a 20-degree gap becomes floor(20/6)*6 = 18, and a gap under 6 degrees adds
		    // nothing.
		    float angle = Vector3.Angle(dirGoal, minuteHand.up);

		    // Round down to a whole minute angle.
		    angle = Mathf.Floor(angle / 6.0f) * 6.0f * sign;

            clock.AddToMinuteAngle(angle);
		}
	}

	private void onTappedCollider(Collider collider, bool tapStart)
	{
		if (tapStart && collider == minuteCollider)
		{
			draggingHand = true;
			hasBeenTapped = true;
        }
	}

	private Vector3 FingerDir
	{
		get
		{
			var handPlane = new Plane(minuteHand.forward, minuteHand.position);

			var cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			float rayDistance;
			handPlane.Raycast(cameraRay, out rayDistance);

			var worldPositionOnRayPlane = cameraRay.origin + cameraRay.direction * rayDistance;
            return (worldPositionOnRayPlane - minuteHand.position).normalized;
        }
	}
}
