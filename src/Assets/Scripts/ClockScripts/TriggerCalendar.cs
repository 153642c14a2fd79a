/*
 * Each collider entering this trigger adds a count on the CalendarManager, and each one leaving
 * removes it.
 */
using UnityEngine;

public class TriggerCalendar : MonoBehaviour
{
    public CalendarManager calMan;

    void OnTriggerEnter(Collider other)
    {
        calMan.AddInt();
    }

    void OnTriggerExit(Collider other)
    {
        calMan.RemoveInt();
    }
}
