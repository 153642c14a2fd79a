// Stand-in for UnityEngine's Rect, Bounds, Ray and Plane: plain geometry value types with exact math.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        float mx, my, mw, mh;
        public Rect(float x, float y, float width, float height) { mx = x; my = y; mw = width; mh = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public static Rect zero => new Rect(0, 0, 0, 0);
        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

        public float x { get => mx; set => mx = value; }
        public float y { get => my; set => my = value; }
        public float width { get => mw; set => mw = value; }
        public float height { get => mh; set => mh = value; }
        public Vector2 position { get => new Vector2(mx, my); set { mx = value.x; my = value.y; } }
        public Vector2 size { get => new Vector2(mw, mh); set { mw = value.x; mh = value.y; } }
        public Vector2 center { get => new Vector2(mx + mw / 2f, my + mh / 2f); set { mx = value.x - mw / 2f; my = value.y - mh / 2f; } }
        public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }
        public Vector2 max { get => new Vector2(xMax, yMax); set { xMax = value.x; yMax = value.y; } }
        public float xMin { get => mx; set { float old = xMax; mx = value; mw = old - mx; } }
        public float yMin { get => my; set { float old = yMax; my = value; mh = old - my; } }
        public float xMax { get => mx + mw; set => mw = value - mx; }
        public float yMax { get => my + mh; set => mh = value - my; }

        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
        public bool Contains(Vector3 p) => Contains((Vector2)p);
        public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;

        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
        public bool Equals(Rect o) => mx.Equals(o.mx) && my.Equals(o.my) && mw.Equals(o.mw) && mh.Equals(o.mh);
        public override bool Equals(object o) => o is Rect r && Equals(r);
        /// <summary>
        /// Seeded per process through HashCode.Combine, so this hash differs between runs, unlike
        /// Unity's Rect hash, which depends on the fields alone.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(mx, my, mw, mh);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", mx, my, mw, mh);
    }

    public struct Bounds : IEquatable<Bounds>
    {
        Vector3 c, e;
        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

        public Vector3 center { get => c; set => c = value; }
        public Vector3 size { get => e * 2f; set => e = value * 0.5f; }
        public Vector3 extents { get => e; set => e = value; }
        public Vector3 min { get => c - e; set => SetMinMax(value, max); }
        public Vector3 max { get => c + e; set => SetMinMax(min, value); }

        public void SetMinMax(Vector3 mn, Vector3 mx) { e = (mx - mn) * 0.5f; c = mn + e; }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public void Expand(float amount) => e += Vector3.one * (amount * 0.5f);
        public void Expand(Vector3 amount) => e += amount * 0.5f;

        public bool Contains(Vector3 p)
        {
            Vector3 mn = min, mx = max;
            return p.x >= mn.x && p.x <= mx.x && p.y >= mn.y && p.y <= mx.y && p.z >= mn.z && p.z <= mx.z;
        }
        public bool Intersects(Bounds b)
        {
            Vector3 mn = min, mx = max, bmn = b.min, bmx = b.max;
            return mn.x <= bmx.x && mx.x >= bmn.x && mn.y <= bmx.y && mx.y >= bmn.y && mn.z <= bmx.z && mx.z >= bmn.z;
        }
        public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
        public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;

        public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);
        // Slab test; distance is 0 when the ray starts inside the box.
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 mn = min, mx = max, o = ray.origin, d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = MathF.Max(tmin, t1);
                tmax = MathF.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            distance = MathF.Max(tmin, 0);
            return true;
        }

        public static bool operator ==(Bounds a, Bounds b) => a.c == b.c && a.e == b.e;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);
        public bool Equals(Bounds o) => c.Equals(o.c) && e.Equals(o.e);
        public override bool Equals(object o) => o is Bounds b && Equals(b);
        public override int GetHashCode() => HashCode.Combine(c, e);
        public override string ToString() => "Center: " + c + ", Extents: " + e;
    }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin { get => o; set => o = value; }
        public Vector3 direction { get => d; set => d = value.normalized; }
        public Vector3 GetPoint(float distance) => o + d * distance;
        public override string ToString() => "Origin: " + o + ", Dir: " + d;
    }

    public struct Plane
    {
        Vector3 n;
        float dist;
        public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; dist = -Vector3.Dot(n, inPoint); }
        public Plane(Vector3 inNormal, float d) { n = inNormal.normalized; dist = d; }
        public Plane(Vector3 a, Vector3 b, Vector3 c) { n = Vector3.Cross(b - a, c - a).normalized; dist = -Vector3.Dot(n, a); }

        public Vector3 normal { get => n; set => n = value; }
        public float distance { get => dist; set => dist = value; }
        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint) { this = new Plane(inNormal, inPoint); }
        public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(n, p) + dist;
        public bool GetSide(Vector3 p) => GetDistanceToPoint(p) > 0;
        public Vector3 ClosestPointOnPlane(Vector3 p) => p - n * GetDistanceToPoint(p);

        // enter is the distance along the ray; false (enter 0) when parallel, false (enter negative) when the plane is behind.
        public bool Raycast(Ray ray, out float enter)
        {
            float vd = Vector3.Dot(ray.direction, n);
            float nd = -Vector3.Dot(ray.origin, n) - dist;
            // A ray whose dot product with the normal is under 1e-12 counts as parallel here.
            // Unity's Plane.Raycast compares that dot product with zero through
            // Mathf.Approximately, which only catches values near the smallest floats, so such
            // near-parallel rays still get an enter computed there.
            if (MathF.Abs(vd) < 1e-12f) { enter = 0; return false; }
            enter = nd / vd;
            return enter > 0;
        }
        public override string ToString() => "(normal:" + n + ", distance:" + dist.ToString("F1", CultureInfo.InvariantCulture) + ")";
    }
}
