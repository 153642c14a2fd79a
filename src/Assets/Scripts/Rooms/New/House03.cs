/*
 * Runs a house interior. Entry and exit play door sounds chosen by the selected sister and switch
 * Controll between inside and outside. Exit also restores the forest ambience before RoomManager
 * changes room.
 */
using UnityEngine;

public class House03 : Room {
    public VerticalSwipeCam VerticalSwipeCam;
    public PlayForestAmbience forAmb;
    public MechAnimEnable birdAnim;

    protected override void Enter() {
        Singleton<AudioManager>.Instance.TriggerEvent(
            SisterSet.Amalie ? "door_wood_enter_ama" : "door_wood_enter_lar", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_house_3", VerticalSwipeCam.gameObject);

        TapCircles.LightAngle = 55f;
        Controll.Inside();

        BackButton.Show(() => Exit(Room.Name._03_Hub), 0, VerticalSwipeCam);
    }

    public override void Exit(Name toRoom) {
        Singleton<AudioManager>.Instance.TriggerEvent(
            SisterSet.Amalie ? "door_wood_exit_ama" : "door_wood_exit_lar", gameObject);

        // The bird sound is stopped only when the sister is not Amalie.
        if (!SisterSet.Amalie) {
            birdAnim.StopBirdSound();
        }

        forAmb.AmbToForest();

        Controll.Outside();
        // The room change comes last, after the audio and the Controll state have been set back
        // for outdoors.
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
