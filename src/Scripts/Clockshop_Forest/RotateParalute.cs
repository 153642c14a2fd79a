/*
 * Lets the player turn this object by dragging around it, and snaps it to the nearest 22.5-degree
 * step on release. After each frame's movement, LateUpdate passes the local Z angle to an attached
 * SoundWheel if there is one.
 */
using UnityEngine;

public class RotateParalute : MonoBehaviour
{
    private bool isActive = false;

    private Collider col;

    private float mousePos;

    private float ang;

    private SoundWheel soundWheel;
    private float baseAngle;

    private bool tick = true;

    void OnEnable()
    {
        col = GetComponent<Collider>();
        Controll.onTappedCollider += Controll_onTappedCollider;
        soundWheel = GetComponent<SoundWheel>();
    } 

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart && !isActive && collider == col)
        {
            isActive = true;

            Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
            dir = Input.mousePosition - dir;
            baseAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // baseAngle is the pointer's screen angle minus the object's current angle. This way
            // the first drag frame reproduces the current rotation instead of jumping to the
            // pointer.
            baseAngle -= Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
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
                // The rotation is set outright around world Z, which replaces any X or Y tilt.
                transform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);
            }
        }
        if (Input.GetMouseButtonUp(0) && isActive)
        {
            isActive = false;
            StartCoroutine(SnapAnimation());
        }
    }

    private void LateUpdate()       
    {
        if (soundWheel != null && tick)
        {
            soundWheel.SetAngle(transform.localEulerAngles.z);
        }
    }

    private float SnapAngle(float snapThis, int divider)
    {
        float interval = 360f / divider;
        // With divider 16 the interval is 22.5 degrees. So 30 gives round(1.33) = 1, which is
        // 22.5.
        return Mathf.Round(snapThis / interval) * interval;
    }

    System.Collections.IEnumerator SnapAnimation()
    {
        float startAngle = ang;
        float endAngle = SnapAngle(ang, 16); //snap to a certain degree

        float lerp = 0;

        // lerp rises by 10 per second, so the snap lasts about 0.1 s. A new drag sets isActive and
        // ends it early.
        while (lerp < 1 && !isActive)
        {
            lerp += Time.deltaTime * 10;
            ang = Mathf.Lerp(startAngle, endAngle, lerp);
            transform.localEulerAngles = Vector3.forward * ang;
            yield return null;
        }
    }
}
