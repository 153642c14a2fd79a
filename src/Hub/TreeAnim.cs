/*
 * Animates one pooled tree made of stacked sprite pieces, bending and stretching each piece with
 * wind, a sine sway and Perlin noise. Setup chains the pieces into a parent hierarchy, so each
 * piece's rotation adds to the ones below it. The tree manager calls SetActive to place and scale
 * the tree when its wedge becomes visible, and calls AnimUpdate every frame. SetInActive parks the
 * tree far below the scene so it can be reused.
 */
using UnityEngine;

public class TreeAnim : MonoBehaviour {
    public Transform[] pieces;
    float[] angles;
    float[] scale;

    [Space(10)]
    public float windMin;
    public float windMax;
    public float windChangeSpeed;
    float windFactor;

    [Space(10)]
    public float swayAmount;
    public float swaySpeed;
    public float swayOffset;

    [Space(10)]
    public float randomAmount;
    public float randomSpeed;
    public float randomOffset;
    float randomSeed;

    float placementOffset;

    [HideInInspector]
    public bool active = false;

    [Space(10)]
    public FaceCenter faceCenter;

    public SpriteSortHelp[] sortHelper;
    public SpriteLODUpdate[] spriteLods;

    public void Setup()
    {
        for (int t = 0; t < pieces.Length - 1; t++) {
            pieces[t + 1].SetParent(pieces[t]);
        }
        angles = new float[pieces.Length];
        scale = new float[pieces.Length];
        for (int t = 0; t < pieces.Length; t++) {
            scale[t] = pieces[t].localScale.x;
        }
        randomSeed = Random.Range(0f, 1f);
    }

    public void AnimUpdate(float animTime, float windDir, bool newSet = false)
    {
        float absWind = Mathf.Abs(windDir);

        // animTime is a value parameter, so this speed-up affects only this call. With no wind it
        // adds 0.3 times the frame time.
        animTime += Time.deltaTime * Mathf.Lerp(1, absWind, 0.7f);
        windFactor = Mathf.PerlinNoise(animTime * windChangeSpeed, 0.354f);
        for (int t = 0; t < pieces.Length; t++) {

            float treeFactor = 0.3f * pieces.Length;
            // Higher pieces get a larger factor and so bend more. With 4 pieces, piece 0 gets
            // 1/2.8 ≈ 0.36 and piece 3 gets 1/1.9 ≈ 0.53.
            float pieceFactor = (1f / (pieces.Length - (treeFactor + (t * 0.3f))));

            float wind = Mathf.Lerp(windMin, windMax, windFactor) * -windDir * pieceFactor;
            float baseSway = OwnLerp(0.1f, 1f, absWind);
            float sin = Mathf.Sin(animTime * swaySpeed + t * swayOffset + randomSeed + placementOffset);
            float sway = sin * swayAmount * (pieceFactor + windFactor * 0.1f) * baseSway;
            float random = (Mathf.PerlinNoise((animTime + randomSeed * 254.4f) * randomSpeed + t * randomOffset, 0.354f) - 0.5f) * randomAmount * pieceFactor * baseSway;

            float target = wind + sway + random;
            // A new placement snaps straight to the target. Otherwise the angle closes a fraction
            // of the gap each frame, equal to deltaTime × 4.
            angles[t] = newSet ? target : angles[t] + ((target - angles[t]) * Time.deltaTime * 4);

            pieces[t].localRotation = Quaternion.AngleAxis(angles[t], Vector3.forward);
            float stretchFull = Mathf.PingPong((animTime * 4 + t * -swayOffset * 2) * Mathf.Min(4,WindAndForce.TurbulenceMulti), 1);
            float stretchStrength = OwnLerp(0.05f, 0.21f, absWind * WindAndForce.TurbulenceMulti);
            pieces[t].localScale = new Vector3(OwnLerp(1f, 1f + (stretchStrength * stretchFull), windFactor * pieceFactor * pieceFactor), 1, 1) * scale[t];
        }
    }

    /// <summary>
    /// Unlike Mathf.Lerp this does not clamp t, so turbulence can push the stretch strength past
    /// 0.21.
    /// </summary>
    static float OwnLerp( float a, float b, float t ) {
        return a + (b - a) * t;
    }

    public void SetActive( Vector3 pos, float animOffset ) {
        placementOffset = animOffset;
        active = true;
        transform.position = pos;
        transform.localScale = Vector3.one * (3 + QuameVioSingleton<TreeAnimator>.Inst.GetExtraScale( pos ));
        faceCenter.FaceIt(false);
        for (int t = 0; t < sortHelper.Length; t++) {
            sortHelper[t].ForceSort();
        }
        for (int t = 0; t < spriteLods.Length; t++) {
            spriteLods[t].UpdateSprite();
        }
    }

    public void SetInActive() {
        active = false;
        transform.position = Vector3.down * 10000;
    }
}
