/*
 * Plays a sister-specific sound each time an angle fed to SetAngle settles near the centre of one
 * of `division` equal slices of a circle. A slice fires once, then stays quiet until the angle
 * leaves that slice's trigger window. When isLevel3 is set, the camera height is also sent as the
 * percentage RTPC.
 */
using UnityEngine;

public class SoundWheel : MonoBehaviour {
    public string amalieSound;
    public string laerkeSound;
    public bool isLevel3;
    public VerticalSwipeCam cam;
    float towerRange;

    [Space(10)]
    public int division;
    public float triggerAngle;

    /// <summary>
    /// -1 means the angle is outside every trigger window, so the next slice it enters can fire.
    /// </summary>
    int currentTrigger;
    bool firstSound = false;

    /// <summary>
    /// For example, a division of 8 gives 45° slices; a division of 0 gives an infinite slice
    /// width.
    /// </summary>
    float SliceAngle { get { return 360f / division; } }
    float HalfTriggerAngle { get { return triggerAngle * .5f; } }

    public void SetAngle(float angle) {
        // With 45° slices, an angle of 100 gives slice 2; negative angles give negative slice
        // numbers.
        int trigger = Mathf.FloorToInt(angle/SliceAngle);

        // The first call only records the starting slice, so no sound plays when the wheel is
        // first set.
        if(!firstSound) {
            firstSound = true;
            currentTrigger = trigger;
            return;
        }

        // Centre of the slice: slice 2 of 45° slices is at 2×45 + 22.5 = 112.5°.
        float proxyAngle = (trigger * SliceAngle) + (SliceAngle * .5f);
        Vector2 proxy = Quaternion.AngleAxis(proxyAngle, Vector3.forward) * Vector2.up;
        Vector2 actual = Quaternion.AngleAxis(angle, Vector3.forward) * Vector2.up;

        // Both vectors have unit length, so the arccosine of their dot product is the angle
        // between them, from 0 to 180°.
        float dotAngle = Mathf.Acos(Vector3.Dot(proxy,actual)) * Mathf.Rad2Deg;

        // With a triggerAngle of 10 the window is ±5° around the centre: 110° is 2.5° from 112.5°
        // and fires, while 100° is 12.5° away and resets currentTrigger instead.
        if(dotAngle <= HalfTriggerAngle ) {
            if(trigger != currentTrigger) {
                
                if(isLevel3)
                {
                    // On level three the camera height goes to the percentage RTPC before the
                    // sound event fires.
                    towerRange = cam.height;
                    Singleton<AudioManager>.Instance.SetRTPC("percentage", towerRange, gameObject);
                }
                
                currentTrigger = trigger;
                Singleton<AudioManager>.Instance.TriggerEvent(
                    SisterSet.Amalie ? amalieSound : laerkeSound,gameObject);
            }
        } else {
            // Leaving the window clears the current slice, so the same slice fires again once the
            // angle comes back to its centre.
            currentTrigger = -1;
        }

    }

    /// <summary>
    /// Editor-time clamp: the trigger window can never be wider than one slice.
    /// </summary>
    void OnValidate() {
        float slice = (360f / division);
        if(triggerAngle > slice) triggerAngle = slice;
    }

    
}
