/*
 * Moves a calendar marker between day slots while the mouse is held on it, always snapping to the
 * day slot nearest the cursor. On release it reports through CalendarManager.dayCorrect whether it
 * rests on rightDay. Picking the marker up again clears that flag.
 */
using UnityEngine;

public class DragCalendarMarker : MonoBehaviour
{
    public Transform rightDay;
    private bool triggeredDay = false;
    private bool _mouseState;
    private GameObject target;
    private Vector3 scanPos;
    private Vector3 offsetY;

    private float triggerZpos;
    private float percentageValNew = 0;
    private float speed;
    private bool isActive;
    
    [Space(10f)]
    public Transform days;
    public Transform[] dayTransforms;

    void Start()
    {
        // The slots are the children of days, in hierarchy order.
        dayTransforms = new Transform[days.childCount];
        for (var i = 0; i < days.childCount; i++)
        {
            dayTransforms[i] = days.GetChild(i);
        }
        
        // When the calendar is already solved the marker starts on slot index 17, which needs at
        // least 18 children; otherwise it starts on the first slot.
        transform.position = (CalendarManager.Solved) ? dayTransforms[17].position : dayTransforms[0].position;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!isActive && IveBeenTapped())
            {
                Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "intr_press_ama" : "intr_press_lar",
                    gameObject);
                isActive = true;
                // Lifting the marker off the correct day withdraws the earlier success, so the
                // flag reflects only the latest drop.
                if (triggeredDay)
                {
                    triggeredDay = false;
                    CalendarManager.dayCorrect = false;
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (isActive)
            {
                var dayPos = GetClosestDayPos();
                if (transform.position != dayPos) transform.position = dayPos;

                // Transform.hasChanged is cleared only here, so the marker sound plays on the
                // first held frame after any change to the transform.
                if (transform.hasChanged)
                {
                    Singleton<AudioManager>.Instance.TriggerEvent("_01clockshop_calendar_marker", gameObject);
                    transform.hasChanged = false;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (isActive)
            {
                Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "intr_release_ama" : "intr_release_lar",
                    gameObject);
                isActive = false;
                // A drop counts as correct within 0.02 world units of rightDay, and it is reported
                // only once per placement.
                if (!triggeredDay && Vector3.Distance(transform.position, rightDay.position) < 0.02f)
                {
                    triggeredDay = true;
                    CalendarManager.dayCorrect = true;
                }
            }
        }
    }

    bool IveBeenTapped()
    {
        var hit = new RaycastHit();
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit) && hit.collider == GetComponent<Collider>())
        {
            return true;
        }

        return false;
    }

    private Vector3 GetClosestDayPos()
    {
        // The difference in world z between the day slots and the camera is used as the screen
        // depth. This places the cursor in the slots' plane when the camera looks along world z.
        var screenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y,
            dayTransforms[0].position.z - Camera.main.transform.position.z);
        var mousePosInTable = Camera.main.ScreenToWorldPoint(screenPos);

        float shortestDistance = float.MaxValue;
        int closestIndex = 0;

        // Linear scan over all slots. On equal distances the lowest index wins, and an empty array
        // would throw at the return.
        for (int i = 0; i < dayTransforms.Length; i++)
        {
            float distance = Vector3.Distance(mousePosInTable, dayTransforms[i].position);

            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                closestIndex = i;
            }
        }

        return dayTransforms[closestIndex].position;
    }
}
