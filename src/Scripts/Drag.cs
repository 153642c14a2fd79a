/*
 * Lets the player drag the object vertically. Each frame the pixel change in mouse y is added to
 * world y, and the object moves part of the way there, inside [min, max].
 */
using UnityEngine;

public class Drag : MonoBehaviour
{
    public float speed = 2f;
    private Vector3 targetPos;
    public float min;
    public float max;

    void Start()
    {
        targetPos = transform.position;
    }

    private Vector3 startMousePos;
    bool isActive;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!isActive && IveBeenTapped())
            {
                startMousePos = Input.mousePosition;
                isActive = true;
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (isActive)
            {
                var mousePos = Input.mousePosition;
                var deltaMousePos = mousePos - startMousePos;
                // The mouse y change is in pixels but is added straight to world y. Example: 10
                // pixels with speed 2 at 60 fps moves the object about 0.33 units this frame.
                var yComp = mousePos.y - startMousePos.y;
                // The reference point is reset every frame, so each frame uses only that frame's
                // mouse movement.
                startMousePos = mousePos;

                var targetPos = new Vector3(transform.position.x, transform.position.y + yComp, transform.position.z);
                transform.position = Vector3.Lerp(transform.position, targetPos, speed * Time.deltaTime);

                var clampedPos = transform.position;
                clampedPos.y = Mathf.Clamp(clampedPos.y, min, max);
                transform.position = clampedPos;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (isActive)
            {
                isActive = false;
            }
        }
    }

    bool IveBeenTapped()
    {
        var hit = new RaycastHit();
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit) && hit.collider == GetComponent<Collider>())
        {
            return true;
        }

        return false;
    }
}
