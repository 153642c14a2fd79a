using System.Collections;
using UnityEngine;

/// <summary>
/// Drag handle rotated around Z by pointing the mouse; it is lifted on z while held and snapped to
/// 48 steps on release. Grabbing only works while settime is 0.
/// </summary>
public class RotMinute : MonoBehaviour
{
    [Space(20)]
    float handleYpos;
    float handleXpos;
    float handleZpos;
    int settime;
    bool isActive;
    float angle;

    Collider collider;

    // Use this for initialization
    void Start()
    {
        handleYpos = transform.position.y;
        handleXpos = transform.position.x;
        handleZpos = transform.position.z;
        angle = transform.localEulerAngles.z;
        collider = GetComponent<Collider>();
    }

    /// <summary>
    /// Nothing resets settime, so after this call Update never starts a new drag.
    /// </summary>
    void SetTime()
    {
        settime = 1;
    }
    // Update is called once per frame
    void Update()
    {
        ///////////////// detect mouse interaction when setting time /////////////// 
        if (isActive && Input.GetMouseButton(0) && settime == 1)
        {
        }
        ///////////////// detect mouse interaction when settle time /////////////// 
        if (Input.GetMouseButtonDown(0) && !isActive && IveBeenTapped() && settime == 0)
        {
            isActive = true;
        }
        ///////////////// rotate when setting time /////////////// 
        ///  lift handle move, rotate, and lower when let go    /// 
        if (isActive && Input.GetMouseButton(0) && settime == 0)
        {
            // Offset from the position captured in Start, not the current one, so the handle
            // always lifts to the same spot and returns there on release.
            transform.position = new Vector3(handleXpos, handleYpos, handleZpos - 1);

            Vector3 mousePosition = Input.mousePosition;
            ///Get the objects current position in the world.
            Vector3 thisPosition = Camera.main.WorldToScreenPoint(transform.position);
            ///Minus it to make relative to the objects world position.
            mousePosition.x = mousePosition.x - thisPosition.x;
            mousePosition.y = mousePosition.y - thisPosition.y;
            ///Get the angle
            float angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg;
            ///Rotate the object.
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle - 87f));
        }

        ///////////////// mouse up /// lock in time  /////////////// 
        if (Input.GetMouseButtonUp(0) && isActive)
        {
            transform.position = new Vector3(handleXpos, handleYpos, handleZpos);
            isActive = false;
            // Read back from the transform so the snap starts from wherever the drag left the
            // handle.
            angle = transform.localEulerAngles.z;
            StartCoroutine(SnapAnimation());
        }
    }
    bool IveBeenTapped()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit) && hit.collider == GetComponent<Collider>())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rounds to the nearest multiple of 360/divider. With divider 48 the step is 7.5, so 100
    /// becomes 13.33 steps, rounds to 13, giving 97.5.
    /// </summary>
    float SnapAngle(float snapThis, int divider)
    {
        float divideBy = 360f / divider;
        float snapped = Mathf.Round(snapThis / divideBy) * divideBy;
        return snapped;
    }

    /// <summary>
    /// Takes about 0.1 s. It stops early if the handle is grabbed again.
    /// </summary>
    IEnumerator SnapAnimation()
    {
        float startAngle = angle;
        float endAngle = SnapAngle(angle, 48);
        float lerp = 0;
        while (lerp < 1 && !isActive)
        {
            lerp += Time.deltaTime * 10f;
            angle = Mathf.Lerp(startAngle, endAngle, lerp);
            transform.localEulerAngles = Vector3.forward * angle;
            yield return null;
        }
    }


}
