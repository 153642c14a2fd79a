/*
 * Moves this object up and down with vertical drags, clamped between min and max, and keeps it
 * moving after a quick flick along an AnimationCurve. A flick that would carry it past a bound
 * stops at the bound and starts a short bounce through ThereAndBackAgain. Each frame the height
 * between min and max is sent to the audio manager as the 0..1 value "percentage". ButtonVisible
 * reports true only near the top.
 */
using UnityEngine;
using System.Collections;

public class SwipeLakeGrav : MonoBehaviour, BackButton.IVisibleButton
{
    Vector3 startPosition = Vector3.zero;

    Vector3 lastMousePos = Vector3.zero;
    public GameObject camera;
    public float min, max;
    float height;

    public float moveMultiplier = 1.0f;
    public float swipeMultiplier = 1.0f;
    public float swipeThreshold = 1.0f;
    public AnimationCurve swipeCurveUp = new AnimationCurve();
    public AnimationCurve swipeCurveDown = new AnimationCurve();

    public Rigidbody rb;
    public float duration = 0.5f;
    public bool isWater;

    bool isAnimating;
    float animMultiplier;
    float counter;
    int noSwipe;

    bool down, up;
    bool isActive;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        Singleton<AudioManager>.Instance.TriggerEvent("amb_underwater", gameObject);
    }

    // Update is called once per frame
    void Update()
    {

        ///////////////// diving and swiping /////////////// 

            if (Input.GetMouseButtonDown(0))
            {
                lastMousePos = Input.mousePosition;
                lastMousePos.z = 0;
                // A new press cancels any flick in progress so the drag takes over at once.
                isAnimating = false;
                counter = 0;
            }

            if (Input.GetMouseButton(0))
            {
                Vector3 cMousePos = Input.mousePosition;
                cMousePos.z = 0;
                Vector3 diff = new Vector3(0, cMousePos.y - lastMousePos.y, 0);
                Vector3 camPos = transform.position;
                // The object moves opposite to the finger: a 10 px upward drag with moveMultiplier
                // 0.01 lowers y by 0.1.
                camPos -= diff * moveMultiplier;
                if (camPos.y > max)
                {
                    camPos.y = max;
                }
                else if (camPos.y < min)
                {
                    camPos.y = min;
                }
                transform.position = camPos;

                lastMousePos = Input.mousePosition;
                lastMousePos.z = 0;
            }

            if (Input.GetMouseButtonUp(0))
            {
                Vector3 cMousePos = Input.mousePosition;
                cMousePos.z = 0;
                // On the release frame the held-button branch above does not run, so this measures
                // only the y move since the last held frame, scaled by swipeMultiplier.
                float diff = (cMousePos.y - lastMousePos.y) * swipeMultiplier;
                if (Mathf.Abs(diff) > swipeThreshold)
                {
                    if (diff < 0)
                    {
                        // A downward finger flick gives a negative diff and sets up, so the object
                        // keeps rising.
                        up = true;
                    }
                    else
                    {
                        up = false;
                    }
                    isAnimating = true;
                    // The signed flick size scales the curve, so a faster flick travels farther.
                    animMultiplier = diff;
                    startPosition = transform.position;
                }
            }

        // Update curve position and state
        if (isAnimating)
        {
            counter += Time.deltaTime;
            Vector3 camPos = Vector3.zero;
            if (up)
            {
                // Position is start y minus curve(counter) times animMultiplier; with a negative
                // multiplier the object rises as the curve grows.
                camPos = new Vector3(startPosition.x, startPosition.y - swipeCurveUp.Evaluate(counter) * animMultiplier, startPosition.z);
                if (camPos.y > max)
                {
                    Vector3 startPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                    // The bounce end is max + 0.5 * animMultiplier / 2.2; for animMultiplier -4.4
                    // that is max - 1.
                    Vector3 endpos = new Vector3(transform.position.x, max + 0.5f * animMultiplier / 2.2f, transform.position.z);
                    StartCoroutine(ThereAndBackAgain(startPos, endpos));
                    camPos.y = max;
                    isAnimating = false;
            }
            }
            else
            {
                camPos = new Vector3(startPosition.x, startPosition.y - swipeCurveDown.Evaluate(counter) * animMultiplier, startPosition.z);
                if (camPos.y < min)
                {
                    Vector3 startPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                    // Here animMultiplier is positive, so for 4.4 the bounce end is min - 1.
                    Vector3 endpos = new Vector3(transform.position.x, min - 0.5f * animMultiplier / 2.2f, transform.position.z);
                    StartCoroutine(ThereAndBackAgain(startPos, endpos));
                    camPos.y = min;
                    isAnimating = false;
                }
            }
            transform.position = camPos;
            // A flick that reaches no bound ends after one second of curve time.
            if (counter > 1.0f)
            {
                isAnimating = false;
                counter = 0;
            }
        }

        // InverseLerp maps localPosition.y to 0 at min and 1 at max, clamped; with min -10 and max
        // 0, a y of -5 sends 0.5.
        height = Mathf.InverseLerp(min, max, transform.localPosition.y);
        Singleton<AudioManager>.Instance.SetRTPC("percentage", height, gameObject);

    }

    IEnumerator ThereAndBackAgain(Vector3 startPos, Vector3 endPos)
    {
        float elapsedTime = 0;
        float fraction = 0;
        bool back = false;
        while (true)
        {
            yield return null;
            elapsedTime += back ? -Time.deltaTime : Time.deltaTime;
            // fraction rises past 1 while elapsedTime climbs, then falls back; Vector3.Lerp clamps
            // it, so the object waits at endPos briefly before returning.
            fraction = elapsedTime / duration;

            if (elapsedTime > duration) {
                back = true;
            }

            // The loop ends once fraction reaches 0 on the way back, without writing that final
            // frame.
            if (back && fraction <= 0)
                break;

            transform.position = Vector3.Lerp(startPos, endPos, fraction);
        }

    }

    public bool ButtonVisible
    {
        get
        {
            var _height = Mathf.InverseLerp(min, max, transform.localPosition.y);
            // Visible above 90 percent of the range; with min -10 and max 0, any y above -1.
            return _height > 0.9f;
        }
    }
}
