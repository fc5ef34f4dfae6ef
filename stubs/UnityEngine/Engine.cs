// Stand-in for the Unity engine's player loop and object lifecycle (engine not available here): internal machinery behind Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(double at, Object obj)> delayed = new List<(double, Object)>();
        internal static readonly List<Component> pendingStart = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static List<Component> building;
        internal static Action pendingLoad;
        internal static int depth;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly object[] none = new object[0];

        internal static GameObject[] Live() => objects.Where(g => !g.destroyed && !g.IsAsset).ToArray();
        internal static IEnumerable<Object> Found(Type t) =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => new Object[] { g }.Concat(g.components)).Where(t.IsInstanceOfType);
        static List<Component> Tree(GameObject g) =>
            g.components.Concat(g.transform.children.SelectMany(c => Tree(c.go))).ToList();

        // ---- messages ----
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (cache.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argc);
            return cache[(type, name, argc)] = m;
        }
        internal static bool Send(object c, string name, object[] args = null)
        {
            args = args ?? none;
            var m = Method(c.GetType(), name, args.Length);
            if (m == null && args.Length == 1) { m = Method(c.GetType(), name, 0); args = none; }
            if (m == null) return false;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        // ---- lifecycle ----
        static bool Live(Component c) => !c.destroyed && !c.dying && !c.pending && c.go.activeInHierarchy && !c.go.IsAsset;
        static void Awaken(Component c)
        {
            if (c.awoken || !Live(c)) return;
            c.awoken = true;
            Send(c, "Awake");
        }
        internal static void Enable(Component c)
        {
            bool on = c.awoken && Live(c) && (!(c is Behaviour b) || b.enabled);
            if (on == c.on) return;
            c.on = on;
            if (on) { if (!c.started) pendingStart.Add(c); Send(c, "OnEnable"); return; }
            Send(c, "OnDisable");
            if (c.dying || !c.go.activeInHierarchy) StopCoroutines(c);
        }
        internal static void Activate(List<Component> list)
        {
            // While a Build is running, components are only queued and marked pending, and Awake
            // and OnEnable come after the outermost builder returns; Unity's AddComponent on an
            // active object calls them at once.
            if (building != null) { foreach (var c in list) c.pending = true; building.AddRange(list); return; }
            foreach (var c in list) Awaken(c);
            foreach (var c in list) Enable(c);
        }
        internal static void Refresh(GameObject g) { if (!g.destroyed) Activate(Tree(g).Where(c => !c.pending).ToList()); }

        internal static void Build(Action builder)
        {
            var prev = building;
            var mine = building = new List<Component>();
            depth++;
            try
            {
                try { builder(); } finally { building = prev; }
                // A nested Build hands its components to the enclosing one, so only the outermost
                // Build activates.
                if (prev != null) { prev.AddRange(mine); return; }
                foreach (var c in mine) c.pending = false;
                Activate(mine);
            }
            finally { depth--; Flush(); }
        }

        internal static void Run(Action a)
        {
            depth++;
            try { a(); } finally { depth--; Flush(); }
        }
        internal static void Flush()
        {
            // Destruction and queued loads wait until depth is back to 0, so anything put in
            // doomed during a Frame is destroyed only after OnGUI and Input.EndFrame; a load
            // queued while destroying runs once doomed is empty.
            if (depth > 0) return;
            depth++;
            try
            {
                while (doomed.Count > 0 || pendingLoad != null)
                {
                    if (doomed.Count > 0) { var d = doomed.ToArray(); doomed.Clear(); foreach (var o in d) DestroyNow(o); continue; }
                    var l = pendingLoad; pendingLoad = null; l();
                }
            }
            finally { depth--; }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            var g = o as GameObject;
            var comps = g is null ? (o is Component k ? new List<Component> { k } : null) : Tree(g);
            if (comps == null) { o.destroyed = true; return; }
            foreach (var c in comps) c.dying = true;
            foreach (var c in comps) Enable(c);
            foreach (var c in comps) if (c.awoken) Send(c, "OnDestroy");
            foreach (var c in comps)
            {
                c.destroyed = true;
                StopCoroutines(c);
                if (g is null) c.go.components.Remove(c);
                else { c.go.destroyed = true; objects.Remove(c.go); }
            }
            g?.transform.Link(null);
        }

        // ---- frame ----
        internal static void Frame()
        {
            depth++;
            try
            {
                Time.Advance();
                Host.RaiseFrame();
                while (pendingStart.Count > 0)
                {
                    var list = pendingStart.ToArray();
                    pendingStart.Clear();
                    foreach (var c in list) if (c.on && !c.started) { c.started = true; Send(c, "Start"); }
                }
                // Only Update and OnGUI are sent: no FixedUpdate or LateUpdate as in Unity, and
                // OnGUI runs once per frame rather than once per GUI event.
                Each("Update");
                Unity.Entities.ComponentSystem.Tick();
                // Coroutines resume after Update and the entity systems' Tick, so a yield null in
                // Start or Update continues in the next frame's pass.
                RunCoroutines();
                foreach (var d in delayed.Where(d => d.at <= Time.timeAsDouble).ToArray()) { delayed.Remove(d); Object.Destroy(d.obj); }
                Each("OnGUI");
                Input.EndFrame();
            }
            finally { depth--; }
            Flush();
        }
        static void Each(string message)
        {
            foreach (var c in Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
                if (c.on && c.started && Method(c.GetType(), message, 0) != null) Send(c, message);
        }
        internal static void SendToAll(string message, object[] args)
        {
            foreach (var c in Live().SelectMany(g => g.components).ToArray()) if (c.on) Send(c, message, args);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c.done ? null : c;
        }
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { c.done = true; Debug.LogException(e); return; }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                // The 1e-6 slack keeps float rounding in the summed frame times from pushing a
                // wait one frame late.
                if (y is WaitForSeconds w) c.until = Time.timeAsDouble + w.seconds - 1e-6;
                return;
            }
        }
        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= c.until;
                case Coroutine k: return k.done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, null included, waits exactly one frame; custom yield
                // instructions never reach here because Advance pushes them as IEnumerator and
                // polls their MoveNext.
                default: return Time.frameCount > c.frame;
            }
        }
        static void RunCoroutines()
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || c.owner.dying || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                try { ready = Ready(c); } catch (Exception e) { Debug.LogException(e); c.done = true; continue; }
                if (ready) Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }
        internal static void StopCoroutines(Component owner)
        {
            foreach (var c in routines) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        // ---- serialization (defaults on AddComponent, field copy on Instantiate) ----
        static bool Stub(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static bool Sys(Type t) => t.Namespace != null && t.Namespace.StartsWith("System");
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool Ser(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsArray && Ser(t.GetElementType()) || IsList(t) && Ser(t.GetGenericArguments()[0])
            || t.IsClass && !t.IsAbstract && !Sys(t) && !typeof(Delegate).IsAssignableFrom(t) && (Stub(t) || t.IsDefined(typeof(SerializableAttribute), false));
        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (var t = type; t != null && !Sys(t); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsNotSerialized && !f.IsLiteral && (all && Stub(t) || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Ser(f.FieldType)))
                        yield return f;
        }
        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }
        internal static void Defaults(object obj, int level)
        {
            // Nested plain objects get defaults only down to level 7, fewer than Unity's
            // serialization depth limit of 10.
            if (level > 7) return;
            foreach (var f in Fields(obj.GetType(), false))
            {
                var t = f.FieldType;
                var v = f.GetValue(obj);
                if (v != null) { if (t.IsClass && !(v is Object) && !(v is string) && !(v is IEnumerable)) Defaults(v, level + 1); continue; }
                try
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (!typeof(Object).IsAssignableFrom(t)) { v = New(t); Defaults(v, level + 1); }
                    f.SetValue(obj, v);
                }
                catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        internal static Dictionary<object, object> Clone(GameObject src, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject Make(GameObject s, Transform p)
            {
                var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, activeField = s.activeField };
                if (s.transform is RectTransform) g.ToRect();
                map[s] = g;
                g.transform.Link(p);
                foreach (var c in s.components)
                {
                    var n = c is Transform ? g.transform : (Component)New(c.GetType());
                    if (!(c is Transform)) { n.go = g; g.components.Add(n); }
                    map[c] = n;
                    pairs.Add((c, n));
                }
                foreach (var ch in s.transform.children.ToArray()) Make(ch.go, g.transform);
                return g;
            }
            var root = Make(src, null);
            foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
            root.name = src.name + "(Clone)";
            var pos = src.transform.position;
            root.transform.Link(parent);
            if (worldPositionStays) root.transform.position = pos;
            Activate(pairs.Select(x => x.to).Where(c => !(c is Transform)).ToList());
            return map;
        }
        static void CopyFields(object from, object to, Dictionary<object, object> map, int level)
        {
            foreach (var f in Fields(from.GetType(), true)) f.SetValue(to, Copy(f.GetValue(from), map, level));
        }
        static object Copy(object v, Dictionary<object, object> map, int level)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || level > 10) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, level + 1), i);
                return r;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(Copy(x, map, level + 1));
                return l;
            }
            if (Sys(t) || !Stub(t) && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var n = New(t);
            CopyFields(v, n, map, level + 1);
            return n;
        }

        internal static void Reset()
        {
            building = null;
            depth = 0;
            pendingLoad = null;
            doomed.Clear();
            foreach (var g in objects.Where(g => g.transform.parent is null).ToArray()) Run(() => DestroyNow(g));
            objects.Clear(); doomed.Clear(); delayed.Clear(); pendingStart.Clear(); routines.Clear();
            pendingLoad = null;
        }
    }
}
