/*
 * Makes a sprite flicker now and then by easing its alpha. Each frame with no flicker running, a
 * random roll of 0.999 or higher (about one frame in a thousand) starts a 0.2 to 0.6 second
 * coroutine. The coroutine drives alpha from Perlin noise and then restores full opacity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flickering : MonoBehaviour
{
    private const float flickerActivate = 0.999f;
    private SpriteRenderer sR;

    /// <summary>
    /// Static, so every instance shares it: while one sprite flickers, no other can start, and
    /// disabling any instance clears it.
    /// </summary>
    private static bool isFlickering;

    private void Start()
    {
        sR = GetComponent<SpriteRenderer>();
    }

    private void OnDisable()
    {
        isFlickering = false;
    }

    private void Update()
    {
        if (!isFlickering && UnityEngine.Random.value >= flickerActivate)
        {
            StartCoroutine(FlickerAnim());
        }
    }


    private IEnumerator FlickerAnim()
    {
        isFlickering = true;
        var duration = UnityEngine.Random.Range(0.2f, 0.6f);
        var random = UnityEngine.Random.Range(0f, 111111f);
        var time = 0f;
        var noise = 1f;
        while (time < duration)
        {
            // The squared noise is doubled and clamped, so Perlin 0.5 gives 0.25*2 = 0.5 alpha.
            // Lerping by deltaTime*5 smooths the jumps.
            noise = Mathf.Lerp(noise, Mathf.Clamp01( Mathf.Pow(Mathf.PerlinNoise(time * 100f + random, random),2)*2f), Time.deltaTime * 5f);
            sR.color = sR.color.SetA(noise);

            time += Time.deltaTime;
            yield return null;
        }

        sR.color = sR.color.SetA(1);
        isFlickering = false;
    }
    


}
