/*
 * Drags objects tagged PuffyPeanut toward the cursor. A mouse press grabs the Rigidbody2D of a
 * tagged collider within 1 unit of the cursor, and the last match found wins. While held,
 * FixedUpdate sets its velocity toward the cursor, and a release drops it.
 */
using UnityEngine;

public class DragPuffyPeanut : MonoBehaviour
{
    public float dragSpeed;
    public float magnetForce;
    public float magnetMax;

    private Rigidbody2D grabbedObject;

    private static Vector2 MousePos
    {
        get
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The cursor position comes from a 3D raycast, so it needs a 3D collider under the
            // cursor; a miss yields (0,0).
            return Physics.Raycast(ray, out hit) ? new Vector2(hit.point.x, hit.point.y) : Vector2.zero;
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Collider2D[] grabbed = Physics2D.OverlapCircleAll(MousePos, 1f);
            for (int i = 0; i < grabbed.Length; i++)
            {
                if (grabbed[i].CompareTag("PuffyPeanut"))
                {
                    grabbedObject = grabbed[i].GetComponent<Rigidbody2D>();
                    Debug.Log("Grabbing Peanut");
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            grabbedObject = null;
        }
    }

    private void FixedUpdate()
    {
        if (grabbedObject == null)
        {
            return;
        }

        Vector2 direction = MousePos - grabbedObject.position;

        if (direction.magnitude <= magnetMax)
        {
            // Speed scales with distance: 0.5 units away with force 10 gives 5 units per second.
            // Beyond magnetMax the velocity is left as it was.
            grabbedObject.velocity = direction * magnetForce;
        }
    }
}
