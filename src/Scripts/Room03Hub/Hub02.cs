/*
 * The second hub sets SaveSystem.CurrentLevel to 1 and saves on entry, then sets the light and
 * gradient effects. It calls zoom.Zoom for the room it last exited to, which Exit stores in
 * exitTo. The facing direction is kept in a static field and saved on each change.
 */
using UnityEngine;

public class Hub02 : Hub {

    //Hub without clock



    public static int FacingDir = 0;



    protected override void Enter()
    {
        SaveSystem.CurrentLevel = 1;
        SaveSystem.Save();

        TapCircles.LightAngle = 55;
        EffectCam.SetGradientColor(Color.black);
        EffectCam.SetGradientMultiply(true);

        
       

        if (exitTo != Name.NONE)
        {
            zoom.Zoom(exitTo, false, ZoomCam.ZoomType.ToHouse);

            


        }

    }


    public override void Exit(Name toRoom)
    {
        exitTo = toRoom;
        RoomManager.ChangeRoom(RoomName, toRoom);

    }

    public override void FadedOut()
    {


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
