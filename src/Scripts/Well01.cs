/*
 * The well room plays the entry and underwater sounds, sets the light angle, and shows a back
 * button to the first hub. Exit plays the exit sound, restores forest ambience and changes room.
 */
using UnityEngine;

public class Well01 : Room
{
    public VerticalSwipeCam VerticalSwipeCam;
    public PlayForestAmbience forAmb;

    protected override void Enter()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("well_enter_ama", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_underwater", VerticalSwipeCam.gameObject);
        Singleton<AudioManager>.Instance.SetRTPC("percentage", 1f, VerticalSwipeCam.gameObject);
        TapCircles.LightAngle = 0;
        BackButton.Show(() => Exit(Name._01_Hub), 270, VerticalSwipeCam);
    }

    public override void Exit(Name toRoom)
    {
        Singleton<AudioManager>.Instance.TriggerEvent("well_exit_ama", gameObject);
        forAmb.AmbToForest();
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
