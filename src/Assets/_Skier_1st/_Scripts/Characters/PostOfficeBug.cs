/*
 * A wind-up toy bug that makes one trip when tapped. The TapDownCollider base calls TapReaction on
 * a tap down on the collider. TapReaction disables the collider and starts GoUpBoxes. GoUpBoxes
 * first waits for WindUp, which gives the key three half-turns. It then moves bugAngler from posA
 * to posB while steerCurve shifts it sideways and steerRotCurve tilts it. Update animates the legs
 * and wings every frame from animTime, which only advances during the move. If the component is
 * disabled mid-animation, OnDisabled snaps the bug to one end of the path.
 */
using UnityEngine;
using System.Collections;

public class PostOfficeBug : TapDownCollider
{
    [Space(10)]
    public Transform posA;
    public Transform posB;

    [Space(10)]
    public Transform bugAngler;
    public Transform windy;

    [Space(10)]
    public AnimationCurve steerCurve;
    public float steerAmount;

    public AnimationCurve steerRotCurve;
    public float steerRotAmount;

    /// <summary>
    /// Rest rotations of the two wings, taken in Awake, so that Update can put a fresh flap on top
    /// of them each frame instead of adding to the last one.
    /// </summary>
    Quaternion[] wingrots = new Quaternion[2];

    [Space(10)]
    public Transform[] legsA;
    public Transform[] legsB;
    public Transform[] wings;

    int currentStep;
    float windyAngle;
    float animTime;
    Vector3 euler;

    bool animating;
    /// <summary>
    /// Set once the wind-up finishes. OnDisabled reads it to choose which end of the path to snap
    /// to.
    /// </summary>
    bool woundUp;


    void Awake()
    {
        // Awake needs at least two entries in wings, and Update needs three in each of legsA and
        // legsB.
        wingrots[0] = wings[0].localRotation;
        wingrots[1] = wings[1].localRotation;

        animating = false;
        // Base local orientation of the bug. Steer tilts around x are added to it, not to the
        // current angles.
        euler = bugAngler.localEulerAngles;
    }

    protected override void OnEnabled()
    {
        animating = false;
    }

    protected override void OnDisabled()
    {
        if (animating)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_move_stop", bugAngler.gameObject);
            // A wind-up that has finished snaps the bug to just short of posB. An unfinished one
            // snaps it to just past posA, with the collider re-enabled so it can be tapped again.
            float lerp = woundUp ? 0.999f : 0.01f;
            bugAngler.position = Vector3.Lerp(posA.position, posB.position, Mathf.SmoothStep(0f, 1f, lerp)) + Vector3.right * steerCurve.Evaluate(lerp) * steerAmount;
            bugAngler.localEulerAngles = euler + Vector3.right * steerRotCurve.Evaluate(lerp) * steerRotAmount;

            if (!woundUp)
            {
                myCollider.enabled = true;
            }
        }
    }


    void Update()
    {
        // PingPong(animTime * 6, 1) runs 0→1→0 every third of a second. The two SmoothSteps turn
        // that into an eased swing from -40 to 40 degrees, and set A turns opposite to set B.
        float legRot = Mathf.SmoothStep(-40, 40, Mathf.SmoothStep(0f, 1f, Mathf.PingPong(animTime * 6f, 1f)));
        for (int i = 0; i < 3; i++)
        {
            legsA[i].localRotation = Quaternion.AngleAxis(legRot, Vector3.up);
            legsB[i].localRotation = Quaternion.AngleAxis(-legRot, Vector3.up);
        }

        // The wings flap between 0 and -30 degrees at rate 7, mirrored for wing 0.
        float wingRot = Mathf.SmoothStep(0, -30, Mathf.PingPong(animTime * 7f, 1f));
        for (int i = 0; i < 2; i++)
        {
            wings[i].localRotation = wingrots[i] * Quaternion.AngleAxis(wingRot * (i == 0 ? -1 : 1), Vector3.up);
        }
    }


    protected override void TapReaction()
    {
        // The collider is switched off even when a run is already going, so more taps do nothing
        // until something re-enables it.
        if (!animating)
        {
            StartCoroutine(GoUpBoxes());
        }
        myCollider.enabled = false;
    }


    IEnumerator WindUp()
    {
        animating = true;
        // Three twists of -180 degrees each. Each takes about 0.5 s (t rises at 2 per second) plus
        // a 0.2 s pause, so windyAngle ends 540 degrees lower than it started.
        for (int i = 0; i < 3; i++)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_wind_up", bugAngler.gameObject);
            float t = 0;
            float wStart = windyAngle;
            float wEnd = windyAngle + -180f;
            while (t < 1f)
            {
                // t can pass 1 on the last frame. SmoothStep clamps it, so the key lands exactly
                // on wEnd.
                t += Time.deltaTime * 2f;
                windyAngle = Mathf.SmoothStep(wStart, wEnd, t);
                windy.localRotation = Quaternion.AngleAxis(windyAngle, Vector3.up);
                yield return null;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }


    IEnumerator GoUpBoxes()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_move_start", bugAngler.gameObject);
        animating = true;
        // woundUp only becomes true after all three twists are done.
        yield return StartCoroutine(WindUp());
        woundUp = true;
        float t = 0;
        while (t < 1f)
        {
            // At 0.175 per second the trip from posA to posB takes about 5.7 s.
            t += Time.deltaTime * 0.175f;
            animTime += Time.deltaTime;
            // The key keeps spinning at 320 degrees per second during the whole move.
            windyAngle += Time.deltaTime * 320f;
            windy.localRotation = Quaternion.AngleAxis(windyAngle, Vector3.up);

            // The same easing and steer formula are used in OnDisabled, so a snapped pose matches
            // a frame of this path.
            bugAngler.position = Vector3.Lerp(posA.position, posB.position, Mathf.SmoothStep(0f, 1f, t)) + Vector3.right * steerCurve.Evaluate(t) * steerAmount;
            bugAngler.localEulerAngles = euler + Vector3.right * steerRotCurve.Evaluate(t) * steerRotAmount;
            yield return null;
        }
        Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_move_stop", bugAngler.gameObject);
    }
}
