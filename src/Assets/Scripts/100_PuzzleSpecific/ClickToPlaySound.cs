/*
 * Plays the configured sound for a tap that starts on this collider and is released within
 * threshold 15 of the press position.
 */
using UnityEngine;

public class ClickToPlaySound : MonoBehaviour
{
    public string sound;
    bool isActive;
    private Vector3 mouseDownPosition;
    private Collider col;

    void OnEnable()
    {
        Controll.onTappedCollider += Controll_onTappedCollider;
        col = GetComponent<Collider>();
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        // isActive keeps one press pending until the next left-button release, which resets it
        // whether or not the sound played.
        if (tapStart && !isActive && collider == col)
        {
            isActive = true;
            mouseDownPosition = Input.mousePosition;
        }
    }

    void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0) && (isActive == true))
        {
            if (!Controll.FingerMoved(mouseDownPosition,15))
            {
                AudioManager.Instance.TriggerEvent(sound, this.gameObject);
            }
            isActive = false;
        }
    }
}
