// Stand-in for UnityEngine's Mesh and BoneWeight: arrays are copied on get and set, bounds and normals are computed.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the first bone's index and weight exist here; Unity's BoneWeight also has index and
    /// weight fields for bones 1 to 3.
    /// </summary>
    public struct BoneWeight
    {
        public int boneIndex0;
        public float weight0;
    }

    public class Mesh : Object
    {
        // Arrays are never changed in place, so copies of a Mesh (Instantiate) stay independent.
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        int[] tris = new int[0];
        Vector2[][] uvs = new Vector2[8][];
        Color32[] cols = new Color32[0];
        BoneWeight[] weights = new BoneWeight[0];
        Matrix4x4[] binds = new Matrix4x4[0];

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Bounds bounds { get; set; }
        public int vertexCount => verts.Length;
        public Vector3[] vertices { get => Copy(verts); set => verts = Copy(value); }
        public Vector3[] normals { get => Copy(norms); set => norms = Copy(value); }
        public int[] triangles { get => Copy(tris); set { tris = Copy(value); RecalculateBounds(); } }
        public Vector2[] uv { get => Copy(uvs[0]); set => SetUV(0, value); }
        public Color32[] colors32 { get => Copy(cols); set => cols = Copy(value); }
        public BoneWeight[] boneWeights { get => Copy(weights); set => weights = Copy(value); }
        public Matrix4x4[] bindposes { get => Copy(binds); set => binds = Copy(value); }

        void SetUV(int channel, Vector2[] values) { var n = (Vector2[][])uvs.Clone(); n[channel] = Copy(values); uvs = n; }
        public void SetVertices(List<Vector3> values) { verts = values.ToArray(); }
        public void SetNormals(List<Vector3> values) { norms = values.ToArray(); }
        public void SetColors(List<Color32> values) { cols = values.ToArray(); }
        public void SetUVs(int channel, List<Vector2> values) { SetUV(channel, values.ToArray()); }
        /// <summary>
        /// The submesh argument is ignored here and the list replaces the whole triangle array;
        /// Unity sets only the given submesh's triangles.
        /// </summary>
        public void SetTriangles(List<int> values, int submesh) { triangles = values.ToArray(); }

        public void Clear()
        {
            verts = norms = new Vector3[0];
            tris = new int[0];
            uvs = new Vector2[8][];
            cols = new Color32[0];
            weights = new BoneWeight[0];
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = verts[tris[i]], face = Vector3.Cross(verts[tris[i + 1]] - a, verts[tris[i + 2]] - a);
                n[tris[i]] += face; n[tris[i + 1]] += face; n[tris[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
    }
}
