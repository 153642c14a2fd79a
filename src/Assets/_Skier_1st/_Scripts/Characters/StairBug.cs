/*
 * A wind-up bug that walks down and back up a staircase of 17 straight segments. Awake builds the
 * Step path, adds up its length and places the bug at the top. ComeDown, called from outside, runs
 * LerpLerp(false) to walk the bug to the bottom. A tap at the bottom then starts WindUp (three key
 * twists), then TurnAround (a 180 degree turn), then LerpLerp(true) to climb back. SetLerp turns a
 * 0–1 progress value into a distance along the path and lets the one Step that holds that distance
 * place and tilt the bug. The static NoTapWhileClimbing flag is true while the bug winds, climbs
 * or descends.
 */
using UnityEngine;
using System.Collections;

public class StairBug : TapDownCollider
{
    public Transform stairs;
    public Transform stairScaler;
    /// <summary>
    /// Static, so one flag is shared by every StairBug. It is set by ComeDown and WindUp and
    /// cleared at the end of LerpLerp.
    /// </summary>
    public static bool NoTapWhileClimbing;

    [Space(10)]
    public Transform bugAngler;
    [Space(10)]
    public Transform bugEleavator;
    public Transform windy;

    [Space(10)]
    public AnimationCurve steerCurve;
    public float steerAmount;

    public AnimationCurve steerRotCurve;
    public float steerRotAmount;

    [Space(10)]
    public AnimationCurve stepCurve;
    public AnimationCurve stepElevateCurve;
    public AnimationCurve windCurve;


    Quaternion[] wingrots = new Quaternion[2];

    [Space(10)]
    public Transform[] legsA;
    public Transform[] legsB;
    public Transform[] wings;


    /// <summary>
    /// Static and shared by every Step of every instance. It holds the value written by the most
    /// recent Awake.
    /// </summary>
    static Vector3 bugOffset;

    /// <summary>
    /// Sum of all Step lengths in world units, filled in Awake. SetLerp multiplies progress by it.
    /// </summary>
    float totalLength;


    /// <summary>
    /// Even steps are flat treads and odd steps are risers, so the path starts and ends with a
    /// tread.
    /// </summary>
    const int stepCount = 17;
    int currentStep;
    float turnAngle;
    float windyAngle;
    float animTime;

    bool animating;

    /// <summary>
    /// True after Awake and after a climb, false after a descent. It gates taps and chooses the
    /// pose that OnEnabled restores.
    /// </summary>
    bool onTop;


    Step[] steps;


    void Awake()
    {
        wingrots[0] = wings[0].localRotation;
        wingrots[1] = wings[1].localRotation;

        steps = new Step[stepCount];
        // The path starts at (0, 1.5, 0.5) in stairScaler space and each step adds one unit
        // forward or up. Step 0 ends at (0, 1.5, 1.5) and step 1 ends at (0, 2.5, 1.5). After 9
        // treads and 8 risers the path ends at (0, 9.5, 9.5).
        Vector3 vA = new Vector3(0, 1f, 1f) + new Vector3(0, 0.5f, -0.5f);
        for (int i = 0; i < stepCount; i++)
        {
            bool forwardStep = i % 2 == 0;
            Vector3 vB = vA + (forwardStep ? Vector3.forward : Vector3.up);
            // Each Step starts at the length summed so far, so the ranges follow one another
            // without gaps or overlap. The points are converted to world space here, once.
            steps[i] = new Step(stairScaler.TransformPoint(vA), stairScaler.TransformPoint(vB), totalLength, stairs, transform, bugAngler, bugEleavator, i % 2 == 0, stepCurve, stepElevateCurve);
            vA = vB;
            totalLength += steps[i].length;
        }


        // Half the bug's own y scale, applied upward and backward so the bug rests on the stair
        // surface instead of sinking into it.
        bugOffset = new Vector3(0, transform.localScale.y * 0.5f, transform.localScale.y * -0.5f);

        onTop = true;

        animating = false;

        // Uses 0.99, not 1. A distance equal to totalLength falls outside every Step's half-open
        // range, so it would not move the bug.
        SetLerp(0.99f, true);
    }


    protected override void OnEnabled()
    {
        animating = false;
        // Puts the bug back at the resting pose of the end it last reached: 0.99 at the top, 0.025
        // at the bottom.
        SetLerp(onTop ? 0.99f : 0.025f, true);
    }


    void Update()
    {
        float legRot = Mathf.SmoothStep(-40, 40, Mathf.SmoothStep(0f, 1f, Mathf.PingPong(animTime * 6f, 1f)));
        for (int i = 0; i < 3; i++)
        {
            legsA[i].localRotation = Quaternion.AngleAxis(legRot, Vector3.up);
            legsB[i].localRotation = Quaternion.AngleAxis(-legRot, Vector3.up);
        }

        float wingRot = Mathf.SmoothStep(0, -30, Mathf.PingPong(animTime * 7f, 1f));
        for (int i = 0; i < 2; i++)
        {
            wings[i].localRotation = wingrots[i] * Quaternion.AngleAxis(wingRot * (i == 0 ? -1 : 1), Vector3.up);
        }
    }


    public void ComeDown()
    {
        NoTapWhileClimbing = true;
        StartCoroutine(LerpLerp(false));
    }


    IEnumerator LerpLerp(bool up)
    {
        // A descent resets the heading. TurnAround adds 180 degrees before every climb.
        if (!up)
        {
            turnAngle = 0;
        }

        Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_move_start", bugAngler.gameObject);
        animating = true;
        float t = 0;
        // A climb runs from 0.025 to 1 and a descent from 1 to 0.025.
        float start = up ? 0.025f : 1f;
        float goal = up ? 1f : 0.025f;
        while (t < 1f)
        {
            // At 0.15 per second a full climb or descent takes about 6.7 s.
            t += Time.deltaTime * 0.15f;
            float lerp = Mathf.SmoothStep(start, goal, t);
            SetLerp(lerp, up);
            // windCurve scales the leg and key speed over the course of the run.
            animTime += Time.deltaTime * windCurve.Evaluate(t);
            windyAngle += Time.deltaTime * 320f * windCurve.Evaluate(t);
            windy.localRotation = Quaternion.AngleAxis(windyAngle, Vector3.up);
            yield return null;
        }
        animating = false;
        onTop = up;
        NoTapWhileClimbing = false;
        Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_move_stop", bugAngler.gameObject);
    }


    void SetLerp(float lerp, bool up)
    {
        // Example: with unit steps, totalLength is 17. A lerp of 0.5 gives a distance of 8.5,
        // which falls in step 8's range of 8 to 9, halfway along it. A lerp below 0, or of 1 or
        // more, matches no step and leaves the bug where it was.
        float dist = lerp * totalLength;
        // Both curves have 1 subtracted, so a curve value of 1 means no sideways shift or tilt.
        Vector3 steer = (steerCurve.Evaluate(lerp) - 1) * Vector3.right * steerAmount;
        Quaternion steerRot = Quaternion.AngleAxis((steerRotCurve.Evaluate(lerp) - 1) * steerRotAmount, Vector3.up);
        Quaternion turnRot = Quaternion.AngleAxis(turnAngle, Vector3.up);
        for (int i = 0; i < stepCount; i++)
        {
            if (steps[i].LerpStep(dist, steer, steerRot, turnRot))
            {
                // The impact sound plays only when the bug enters a new step. Going up, it plays
                // on each riser (odd index); going down, on each tread (even index).
                if (i != currentStep)
                {
                    currentStep = i;
                    if (up && i % 2 == 1 || !up && i % 2 == 0)
                    {
                        Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_move_impact", bugAngler.gameObject);
                    }
                }
                break;
            }
        }
    }


    protected override void TapReaction()
    {
        // A tap only works while the bug is idle at the bottom.
        if (!animating && !onTop)
        {
            StartCoroutine(WindUp());
        }
    }


    IEnumerator WindUp()
    {
        NoTapWhileClimbing = true;
        animating = true;
        for (int i = 0; i < 3; i++)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_wind_up", bugAngler.gameObject);
            float t = 0;
            float wStart = windyAngle;
            float wEnd = windyAngle + -180f;
            while (t < 1f)
            {
                t += Time.deltaTime * 2f;
                windyAngle = Mathf.SmoothStep(wStart, wEnd, t);
                windy.localRotation = Quaternion.AngleAxis(windyAngle, Vector3.up);
                yield return null;
            }
            yield return new WaitForSeconds(0.2f);
        }
        Singleton<AudioManager>.Instance.TriggerEvent("cs_bug_move_start", bugAngler.gameObject);
        // The turn must finish before the climb starts. The climb coroutine is started without
        // waiting for it.
        yield return StartCoroutine(TurnAround());
        StartCoroutine(LerpLerp(true));
    }


    IEnumerator TurnAround()
    {
        float t = 0;
        float startAngle = turnAngle;
        // Adds 180 degrees to the current heading, so repeated climbs keep adding to it until a
        // descent resets it.
        float endAngle = turnAngle + 180f;
        while (t < 1f)
        {
            t += Time.deltaTime * 1.6f;
            turnAngle = Mathf.Lerp(startAngle, endAngle, Mathf.SmoothStep(0f, 1f, t));
            // Each frame holds the bug at the bottom pose and reapplies the changing turnRot.
            SetLerp(0.025f, true);
            windyAngle += Time.deltaTime * 320f;
            animTime += Time.deltaTime;
            yield return null;
        }
    }


    /// <summary>
    /// One straight world-space segment of the path, from pointA to pointB. It covers the distances
    /// from startLength up to, but not including, startLength + length.
    /// </summary>
    class Step
    {
        public readonly float length;

        readonly Vector3 pointA;
        readonly Vector3 pointB;
        readonly float startLength;

        readonly Transform stairs;
        readonly Transform bug;

        readonly Transform angler;
        readonly Transform elevator;

        readonly bool flat;

        readonly AnimationCurve stepCurve;
        readonly AnimationCurve angleCurve;

        /// <summary>
        /// rotA is a tilt of -90 degrees about x and rotB one of -45 degrees. A tread blends from
        /// identity toward rotB; a riser blends from rotA toward rotB.
        /// </summary>
        readonly static Quaternion rotA = Quaternion.AngleAxis(-90f, Vector3.right);
        readonly static Quaternion rotB = Quaternion.AngleAxis(-45f, Vector3.right);

        public Step(Vector3 pointA, Vector3 pointB, float startLength, Transform stairs, Transform bug, Transform angler, Transform elevator, bool flat, AnimationCurve stepCurve, AnimationCurve stepElevateCurve)
        {
            this.pointA = pointA;
            this.pointB = pointB;

            this.startLength = startLength;
            length = Vector3.Distance(pointA, pointB);

            this.stairs = stairs;
            this.bug = bug;
            this.angler = angler;
            this.elevator = elevator;

            this.flat = flat;

            this.stepCurve = stepCurve;
            angleCurve = stepElevateCurve;
        }

        public bool LerpStep(float dist, Vector3 steer, Quaternion steerRot, Quaternion turnRot)
        {
            // The range is closed at the start and open at the end, so a boundary distance belongs
            // only to the later step.
            if (startLength <= dist && startLength + length > dist)
            {
                // Position within this step as a 0–1 value, eased so the bug slows near each
                // corner.
                float lerp = Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(startLength, startLength + length, dist));

                // The world point plus bugOffset is converted into the stairs' local space and
                // used as the bug's local position. steer is added after the conversion.
                bug.localPosition = stairs.InverseTransformPoint(Vector3.Lerp(pointA, pointB, lerp) + bugOffset) + steer;

                // elev is 1 at both ends and 0 at the middle. For lerp values 0, 0.25, 0.5, 0.75
                // and 1 it gives 1, 0.5, 0, 0.5 and 1.
                float elev = lerp < 0.5f ? 1f - lerp * 2f : (lerp - 0.5f) * 2f;
                // At the middle, in45 is 1 − stepCurve(1); at either end it is 1 − stepCurve(0).
                // The curve therefore shapes how far the tilt moves toward rotB mid-step.
                float in45 = 1f - stepCurve.Evaluate(1f - elev);
                // Rotations combine in order: step tilt, then the turn-around heading, then the
                // steer tilt.
                angler.localRotation = (flat ? Quaternion.Slerp(Quaternion.identity, rotB, in45) : Quaternion.Slerp(rotA, rotB, in45)) * turnRot * steerRot;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
