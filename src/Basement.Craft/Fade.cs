/*
 * Runs full-screen fades with a sprite overlay whose material colour moves between a neutral tint
 * and a gradient colour, and exposes the progress as visibility. Start begins with a four-second
 * fade-in from fully covered. Each FadeAnim call supersedes any earlier one through
 * fadeCallNumber, and only a completed fade-in turns the overlay off.
 */
using System.Collections;
using UnityEngine;

public class Fade : QuameVioSingleton<Fade>
{
    [System.Serializable]
    public class Timing
    {
        public float fadeOutHoldTime;
        public float fadeOutTime = 2;
        public float fadeInHoldTime;
        public float fadeInTime = 2;
    }

    public GameObject fadeObject;
    public SpriteRenderer spriteRenderer;
    public float visibility;
    private static float lerp;
    private static int fadeCallNumber;
    [Space(10)]
    public Material multi;
    public Material add;

    [Space(10)]
    public AnimationCurve fadeCurve;

    static bool multiply = true;
    static Color color = Color.black;

    public static float VignetteFactor { get { return 1f - ((Inst == null) ? 0f : Inst.visibility) * 0.65f; } }

    /// <summary>
    /// lerp is reset to 0 at the start of each fade, so this is true during the first 5% of a fade,
    /// for example the first 0.2 s of a 4 s one.
    /// </summary>
    public static bool Fading { get { return (Inst != null) && Inst.gameObject.activeInHierarchy && (lerp < 0.05f); } }

    void OnEnable()
    {
        fadeObject.SetActive(false);
    }

    private void Start()
    {
        visibility = 1f;
        lerp = 0f;
        StartCoroutine(FadeAnim(true, 4f));
    }

    private static readonly int GradientColor = Shader.PropertyToID("GradientColor");
    public static IEnumerator FadeAnim(bool fadeIn, float seconds)
    {
        if (Inst == null)
            yield break;

        fadeCallNumber++;
        int fadeCall = fadeCallNumber;
        float startValue = Inst.visibility;
        float endValue = fadeIn ? 0 : 1;
        float fadeSpeed = 1 / seconds;
        lerp = 0f;

        if (!Inst.fadeObject.activeInHierarchy)
            Inst.fadeObject.SetActive(true);

        // White under multiply and black under additive blending leave the scene unchanged; with
        // gradients toggled off, the target colour is that same neutral value.
        Color tintColor = multiply ? Color.white : Color.black;
        Color toColor = EffectCam.ToggledOn ? color : multiply ? Color.white : Color.black;

        while (lerp < 1f && fadeCall == fadeCallNumber)
        {
            lerp += Time.deltaTime * fadeSpeed;
            // The curve shapes the progress; visibility then eases from its starting value toward
            // 0 for a fade-in or 1 for a fade-out.
            float vis = Inst.fadeCurve.Evaluate(fadeIn ? 1f - lerp : lerp);

            Inst.visibility = Mathf.SmoothStep(startValue, endValue, fadeIn ? 1f - vis : vis);

            Inst.spriteRenderer.material.SetColor(GradientColor, Color.Lerp(tintColor, toColor, vis));
            yield return null;
        }

        if (QuameVioMath.SameAs(endValue, 0) && (fadeCall == fadeCallNumber))
            Inst.fadeObject.SetActive(false);
    }

    public static void HideFade()
    {
        Inst.fadeObject.SetActive(false);
    }

    public void SetColor(Color color) { Fade.color = color; spriteRenderer.material.SetColor(GradientColor, color); }
    public void SetMulti(bool multiply)
    {
        // Skips the material swap when the blend mode is unchanged.
        if (Fade.multiply == multiply)
            return;

        spriteRenderer.material = multiply ? multi : add;
        Fade.multiply = multiply;
    }
}
