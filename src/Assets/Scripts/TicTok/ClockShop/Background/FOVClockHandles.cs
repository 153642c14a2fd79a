/*
 * On enable, places each handle between its two stored local positions according to where the FOV
 * of the adjust component falls between 24 and 32.
 */
using System;
using UnityEngine;

public class FOVClockHandles : MonoBehaviour
{
    [Serializable]
    public class HandlePosition
    {
        public Transform transform;
        public Vector3 posA;
        public Vector3 posB;

        public void SetLerp(float lerp)
        {
            transform.localPosition = Vector3.Lerp(posA, posB, lerp);
        }
    }

    public FovAdjust adjust;
    public HandlePosition[] handles;

    void OnEnable()
    {
        // InverseLerp clamps: an FOV of 28 gives 0.5, 20 gives 0 and 40 gives 1.
        var lerp = Mathf.InverseLerp(24, 32, adjust.FOV);

        for (int i = 0; i < handles.Length; i++)
        {
            handles[i].SetLerp(lerp);
        }
    }
}
