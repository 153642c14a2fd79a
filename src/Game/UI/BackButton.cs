/*
 * Manages one on-screen back button. Show stores an exit callback and fades the button in after a
 * short delay. Update then fades the button out or back in as the blocking conditions change. A
 * tap that starts on the visible button and ends while it is still visible runs the callback,
 * fades the button out and plays a scale animation. Taps arrive through UIManager.onUITap while
 * the component is enabled. The fading flag stops Update from starting a fade while another one
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackButton : QuameVioSingleton<BackButton>
{
    /// <summary>
    /// Optional extra condition supplied by a caller of Show; the button stays hidden while it
    /// reports false.
    /// </summary>
    public interface IVisibleButton { bool ButtonVisible { get;} }

    public Image buttonImage;
    System.Action exitAction;
    /// <summary>
    /// Cached delay shared by every Show call, so no new wait object is allocated each time.
    /// </summary>
    static readonly WaitForSeconds wfs = new WaitForSeconds(0.85f);
    bool fading = false;

    /// <summary>
    /// Set true at the start of a fade-in, before its delay, and false at the start of a fade-out.
    /// </summary>
    public static bool visible;
    public static bool TriggeredButton = false;

    public AnimationCurve scaling;
    public IVisibleButton visibleButton = null;

    bool wasPressedDown = false;

    private const float fadeSpeed = 1.25f;

    private void OnEnable()
    {
        buttonImage.enabled = false;
        UIManager.onUITap += OnUITap;
    }

    private void OnDisable()
    {
        UIManager.onUITap -= OnUITap;
    }

    private void OnUITap(bool down)
    {
        if(down)
        {
            // A press counts only if it lands on the button while it is visible; the release
            // position is not checked against the button.
            wasPressedDown = visible && UIManager.PointAt(buttonImage.gameObject);
        }

        if(down == false)
        {
            if(wasPressedDown && visible)
            {
                Inst.StartCoroutine(Inst.Press());
            }

            wasPressedDown = false;
        }
    }

    public static void Show(System.Action exitAction, float angle = 0f, IVisibleButton visibleButton = null)
    {
        if (Inst == null)
        {
            return;
        }

        TriggeredButton = true;
        Inst.exitAction = exitAction;
        Inst.buttonImage.rectTransform.localEulerAngles = new Vector3(0f, 0f, angle);
        // The fade-in begins after 0.85 s, and Update cannot react during that time because fading
        // is already set.
        Inst.StartCoroutine(Inst.FadeIn(wfs));
        Inst.visibleButton = visibleButton;
    }

    private IEnumerator FadeIn(WaitForSeconds wait)
    {
        fading = true;
        visible = true;

        if(wait != null)
        {
            yield return wait;
        }

        float lerp = 0f;

        buttonImage.enabled = true;

        // At a fadeSpeed of 1.25, the fade lasts about 0.8 s, and the alpha peaks at 0.5, not 1.
        while (lerp < 1f)
        {
            lerp += Time.deltaTime * fadeSpeed;
            buttonImage.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(0f, 0.5f, lerp));
            yield return null;
        }

        fading = false;
    }

    private IEnumerator FadeOut()
    {
        fading = true;

        float lerp = 0f;
        buttonImage.enabled = true;
        visible = false;

        while (lerp < 1f)
        {
            lerp += Time.deltaTime * fadeSpeed;
            buttonImage.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(0.5f, 0f, lerp));
            yield return null;
        }

        buttonImage.enabled = false;
        fading = false;
    }

    private IEnumerator Press()
    {
        // Clearing TriggeredButton makes Update return early, so Update stops re-showing the
        // button; the scale curve plays over the same 0.8 s as the fade.
        TriggeredButton = false;
        visibleButton = null;

        exitAction();
        StartCoroutine(FadeOut());

        float lerp = 0f;

        while (lerp < 1f)
        {
            lerp += Time.deltaTime * fadeSpeed;
            buttonImage.rectTransform.localScale = Vector3.one * scaling.Evaluate(lerp);
            yield return null;
        }
    }

    void Update()
    {
        if(TriggeredButton == false || fading)
        {
            return;
        }

        // The button shows only when no UI item is visible and every listed system is idle; a
        // supplied visibleButton adds its own condition.
        bool show =
            !UIItem.AnyItemVisible 
            && StairBug.NoTapWhileClimbing == false
            && Moth.NoTapWhileFlying == false
            && MorseMachine.NoTapWhileMorsing == false
            && BirdBeakAnim.NoTapWhileSinging == false
            && (visibleButton == null || visibleButton.ButtonVisible);
        
        if (show && !visible)
        {
            StartCoroutine(FadeIn(null));
        }

        if (!show && visible)
        {
            StartCoroutine(FadeOut());
        }
    }

    /// <summary>
    /// Shows or hides the image directly, without changing visible or running a fade.
    /// </summary>
    public static void VisToggle(bool show)
    {
        Inst.buttonImage.enabled = show;
    }
}
