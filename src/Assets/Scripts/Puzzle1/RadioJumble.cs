/*
 * Drives a radio tuning effect. The slider, taken from the Radio or from the horizontal axis when
 * there is none, picks the nearest station, and the distance from that station scrambles and fades
 * its text. NewStation loads the text, rebuilds meshText, shuffles a per-character reveal order
 * and seeds random points on a circle. Update then drifts the characters, sets their alpha, scales
 * and tints the blob, and times a slider zone that brings the bug down once.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RadioJumble : MonoBehaviour
{
    private static readonly int GradientColor = Shader.PropertyToID("GradientColor");

    public bool                  laerkeIsOne;
    public bool                  isLevel3;
    [Space(10)]
    public float[]               stations;
    [Space(10)]
    public float                 lerp;
    public int                   closestStation = 0;
    [Space(20), Range(0, 1)] 
    public float                 slider = 0;
    public float                 radius = 0, speed = 0, maxMovement = 0;
    [Space(10), SerializeField] 
    public AnimationCurve alphaMap, jumbleMap, blobMap;
    [Space(10)]
    public TextMeshPro   textMeshPro;
    public Radio radio;
    [Space(10)]
    public Transform blob;
    public Color     tintColor;
    Material         blobMat;
    int              currentStation;

    readonly List<Vector3> randomPositions = new List<Vector3>(300);
    readonly List<int>     order = new List<int>(300);
    readonly MeshText meshText = new MeshText();
    Vector2 blobScale,   defaultBlobScale;
    float blobLerp, alphaLerp, bugZoneTime;
    public static bool ShowedBug;
    [Space(10)] public StairBug bug;
    public float bugWaitTime;

    void OnEnable()
    {
        if (LanguageSet.IsActive(LanguageSet.Language.Chinese))
        {
            textMeshPro.font = XmlRead.ChineseFont;
        }
        defaultBlobScale = new Vector2(radius, radius) * 0.25f;
        blobMat = blob.GetComponent<SpriteRenderer>().material;
        blobLerp = 1;
        alphaLerp = 1;
        // -1 matches no station, so the first Update always calls NewStation.
        currentStation = -1;
        if (radio != null)
        {
            // Passed by ref, so the Radio may replace the array.
            radio.SetStations(ref stations);
        }
    }

    
    void Update()
    {
        //frequnciens
        slider = radio != null ? radio.lerp : Mathf.Clamp01(slider + Time.deltaTime * Input.GetAxis("Horizontal") * 0.001f);
        // Stations farther than 1 from the slider never win, and ties keep the lower index.
        float dist = 1;
        closestStation = 0;

        for (int i = 0; i < stations.Length; i++)
        {
            float s = Mathf.Abs(slider - stations[i]);

            if (s < dist)
            {
                dist = s;
                closestStation = i;
            }
        }

        if (closestStation != currentStation)
        {
            NewStation(closestStation);
        }

        float range;

        // range is the gap to the neighbouring station on the slider's side, with 0 or 1 standing
        // in at the ends.
        if (stations[closestStation] < slider)
            range = (closestStation != stations.Length - 1 ? stations[closestStation + 1] : 1) - stations[closestStation];
        else
            range = stations[closestStation] - (closestStation != 0 ? stations[closestStation - 1] : 0);

        // lerp is 0 on a station and 1 halfway to its neighbour. With stations 0.2 and 0.6 and the
        // slider at 0.3, range is 0.4 and lerp is 0.1 / 0.2 = 0.5.
        lerp = Mathf.Clamp01(dist / (range * 0.5f));

        // In the editor, K toggles the mobile response for testing.
        if (Input.GetKeyDown(KeyCode.K) && Application.isEditor)
        {
            mobileFake = !mobileFake;
        }

        if (Application.isMobilePlatform || mobileFake)
        {
            // Squaring keeps the text clear over a wider band around a station: 0.5 becomes 0.25.
            lerp = Mathf.Pow(lerp, 2);
        }

        alphaLerp =  Mathf.Lerp(alphaLerp, lerp, Time.deltaTime * 4);
        var alphaVal = alphaMap.Evaluate(alphaLerp);

        //Text
        TMP_MeshInfo[] textInfo = meshText.GetMeshInfo();
        for (int i = 0; i < meshText.charCount; i++)
        {
            if (!meshText.validChar[i]) continue;

            int mat = meshText.charMatIndex[i];
            int vert = meshText.charVertIndex[i];

            // Each frame the character's random point drifts toward a fresh spot on the circle.
            // Each step is at most maxMovement before the speed lerp.
            var circlePos = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) * Vector3.up * radius;
            var diff = circlePos - randomPositions[i];
            diff = diff.normalized * Mathf.Clamp(diff.magnitude, 0, maxMovement);
            randomPositions[i] = Vector3.Lerp(randomPositions[i], randomPositions[i] + diff, Time.deltaTime * speed);

            var src = textInfo[mat].vertices;
            var dst = meshText.textInfo.meshInfo[mat].vertices;

            // This is the current quad center. Vertices are made relative to it and moved back by
            // d, a net shift toward a blend of the rest center and the random point weighted by
            // jumbleMap.
            var refPivot = (src[vert] + src[vert + 2]) * 0.5f;

            for (int j = vert; j < vert + 4; j++)
            {
                dst[j] = src[j] - refPivot;
            }

            var charLerped = Vector3.Lerp(refPivot, Vector3.Lerp(meshText.CharCenter(i), randomPositions[i], jumbleMap.Evaluate(lerp)), Time.deltaTime * 5);
            var d = charLerped - refPivot;
            for (int j = vert; j < vert + 4; j++)
            {
                dst[j] = d + dst[j] + refPivot;
            }

            // Uses 1 minus the character's place in the reveal order, so the first in order is 1
            // and the last is 0. It shows above a 0.1 wide window around alphaVal. With alphaVal
            // 0.5 the window is 0.45 to 0.55, so 0.8 gives alpha 1, 0.5 gives 0.5 and 0.3 gives 0.
            // At alphaVal 0 every character shows, and at 1 none does.
            var lerpPos = alphaVal + Mathf.Lerp(0, 0.1f, alphaVal);
            var fadeEnd = alphaVal + Mathf.Lerp(-0.1f, 0, alphaVal);

            float alpha = Mathf.Clamp01(1 - Mathf.InverseLerp(
                                            lerpPos,
                                            fadeEnd,
                                            1f - order[i] / (float)(meshText.charCount - 1)
                                        ));

            var col = new Color32(255, 255, 255, (byte) (255 * alpha));

            var src2 = meshText.textInfo.meshInfo[mat].colors32;

            for (int j = 0; j < 4; j++)
            {
                src2[vert + j] = col;
            }
        }
        meshText.UpdateGeometry();
        textMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

        //Blob
        blobLerp = Mathf.Lerp(blobLerp, blobMap.Evaluate(lerp), Time.deltaTime * 4);

        // Lerps the blob from the text's size (blobLerp 0) to defaultBlobScale (blobLerp 1), with
        // Perlin noise adding a wobble of up to about 3%.
        blob.localScale = Vector2.Lerp(
            blob.localScale, 
            Vector3.Lerp(
                blobScale,
                defaultBlobScale,
                blobLerp
            ) * (1 + Mathf.PerlinNoise(Time.realtimeSinceStartup * 10, 345.54f) * 0.03f),
            Time.deltaTime * 5
        );
        
        blobMat.SetColor(GradientColor, Color.Lerp(tintColor, Color.white, blobLerp));

        if (!ShowedBug)
        {
            // The zone is a slider between 0.14 and 0.30 with lerp under 0.15. Staying there for
            // bugWaitTime seconds without leaving triggers the bug once, and the static ShowedBug
            // keeps it to once for every instance.
            if (Mathf.Abs(slider - 0.22f) < 0.08f && lerp < 0.15f)
            {
                bugZoneTime += Time.deltaTime;
                if (bugZoneTime >= bugWaitTime)
                {
                    ShowedBug = true;
                    bug.ComeDown();
                }
            }
            else
            {
                bugZoneTime = 0;
            }
        }
    }

    void NewStation(int station)
    {
        currentStation = station;

        // The key ends in _Part2 when SisterSet.Amalie equals laerkeIsOne and in _Part1 otherwise.
        if (!isLevel3)
            textMeshPro.text = SisterSet.Amalie ? XmlRead.GetText("Level1_Clockshop_Radio_Station" + (currentStation + 1) + (laerkeIsOne ? "_Part2" : "_Part1")) : XmlRead.GetText("Level1_Clockshop_Radio_Station" + (currentStation + 1) + (laerkeIsOne ? "_Part1" : "_Part2"));

        if (isLevel3)
            textMeshPro.text = SisterSet.Amalie ? XmlRead.GetText("Level3_Clockshop_Radio_Station" + (currentStation + 1) + (laerkeIsOne ? "_Part2" : "_Part1")) : XmlRead.GetText("Level3_Clockshop_Radio_Station" + (currentStation + 1) + (laerkeIsOne ? "_Part1" : "_Part2"));
        meshText.Setup(textMeshPro);
        order.Clear();

        for (int i = 0; i < meshText.charCount; i++)
        {
            order.Add(i);
        }

        // Swaps each slot with a random one, leaving a permutation of 0 to charCount-1 as the
        // reveal order.
        for (int i = 0; i < order.Count; i++)
        {
            int random = Random.Range(0, order.Count);

            int el     = order[i];
            int element = order[random];
            order[i] = element;
            order[random] = el;
        }

        randomPositions.Clear();
        for (int i = 0; i < meshText.charCount; i++)
        {
            randomPositions.Add(Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) * Vector3.up * radius);
        }

        blobScale = textMeshPro.bounds.size;

    }
    bool mobileFake;
}
