/*
 * Tilts a picture about its z axis with horizontal drags, held within -21..20 degrees. A press and
 * release on its collider with little finger movement triggers an audio event.
 */
using UnityEngine;
using UnityEngine.Audio;

public class RotatePicture : MonoBehaviour
{

    public float speed;
    [Space(10)]
    public float locationAngle;

    float angle;
    bool isActive;
    Vector3 oldFingerPos;
    Vector3 mouseDownPosition;
    public AudioClip ravenSound;
    public AudioMixerGroup output;

    [Space(20)]

    public float angleMulti = -150f;

    float threshold
    {
        get
        {
            return locationAngle * 0.5f / 90f;
        }
    }

    // Use this for initialization
    void Start()
    {
        angle = transform.localEulerAngles.z;
    }
    // Update is called once per frame
    void Update()
    {
        ///////////////// detect mouse interaction /////////////// 
        if (Input.GetMouseButtonDown(0) && !isActive && IveBeenTapped())
        {
            isActive = true;
            mouseDownPosition = Input.mousePosition;
            oldFingerPos = Input.mousePosition;
        }
        ///////////////// rotate mouse interaction /////////////// 
        if (isActive && Input.GetMouseButton(0))
        {
            Vector3 fingerPos = Input.mousePosition;
            Vector3 diff = fingerPos - oldFingerPos;
            oldFingerPos = fingerPos;
            // With t at 1, LerpAngle returns angle plus the step wrapped into -180..180; a 192 px
            // drag to the right on a 1920 px wide screen gives 192 * -150 / 1920 = -15.
            angle = Mathf.LerpAngle(angle, angle + diff.x * angleMulti / Screen.width, 1);

        }

        if (Input.GetMouseButtonUp(0) && isActive)
        {
            // Controll.FingerMoved is passed the press point and 15; when it reports no move, the
            // release counts as a tap.
            if (!Controll.FingerMoved(mouseDownPosition, 15))
            {
                Singleton<AudioManager>.Instance.TriggerEvent("larke_press_raven", gameObject);
            }

            isActive = false;
        }

        // The clamp runs every frame, so the picture stays within -21..20 degrees even while being
        // dragged.
        angle = Mathf.Clamp(angle, -21, 20);
        angle = Mathf.LerpAngle(angle, angle, Time.deltaTime * speed);
        // The angle is negated about forward, so the tilt's sign is the opposite of the stored
        // angle.
        transform.localEulerAngles = -Vector3.forward * angle;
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
}
