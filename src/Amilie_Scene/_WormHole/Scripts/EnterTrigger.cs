/*
 * Shows trumpetWell while any collider is inside this trigger and hides it again on exit.
 */
using UnityEngine;

public class EnterTrigger : MonoBehaviour
{
    public GameObject trumpet;
    public GameObject trumpetWell;

    void OnTriggerEnter(Collider trumpet)
    {
        trumpetWell.SetActive(true);
    }

    void OnTriggerExit(Collider trumpet)
    {
        trumpetWell.SetActive(false);
    }
}
