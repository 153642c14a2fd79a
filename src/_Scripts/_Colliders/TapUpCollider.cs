/*
 * Base for objects that react when a tap is released. A tap counts only if it both starts and ends
 * on myCollider. Pressing sets a flag and releasing on the same collider calls TapReaction. Every
 * tap-up event clears the flag. Subscriptions last only while the component is enabled.
 */
using UnityEngine;

public abstract class TapUpCollider : MonoBehaviour
{
    public Collider myCollider;
    bool clickHasStartedOnCollider;

    void OnEnable()
    {
        if(myCollider == null)
        {
            myCollider = GetComponent<Collider>();
        }
        if(myCollider == null )
        {
            Debug.LogFormat(StringPimp.B_Red("{0} is missing it's TapUpCollider!"), name);
        }

        Controll.onTappedCollider += Controll_onTappedCollider;
        Controll.onTapUp += Controll_onTapUp;
        OnEnabled();
    }


    void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
        Controll.onTapUp -= Controll_onTapUp;
        OnDisabled();
    }


    void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        if(collider == myCollider)
        {
            if(tapStart)
            {
                // Stays set until the next tap-up event, whatever happens in between.
                clickHasStartedOnCollider = true;
            }
            else if(clickHasStartedOnCollider)
            {
                TapReaction();
            }
        }
    }


    void Controll_onTapUp()
    {
        // Runs on every tap-up, so the next release needs a fresh press on the collider.
        clickHasStartedOnCollider = false;
    }


    protected virtual void OnEnabled()
    {

    }


    protected virtual void OnDisabled()
    {

    }


    protected abstract void TapReaction();

}
