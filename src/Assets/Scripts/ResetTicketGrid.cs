/*
 * While the ticket booth is zoomed in, a tap on this object's own collider shows the pressed look,
 * plays a sound and resets both the grid and the drawn lines. Releasing the button restores the
 * unpressed look. A tap counts only if this collider is the first thing a raycast through the
 * pointer hits.
 */
using UnityEngine;

public class ResetTicketGrid : MonoBehaviour {
	public GridManager gridMan;
	public DrawGridLine drawMan;
	bool isActive;
	public GameObject pressed;
	public GameObject notPressed;
	void Update() {
        if (!TicketBooth.ZoomedIn)
            return;
        //button effect
		if (Input.GetMouseButtonDown(0) && !isActive && IveBeenTapped()){
			isActive = true;
			notPressed.SetActive(false);
			pressed.SetActive(true);
			Singleton<AudioManager>.Instance.TriggerEvent("_01trainstation_train_reset", this.gameObject);
			//trigger reset
			gridMan.Reset();
			drawMan.Reset();
		}
		if (Input.GetMouseButtonUp(0) && isActive){
			notPressed.SetActive(true);
			pressed.SetActive(false);
			isActive =false;
		}
	}
	private bool IveBeenTapped(){
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(ray, out hit)){
			if (hit.collider == GetComponent<Collider>()) {
				return true;
			}
		}
		return false;
	}
}
