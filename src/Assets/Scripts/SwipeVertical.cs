/*
 * Scrolls this object vertically with drags, clamped between min and max, and continues a quick
 * flick along an AnimationCurve. A counter, raised by AddInt and cleared by RemoveInt, pauses all
 * input handling and flick motion while it is above zero.
 */
using UnityEngine;

public class SwipeVertical : MonoBehaviour
{

    Vector3 startPosition = Vector3.zero;
    Vector3 endPosition = Vector3.zero;

    Vector3 lastMousePos = Vector3.zero;
    public GameObject camera;
    public float min, max;

    public float moveMultiplier = 1.0f;
    public float swipeMultiplier = 1.0f;
    public float swipeThreshold = 1.0f;
    public AnimationCurve swipeCurveUp = new AnimationCurve();
    public AnimationCurve swipeCurveDown = new AnimationCurve();

    public Rigidbody rb;

    bool isAnimating;
    float animMultiplier;
    float counter;
    int noSwipe;

    bool up;
    bool isActive;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        noSwipe = 0;
    }

    public void AddInt()
    {
        // Each call blocks swiping one step further; input stays off until RemoveInt.
        noSwipe++;
    }

    public void RemoveInt()
    {
        // Resets to zero however many AddInt calls came before, so a single call turns swiping
        // back on.
        noSwipe = 0;
    }

    // Update is called once per frame
    void Update()
    {

        ///////////////// diving and swiping /////////////// 

        if (noSwipe == 0)
        {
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
                // The object moves opposite to the finger; y is kept within min..max.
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
                // On the release frame the held branch does not run, so this is the last frame's y
                // move times swipeMultiplier; only moves beyond swipeThreshold in size start a
                // flick.
                float diff = (cMousePos.y - lastMousePos.y) * swipeMultiplier;
                if (Mathf.Abs(diff) > swipeThreshold)
                {
                    if (diff < 0)
                    {
                        // A downward flick gives a negative diff; the flick then raises y, since
                        // the curve value times a negative multiplier is subtracted.
                        up = true;
                    }
                    else
                    {
                        up = false;
                    }
                    isAnimating = true;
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
                    // Position is start y minus curve(counter) times the signed flick size; with
                    // curve value 0.5 and multiplier -2 that is start y + 1.
                    camPos = new Vector3(startPosition.x, startPosition.y - swipeCurveUp.Evaluate(counter) * animMultiplier, startPosition.z);
                }
                else
                {
                    camPos = new Vector3(startPosition.x, startPosition.y - swipeCurveDown.Evaluate(counter) * animMultiplier, startPosition.z);
                }
                // Unlike the drag, the flick simply stops at a bound; the curve keeps running
                // until counter passes one second.
                if (camPos.y > max)
                {
                    camPos.y = max;
                }
                else if (camPos.y < min)
                {
                    camPos.y = min;
                }
                transform.position = camPos; 

                if (counter > 1.0f)
                {
                    isAnimating = false;
                    counter = 0;
                }
            }
        }
        else
        {
        }
    }


}
