/*
 * Five seconds after start it shows a restart prompt. A click then reloads saved data, loads the
 * title scene and swaps the prompt for loading text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartWhenDone : MonoBehaviour {
	bool restart;
	public GameObject textRestart;
	public GameObject textLoading;
	
	void Start () {
		StartCoroutine(Wait());
	}
	
	void Update () {
		if (Input.GetMouseButtonDown(0) && restart) {
			SaveSystem.Load(true);
			SceneManager.LoadScene("TitleScreen_New");
			textRestart.SetActive(false);
			textLoading.SetActive(true);
		}
	}

	IEnumerator Wait() {
		yield return new WaitForSeconds(5);
		restart = true; textRestart.SetActive (true);
	}
}
