/*
 * Keeps this object across scene loads and runs fades through its FadeToBlack.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{

    public FadeToBlack fade;
    public LoadingSceneManager loadManager;
    public float m_minDuration;

    void Awake()
    {
        // Without this, loading LoadingScene would destroy the object and end the running
        // SceneLoader coroutine.
        DontDestroyOnLoad(transform.gameObject);
    }

    public void FadeIn()
    {
        StartCoroutine(fade.FadeIn());
    }

    public IEnumerator SceneLoader()
    {
        // Each step waits for the one before: load LoadingScene in place of the current scene,
        // fade out, add TockAmalie on top, then fade in and out.
        yield return Application.LoadLevelAsync("LoadingScene");
        yield return StartCoroutine(fade.FadeOut());

        yield return Application.LoadLevelAdditiveAsync("TockAmalie");
        yield return StartCoroutine(fade.FadeIn());
        yield return StartCoroutine(fade.FadeOut());

    }
}
