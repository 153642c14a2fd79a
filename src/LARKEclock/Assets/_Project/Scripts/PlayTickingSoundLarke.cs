/*
 * Posts two fixed intro events on this object: dragging the hand and the clock strike.
 */
using UnityEngine;

public class PlayTickingSoundLarke : MonoBehaviour
{
    public void PlaySound()
    {
        AudioManager.Instance.TriggerEvent("intro_drag_hand_lar", this.gameObject);
    }

    public void ClockStrike()
    {
        AudioManager.Instance.TriggerEvent("intro_clock_strike", this.gameObject);
    }
}
