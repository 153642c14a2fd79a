/*
 * ClockStrike posts the fixed clock_strike Wwise event on this object.
 */
using UnityEngine;

public class PlayTowerClockStrike : MonoBehaviour
{

    public void ClockStrike()
    {       
        AudioManager.Instance.TriggerEvent("clock_strike", this.gameObject);
    }



}
