/*
 * Builds a ribbon mesh along a Spline from segments vertex pairs, with two triangles between
 * consecutive pairs and V running from 1 at the start to 0 at the end. On frames when the spline
 * reports a change, LateUpdate places each pair width apart across the curve at evenly spaced
 * fractions. Every frame it also sends the fade and visibility values to the material.
 * GenerateMesh runs on enable and, in play mode, when inspector values change.
 */
using UnityEngine;

public class SplineMesh : MonoBehaviour 
{
    public Spline spline;
    [Space(10), Range(10, 100)] public int       segments = 10;
                                public float     width = 1;
                                public float     tiling = 1;
                                [Range(0, 1)] public float fadeRange;
                                [Space(10)]  public float     visibility = 1f;
                                [Range(0, 1)] public float     aVis=1f;
                                [Range(0, 1)] public float     bVis=1f;
    
    MeshFilter mF;
    Material     mat;
    Mesh mesh;
    Vector3[]    vertices;
    
    void OnEnable()
    {
        mF = GetComponent<MeshFilter>();
        // Renderer.material gives this object its own material instance, so SetFloat affects only
        // this object.
        mat = GetComponent<MeshRenderer>().material;
        GenerateMesh();
    }
    
    void LateUpdate()
    {
        if (spline.hasToUpdate)
        {
            for (int i = 0; i < segments; i++)
            {
                var vertIndex = i * 2;

                // Fractions are i/(segments-1), so 10 segments give 0, 1/9, and so on up to 1.
                var placement = spline.GetPlacement(i / (float) (segments - 1));
                // rot turns +X onto the curve direction, so rot*up points across the curve and
                // each vertex of the pair sits half a width to one side.
                vertices[vertIndex] = transform.InverseTransformPoint(placement.pos) + placement.rot * Vector3.up * width * -0.5f;
                vertices[vertIndex + 1] = transform.InverseTransformPoint(placement.pos) + placement.rot * Vector3.up * width * 0.5f;
            }

            mesh.vertices = vertices;
            mesh.RecalculateBounds();
        }
        
        mat.SetFloat("FadeRange", fadeRange);
        mat.SetFloat("AVis", aVis * visibility); 
        mat.SetFloat("BVis", bVis * visibility);
        mat.mainTextureScale = new Vector2(1, tiling);
    }

    void OnValidate()
    {
        if (Application.isPlaying && mesh != null)
        {
            GenerateMesh();
        }
    }
    
    void GenerateMesh()
    {
        if (mesh != null) Destroy(mesh);
        mesh = new Mesh();
        mesh.name = "SplineMesh";
        mF.sharedMesh = mesh;
        // New vertices are all zero and take their shape on the next LateUpdate where the spline
        // reports a change.
        vertices = new Vector3[segments * 2];
        
        var tris = new int[segments * 6]; 

        var uvs = new Vector2[segments * 2];

        for (int i = 0; i < segments - 1; i++)
        {
            var triIndex = i * 6;
            var vertIndex = i * 2;

            tris[triIndex] = vertIndex;
            tris[triIndex + 1] = vertIndex + 1;
            tris[triIndex + 2] = vertIndex + 2;

            tris[triIndex + 3] = vertIndex + 1;
            tris[triIndex + 4] = vertIndex + 3;
            tris[triIndex + 5] = vertIndex + 2;
            
            uvs[vertIndex] = new Vector2(0, 1f - i / (float) (segments - 1));
            uvs[vertIndex + 1] = new Vector2(1, 1f -  i / (float) (segments - 1));
        }
        // The loop stops one pair short, so the last pair gets V 0 here. With 10 segments, V runs
        // 1, 8/9 and so on down to 1/9, then 0.
        uvs[uvs.Length - 2] = Vector2.zero;
        uvs[uvs.Length - 1] = Vector2.right;

        mesh.vertices = vertices;
        mesh.triangles = tris;
        mesh.uv = uvs;
    }
}
