/*
 * Passes Animate and DontAnimate calls to the Animator as triggers.
 */
using UnityEngine;

public class StartAnimation : MonoBehaviour
{

    public Animator anim;

    bool animating;
    bool notanimating;

    void Start()
    {
        animating = false;
        notanimating = false;
    }

    public void Animate()
    {
        animating = true;
        notanimating = false;
    }

    public void DontAnimate()
    {
        animating = false;
        notanimating = true;
    }

    // Update is called once per frame
    void Update()
    {

        if (animating)
        {
            // While animating stays true, the startMoving trigger is set again every frame.
            anim.SetTrigger("startMoving");
        }

        // notanimating is never cleared except by Animate, so stopMoving is set again every frame
        // until Animate is called.
        if (notanimating)
        {
            animating = false;
            anim.SetTrigger("stopMoving");
        }
    }
}
