/*
 * Swaps between the lit and default bush objects through the singleton instance, and does nothing
 * when no instance exists.
 */
using UnityEngine;

public class ClockshopBushes : QuameVioSingleton<ClockshopBushes>
{
    public GameObject litBushes;
    public GameObject defaultBushes;

    public static void SetActive(bool active)
    {
        if (Inst == null)
        {
            return;
        }

        Inst.litBushes.SetActive(active);
        Inst.defaultBushes.SetActive(!active);
    }
}
