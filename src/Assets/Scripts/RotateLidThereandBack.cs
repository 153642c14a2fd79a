/*
 * Turns a lid about its local y axis by horizontal drags. On release its target angle eases to the
 * nearest multiple of 90 degrees, and the shown angle follows while kept within 181..361.
 * RotateBack sets isClosed for five seconds; in that time Update turns the lid toward
 * target.rotation, disables its collider and sets isShut. Once isShut is set, the clamp and easing
 * steps are skipped for good, so Update no longer sets the lid's angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateLidThereandBack : MonoBehaviour
{
    public enum Direction
    {
        None,
        Tower,
        Appartment,
        Well,
        Clockshop
    }

    public Direction currentDirection;
    public Transform target;
    public float speed;

    float angle;
    float aimAngle;
    bool isActive;
    bool isClosed;
    bool isShut;
    Vector3 oldFingerPos;
    [Space(10)]
    public float locationAngle;
    Collider collider;

    [Space(20)]

    public float angleMulti = -150f;
    /// <summary>
    /// Divider for SnapAngle: 4 steps give 90 degree positions.
    /// </summary>
    const int snap = 4;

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
        angle = aimAngle = transform.localEulerAngles.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (isClosed)
        {
                Debug.Log("closed");

            Quaternion from = transform.rotation;
            float angledSpeed = speed * Time.deltaTime;            
            // RotateTowards moves at most speed * deltaTime * 10 degrees per frame and stops on
            // reaching target.rotation.
            transform.rotation = Quaternion.RotateTowards(from, target.rotation, angledSpeed * 10f);
            GetComponent<Collider>().enabled = false;
            // isShut is never cleared, so the steps below stay skipped after isClosed turns false
            // again.
            isShut = true; 
        }

        ///////////////// detect mouse interaction /////////////// 
        if (Input.GetMouseButtonDown(0) && !isActive && IveBeenTapped() && !isClosed)
        {
            isActive = true;
            oldFingerPos = Input.mousePosition;
            aimAngle = angle;
        }

        ///////////////// rotate mouse interaction /////////////// 
        if (isActive && Input.GetMouseButton(0) && !isClosed)
        {
            Vector3 fingerPos = Input.mousePosition;
            Vector3 diff = fingerPos - oldFingerPos;
            oldFingerPos = fingerPos;
            // With t at 1, LerpAngle returns aimAngle plus the drag step wrapped into -180..180.
            aimAngle = Mathf.LerpAngle(aimAngle, aimAngle + diff.x * angleMulti / Screen.width, 1);
        }

        ///////////////// mouse up? /////////////// 
        if (Input.GetMouseButtonUp(0) && isActive && !isClosed)
        {
            isActive = false;
            StartCoroutine(SnapAnimation());
        }

        ///////////////// dont rotate clock lid further /////////////// 
        if (!isClosed && !isShut)
        {
            // Keeps the shown angle within 181..361 before it eases toward aimAngle.
            angle = Mathf.Clamp(angle, 181, 361);
        }

        ///////////////// rotate the clock lid /////////////// 
        if (!isClosed && !isShut)
        {
            angle = Mathf.LerpAngle(angle, aimAngle, Time.deltaTime * speed);
            transform.localEulerAngles = Vector3.up * angle;
        }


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

    float SnapAngle(float snapThis, int divider)
    {
        float divideBy = 360f / divider;
        float snapped = Mathf.Round(snapThis / divideBy) * divideBy;
        return snapped;
    }

    IEnumerator SnapAnimation()
    {
        // Snapping eases aimAngle rather than the shown angle; for example, 250 / 90 ≈ 2.78 rounds
        // to 3, giving 270.
        float startAngle = aimAngle;
        float endAngle = SnapAngle(aimAngle, snap); // lerp to this point, so that nickel plate is clicking into the desired handle rotation
        float lerp = 0;
        while (lerp < 1 && !isActive)
        {
            // Doubling deltaTime makes the snap take about half a second, unless a new grab ends
            // it early.
            lerp += Time.deltaTime * 2f;
            aimAngle = Mathf.Lerp(startAngle, endAngle, lerp);
            yield return null;
        }
    }

    public void RotateBack()
    {
        StartCoroutine(RotateBackPlease());
    }

     IEnumerator RotateBackPlease()
     {
         isClosed = true;
         // The lid turns toward target only during these five seconds.
         yield return new WaitForSeconds(5);
         isClosed = false;
    }
}
