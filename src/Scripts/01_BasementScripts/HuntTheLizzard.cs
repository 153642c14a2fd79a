/*
 * Runs a puzzle where moving a vase makes a lizard run along splines: first out from behind vaseA,
 * then, when vaseB moves, along a path that reveals footstep text and into a cage that locks.
 * state only moves forward, from Hidden to HiddenAgain to Trapped. Update watches each vase for
 * displacement and starts the matching coroutine. The coroutines only write the target pos and
 * rot, and Update eases the lizard toward them every frame. The static Trapped flag outlives this
 * instance, and Awake restores the Trapped state from it.
 */
using System.Collections;
using UnityEngine;

public class HuntTheLizzard : MonoBehaviour, IKnowAText {
    public enum LizzardState { Hidden, HiddenAgain, Trapped }
    public LizzardState state;

    public Transform lizzard;
    private SpriteRenderer lizzardRenderer;

    public Animator cageAnimator;

    [Space(10)]
    public Spline hideSpline;
    public Spline textSpline;

    [Space(10)]
    public AnimateFootSteps footSteps;

    [Space(10)]
    public Transform vaseA;
    public Transform vaseB;

    [Space(10)]
    public Transform cageEntry;
    public Transform cage;
    
    private bool running = false;
    private Vector3 pos;
    private Quaternion rot;
    
    private readonly Quaternion startRot = Quaternion.Euler(0, 0, 55);
    private readonly Quaternion ninety   = Quaternion.Euler(0, 0, -90);
    
    private readonly Quaternion intoCage = Quaternion.Euler(0, 0, -45);
    private readonly Quaternion inCage = Quaternion.Euler(0, 0, 5);
    
    private const float adjustSpeed = 16;
    private const float lizzardSpeed = 28;
    private Vector3 vasePos;

    /// <summary>
    /// Set once the lizard reaches the cage; read by Awake on later instances.
    /// </summary>
    public static bool Trapped = false; // easier if this is static :()
    public bool animating;

    [Space(10)]
    public VerticalSwipeCam swipeCam;
    
    public LizardAnim anim;
    
    private void Awake() {
        // Runs before OnEnable, so OnEnable's switch already sees the restored Trapped state.
        if (Trapped) {
            state = LizzardState.Trapped;
        }
    }

    private void OnEnable() {
        if (lizzardRenderer == null) {
            lizzardRenderer = lizzard.GetComponent<SpriteRenderer>();
        }

        anim.StopAnimating();
        
        // When trapped, the first value is 1 and the second is 0 if SolvedTexts.Solved is set,
        // otherwise 1; any other state passes 0 and 0.
        footSteps.SetLerp(state == LizzardState.Trapped ? 1 : 0, state == LizzardState.Trapped ? SolvedTexts.Solved ? 0 : 1 : 0);
        switch (state) {
            case LizzardState.Hidden: {
                // Rest position of the vase; Update treats a gap of more than 0.2 from it as the
                // vase being moved.
                vasePos = vaseA.position;
                lizzardRenderer.sortingOrder = 1;
                // Playing at normalized time 0 with speed 0 freezes the cage on the first frame of
                // its lock animation.
                cageAnimator.Play("cagelockanim", 0, 0f);
                cageAnimator.speed = 0;
                break;
            }

            case LizzardState.HiddenAgain: {
                vasePos = vaseB.position;
                lizzardRenderer.sortingOrder = 1;
                cageAnimator.Play("cagelockanim", 0, 0f);
                cageAnimator.speed = 0;
                break;
            }

            case LizzardState.Trapped: {
                // Same pose as the final target of LizzardRunB, so a reloaded trapped lizard eases
                // into the position it ended in.
                pos = cage.position;
                rot = inCage * ninety;
                anim.TrapIt();
                lizzardRenderer.sortingOrder = 6;
                // Frozen on the last frame of the lock animation.
                cageAnimator.Play("cagelockanim", 0, 1f);
                cageAnimator.speed = 0;
                break;
            }
        }
    }

    private void OnDisable() {
        // Resets animating whenever the component is disabled.
        animating = false;
    }

    private void Update() {
        switch (state) {
            case LizzardState.Hidden: {
                // check if vase is moving
                if (!running && Vector3.Distance(vaseA.position, vasePos) > 0.2f) {
                    Singleton<AudioManager>.Instance.TriggerEvent("_01basement_lizard_footstep_start", gameObject);
                    StartCoroutine(LizzardRunA());
                }
                break;
            }

            case LizzardState.HiddenAgain: {
                // check if vase is moving
                if (!running && Vector3.Distance(vaseB.position, vasePos) > 0.2f) {
                    Singleton<AudioManager>.Instance.TriggerEvent("_01basement_lizard_footstep_start", gameObject);
                    StartCoroutine(LizzardRunB());
                    // Only the second run moves the swipe camera, back to height 0.
                    swipeCam.AnimateToHeight(0);
                }

                break;
            }
        }

        // While idle and Hidden, the lizard is snapped to the start of the hide spline with no
        // easing. pos and rot are also set, so the run starts easing from that pose.
        if (!running && state == LizzardState.Hidden) {
            Placement hide = hideSpline.GetPlacement(0);
            lizzard.position = pos = hide.pos;
            lizzard.rotation = rot = startRot;
            return;
        }
        
        // Exponential easing toward the coroutine's target: with adjustSpeed 16 at 60 fps, about
        // 27% of the remaining gap closes each frame.
        lizzard.position = Vector3.Lerp(lizzard.position, pos, Time.deltaTime * adjustSpeed);
        lizzard.rotation = Quaternion.Slerp(lizzard.rotation, rot, Time.deltaTime * adjustSpeed);
    }

    private IEnumerator LizzardRunA() {
        anim.StartAnimating();
        running       = true;
        // Only the first run sets CutScene.IsPlaying; the second run signals through animating
        // instead.
        CutScene.IsPlaying = true;
        float time    = 0;
        // Normalized speed giving lizardSpeed units per second along the spline: a spline 14 long
        // gives speed 2, so time reaches 1 after 0.5 s.
        float speed   = 1f / hideSpline.length * lizzardSpeed;

        while (time < 1) {
            time += Time.deltaTime * speed;
            Placement place = hideSpline.GetPlacement(time);
            pos = place.pos;
            // Every running pose takes the path rotation followed by the fixed -90° Z offset.
            rot = place.rot * ninety;
            yield return null;
        }

        running = false;
        CutScene.IsPlaying = false;
        Singleton<AudioManager>.Instance.TriggerEvent("_01basement_lizard_footstep_stop", gameObject);
        state   = LizzardState.HiddenAgain;
        // vaseB's rest position is taken only now, so any movement of it during the first run does
        // not trigger the second.
        vasePos = vaseB.position;
        anim.StopAnimating();
    }

    private IEnumerator LizzardRunB() {
        anim.StartAnimating();
        running = true;
        animating = true;
        
        // move back
        Vector3 posA   = hideSpline.GetPlacement(1).pos; Vector3 posB   = textSpline.GetPlacement(0).pos;
        Quaternion rotA = hideSpline.GetPlacement(1).rot; Quaternion rotB = textSpline.GetPlacement(0).rot;
        float time = 0;
        // Straight-line leg with speed from its length. On the last frame time can pass 1, but
        // Lerp and Slerp clamp, so the leg ends exactly on posB.
        float speed = 1f / Vector3.Distance(posA, posB) * lizzardSpeed;
        while (time < 1) {
            time += Time.deltaTime * speed;
            
            pos = Vector3.Lerp(posA, posB, time);
            rot = Quaternion.Slerp(rotA, rotB, time) * ninety;
            
            // Ramps the sorting order from 1 to 6 during this leg; at time 0.5, Lerp gives 3.5,
            // which rounds to 4.
            lizzardRenderer.sortingOrder = Mathf.RoundToInt(Mathf.Lerp(1, 6, time));
            
            yield return null;
        }

        // move scroll text
        time  = 0;
        speed = 1f / textSpline.length * lizzardSpeed;
        // The text reveal runs alongside this leg at the same normalized speed, after ShowText's
        // delay.
        StartCoroutine(ShowText(speed));

        while (time < 1) {
            time += Time.deltaTime * speed;
            Placement place = textSpline.GetPlacement(time);
            pos = place.pos;
            rot = place.rot * ninety;
            yield return null;
        }
        
        // go to cage entry
        Vector3 posC = textSpline.GetPlacement(1).pos; Vector3 posD = cageEntry.position;
        Quaternion rotC = textSpline.GetPlacement(1).rot; Quaternion rotD = intoCage;
        time  = 0;
        speed = 1f / Vector3.Distance(posC, posD) * lizzardSpeed;
        while (time < 1) {
            time += Time.deltaTime * speed;
            pos = Vector3.Lerp(posC, posD, time);
            rot = Quaternion.Slerp(rotC, rotD, time) * ninety;
            yield return null;
        }
        
        // go in cage
        Vector3 posE = cage.position;
        Quaternion rotE = inCage;
        time  = 0;
        speed = 1f / Vector3.Distance(posD, posE) * lizzardSpeed;
        // The cage lock animation is restarted from frame 0 at normal speed while the lizard walks
        // in.
        cageAnimator.speed = 1;
        cageAnimator.Play("cagelockanim", 0, 0);
        Singleton<AudioManager>.Instance.TriggerEvent("_01basement_cage_closing", gameObject);
        while (time < 1) {
            time += Time.deltaTime * speed;
            pos = Vector3.Lerp(posD, posE, time);
            rot = Quaternion.Slerp(rotD, rotE, time) * ninety;
            yield return null;
        }
        
        running = false;
        state = LizzardState.Trapped;
        // The static flag is set before SaveSystem.Save is called.
        Trapped = true;
        
        SaveSystem.Save();
        Singleton<AudioManager>.Instance.TriggerEvent("_01basement_lizard_footstep_stop", gameObject);
        anim.StopAnimating();
        anim.TrapIt();
        // animating stays true for 2 more seconds after the lizard is caged.
        yield return new WaitForSeconds(2);
        animating = false;
    }

    private IEnumerator ShowText(float speed) {
        // wait
        yield return new WaitForSeconds(1/6f * speed);
        // text
        float time = 0f;
        // The delay above is speed / 6 seconds (speed 2 gives about 0.33 s). The reveal then
        // drives SetLerp from 0 to 1 at the same rate as the lizard.
        while (time < 1) {
            time += Time.deltaTime * speed;
            footSteps.SetLerp(time);
            yield return null;
        }
    }

    /// <summary>
    /// IKnowAText members pass straight through to the footstep text object.
    /// </summary>
    public MeshText MeshText => footSteps.text.meshText;
    public int BlockedChars  { set => footSteps.text.BlockedChars = value; }
}
