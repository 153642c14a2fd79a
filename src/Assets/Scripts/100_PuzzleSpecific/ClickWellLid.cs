/*
 * Nudges the lid toward toAnchor and back on a tap. Once dragScript's opening goes past 0.25,
 * movedIt latches and tap feedback stops for good. AddInt and RemoveInt set ogPos to 1 or 0, and
 * each enable resets it to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickWellLid : MonoBehaviour
{
    private int ogPos;
    private bool isActive;
    [Space(10)]
    public GameObject fromAnchor;
    public GameObject toAnchor;
    [Space(10)]
    public DragHorizontal dragScript;
    private bool movedIt;
    private Vector3 mouseDownPosition;
    private Collider col;
    [Space(10)]
    public float duration = 0.2f;


    void OnEnable()
    {
        ogPos = 0;
        Controll.onTappedCollider += Controll_onTappedCollider;
        col = GetComponent<Collider>();
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        if(tapStart && !isActive && collider == col)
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
        // This is checked every frame, with or without a press, so opening the lid by drag ends
        // the nudge even before any tap.
        if (!movedIt && dragScript.opening > 0.25f)
        {
            movedIt = true;

        }

        if (!movedIt && Input.GetMouseButtonUp(0) && isActive)
        {
            if (!Controll.FingerMoved(mouseDownPosition, 15f))
            {
                AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? "intr_press_ama" : "intr_press_lar", this.gameObject);
                // Anchor positions are read when the tap is released.
                StartCoroutine(ThereAndBackAgain(fromAnchor.transform.position, toAnchor.transform.position));
            }
            isActive = false;
        }
    }

    /// <summary>
    /// Same timing as a there-and-back over twice duration. The loop ends on the first backward
    /// frame with fraction at or below zero, before writing that frame's position, and no final
    /// assignment follows.
    /// </summary>
    private IEnumerator ThereAndBackAgain(Vector3 startPos, Vector3 endPos)
    {

        var elapsedTime = 0f;
        float fraction = 0;
        var back = false;
        while (true)
        {
            yield return null;

            elapsedTime += back ? -Time.deltaTime : Time.deltaTime;
            fraction = elapsedTime / duration;

            if (elapsedTime > duration)
            {
                back = true;

            }

            if (back && fraction <= 0) break;

            transform.position = Vector3.Lerp(startPos, endPos, fraction);


        }

        
    }

    public void AddInt()
    {
        ogPos = 1;
    }

    public void RemoveInt()
    {
        ogPos = 0;
    }

}
