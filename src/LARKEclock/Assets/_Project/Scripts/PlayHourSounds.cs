/*
 * A set of public hooks that each post one Wwise event on this object. Most use fixed event names.
 * The ticking, apartment, well and interaction hooks choose between the Amalie and Laerke fields
 * by reading SisterSet.Amalie when called, so the event follows whichever sister is set at that
 * moment.
 */
using UnityEngine;

public class PlayHourSounds : MonoBehaviour
{
    /// <summary>
    /// Event names used while SisterSet.Amalie is true.
    /// </summary>
    [Header("Amalie")]
    public string wwiseEventTicking_Ama;
    public string enterWell_Ama;
    public string enterApartment_Ama;
    public string eventInteraction_Ama;

    [Header("Laerke")]
    public string wwiseEventTicking_Lar;
    public string enterWell_Lar;
    public string enterApartment_Lar;
    public string eventInteraction_Lar;

    public void EnterClockShop()
    {
        AudioManager.Instance.TriggerEvent("clock_shop_enter", this.gameObject);
    }

    public void EnterApartment()
    {
        AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? enterApartment_Ama : enterApartment_Lar, this.gameObject);
    }

    public void EnterWell()
    {
        AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? enterWell_Ama : enterWell_Lar, this.gameObject);
    }

    public void LightOn()
    {
        AudioManager.Instance.TriggerEvent("lightbulb_on", this.gameObject);
    }

    public void LightOff()
    {
        AudioManager.Instance.TriggerEvent("lightbulb_off", this.gameObject);
    }

    public void LockedDoor()
    {
        // This is the same event OpenDoor posts for a tap without Amalie; LockedGate uses the
        // metal variant.
        AudioManager.Instance.TriggerEvent("door_wood_locked", this.gameObject);
    }

    public void LockedGate()
    {
        AudioManager.Instance.TriggerEvent("door_metal_locked", this.gameObject);
    }

    public void ClockTicking()
    {
        AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? wwiseEventTicking_Ama : wwiseEventTicking_Lar, this.gameObject);
    }

    public void Parchment()
    {
        AudioManager.Instance.TriggerEvent("parchment", this.gameObject);
    }

    public void EnterMidnightTower()
    {
        AudioManager.Instance.TriggerEvent("bell_tower_enter", this.gameObject);
    }
  
    public void SmallRaven()
    {
        AudioManager.Instance.TriggerEvent("small_raven", this.gameObject);
    }

    public void Interaction()
    {
        AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? eventInteraction_Ama : eventInteraction_Lar, this.gameObject);
    }
}
