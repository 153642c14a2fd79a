/*
 * Sends the ticStart audio event when the object is enabled and ticStop when it is disabled, so
 * the sound follows the object's active state.
 */
using UnityEngine;

public class TickingSound : MonoBehaviour
{
	public string ticStart;
	public string ticStop;

	void OnEnable()
	{
		Singleton<AudioManager>.Instance.TriggerEvent(ticStart, this.gameObject);
	}

	private void OnDisable()
	{
		Singleton<AudioManager>.Instance.TriggerEvent(ticStop, this.gameObject);
	}
}
