/*
 * Runs the post office interior. Entry plays the door, post box and indoor rain sounds, sets the
 * Wwise location state to house and switches Controll inside. Exit sets the state back to forest,
 * restores the forest ambience and Controll, then changes room.
 */
using UnityEngine;

public class PostOffice02 : Room {
    public VerticalSwipeCam VerticalSwipeCam;
    public PlayForestAmbience forAmb;

    protected override void Enter() {
        Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "door_wood_enter_ama" : "door_wood_enter_lar", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_post_boxes", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_rain_inside", VerticalSwipeCam.gameObject);
        // The percentage RTPC is set to 0 on the camera object that carries the rain ambience.
        Singleton<AudioManager>.Instance.SetRTPC("percentage", 0, VerticalSwipeCam.gameObject);

        // The location state stays at house until Exit sets it back to forest.
        AkSoundEngine.SetState("location", "house");

        TapCircles.LightAngle = 55f;
        Controll.Inside();

        // The back button goes through Exit, so the location state is reset even when the player
        // leaves with it.
        BackButton.Show(() => Exit(Room.Name._02_Hub), 0, VerticalSwipeCam);
    }

    public override void Exit(Name toRoom) {
        Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "door_wood_exit_ama" : "door_wood_exit_lar", gameObject);

        AkSoundEngine.SetState("location", "forest");
        forAmb.AmbToForest();
        Controll.Outside();
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
