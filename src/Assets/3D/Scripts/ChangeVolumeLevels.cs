/*
 * Copies the slider's current value into masterVolume and passes it to the Wwise "MasterVolume"
 * game parameter whenever SetVolume is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeVolumeLevels : MonoBehaviour
{
	public Slider thisSlider;

	public float masterVolume;

	public void SetVolume(string whatValue)
	{
		masterVolume = thisSlider.value;

		AkSoundEngine.SetRTPCValue("MasterVolume", masterVolume);
	}
}
