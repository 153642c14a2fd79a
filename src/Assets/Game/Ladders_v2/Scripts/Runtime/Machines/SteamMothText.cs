/*
 * Animates the words of a TextMeshPro text as two interleaved sets. Even-indexed words fly in
 * along the moth's path, and odd-indexed words drift out of the steam machine's spawn point. Start
 * samples points on mothSpline, ties each even word to its nearest sample and spreads the odd
 * words at random over the puffs. Each frame ColorIt sets word alpha and GeoUpdate moves and
 * rotates the character quads. Even words follow moth.flightLerp, and odd words follow
 * SteamMachine.puffLerps, or show fully if the machine was already running at Start.
 */
using TMPro;
using UnityEngine;

public class SteamMothText : MonoBehaviour {
    public TextMeshPro textMeshPro;
    [Space(10)]
    public Moth moth;
    public Spline mothSpline;

    readonly MeshText meshText = new MeshText();

    public int mothSpawnPoints;
    Vector3[] spawnPoints;
    int[] mothWordPointIndex;

    int[] steamWordPuffIndex;

    [Space(10)]
    public SteamMachine steamMachine;

    static bool SteamMachinePreSolved;

    private void Start() {
        // Read once. A machine that activates later animates the steam words through the puffs
        // instead.
        SteamMachinePreSolved = SteamMachine.IsRunning;
        meshText.Setup(textMeshPro);

        spawnPoints = new Vector3[mothSpawnPoints];
        // Samples sit at i/mothSpawnPoints. For example, 8 points gives 0, 0.125 … 0.875, and the
        // spline end is not sampled.
        float interval = 1f / mothSpawnPoints;
        for (int i = 0; i < mothSpawnPoints; i++) {
            spawnPoints[i] = mothSpline.GetPlacement(interval * i).pos;
        }
        mothWordPointIndex = new int[meshText.wordCount];

        int steamWords = 0;
        for (int w = 0; w < meshText.wordCount; w++) {
            // Odd words belong to the steam, so they are only counted here.
            if (w % 2 == 1) {
                steamWords++;
                continue;
            }
            Vector3 center = transform.TransformPoint(meshText.wordBounds[w].center);
            int bestSpawn = -1;
            float bestDist = float.MaxValue;

            for (int i = 0; i < mothSpawnPoints; i++) {
                float dist = (center - spawnPoints[i]).sqrMagnitude;
                // Squared distance is enough for comparison. On a tie the earlier sample wins.
                if (dist < bestDist) {
                    bestDist = dist;
                    bestSpawn = i;
                }
            }

            mothWordPointIndex[w] = bestSpawn;
        }

        steamWordPuffIndex = new int[meshText.wordCount];
        for (int i = 0; i < meshText.wordCount; i++) {
            steamWordPuffIndex[i] = -1;
        }

        int[] puffCounts = new int[SteamMachine.puffCount];
        // Capacity per puff, rounded up. For example, 10 steam words over 4 puffs gives 3 each, 12
        // slots in all, so every word fits.
        int targetPerPuff = Mathf.CeilToInt(steamWords / (float)SteamMachine.puffCount);

        int filled = 0;

        // Draws random word indices until every odd word has a puff. The inner loop retries random
        // puffs until one has room, which ends because the total capacity is at least steamWords.
        while (filled < steamWords) {
            int random = Random.Range(0, meshText.wordCount);

            if (random % 2 == 1 && steamWordPuffIndex[random] == -1) {

                bool add = false;
                while (!add) {
                    int puffIndex = Random.Range(0, SteamMachine.puffCount);
                    if (puffCounts[puffIndex] < targetPerPuff) {
                        puffCounts[puffIndex]++;
                        steamWordPuffIndex[random] = puffIndex;
                        filled++;
                        add = true;
                    }
                }
            }
        }
    }

    void Update() {
        ColorIt();
        GeoUpdate();
    }

    void GeoUpdate() {
        // Moth progress expressed in spawn-sample units, to compare with each word's sample index.
        float mothTime = moth.flightLerp * mothSpawnPoints;

        for (int wordIndex = 0; wordIndex < meshText.wordCount; wordIndex++) {
            if (wordIndex % 2 == 1) continue;

            // mix is 1 for words whose sample is at least 7 behind the moth and 0 from one ahead.
            // For example, mothTime 10 and index 6 gives 0.625, eased to about 0.95.
            float mix = 1 - Mathf.InverseLerp(mothTime - 7, mothTime + 1, mothWordPointIndex[wordIndex]);
            mix = Mathf.SmoothStep(0, 1, 1 - Mathf.Pow((1 - mix), 2));

            Vector3 wordCenter = meshText.wordBounds[wordIndex].center;

            Vector3 mothPoint = transform.InverseTransformPoint(spawnPoints[mothWordPointIndex[wordIndex]]);

            Vector3 point = Vector3.Lerp(mothPoint, wordCenter, mix);

            for (int charIndex = meshText.wordRanges[wordIndex].min; charIndex < meshText.wordRanges[wordIndex].max + 1; charIndex++) {
                if (!meshText.validChar[charIndex]) continue;

                int vertIndex = meshText.charVertIndex[charIndex];

                // Even words alternate tilt: indices 0, 4, 8 start at +35° and indices 2, 6 start
                // at -35°.
                bool dir = wordIndex % 4 == 0;

                Quaternion rot = Quaternion.Slerp(Quaternion.AngleAxis(35 * (dir ? 1 : -1), Vector3.forward), Quaternion.identity, mix);
                // Character offsets are scaled by mix around the moving word point, so at mix 0
                // the whole word collapses onto the spawn sample.
                Vector3 rotated = (rot) * (meshText.CharCenter(charIndex) - wordCenter) * mix + point;
                Vector3 offset = rotated - meshText.CharCenter(charIndex);

                int matIndex = meshText.charMatIndex[charIndex];
                Vector3[] verts = meshText.textInfo.meshInfo[matIndex].vertices;
                // Each character quad is rebuilt from the cached rest vertices, so offsets never
                // pile up over frames. It is then rotated about its new centre.
                for (int vertex = vertIndex; vertex < vertIndex + 4; vertex++) {
                    verts[vertex] = meshText.cachedMeshInfo[matIndex].vertices[vertex] + offset;
                    verts[vertex] = rot * (verts[vertex] - rotated) + rotated;
                }
            }
        }

        for (int wordIndex = 0; wordIndex < meshText.wordCount; wordIndex++) {
            if (wordIndex % 2 == 0) continue;

            // Steam words ease in with exponent 3.5 on their puff's progress.
            float mix = (SteamMachinePreSolved) ? 1 : Mathf.SmoothStep(0, 1, 1 - Mathf.Pow((1 - steamMachine.puffLerps[steamWordPuffIndex[wordIndex]]), 3.5f));

            Vector3 wordCenter = meshText.wordBounds[wordIndex].center;

            Vector3 steamPoint = transform.InverseTransformPoint(steamMachine.spawnPoint.position);

            Vector3 point = Vector3.Lerp(steamPoint, wordCenter, mix);

            for (int charIndex = meshText.wordRanges[wordIndex].min; charIndex < meshText.wordRanges[wordIndex].max + 1; charIndex++) {
                if (!meshText.validChar[charIndex]) continue;

                int vertIndex = meshText.charVertIndex[charIndex];

                int numChar = charIndex - meshText.wordRanges[wordIndex].min;
                // Each character starts 290° further round than the one before it, so neighbours
                // start at different tilts and all come upright as mix reaches 1.
                Quaternion rot = Quaternion.Slerp(Quaternion.AngleAxis(335 + numChar * 290, Vector3.forward), Quaternion.identity, mix);
                Vector3 rotated = (rot) * (meshText.CharCenter(charIndex) - wordCenter) * mix + point;
                Vector3 offset = rotated - meshText.CharCenter(charIndex);

                int matIndex = meshText.charMatIndex[charIndex];
                Vector3[] verts = meshText.textInfo.meshInfo[matIndex].vertices;
                for (int vertex = vertIndex; vertex < vertIndex + 4; vertex++) {
                    verts[vertex] = meshText.cachedMeshInfo[matIndex].vertices[vertex] + offset;
                    verts[vertex] = rot * (verts[vertex] - rotated) + rotated;
                }
            }
        }

        // Pushes the changed vertex positions to the mesh.
        meshText.UpdateGeometry();
    }

    void ColorIt() {
        float mothTime = moth.flightLerp * mothSpawnPoints;

        for (int wordIndex = 0; wordIndex < meshText.wordCount; wordIndex++) {
            if (wordIndex % 2 == 1) continue;
            // Fade window ends at mothTime rather than mothTime+1, so a word is invisible while it
            // still sits at the moth point.
            float mix = 1 - Mathf.InverseLerp(mothTime - 7, mothTime, mothWordPointIndex[wordIndex]);

            for (int charIndex = meshText.wordRanges[wordIndex].min; charIndex < meshText.wordRanges[wordIndex].max + 1; charIndex++) {
                if (!meshText.validChar[charIndex]) continue;

                int matIndex = meshText.charMatIndex[charIndex];
                int vertIndex = meshText.charVertIndex[charIndex];

                // Alpha is 255×mix on white. For example, mix 0.5 gives 127.
                Color32 color32 = new Color32(255, 255, 255, (byte)(255 * mix));
                Color32[] color32s = meshText.textInfo.meshInfo[matIndex].colors32;
                for (int vertex = 0; vertex < 4; vertex++) {
                    color32s[vertIndex + vertex] = color32;
                }
            }
        }
        for (int wordIndex = 0; wordIndex < meshText.wordCount; wordIndex++) {
            if (wordIndex % 2 == 0) continue;

            // Steam words use the raw puff progress for alpha, without easing.
            float mix = (SteamMachinePreSolved) ? 1 : steamMachine.puffLerps[steamWordPuffIndex[wordIndex]];

            for (int charIndex = meshText.wordRanges[wordIndex].min; charIndex < meshText.wordRanges[wordIndex].max + 1; charIndex++) {
                if (!meshText.validChar[charIndex]) continue;

                int matIndex = meshText.charMatIndex[charIndex];
                int vertIndex = meshText.charVertIndex[charIndex];

                Color32 color32 = new Color32(255, 255, 255, (byte)(255 * mix));
                Color32[] color32s = meshText.textInfo.meshInfo[matIndex].colors32;
                for (int vertex = 0; vertex < 4; vertex++) {
                    color32s[vertIndex + vertex] = color32;
                }
            }
        }
        // Uploads colours only. GeoUpdate uploads the positions afterwards in the same Update.
        textMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
    }
}
