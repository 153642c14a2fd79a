using UnityEngine;

public class PlayClockStrikeSound : MonoBehaviour
{

    public void ClockStrike()
    {       
        AudioManager.Instance.TriggerEvent("clock_strike", this.gameObject);
    }



}
