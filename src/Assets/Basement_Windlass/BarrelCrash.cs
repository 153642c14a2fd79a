/*
 * Drives a hanging barrel that the player breaks by tapping it. Each tap advances a progress value
 * that scrubs a paused break animation and fires staged sounds and debris launches. At full
 * progress the bottom and treasure drop and the static OpenBottom flag is set. Awake restores the
 * opened state from that flag before OnEnable places the animator at the stored progress, and taps
 * arrive through Controll.onTappedCollider, subscribed in OnEnable and removed in OnDisable.
 * Squash and HitAnim run per tap and end early when a newer tap changes hitCount, while LateUpdate
 * keeps the barrel on the rope end and eases its swing.
 */
using System.Collections;
using UnityEngine;

public class BarrelCrash : MonoBehaviour {
    public Transform barrel;
    
    public Transform turnBarrel;
    public AnimationCurve xz;
    public AnimationCurve y;
    public Animator animator;
    public Collider tapCollider;
    
    [Space(10)]
    public Transform ropeEnd;
    
    [Space(10)]
    public Rigidbody2D barrelA;
    public Rigidbody2D barrelB;
    
    [Space(10)]
    public Spline spline;
    
    /// <summary>
    /// Break progress, used as the normalized time of the breakanim state and capped at 0.9999.
    /// </summary>
    float time;
    /// <summary>
    /// From zero it takes 40 taps to reach the cap: 40 * 0.025 = 1.0, clamped to 0.9999.
    /// </summary>
    const float timeStep = 0.025f;
    /// <summary>
    /// Coroutines capture this at start and stop once it changes, so a new tap cancels the previous
    /// squash and scrub.
    /// </summary>
    int hitCount;
    /// <summary>
    /// Yaw of turnBarrel in degrees; each tap kicks it by plus or minus 2, and LateUpdate pulls it
    /// back through counterRot.
    /// </summary>
    float rot;
    float counterRot;
    
    /// <summary>
    /// One-shot flags, so each staged sound or debris launch happens only on the first tap that
    /// crosses its threshold.
    /// </summary>
    bool breakSub1;
    bool breakSub0;
    bool break0;
    public Rigidbody piece1;
    bool break1;
    public Rigidbody piece2;
    bool break2;

    /// <summary>
    /// Static, so it outlives this instance; it is set when the barrel fully breaks and read in
    /// Awake and OnEnable to show the opened state.
    /// </summary>
    public static bool OpenBottom;
    
    [Space(10)]
    public GameObject animBottom;
    public GameObject physicsBottom; 
    public Transform treasure;
    
    [Space(10)]
    public TreasureFall treasureFall;
    public GameObject clock;
    public VerticalSwipeCam verticalCam;
    public EndPose[] endPoses;
    
    /// <summary>
    /// Final local pose of a loose piece, applied when the barrel is shown already opened instead
    /// of simulating its fall.
    /// </summary>
    [System.Serializable] public class EndPose {
        public Transform transform;
        public Vector3 pos;
        public Vector3 euler;
        public Vector3 scale;
        
        public void SetEndPose(Transform parent) {
            // Physics components are removed so the simulation no longer moves the piece away from
            // the stored pose.
            Destroy(transform.GetComponent<ConstantForce>());
            Destroy(transform.GetComponent<Rigidbody>());
            Destroy(transform.GetComponent<Collider>());
            
            transform.gameObject.SetActive(true);
            transform.SetParent(parent);
            transform.localPosition = pos;
            transform.localEulerAngles = euler;
            transform.localScale = scale;
        }
    }
    
    void Awake() {
        if (OpenBottom) {
            Debug.Log("Barrel has already been opened");
            
            // Progress jumps to the cap and every stage is marked done, so later taps fire no
            // staged events.
            time = 0.9999f;
            breakSub0 = breakSub1 = break0 = break1 = break2 = true;
            
            animBottom.SetActive(false);
            treasure.SetParent(physicsBottom.transform);
            
            foreach (var t in endPoses) {
                t.SetEndPose(transform);  
            }
            
            // Restores the clock and treasure to their post-fall look and turns off the
            // clock-driving components, as the final break step does.
            treasureFall.PlaceClockAtEndPos();

            physicsBottom.GetComponent<PhysicsBottomSound>().SetAnim();
            
            clock.GetComponent<Clock>().enabled = false;
            clock.GetComponent<SetClockTime>().enabled = false;
            clock.GetComponent<ClockHandles>().enabled = false;
        }    
    }

    void OnEnable() {
        Controll.onTappedCollider += onTappedCollider;

        // Speed 0 keeps the animator paused, so the break animation moves only when code calls
        // Play with a normalized time; layer 1 starts at its end when already opened.
        animator.speed = 0;
        animator.Play("breakanim", 0, time);
        animator.Play("bottomopening", 1, OpenBottom ? 0.9999f : 0);
        
        for (var i = 0; i < spline.joints.Length; i++) spline.joints[i].localRotation = Quaternion.identity;  
        barrelB.transform.localPosition = Vector3.up * 7.31f;
    }
    
    /// <summary>
    /// Reacts only to the release (tapstart false) on tapCollider.
    /// </summary>
    void onTappedCollider(Collider collider, bool tapstart) {
        if (tapCollider == collider && !tapstart) {
            AudioManager.Instance.TriggerEvent("_01basement_barrel_empty", gameObject);

            hitCount++;
            
            // In the editor, holding Left Shift jumps straight to the cap.
            time = Mathf.Clamp(time + timeStep, 0, 0.9999f);
            if (Application.isEditor && Input.GetKey(KeyCode.LeftShift)) time = 0.9999f;
            
            StartCoroutine(HitAnim());
            StartCoroutine(Squash());
            
            // time is never negative after the clamp, so the first tap plays this sound once;
            // later taps below 0.9 get a 1 in 20 chance to replay it.
            if (time >= 0 && !breakSub1) {
                AudioManager.Instance.TriggerEvent("_01basement_lizard_fall", gameObject);
                breakSub1 = true;
            }  
            else if (time < 0.9f && Random.Range(0, 20) == 0) AudioManager.Instance.TriggerEvent("_01basement_lizard_fall", gameObject);
            
            if (time >= 0.4f && !break0) {
                AudioManager.Instance.TriggerEvent("_01basement_barrel_break", gameObject); 
                break0 = true;
            }
                
            // The piece is detached under this transform and launched with a fixed velocity and a
            // spin of magnitude 4 around a random axis in the XY plane.
            if (time >= 0.6f && !break1) {
                AudioManager.Instance.TriggerEvent("_01basement_barrel_break", gameObject);
                
                break1 = true;
                piece1.transform.SetParent(transform);
                piece1.velocity = new Vector3(10, -10, -4);
                piece1.angularVelocity = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) * Vector3.right * 4;
            }
            
            if (time >= 0.8f && !break2) {
                AudioManager.Instance.TriggerEvent("_01basement_barrel_break", gameObject);
                
                break2 = true;
                piece2.transform.SetParent(transform);
                piece2.velocity = new Vector3(-2, -10, -4);
                piece2.angularVelocity = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) * Vector3.right * 4;
            }
            
            // Approximately matches the clamped cap; the !OpenBottom check keeps this final stage
            // to a single run.
            if (Mathf.Approximately(time, 0.9999f) && !OpenBottom) {
                AudioManager.Instance.TriggerEvent("_01basement_barrel_break", gameObject);
                AudioManager.Instance.TriggerEvent("event_chimes", gameObject);

                OpenBottom = true;
                SaveSystem.Save();
                
                animBottom.SetActive(false);
                
                // The bottom is reparented and given a downward velocity; its PhysicsBottomSound
                // reacts when it lands, and the treasure rides along as its child.
                physicsBottom.transform.SetParent(transform);
                physicsBottom.SetActive(true);
                physicsBottom.GetComponent<Rigidbody>().velocity = new Vector3(0, -10, 0);
                treasure.SetParent(physicsBottom.transform);
                
                treasureFall.ClockFall();
                verticalCam.AnimateToHeight(0);
                
                clock.GetComponent<Clock>().enabled = false;
                clock.GetComponent<SetClockTime>().enabled = false;
                clock.GetComponent<ClockHandles>().enabled = false;
            }
            
            // Both 2D rope bodies are woken and nudged by 0.5 in the same random direction, so the
            // rope sways on each hit.
            var vel = Vector2.right * (Random.Range(0, 2) == 0 ? -1 : 1) * 0.5f;
            barrelA.WakeUp(); barrelB.WakeUp();
            barrelA.velocity += vel; barrelB.velocity += vel;
            
            rot += (Random.Range(0, 2) == 0 ? -1 : 1) * 2;
        }
    }

    void OnDisable() {
        Controll.onTappedCollider -= onTappedCollider;
    }
    
    IEnumerator Squash() {
        // The curves play over 0.25 seconds (lerp grows by 4 per second) and scale the barrel
        // non-uniformly.
        var hitCounter = hitCount;
        var lerp = 0f;
        
        while (lerp < 1f && hitCounter == hitCount) {
            lerp += Time.deltaTime * 4;
            
            var xzScale = xz.Evaluate(lerp);
            var yScale = y.Evaluate(lerp);
            
            barrel.localScale = new Vector3(xzScale, yScale, xzScale);
            
            yield return null;
        }
    }
    
    IEnumerator HitAnim() {
        var hitCounter = hitCount;
        var lerp = 0f;
        
        while (lerp < 1f && hitCounter == hitCount) {
            lerp += Time.deltaTime * 10;
        
            // Scrubs from the previous progress to the new one over 0.1 seconds; e.g. with time
            // 0.5 and lerp 0.5 the animator is placed at 0.4875.
            var t = Mathf.Clamp(Mathf.Lerp(time - timeStep, time, lerp), 0, 0.9999f);
            animator.Play("breakanim", 0, t);
            
            yield return null;
        }
    }
    
    void LateUpdate() {
        // Copies the rope end pose, plus a fixed rotation of 180 degrees about Z combined with 160
        // about Y.
        barrel.position = ropeEnd.position;
        barrel.rotation = ropeEnd.rotation * (Quaternion.Euler(0, 0, 180) * Quaternion.Euler(0, 160, 0));
        
        // counterRot eases toward -rot and pushes rot at 50 times its value per second, a damped
        // swing that decays toward zero after each kick.
        counterRot = Mathf.Lerp(counterRot, -rot, Time.deltaTime * 1);
        rot += counterRot * Time.deltaTime * 50;
        
        turnBarrel.localEulerAngles = new Vector3(0, rot, 0);
    }
}
