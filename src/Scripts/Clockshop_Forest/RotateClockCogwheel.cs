/*
 * Rotates a dragged wheel with the pointer, turns the linked cogWheel the opposite way, and snaps
 * the wheel to 18-degree steps on release. The left flag chooses the role. Left wheels send drag
 * start and stop sounds and the drag_speed RTPC. Other wheels pass their Z angle to a SoundWheel
 * in each LateUpdate.
 */
using UnityEngine;

public class RotateClockCogwheel : MonoBehaviour
{
    public GameObject cogWheel;
    [Space(10)]
    public float smoothAngle = 0;

    [Space(10)]
    public bool left;

    private bool isActive = false;

    private Collider col;

    private float yRot;
    private float xRot;

    private float mapSpeed;
    private SoundWheel soundWheel;
        private float mousePos;

    private float ang;
    private float baseAngle;

    private bool tick = true;

    void OnEnable()
    {
        // The starting X and Y Euler angles are kept so that cogWheel only changes its Z rotation
        // while dragged.
        yRot = transform.rotation.eulerAngles.y;
        xRot = transform.rotation.eulerAngles.x;
        col = GetComponent<Collider>();
        Controll.onTappedCollider += Controll_onTappedCollider;
        if(!left)
            soundWheel = GetComponent<SoundWheel>();
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart && !isActive && collider == col)
        {
            if(left)
                Singleton<AudioManager>.Instance.TriggerEvent("mc_gear_drag_start", gameObject);
            isActive = true;

            Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
            dir = Input.mousePosition - dir;
            baseAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Storing the pointer angle minus the wheel's angle keeps the grab offset, so the
            // wheel does not jump. Example: pointer at 90 and right axis at 30 gives baseAngle 60,
            // and a later pointer angle of 100 sets the wheel to 40.
            baseAngle -= Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
        }


    }

    void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }

    void Update()
    {
        Vector3 prev = transform.rotation * Vector3.up;

        if (isActive)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
                dir = Input.mousePosition - dir;
                ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - baseAngle;

                transform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);

                float rotation = transform.rotation.eulerAngles.z;

                // Negating Z makes the linked cog turn in the opposite direction to this wheel.
                cogWheel.transform.rotation = Quaternion.Euler(xRot, yRot, -rotation);

                if (left)
                {
                    mapSpeed = HelperFunctions.Map(smoothAngle, 0.5f, 15f, 0, 1f);
                    Singleton<AudioManager>.Instance.SetRTPC("drag_speed", mapSpeed, gameObject);
                }
            }
        }
        if (Input.GetMouseButtonUp(0) && isActive)
        {
            if(left)
            {
                Singleton<AudioManager>.Instance.TriggerEvent("mc_gear_drag_stop", gameObject);
            }
            isActive = false;
            StartCoroutine(SnapAnimation());
        }

        // The per-frame turn is folded into 0 to 180 and eased toward at rate 6 per second, so
        // smoothAngle lags the real speed.
        float rot = Quaternion.FromToRotation(prev, transform.rotation * Vector3.up).eulerAngles.z;
        if (rot > 180)
            rot = 360 - rot;
        smoothAngle = Mathf.Lerp(smoothAngle, Mathf.Abs(rot), Time.deltaTime * 6);
    }

    private float SnapAngle(float snapThis, int divider)
    {
        float interval = 360f / divider;
        // With divider 20 the interval is 18 degrees. So 40 gives round(2.22) = 2, which is 36,
        // and 50 gives 3, which is 54.
        return Mathf.Round(snapThis / interval) * interval;
    }

    private void LateUpdate()
    {
        if (!left && soundWheel != null && tick)
        {
            soundWheel.SetAngle(transform.localEulerAngles.z);
        }
    }

    System.Collections.IEnumerator SnapAnimation()
    {
        float startAngle = ang;
        float endAngle = SnapAngle(ang, 20); //snap to a certain degree

        float lerp = 0;

        // lerp rises by 10 per second, so the snap takes about 0.1 s. It stops early if a new drag
        // sets isActive.
        while (lerp < 1 && !isActive)
        {
            lerp += Time.deltaTime * 10;
            ang = Mathf.Lerp(startAngle, endAngle, lerp);
            transform.localEulerAngles = Vector3.forward * ang;
            yield return null;
        }
    }
}
