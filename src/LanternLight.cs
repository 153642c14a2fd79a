/*
 * Pulses the object's x and y scale from its original size up by scale and back, taking duration
 * seconds each way, and restarts each time the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanternLight : MonoBehaviour
{
    /// time of movement
    public float duration = 0.2f;

    private Vector3 scale1;
    private Vector3 scale2;
    public float scale;

    private float scaleX;
    private float scaleY;
    private bool firstTime;

    // Use this for initialization
    void OnEnable()
    {
        // Captures the original x and y only on the first enable, so re-enabling mid-pulse doesn't
        // lock in an enlarged scale as the base.
        if (!firstTime)
        {
            scaleX = transform.localScale.x;
            scaleY = transform.localScale.y;
            firstTime = true;
        }
        scale1 = new Vector3(scaleX, scaleY, transform.localScale.z);
        scale2 = new Vector3(scaleX + scale, scaleY + scale, transform.localScale.z);

        StartCoroutine(LightAnim(scale1, scale2));
    }

    IEnumerator LightAnim(Vector3 startScale, Vector3 endScale)
    {
        float elapsedTime = 0;
        bool back = false;

        while (true)
        {
            yield return null;

            // elapsedTime climbs past duration, counts down to zero or below, then climbs again.
            // With duration 0.2, that is about 0.2 s growing and 0.2 s shrinking. The fraction can
            // overshoot 1 or dip below 0 slightly, and Lerp clamps it.
            elapsedTime += back ? -Time.deltaTime : Time.deltaTime;
            float fraction = elapsedTime / duration;
            if (elapsedTime > duration)
            {
                back = true;
            }
            if (back && fraction <= 0)
            {
                back = false;
            }
            // Set our scale as a fraction of the distance between the two scales.
            transform.localScale = Vector3.Lerp(startScale, endScale, fraction);
        }
    }
}
