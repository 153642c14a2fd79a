/*
 * On enable, sets the sibling Clock to one of two start times, chosen by SisterSet.Amalie.
 */
using UnityEngine;

public class SetClockTime : MonoBehaviour {
    public Clock.Time amalieStartTime;
    public Clock.Time larkeStartTime;

    void OnEnable() {
        GetComponent<Clock>().SetTime(SisterSet.Amalie ? amalieStartTime : larkeStartTime);
    }
}
