// Stand-in for UnityEngine's Physics queries and LayerMask, plus the per-frame physics step: bodies, trigger/collision and mouse messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            // Layer names come from this fixed table, whereas Unity reads them from the project's
            // tag and layer settings.
            string[] n = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
                "CastOrder0", "CastOrder1", "CastOrder2", "Menu", "QuameVio_CamFilter" };
            Array.Copy(n, names, n.Length);
        }
        public int value { get; set; }
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            float best = maxDistance;
            bool any = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers)) continue;
                if (c.Intersect(ray, out float d, out Vector3 n) && d <= best)
                {
                    best = d; any = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n };
                }
            }
            return any;
        }
    }

    internal static class PhysicsWorld
    {
        static readonly Dictionary<(int, int), (Collider a, Collider b)> touching = new Dictionary<(int, int), (Collider, Collider)>();
        static GameObject over, down;

        internal static void Step() { Step(Time.fixedDeltaTime); }

        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Step(dt);
            Contacts();
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        static bool Dynamic(Collider c) { var rb = c.attachedRigidbody; return rb != null && !rb.isKinematic; }

        // Trigger pairs (either is a trigger) and collision pairs (neither is, one has a moving body) by world bounds.
        static void Contacts()
        {
            var cols = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.enabled) cols.Add(c);
            var bounds = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++) bounds[i] = cols[i].bounds;
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider a, Collider b)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject) continue;
                    // Contact is judged on world-space axis-aligned bounds, so rotated boxes and
                    // spheres register contact sooner than in Unity, which tests the real shapes.
                    // A trigger pair also counts here without any Rigidbody, although Unity needs
                    // a Rigidbody on one side for trigger messages.
                    if (!(a.isTrigger || b.isTrigger || Dynamic(a) || Dynamic(b)) || !Overlap(bounds[i], bounds[j])) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now.Add(key);
                    if (!touching.ContainsKey(key)) { touching[key] = (a, b); entered.Add((a, b)); }
                }
            var exited = new List<(Collider a, Collider b)>();
            foreach (var kv in new List<KeyValuePair<(int, int), (Collider a, Collider b)>>(touching))
            {
                if (now.Contains(kv.Key)) continue;
                touching.Remove(kv.Key);
                if (kv.Value.a.Live && kv.Value.b.Live) exited.Add(kv.Value);
            }
            foreach (var p in entered) Send(p.a, p.b, "Enter");
            foreach (var p in exited) Send(p.a, p.b, "Exit");
        }

        static void Send(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                if (a.Live && b.Live) a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
                if (a.Live && b.Live) b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
            }
            else if (phase == "Enter")
            {
                if (a.Live && b.Live) a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
                if (a.Live && b.Live) b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
            }
        }

        // OnMouse* messages to the object of the nearest collider under the mouse, seen from Camera.main.
        internal static void MouseMessages()
        {
            GameObject hit = null;
            var cam = Camera.main;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h, cam.farClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
                hit = h.collider.gameObject;
            if (over != null && over != hit) Message(over, "OnMouseExit");
            if (hit != null && hit != over) Message(hit, "OnMouseEnter");
            over = hit;
            if (over != null) Message(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && over != null) { down = over; Message(down, "OnMouseDown"); }
            if (down != null && Input.GetMouseButton(0)) Message(down, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && down != null)
            {
                var d = down;
                down = null;
                Message(d, "OnMouseUp");
                if (d == over) Message(d, "OnMouseUpAsButton");
            }
        }

        static void Message(GameObject g, string name)
        {
            if (g != null && g.activeInHierarchy) g.SendMessage(name, null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
