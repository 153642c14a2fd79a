/*
 * Rotates a dragged wheel with the pointer and turns the linked cogWheel the opposite way, with no
 * snapping or sound. When onlyGearLeft is set, it also sums the signed frame-to-frame turn into
 * angle. Once that total passes -720 degrees (two full turns in the negative direction), it sets
 * clockMan.didGear.
 */
using UnityEngine;

public class RotateCogwheelRight : MonoBehaviour
{
    public GameObject cogWheel;
    public ClockShopClockManager clockMan;


    private bool isActive, isRight;

    private Collider col;

    private float yRot;
    private float xRot;

    private float mousePos;

    private float ang;
    private float baseAngle;


    public bool onlyGearLeft;
    public float angle;
    private Vector3 lastUp;

    void OnEnable()
    {
        yRot = transform.rotation.eulerAngles.y;
        xRot = transform.rotation.eulerAngles.x;
        col = GetComponent<Collider>();
        Controll.onTappedCollider += Controll_onTappedCollider;
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart && !isActive && collider == col)
        {


            isActive = true;

            Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
            dir = Input.mousePosition - dir;
            baseAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            baseAngle -= Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;

            // Each new drag restarts the count, so both turns must happen within a single drag.
            angle = 0;
            lastUp = transform.up;
        }


    }

    void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }

    void Update()
    {
        if (isActive)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
                dir = Input.mousePosition - dir;
                ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - baseAngle;

                transform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);

                float rotation = transform.rotation.eulerAngles.z;

                // Only Z follows the wheel; X and Y stay at the values captured in OnEnable.
                cogWheel.transform.rotation = Quaternion.Euler(xRot, yRot, -rotation);

                if (onlyGearLeft)
                {
                    Vector3 newV = transform.up;
                    Quaternion deltaRot = Quaternion.FromToRotation(lastUp, newV);
                    float rot = deltaRot.eulerAngles.z;

                    // Euler values above 180 become negative, so 350 counts as -10 and the
                    // direction is kept in the sum.
                    if (rot > 180)
                        rot = -(360 - rot);

                    angle += rot;
                    lastUp = newV;

                    if (!clockMan.didGear && angle < -720)
                    {
                        clockMan.didGear = true;
                    }
                }
            }
        }
        // Any button release clears isActive, without checking whether a drag was under way.
        if (Input.GetMouseButtonUp(0))
        {
            isActive = false;
        }

    }
}
