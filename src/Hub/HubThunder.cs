/*
 * Plays recurring lightning flashes in the hub by pulling the HubArtControll near fog, sky, fog
 * color and mist color toward white and easing them back along a randomly chosen curve. Awake
 * records the resting values and the brighter targets. Update starts a flash once the random wait
 * has passed, and each flash schedules the next one when it ends.
 */
using System.Collections;
using UnityEngine;

public class HubThunder : MonoBehaviour
{
    public HubArtControll hubC;
    float startValue;
    Color skyColor;
    Color fogColor;
    Color fogColor2;
    Color mistColor;
    Color mistColor2;

    public AnimationCurve[] lightningCurves;

    float nextLightning;
    bool shouldLightUp = false;

    void Awake()
    {
        startValue = hubC.nearFogMin;
        skyColor = hubC.skyTopColor;

        fogColor = hubC.fogColor;
        fogColor2 = Color.Lerp(Color.white, fogColor, 0.75f);
        mistColor = hubC.mistColor;
        mistColor2 = Ext.SetA(Color.Lerp(Color.white, mistColor, 0.5f), mistColor.a);

        SetNextLightning();
    }
    void Update()
    {
        // Lightning clears shouldLightUp before its first yield, so only one flash coroutine
        // starts per scheduled time.
        if (shouldLightUp && Time.realtimeSinceStartup > nextLightning)
        {
            StartCoroutine(Lightning());
        }
    }
    void SetNextLightning()
    {
        nextLightning = Time.realtimeSinceStartup + Random.Range(4f, 24f);
        shouldLightUp = true;
    }

    IEnumerator Lightning()
    {
        shouldLightUp = false;

        yield return StartCoroutine(DelayedThunderSound());

        AnimationCurve curvePick = lightningCurves[Random.Range(0, lightningCurves.Length)];

        float t = 0;
        // A speed of 0.5 to 1 makes the flash last 1 to 2 seconds.
        float speed = Random.Range(0.5f, 1);
        while (t < 1)
        {
            t += Time.deltaTime * speed;

            hubC.nearFogMin = Mathf.Lerp(5, startValue, curvePick.Evaluate(t));

            hubC.skyTopColor = Color.Lerp(Color.white, skyColor, curvePick.Evaluate(t * 1.2f));
            hubC.fogColor = Color.Lerp(fogColor2, fogColor, curvePick.Evaluate(t * 1.1f));

            hubC.mistColor = Color.Lerp(mistColor2, mistColor, curvePick.Evaluate(t));
            hubC.SetShaders();
            yield return null;
        }

        SetNextLightning();
    }

    IEnumerator DelayedThunderSound()
    {
        // Waits 0.2 to 0.5 seconds and then plays the thunder sound. The flash itself begins only
        // after this wait.
        yield return new WaitForSeconds(Random.Range(0.1f, 0.25f) * 2);
        Singleton<AudioManager>.Instance.TriggerEvent("thunder_roll_one_shot", gameObject);
    }
}
