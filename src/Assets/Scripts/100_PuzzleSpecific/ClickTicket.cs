/*
 * Reveals ticketHalf and plays a parchment sound for a tap that starts on this collider and ends
 * within Controll.FingerMoved's threshold of 30.
 */
using UnityEngine;

public class ClickTicket : MonoBehaviour
{
    public GameObject ticketHalf;
    private Collider col;
    private bool isActive;
    private Vector3 mouseDownPosition;

    void OnEnable()
    {
        col = GetComponent<Collider>();
        Controll.onTappedCollider += Controll_onTappedCollider;
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        // The press comes from Controll's tap event. The release is read by polling Input in
        // Update, so the button can be released anywhere on screen.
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

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0) && isActive)
        {
            if (!Controll.FingerMoved(mouseDownPosition, 30f))
            {
                // Nothing here hides it again, so repeated taps only replay the sound.
                ticketHalf.SetActive(true);
                AudioManager.Instance.TriggerEvent("parchment", this.gameObject);
            }
            isActive = false;
        }
    }

   
}
