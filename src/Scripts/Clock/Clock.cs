/*
 * Stores clock time as one minute-hand angle in degrees, where 360 is an hour and 4320 (12 hours)
 * is a full cycle; the hour angle is that value divided by 12. SetTime and the Add methods write
 * it, GetTime converts it back each LateUpdate, and a SoundWheel on the same object, if present,
 * gets the angle while ticking is on.
 */
using System;
using UnityEngine;

public class Clock : MonoBehaviour {
    public float minuteAngle;
    public Time time;
    SoundWheel soundWheel;
    bool tick = true;
    
    public float MinuteAngle => minuteAngle;
    public float HourAngle => minuteAngle / 12;

    void OnEnable() {
        soundWheel = GetComponent<SoundWheel>();
    }

    public void SetTime(Time newTime) {
        // Whole hours times 360 plus minutes times 6; e.g. 3:30 gives 1080 + 180 = 1260.
        minuteAngle = Mathf.Floor(newTime.hour) * 360 + Mathf.Repeat(newTime.minute, 60) * 6;
    }

    void LateUpdate() {
        time = GetTime();
        if (soundWheel != null && tick) soundWheel.SetAngle(minuteAngle);
    }

    public void AddToMinuteAngle(float angle) {
        // Wraps into 0..4320, so the angle stays within one 12-hour cycle.
        minuteAngle = Mathf.Repeat(minuteAngle + angle, 360 * 12);
    }
    
    public void AddToHourAngle(float angle) {
        minuteAngle = Mathf.Repeat(minuteAngle + angle * 12, 360 * 12);
    }

    public Time GetTime() {
        // The hour is fractional: 1260 gives 210 minutes, so hour 3.5 and minute 30.
        var timeInMinutes = minuteAngle / 6;
        return new Time(timeInMinutes / 60, timeInMinutes % 60);
    }

    public void TickEnable(bool enable) {
        tick = enable;
    }

    [Serializable] public struct Time {
        public float hour;
        public float minute;

        public Time(float hour, float minute) {
            this.hour = hour;
            this.minute = minute;
        }

        public Time RoundedTime {
            get {
                var roundedMinute = Mathf.RoundToInt(minute);
                // A minute that rounds to 60 rolls over to the next whole hour, wrapped to 0..11.
                return roundedMinute == 60 ? new Time(Mathf.Repeat(Mathf.Floor(hour) + 1, 12), 0) : new Time(Mathf.Floor(hour), roundedMinute);
            }
        }

        public bool SameAs(Time timeB) {
            var t1 = RoundedTime;
            var t2 = timeB.RoundedTime;

            // Hours 12 and 0 count as equal, so 12:00 matches 0:00.
            var hourEqual = (QuameVioMath.SameAs(t1.hour, 12) || QuameVioMath.SameAs(t1.hour, 0)) && (QuameVioMath.SameAs(t2.hour, 12) || QuameVioMath.SameAs(t2.hour, 0)) || QuameVioMath.SameAs(t1.hour, t2.hour);
            
            return hourEqual && QuameVioMath.SameAs(t1.minute, t2.minute);
        }

        public string ToString() {
            return hour + " : " + minute;
        }
    }
}
