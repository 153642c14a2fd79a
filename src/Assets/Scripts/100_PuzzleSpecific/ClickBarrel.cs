/*
 * Reports this barrel to barMan on a left-button press and release over its collider. Input is
 * polled each frame, and a ray is cast from the main camera.
 */
using UnityEngine;

public class ClickBarrel : MonoBehaviour
{
    public BarrelManager barMan;
    private bool isActive;
    public enum Barrel {None, Barrel1};
    public Barrel barrel;
    private Vector3 mouseDownPosition;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !isActive)
        {
            if (IveBeenTapped())
            {
                // isActive blocks further presses until release, and mouseDownPosition is the
                // reference point for the movement check.
                isActive = true;
                mouseDownPosition = Input.mousePosition;
            }
        }
        if (Input.GetMouseButtonUp(0) && (isActive == true))
        {
            // If FingerMoved is true for threshold 15, the release is treated as a drag: no sound
            // and no report, though isActive still clears.
            if (!Controll.FingerMoved(mouseDownPosition,15))
            {
                AudioManager.Instance.TriggerEvent("intr_press_ama", this.gameObject); 
                barMan.BarrelPressed (barrel);
            }
            isActive = false;
        }        
    }

    private bool IveBeenTapped()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Only the first hit counts, so any collider in front of this one blocks the tap.
        if ((Physics.Raycast(ray, out hit)) && (hit.collider == GetComponent<Collider>()))
        {
            return true;
        }
        return false;
    }

}
