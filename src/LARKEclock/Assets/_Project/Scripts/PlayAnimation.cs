/*
 * Animate fires the startMoving trigger on the assigned Animator.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
    
    public Animator anim;

    void Start()
    {   
    }

    public void Animate()
    {
        anim.SetTrigger("startMoving");      
    }
}
