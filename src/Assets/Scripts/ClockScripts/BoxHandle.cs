/*
 * Lets the player turn the box handle by dragging, feeding each frame's angular change into the
 * Clock on this object and reporting wrap-arounds to the JackInBoxManager. A tap on the handle
 * collider, delivered through Controll.onTappedCollider, starts the drag. Releasing the mouse
 * button ends it, resets the jack and snaps the minute angle to the nearest whole minute.
 */
using System.Collections;
using UnityEngine;

public class BoxHandle : MonoBehaviour
{

    Clock clock;

    public Transform boxHandle;
    Collider bhandleCollider;
    bool draggingHandle;
    Vector2 fingerDir;

	#region

	float angle;
	float lastAngle;
	int fullRotations;
	public float realAngle;

	#endregion



	public JackInBoxManager jack;

    /// <summary>
    /// StartCoroutine runs the body up to its first yield immediately, so the jack call happens in
    /// the same frame.
    /// </summary>
    IEnumerator AddInt()
    {
        jack.AddInt();
        yield return null;
    }
    IEnumerator RemoveInt()
    {
        jack.RemoveInt();
        yield return null;
    }
    IEnumerator AddTurn()
    {
        jack.AddTurn();
        yield return null;
    }

	void OnEnable()
	{
        bhandleCollider = boxHandle.gameObject.GetComponent<Collider>();

        // Needs a Clock on the same GameObject; both the drag and the snap dereference it.
        clock = GetComponent<Clock>(); // need to be connected to clock
        Controll.onTappedCollider += onTappedCollider;
    }
    void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    void Update()
    {
        // handle rotation
        if (draggingHandle)
        {

            // The release is checked before any rotation, so the releasing frame does not turn the
            // clock.
            if (Input.GetMouseButtonUp(0))
            {
                draggingHandle = false;
                jack.Reset();
                StartCoroutine(AnimateHand());
                return;
            }
            // let's rotate the handle!

            Vector2 currFin = (Input.mousePosition - Camera.main.WorldToScreenPoint(boxHandle.position)).normalized;

            float rotationAmount = QuameVioMath.GetZAngle(fingerDir, currFin);

            clock.AddToMinuteAngle(rotationAmount);

            fingerDir = currFin;

			angle = Mathf.Atan2(fingerDir.y, fingerDir.x) * Mathf.Rad2Deg;
			// Atan2 gives -180 to 180, so angle lies in -270 to 90 and jumps by about 360 when the
			// finger direction crosses straight left.
			angle -= 90;

            // For example, atan2 going from 179 to -179 gives lastAngle 89 and angle -269, a
            // difference of 358, which counts as RemoveInt. The opposite crossing counts as
            // AddInt, and both add a turn.
            if (lastAngle - angle > 270 && transform.hasChanged)
            {
                StartCoroutine(RemoveInt());
                StartCoroutine(AddTurn());


            }

            else if (angle - lastAngle > 270 && transform.hasChanged)
            {
                StartCoroutine(AddInt());
                StartCoroutine(AddTurn());

            }



            lastAngle = angle;
        }
    }
  
    void onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart && collider == bhandleCollider)
        {
            draggingHandle = true;
            fingerDir = (Input.mousePosition - Camera.main.WorldToScreenPoint(boxHandle.position)).normalized;
        }
    }



    public IEnumerator AnimateHand()
    {
        float startAngle = clock.minuteAngle;
        // Six degrees per minute: 100 degrees is minute 16.67, which rounds to 17 and snaps to 102
        // degrees.
        float startMinute = startAngle / 6;
        float endMinute = Mathf.Round(startMinute);

        float endAngle = endMinute * 6;

        float lerp = 0;

        

        while (lerp < 1 && !draggingHandle)
        {
            // A rate of 8 makes the snap take about an eighth of a second; starting a new drag
            // stops it partway.
            lerp += Time.deltaTime * 8;
            clock.minuteAngle = Mathf.SmoothStep(startAngle, endAngle, lerp);



            yield return null;
        }

    }

}
