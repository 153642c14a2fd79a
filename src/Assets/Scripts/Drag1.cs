/*
 * Lets the player drag this object vertically with the mouse inside the world-space range [min,
 * max]. While dragging, it feeds the object's per-frame speed to the audio manager as the
 * "percentage" RTPC. A press counts only when a raycast from the mouse hits this object's own
 * collider. Press and release each trigger two configured audio events.
 */
using UnityEngine;

public class Drag1 : MonoBehaviour
{
    private bool _mouseState;
    private GameObject target;
    public Vector3 screenSpace;
    public Vector3 offset;
    private Vector3 previousPos;
    private float percentageVal = 0;
    private float percentageValNew = 0;
    public string eventWwiseStart;
    public string eventWWiseStop;
    public string evenWwisePress;
    public string evenWwiseRelease;
    /// <summary>
    /// Starting world x and y, captured in Start. posX is later used as the screen x coordinate of
    /// the drag point.
    /// </summary>
    private float posX;
    private float posY;
    public float min;
    public float max;
    private bool isActive;

    void Start()
    {
        posX = transform.position.x;
        posY = transform.position.y;
    }

    void Update()
    {
        // Speed in world units per second, measured every frame whether or not a drag is active.
        // Example: moving 0.25 units in a frame of 1/60 s gives 15.
        percentageVal = (transform.position - previousPos).magnitude / Time.deltaTime;
        previousPos = transform.position;

        if (Input.GetMouseButtonDown(0))
        {
            if (!isActive && IveBeenTapped())
            {
                Singleton<AudioManager>.Instance.TriggerEvent(eventWwiseStart, gameObject);
                Singleton<AudioManager>.Instance.TriggerEvent(evenWwisePress, gameObject);
                isActive = true;
                screenSpace = Camera.main.WorldToScreenPoint(transform.position);
                // Offset from the projected press point to the object, so the object does not jump
                // to the cursor when grabbed. The screen point keeps x fixed at posX, so
                // horizontal mouse movement has no effect.
                offset = transform.position -
                         Camera.main.ScreenToWorldPoint(new Vector3(posX, Input.mousePosition.y, screenSpace.z));
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (isActive)
            {
                Singleton<AudioManager>.Instance.TriggerEvent(eventWWiseStop, gameObject);
                Singleton<AudioManager>.Instance.TriggerEvent(evenWwiseRelease, gameObject);
                isActive = false;
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (isActive)
            {
                var curScreenPoint = new Vector3(posX, Input.mousePosition.y, screenSpace.z);
                var curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
                transform.position = curPosition;

                var clampedPos = transform.position;
                // Only y is clamped; x and z come from the projected point plus the offset.
                clampedPos.y = Mathf.Clamp(clampedPos.y, min, max);
                transform.position = clampedPos;

                // Maps the speed onto audio bands. Example: 15 units/s gives 0.5 and 45 gives 0.7.
                // A speed lying exactly on a band edge, such as 2 or 10, matches no branch and
                // keeps the previous value. Anything above 100 gives 1.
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
            }
        }
    }

    bool IveBeenTapped()
    {
        // Returns true only when the nearest collider under the mouse ray is this object's own
        // Collider.
        var hit = new RaycastHit();
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit) && hit.collider == GetComponent<Collider>())
        {
            return true;
        }

        return false;
    }
}
