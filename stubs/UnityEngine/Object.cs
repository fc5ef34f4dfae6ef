// Stand-in for Unity's UnityEngine.Object (engine not available here): names, destroyed == null, Find/Instantiate/Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is null ? destroyed : o is Object x && this == x;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        /// <summary>
        /// Unity always delays destruction to the end of the frame, but this stub destroys at once
        /// when Engine.depth is zero and otherwise queues the object in doomed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0f) Engine.delayed.Add((Time.timeAsDouble + t, obj));
            else if (Engine.depth > 0) { if (!Engine.doomed.Contains(obj)) Engine.doomed.Add(obj); }
            else Engine.DestroyNow(obj);
        }

        /// <summary>
        /// Unity only warns and does nothing for a child object, but this stub walks up to the root
        /// and marks that root instead.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null) return;
            while (!(g.transform.parent is null)) g = g.transform.parent.gameObject;
            g.ddol = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type type) => Engine.Found(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Found(typeof(T)).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var r = Instantiate(original, parent, false);
            var t = (r as GameObject)?.transform ?? (r as Component)?.transform;
            if (!(t is null)) { t.position = position; t.rotation = rotation; }
            return r;
        }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var g = original as GameObject ?? (original as Component)?.gameObject;
            if (g is null) { var o = (Object)original.MemberwiseClone(); o.destroyed = false; o.name = original.name + "(Clone)"; return (T)o; }
            var map = Engine.Clone(g, parent, worldPositionStays);
            return (T)map[original];
        }
    }
}
