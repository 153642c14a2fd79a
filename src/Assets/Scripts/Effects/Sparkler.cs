/*
 * Draws small twinkling sprites over sets of scene transforms, using a pool of 20 inactive sprite
 * objects built once in OnEnable and shared by all requests. ShowSparks registers one SparkAnim
 * per anchor array and starts a single runner coroutine that calls every registered SparkAnim's
 * Update each frame. Each Update may claim a free pooled sprite, bind it to a random unused anchor
 * and start a per-spark coroutine that follows that anchor on screen. StopSparks finds the
 * SparkAnim by array reference, hides its sprites and removes it; the runner ends once the list is
 * empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sparkler : QuameVioSingleton<Sparkler>
{
    /// <summary>
    /// Static pool shared by every SparkAnim; a sprite counts as free while it is inactive in the
    /// hierarchy.
    /// </summary>
    static readonly GameObject[] sparks = new GameObject[sparkCount];
    static List<SparkAnim> sparkAnims = new List<SparkAnim>();

    public EffectCam effectCam;
    public Sprite sparkleSprite;
    public Material sparkleMat;

    const int sparkCount = 20;
    const float depth = 2;
    /// <summary>
    /// Generation counter for SparkAnimRunner: starting a runner bumps it, so any older runner sees
    /// a mismatch and exits, leaving at most one loop running.
    /// </summary>
    static int animRun;

    public class SparkAnim
    {
        public UnityEngine.Camera cam;
        public Transform[] anchors;
        /// <summary>
        /// Parallel to anchors: slot i holds the pooled sprite currently shown at anchors[i], or
        /// null when that anchor is free.
        /// </summary>
        public GameObject[] sparks;

        float nextSpark;
        List<int> freeAnchors = new List<int>(100);
        /// <summary>
        /// Starting at float.MinValue with nextSpark at 0 makes the first Update spawn a spark
        /// immediately.
        /// </summary>
        float lastSpark = float.MinValue;

        public SparkAnim(Transform[] anchors, UnityEngine.Camera cam)
        {
            this.cam = cam;
            this.anchors = anchors;
            sparks = new GameObject[anchors.Length];
        }

        public void Update()
        {
            // Uses wall-clock time; after each spawn the next gap is 0.25 to 0.5 seconds.
            if (Time.realtimeSinceStartup > lastSpark + nextSpark)
            {
                GameObject spark = GetSpark();
                if (spark == null)
                    return;

                freeAnchors.Clear();
                for (int i = 0; i < sparks.Length; i++)
                    if (sparks[i] == null)
                        freeAnchors.Add(i);

                if (freeAnchors.Count == 0)
                    return;

                int anchorPick = freeAnchors[Random.Range(0, freeAnchors.Count)];
                sparks[anchorPick] = spark;

                // StartCoroutine runs SparkSparkle up to its first yield at once, so the sprite is
                // activated before GetSpark is called again and cannot be handed out twice.
                Inst.StartCoroutine(SparkSparkle(anchorPick));

                lastSpark = Time.realtimeSinceStartup;
                nextSpark = Random.Range(0.25f, 0.5f);
            }
        }

        /// <summary>
        /// Matches by array reference, not by contents, so StopSparks has to pass the same array
        /// that was given to ShowSparks.
        /// </summary>
        public bool ThisWasStopped(Transform[] anchors)
        {
            if (anchors == this.anchors)
            {
                for (int i = 0; i < sparks.Length; i++)
                    if (sparks[i] != null)
                        sparks[i].SetActive(false);
                // Swapping in a fresh array makes every running SparkSparkle's slot check fail, so
                // those coroutines exit without touching the sprites again.
                sparks = new GameObject[sparks.Length];

                return true;
            }

            return false;
        }

        IEnumerator SparkSparkle(int anchorPick)
        {
            Transform anchor = anchors[anchorPick];
            GameObject spark = sparks[anchorPick];
            spark.SetActive(true);

            float angle = Random.Range(0f, 360f);
            float dir = Random.Range(0, 2) == 0 ? -1f : 1f;
            var spriteRenderer = spark.GetComponent<SpriteRenderer>();

            float rnd = Random.Range(0f, 10000f);
            // t advances by speed per second, so a spark lives between 0.5 and 1 second.
            float speed = Random.Range(1f, 2f);

            float t = 0f;
            while (t < 1f && sparks[anchorPick] == spark)
            {
                t += Time.deltaTime * speed;

                // Projects the anchor through its own camera into viewport space, then maps that
                // into the effect camera's local space at depth 2, so the sprite keeps following a
                // moving anchor.
                Vector2 viewPos = cam.WorldToViewportPoint(anchor.position);
                spark.transform.localPosition = Inst.effectCam.GetPosition(viewPos, depth);

                // Offsetting the noise by rnd gives each spark its own flicker; for example s =
                // 0.5 gives scale 1.5 and all four colour channels 0.1.
                float s = Mathf.PerlinNoise(Time.realtimeSinceStartup * 6.3f + rnd, 0.36f);
                spark.transform.localScale = Vector3.one * 3f * s;

                float c = s * 0.2f;
                spriteRenderer.color = new Color(c, c, c, c);

                angle += Time.deltaTime * 10f * dir;
                spark.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
                yield return null;
            }

            // Clears the slot only if it still holds this sprite; after ThisWasStopped the slot
            // lives in a different array.
            if (sparks[anchorPick] == spark)
            {
                spark.SetActive(false);
                sparks[anchorPick] = null;
            }
        }
    }

    void OnEnable()
    {
        GameObject sparkTransform = new GameObject("Spark");
        SpriteRenderer renderer = sparkTransform.AddComponent<SpriteRenderer>();
        renderer.material = sparkleMat;
        renderer.sprite = sparkleSprite;
        sparkTransform.layer = LayerMask.NameToLayer("QuameVio_CamFilter");

        for (int i = 0; i < sparkCount; i++)
        {
            sparks[i] = Instantiate(sparkTransform);
            sparks[i].transform.SetParent(transform, false);
            sparks[i].SetActive(false);
        }

        Destroy(sparkTransform);
    }

    public static void ShowSparks(Transform[] anchors, UnityEngine.Camera anchorCam)
    {
        if (anchors.Length == 0)
            return;

        // The runner is started only when the list goes from empty to one entry; later entries are
        // picked up by the loop that is already running.
        sparkAnims.Add(new SparkAnim(anchors, anchorCam));
        if (sparkAnims.Count == 1)
            Inst.StartCoroutine(SparkAnimRunner());
    }

    public static void StopSparks(Transform[] anchors)
    {
        if (anchors.Length == 0)
            return;

        var count = sparkAnims.Count;
        // Removes only the first match and stops, so a second registration of the same array needs
        // another call.
        for (int i = 0; i < count; i++)
            if (sparkAnims[i].ThisWasStopped(anchors))
            {
                sparkAnims.RemoveAt(i);
                break;
            }
    }

    static GameObject GetSpark()
    {
        for (int i = 0; i < sparkCount; i++)
            if (!sparks[i].activeInHierarchy)
                return sparks[i];

        return null;
    }

    static IEnumerator SparkAnimRunner()
    {
        animRun++;
        int myRun = animRun;

        while (myRun == animRun)
        {
            var count = sparkAnims.Count;
            if (count == 0)
                break;

            for (int i = 0; i < count; i++)
                sparkAnims[i].Update();

            yield return null;
        }
    }
}
