/*
 * The night clock shop plays shop sounds on entry, sets the house location state, and shows a back
 * button to the second hub. It records HasBeenEntered with a save, which the day shop reads to
 * hide its raven and gems. Exit returns audio to the forest and changes room.
 */
using UnityEngine;

public class Clockshop02_Night : Room
{
    public PlayForestAmbience forAmb;
    public static bool HasBeenEntered = false;

    protected override void Enter()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("clock_shop_enter", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_cs_open", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_rain_inside", gameObject);
        Singleton<AudioManager>.Instance.SetRTPC("percentage", 0, gameObject);
        AkSoundEngine.SetState("location", "house");

        TapCircles.LightAngle = -55;
        BackButton.Show(() => Exit(Name._02_Hub), 0);
        HasBeenEntered = true;
        SaveSystem.Save();
    }

    public override void Exit(Name toRoom)
    {
        Singleton<AudioManager>.Instance.TriggerEvent("clock_shop_enter", gameObject);
        AkSoundEngine.SetState("location", "forest");
        forAmb.AmbToForest();
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
