/*
 * Generates a curved curtain mesh on a vertical cylinder around the origin. Its columns spread
 * across angleRange degrees centered on dir at the given radius, and its rows take heights blended
 * between topCurve and bottomCurve. The mesh is built in Awake. Inspector edits during play set a
 * flag, so LateUpdate rebuilds the mesh on the next frame. UVs stretch the texture across the arc
 * using textureRepeat and textureOffset.
 */
using System.Collections.Generic;
using UnityEngine;

public class MistPiece : MonoBehaviour
{
    public float radius;
    [Range(-180, 180)] public float dir;
    public float yScale;

    [Range(0, 360)] public float angleRange;

    [Space(10)]
    public AnimationCurve topCurve;

    public AnimationCurve bottomCurve;

    [Space(10)]
    public int pointCount;

    public int rows;

    [Space(10)]
    public float textureRepeat = 1;

    [Range(-1f, 1f)] public float textureOffset;

    private MeshFilter mF;
    private MeshRenderer mR;
    private Mesh mesh;

    /// <summary>
    /// Reused across rebuilds and cleared at the start of each CreateMesh.
    /// </summary>
    private readonly List<Vector3> vertices = new List<Vector3>(32767);
    private readonly List<Vector3> normals = new List<Vector3>(32767);
    private bool updateMesh;

    void Awake()
    {
        mR = GetComponent<MeshRenderer>();

        mesh = new Mesh();
        mF = GetComponent<MeshFilter>();
        mF.mesh = mesh;

        CreateMesh();
    }

    void CreateMesh()
    {
        mesh.Clear();
        vertices.Clear();
        normals.Clear();

        // Height scale of the band: radius 100 and yScale 1 give 25, so curve values of ±1 span
        // ±25 units.
        var auraClampY = radius * .25f * yScale;

        // rows is capped at 8. pointCount is recomputed from angleRange at one column per 4°,
        // minimum 2, so its inspector value is overwritten; 180° gives 45 columns.
        rows = Mathf.Min(rows, 8);
        pointCount = Mathf.Max(2, Mathf.RoundToInt(angleRange * .25f));

        var vertexCount = pointCount * rows;

        for (int i = 0; i < vertexCount; i++)
        {
            var tx = i % pointCount / (float)(pointCount - 1);
            // tx runs 0 to 1 across the columns and ty 0 to 1 down the rows, so row 0 follows
            // topCurve and the last row follows bottomCurve.
            var ty = Mathf.Floor(i / (float)pointCount) / (rows - 1);

            var angle = dir + angleRange * -.5f + angleRange * tx;

            var norm = Quaternion.AngleAxis(angle, Vector3.up) * Vector3.forward;

            var yLerp = Mathf.Lerp(topCurve.Evaluate(tx), bottomCurve.Evaluate(tx), ty);

            var r = auraClampY * yLerp;

            var vertex = norm * radius + Vector3.up * r;
            vertices.Add(vertex);
            normals.Add(norm);
        }

        // Two triangles per grid cell: 45 columns and 4 rows give 44 × 3 × 6 = 792 indices.
        var tris = new int[(pointCount - 1) * (rows - 1) * 6];

        for (int row = 0; row < rows - 1; row++)
        {
            for (int column = 0; column < pointCount - 1; column++)
            {
                var i = (row * (pointCount - 1) + column) * 6;
                // p is the cell's upper-left vertex, and p + pointCount is the vertex one row
                // below it.
                var p = row * pointCount + column;

                tris[i] = p;
                tris[i + 1] = p + 1;
                tris[i + 2] = p + pointCount;

                tris[i + 3] = p + 1;
                tris[i + 4] = p + 1 + pointCount;
                tris[i + 5] = p + pointCount;
            }
        }

        mesh.SetVertices(vertices);
        mesh.triangles = tris;
        mesh.SetNormals(normals);

        var uvs = new Vector2[vertexCount];

        var nx = 1 / (pointCount - 1f);

        for (int col = 0; col < pointCount; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                // u starts at 1 minus textureOffset / textureRepeat and drops by nx ×
                // textureRepeat per column; v runs from 1 on the first row to 0 on the last.
                uvs[col + row * pointCount] = new Vector2(1 - textureOffset * (1 / textureRepeat) - nx * col * textureRepeat, 1 - row / (float)(rows - 1));
            }
        }

        mesh.uv = uvs;
        mesh.RecalculateBounds();

        // The sort order comes from a point straight ahead at this radius, so it depends on radius
        // only, not on dir.
        mR.sortingOrder = SortRenderers.GetSortOrder(Vector3.forward * radius);
    }

    void LateUpdate()
    {
        if (updateMesh)
        {
            CreateMesh();
            updateMesh = false;
        }
    }

    void OnValidate()
    {
        if (pointCount < 2)
        {
            pointCount = 2;
        }

        // At least two rows are needed because ty divides by rows - 1.
        if (rows < 2)
        {
            rows = 2;
        }

        if (yScale < .1f)
        {
            yScale = .1f;
        }

        if (Application.isPlaying)
        {
            updateMesh = true;
        }
    }
}
