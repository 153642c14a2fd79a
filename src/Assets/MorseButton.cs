/*
 * Turns a tap on this object into a three-symbol Morse sequence played on morseMac. A tap that
 * starts on this object's own collider sets isActive and disables the BoxCollider of every listed
 * button. On the next mouse release, Update either cancels (the pointer moved, so the colliders
 * come back) or lights buttonLight and starts the sequence chosen by the object's tag. Each
 * sequence coroutine waits out every symbol, then turns the light off, plays the release sound and
 * restores the colliders. OnEnable subscribes to Controll.onTappedCollider and OnDisable
 * unsubscribes.
 */
using System.Collections;
using UnityEngine;

public class MorseButton : MonoBehaviour
{
	public GameObject[] button;

	[Space(10)]
	public GameObject buttonLight;

	[Space(10)]
	public MorseMachine morseMac;
	[Space(10)]
	public float shortTime;
	public float longTime;

	/// <summary>
	/// Pointer position at tap start, compared on release to tell a tap from a drag.
	/// </summary>
	Vector3 mouseDownPosition;
	/// <summary>
	/// True from tap start until the next mouse release; while set, further taps are ignored.
	/// </summary>
	bool isActive;
	Collider col;

	void OnEnable()
	{
		Controll.onTappedCollider += Controll_onTappedCollider;
		// Cached so the tap handler reacts only to this object's own collider.
		col = GetComponent<Collider>();
	}

	/// <summary>
	/// Acts only on the start of a tap on col while no press is active. Disabling every listed
	/// button's collider keeps other buttons from starting a sequence until this one finishes or is
	/// cancelled. Each non-null entry must carry a BoxCollider.
	/// </summary>
	void Controll_onTappedCollider(Collider collider, bool tapStart)
	{
		if (tapStart && !isActive && collider == col)
		{
			Singleton<AudioManager>.Instance.TriggerEvent("intr_press_ama", gameObject);
			isActive = true;
			mouseDownPosition = Input.mousePosition;

			// Disable all Colliders
			for (int i = 0; i < button.Length; i++)
				if (button[i] != null)
				{
					button[i].GetComponent<BoxCollider>().enabled = false;
				}
		}
	}

	void OnDisable()
	{
		// Removes the handler so the static event stops calling a disabled component.
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	void Update()
	{
		// Any left-button release ends the press, wherever the pointer is.
		if (Input.GetMouseButtonUp(0) && isActive)
		{
			isActive = false;
			// When Controll.FingerMoved returns true for the down position and 15f, the press
			// counts as a drag: the colliders return and no sequence plays.
			if (Controll.FingerMoved(mouseDownPosition, 15f))
			{
				// Re-enable all Colliders
				for (int i = 0; i < button.Length; i++)
					if (button[i] != null)
					{
						button[i].GetComponent<BoxCollider>().enabled = true;
					}
				return;
			}

			// The light stays on until the chosen sequence coroutine finishes.
			buttonLight.SetActive(true);

			// Only tags C1 to C6 start a sequence; with any other tag the light stays on and the
			// colliders stay disabled.
			if (gameObject.tag == "C1")
				StartCoroutine(MorseCode1());
			if (gameObject.tag == "C2")
				StartCoroutine(MorseCode2());
			if (gameObject.tag == "C3")
				StartCoroutine(MorseCode3());
			if (gameObject.tag == "C4")
				StartCoroutine(MorseCode4());
			if (gameObject.tag == "C5")
				StartCoroutine(MorseCode5());
			if (gameObject.tag == "C6")
				StartCoroutine(MorseCode6());
		}
	}

	/// <summary>
	/// Long, short, short. Each symbol's coroutine is started and followed by a wait of its own
	/// length, so the symbols play one after another; with longTime 1 and shortTime 0.4 the light
	/// goes off after 1.8 seconds.
	/// </summary>
	IEnumerator MorseCode1()
	{
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);

		// Re-enable all Colliders
		buttonLight.SetActive(false);
		// Release sound and collider restore come only after the last wait, so no new press can
		// begin mid-sequence.
		Singleton<AudioManager>.Instance.TriggerEvent("morse_button_release", gameObject);
		for (int i = 0; i < button.Length; i++)
			if (button[i] != null)
			{
				button[i].GetComponent<BoxCollider>().enabled = true;
			}
	}

	/// <summary>
	/// Short, short, long; same timing and cleanup as the first sequence.
	/// </summary>
	IEnumerator MorseCode2()
	{
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);

		// Re-enable all Colliders
		buttonLight.SetActive(false);
		Singleton<AudioManager>.Instance.TriggerEvent("morse_button_release", gameObject);
		for (int i = 0; i < button.Length; i++)
			if (button[i] != null)
			{
				button[i].GetComponent<BoxCollider>().enabled = true;
			}
	}

	/// <summary>
	/// Short, long, short.
	/// </summary>
	IEnumerator MorseCode3()
	{
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);

		// Re-enable all Colliders
		buttonLight.SetActive(false);
		Singleton<AudioManager>.Instance.TriggerEvent("morse_button_release", gameObject);
		for (int i = 0; i < button.Length; i++)
			if (button[i] != null)
			{
				button[i].GetComponent<BoxCollider>().enabled = true;
			}
	}

	/// <summary>
	/// Three shorts; total time is 3 × shortTime.
	/// </summary>
	IEnumerator MorseCode4()
	{
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);

		// Re-enable all Colliders
		buttonLight.SetActive(false);
		Singleton<AudioManager>.Instance.TriggerEvent("morse_button_release", gameObject);
		for (int i = 0; i < button.Length; i++)
			if (button[i] != null)
			{
				button[i].GetComponent<BoxCollider>().enabled = true;
			}
	}

	/// <summary>
	/// Long, short, long.
	/// </summary>
	IEnumerator MorseCode5()
	{
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);
		StartCoroutine(morseMac.ShortDown());
		yield return new WaitForSeconds(shortTime);
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);

		// Re-enable all Colliders
		buttonLight.SetActive(false);
		Singleton<AudioManager>.Instance.TriggerEvent("morse_button_release", gameObject);
		for (int i = 0; i < button.Length; i++)
			if (button[i] != null)
			{
				button[i].GetComponent<BoxCollider>().enabled = true;
			}
	}

	/// <summary>
	/// Three longs; total time is 3 × longTime.
	/// </summary>
	IEnumerator MorseCode6()
	{
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);
		StartCoroutine(morseMac.LongDown());
		yield return new WaitForSeconds(longTime);

		// Re-enable all Colliders
		buttonLight.SetActive(false);
		Singleton<AudioManager>.Instance.TriggerEvent("morse_button_release", gameObject);
		for (int i = 0; i < button.Length; i++)
			if (button[i] != null)
			{
				button[i].GetComponent<BoxCollider>().enabled = true;
			}
	}
}
