/*
 * On entry, resets the tap-circle light angle to 0 and sets a black, multiplied gradient on the
 * effect camera; leaving only asks RoomManager to change room.
 */
using UnityEngine;

public class ExitToIntro : Room {
    
    protected override void Enter() {
        TapCircles.LightAngle = 0f;

        EffectCam.SetGradientColor(Color.black);
        EffectCam.SetGradientMultiply(true);
    }
    
    public override void Exit(Name toRoom) {
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
