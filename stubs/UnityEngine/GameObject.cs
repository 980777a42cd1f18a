// Part of the stand-in for the Unity engine: GameObject, its components and activation.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool active = true;
        internal bool isPrefab;
        internal string sceneName;   // the scene a root object belongs to; children follow their root

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            sceneName = SceneManagement.SceneManager.SceneForNewObjects;
            transformRef = new Transform { go = this };
            components.Add(transformRef);
            if (register) Host.objects.Add(this);
        }

        public Transform transform => transformRef;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only 0 to 31 and reports an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformRef; t != null; t = t.parentRef)
                    if (!t.go.active) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            Host.SyncHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            if (type == typeof(Transform)) return null;
            if (type == typeof(RectTransform))
            {
                if (transformRef is RectTransform r) return r;
                var rt = new RectTransform { go = this };
                transformRef.MoveStateTo(rt);
                components[0] = rt;
                transformRef = rt;
                return rt;
            }
            // As in Unity, components named by [RequireComponent] are added first when missing.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponentOfType(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Host.Register(c);
            Host.SyncComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        Component GetComponentOfType(Type t)
        {
            foreach (var c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transformRef; t != null; t = t.parentRef)
                if (t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        // Self first, then children depth first in child order.
        static bool Collect<T>(GameObject g, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) return false;
            foreach (var c in g.components)
                if (c is T t && !c.destroyed) { into.Add(t); if (firstOnly) return true; }
            foreach (var child in g.transformRef.children.ToArray())
                if (Collect(child.go, includeInactive, into, firstOnly) && firstOnly) return true;
            return false;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                for (var type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    MethodInfo found = null;
                    foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != methodName) continue;
                        var ps = m.GetParameters();
                        if (ps.Length == 0 || (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))) { found = m; break; }
                    }
                    if (found == null) continue;
                    received = true;
                    Host.Call(c, found, found.GetParameters().Length == 0 ? null : new[] { value });
                    break;
                }
            }
            if (!received) Host.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (var g in Host.objects.ToArray())
                {
                    if (g.destroyed || g.transformRef.parentRef != null || g.name != first || !g.activeInHierarchy) continue;
                    var t = slash < 0 ? g.transformRef : g.transformRef.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var g in Host.objects.ToArray())
                if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        /// <summary>
        /// A tag that no active object carries gives null here, even when that tag is undefined.
        /// Unity throws for a tag that is not in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Host.objects.ToArray())
                if (!g.destroyed && g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }
    }
}
