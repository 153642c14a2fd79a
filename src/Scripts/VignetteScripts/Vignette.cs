/*
 * Builds a vignette as a skinned mesh of three identical rings of 40 points on a unit circle. Each
 * ring is bound to one transform in radii, so moving and scaling those bones reshapes the vignette
 * without rebuilding the mesh. CreateVignette builds and binds the mesh and places it just past
 * the near clip plane. Update then calls UpdateVignette every frame to resize the rings from the
 * effect camera's scale, the size settings, flicker and fade factors. SetMulti swaps between the
 * multiply and additive materials.
 */
using UnityEngine;

public class Vignette : QuameVioSingleton<Vignette> {
    public Vector2 center;

    [Space(10)]
    public Color   gradientColor;

    [Space(10)] private const    int    points = 40;

    public Transform[] radii;

    [Range(0, 1)] public float centerSize = 0.5f;
    [Range(1, 2)] public float edgeSize   = 1f;

    [Space(10)]
    public EffectCam           effectCam;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public VignetteAnim        anim;

    [Space(10)]
    public Material multi;

    public Material add;

    [System.Serializable]
    public class Settings {
        [Range(0, 1)] public float centerSize = 1;
        [Range(1, 2)] public float edgeSize   = 1.55f;
    }
    
    private Camera Cam => effectCam.cam;
    private bool multiply = true;
    
    public void CreateVignette() {
        // Without the effect camera nothing is built, since the near clip plane is needed for
        // placement.
        if (Cam == null) return;

        // create and set up mesh
        Mesh vignetteMesh = new Mesh();
        GetComponent<MeshFilter>().mesh = vignetteMesh;
        Mesh mesh = vignetteMesh; // shortcut, I'm lazy
        mesh.name = "VignetteMesh";

        // set up mesh weight
        skinnedMeshRenderer            = GetComponent<SkinnedMeshRenderer>();
        skinnedMeshRenderer.sharedMesh = mesh;

        // Vertices
        Vector3[] vertices = new Vector3[points * 3];
        for (int i = 0; i < points; i++) {
            // 40 steps of 9° cover a full 360°. All three rings share the same points and are only
            // told apart by their bones.
            vertices[i]          = Quaternion.AngleAxis(9f * i, Vector3.forward) * Vector3.up;
            vertices[i + points] = Quaternion.AngleAxis(9f * i, Vector3.forward) * Vector3.up;
            vertices[i + points * 2] = Quaternion.AngleAxis(9f * i, Vector3.forward) * Vector3.up;
        }

        // Triangles
        int[] triangles = new int[points * 2 * 6];
        for (int i = 0; i < points; i++) {
            int pos = 6 * 2 * i;

            triangles[pos]     = WrapRing(i, 0);
            triangles[pos + 1] = WrapRing(i + 1, 0);
            triangles[pos + 2] = WrapRing(i + 1, 0 + 1);
            triangles[pos + 3] = WrapRing(i, 0);
            triangles[pos + 4] = WrapRing(i + 1, 0 + 1);
            triangles[pos + 5] = WrapRing(i, 0 + 1);

            triangles[pos + 6] = WrapRing(i, 0 + 1);
            triangles[pos + 7] = WrapRing(i + 1, 0 + 1);
            triangles[pos + 8] = WrapRing(i + 1, 0 + 2);
            triangles[pos + 9] = WrapRing(i, 0 + 1);
            triangles[pos + 10] = WrapRing(i + 1, 0 + 2);
            triangles[pos + 11] = WrapRing(i, 0 + 2);
        }

        // UV
        Vector2[] uv = new Vector2[points * 3];
        for (int i = 0; i < points; i++) {
            // The inner ring has u = 1 and the other two rings u = 0.
            uv[i]          = Vector2.right;
            uv[i + points] = uv[i + points * 2] = Vector2.zero;
        }

        // assign everything to mesh
        mesh.vertices  = vertices;
        mesh.triangles = triangles;
        mesh.uv        = uv;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        // bones
        Matrix4x4[] matrices = new Matrix4x4[3];
        for (int i = 0; i < 3; i++) {
            // Bind poses record each bone relative to the mesh, so the rings are only deformed
            // when the bones change later.
            matrices[i] = radii[i].worldToLocalMatrix * gameObject.transform.localToWorldMatrix;
        }

        // set bone weights
        BoneWeight[] weights = new BoneWeight[points * 3];
        for (int i = 0; i < points; i++) {
            weights[i].boneIndex0 = 0;
            weights[i + points].boneIndex0 = 1;
            weights[i + points * 2].boneIndex0 = 2;
            // Each vertex is fully weighted to its own ring's bone.
            weights[i].weight0 = weights[i + points].weight0 = weights[i + points * 2].weight0 = 1;
        }

        mesh.boneWeights = weights;
        mesh.bindposes   = matrices;
        
        skinnedMeshRenderer.bones = radii;
        // Placed 0.01 beyond the near clip plane so the camera does not clip it.
        transform.localPosition = Vector3.forward * (Cam.nearClipPlane + 0.01f);

        UpdateVignette();
    }
    
    /// <summary>
    /// Wraps the point index around the ring and offsets it by ring: (40, 1) gives 0 + 40 = 40.
    /// This is what closes the last segment.
    /// </summary>
    private static int WrapRing(int point, int ring) => (int)Mathf.Repeat(point, points) + ring * points;
    
    private static readonly int GradientColor = Shader.PropertyToID("GradientColor");

    public void UpdateVignette() {
        radii[0].localPosition =  effectCam.GetPosition(center);
        radii[0].localScale    =  effectCam.Scale * centerSize * anim.Flicker * Fade.VignetteFactor * UIItemDisplay.VignetteFactor;
        // Lerp(F, 1, 0.9) equals 0.1F + 0.9, so a fade factor of 0 only shrinks the middle ring to
        // 0.9.
        radii[1].localScale    =  effectCam.Scale * edgeSize   * anim.Flicker * Mathf.Lerp(Fade.VignetteFactor, 1, 0.9f);
        // The outer ring is twice the edge size and is not affected by flicker or fade.
        radii[2].localScale    =  effectCam.Scale * edgeSize * 2;
        skinnedMeshRenderer.sharedMaterial.SetColor(GradientColor, gradientColor);
    }

    private void Update() {
        UpdateVignette();
    }

    public void SaveMesh() {
    }

    public void SetColor(Color color) {
        gradientColor = color;
        skinnedMeshRenderer.sharedMaterial.SetColor(GradientColor, color);
    }

    public void SetMulti(bool multiply) {
        // Returns early if the requested mode is already set.
        if (this.multiply == multiply) return;

        skinnedMeshRenderer.sharedMaterial = multiply ? multi : add;
        this.multiply = multiply;
    }

    public static void SetSettings(Settings settings) {
        // Writes to the singleton instance; the next UpdateVignette applies the new sizes.
        Inst.centerSize = settings.centerSize;
        Inst.edgeSize   = settings.edgeSize;
    }
}
