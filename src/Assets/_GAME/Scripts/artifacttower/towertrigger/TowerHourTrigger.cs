/*
 * Plays a light tower chime whenever a collider tagged C1 enters the trigger, except on the first
 * such entry. The camera height is passed as the percentage audio parameter.
 */
using UnityEngine;

public class TowerHourTrigger : MonoBehaviour
{
	public GameObject minuteHand;

	public VerticalSwipeCam cam;

	private float towerRange;

	/// <summary>
	/// Stays 0 until the first C1 entry, then stays 1.
	/// </summary>
	private int firstStrike;

	private void OnTriggerEnter(Collider minuteHand)
	{
		if (!minuteHand.gameObject.CompareTag("C1"))
		{
			return;
		}
		switch (firstStrike)
		{
		case 1:
			towerRange = cam.height;
			Singleton<AudioManager>.Instance.SetRTPC("percentage", towerRange, base.gameObject);
			Singleton<AudioManager>.Instance.TriggerEvent("tower_chime_light", base.gameObject);
			break;
		case 0:
			firstStrike = 1;
			break;
		}
	}
}
