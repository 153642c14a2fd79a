// Stand-in for UnityEngine's Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, MeshFilter and TextMesh: data holders, no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        bool ownsMaterial;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => shared; set { shared = value; ownsMaterial = false; } }
        // As in Unity, reading `material` gives this renderer its own copy of the shared material (once).
        public Material material
        {
            get
            {
                if (shared != null && !ownsMaterial) { shared = new Material(shared) { name = shared.name + " (Instance)" }; ownsMaterial = true; }
                return shared;
            }
            set { shared = value; ownsMaterial = false; }
        }
        public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;
        internal virtual Bounds? LocalBounds => null;
        public Bounds bounds
        {
            get
            {
                Bounds? lb = LocalBounds;
                if (lb == null) return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 mn = lb.Value.min, mx = lb.Value.max;
                var b = new Bounds(m.MultiplyPoint3x4(mn), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
                return b;
            }
        }
        internal override void OnAttached() { shared = new Material(Shader.Find("Standard")) { name = "Default-Material" }; }
        internal override void Reset(GameObject owner) { base.Reset(owner); ownsMaterial = false; }
    }

    public class SpriteRenderer : Renderer
    {
        Vector2? sizeSet;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get => sizeSet ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero); set => sizeSet = value; }
        internal override Bounds? LocalBounds => sprite != null ? sprite.bounds : (Bounds?)null;
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds { get { Mesh m = GetComponent<MeshFilter>()?.sharedMesh; return m != null ? m.bounds : (Bounds?)null; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        internal override Bounds? LocalBounds => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;
    }

    /// <summary>
    /// A line renderer gives no local bounds here, so its bounds are a zero-size box at its
    /// transform's position; in Unity they enclose the line's points.
    /// </summary>
    public class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward };
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get => points.Count;
            set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        internal override void Reset(GameObject owner) { base.Reset(owner); points = new List<Vector3>(points); }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool owns;
        public Mesh sharedMesh { get => shared; set { shared = value; owns = false; } }
        // As in Unity, reading `mesh` gives this filter its own copy of a shared mesh (or a new empty one).
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh();
                else if (!owns) { string n = shared.name; shared = Instantiate(shared); shared.name = n + " Instance"; }
                owns = true;
                return shared;
            }
            set { shared = value; owns = true; }
        }
        internal override void Reset(GameObject owner) { base.Reset(owner); owns = false; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
