/*
 * Animates a gauge whose needle hovers near a solved angle chosen by SisterSet.Amalie, with a
 * small noise jitter. For Amalie the whole gauge and its compass face are turned 180°. The lid is
 * set open on enable while the generator runs; OpenLidAnim swings it open over about a second.
 */
using System.Collections;
using UnityEngine;

public class Gauge : MonoBehaviour
{
    public Transform needle;
    public Transform lid;
    public Transform nesw;

    public float solvedAngleAmalie;
    public float solvedAngleLaerke;

    float randomness;

    void Awake()
    {
        // Random offset into the noise so each gauge jitters differently.
        randomness = Random.Range(0f, 4145 * 9f);

        if (SisterSet.Amalie)
        {
            transform.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
            nesw.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
        }
    }

    void OnEnable()
    {
        if (Generator.IsRunning)
        {
            lid.transform.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
        }
    }

    void Update()
    {
        // PerlinNoise returns about 0 to 1, giving up to roughly 4° of jitter. Sampling real time
        // keeps it moving regardless of time scale.
        Quaternion targetRot = Quaternion.AngleAxis(Mathf.PerlinNoise(Time.realtimeSinceStartup * 10 + randomness, 3) * 4f + (SisterSet.Amalie ? solvedAngleAmalie : solvedAngleLaerke), Vector3.forward);
        needle.localRotation = targetRot;
    }

    public IEnumerator OpenLidAnim()
    {
        float t = 0;

        while (t < 1f)
        {
            t += Time.deltaTime;

            var lerp = Mathf.SmoothStep(0, 1, t);
            lid.transform.localRotation = Quaternion.AngleAxis(lerp * 180, Vector3.forward);

            yield return null;
        }
    }
}
