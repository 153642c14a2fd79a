/*
 * A hub room whose entry sets the light angle and gradient effects. If the room was left before,
 * it calls zoom.Zoom for the room it last exited to. It runs the world entry sequence while
 * HasBeenEntered is false. FacingDir is static and is saved through SaveSystem on every change.
 */
using UnityEngine;

public class Hub01 : Hub
{

    //Hub with the clocktower visible behind

    public EnterTheClockWorld enterTheWorld;

    public static bool HasBeenEntered = false;
    public static int FacingDir = 0;
    protected override void Enter()
    {
        TapCircles.LightAngle = 55;
        EffectCam.SetGradientColor(Color.black);
        EffectCam.SetGradientMultiply(true);

        if (exitTo != Name.NONE)
        {
            zoom.Zoom(exitTo, false, ZoomCam.ZoomType.ToHouse);
        }
        if (!HasBeenEntered)
        {
            enterTheWorld.EnterTheWorld();
        }
    }

    public override void Exit(Name toRoom)
    {
        exitTo = toRoom;
        RoomManager.ChangeRoom(RoomName, toRoom);
    }

    public override void SetFacingDir(int dir)
    {
        FacingDir = dir;
        SaveSystem.Save();
    }

    public override int GetFacingDir()
    {
        return FacingDir;
    }



}
