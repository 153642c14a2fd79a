/*
 * Runs the clock shop room. Entering fires the entry and ambience audio events and shows a back
 * button that leads to the level hub. Leaving stops the generator, switches the ambience back to
 * the forest and hands the transition to RoomManager.
 */
using UnityEngine;

public class Clockshop03 : Room {
    public VerticalSwipeCam VerticalSwipeCam;
    public PlayForestAmbience forAmb;
    public Generator gen;
    
    protected override void Enter() {
        Singleton<AudioManager>.Instance.TriggerEvent("clock_shop_enter", gameObject);
        
        Singleton<AudioManager>.Instance.TriggerEvent("amb_clockshop_3", VerticalSwipeCam.gameObject);
        // The percentage RTPC is set to 0 on the same camera object that carries the ambience
        // event.
        Singleton<AudioManager>.Instance.SetRTPC("percentage", 0, VerticalSwipeCam.gameObject);
        
        TapCircles.LightAngle = -55f;
        // The back button's callback goes through Exit, so the generator stop and the ambience
        // switch also run when the player leaves this way.
        BackButton.Show(() => Exit(Room.Name._03_Hub), 0, VerticalSwipeCam);
    }
    
    public override void Exit(Name toRoom) {
        gen.StopGen();
        Singleton<AudioManager>.Instance.TriggerEvent("clock_shop_enter", gameObject);
        forAmb.AmbToForest();
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
