using System;
using UnityEngine;

public class BoxHandleMove : MonoBehaviour
{
    public Clock clock;

    [Serializable]
    public class Handle
    {
        public Transform transform;
        public int divisions;

        public void SetTime(float angle) {
            // With zero divisions the hand follows the angle directly, which also avoids dividing
            // by zero.
            if (divisions == 0) {
                transform.localEulerAngles = new Vector3(0, 0, -angle);
                return;
            }

            // we want to apply the `angle` to the given
            // number of divisions of the clock handle
            float divSize = 360f / divisions;
            // The hand eases from tick to tick. With 60 divisions, divSize is 6. An angle of 45
            // gives floorTick 42 and rem 0.5, and the eased offset of 3 yields 45.
            float floorTick = Mathf.Floor(angle / divSize) * divSize;
            float rem = (angle % divSize) / divSize;
            transform.localEulerAngles = new Vector3(0, 0, -( floorTick + Mathf.SmoothStep(0, divSize, Mathf.SmoothStep(0, 1, rem)) ));
        }
    }

    [Space(10)]
    public Handle minuteHandle;

    // Update is called once per frame
    void LateUpdate()
    {
        minuteHandle.SetTime(clock.MinuteAngle);
    }
}
