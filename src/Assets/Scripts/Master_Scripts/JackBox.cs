/*
 * Holds a left/right combination lock: each handle pass that is reported is checked against the
 * next entry of combination. Finishing the sequence opens the lid, pops the puppet, saves and
 * shows the ticket. Solved is static, so every instance shares one solved state.
 */
using UnityEngine;
using System.Collections;

public class JackBox : MonoBehaviour
{
	public bool[] combination;

	private int pick;
	[Space(10)]
	public Transform lid;
	public static bool Solved;

	[Space(10)]
	public PuppetController jack;

	public TicketBox ticketBox;

	private void Awake()
	{
		// A box that is already solved starts with its lid open at -90 degrees.
		lid.localRotation = Quaternion.AngleAxis(Solved ? -90 : 0, Vector3.right);
	}

	public void SetTransition(bool toLeft)
	{
		if (Solved)
		{
			return;
		}

		// A wrong direction resets progress to 0 and does not count as the first step of a new
		// try; with combination {true,false}, the passes true, true, false leave the box shut.
		if (combination[pick] == toLeft)
		{
			pick++;
			if (pick == combination.Length)
			{
				OpenTheBox();
			}
		}
		else
		{
			pick = 0;
		}

		// In the editor, any pass made while Left Shift is held opens the box.
		if (Application.isEditor && Input.GetKey(KeyCode.LeftShift))
		{
			OpenTheBox();
		}
	}

	private void OpenTheBox()
	{
		jack.PuppetJump();
		StartCoroutine(OpenIt());
		Solved = true;
		SaveSystem.Save();
		ticketBox.ShowTheTicket();
	}

	private IEnumerator OpenIt()
	{
		AudioManager.Instance.TriggerEvent("jib_box_open_spring", gameObject);
		AudioManager.Instance.TriggerEvent("jib_box_open_lid", gameObject);
		AudioManager.Instance.TriggerEvent("jib_doll_post_pop_up_movement", gameObject);
		float lerp = 0;
		while (lerp < 1)
		{
			lerp += Time.deltaTime * 2.5f;
			// SmoothStep clamps lerp*2, so the lid reaches -90 degrees after 0.2 seconds and holds
			// there until the loop ends at 0.4 seconds.
			lid.localRotation = Quaternion.AngleAxis(Mathf.SmoothStep(0,-90, lerp*2), Vector3.right);
			yield return null;
		}
	}

	/// <summary>
	/// Called when the handle is grabbed and when it is released, so a combination has to be
	/// dialled within one grab.
	/// </summary>
	public void HandleInteraction()
	{
		pick = 0;
	}
}
