/*
 * Fades a spline text and its spline mesh in together. Show starts FadeIn, which eases both values
 * from 0 to 1 with SmoothStep; at 0.7 per second this takes about 1.43 seconds.
 */
using System.Collections;
using UnityEngine;

public class AnimateFootSteps : MonoBehaviour
{
    public SplineText text;
    public SplineMesh mesh;

    public void Show()
    {
        StartCoroutine(FadeIn());
    }

    public void SetLerp(float lerp) => SetLerp(lerp, lerp);

    public void SetLerp(float textLerp, float visibility)
    {
        // When every character is blocked, the text and mesh are hidden and the text renderer is
        // switched off.
        if (text.BlockedChars > 0 && text.BlockedChars == text.meshText.charCount)
        {
            text.bVis = mesh.bVis = 0;
            text.visiblity = 0;
            text.meshText.tmp.enabled = false;
            return;
        }
        text.bVis = mesh.bVis = textLerp;
        text.visiblity = visibility;
    }

    IEnumerator FadeIn()
    {
        float time = 0;
        while (time < 1f)
        {
            time      += Time.deltaTime * 0.7f;
            var lerp = Mathf.SmoothStep(0, 1, time);

            SetLerp(lerp, lerp);

            yield return null;
        }
    }
}
