/*
 * A door that swings open when tapped while SisterSet.Amalie is set. Otherwise a tap plays the
 * locked sound and starts AllBells on every assigned bell. It registers with VerticalSwipeCam in
 * Start, and CanSwipe reports the static doorIsOpen that Rotate sets, so swiping stays blocked
 * until the door has opened.
 */
using UnityEngine;
using System.Collections;

public class OpenDoor : QuameVioSingleton<OpenDoor>, IAllowSwiping
{
    public Collider coll;
    public VerticalSwipeCam VerticalSwipeCam;
    public ClickBell[] bells;
    bool clicked;
    static bool doorIsOpen = false;

    private void Start()
    { 
        if (VerticalSwipeCam != null) { VerticalSwipeCam.SetSwipeAllow(this); }
    }

    private void OnEnable()
    {
        // Restores the open pose on re-enable. The collider is turned off while the door is open
        // so it can no longer be tapped.
        bool isOpen = BellManager.DoorOpened || (SisterSet.Amalie && clicked);
        coll.enabled = !isOpen;
        transform.localRotation = Quaternion.Euler(0, isOpen ? -140 : 0, 0);
        Controll.onTappedCollider += onTappedCollider;
    }

    private void OnDisable() { Controll.onTappedCollider -= onTappedCollider; }

    void onTappedCollider(Collider coll, bool tapStart)
    {
        // Acts on tap release, only on this door's collider, and only until the first opening tap.
        if (!clicked && !tapStart && this.coll == coll)
        {
            if (SisterSet.Amalie)
            {
                Rotate(true);
                clicked = true;
            }
            else
            {
                AudioManager.Instance.TriggerEvent("door_wood_locked", QuameVioSingleton<OpenDoor>.Inst.gameObject);

                for (int i = 0; i < bells.Length; i++) if (bells[i] != null) { StartCoroutine(bells[i].AllBells()); }
            }
        }
    }

    public static void Rotate(bool itsLive)
    {
        // The flag is static, so it outlives this component. With itsLive false, the door snaps
        // open without sound.
        doorIsOpen = true;
        if (itsLive)
        {
            AudioManager.Instance.TriggerEvent("_01house_opening_door", QuameVioSingleton<OpenDoor>.Inst.gameObject);
            QuameVioSingleton<OpenDoor>.Inst.StartCoroutine(QuameVioSingleton<OpenDoor>.Inst.RotateOpen()); 
        }
        else QuameVioSingleton<OpenDoor>.Inst.transform.localRotation = Quaternion.Euler(0, -140, 0);
    }

    IEnumerator RotateOpen()
    {
        coll.enabled = false;
        float time = 0;
        while (time < 1)
        {
            // At half speed, the swing from 0 to -140 degrees takes about two seconds.
            time += Time.deltaTime * 0.5f;
            transform.localRotation = Quaternion.Euler(0, Mathf.SmoothStep(0, -140, time), 0);
            yield return null;
        }

    }

    public bool CanSwipe()
    {
        return doorIsOpen;
    }
}
