/*
 * Posts the configured Wwise event on this object once, at Start.
 */
using UnityEngine;

public class PlayGunfire : MonoBehaviour
{
    public string wwiseEvent;

    void Start()
    {
        AudioManager.Instance.TriggerEvent(wwiseEvent, this.gameObject);
    }
}
