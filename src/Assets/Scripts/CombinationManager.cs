/*
 * Decides when a post box combination lock opens. AddInt and RemoveInt raise and lower combNo, and
 * Update calls Correct or Wrong on the ClickMailButton whenever combNo reaches or leaves 4; the
 * button reports back through ButtonPressed. With 4 counted and the button pressed, the matching
 * static DoorOpen flag is set and saved, the calendar door opens, the win collider and key appear,
 * and this object is destroyed. Awake does the same reveal, without sound, when the flag is
 * already set.
 */
using UnityEngine;

public class CombinationManager : MonoBehaviour
{
	public GameObject win;

	public DragCalendarDoor dragDoor;
	
	public GameObject key;
	
	[Space(10)]
	
	public DoorIdentifier doorIdentifier;
	
	private int combNo;
	private bool buttonPressed;
	private bool isSolved;
	
	public static bool DoorOpenA;
	public static bool DoorOpenB;
	public static bool DoorOpenC;

	public ClickMailButton cmBut;

	private void Awake()
	{
		// && binds tighter than ||, so each line tests one door's identifier against its own flag.
		if (doorIdentifier == DoorIdentifier.PostBoxA && DoorOpenA == true ||
		    doorIdentifier == DoorIdentifier.PostBoxB && DoorOpenB == true ||
			doorIdentifier == DoorIdentifier.PostBoxC && DoorOpenC == true)
		{
			win.GetComponent<Collider>().enabled = true;
			key.SetActive(true);
			Destroy(gameObject);
		}
	}
	
	private void OnEnable()
	{
		combNo = 0;
	}
	

	private void Start()
	{
		//debug
		Debug.Log(combNo);
	}

	public void AddInt()
	{
		combNo++;
	}

	public void RemoveInt()
	{
		combNo--;
		//debug
		Debug.Log(combNo);
	}

	public void ButtonPressed()
	{
		buttonPressed = true;
	}

	private void Update()
	{
		if (doorIdentifier == DoorIdentifier.PostBoxA && DoorOpenA == true ||
		    doorIdentifier == DoorIdentifier.PostBoxB && DoorOpenB == true ||
		    doorIdentifier == DoorIdentifier.PostBoxC && DoorOpenC == true) return;

		// isSolved mirrors combNo == 4, so Correct and Wrong fire only when that changes.
		if (combNo == 4 && isSolved == false)
		{
			cmBut.Correct();
			isSolved = true;
		}

		if (combNo != 4 && isSolved == true)
		{
			cmBut.Wrong();
			isSolved = false;
		}

		if (combNo == 4 && buttonPressed == true)
		{
            Singleton<AudioManager>.Instance.TriggerEvent("pb_button_release_win", gameObject);

			// win thing
			switch (doorIdentifier)
			{
				case DoorIdentifier.PostBoxA:
					DoorOpenA = true;
					break;
				case DoorIdentifier.PostBoxB:
					DoorOpenB = true;
					break;
				case DoorIdentifier.PostBoxC:
					DoorOpenC = true;
					break;
			}
			
			SaveSystem.Save();

			dragDoor.OpenCalendar();
			win.GetComponent<Collider>().enabled = true;
			key.SetActive(true);
			// Destroying the object ends Update, so the win branch runs once.
			Destroy(gameObject);
		}
	}
}
