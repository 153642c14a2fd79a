/*
 * PlaySound posts the inspector-set Wwise event on this object each time it is called.
 */
using UnityEngine;

public class PlayWwiseSound : MonoBehaviour
{

    public string wwiseEvent;

    public void PlaySound()
    {
        AudioManager.Instance.TriggerEvent(wwiseEvent, this.gameObject);
    }


}
