/*
 * One of four direction buttons on the ticket booth, working only while TicketBooth.ZoomedIn is
 * true. A press whose raycast hits this object's collider shows the pressed visual and plays
 * sounds. It then forwards ticBut to gridMan.ButtonPressed if draw.CanMoveTrain allows that
 * direction. The release restores the unpressed visual.
 */
using UnityEngine;

public class TicketBoothButton : MonoBehaviour {

	public GridManager gridMan;
	public DrawGridLine draw;

	public enum TicButton
	{
		Left = 1,
		Up = 2,
		Right = 3,
		Down = 4
	}

	bool isActive;

	public GameObject pressed;
	public GameObject notPressed;

	public TicButton ticBut;

	void Update(){

		if (!TicketBooth.ZoomedIn)
		{
			return;
		}
			
		if (Input.GetMouseButtonDown(0) && !isActive)
		{
			if (IveBeenTapped())
			{
				isActive = true;

				notPressed.SetActive (false);
				pressed.SetActive (true);

				Singleton<AudioManager>.Instance.TriggerEvent("intr_press_lar", gameObject);
				Singleton<AudioManager>.Instance.TriggerEvent("_01trainstation_train_move_machine", gameObject);

				// In the editor, holding LeftShift calls AlreadySolved(true) instead of moving.
				if (Application.isEditor && Input.GetKey(KeyCode.LeftShift))
				{
					draw.AlreadySolved(true);
				}
				else if (draw.CanMoveTrain(ticBut))
				{
					gridMan.ButtonPressed(ticBut);
				}

			}

		}

		if (Input.GetMouseButtonUp(0) && isActive){

			notPressed.SetActive (true);
			pressed.SetActive (false);


			isActive = false;
		}

	}

	bool IveBeenTapped(){
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		if (Physics.Raycast (ray, out hit)) 
		{
			// Physics.Raycast reports the nearest hit, so a collider in front of the button blocks
			// the press.
			if (hit.collider == GetComponent<Collider>())
			{
				return true;
			}
		}
		return false;
	}

}
