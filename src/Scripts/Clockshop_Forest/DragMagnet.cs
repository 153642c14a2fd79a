/*
 * Lets the player rotate a magnet by dragging around it on screen, and feeds the turning speed to
 * the audio system. A tap start on this object's collider starts the drag and plays a start sound.
 * While the button is held, the rotation about world Z follows the pointer's screen angle.
 * Releasing plays a stop sound. Every frame the turn since the previous frame is smoothed into
 * smoothAngle, which drives the "drag_speed" RTPC.
 */
using UnityEngine;

public class DragMagnet : MonoBehaviour
{
    public float speed;
    [Space(10)]
    public float smoothAngle = 0;

    private bool isActive = false;

    private Collider col;
        private float mousePos;
    private float mapSpeed;

    private float ang;
    private float curRot;

    void OnEnable()
    {
        col = GetComponent<Collider>();
        Controll.onTappedCollider += Controll_onTappedCollider;
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart && !isActive && collider == col)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("mc_magnet_drag_start", gameObject);
            curRot = transform.localEulerAngles.z;
            isActive = true;
        }


    }

    void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }

    void Update()
    {
        // This is the up vector before this frame's rotation. It is compared below to measure how
        // far the magnet turned.
        Vector3 prev = transform.rotation * Vector3.up;
        if (isActive)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
                dir = Input.mousePosition - dir;
                ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                transform.rotation = Quaternion.AngleAxis(ang - 87, Vector3.forward);

                mapSpeed = HelperFunctions.Map(smoothAngle, 0.5f, 15f, 0, 1f);
                Singleton<AudioManager>.Instance.SetRTPC("drag_speed", mapSpeed, gameObject);
            }
        }
        if (Input.GetMouseButtonUp(0) && isActive)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("mc_magnet_drag_stop", gameObject);
            isActive = false;
            curRot = transform.localEulerAngles.z;
        }

        float rot = Quaternion.FromToRotation(prev, transform.rotation * Vector3.up).eulerAngles.z;
        // Folds the turn into the range 0 to 180, so 350 counts as a 10-degree turn.
        if (rot > 180)
            rot = 360 - rot;
        smoothAngle = Mathf.Lerp(smoothAngle, Mathf.Abs(rot), Time.deltaTime * 6);
    }
}
