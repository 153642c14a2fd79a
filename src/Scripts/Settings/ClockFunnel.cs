/*
 * Animates a set of sprite rings that stream along a funnel in a loop. Each frame every ring gets
 * a phase in 0..1 that sets its position, scale, rotation and alpha. ShowAnim fades the whole
 * effect in, holds it, then fades it out, while the debug flag keeps it running at full strength
 * without ShowAnim.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClockFunnel : MonoBehaviour
{
    [Serializable]
    public class Ring
    {
        public Transform transform;
        public SpriteRenderer sR;
        public float angleOffset;
    }

    public Ring[] rings;

    public AnimationCurve fadeCurve;
    public AnimationCurve scaleCurve;
    public Vector3 funnel;
    public float visMulti;
    public float posMulti;
    public float posSpeed;
    public float rotSpeed;

    private bool animating = false;
    private float animLerp = 0f;

    [Space(10f)]
    public bool debug;

    private void Awake()
    {
        // Caches each ring's renderer, hides the ring, and records its starting z angle so that
        // later rotation adds to it.
        for (int i = 0; i < rings.Length; i++)
        {
            rings[i].sR = rings[i].transform.GetComponent<SpriteRenderer>();
            rings[i].sR.color = new Color(0f, 0f, 0f, 0f);
            rings[i].angleOffset = rings[i].transform.localEulerAngles.z;
        }
    }

    private void Update()
    {
        if (!animating && !debug)
        {
            return;
        }

        float visStr = debug ? 1f : animLerp;
        float t = Time.realtimeSinceStartup;
        // Spaces the ring phases evenly: with 4 rings the offset is -0.75, giving phases 0, 0.25,
        // 0.5 and 0.75 after wrapping, each advancing one full cycle per real second.
        float offset = 1f / rings.Length - 1f;
        float cw = t * rotSpeed;

        for(int i = 0; i < rings.Length; i++)
        {
            float lerp = Mathf.Repeat(i * offset + t, 1f);
            // Perlin jitter of roughly -0.5..0.5 times posMulti per axis, shrinking to nothing as
            // the phase nears 1.
            Vector3 perlinNoise = (
                (new Vector2(Mathf.PerlinNoise(i * offset * 635f + t * posSpeed, 0.35f), Mathf.PerlinNoise(i * offset * 935f + t * posSpeed, 0.35f)) - new Vector2(0.5f, 0.5f)) * 
                posMulti * 
                (1f - lerp));

            // At phase 0 a ring sits at the funnel offset and by phase 1 reaches the local origin,
            // unwinding a 30-degree twist on top of the steady rotSpeed spin.
            rings[i].transform.localPosition = (funnel * (1f - lerp)) + perlinNoise;
            rings[i].transform.localScale = Vector3.one * scaleCurve.Evaluate(lerp);
            rings[i].transform.localEulerAngles = new Vector3(0f, 0f, rings[i].angleOffset + cw - (2f * 15f) * (1f - lerp));
            rings[i].sR.color = new Color(1f, 1f, 1f, fadeCurve.Evaluate(lerp) * visMulti * visStr);
        }
    }

    public void ShowAnim()
    {
        StartCoroutine(FunnelAnim());
    }

    private IEnumerator FunnelAnim()
    {
        animating = true;
        float t = 0f;

        while(t < 1f)
        {
            // The fade-in lasts about 1.8 s (1/0.55) and is followed by a 3.5 s hold; the fade-out
            // at 0.6 lasts about 1.7 s.
            t += Time.deltaTime * 0.55f;
            animLerp = Mathf.SmoothStep(0f, 1f, t);
            yield return null;
        }

        yield return new WaitForSeconds(3.5f);

        // t has just reached or passed 1, so subtracting 1 starts the fade-out from the small
        // overshoot.
        t--;

        while (t < 1f)
        {
            t += Time.deltaTime * 0.6f;
            animLerp = Mathf.SmoothStep(1f, 0f, t);
            yield return null;
        }

        // Update leaves the rings alone once animating is false, so their colours are cleared here
        // to make them invisible.
        animating = false;

        for (int i = 0; i < rings.Length; i++)
        {
            rings[i].sR.color = new Color(0f, 0f, 0f, 0f);
        }
    }
}
