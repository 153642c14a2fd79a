// Stand-in for UnityEngine.GameObject: components, activation with OnEnable/OnDisable, tags, layers, lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool asset;
        Transform transformField;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { World.Wake(this); }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t, false);
            World.Wake(this);
        }
        internal GameObject(string name, bool quiet)
        {
            this.name = name;
            transformField = new Transform();
            transformField.Reset(this);
            components.Add(transformField);
            World.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => transformField;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && !asset && activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            var before = World.LiveBehaviours(this);
            activeSelfField = value;
            World.ActivationChanged(this, before);
        }

        internal Transform ReplaceTransform(Type t)
        {
            var old = transformField;
            var n = (Transform)Activator.CreateInstance(t);
            n.Reset(this);
            n.TakeOver(old);
            components[components.IndexOf(old)] = n;
            transformField = n;
            return n;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return AddComponent(componentType, true); }
        Component AddComponent(Type componentType, bool wake)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == transformField.GetType() ? transformField : ReplaceTransform(componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.Reset(this);
            components.Add(c);
            c.OnAttached();
            if (wake) World.WakeComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => !c.destroyed && c is T); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy && !g.asset) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var child in g.transform.children) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && World.Send(b, methodName, value)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in World.objects.Where(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return World.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return World.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            // Capsule, cylinder, plane and quad all get a BoxCollider here, and no mesh is set;
            // Unity gives capsule and cylinder a CapsuleCollider, gives plane and quad a
            // MeshCollider, and fills the MeshFilter with the primitive's mesh.
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", type == PrimitiveType.Sphere ? "SphereCollider" : "BoxCollider" })
            {
                var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                if (t != null) g.AddComponent(t);
            }
            return g;
        }
    }
}
