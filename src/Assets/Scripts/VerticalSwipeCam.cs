/*
 * Moves this object up and down between min and max. A swipe shifts an aim height that the
 * position eases toward each frame, AnimateToHeight plays a smoothed move that shuts out swipes,
 * and a set CinematicMove drives the height outright. Controll's swipe events are heard only while
 * enabled, and an IAllowSwiping owner can veto them. Every move goes through SetY, which keeps
 * height as a 0..1 value for ButtonVisible and the audio "percentage" parameter.
 */
using System.Collections;
using UnityEngine;

public class VerticalSwipeCam : MonoBehaviour, BackButton.IVisibleButton
{
    /// <summary>
    /// Static, so one animating camera blocks swipe starts on every instance; OnDisable clears it
    /// even in the middle of an animation.
    /// </summary>
    public static bool AnimatingCam;

    public float min, max;
    public bool startingAtTop;

    [Space(10)]
    public float moveMultiplier = 10f;
    public float adjustSpeed = 10f;
    public float animSpeed = 1f;

    [HideInInspector]
    public CinematicMove cimematicMove;
    [HideInInspector]
    public float height;

    IAllowSwiping swipeAllow;

    private float aimY;
    private float oldFingerY;
    private bool swiping;

    private bool SwipeAllowed => swipeAllow == null || swipeAllow.CanSwipe();

    void OnEnable()
    {
        Controll.onSwipeStart += onSwipeStart;
        Controll.onSwipeStop += onSwipeStop;
    }

    void OnDisable()
    {
        Controll.onSwipeStart -= onSwipeStart;
        Controll.onSwipeStop -= onSwipeStop;
        swiping = false;
        AnimatingCam = false;
    }

    void Start()
    {
        aimY = startingAtTop ? max : min;
        SetY(aimY);
    }

    public void SetSwipeAllow(IAllowSwiping owner)
    {
        swipeAllow = owner;
    }

    private void onSwipeStart(Vector2 fingerPos, Vector2 startPos)
    {
        if (AnimatingCam || !SwipeAllowed)
        {
            return;
        }

        oldFingerY = Controll.MouseViewPos.y;
        aimY = transform.localPosition.y;
        swiping = true;
    }

    private void onSwipeStop()
    {
        swiping = false;
    }

    void Update()
    {
        if (cimematicMove != null)
        {
            SetY(Mathf.Lerp(min, max, cimematicMove.GetLerp()));
            return;
        }

        if (AnimatingCam)
        {
            return;
        }

        if (swiping && SwipeAllowed)
        {
            float fingerY = Controll.MouseViewPos.y;
            // With moveMultiplier 10, a finger rising by 0.1 lowers the aim by 1.
            aimY -= (fingerY - oldFingerY) * moveMultiplier;
            oldFingerY = fingerY;
        }

        aimY = Mathf.Clamp(aimY, min, max);
        // The lerp factor scales with frame time: with adjustSpeed 10 at 60 fps, about a sixth of
        // the remaining gap closes each frame.
        SetY(Mathf.Lerp(transform.localPosition.y, aimY, Time.deltaTime * adjustSpeed));
    }

    public void AnimateToHeight(float h01)
    {
        // Stopping coroutines ends any earlier HeightAnim before it can clear AnimatingCam, and
        // the new one sets the flag again.
        StopAllCoroutines();
        StartCoroutine(HeightAnim(Mathf.Lerp(min, max, h01)));
    }

    IEnumerator HeightAnim(float endY)
    {
        AnimatingCam = true;
        swiping = false;

        float startY = transform.localPosition.y;
        float lerp = 0f;

        while (lerp < 1f)
        {
            lerp += Time.deltaTime * animSpeed;
            SetY(Mathf.SmoothStep(startY, endY, lerp));
            yield return null;
        }

        aimY = endY;
        AnimatingCam = false;
    }

    private void SetY(float y)
    {
        Vector3 pos = transform.localPosition;
        pos.y = y;
        transform.localPosition = pos;

        height = Mathf.InverseLerp(min, max, y);
        Singleton<AudioManager>.Instance.SetRTPC("percentage", height, gameObject);
    }

    public bool ButtonVisible { get { return height > 0.9f; } }
}
