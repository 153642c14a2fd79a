// Stand-in for UnityEngine's 3D colliders (Collider, BoxCollider, SphereCollider, MeshCollider), RaycastHit and Collision: exact ray tests, world bounds.
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => !destroyed && enabled && go != null && go.activeInHierarchy;

        // The collider's shape as a box in local space (sphere overrides the ray test).
        internal abstract Bounds LocalBox { get; }

        public Bounds bounds
        {
            get
            {
                var b = LocalBox;
                Vector3 c = b.center, e = b.extents, mn = Vector3.one * float.PositiveInfinity, mx = -mn;
                for (int i = 0; i < 8; i++)
                {
                    var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                    mn = Vector3.Min(mn, p); mx = Vector3.Max(mx, p);
                }
                var r = new Bounds();
                r.SetMinMax(mn, mx);
                return r;
            }
        }

        // Ray against the local box (exact under rotation and scale); the origin inside does not count as a hit.
        internal virtual bool Intersect(Ray ray, out float dist, out Vector3 normal)
        {
            dist = 0; normal = Vector3.zero;
            var b = LocalBox;
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 mn = b.min, mx = b.max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float lo = a == 0 ? mn.x : a == 1 ? mn.y : mn.z, hi = a == 0 ? mx.x : a == 1 ? mx.y : mx.z;
                if (Math.Abs(da) < 1e-12f) { if (oa < lo || oa > hi) return false; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da, s = -1;
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; s = 1; }
                if (t1 > tmin) { tmin = t1; axis = a; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            dist = tmin;
            normal = transform.TransformDirection(new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0)).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBox => new Bounds(center, Vector3.one * (2 * radius));
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override bool Intersect(Ray ray, out float dist, out Vector3 normal)
        {
            dist = 0; normal = Vector3.zero;
            Vector3 c = WorldCenter, oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            if (q < 0 || disc < 0) return false;
            dist = -b - (float)Math.Sqrt(disc);
            if (dist < 0) return false;
            normal = (ray.GetPoint(dist) - c).normalized;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        Mesh mesh;
        public Mesh sharedMesh { get => mesh != null ? mesh : GetComponent<MeshFilter>()?.sharedMesh; set => mesh = value; }
        internal override Bounds LocalBox { get { var m = sharedMesh; return m != null ? m.bounds : new Bounds(); } }
        internal override bool Intersect(Ray ray, out float dist, out Vector3 normal)
        {
            dist = 0; normal = Vector3.zero;
            // Only the mesh's local bounding box is tested, not its triangles, so hits land on the
            // box faces, whereas a Unity MeshCollider is hit on the mesh surface itself.
            return sharedMesh != null && base.Intersect(ray, out dist, out normal);
        }
    }
}
