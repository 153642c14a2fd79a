/*
 * Plays the closing texts on enable. Both texts start transparent. tmp1 fades in over 0.7 seconds,
 * holds until holdTime has passed and the mouse has been pressed, then fades out. When
 * SisterSet.Amalie is false, resText appears at once; otherwise tmpA goes through the same
 * fade-in, hold and fade-out before resText appears.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ValentineDemoEnd : MonoBehaviour {
	public TextMeshPro tmp1;
	public TextMeshPro tmpA;

	public GameObject resText;

	void OnEnable() {
		tmp1.color = new Color(1f, 1f, 1f, 0);
		tmpA.color = new Color(1f, 1f, 1f, 0);

		StartCoroutine(EndAnim());
	}

	IEnumerator EndAnim() {
		Debug.Log("Showing End Texts");
		// Hold lasts 3 seconds when SisterSet.Amalie is set, 7 otherwise.
		float holdTime = SisterSet.Amalie ? 3 : 7;

		// intro fade
		float t = 0;
		while (t < .7f) {
			t += Time.deltaTime;
			// Dividing by 0.7 maps the fade time to 0–1, e.g. t = 0.35 gives SmoothStep at 0.5, an
			// alpha of 0.5.
			tmp1.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(0f, 1f, t * (1f/.7f)));
			yield return null;
		}

		t = 0;
		bool playerInput = false;
		// Both conditions must hold: a press during the hold still waits out holdTime, and after
		// holdTime the loop waits for a press. GetMouseButton also counts a button still held from
		// earlier.
		while (t < holdTime || !playerInput) {
			t += Time.deltaTime;
			if(Input.GetMouseButton(0)) {
				playerInput = true;
			}
			yield return null;
		}

		// intro fade out
		t = 0;
		while (t < .7f) {
			t += Time.deltaTime;
			tmp1.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(1f, 0f, t * (1f/.7f)));
			yield return null;
		}

		if (!SisterSet.Amalie) {
			resText.SetActive(true);
			yield break;
		}

		// doit fade in
		t = 0;
		while (t < .7f) {
			t += Time.deltaTime;
			tmpA.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(0f, 1f, t * (1f/.7f)));
			yield return null;
		}
		// doit fade out

		t = 0;
		playerInput = false;
		while (t < holdTime || !playerInput) {
			t += Time.deltaTime;
			if(Input.GetMouseButton(0)) {
				playerInput = true;
			}
			yield return null;
		}
		t = 0;
		while (t < .7f) {
			t += Time.deltaTime;
			tmpA.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(1f, 0f, t * (1f/.7f)));
			yield return null;
		}

		resText.SetActive(true);
	}
		
	void GoToIntro()
	{
		Singleton<AudioManager>.Instance.TriggerEvent("world_zoom_movement", gameObject);
		ThemeAndAmbience.FallIntoClock();
		RoomManager.ChangeRoom(Room.Name.EndText, Room.Name.ExitToIntro);
	}
}
