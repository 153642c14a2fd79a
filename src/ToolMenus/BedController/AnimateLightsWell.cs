/*
 * While Animate has been called and StopAnimate has not, sets the animator's isClosing trigger
 * again on every frame.
 */
using UnityEngine;

public class AnimateLightsWell : MonoBehaviour
{
    public Animator anim;
    private bool animating;

    void Start()
    {
        animating = false;
    }

    public void Animate()
    {
        animating = true;
    }

    public void StopAnimate()
    {
        animating = false;
    }

    void Update()
    {
        if (animating)
        {
            anim.SetTrigger("isClosing");
        }
    }
}
