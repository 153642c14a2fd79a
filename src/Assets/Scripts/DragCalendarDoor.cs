/*
 * Lets the player swing a hinged door about its local y axis by dragging horizontally, and can
 * animate it fully open to 111 degrees. Taps arrive through the Controll.onTappedCollider event. A
 * tap on this door's collider starts a drag. Update turns finger movement into a target angle and
 * eases the real angle toward it. OpenCalendar stops the drag handling and plays the opening
 * rotation.
 */
using System.Collections;
using UnityEngine;

public class DragCalendarDoor : MonoBehaviour
{
    public float minAng;
    public float maxAng;
    public float speed;

    [Space(10f)]
    public string sound;

    private float angle;
    private float aimAngle;
    private bool isActive;
    private Vector3 oldFingerPos;
    private Vector3 mouseDownPosition;
    bool clicked = false;
    bool isAnimating = false;
    private float closedLid;
    Collider coll;

    const int snap = 4;

    Vector3 fromAnchor;
    Vector3 toAnchor;

    [Space(20f)]
    public float angleMulti = -150f;

    public DoorIdentifier doorIdentifier;

    void Awake()
    {
        coll = GetComponent<Collider>();


        // If the puzzle linked to this door is already solved or open, the door starts at 111
        // degrees. min and max are both locked to 111, so later drags cannot move it.
        if (doorIdentifier == DoorIdentifier.Calendar && CalendarManager.Solved
            || doorIdentifier == DoorIdentifier.PostBoxA && CombinationManager.DoorOpenA
            || doorIdentifier == DoorIdentifier.PostBoxB && CombinationManager.DoorOpenB
            || doorIdentifier == DoorIdentifier.PostBoxC && CombinationManager.DoorOpenC)
        {
            transform.localRotation = Quaternion.Euler(0f, 111f, 0f);
            minAng = maxAng = 111f;
        }
    }
    private void OnEnable()
    {
        Controll.onTappedCollider += onTappedCollider;
    }

    private void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    private void onTappedCollider(Collider collider, bool tapStart)
    {
        // Taps are ignored while RotateOpen is running or a drag is already in progress.
        if (!isActive && tapStart && coll == collider && !isAnimating)
        {
            Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie?"intr_press_ama":"intr_press_lar",gameObject);
            mouseDownPosition = Input.mousePosition;
            isActive = true;
            oldFingerPos = Input.mousePosition;
            angle = aimAngle = transform.localEulerAngles.y;
            clicked = true;
        }
    }

    void Update()
    {
        // clicked stays true after release, so the door keeps easing toward its last aimAngle.
        // Only RotateOpen sets clicked back to false.
        if (clicked)
        {
            if (isActive)
            {
                if (Input.GetMouseButton(0))
                {
                    var newFingerPos = Input.mousePosition;
                    var deltaFingerPos = newFingerPos - oldFingerPos;
                    oldFingerPos = newFingerPos;

                    // Horizontal movement is scaled by screen width, so the same fraction of the
                    // screen gives the same rotation. Example with angleMulti -150: dragging half
                    // the screen to the right subtracts 75 degrees. LerpAngle with t = 1 returns
                    // the new angle directly.
                    aimAngle = Mathf.LerpAngle(aimAngle, aimAngle + ((deltaFingerPos.x * angleMulti) / Screen.width), 1);

                    aimAngle = Mathf.Clamp(aimAngle, minAng, maxAng);
                }

                if (Input.GetMouseButtonUp(0))
                {
                    isActive = false;

                    Singleton<AudioManager>.Instance.TriggerEvent(sound, gameObject);
                }
            }

            angle = Mathf.Clamp(angle, minAng, maxAng);

            // Frame-rate dependent easing: each frame covers the fraction speed*deltaTime of the
            // remaining gap.
            angle = Mathf.LerpAngle(angle, aimAngle, Time.deltaTime * speed);
            
            transform.localEulerAngles = Vector3.up * angle;
        }
    }

    public void OpenCalendar()
    {
        StartCoroutine(RotateOpen());
    }

    /// <summary>
    /// Sets isAnimating so taps are ignored and sets clicked to false so Update stops writing the
    /// rotation. The angle then goes from the last dragged value to 111 with SmoothStep over about
    /// two seconds.
    /// </summary>
    IEnumerator RotateOpen()
    {
        isAnimating = true;
        clicked = false;
        minAng = maxAng = 111f;
        var time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime * 0.5f;
            transform.localRotation = Quaternion.Euler(0f,
                Mathf.SmoothStep(angle, 111f, time),
                0f);
            yield return null;
        }
        isAnimating = false;
    }
}
