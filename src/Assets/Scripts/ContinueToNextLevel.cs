/*
 * Acts as a tappable Continue label that loads the scene named levelName. OnEnable subscribes to
 * Controll.onTappedCollider and, after five seconds, shows Cont and enables the BoxCollider. A tap
 * that starts on this collider records the pointer position. The next mouse release counts as a
 * press only if Controll.FingerMoved reports no movement; it plays a chime, stops the train and
 * starts the asynchronous load. Hovering switches the label between the enter and exit font sizes.
 */
using System.Collections;
using SceneLoader.From;
using UnityEngine;

public class ContinueToNextLevel : MonoBehaviour {

	public string levelName;

	[Space(10)]
	public GameObject Cont;

	public GameObject colObj;
	public TMPro.TextMeshPro m_Text;

	[Space(10)]
	public float fontSizeEnter;
	public float fontSizeExit;

	public Collider col;

	[Space(10)]
	public TrainTravelling tTrav;

	bool isActive;
	Vector3 mouseDownPosition;

	void OnEnable()
	{
		m_Text = colObj.GetComponent<TMPro.TextMeshPro>();
		m_Text.fontSize = fontSizeExit;


		col = GetComponent<Collider>();
		Controll.onTappedCollider += Controll_onTappedCollider;

		StartCoroutine (ActivateCont ());
	}

	void Controll_onTappedCollider (Collider collider, bool tapStart)
	{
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
				Singleton<AudioManager>.Instance.TriggerEvent("event_chimes", gameObject);
				tTrav.StopTrain ();
				StartCoroutine (LoadScene ());
			}
			// Cleared on every release, so a drag cancels the press and a new tap on the collider
			// is needed.
			isActive = false;
		}

	}

	void OnMouseOver (){

		m_Text.fontSize = fontSizeEnter;
	}

	void OnMouseExit (){

		m_Text.fontSize = fontSizeExit;
	}

	IEnumerator ActivateCont()
	{
		yield return new WaitForSeconds (5);
		Cont.SetActive (true);
		GetComponent<BoxCollider> ().enabled = true;
	}

	IEnumerator LoadScene()
	{
		var asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (levelName);

		while (!asyncLoad.isDone)
		{
			yield return null;
		}
	}
}
