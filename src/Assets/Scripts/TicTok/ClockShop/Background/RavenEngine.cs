/*
 * Runs an ambient raven that keeps cycling through flying down to a perch, sitting, and flying
 * back up. Update drives the cycle from the flying and inFrame flags: with neither set it starts
 * FlyDown. Once the raven has sat long enough, or been tapped enough times, FlyUp runs, and the
 * next FlyDown picks a different landing spot. Each flight sweeps the bird along a tangent around
 * the vertical axis while curves shape its height and tilt. LateUpdate keeps it facing the center
 * and scales it by distance. The raven is instantiated on first enable, and the component destroys
 * itself when SisterSet.Amalie is set.
 */
using System.Collections;
using UnityEngine;

public class RavenEngine : MonoBehaviour
{
    /// <summary>
    /// When true, a re-enabled raven always starts perched, and sit times shrink to 3 to 15 seconds
    /// instead of 7 to 20.
    /// </summary>
    private const bool RavenDebug = false;

    public GameObject raven;

    public GameObject ravenPrefab;
    public Puppet2D_GlobalControl puppetControll;
    public RavenAnim anim;
    private Raven_Beak beak;
    [Space(10)]
    public Camera castCam;

    private FaceCenter ravenFacing;
    private Collider ravenCollider;

    const float skyLimit = 190;
    const float flySpeed = 70;

    /// <summary>
    /// Index into landingSpots of the current perch; -1 until one is chosen.
    /// </summary>
    int currentSpot = -1;

    private bool inFrame;
    private bool flying;

    /// <summary>
    /// Taps needed before the raven flies off. Random.Range with int bounds 1 and 4 yields 1 to 3.
    /// </summary>
    private int clickTolerance;
    private int clickCount;

    private bool setup;

    const int minClicks = 1;
    const int maxClicks = 4;

    private float sitTime;
    private float flyAwayAfter;

    [Space(10)]
    public AnimationCurve landing;

    public AnimationCurve starting;

    [Space(10)]
    public AnimationCurve landingAngle;

    public AnimationCurve startingAngle;

    public Transform child;

    public bool facingRight;

    [Space(10)]
    public Transform landingSpotGroup;

    public Vector3[] landingSpots;

    public Vector3[] coolSpots;

    /// <summary>
    /// Set by the first FlyDown, which targets a cool spot. From then on, flights use random
    /// landing spots and a re-enable may start perched.
    /// </summary>
    private bool forcedRaven;

    [Space(10)]
    public float scaleMin;

    public float scaleMax;
    public float scaleFactor;

    void OnEnable()
    {
        Controll.onTappedCollider += onTappedCollider;

        GetCoolSpot();

        if (!setup)
        {
            // With SisterSet.Amalie the component destroys itself before creating any raven.
            if (SisterSet.Amalie)
            {
                if (Application.isEditor)
                {
                    landingSpotGroup.gameObject.SetActive(false);
                }

                Destroy(this);
                return;
            }

            raven = Instantiate(ravenPrefab, transform, true);
            child = raven.transform.GetChild(0);
            puppetControll = child.GetComponent<Puppet2D_GlobalControl>();
            anim = child.GetComponent<RavenAnim>();
            beak = child.GetComponent<Raven>().beak;
            ravenFacing = raven.GetComponent<FaceCenter>();
            ravenCollider = raven.GetComponent<Collider>();

            raven.transform.position = Vector3.zero;

            if (Application.isEditor)
            {
                landingSpotGroup.gameObject.SetActive(false);
            }

            setup = true;
        }

        flying = false;

        // Applies only after a first landing. A coin flip, or RavenDebug, decides whether the
        // raven is already perched on enable; otherwise it waits at skyLimit and Update starts
        // FlyDown.
        var forceRaven = forcedRaven && (RavenDebug || Random.Range(0, 2) == 0);

        if (forceRaven)
        {
            inFrame = true;
            currentSpot = Random.Range(0, landingSpots.Length);
            raven.transform.position = landingSpots[currentSpot];
            clickTolerance = Random.Range(minClicks, maxClicks);
            clickCount = 0;

            sitTime = 0;
            flyAwayAfter = Random.Range(RavenDebug ? 3f : 7f, RavenDebug ? 15f : 20f);

            facingRight = Random.Range(0, 2) == 0;

            puppetControll.flip = facingRight;

            anim.IsFlying = false;
            child.localEulerAngles = new Vector3(0, child.localEulerAngles.y, 0);
        }
        else
        {
            raven.transform.position = Vector3.up * skyLimit;
            anim.IsFlying = true;
            inFrame = false;
        }
    }

    /// <summary>
    /// Returns the cool spot whose direction best matches the hub's facing, which is FacingDir
    /// quarter turns about the vertical axis. On a tie the earlier spot wins.
    /// </summary>
    private Vector3 GetCoolSpot()
    {
        var dir = Quaternion.AngleAxis(Hub01.FacingDir * 90, Vector3.up) * Vector3.forward;
        var myIndex = 0;
        var myDot = float.MinValue;

        for (int i = 0; i < coolSpots.Length; i++)
        {
            var d = Vector3.Dot(dir, coolSpots[i].Y(0).normalized);
            if (d > myDot)
            {
                myDot = d;
                myIndex = i;
            }
        }

        return coolSpots[myIndex];
    }

    void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    /// <summary>
    /// flying stays true for the whole of each coroutine, so neither branch starts a second flight
    /// while one runs.
    /// </summary>
    void Update()
    {
        if (!flying && !inFrame)
        {
            StartCoroutine(FlyDown());
        }

        if (!flying && inFrame)
        {
            sitTime += Time.deltaTime;

            if (sitTime > flyAwayAfter)
            {
                StartCoroutine(FlyUp());
            }
        }
    }

    void onTappedCollider(Collider collider, bool tapStart)
    {
        if (collider == ravenCollider && !tapStart)
        {
            Debug.LogFormat("Flying {0}  InFrame {1}", flying, inFrame);
        }

        // Only tap releases on the raven's own collider count, and only while it is perched.
        if (flying || !inFrame || tapStart || collider != ravenCollider)
        {
            return;
        }

        clickCount++;

        if (clickCount < clickTolerance)
        {
            return;
        }

        beak.Craw();

        StartCoroutine(FlyUp());
    }

    void LateUpdate()
    {
        if (inFrame || flying)
        {
            ravenFacing.FaceIt();
        }

        // mag is derived from the raven's position. At scaleMin or below the scale is scaleFactor,
        // and at scaleMax or beyond it is 1.
        var mag = raven.transform.position.Y(0).magnitude;

        var scaleLerp = Mathf.InverseLerp(scaleMin, scaleMax, mag);

        raven.transform.localScale = Vector3.one * Mathf.Lerp(scaleFactor, 1, scaleLerp);
    }

    IEnumerator FlyUp()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("raven_taking_off", raven);
        inFrame = false;
        flying = true;

        var startPos = raven.transform.position;

        // A tangent to the circle around the vertical axis, signed by facing, so the bird leaves
        // sideways around the center rather than straight outward.
        var dir = Vector3.Cross(Vector3.up, Vector3.ProjectOnPlane(startPos, Vector3.up).normalized) * (facingRight ? 1 : -1);

        var distance = startPos.y + skyLimit;

        anim.IsFlying = true;

        float lerp = 0;

        while (lerp < 1 && gameObject.activeInHierarchy)
        {
            // Progress grows by flySpeed / distance per second, so a flight lasts distance / 70
            // seconds; a perch at height 20 gives 210 units and 3 seconds.
            lerp += Time.deltaTime * (1 / distance) * flySpeed;

            var animLerp = Mathf.SmoothStep(0, 1, lerp);

            raven.transform.position = startPos + dir * distance * animLerp + Vector3.up * distance * starting.Evaluate(animLerp);
            child.localEulerAngles = new Vector3(0, child.localEulerAngles.y, startingAngle.Evaluate(lerp));

            yield return null;
        }

        // With inFrame already false, Update starts the next FlyDown on the following frame.
        flying = false;
    }

    IEnumerator FlyDown()
    {
        clickTolerance = Random.Range(minClicks, maxClicks);
        clickCount = 0;

        inFrame = true;
        flying = true;

        Vector3 endPos;

        if (!forcedRaven)
        {
            endPos = GetCoolSpot();
            forcedRaven = true;
        }
        else
        {
            // Rerolls until the spot differs from the current one.
            var tempSpot = currentSpot;

            while (currentSpot == tempSpot)
            {
                currentSpot = Random.Range(0, landingSpots.Length);
            }

            endPos = landingSpots[currentSpot];
        }

        facingRight = Random.Range(0, 2) == 0;
        puppetControll.flip = facingRight;

        var dir = Vector3.Cross(Vector3.up, Vector3.ProjectOnPlane(endPos, Vector3.up).normalized) * (facingRight ? 1 : -1);
        var distance = endPos.y + skyLimit;

        bool firedLand = false;

        float lerp = 0;

        while (lerp < 1 && gameObject.activeInHierarchy)
        {
            lerp += Time.deltaTime * (1 / distance) * flySpeed;

            var animLerp = Mathf.SmoothStep(0, 1, lerp);

            // The bird approaches along -dir and meets endPos horizontally at animLerp 1, with a
            // height offset taken from the landing curve.
            raven.transform.position = endPos - dir * distance * (1 - animLerp) + Vector3.up * distance * landing.Evaluate(animLerp);
            child.localEulerAngles = new Vector3(0, child.localEulerAngles.y, landingAngle.Evaluate(lerp));

            // Switches to the perched animation during the last tenth of the descent.
            if (!firedLand && lerp > .9f)
            {
                firedLand = true;
                anim.IsFlying = false;
            }

            yield return null;
        }

        Singleton<AudioManager>.Instance.TriggerEvent("raven_landing", raven);

        flying = false;

        sitTime = 0;
        // Sitting restarts from zero with a fresh random stay before FlyUp.
        flyAwayAfter = Random.Range(RavenDebug ? 3f : 7f, RavenDebug ? 15f : 20f);
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Fills landingSpots with the world position of every SpriteRenderer under landingSpotGroup,
    /// and coolSpots with the positions of those tagged CoolSpot.
    /// </summary>
    public void CollectLandingSpots()
    {
        var sprites = landingSpotGroup.GetComponentsInChildren<SpriteRenderer>();
        landingSpots = new Vector3[sprites.Length];

        var cools = new System.Collections.Generic.List<Vector3>();

        for (var i = 0; i < sprites.Length; i++)
        {
            landingSpots[i] = sprites[i].transform.position;
            if (sprites[i].gameObject.CompareTag("CoolSpot"))
            {
                cools.Add(landingSpots[i]);
            }
        }

        coolSpots = cools.ToArray();
    }
}
