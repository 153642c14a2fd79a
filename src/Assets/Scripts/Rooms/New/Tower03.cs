/*
 * Runs the tower room. Awake fills in a missing camera reference. Entry plays the tower audio,
 * sets the percentage RTPC to 1 and switches to inside controls. Exit restores the forest ambience
 * and outside controls before changing room.
 */
using UnityEngine;

public class Tower03 : Room {
    public VerticalSwipeCam VerticalSwipeCam;
    public PlayForestAmbience forAmb;

    private void Awake() {
        // When no camera is assigned in the inspector, the first VerticalSwipeCam found among the
        // children is used; Enter dereferences this field on every entry.
        if (VerticalSwipeCam == null) {
            VerticalSwipeCam = GetComponentInChildren<VerticalSwipeCam>();
        }
    }

    protected override void Enter() {
        Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "tower_enter" : "tower_enter", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_tower", VerticalSwipeCam.gameObject);
        // The percentage starts at 1 here, while the other rooms start it at 0.
        Singleton<AudioManager>.Instance.SetRTPC("percentage", 1, VerticalSwipeCam.gameObject);
        TapCircles.LightAngle = 55f;
        Controll.Inside();

        BackButton.Show(() => Exit(Room.Name._03_Hub), 0, VerticalSwipeCam);
    }

    public override void Exit(Name toRoom) {
        Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "tower_enter" : "tower_enter", gameObject);
        forAmb.AmbToForest();
        Controll.Outside();
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
