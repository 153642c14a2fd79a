/*
 * Puts the found booth button into its hole when tapped. TapReaction, called from the
 * TapUpCollider base, goes on only if the button was found (or K is held in the editor) and not
 * yet inserted. It then plays a sound and shows the animated button. When LocalUIAnchor finishes,
 * it places the button, sets the static InsertedIt and saves.
 */
using SceneLoader.To;
using UnityEngine;

public class TicketBoothButtonInserter : TapUpCollider {

	public GameObject button;
	public GameObject hole;

	public GameObject buttonIcon;

	[Space(10)]
	public Transform animButton;

	[Space(10)]
	public Transform buttonEndPos;

	[Space(10)]
	public LocalUIShow localUIShow;

	bool startedTapOnCollider;
	public static bool InsertedIt;

	void Awake()
	{
		// InsertedIt is static, so an instance created after insertion starts with the button
		// already placed and its collider off.
		if (InsertedIt)
		{
			PutTheButtonIn();
		}
	}

	protected override void TapReaction()
	{
		if (!GetTicketKey.FoundTicketBoothButton && !(Application.isEditor && Input.GetKey(KeyCode.K)))
			return;

		if (InsertedIt)
		{
			return;
		}

		Singleton<AudioManager>.Instance.TriggerEvent("trainstation_put_button_in", gameObject);
		buttonIcon.SetActive (false);
		animButton.gameObject.SetActive (true);

		LocalUIAnchor.ShowAndUse(localUIShow, () =>
			{
				PutTheButtonIn();
				InsertedIt = true;
				SaveSystem.Save();
			});
	}

	void PutTheButtonIn()
	{
		myCollider.enabled = false;
		animButton.gameObject.SetActive (false);
		button.SetActive (true);
		hole.SetActive (false);
		buttonIcon.SetActive (false);
	}
}
