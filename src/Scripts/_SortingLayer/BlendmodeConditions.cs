/*
 * On enable, sets the render mode of each BlendModeEffect in bModes by platform: UnifiedGrab on
 * Android, and Grab on iOS and every other platform. Null entries are skipped, and each non-null
 * entry needs a BlendModeEffect component.
 */
using UnityEngine;

public class BlendmodeConditions : MonoBehaviour
{
    public GameObject[] bModes;
	
	void OnEnable()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			for (var i = 0; i < bModes.Length; i++) 
			{
				if (bModes[i] != null)
					bModes [i].GetComponent<BlendModes.BlendModeEffect> ().RenderMode = BlendModes.RenderMode.Grab;
			}
		} 
		else if (Application.platform == RuntimePlatform.Android)
		{
			for (var i = 0; i < bModes.Length; i++) 
			{
				if (bModes[i] != null)
					bModes [i].GetComponent<BlendModes.BlendModeEffect> ().RenderMode = BlendModes.RenderMode.UnifiedGrab;
			}
		}
		else
		{
			for (var i = 0; i < bModes.Length; i++) 
			{
				if (bModes[i] != null)
					bModes [i].GetComponent<BlendModes.BlendModeEffect> ().RenderMode = BlendModes.RenderMode.Grab;
			}
		}
	}
}
