/*
 * Maps tapped colliders to rooms. On a tap end that was not a long swipe, the first entry whose
 * collider matches makes the current room exit to its target and zooms the camera toward it.
 */
using System;
using UnityEngine;

public class RoomChangeTrigger : MonoBehaviour
{
    public Room myRoom;
    public ZoomCam zoomCam;
    public ColliderRoom[] colliders;

    private void OnEnable()
    {
        Controll.onTappedCollider += onTappedCollider;
    }

    private void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    private void onTappedCollider(Collider collider, bool tapStart)
    {
        if (tapStart || Controll.SwipedALot)
            return;
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].collider == collider)
            {
                myRoom.Exit(colliders[i].toRoom);
                zoomCam.CamZoom(colliders[i].toRoom);
                break;
            }
        }
    }

    /// <summary>
    /// An inspector pair of a collider and the room it leads to.
    /// </summary>
    [Serializable]
    public class ColliderRoom
    {
        public Collider collider;
        public Room.Name toRoom;
    }
}
