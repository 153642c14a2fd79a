/*
 * Shows or hides the assigned light object through SwitchIt.
 */
using UnityEngine;

public class GateLights : MonoBehaviour
{
	public GameObject light;

	public void SwitchIt(bool active)
	{
		light.SetActive(active);
	}
}
