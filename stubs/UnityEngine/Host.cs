// Stand-in for the Unity player itself (engine not available here): the host steps frames, builds scenes and plays input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 0.02f;
        public static event Action Frame;
        public static bool QuitRequested { get; private set; }
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void Reset()
        {
            Engine.Reset();
            Application.ResetLog();
            UnityEngine.SceneManagement.SceneManager.Reset();
            Unity.Entities.ComponentSystem.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Time.Reset();
            Resources.cache.Clear();
            GUI.Labels.Clear();
            QuitRequested = false;
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
        public static void StepSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Engine.Frame(); }
            return condition();
        }

        internal static void RaiseFrame()
        {
            if (Frame != null) foreach (Action h in Frame.GetInvocationList()) Guard(h);
        }
        public static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static void Build(Action builder) => Engine.Build(builder);
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        /// <summary>
        /// Sends OnMouseUpAsButton without any collider, hit test or prior OnMouseDown. Unity needs
        /// a collider under the pointer.
        /// </summary>
        public static void Tap(GameObject go) => Engine.Run(() => { if (go && go.activeInHierarchy) foreach (var c in go.components.ToArray()) Engine.Send(c, "OnMouseUpAsButton"); });
        public static void SendToAll(string message, params object[] args) => Engine.Run(() => Engine.SendToAll(message, args));
        /// <summary>
        /// Only sets a flag and broadcasts OnApplicationQuit. Frames keep running, and nothing is
        /// disabled or destroyed as on a Unity quit.
        /// </summary>
        public static void Quit() { QuitRequested = true; SendToAll("OnApplicationQuit"); }

        static (Type type, object target) Of(object target) => target is Type t ? (t, null) : (target.GetType(), target);
        static MemberInfo Member(Type type, string member)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = (MemberInfo)t.GetField(member, Any) ?? t.GetProperty(member, Any);
                if (m != null) return m;
            }
            throw new MissingMemberException(type.FullName, member);
        }
        public static void Set(object target, string member, object value)
        {
            var (type, obj) = Of(target);
            var m = Member(type, member);
            if (m is FieldInfo f) f.SetValue(obj, To(value, f.FieldType));
            else if (((PropertyInfo)m).CanWrite) { var p = (PropertyInfo)m; p.SetValue(obj, To(value, p.PropertyType)); }
            else Set(target, "<" + member + ">k__BackingField", value);
        }
        public static T Get<T>(object target, string member)
        {
            var (type, obj) = Of(target);
            var m = Member(type, member);
            return (T)(m is FieldInfo f ? f.GetValue(obj) : ((PropertyInfo)m).GetValue(obj));
        }
        public static object Call(object target, string method, params object[] args)
        {
            var (type, obj) = Of(target);
            args = args ?? new object[] { null };
            MethodInfo mi = null;
            for (var t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(Any).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length
                    && x.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
            if (mi == null) throw new MissingMethodException(type.FullName, method);
            object r = null;
            Engine.Run(() =>
            {
                try { r = mi.Invoke(obj, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            });
            return r;
        }

        static object To(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (v is IList l && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var a = Array.CreateInstance(et, l.Count);
                for (int i = 0; i < l.Count; i++) a.SetValue(To(l[i], et), i);
                return t.IsArray ? a : Activator.CreateInstance(t, a);
            }
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, v);
            return Convert.ChangeType(v, Nullable.GetUnderlyingType(t) ?? t);
        }
    }
}
