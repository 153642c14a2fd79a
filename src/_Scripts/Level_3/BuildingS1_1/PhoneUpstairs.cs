/*
 * Once at Start, shows whichever of two objects matches SisterSet.Amalie, then disables itself
 * since it has nothing more to do per frame.
 */
using UnityEngine;

public class PhoneUpstairs : MonoBehaviour
{
	public GameObject amalie, laerke;
	// Use this for initialization
	void Start()
	{
		amalie.SetActive(SisterSet.Amalie);
		laerke.SetActive(!SisterSet.Amalie);
		enabled = false;
	}
}
