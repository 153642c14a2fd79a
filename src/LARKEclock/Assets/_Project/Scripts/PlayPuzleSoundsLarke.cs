/*
 * Hooks that post fixed Wwise events on this object: lamp pull, lamp release and the fish bowl
 * interaction.
 */
using UnityEngine;

public class PlayPuzleSoundsLarke : MonoBehaviour
{
    public void PlayLampOn()
    {
        AudioManager.Instance.TriggerEvent("larke_lamp_pull", this.gameObject);
    }

    public void PlayLampOff()
    {
        AudioManager.Instance.TriggerEvent("larke_lamp_release", this.gameObject);
    }

    public void PlayFishbowl()
    {
        AudioManager.Instance.TriggerEvent("intr_fish_bowl", this.gameObject);
    }
}
