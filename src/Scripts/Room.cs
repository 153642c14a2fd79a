using UnityEngine;

public abstract class Room : MonoBehaviour
{
    //Values are stored in the scenes as ints, so only add new names at the end
    public enum Name
    {
        None = 0,
        NONE = 0,
        Intro,
        _01_Hub,
        _01_Well,
        _01_TicketBooth,
        _02_Hub,
        _02_House,
        _02_Clockshop_Day,
        _02_Clockshop_Night,
        _02_PostOffice,
        _03_Hub,
        _03_House,
        _03_Clockshop,
        _03_PostOffice,
        _03_Tower,
        EndText,
        ExitToIntro
    }

    public Name RoomName;
    public Fade.Timing fadeTiming = new Fade.Timing();

    [Space(10)]
    public GameObject amaliePrefab;
    public GameObject laerkePrefab;

    protected abstract void Enter();

    public abstract void Exit(Name toRoom);

    public virtual void FadedOut()
    {
    }

    //The RoomManager enters the room through here
    public void EnterRoom()
    {
        Enter();
    }
}
