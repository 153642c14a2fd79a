/*
 * Switches between the Room children. Start enters the first room found. ChangeRoom stops any
 * running change and starts ChangeAnim. ChangeAnim waits and fades out using the old room's
 * timing, switches the old room off and the new one on, raises onRoomChange, enters the new room
 * and fades back in. IsChanging stays true throughout.
 */
using System.Collections;
using UnityEngine;

public class RoomManager : QuameVioSingleton<RoomManager>
{
    //The rooms are children of the RoomManager, only the active room is switched on

    public static bool IsChanging;
    public static Room.Name ActiveRoom;

    public delegate void RoomChange(Room.Name room);
    public static event RoomChange onRoomChange;

    private void Start()
    {
        // Without true, only active children are found, so the first active Room is the starting
        // room.
        Room[] rooms = GetComponentsInChildren<Room>();
        ActiveRoom = rooms[0].RoomName;
        rooms[0].EnterRoom();
    }

    public static void ChangeRoom(Room.Name from, Room.Name to)
    {
        // A change already running is cut off, and IsChanging stays true until the new change
        // ends.
        Inst.StopAllCoroutines();
        Inst.StartCoroutine(Inst.ChangeAnim(Inst.GetRoom(from), Inst.GetRoom(to)));
    }

    private Room GetRoom(Room.Name name)
    {
        Room[] rooms = GetComponentsInChildren<Room>(true);
        for (int i = 0; i < rooms.Length; i++)
        {
            if (rooms[i].RoomName == name)
            {
                return rooms[i];
            }
        }
        return null;
    }

    private IEnumerator ChangeAnim(Room from, Room to)
    {
        IsChanging = true;
        Fade.Timing timing = from.fadeTiming;

        yield return new WaitForSeconds(timing.fadeOutHoldTime);
        yield return Fade.FadeAnim(false, timing.fadeOutTime);
        from.FadedOut();

        from.gameObject.SetActive(false);
        ActiveRoom = to.RoomName;
        to.gameObject.SetActive(true);
        if (onRoomChange != null)
        {
            onRoomChange(ActiveRoom);
        }
        to.EnterRoom();

        yield return new WaitForSeconds(timing.fadeInHoldTime);
        yield return Fade.FadeAnim(true, timing.fadeInTime);
        IsChanging = false;
    }
}
