/*
 * The intro room picks the sister-specific lid and face on Awake and plays the fall into the clock
 * on Exit. Exit disables hand dragging, shakes the clock body, wobbles and then spins the minute
 * hand backwards, and moves the lid away. After 1.2 s it changes room and starts the camera dive.
 * The spin and the shake both loop while animateClock is set, and FadedOut clears it.
 */
using UnityEngine;
using System.Collections;

public class Intro : Room
{
    [Space(20)]
    public Clock clock;
    public IntroCam cam;
    public RotateLid clockLid;
    public ClockFunnel funnel;
    public Transform clockBody;
    public ClockHandDrag drag;

    [Space(10)]
    public GameObject faceAmalie;
    public GameObject faceLaerke;

    private bool animateClock = false;
    public PlayForestAmbience forAmb;

    [Space(20)]
    public GameObject lid;
    public Material amalie, laerke;

    [Space(20)]
    public GameObject lidText;

    private void Awake()
    {
        ThemeAndAmbience.IntroAmbience();
        // SisterSet.Amalie selects both the lid material and which face object is active.
        lid.GetComponent<MeshRenderer>().material = SisterSet.Amalie ? amalie : laerke;
       if( SisterSet.Amalie)
        {
            faceAmalie.SetActive(true);
            faceLaerke.SetActive(false);
        }
        else
        {
            faceAmalie.SetActive(false);
            faceLaerke.SetActive(true);
        }

        lidText.SetActive(false);
    }
    protected override void Enter()
	{
        TapCircles.LightAngle = 0;
        EffectCam.SetGradientColor(Color.black);
        EffectCam.SetGradientMultiply(true);

    }



    public override void Exit(Name toRoom)
    {
        //then make him fall down
        Singleton<AudioManager>.Instance.TriggerEvent("intro_clock_strike", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("intro_start_falling_into_clock", gameObject);

        //Play SFX for the clock moving a bit and zoom in sound
        StartCoroutine(PreHit());

        drag.enabled = false;
        StartCoroutine(ClockAnim());
        clockLid.OutOfTheWay();

        StartCoroutine(DelayedCamAnim(cam, fadeTiming, RoomName, toRoom));
    }

    private static IEnumerator DelayedCamAnim(IntroCam cam, Fade.Timing fadeTiming, Name RoomName, Name toRoom)
    {
        yield return new WaitForSeconds(1.2f);
        RoomManager.ChangeRoom(RoomName, toRoom);
        cam.DiveIntoClock(fadeTiming.fadeOutTime);
    }

    public override void FadedOut()
    {
        animateClock = false;
        ThemeAndAmbience.FallIntoClock();
        forAmb.ForestAmb();
    }

	private IEnumerator ClockAnim()
	{
        animateClock = true;

        StartCoroutine(AnimateClockShake());
		clock.TickEnable(false);
		funnel.ShowAnim();

        float lerp = 0;
        float minute = clock.minuteAngle;

        // lerp rises by 19 per second, so this phase lasts about one second. The range grows from
        // 0 to 5.5 degrees while PingPong swings the offset back and forth roughly nine times
        // around the starting minute angle.
        while (lerp < 19)
        {
            lerp += Time.deltaTime * 19;
            float range = Mathf.Lerp(0, 5.5f, lerp / 19);
            clock.minuteAngle = minute + Mathf.Lerp(0, range, Mathf.SmoothStep(0, 1, Mathf.PingPong(lerp + 0.5f, 1)));
            yield return null;
        }
        // Afterwards the minute angle falls by 550 degrees per second until FadedOut clears
        // animateClock.
        animateClock = true;
        while (animateClock)
        {
            clock.AddToMinuteAngle(Time.deltaTime * -550);
            yield return null;
        }
	}

    private IEnumerator AnimateClockShake()
    {
        float lerp = 0;
        Vector3 angle = clockBody.localEulerAngles;

        while (animateClock)
        {
            lerp += Time.deltaTime * 14;
            // The amplitude caps at 0.2 degrees after about 1.4 s, because Lerp clamps. turnLeft
            // adds a steady drift of -0.7 degrees per second.
            float range = Mathf.Lerp(0, 0.2f, lerp / 20);
            float turnLeft = lerp * -0.05f;
            clockBody.localEulerAngles = angle + (Vector3.forward * (turnLeft + Mathf.Lerp(-range, range, Mathf.SmoothStep(0, 1, Mathf.PingPong(lerp + 0.5f, 1)))));
            yield return null;
        }
    }

    private IEnumerator PreHit()
    {
        yield return new WaitForSeconds(2.5f);
        Singleton<AudioManager>.Instance.TriggerEvent("world_zoom_movement", gameObject);
    }

}
