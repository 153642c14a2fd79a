/*
 * Gives a tap on this object a short slide of 0.2 units along -x and back. A press that drags
 * dragScript's opening outside a small band around open cancels the slide. The feedback then stays
 * off, because movedIt is never cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickFeedbackSlide : MonoBehaviour
{
    private int ogPos;
    private bool isActive;
    [Space(10)]
    private Vector3 fromAnchor;
    private Vector3 toAnchor;
    [Space(10)]
    public DragHorizontalInBuildings dragScript;
    private bool movedIt;
    public float open;
    private Vector3 mouseDownPosition;
    private Collider col;
    [Space(10)]
    public float duration = 0.2f;

    void OnEnable()
    {
        Controll.onTappedCollider += Controll_onTappedCollider;
        col = GetComponent<Collider>();
        // Both anchors are taken from the position at each enable, so the slide is relative to
        // where the object sits then.
        fromAnchor = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        toAnchor = new Vector3(transform.position.x - 0.2f, transform.position.y, transform.position.z);
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart && !isActive && collider == col)
        {
            isActive = true;
            mouseDownPosition = Input.mousePosition;
        }
    }

    private void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }


    void Update()
    {
        // The band is from open - 0.05 up to open. Moving opening past either edge while a press
        // is active latches movedIt.
        if (!movedIt && isActive && dragScript.opening > open)
        {
            movedIt = true;

        }
        if (!movedIt && isActive && dragScript.opening < open - 0.05f)
        {
            movedIt = true;

        }

        // Once movedIt is set, this branch never runs again, so later taps get no feedback.
        if (!movedIt && Input.GetMouseButtonUp(0) && isActive)
        {
            if (!Controll.FingerMoved(mouseDownPosition,15f))
            {
                AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? "intr_press_ama" : "intr_press_lar", this.gameObject);
                StartCoroutine(ThereAndBackAgain(fromAnchor, toAnchor));
            }
            isActive = false;
        }

    }

    /// <summary>
    /// elapsedTime rises to just past duration and then counts back down, so fraction goes 0, then
    /// about 1, then back to 0. Example with duration 0.2 and 0.05 s frames: fraction is 0.25, 0.5,
    /// 0.75, 1.0, then 1.25 (back starts; Lerp clamps to endPos), then 1.0 and so on down to 0,
    /// which breaks.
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
        // Snaps exactly to startPos, because the last step in the loop is one frame short of zero.
        transform.position = startPos;




    }
}
