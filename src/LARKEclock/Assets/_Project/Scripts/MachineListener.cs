/*
 * Counts contacts through AddInt and RemoveInt. The first frame the count equals contactsNeeded,
 * it plays chimes, sets the static OpenedUp and saves. OnEnable restarts the count at zero.
 */
using UnityEngine;

public class MachineListener : MonoBehaviour
{
    public int contactsNeeded;

    int contactNo;

    public static bool OpenedUp;

    void OnEnable()
    {
        contactNo = 0;
    }

    public void AddInt()
    {
        contactNo++;
    }

    public void RemoveInt()
    {
        contactNo--;
    }

    void Update()
    {
        if (contactNo == contactsNeeded && !OpenedUp)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("event_chimes", gameObject);
            OpenedUp = true;
            SaveSystem.Save();
        }
    }
}
