/*
 * Base for objects that react only when a tap starts. While enabled it listens to
 * Controll.onTappedCollider and calls TapReaction whenever a tap starts on myCollider. OnEnabled
 * and OnDisabled are hooks that run after subscribing and after unsubscribing.
 */
using UnityEngine;

public abstract class TapDownCollider : MonoBehaviour
{
    public Collider myCollider;

    void OnEnable()
    {
        if (myCollider == null)
        {
            myCollider = GetComponent<Collider>();
        }
        if (myCollider == null)
        {
            Debug.LogFormat(StringPimp.B_Red("{0} is missing it's TapUpCollider!"), name);
        }

        Controll.onTappedCollider += Controll_onTappedCollider;
        OnEnabled();
    }


    void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
        OnDisabled();
    }


    void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        // Release events are ignored, so each press on the collider triggers TapReaction once.
        if (collider == myCollider && tapStart)
        { 
            TapReaction();
        }
    }


    protected virtual void OnEnabled()
    {
    }


    protected virtual void OnDisabled()
    {
    }


    protected abstract void TapReaction();

}
