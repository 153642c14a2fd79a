/*
 * Runs one cycle of the well mechanism on a tap. It hides buttonOn, plays the mechanism sound,
 * starts animScript, and moves the two shutters from their from anchors to their to anchors and
 * back. At the turn it rotates pyramid 60 degrees about z. When the shutters are home it shows
 * buttonOn again, turns the collider back on and plays a press sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickWellButton : MonoBehaviour
{
    bool isActive;
    [Space(10)]
    public GameObject buttonOn;
    public GameObject shutterUp;
    public GameObject shutterDown;
    public GameObject pyramid;
    public PlayAnimation animScript;
    public GameObject animObj;

    [Space(10)]
    public GameObject fromAnchorTop;
    public GameObject toAnchorTop;
    public GameObject fromAnchorBot;
    public GameObject toAnchorBot;
    private Vector3 mouseDownPosition;
    private Collider col;
    public float duration = 0.2f;

    void OnEnable()
    {
        // Overwrites the inspector value with the PlayAnimation found on animObj, on every enable.
        animScript = animObj.GetComponent<PlayAnimation>();
        Controll.onTappedCollider += Controll_onTappedCollider;
        col = GetComponent<Collider>();

    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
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
            if (!Controll.FingerMoved(mouseDownPosition,15f))
            {
                buttonOn.SetActive(false);
                AudioManager.Instance.TriggerEvent("well_treasure_mechanic", this.gameObject);
                animScript.Animate();

                // Anchor positions are read at release time, so moving the anchors only affects
                // later runs.
                StartCoroutine(ThereAndBackAgain(fromAnchorTop.transform.position, toAnchorTop.transform.position, fromAnchorBot.transform.position, toAnchorBot.transform.position));
            }
            isActive = false;
        }
    }

    private IEnumerator ThereAndBackAgain(Vector3 startPos, Vector3 endPos, Vector3 startPos2, Vector3 endPos2)
    {
        // The collider stays off for the whole run and is turned back on only when the shutters
        // return.
        col.enabled = false;

        var elapsedTime = 0f;
        var back = false;
        bool switchedTheSymbol = false;
        while (true)
        {
            yield return null;

            elapsedTime += back ? -Time.deltaTime : Time.deltaTime;
            float fraction = elapsedTime / duration;

            // switchedTheSymbol limits the turn to once per run. Each run adds 60 degrees, so six
            // runs bring the pyramid back to its starting angle.
            if (elapsedTime > duration && !switchedTheSymbol)
            {
                switchedTheSymbol = true;
                back = true;
                pyramid.transform.eulerAngles += Vector3.forward * 60;
            }
            if (back && fraction <= 0)
            {
                buttonOn.SetActive(true);
                col.enabled = true;
                AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? "intr_press_ama" : "intr_press_lar", this.gameObject);
                break;
            }

            // Lerp clamps fraction, so during the overshoot frame at the turn the shutters hold at
            // the to anchors.
            shutterUp.transform.position = Vector3.Lerp(startPos, endPos, fraction);
            shutterDown.transform.position = Vector3.Lerp(startPos2, endPos2, fraction);
        }


        
    }
}
