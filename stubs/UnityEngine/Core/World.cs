// Stand-in for Unity's player loop: the live objects, lifecycle messages, coroutines and the frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Clear()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects = new List<GameObject>();
            destroyQueue.Clear();
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (var g in objects.ToList())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        static MethodInfo Method(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (var b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
            {
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            return methods[(t, name, args)] = m;
        }

        internal static object Invoke(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            var m = Method(b.GetType(), name, withArg ? 1 : 0) ?? (withArg ? Method(b.GetType(), name, 0) : null);
            if (m == null) return null;
            // An exception thrown inside a message is rethrown with its original stack and leaves
            // RunFrame, so the rest of that frame does not run. Unity instead logs exceptions from
            // MonoBehaviour messages and goes on calling the other scripts.
            try { return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static bool Send(MonoBehaviour b, string name, object arg)
        {
            var m = Method(b.GetType(), name, 1) ?? Method(b.GetType(), name, 0);
            if (m == null) return false;
            Call(b, name, arg, arg != null || m.GetParameters().Length == 1);
            return true;
        }

        // Calls a message; an IEnumerator result (Start, OnTrigger... as coroutines) is started as a coroutine.
        internal static void Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            if (b.destroyed) return;
            var r = Invoke(b, name, arg, withArg);
            if (r is IEnumerator e && b.go.activeInHierarchy) b.StartCoroutine(e);
        }

        internal static List<Behaviour> LiveBehaviours(GameObject g)
        {
            return g.GetComponentsInChildren<Behaviour>(true).Where(b => b.isActiveAndEnabled && (!(b is MonoBehaviour mb) || mb.onEnableCalled)).ToList();
        }

        internal static void ActivationChanged(GameObject g, List<Behaviour> before)
        {
            var all = g.GetComponentsInChildren<Component>(true);
            foreach (var c in all)
            {
                if (c.destroyed) continue;
                var b = c as Behaviour;
                bool wasLive = b != null && before.Contains(b);
                if (c.go.activeInHierarchy && c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (b == null) continue;
                if (!wasLive && b.isActiveAndEnabled) SetLive(b, true);
                else if (wasLive && !b.isActiveAndEnabled) SetLive(b, false);
            }
        }

        internal static void SetLive(Behaviour b, bool live)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (live)
            {
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (!mb.enabled || !mb.go.activeInHierarchy) return;
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else
            {
                if (!mb.go.activeInHierarchy) mb.StopAllCoroutines();
                if (!mb.onEnableCalled) return;
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.go.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.isActiveAndEnabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
        }

        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var mb in g.GetComponentsInChildren<MonoBehaviour>().ToList())
                if (!mb.awoken && mb.go.activeInHierarchy) WakeComponent(mb);
        }

        internal static void QueueDestroy(Object o, float at) { destroyQueue.Add((o, at)); }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) if (!(c is Transform)) DestroyNow(c);
                g.transform.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform && !c.go.destroyed) { DestroyNow(c.go); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects.ToList())
                if (g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
            return list;
        }

        static void Each(string message)
        {
            foreach (var b in Live()) if (b.isActiveAndEnabled && b.started) Call(b, message);
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var b in Live()) if (b.isActiveAndEnabled) Call(b, message, arg, true);
        }

        internal static void RunFrame()
        {
            foreach (var b in Live()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            // Exactly one FixedUpdate and one physics step of Time.fixedDeltaTime run per frame.
            // Unity runs as many fixed steps as the elapsed time calls for, which can be zero or
            // several in one frame.
            Each("FixedUpdate");
            PhysicsWorld.Step(Time.fixedDeltaTime);
            PhysicsWorld.MouseMessages();
            Each("Update");
            RunInvokes();
            RunCoroutines(false);
            Each("LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time + 1e-4f).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
        }

        static void RunInvokes()
        {
            foreach (var b in Live())
            {
                foreach (var inv in b.invokes.ToList())
                {
                    if (inv.at > Time.time + 1e-4f || !b.invokes.Contains(inv)) continue;
                    b.invokes.Remove(inv);
                    if (inv.repeat > 0) b.invokes.Add((inv.method, inv.at + inv.repeat, inv.repeat));
                    Call(b, inv.method);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var g in objects.ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    foreach (var co in mb.coroutines.ToList())
                        if (!co.done && co.Ready(endOfFrame) && mb.go.activeInHierarchy) co.Step();
                }
            }
        }
    }
}
