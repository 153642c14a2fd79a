/*
 * Triggers the audio event named in sound when this object's collider is tapped and released
 * without the finger moving.
 */
using UnityEngine;

public class TapToPlaySound : MonoBehaviour
{

    public string sound;
    bool isActive;
    Vector3 mouseDownPosition;
    Collider col;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so a disabled object still receives taps.
        Controll.onTappedCollider += Controll_onTappedCollider;
        col = GetComponent<Collider>();
    }

    void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        // Only the start of a tap on this object's own collider arms the release check.
        if (tapStart && !isActive && collider == col)
        {
            isActive = true;
            mouseDownPosition = Input.mousePosition;
        }
    }

    void OnDestroy()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0) && isActive)
        {
            // Controll.FingerMoved is passed the press point and 15; when it reports no move, the
            // release counts as a tap.
            if (!Controll.FingerMoved(mouseDownPosition, 15))
            {
                Singleton<AudioManager>.Instance.TriggerEvent(sound, gameObject);
            }

            isActive = false;
        }
    }

}
