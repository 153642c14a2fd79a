/*
 * Tappable exit label. A tap starting on this collider arrives through Controll.onTappedCollider,
 * subscribed between OnEnable and OnDisable. If the release polled in Update comes without pointer
 * movement, it clears the lost-time number, plays the zoom sound, starts the clock fall, hides the
 * label and changes room from EndText to ExitToIntro. Hovering sets the font size.
 */
using SceneLoader.From;
using UnityEngine;

public class FromTextToExit : MonoBehaviour {

	[Space(10)]
	public GameObject colObj;
	public TMPro.TextMeshPro m_Text;

	[Space(10)]
	public float fontSizeEnter;
	public float fontSizeExit;

	public Collider col;

	[Space(10)]
	public TimeYouLost timeNumber;

	bool isActive;
	Vector3 mouseDownPosition;

	void OnEnable()
	{
		m_Text = colObj.GetComponent<TMPro.TextMeshPro>();
		m_Text.fontSize = fontSizeExit;

		col = GetComponent<Collider>();
		Controll.onTappedCollider += Controll_onTappedCollider;
	}

	void Controll_onTappedCollider (Collider collider, bool tapStart)
	{
		// isActive blocks a second tap start until the release in Update clears it.
		if (tapStart && !isActive && collider == col)
		{
			isActive = true;
			mouseDownPosition = Input.mousePosition;
		}
	}

	void OnDisable()
	{
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	void Update() {

		if (Input.GetMouseButtonUp(0) && isActive)
		{

			if (!Controll.FingerMoved (mouseDownPosition))
			{
				timeNumber.RemoveMinutes ();
				Singleton<AudioManager>.Instance.TriggerEvent("world_zoom_movement", gameObject);
				ThemeAndAmbience.FallIntoClock();
				m_Text.enabled = false;
				RoomManager.ChangeRoom(Room.Name.EndText, Room.Name.ExitToIntro);
			}
			isActive = false;
		}

	}

	void OnMouseOver (){

		m_Text.fontSize = fontSizeEnter;
	}

	void OnMouseExit (){

		m_Text.fontSize = fontSizeExit;
	}
}
