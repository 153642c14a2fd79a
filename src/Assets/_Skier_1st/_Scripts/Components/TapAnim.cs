/*
 * Plays a squash-and-stretch on release. When Controll reports a tap ending on this object's
 * collider, it plays the sound and scales x and y by two shared curves over about 0.7 s, relative
 * to the scale saved in Awake. Each new tap raises a counter, which makes the older animation run
 * stop.
 */
using UnityEngine;
using System.Collections;

public class TapAnim : MonoBehaviour
{
    Collider coll;
    Vector3 scale;
    int tap;

    public string sound;


    void Awake()
    {
        coll = GetComponent<Collider>();
        if (coll == null)
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs.
            // OnDestroy then removes the subscription.
            Destroy(this);
        }
        scale = transform.localScale;
        Controll.onTappedCollider += onTappedCollider;
    }


    void OnDestroy()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }


    void onTappedCollider(Collider collider, bool tapStart)
    {
        if (!tapStart && coll == collider)
        {
            Singleton<AudioManager>.Instance.TriggerEvent(sound, gameObject);
            StartCoroutine(Anim());
        }
    }


    IEnumerator Anim()
    {
        // Same effect as ++tap. The coroutine keeps its own copy of the number to compare against.
        tap = ++tap;
        int t = tap;

        float lerp = 0;
        AnimationCurve curveX = AnimCurves.GetCurve(AnimCurves.CurveName.TapAnimX);
        AnimationCurve curveY = AnimCurves.GetCurve(AnimCurves.CurveName.TapAnimY);
        // A newer tap changes tap, so this loop exits and leaves the scale to the new run. The
        // final scale is whatever the curves give at the last lerp value, which may be slightly
        // past 1.
        while (lerp < 1f && t == tap)
        {
            lerp += Time.deltaTime * 1.4f;
            transform.localScale = new Vector3(scale.x * curveX.Evaluate(lerp), scale.y * curveY.Evaluate(lerp), scale.z);
            yield return null;
        }

    }
}
