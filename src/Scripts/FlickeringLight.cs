/*
 * Flickers a sprite for one second after Start or StartFlickering, then leaves it visible.
 */
using System;
using System.Collections;
using UnityEngine;

public class FlickeringLight : MonoBehaviour
{
    public float flickering;
    private bool isFlickering;
    
    private float random;

    void Start()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        isFlickering = false;
        StartCoroutine(Flicker());
    }

    public void StartFlickering()
    {
        // Stopping the running coroutine first means a restart gets a full second and an older
        // coroutine cannot end the flicker early.
        StopAllCoroutines();
        StartCoroutine(Flicker());
    }

    private void FixedUpdate()
    {
        random = UnityEngine.Random.value;
        if (isFlickering)
        {
            // In each physics step the sprite shows with chance flickering: 0.7 keeps it visible
            // about 70% of steps.
            if (random <= flickering)
            {
                GetComponent<SpriteRenderer>().enabled = true;
            }
            else
            {
                GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    private IEnumerator Flicker()
    {
        isFlickering = true;
        yield return new WaitForSeconds(1.0f);
        isFlickering = false;
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
