/*
 * Handles the landing of the barrel's falling bottom. The first collision plays impact sounds,
 * starts the lizard fall, enables the clock trigger and runs the clock animator for 3.5 seconds
 * with CutScene.IsPlaying set. SetAnim jumps that animation to its end and stops the animator, for
 * when the finished state must be shown directly.
 */
using System.Collections;
using UnityEngine;

public class PhysicsBottomSound : MonoBehaviour {
    /// <summary>
    /// Lets the landing reaction run only for the first collision.
    /// </summary>
    bool madeSound;
    
    public TreasureFall treasureFall;
    public Collider uiClockTrigger;
    public Animator clockAnimator;
    public AnimationClip anim;
    
    bool playingAnim;

    void OnEnable() {
        // Being disabled during the 3.5 seconds stops the coroutine, so re-enabling snaps the
        // animation to its end.
        if (playingAnim) SetAnim();
    }

    void OnDisable() {
        if (playingAnim) CutScene.IsPlaying = false;
    }

    public void SetAnim() {
        // Updating by the clip length advances the animator to the last pose before it is
        // disabled.
        clockAnimator.playbackTime = anim.length;
        clockAnimator.Update(anim.length);
        clockAnimator.enabled = false;
        playingAnim = false;
        uiClockTrigger.enabled = true;
    }
    
    void OnCollisionEnter(Collision other) {
        if (!madeSound) {
            madeSound = true;
            AudioManager.Instance.TriggerEvent("_01basement_barrel_break", gameObject);
            AudioManager.Instance.TriggerEvent("_01well_chest_lever_impact", gameObject);
            
            treasureFall.LizardFall();

            uiClockTrigger.enabled = true;
            StartCoroutine(PlayStopAnim());
        }
    }

    IEnumerator PlayStopAnim() {
        playingAnim = true;
        CutScene.IsPlaying = true;
        clockAnimator.enabled = true;
        yield return new WaitForSeconds(3.5f);
        clockAnimator.enabled = false;
        CutScene.IsPlaying = false;
        playingAnim = false;
    }
}
