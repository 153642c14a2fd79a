/*
 * Builds and animates a steam plume mesh of steps rows with five vertices each, rising and
 * widening, pulsing in width and swaying sideways with Perlin noise. Update rebuilds the mesh when
 * steps changes, advances time, moves the vertices and scrolls _SteamTex. The _Visibility material
 * float is 2 when the plume is already active at enable, otherwise -1, and PumpOut raises it from
 * -1 to 2 after SetActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SteamTrail : MonoBehaviour {
    Mesh mesh;
    public int steps;

    [Space(10)]
    public float length;
    public float width;

    Vector3[] points;
    int[] triangles;
    Vector2[] uv;

    int currentSteps;

    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;

    float time;

    [Space(10)]
    public float growth;
    public float speed;
    public float freq;
    public float texSpeed;

    [Space(10)]
    public float swayAmount;
    public float swayFreq;
    public float swaySpeed;

    bool active;

    void Awake() {
        CreateMesh();
        if (SteamMachine.IsRunning) {
            active = true;
        }
    }

    void OnEnable() {
        meshRenderer.material.SetFloat("_Visibility", (active) ? 2 : -1);
    }

    void Update() {
        if (currentSteps != steps) {
            CreateMesh();
        }

        time += Time.deltaTime * speed;

        PointUpdate();
        meshRenderer.material.SetTextureOffset("_SteamTex", new Vector2(0, time * texSpeed));
    }

    void PointUpdate() {
        float w = width * 0.5f;
        // Row spacing. For example, length 10 and steps 9 give 1, and row 4 then sits at 4 + 0.8 =
        // 4.8 because of the quadratic term.
        float l = length / (steps + 1);
        float interval = 1f / (steps + 1);
        float sway = swayAmount * 0.5f;

        for (int step = 0; step < steps; step++) {
            int index = step * 5;
            float height = l * step + l * step * step * 0.05f;

            float t = interval * step;
            // Half width pulses between 0.8 and 1.15 of its base along a sine that travels with
            // time.
            float width = w * Mathf.SmoothStep(0.8f, 1.15f, Mathf.Sin(-time + t * freq) * 0.5f + 0.5f);
            // Widens toward growth by t cubed, plus a linear flare of 1.1×t.
            float lerp = width * Mathf.Lerp(1, growth, Mathf.Pow(interval * step, 3)) + width * t * 1.1f;

            // Sideways sway lies within ±swayAmount/2 and is scaled by t, so the bottom row stays
            // put.
            float wind = Mathf.Lerp(0, Mathf.SmoothStep(-sway, sway, Mathf.PerlinNoise(-time * swaySpeed + t * swayFreq, 0.234f)), t);
            // Five vertices per row, left to right, centred on the sway.
            points[index] = new Vector3(-lerp + wind, height, 0);
            points[index + 1] = new Vector3(-lerp * 0.5f + wind, height, 0);
            points[index + 2] = new Vector3(wind, height, 0);
            points[index + 3] = new Vector3(lerp * 0.5f + wind, height, 0);
            points[index + 4] = new Vector3(lerp + wind, height, 0);
        }

        mesh.vertices = points;
    }

    void CreateMesh() {
        time = 0;
        // The old mesh is destroyed before a new one replaces it.
        if (mesh != null) Destroy(mesh);
        mesh = new Mesh();

        // points must exist before PointUpdate fills it. That call also gives the new mesh its
        // vertices.
        points = new Vector3[5 * steps];
        PointUpdate();

        // Between each pair of rows there are four quads, eight triangles and 24 indices. Vertex k
        // of a row joins vertex k+5 of the row above.
        triangles = new int[24 * (steps - 1)];
        for (int step = 0; step < steps - 1; step++) {
            int index = step * 5;
            int tri = step * 24;
            triangles[tri + 0] = index + 0;
            triangles[tri + 1] = index + 5;
            triangles[tri + 2] = index + 6;
            triangles[tri + 3] = index + 0;
            triangles[tri + 4] = index + 6;
            triangles[tri + 5] = index + 1;

            triangles[tri + 6] = index + 1;
            triangles[tri + 7] = index + 6;
            triangles[tri + 8] = index + 7;
            triangles[tri + 9] = index + 1;
            triangles[tri + 10] = index + 7;
            triangles[tri + 11] = index + 2;

            triangles[tri + 12] = index + 2;
            triangles[tri + 13] = index + 7;
            triangles[tri + 14] = index + 8;
            triangles[tri + 15] = index + 2;
            triangles[tri + 16] = index + 8;
            triangles[tri + 17] = index + 3;

            triangles[tri + 18] = index + 3;
            triangles[tri + 19] = index + 8;
            triangles[tri + 20] = index + 9;
            triangles[tri + 21] = index + 3;
            triangles[tri + 22] = index + 9;
            triangles[tri + 23] = index + 4;
        }


        uv = new Vector2[5 * steps];
        float interval = 1f / (steps + 1);
        for (int step = 0; step < steps; step++) {
            int index = step * 5;
            // v runs up to (steps-1)/(steps+1), so the texture's top part is unused.
            float v = interval * step;
            uv[index] = new Vector2(0, v);
            uv[index + 1] = new Vector2(0.25f, v);
            uv[index + 2] = new Vector2(0.5f, v);
            uv[index + 3] = new Vector2(0.75f, v);
            uv[index + 4] = new Vector2(1, v);
        }

        mesh.vertices = points;
        mesh.triangles = triangles;
        mesh.uv = uv;
        mesh.RecalculateBounds();

        meshFilter.mesh = mesh;
        currentSteps = steps;
    }

    public void SetActive() {
        active = true;
        StartCoroutine(PumpOut());
    }

    IEnumerator PumpOut() {
        float t = 0;
        while (t < 1) {
            // Takes about 3.3 seconds.
            t += Time.deltaTime * 0.3f;
            meshRenderer.material.SetFloat("_Visibility", Mathf.Lerp(-1, 2, t));
            yield return null;
        }
    }
}
