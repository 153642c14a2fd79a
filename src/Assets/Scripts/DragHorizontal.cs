/*
 * A sliding piece that the player drags along world x within [min, max], with y held at its
 * starting height. It implements IForbidSwiping, so once a drag covers more than 3 mm
 * horizontally, SwipingIsForbidden is reported as true. Drags start from Controll.onTappedCollider
 * and end on mouse release or when Controll.SwipedALot is set. While dragging, the movement speed
 * is sent to audio as the "percentage" RTPC. A press and release with less than 3 mm of travel
 * counts as a tap, which plays a short wobble toward -x and back.
 */
using System.Collections;
using UnityEngine;

public class DragHorizontal : MonoBehaviour, IForbidSwiping
{
    private float yPos;
    private bool _mouseState;
    private GameObject target;
    public Vector3 screenSpace;
    public Vector3 offset;
    /// <summary>
    /// Threshold on opening: once opening falls below it during a drag, movedIt is set.
    /// </summary>
    public float open;
    private float posY = 0;
    private Vector3 previousPos;
    private Vector3 oldFingerPos;
    private Vector3 mouseDownPosition;
    private float percentageVal = 0;
    private float percentageValNew = 0;
    public string eventWwiseStart;
    public string eventWWiseStop;
    public float min;
    public float max;
    /// <summary>
    /// Normalized position: 1 at min, 0 at max. Example: with min 0 and max 0.4, x = 0.1 gives
    /// 0.75.
    /// </summary>
    public float opening;
    /// <summary>
    /// When false, the next Update sends RTPC 0 and the stop event, then sets it back to true. Its
    /// initial false value makes the first frame do this as well.
    /// </summary>
    bool sound = false;
    bool movedIt = false;
    private bool isActive;
    private bool SwipingForbidden;
    private bool CamSwipeStarted;
    Collider coll;

    Vector3 fromAnchor;
    Vector3 toAnchor;

    public float duration = 0.2f;

    void Start()
    {
        posY = transform.position.y;
    }

    void OnEnable()
    {
        coll = GetComponent<Collider>();
        Controll.onTappedCollider += onTappedCollider;
        Controll.onSwipeStart += ControllOnOnSwipeStart;

        // Rest point and wobble target, 0.1 units toward -x. Both are reset to the current
        // position at the end of every drag.
        fromAnchor = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        toAnchor = new Vector3(transform.position.x - 0.1f, transform.position.y, transform.position.z);
    }

    private void ControllOnOnSwipeStart(Vector2 fingerpos, Vector2 startpos)
    {
        // CamSwipeStarted is recorded only while a drag here has already forbidden swiping.
        if (!SwipingForbidden)
        {
            return;
        }
        CamSwipeStarted = true;
    }

    private void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
        Controll.onSwipeStart -= ControllOnOnSwipeStart;
    }

    private void onTappedCollider(Collider collider, bool tapStart)
    {
        if (!isActive && tapStart && coll == collider)
        {
            Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie?"intr_press_ama":"intr_press_lar",gameObject);
            Singleton<AudioManager>.Instance.TriggerEvent(eventWwiseStart, gameObject);
            sound = true;
            // Cancels any running wobble and returns to the rest point before the grab offset is
            // taken, so the drag starts from a consistent position.
            StopAllCoroutines();
            transform.position = fromAnchor;
            screenSpace = Camera.main.WorldToScreenPoint(transform.position);
            // The screen point uses posY, a world height captured in Start, as its screen y; only
            // the mouse x drives the drag.
            offset = transform.position -
                     Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, posY, screenSpace.z));
            isActive = true;
            mouseDownPosition = Input.mousePosition;
            oldFingerPos = Input.mousePosition;
        }
    }

    void Update()
    {
        // World units per second, measured every frame like the band mapping below. Speeds exactly
        // on a band edge keep the previous value.
        percentageVal = (transform.position - previousPos).magnitude / Time.deltaTime;
        previousPos = transform.position;

        if (Input.GetMouseButton(0))
        {
            if (isActive)
            {
                Vector3 newFingerPos = Input.mousePosition;
                oldFingerPos = newFingerPos;

                var curScreenPoint = new Vector3(Input.mousePosition.x, posY, screenSpace.z);
                var curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
                transform.position = curPosition;

                var clampedPos = transform.position;
                clampedPos.x = Mathf.Clamp(clampedPos.x, min, max);
                // y is pinned back to posY, so any vertical drift from the projection is removed.
                clampedPos.y = posY;
                transform.position = clampedPos;

                opening = 1f - Mathf.InverseLerp(min, max, transform.position.x);
                
                if (percentageVal == 0)
                {
                    percentageValNew = 0f;
                }

                if (percentageVal > 0 && percentageVal < 2)
                {
                    percentageValNew = 0f;
                }

                if (percentageVal > 2 && percentageVal < 10)
                {
                    percentageValNew = 0.5f;
                }

                if (percentageVal > 10 && percentageVal < 20)
                {
                    percentageValNew = 0.5f;
                }

                if (percentageVal > 20 && percentageVal < 30)
                {
                    percentageValNew = 0.6f;
                }

                if (percentageVal > 30 && percentageVal < 40)
                {
                    percentageValNew = 0.7f;
                }

                if (percentageVal > 40 && percentageVal < 50)
                {
                    percentageValNew = 0.7f;
                }

                if (percentageVal > 50 && percentageVal < 60)
                {
                    percentageValNew = 0.7f;
                }

                if (percentageVal > 60 && percentageVal < 70)
                {
                    percentageValNew = 0.8f;
                }

                if (percentageVal > 70 && percentageVal < 80)
                {
                    percentageValNew = 0.8f;
                }

                if (percentageVal > 80 && percentageVal < 90)
                {
                    percentageValNew = 0.9f;
                }

                if (percentageVal > 90 && percentageVal < 100)
                {
                    percentageValNew = 0.9f;
                }

                if (percentageVal > 100)
                {
                    percentageValNew = 1f;
                }

                Singleton<AudioManager>.Instance.SetRTPC("percentage", percentageValNew, gameObject);

                // Swiping becomes forbidden once the finger has moved more than 3 mm horizontally
                // from the press point; it is allowed again on release.
                if (!SwipingForbidden
                    && QuameVioMath.PixelToMillimeter(Mathf.Abs(mouseDownPosition.x - newFingerPos.x)) > 3f)
                {
                    SwipingForbidden = true;
                }
            }
        }

        if (!movedIt && isActive && (opening < open))
        {
            movedIt = true;
        }


        // A large swipe reported by Controll ends the drag just as a mouse release does.
        if (Input.GetMouseButtonUp(0) || Controll.SwipedALot)
        {
            if (isActive)
            {
                fromAnchor = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                toAnchor = new Vector3(transform.position.x - 0.1f, transform.position.y, transform.position.z);

                SwipingForbidden = false;

                // Total travel under 3 mm counts as a tap and starts the wobble from the new rest
                // point.
                if (QuameVioMath.PixelToMillimeter(Vector3.Distance(mouseDownPosition, Input.mousePosition)) < 3f)
                {
                    Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie?"intr_press_ama":"intr_press_lar",gameObject);
                    StartCoroutine(ThereAndBackAgain(fromAnchor, toAnchor));
                }

                Singleton<AudioManager>.Instance.TriggerEvent(eventWWiseStop, gameObject);
                Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie?"intr_release_ama":"intr_release_lar",gameObject);
                // Clearing sound makes the block below send RTPC 0 and the stop event again in
                // this same frame.
                sound = false;
                isActive = false;
            }
        }

        if (!sound)
        {
            Singleton<AudioManager>.Instance.SetRTPC("percentage", 0f, gameObject);
            Singleton<AudioManager>.Instance.TriggerEvent(eventWWiseStop, gameObject);
            sound = true;
        }
    }

    /// <summary>
    /// Lerps from startPos to endPos over duration, then reverses time back toward startPos, for
    /// about 2*duration in total. It yields before the first move. Vector3.Lerp clamps fraction, so
    /// overshooting 1 at the turn point does no harm.
    /// </summary>
    IEnumerator ThereAndBackAgain(Vector3 startPos, Vector3 endPos)
    {
        var elapsedTime = 0f;
        var fraction = 0f;
        var back = false;
        while (true)
        {
            yield return null;
            elapsedTime += (back ? -Time.deltaTime : Time.deltaTime);
            fraction = elapsedTime / duration;
            
            if (elapsedTime > duration)
            {
                back = true;
            }

            if (back && fraction <= 0f)
            {
                break;
            }

            transform.position = Vector3.Lerp(startPos, endPos, fraction);
        }
    }

    public bool SwipingIsForbidden
    {
        get { return SwipingForbidden; }
    }
}
