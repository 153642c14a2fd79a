/*
 * Turns emission on or off for the ParticleSystem on bubbles, looking the component up on every
 * call.
 */
using UnityEngine;

public class PlayPause : MonoBehaviour
{
    public GameObject bubbles;

    public void Play()
    {
        bubbles.GetComponent<ParticleSystem>().enableEmission = true;
    }

    public void Pause()
    {
        bubbles.GetComponent<ParticleSystem>().enableEmission = false;
    }
}
