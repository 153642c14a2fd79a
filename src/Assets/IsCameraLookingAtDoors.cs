/*
 * Calls woMan.CamLooksAtTower when any collider enters this trigger and CamNotLooksAtTower when
 * one leaves; the collider itself is never checked.
 */
using UnityEngine;

public class IsCameraLookingAtDoors : MonoBehaviour
{
	public WorldLampManager woMan;
	public GameObject cam;

	void OnTriggerEnter(Collider cam)
	{
		woMan.CamLooksAtTower();
	}

	void OnTriggerExit(Collider cam)
	{
		woMan.CamNotLooksAtTower();
	}
}
