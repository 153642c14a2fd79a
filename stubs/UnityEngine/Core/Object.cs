// Stand-in for UnityEngine's object model: Object, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        internal bool dontDestroy;
        public string name { get; set; } = "";

        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // An object that is not a GameObject or component, such as a ScriptableObject, is
                // copied field by field, so its arrays, lists and class values are shared with the
                // original; Unity's Instantiate copies its serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId; copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(go, map);
            clone.name = go.name + "(Clone)";
            foreach (var kv in map.ToList()) if (kv.Value is Component c) Remap(c, map);
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, worldStays);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            World.Wake(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true);
            map[src] = dst;
            dst.layer = src.layer; dst.tag = src.tag; dst.activeSelfField = src.activeSelfField;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component copy;
                if (c is Transform st)
                {
                    copy = dst.transform;
                    if (st.GetType() != typeof(Transform)) copy = dst.ReplaceTransform(st.GetType());
                    ((Transform)copy).CopyLocal(st);
                    CopyFields(st, copy, typeof(Transform));
                }
                else
                {
                    // All fields carry over from the original, private unserialized ones too;
                    // Unity's Instantiate copies only serialized fields.
                    copy = (Component)c.MemberwiseClone();
                    copy.id = ++nextId;
                    copy.Reset(dst);
                    dst.components.Add(copy);
                }
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        static void CopyFields(Component from, Component to, Type stop)
        {
            for (Type t = from.GetType(); t != stop && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, f.GetValue(from));
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            if (map == null) return;
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Transform) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(c, CopyValue(f.GetValue(c), map, 0));
        }

        // As Unity's serialization does for a clone: references into the cloned hierarchy point at the copies,
        // and arrays, lists and [Serializable] class values are copied, not shared.
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type t = v.GetType();
            if (v is IList l && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in l) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            if (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj != null) World.QueueDestroy(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { if (obj != null) World.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { if (target != null) target.dontDestroy = true; }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return World.Find(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return World.Find(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type) { return World.Find(type).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public new string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) { return go.tag == t; }
        internal virtual void OnAttached() { }
        internal virtual void Reset(GameObject owner) { go = owner; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        internal bool awoken, started, onEnableCalled;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go != null && go.activeInHierarchy && !destroyed) World.SetLive(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy && !destroyed;
        internal override void Reset(GameObject owner) { base.Reset(owner); awoken = started = onEnableCalled = false; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<(string method, float at, float repeat)> invokes = new List<(string, float, float)>();
        internal override void Reset(GameObject owner) { base.Reset(owner); coroutines = new List<Coroutine>(); invokes = new List<(string, float, float)>(); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (go == null || !go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)World.Invoke(this, methodName)); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine).ToList()) StopCoroutine(c); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) StopCoroutine(c); }
        public void Invoke(string methodName, float time) { invokes.Add((methodName, Time.time + time, -1f)); }
    }

    /// <summary>
    /// Unity makes these with ScriptableObject.CreateInstance, which this stub lacks.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal bool Ready(bool endOfFrame)
        {
            switch (waitFor)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= waitUntil - 1e-4f;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation a: return !endOfFrame && a.isDone;
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { done = true; owner.coroutines.Remove(this); Debug.LogException(e); throw; }
                if (done) return;
                if (!more) { stack.Pop(); waitFor = null; continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = y;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
