/*
 * Gives a set of trees a shared wind sway. Each frame a smoothed force chases the global wind
 * force with momentum, and an animation clock runs faster as that force grows. Both values go to
 * every tree.
 */
using UnityEngine;

public class BackgroundAnim : MonoBehaviour
{
    public TreeAnim[] trees;

    private float momentum;
    private float myForce;

    private float animTime;

    void Start()
    {
        for (int i = 0; i < trees.Length; i++)
        {
            trees[i].Setup();
        }
    }

    void Update()
    {
        momentum = Mathf.Lerp(momentum, (WindAndForce.CurrentForce - myForce) * .25f, Time.deltaTime * .35f);
        myForce += momentum;
        animTime += Time.deltaTime * (.75f + Mathf.Abs(myForce) * .75f);

        for (int i = 0; i < trees.Length; i++)
        {
            trees[i].AnimUpdate(animTime, myForce);
        }
    }
}
