/*
 * Reports letters tagged tagName entering or leaving this trigger to a WheelNameManager as plus or
 * minus one; Start replaces nameMan with nameManObj's component.
 */
using UnityEngine;

public class TriggerLetter : MonoBehaviour
{
	public WheelNameManager nameMan;
	public GameObject nameManObj;
	public GameObject trigger;

	public string tagName;

	void Start()
	{
		nameMan = nameManObj.GetComponent<WheelNameManager>();
	}

	void OnTriggerEnter(Collider trigger)
	{
		if (trigger.gameObject.CompareTag(tagName))
		{
			nameMan.AddInt();
		}
	}

	void OnTriggerExit(Collider trigger)
	{
		if (trigger.gameObject.CompareTag(tagName))
		{
			nameMan.RemoveInt();
		}
	}
}
