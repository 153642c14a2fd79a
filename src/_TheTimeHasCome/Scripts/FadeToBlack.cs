/*
 * Drives a full-screen sprite that survives scene loads and fades to and from black around a scene
 * change. Start makes it transparent. HelloLoadingScreen fades alpha up over fadeInTime and then
 * runs sceneChanger.SceneLoader, with only one load at a time. GoodbyeLoadingScreen fades alpha
 * back down over fadeOutTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public class FadeToBlack : MonoBehaviour
{
    public SpriteRenderer sprite;
    public SceneChanger sceneChanger;
    public Color spriteColor = Color.black;

    // fade in - out
    public float fadeInTime = 3.0f;
    public float fadeOutTime = 3.0f;
    public float delayToFadeOut = 5;
    public float delayToFadeIn = 5;
    private bool loading;

    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    private void Start()
    {
        spriteColor.a = 0;
        sprite.color = spriteColor;
    }

    public void HelloLoadingScreen()
    {
        StartCoroutine(FadeIn());
    }

    public void GoodbyeLoadingScreen()
    {
        StartCoroutine(FadeOut());
    }

    public IEnumerator FadeIn()
    {
        float fade = 0.0f;
        float startTime = Time.time;
            
        while (fade < 1.0f)
        {
            // Alpha is elapsed time over fadeInTime, so 1.5 s into a 3 s fade gives 0.5. Lerp
            // clamps at 1, which ends the loop.
            fade = Mathf.Lerp(0.0f, 1.0f, (Time.time - startTime) / fadeInTime);
            spriteColor.a = fade;
            sprite.color = spriteColor;
            yield return null;
        }
            
        fade = 1.0f;
        spriteColor.a = fade;
        sprite.color = spriteColor;
        // The loading flag keeps a second FadeIn that finishes during a load from starting
        // another.
        if (!loading)
        {
            loading = true;
            yield return sceneChanger.SceneLoader();
            loading = false;
        }
    }

    public IEnumerator FadeOut()
    {
        // The fade always starts from fully opaque, so a call during a fade-in jumps straight to
        // black.
        float fade = 1.0f;
        while (true)
        {
            // The start time is taken once, when the fade begins, and yield break ends the
            // coroutine after a single fade.
            float startTime = Time.time;

            while (fade > 0.0f)
            {
                fade = Mathf.Lerp(1.0f, 0.0f, (Time.time - startTime) / fadeOutTime);
                spriteColor.a = fade;
                sprite.color = spriteColor;
                yield return null;
            }
            fade = 0f;
            spriteColor.a = fade;
            sprite.color = spriteColor;
            yield break;
        }
    }
}
