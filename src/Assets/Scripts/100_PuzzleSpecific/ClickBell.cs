/*
 * Rings the bell on a tap by playing its sound and restarting the bell and stick animations. Bells
 * flagged isSecretMelody also report the press to bellMan. After Completed sets solved, the
 * VerticalSwipeCam on the main camera's parent is switched off during a press and switched back on
 * at release. AllBells replays the ring effects without reporting to the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickBell : MonoBehaviour
{
    public BellManager bellMan;
    private bool isActive;
    public Animator anim;
    public Animator anim2;
    public enum Bell {None, Bell1, Bell2, Bell3, Bell4, Bell5, Bell6 };
    public Bell bell;
    public string sound;
    private Vector3 mouseDownPosition;
    public bool isSecretMelody;
    public bool solved;
    private VerticalSwipeCam _verticalSwipeHolder;
    private GameObject swipeH;

    void OnEnable()
    {
        // Expects the main camera to have a parent that carries VerticalSwipeCam, and looks it up
        // again on every enable.
        swipeH = Camera.main.transform.parent.gameObject;
        _verticalSwipeHolder = swipeH.GetComponent<VerticalSwipeCam>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !isActive)
        {
            if (IveBeenTapped())
            {
                isActive = true;
                mouseDownPosition = Input.mousePosition;
                if (solved == true)
                {
                    // Stops camera swiping while a solved bell is held, so the press is not taken
                    // as a swipe.
                    _verticalSwipeHolder.enabled = false;
                }
            }
        }


        if (Input.GetMouseButtonUp(0) && (isActive == true))
        {
            if (!Controll.FingerMoved(mouseDownPosition, 15))
            {
                AudioManager.Instance.TriggerEvent(sound, this.gameObject);
                // Playing with normalized time 0 on layer -1 restarts the clip from its first
                // frame, even mid-ring, so quick repeat taps retrigger it.
                anim.GetComponent<Animator>().Play("bellRing", -1, 0f);
                anim2.GetComponent<Animator>().Play("bellStickRing", -1, 0f);
                if (isSecretMelody == true)
                {
                    bellMan.BellPressed(bell);
                }
            }
            if (solved == true)
            {
                // Re-enabled whenever solved is true at release, even if Completed was called
                // after the press.
                _verticalSwipeHolder.enabled = true;
            }
            isActive = false;
        }
    }


    public void Completed()
    {
        solved = true;
    }

    private bool IveBeenTapped()
    {
        RaycastHit hit;
        hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if ((Physics.Raycast(ray, out hit)) && (hit.collider == GetComponent<Collider>()))
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Completes within one frame: the effects fire on the first step, and the single yield then
    /// ends the coroutine.
    /// </summary>
    public IEnumerator AllBells()
    {
        AudioManager.Instance.TriggerEvent(sound, this.gameObject);
        anim.GetComponent<Animator>().Play("bellRing", -1, 0f);
        anim2.GetComponent<Animator>().Play("bellStickRing", -1, 0f);
        yield return null;
    }



}
