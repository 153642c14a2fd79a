/*
 * Lets the player turn this wheel about its local z axis by dragging vertically, then eases it to
 * the nearest of 29 evenly spaced angles on release. While the drag lasts, the SwipeLakeGrav on
 * swipeH is disabled, so the vertical drag turns the wheel instead of moving the view; it is
 * re-enabled on release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotWheel : MonoBehaviour
{

    bool isActive;
    public SwipeLakeGrav swipeHolder;
    public GameObject swipeH;

    float angle;
    Vector3 oldFingerPos;
    /// <summary>
    /// Degrees of turn for a drag of one full screen height; the negative sign makes an upward drag
    /// lower the angle.
    /// </summary>
    const float angleMulti = -150f;

    Collider collider;

    // Use this for initialization
    void Start()
    {
        angle = transform.localEulerAngles.z;
        collider = GetComponent<Collider>();
        swipeHolder = swipeH.GetComponent<SwipeLakeGrav>();
    }
    // Update is called once per frame
    void Update()
    {
        ///////////////// detect mouse interaction /////////////// 
        if (Input.GetMouseButtonDown(0) && !isActive && IveBeenTapped())
        {
            isActive = true;
            oldFingerPos = Input.mousePosition;
            // A disabled SwipeLakeGrav gets no Update calls, so the same drag cannot also scroll
            // the view.
            swipeHolder.enabled = false;
        }
        ///////////////// rotate mouse interaction /////////////// 
        if (Input.GetMouseButton(0) && isActive)
        {
            Vector3 fingerPos = Input.mousePosition;
            Vector3 diff = fingerPos - oldFingerPos;
            oldFingerPos = fingerPos;
            // Dividing by Screen.height keeps the turn independent of resolution: a 108 px upward
            // drag on a 1080 px tall screen gives 108 * -150 / 1080 = -15 degrees.
            angle += diff.y * angleMulti / Screen.height;
            transform.localEulerAngles = Vector3.forward * angle;
        }
        ///////////////// mouse up /////////////// 
        if (Input.GetMouseButtonUp(0) && isActive)
        {

            isActive = false;
            StartCoroutine(SnapAnimation());
            swipeHolder.enabled = true;
        }
    }

    bool IveBeenTapped()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit) && hit.collider == collider)
        {
            return true;
        }
        return false;
    }

    float SnapAngle(float snapThis, int divider)
    {
        float divideBy = 360f / divider;
        float snapped = Mathf.Round(snapThis / divideBy) * divideBy;
        return snapped;
    }

    IEnumerator SnapAnimation()
    {
        float startAngle = angle;
        // 29 steps are 360 / 29 ≈ 12.41 degrees apart, so an angle of 20 gives 20 / 12.41 ≈ 1.61,
        // which rounds to 2 and snaps to about 24.83.
        float endAngle = SnapAngle(angle, 29);
        float lerp = 0;
        // A new grab sets isActive and ends the snap early, so the drag takes over from the
        // part-snapped angle.
        while (lerp < 1 && !isActive)
        {
            lerp += Time.deltaTime * 5f;
            angle = Mathf.Lerp(startAngle, endAngle, lerp);
            transform.localEulerAngles = Vector3.forward * angle;
            yield return null;
        }
    }

    public void DisableCol()
    {
        // Raycasts skip a disabled collider, so after this call IveBeenTapped never returns true
        // and the wheel can no longer be grabbed.
        collider.enabled = false;
    }
}
