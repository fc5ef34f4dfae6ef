// Stand-in for Unity's UnityEngine.GameObject (engine not available here): components, activity, lookup by name/tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeField = true, asset, ddol;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new Transform { go = this };
            this.components.Add(m_transform);
            Engine.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeField;
        public bool activeInHierarchy => !destroyed && activeField && (m_transform.parent is null || m_transform.parent.go.activeInHierarchy);
        internal bool IsAsset => asset || !(m_transform.parent is null) && m_transform.parent.go.IsAsset;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_transform;
            if (type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI" || Attribute.GetCustomAttributes(type, typeof(RequireComponent), true)
                    .Any(a => ((RequireComponent)a).m_Type0 == typeof(RectTransform) || ((RequireComponent)a).m_Type1 == typeof(RectTransform)))
                ToRect();
            if (type == typeof(RectTransform)) return m_transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Defaults(c, 0);
            Engine.Activate(new List<Component> { c });
            return c;
        }

        internal void ToRect()
        {
            if (m_transform is RectTransform) return;
            var old = m_transform;
            var rt = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, parentT = old.parentT, children = old.children };
            if (!(old.parentT is null)) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            foreach (var ch in rt.children) ch.parentT = rt;
            components[components.IndexOf(old)] = rt;
            m_transform = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                r.AddRange(g.components.OfType<T>());
                foreach (var ch in g.m_transform.children) Walk(ch.go);
            }
            Walk(this);
            return r.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            // Unlike Unity, which by default skips components on inactive objects, this stub
            // returns the first match on self or any ancestor, whether active or not.
            for (var t = m_transform; !(t is null); t = t.parentT) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            var args = value == null ? new object[0] : new[] { value };
            bool any = false;
            foreach (var c in components.ToArray()) any |= Engine.Send(c, methodName, args);
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Unlike Unity, which also accepts a slash-separated hierarchy path, this stub matches
        /// only an active object's exact name.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array here, or null through FindWithTag, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }
}
