/*
 * Plays eventWwise when the left button goes down over this object's collider and eventWwise2 at
 * the release that follows. It finds the collider by raycasting from the main camera at the
 * cursor.
 */
using UnityEngine;

public class Clicked : MonoBehaviour
{
    private bool isActive;
    public string eventWwise;
    public string eventWwise2;
    private Vector3 mouseDownPosition;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !isActive)
        {
            if (IveBeenTapped())
            {
                isActive = true;
                mouseDownPosition = Input.mousePosition;
                AudioManager.Instance.TriggerEvent(eventWwise, this.gameObject);               
            }
        }
        if (Input.GetMouseButtonUp(0) && (isActive == true))
        {
            // The movement check has an empty body. eventWwise2 is sent on every release after a
            // recognised press, whether or not the pointer moved.
            if (!Controll.FingerMoved(mouseDownPosition,30f))
            {
            }
            AudioManager.Instance.TriggerEvent(eventWwise2, this.gameObject);
            isActive = false;
        }
    }

    private bool IveBeenTapped()
    {
        RaycastHit hit;
        hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Only the nearest hit counts, so a collider in front of this one stops the press sound.
        if ((Physics.Raycast(ray, out hit)) && (hit.collider == GetComponent<Collider>()))
        {
            return true;
        }
        return false;
    }

}
