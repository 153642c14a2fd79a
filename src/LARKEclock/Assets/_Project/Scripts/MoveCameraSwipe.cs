/*
 * Turns this object around its vertical axis with horizontal swipes and snaps it to quarter turns
 * on release. Swipe events from Controll start and stop a drag. While dragging, Update turns
 * pointer motion into aimAngle, then eases angle toward aimAngle and passes each step to
 * clock.AddToMinuteAngle, so the yaw applied is read back from clock.MinuteAngle. On release,
 * SnapAnimation eases aimAngle to a multiple of 90, and any change in the derived facing index is
 * reported to hub.
 */
using UnityEngine;
using System.Collections;

public class MoveCameraSwipe : MonoBehaviour
{
    public Hub hub;

    public Clock clock;

    private const float adjustSpeed = 10f;

    private float angle;
    private float aimAngle;

    private float turnStartAngle;
    private Vector2 oldFingerPos;
    private bool turning;

    private int facingDir;



    void Awake()
    {
        facingDir = hub.GetFacingDir();
        clock.minuteAngle = facingDir * 90;
    }

    void OnEnable()
    {
        Controll.onSwipeStart += onSwipeStart;
        Controll.onSwipeStop += onSwipeStop;
    }

    void OnDisable()
    {
        Controll.onSwipeStart -= onSwipeStart; ;
        Controll.onSwipeStop -= onSwipeStop;
    }

    private void onSwipeStart(Vector2 fingerpos, Vector2 startPos)
    {
        if (turning || TicketBooth.ZoomedIn)
        {
            return;
        }

        oldFingerPos = Controll.MouseViewPos;
        aimAngle = turnStartAngle = angle;
        turning = true;

    }
    private void onSwipeStop()
    {
        if (turning)
        {
            turning = false;

            float diffAngle = aimAngle - turnStartAngle;

            float absAngle = Mathf.Abs(diffAngle);

            // A release between 10 and 90 degrees from the start counts as a swipe and goes a full
            // quarter turn that way, so start 0 and aim 25 snaps to 90. Otherwise aimAngle is
            // rounded: aim 5 gives 0, and aim 130 gives 90.
            bool wasSwiping = absAngle > adjustSpeed && absAngle < 90f;

            float snappedAngle = wasSwiping
                ? SnapAngle(turnStartAngle + 90f * Mathf.Sign(diffAngle), 4)
                : SnapAngle(aimAngle, 4);

            StartCoroutine(SnapAnimation(snappedAngle));
        }
    }

    void Start()
    {
        angle = aimAngle = transform.localEulerAngles.y;
    }

    void Update()
    {
        if (turning)
        {
            var fingerPos = Controll.MouseViewPos;

            float deltaX = (fingerPos.x - oldFingerPos.x) * -50 * Controll.AspectXAdjust;
            // LerpAngle with t of 1 adds the delta along the shorter way, so a single frame's
            // delta beyond 180 degrees wraps.
            aimAngle = Mathf.LerpAngle(aimAngle, aimAngle + deltaX, 1);

            oldFingerPos = fingerPos;
        }

        float oldAngle = angle;
        angle = Mathf.LerpAngle(angle, aimAngle, Time.deltaTime * adjustSpeed);
        // Only the eased step is passed on, so the clock's minute angle builds up the turn.
        clock.AddToMinuteAngle(angle - oldAngle);

        transform.localEulerAngles = Vector3.up * clock.MinuteAngle;
        // Repeat keeps the angle within 0 to 4320, so dir runs from 0 to 48; for example, 450
        // gives 5. hub is told only when dir changes.
        int dir = Mathf.RoundToInt(Mathf.Repeat(clock.MinuteAngle, 4320) / 90f);

        if (dir != facingDir)
        {
            facingDir = dir;
            hub.SetFacingDir(facingDir);
        }

    }

    static float SnapAngle(float aimAngle, int divided)
    {
        float snapVal = 360f / divided;
        return Mathf.Round(aimAngle / snapVal) * snapVal;
    }

    IEnumerator SnapAnimation(float endAngle)
    {
        float startAngle = aimAngle;

        float angleChange = Mathf.Abs(startAngle - endAngle);
        float lerp = 0;

        while (lerp < 1 && !turning)
        {
            // Speed scales with distance, so each 90 degrees of snap takes about one second, and a
            // zero-length snap jumps straight to endAngle. Starting a new swipe ends the loop.
            lerp += Time.deltaTime / angleChange * 90f;
            aimAngle = Mathf.SmoothStep(startAngle, endAngle, lerp);
            yield return null;
        }

    }

}
