/*
 * Each LateUpdate sets the hour and minute handles to the Clock's angles, negated on the local Z
 * axis.
 */
using System;
using UnityEngine;

public class ClockHandles : MonoBehaviour {
    public Clock clock;
    
    [Space(10)]
    public Handle hourHandle;
    public Handle minuteHandle;
    
    void LateUpdate() {
        hourHandle.SetTime(clock.HourAngle);
        minuteHandle.SetTime(clock.MinuteAngle);
    }

    [Serializable] public class Handle {
        public Transform transform;
        public int divisions;
        
        public void SetTime(float angle) {
            // With divisions 0 the hand turns continuously; otherwise it moves in steps of 360 /
            // divisions, eased by a double SmoothStep. E.g. with 60 divisions (6-degree steps),
            // angle 93 gives base 90 and l 0.5, and the hand shows 93.
            if (divisions == 0) transform.localEulerAngles = new Vector3(0, 0, -angle);
            else {
                var div = 360f / divisions;
                var angleDiv = Mathf.Floor(angle / div) * div;
                var l = angle % div / div;
                
                transform.localEulerAngles = new Vector3(0, 0, -(angleDiv + Mathf.SmoothStep(0, div, Mathf.SmoothStep(0, 1, l))));
            }
        }
    }
}
