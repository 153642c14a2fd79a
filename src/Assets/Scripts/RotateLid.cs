/*
 * Turns a lid about its local y axis by horizontal drags that begin with a tap on its collider,
 * reported through Controll.onTappedCollider. A drag moves only the target angle aimAngle, clamped
 * to minAng..maxAng; each Update then eases the shown angle toward it at speed. A press and
 * release within 3 mm counts as a tap and, while the lid is below closedAngle, wobbles it open 8
 * degrees and back. Through SwipingIsForbidden the lid reports once a drag has gone beyond 3 mm
 * sideways. OutOfTheWay and CloseMe swing the lid to fixed angles and then disable the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateLid : MonoBehaviour, IForbidSwiping
{

    [Space(10)]

    public float closedAngle;

    public float minAng;
    public float maxAng;
    public float speed;
    /// <summary>
    /// Cleared when a grab starts and on release; set once the finger has moved more than 3 mm
    /// along x from the press point.
    /// </summary>
    public bool SwipingIsForbidden { get; private set; }

    [Space(10)]

    float angle;
    float aimAngle;
    bool isActive;
    Vector3 oldFingerPos;
    Vector3 mouseDownPosition;
    public float duration = 0.2f;
    float closedLid;

    Collider coll;
    Vector3 fromAnchor, toAnchor;

    [Space(20)]

    public float angleMulti = -150f;

    void OnEnable()
    {
        coll = GetComponent<Collider>();
        // Subscribing here and unsubscribing in OnDisable means a disabled lid, as after AvoidCam
        // or CloseToEnd, ignores taps.
        Controll.onTappedCollider += onTappedCollider;
    }

    void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    void onTappedCollider(Collider collider, bool tapStart)
    {
        if(!isActive && tapStart && coll == collider)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("intr_press_lar", gameObject);
            mouseDownPosition = Input.mousePosition;
            isActive = true;
            oldFingerPos = Input.mousePosition;
            // Starting the target from the shown angle keeps the lid from jumping toward a target
            // left over from an earlier drag.
            aimAngle = angle;
            SwipingIsForbidden = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        angle = aimAngle = transform.localEulerAngles.y;
        mouseDownPosition = Input.mousePosition;

        closedLid = transform.eulerAngles.y;
        fromAnchor = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
        // The wobble's end pose is the start-up world rotation turned 8 degrees further about y;
        // fromAnchor is that start-up rotation itself.
        toAnchor = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 8.0f, transform.eulerAngles.z);
    }
    // Update is called once per frame
    void Update()
    {
        if(isActive && Input.GetMouseButton(0))
        {
            Vector3 fingerPos = Input.mousePosition;
            Vector3 diff = fingerPos - oldFingerPos;
            oldFingerPos = fingerPos;
            // With t at 1, LerpAngle returns aimAngle plus the step wrapped into -180..180; a 192
            // px drag to the right on a 1920 px wide screen gives 192 * -150 / 1920 = -15 degrees.
            aimAngle = Mathf.LerpAngle(aimAngle, aimAngle + diff.x * angleMulti / Screen.width, 1);
            aimAngle = Mathf.Clamp(aimAngle, minAng, maxAng);

            if (!SwipingIsForbidden)
            {
                // Only the x offset from the press point counts here; the tap test on release uses
                // the full distance instead.
                float distance = QuameVioMath.PixelToMillimeter(Mathf.Abs(mouseDownPosition.x - fingerPos.x));
                if (distance > 3f)
                {
                    SwipingIsForbidden = true;
                }
            }
        }

        // Controll.SwipedALot also ends the grab, as if the button had been released.
        if (Input.GetMouseButtonUp(0) || Controll.SwipedALot)
        {
            if (isActive)
            {
                SwipingIsForbidden = false;
                float distance = QuameVioMath.PixelToMillimeter(Vector3.Distance(mouseDownPosition, Input.mousePosition));
                // A total move under 3 mm between press and release is treated as a tap rather
                // than a drag.
                if (distance < 3f)
                {
                    closedLid = transform.eulerAngles.y;
                    if (closedLid < closedAngle)
                    {
                        StartCoroutine(ThereAndBackAgain(fromAnchor, toAnchor));
                    }
                }
                isActive = false;
                Singleton<AudioManager>.Instance.TriggerEvent("intr_release_lar", gameObject);
            }
        }

        // Runs every frame, grabbed or not: the shown angle is clamped, then moves part of the way
        // toward aimAngle, a larger share at a higher speed or frame time.
        angle = Mathf.Clamp(angle, minAng, maxAng);
        angle = Mathf.LerpAngle(angle, aimAngle, Time.deltaTime * speed);
        transform.localEulerAngles = Vector3.up * angle;
    }

    IEnumerator ThereAndBackAgain(Vector3 startPos, Vector3 endPos)
    {
        float elapsedTime = 0;
        bool back = false;
        while (true)
        {
            yield return null;
            elapsedTime += back ? -Time.deltaTime : Time.deltaTime;
            // fraction rises from 0 to just over 1 while elapsedTime climbs, then falls back; with
            // duration 0.2 the lid goes out for about 0.2 s and returns for about 0.2 s.
            float fraction = elapsedTime / duration;

            if (elapsedTime > duration)
            {
                back = true;
            }

            if (back && fraction <= 0)
                break;

            transform.eulerAngles = Vector3.Lerp(startPos, endPos, fraction);
        }
    }

    public void OutOfTheWay()
    {
        // Only lids with a local y angle below 280 are swung away to 330.
        if (transform.localEulerAngles.y < 280f)
        {
            StartCoroutine(AvoidCam());
        }
    }

    IEnumerator AvoidCam()
    {
        float t = 0;
        Quaternion from = transform.localRotation;
        Quaternion to = Quaternion.Euler(0f, 330f, 0f);
        while (t < 1)
        {
            // Advancing t by 0.45 per second makes the swing last about 2.2 s, eased at both ends
            // by SmoothStep.
            t += Time.deltaTime * 0.45f;
            transform.localRotation = Quaternion.Slerp(from, to, Mathf.SmoothStep(0f, 1f, t));
            yield return null;
        }
        transform.localRotation = to;
        // Disabling the component stops Update from easing the lid back to aimAngle; OnDisable
        // also drops the tap subscription.
        enabled = false;
    }

    public void CloseMe()
    {
        StartCoroutine(CloseToEnd());
    }

    IEnumerator CloseToEnd()
    {
        float t = 0;
        Quaternion closed = Quaternion.Euler(0f, 180f, 0f);
        Quaternion from = transform.localRotation;
        while (t < 1)
        {
            // Same 2.2 s eased swing as AvoidCam, here to a local y angle of 180.
            t += Time.deltaTime * 0.45f;
            transform.localRotation = Quaternion.Slerp(from, closed, Mathf.SmoothStep(0f, 1f, t));
            yield return null;
        }
        transform.localRotation = closed;
        enabled = false;
    }
}
