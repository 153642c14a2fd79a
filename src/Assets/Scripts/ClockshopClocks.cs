/*
 * Drives the hour hand from clock.HourAngle every LateUpdate, either turning it continuously or
 * letting it step through eased divisions.
 */
using UnityEngine;

public class ClockshopClocks : MonoBehaviour
{
    public Clock clock;
    
    [System.Serializable]
    public class Handle
    {
        public Transform transform;

        /// <summary>
        /// 0 = analog movement, otherwise the handle steps through this many smoothed divisions per turn
        /// </summary>
        public int divisions;

        /// <summary>
        /// The angle is applied negated about local z. In stepped mode the angle is split into a
        /// whole division plus a fraction, and a double SmoothStep eases that fraction. Example
        /// with 12 divisions: divAng is 30, and angle 70 gives main 60 and sub 0.333. The eased
        /// value is about 0.167, which adds about 5 degrees, so the hand shows 65. At angle 75 it
        /// shows exactly 75.
        /// </summary>
        public void SetTime(float angle)
        {
            if (divisions == 0)
            {
                // easy
                transform.localEulerAngles = new Vector3(0f,0f,-angle);
            }
            else
            {
                var divAng = 360f / divisions;

                var main = Mathf.Floor(angle / divAng) * divAng;
                var sub = angle % divAng / divAng;

                transform.localEulerAngles = new Vector3(0f,0f,
                    -(main + Mathf.SmoothStep(0f, divAng, Mathf.SmoothStep(0f, 1f, sub))));
            }
        }
    }

    [Space(10f)]
    public Handle hourHandle;

    void LateUpdate()
    {
        hourHandle.SetTime(clock.HourAngle);
    }
}
