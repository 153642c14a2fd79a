/*
 * Starts and stops the ticking loop by posting its start event and a separate stop event on this
 * object.
 */
using UnityEngine;

public class PlayTickingSound : MonoBehaviour
{     
    public void TickingSound()
    {
        AudioManager.Instance.TriggerEvent("ama_ticking_loop", this.gameObject);
    }

    public void TickingSoundStop()
    {
        AudioManager.Instance.TriggerEvent("ama_ticking_loop_stop", this.gameObject);
    }
}
