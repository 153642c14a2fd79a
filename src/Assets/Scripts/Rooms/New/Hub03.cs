/*
 * Level hub. Entry stores the current level in SaveSystem and saves, and remembers the room it
 * last exited to, so that coming back plays a zoom out of that house. It also keeps and saves the
 * facing direction.
 */
using UnityEngine;

public class Hub03 : Hub {
    /// <summary>
    /// Static, so the facing direction outlives any single hub object and stays readable through
    /// GetFacingDir.
    /// </summary>
    public static int FacingDir;

    protected override void Enter() {
        SaveSystem.CurrentLevel = 2;
        SaveSystem.Save();
        
        TapCircles.LightAngle = 55f;

        EffectCam.SetGradientColor(Color.black);
        EffectCam.SetGradientMultiply(true);

        // exitTo is the room this hub last exited to; None means there was no earlier exit, so no
        // zoom plays.
        if (exitTo != Name.None)
            zoom.Zoom(exitTo, false, ZoomCam.ZoomType.ToHouse);
    }

    public override void Exit(Name toRoom) {
        exitTo = toRoom;
        RoomManager.ChangeRoom(RoomName, toRoom);
    }

    /// <summary>
    /// Empty override: the hub does nothing when it is faded out.
    /// </summary>
    public override void FadedOut() { }

    public override void SetFacingDir(int dir) {
        FacingDir = dir;
        SaveSystem.Save();
    }

    public override int GetFacingDir() {
        return FacingDir;
    }
}
