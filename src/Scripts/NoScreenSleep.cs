/*
 * Sets the device display to never sleep whenever this component is enabled.
 */
using UnityEngine;

public class NoScreenSleep : MonoBehaviour
{
	private void OnEnable()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
