/*
 * Zooms the camera into a ticket booth when its collider is tapped, and back out through the back
 * button. It switches the location audio state between train_station and forest. The static
 * ZoomedIn flag and the disabled collider block re-entry while zoomed in. Outside the Level2
 * scene, entry also requires Hub01.HasBeenEntered.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TicketBooth : MonoBehaviour {
    public Room.Name name;
    public Collider collider;
    public ZoomCam zoomCam;
    public static bool ZoomedIn;

    private void OnEnable()
    {
        Controll.onTappedCollider += onTappedCollider;
    }

    private void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    public void Enter()
    {
        zoomCam.Zoom(name, true, ZoomCam.ZoomType.Smooth);
        BackButton.Show(Exit, 90);
        ZoomedIn = true;
        collider.enabled = false;
        AkSoundEngine.SetState("location", "train_station");
    }

    public void Exit()
    {
        zoomCam.Zoom(name, false, ZoomCam.ZoomType.Smooth);
        ZoomedIn = false;
        collider.enabled = true;
        AkSoundEngine.SetState("location", "forest");
    }

    private void onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart)
            return;
        if (ZoomedIn)
            return;
        if (this.collider != collider)
            return;
        if (SceneManager.GetActiveScene().name != "Level2" && !Hub01.HasBeenEntered)
            return;
        Enter();
    }
}
