/*
 * Checks the vertical swipe camera rig: dragging moves it between min and max, AnimateToHeight
 * eases it while input is blocked, a locked door stops swiping until it is tapped open, and a
 * cinematic move drives its height. Rig parents the main camera under an object carrying
 * VerticalSwipeCam and adds a Controll object, and each case loads a fresh save first. The rig's
 * height fraction is also read back from the percentage value set on the sound engine for the rig
 * object.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    // The room's camera rig: VerticalSwipeCam on the main camera's parent, Controll in the scene.
    static VerticalSwipeCam Rig(float min, float max, bool startingAtTop = false)
    {
        var rig = Make("CameraRig");
        MainCamera().transform.SetParent(rig.transform, false);
        var cam = rig.AddComponent<VerticalSwipeCam>();
        cam.min = min;
        cam.max = max;
        cam.startingAtTop = startingAtTop;
        Add<Controll>("Controll");
        return cam;
    }

    /// <summary>
    /// Reads the last percentage value set on the sound engine for that object.
    /// </summary>
    static float Percentage(GameObject emitter) { return AkSoundEngine.ObjectRTPCs[emitter]["percentage"]; }

    [Fact]
    public void J027_VerticalSwipeMovesAndClampsTheRig()
    {
        SaveSystem.Load(true);
        var cam = Rig(0f, 5f);
        UnityHost.Frame();
        Assert.Equal(0f, cam.transform.localPosition.y, 3);

        // A drag from screen y 900 to y 100, then 1 s to settle. The rig must reach its max of 5,
        // with height and percentage both at 1 and the button shown.
        UnityHost.Drag(new Vector2(960, 900), new Vector2(960, 100));
        UnityHost.Seconds(1f);

        Assert.Equal(5f, cam.transform.localPosition.y, 2);
        Assert.Equal(1f, cam.height, 2);
        Assert.Equal(1f, Percentage(cam.gameObject), 2);
        Assert.True(cam.ButtonVisible);
    }

    [Fact]
    public void J027_AnimateToHeightBlocksInputWhileEasing()
    {
        SaveSystem.Load(true);
        var cam = Rig(0f, 4f, startingAtTop: true);
        UnityHost.Frame();
        Assert.Equal(4f, cam.transform.localPosition.y, 3);

        // Easing from 4 to 0: at 0.5 s the rig is between the ends and input is blocked. By 1.1 s
        // it has arrived and the percentage is 0.
        cam.AnimateToHeight(0f);
        UnityHost.Seconds(0.5f);
        Assert.True(VerticalSwipeCam.AnimatingCam);
        Assert.True(Controll.IsBlocked);
        Assert.InRange(cam.transform.localPosition.y, 0.1f, 3.9f);

        UnityHost.Seconds(0.6f);
        Assert.False(VerticalSwipeCam.AnimatingCam);
        Assert.Equal(0f, cam.transform.localPosition.y, 3);
        Assert.Equal(0f, Percentage(cam.gameObject), 3);

        cam.AnimateToHeight(1f);
        UnityHost.Frame();
        cam.gameObject.SetActive(false); // the room is left while it eases
        Assert.False(Controll.IsBlocked);
    }

    [Fact]
    public void J027_LockedDoorStopsSwipingUntilItOpens()
    {
        SaveSystem.Load(true);
        SisterSet.SetAmalie();
        // OpenDoor keeps its open state in a private static that outlives a test
        typeof(OpenDoor).GetField("doorIsOpen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        var cam = Rig(0f, 5f);
        var door = Add<BoxCollider>("door", new Vector3(0, 0, 0));
        door.size = new Vector3(1, 2, 0.2f);
        // The door is inactive while OpenDoor is added and wired, so OpenDoor wakes with its
        // collider, bells and camera already set.
        door.gameObject.SetActive(false);
        var openDoor = door.gameObject.AddComponent<OpenDoor>();
        openDoor.coll = door;
        openDoor.bells = new ClickBell[0];
        openDoor.VerticalSwipeCam = cam;
        door.gameObject.SetActive(true);
        UnityHost.Frame();

        UnityHost.Drag(new Vector2(100, 900), new Vector2(100, 100));
        UnityHost.Seconds(1f);
        // While the door is locked, the drag leaves the rig at 0.
        Assert.Equal(0f, cam.transform.localPosition.y, 3);

        // Tapping the door opens it. After 2 s, the same drag now takes the rig to 5.
        UnityHost.Tap(ScreenOf(door.transform.position));
        UnityHost.Seconds(2f);
        UnityHost.Drag(new Vector2(100, 900), new Vector2(100, 100));
        UnityHost.Seconds(1f);
        Assert.Equal(5f, cam.transform.localPosition.y, 2);
    }

    [Fact]
    public void J027_CinematicMoveDrivesTheHeight()
    {
        SaveSystem.Load(true);
        var cam = Rig(0f, 10f, true);
        var move = Add<CinematicMove>("CinematicMove", default, cam.transform);
        move.speed = 0.5f;
        move.accelCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        UnityHost.Frame();
        Assert.Equal(10f, cam.transform.localPosition.y, 3); // starts at the top and moves down

        // Space starts the move. With speed 0.5 and a linear ramp, the rig is expected near
        // halfway after 1 s, from 10 down to about 5.
        UnityHost.PressKey(KeyCode.Space);
        UnityHost.Seconds(1f);

        Assert.InRange(cam.transform.localPosition.y, 4.5f, 5.5f);
        Assert.Equal(cam.height, Percentage(cam.gameObject), 3);
    }
}
