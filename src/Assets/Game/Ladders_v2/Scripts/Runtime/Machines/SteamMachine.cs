/*
 * Lets the player drag a wheel by pointer, and starts the machine once the wheel has turned fast
 * enough for long enough. A tap on the wheel's collider reaches TappedCollider through
 * Controll.onTappedCollider, which stores an angle offset. Update then makes the wheel follow the
 * pointer, smooths a speed reading, releases the puffs in turn and, on activation, starts the run
 * sound, saves, counts text and shows the steam trail. The static IsRunning carries the running
 * state into new instances and into SteamTrail and SteamMothText, which read it when they start.
 * puffLerps is the per-puff progress that SteamMothText reads.
 */
using System.Collections;
using UnityEngine;

public class SteamMachine : MonoBehaviour {
    public float currentSpeedRead;
    [Space(10)]
    public Transform wheel;

    bool touching;
    SphereCollider coll;
    [Space(10)]
    public bool fingerDistanceBreak;
    public float breakDistance = 1000;
    Plane plane;

    Quaternion offset;

    [Space(10)]
    public float activationSpeed;
    public float activationTime;
    public string sound;
    [Space(10)]

    public float runSpeed;

    float mapSpeed;
    bool running;
    [Space(10)]
    public PistonAnim[] pistons;

    float activeTime;
    [Space(10)]
    public GameObject puffPrefab;
    public Transform spawnPoint;
    readonly GameObject[] puffs = new GameObject[puffCount];
    /// <summary>
    /// Progress of each puff, from 0 to 1, written by PuffAnim. SteamMothText fades in and places
    /// its steam words from it.
    /// </summary>
    public readonly float[] puffLerps = new float[puffCount];

    public SMTextManager textMan;

    public const int puffCount = 4;
    /// <summary>
    /// Starts at -1 so the first computed index, 0, counts as new. It only grows, so each puff
    /// fires once.
    /// </summary>
    int puffCounter = -1;

    [Space(10)]
    public bool playCrazySound;

    public SteamTrail steamTrail;

    [Space(10)]
    public MachineAnim anim;

    [Space(10)]
    public float duration = 0.2f;
    Quaternion rot = Quaternion.identity;

    /// <summary>
    /// Static, so it is shared by every instance and outlives this object. StartSound sets it, and
    /// Awake and OnEnable here read it, as do SteamTrail and SteamMothText.
    /// </summary>
    public static bool IsRunning;
    bool firstSound;

    Vector3 fromAnchor;
    Vector3 toAnchor;

    void OnEnable() {
        Controll.onTappedCollider += TappedCollider;
        if (IsRunning) {
            Singleton<AudioManager>.Instance.TriggerEvent("steam_machine_run_start", gameObject);
        }
    }

    /// <summary>
    /// A puff that is part way through its animation is forced to 1 here, so readers of puffLerps
    /// see it as finished.
    /// </summary>
    void OnDisable() {
        Controll.onTappedCollider -= TappedCollider;
        for (int i = 0; i < puffCount; i++) {
            if (puffLerps[i] > 0) {
                puffLerps[i] = 1;
            }
        }
    }

    /// <summary>
    /// Ignored while running. A tap start on the wheel's own collider records the press position
    /// and the rotation between the pointer direction and the wheel's current up vector, so the
    /// wheel keeps its angle instead of snapping to the finger.
    /// </summary>
    private void TappedCollider(Collider collider, bool tapStart) {
        if (running) return;
        if (tapStart && collider == coll) {
            touching = true;
            Debug.Log(StringPimp.B_Orange("Touching " + Time.frameCount));
            Singleton<AudioManager>.Instance.TriggerEvent("steam_wheel_turn_start", gameObject);
            Singleton<AudioManager>.Instance.TriggerEvent("intr_press_ama", gameObject);

            mouseDownPosition = Input.mousePosition;
            Vector3 dir = GetTouchDir;
            offset = (Quaternion.FromToRotation(Quaternion.LookRotation(Vector3.forward, dir.normalized) * Vector3.up, wheel.rotation * Vector3.up));
        }
    }

    void Awake() {
        coll = wheel.GetComponent<SphereCollider>();
        // Drag plane through the wheel centre, facing world forward. GetTouchDir projects the
        // pointer onto it.
        plane = new Plane(Vector3.forward, wheel.position);

        for (int i = 0; i < puffCount; i++) {
            puffs[i] = Instantiate(puffPrefab);
            puffs[i].transform.SetParent(transform);
            puffs[i].SetActive(false);
        }
        // A saved running state makes the wheel spin from the first frame without a drag.
        if (IsRunning && !running) {
            running = true;
        }
    }

    void Update() {
        Quaternion prev = rot;
        float deg = 0;
        if (running && !touching) {
            // Turns by -runSpeed degrees per second about forward. For example, runSpeed 90 at 60
            // fps gives -1.5° a frame.
            float angle = -runSpeed * Time.deltaTime;
            Quaternion increment = Quaternion.AngleAxis(angle, Vector3.forward);
            rot *= increment;
            wheel.rotation = rot;
        } else {
            if (touching) {
                // Release, or activation during a drag, ends the touch. A press whose pointer
                // Controll.FingerMoved does not report as moved past 15 plays the short nudge
                // animation.
                if (Input.GetMouseButtonUp(0) || running) {
                    Singleton<AudioManager>.Instance.TriggerEvent("steam_wheel_turn_stop", gameObject);
                    touching = false;
                    if (!Controll.FingerMoved(mouseDownPosition, 15)) {
                        StartCoroutine(ThereAndBackAgain(-10));
                    }
                    return;
                }
                Vector3 dir = GetTouchDir;
                // Dragging farther than breakDistance from the wheel centre cancels the touch.
                if (fingerDistanceBreak && dir.sqrMagnitude > breakDistance * breakDistance) {
                    Singleton<AudioManager>.Instance.TriggerEvent("steam_wheel_turn_stop", gameObject);
                    touching = false;
                    return;
                }

                // Moves 30×deltaTime of the way toward the pointer angle plus the stored offset.
                // deg is the frame's z change, wrapped into the -180 to 180 range.
                Quaternion target = Quaternion.Slerp(rot, offset * Quaternion.LookRotation(Vector3.forward, dir.normalized), Time.deltaTime * 30);
                deg = Quaternion.FromToRotation(prev * Vector3.up, target * Vector3.up).eulerAngles.z;
                if (deg > 180) deg = -360 + deg;
                // Only a negative z change, the run direction, is applied. Any other change zeroes
                // deg and rebuilds the offset from the current pointer, so pulling backwards
                // leaves the wheel still.
                if (deg < 0 && deg < 180) {
                    rot = target;
                } else {
                    deg = 0;
                    offset = Quaternion.FromToRotation(Quaternion.LookRotation(Vector3.forward, dir.normalized) * Vector3.up, wheel.rotation * Vector3.up);
                }

                wheel.rotation = rot;
                // Drops any x or y tilt so the wheel only turns about z.
                wheel.eulerAngles = new Vector3(0, 0, wheel.eulerAngles.z);
            }
            // Speed in degrees per second, smoothed. For example, deg -5 at deltaTime 0.02 is 250
            // °/s, and at that deltaTime the reading moves 10% toward it.
            currentSpeedRead = Mathf.Lerp(currentSpeedRead, Mathf.Abs(deg / Time.deltaTime), Time.deltaTime * 5);
            mapSpeed = HelperFunctions.Map(currentSpeedRead, 0, 1000, 0, 1);

            Singleton<AudioManager>.Instance.SetRTPC("drag_speed", mapSpeed, gameObject);

            // activeTime only accumulates and is never reset when the speed falls back. With
            // activationTime 2, puffs 0 to 3 fire at 0.5, 1, 1.5 and 2 seconds.
            if (currentSpeedRead > activationSpeed) {
                activeTime += Time.deltaTime;
                int index = Mathf.FloorToInt(activeTime / (activationTime / puffCount)) - 1;
                if (index >= 0 && index > puffCounter) {
                    puffCounter = index;
                    puffs[puffCounter].SetActive(true);
                    StartCoroutine(PuffAnim(puffCounter));
                    if (playCrazySound) {
                        Singleton<AudioManager>.Instance.TriggerEvent("steam_puffing", gameObject);
                    }
                }
                // firstSound makes StartSound run once, though this block repeats while the touch
                // lasts.
                if (activeTime > activationTime) {
                    running = true;
                    if (!firstSound) {
                        StartSound();
                    }
                    if (textMan != null) {
                        textMan.AddInt();
                    }
                    steamTrail.SetActive();
                }
            }
        }
        for (int i = 0; i < pistons.Length; i++) {
            pistons[i].SetAngle(-wheel.localEulerAngles.z);
        }
        // Animation speed is runSpeed/1000 while running. Otherwise it is the speed reading capped
        // at 1250, so at most 1.25.
        anim.animSpeed = ((running) ? runSpeed : Mathf.Min(currentSpeedRead, 1250)) / 1000;
    }

    /// <summary>
    /// Offset from the wheel centre to the pointer's hit on the drag plane. It is zero when the ray
    /// misses the plane.
    /// </summary>
    Vector2 GetTouchDir {
        get {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (plane.Raycast(ray, out float dist)) {
                return ray.origin + ray.direction * dist - wheel.position;
            }
            return Vector2.zero;
        }
    }

    IEnumerator PuffAnim(int puffIndex) {
        float time = 0;
        while (time < 1) {
            // About 2.9 seconds from 0 to 1.
            time = Mathf.Clamp01(time + Time.deltaTime * 0.35f);
            puffLerps[puffIndex] = time;
            yield return null;
        }
        puffLerps[puffIndex] = 1;
    }

    /// <summary>
    /// Only sends the stop audio events. running and IsRunning stay as they are.
    /// </summary>
    public void Stop() {
        Singleton<AudioManager>.Instance.TriggerEvent("steam_machine_run_stop", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("steam_wheel_turn_stop", gameObject);
    }

    void StartSound() {
        Singleton<AudioManager>.Instance.TriggerEvent("steam_machine_run_start", gameObject);
        firstSound = true;
        // The state is saved right after the static flag is set.
        IsRunning = true;
        SaveSystem.Save();
    }

    Vector3 mouseDownPosition;

    //pull wheel animation and bounce back
    IEnumerator ThereAndBackAgain(float angle) {
        // Swings angle degrees over duration seconds, then runs time backwards to the start. For
        // example, -10 with duration 0.2 takes about 0.4 s in all. A new touch ends it at once.
        Quaternion rotA = wheel.rotation;
        Quaternion rotB = rotA * Quaternion.AngleAxis(angle, Vector3.forward);

        float elapsedTime = 0.0f;
        bool back = false;

        while (!touching) {
            yield return null;
            elapsedTime += (back) ? -Time.deltaTime : Time.deltaTime;
            float fraction = elapsedTime / duration;

            // On the turning frame fraction is just over 1, and Slerp clamps it.
            if (elapsedTime > duration) {
                back = true;
            }
            if (back && fraction <= 0) {
                break;
            }
            Debug.Log("Animating Wheel " + Time.frameCount);
            wheel.rotation = Quaternion.Slerp(rotA, rotB, fraction);
        }
    }
}
