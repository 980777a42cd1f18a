// Part of the stand-in for the Unity engine: Instantiate, copying a hierarchy the way Unity serializes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        // A position and rotation given are the clone's before it wakes, as Instantiate(original, position, rotation).
        internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original is GameObject g) return CloneHierarchy(g, out _, null, position, rotation);
            if (original is Component c)
            {
                CloneHierarchy(c.go, out var map, null, position, rotation);
                return (Object)map[c];
            }
            // An asset (ScriptableObject, Sprite, ...): a field-by-field copy.
            var map2 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = (Object)New(original.GetType());
            map2[original] = copy;
            CopyFields(original, copy, map2, false, typeof(Object));
            copy.destroyed = false; copy.destroyPending = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneHierarchy(GameObject original, out Dictionary<object, object> map, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var made = new List<GameObject>();
            var root = Build(original, null, map, pairs, made);
            root.name = original.name + "(Clone)";
            // A prefab root is kept inactive here only to stand for an asset, so its clone comes
            // out active. In Unity, a clone takes the original root's active state.
            root.active = original.isPrefab || original.active;
            root.transformRef.localPos = position ?? original.transformRef.position;
            root.transformRef.localRot = rotation ?? original.transformRef.rotation;
            // No ISerializationCallbackReceiver method runs during this copy, unlike Unity's
            // Instantiate, which calls OnBeforeSerialize on the original and OnAfterDeserialize on
            // the clone.
            foreach (var (from, to) in pairs)
            {
                bool user = from.GetType().Assembly != engine;
                CopyFields(from, to, map, user, user ? typeof(MonoBehaviour) : typeof(Component));
                if (from is Behaviour fb && to is Behaviour tb) tb.enabledFlag = fb.enabledFlag;
                if (from is RectTransform fr && to is RectTransform tr) { tr.sizeDelta = fr.sizeDelta; tr.pivot = fr.pivot; }
            }
            // Everything is copied before any Awake/OnEnable runs.
            foreach (var g in made) Host.objects.Add(g);
            foreach (var (_, to) in pairs) if (!(to is Transform)) Host.Register(to);
            Host.SyncHierarchy(root);
            return root;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map,
                                List<(Component, Component)> pairs, List<GameObject> made)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            g.active = src.active;
            made.Add(g);
            map[src] = g;
            if (src.transformRef is RectTransform) g.AddComponent(typeof(RectTransform));
            var t = g.transformRef;
            t.localPos = src.transformRef.localPos; t.localRot = src.transformRef.localRot; t.localScl = src.transformRef.localScl;
            if (parent != null) { t.parentRef = parent; parent.children.Add(t); }
            map[src.transformRef] = t;
            pairs.Add((src.transformRef, t));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);   // field initializers run
                copy.go = g;
                g.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transformRef.children) Build(child.go, t, map, pairs, made);
            return g;
        }

        // Copies the fields declared below 'stop'. Script classes copy only what Unity serializes.
        static void CopyFields(object from, object to, Dictionary<object, object> map, bool user, Type stop)
        {
            for (var type = from.GetType(); type != null && type != stop && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(Transform) || type == typeof(RectTransform)) return;
                foreach (var f in type.GetFields(Fields))
                {
                    if (f.IsLiteral) continue;
                    if (user && !Serialized(f)) continue;
                    var ft = f.FieldType;
                    if (typeof(Delegate).IsAssignableFrom(ft)) continue;   // listeners are not copied
                    if (typeof(UnityEvent).IsAssignableFrom(ft))
                    {
                        if (f.GetValue(to) == null && f.GetValue(from) != null) f.SetValue(to, Activator.CreateInstance(f.GetValue(from).GetType(), true));
                        continue;
                    }
                    if (user && !Copyable(ft)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, user));
                }
            }
        }

        /// <summary>
        /// Only public fields pass this test, so a non-public field marked [SerializeField] is left
        /// at its initializer in the clone. Unity copies such fields.
        /// </summary>
        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.IsPublic;

        // What Unity's serializer keeps for a script field (dictionaries, interfaces and plain classes it drops).
        static bool Copyable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Every struct counts as copyable here, but Unity's serializer keeps a script's own
            // struct type only when that struct is marked [Serializable].
            if (t.IsValueType) return true;
            if (t.IsGenericType || t.Assembly == typeof(object).Assembly) return false;
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool user)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) return mapped;
                if (!user && o is ScriptableObject so) return CloneAsset(so, map);
                return o;   // an asset or an object outside the copied hierarchy
            }
            if (t.IsValueType) return v;
            // A plain object reached through two fields stays shared in the clone here. Unity
            // serializes such fields by value, unless they are marked [SerializeReference], so
            // each field gets its own copy.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, user), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in list) nl.Add(CopyValue(e, map, user));
                return nl;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map, user)] = CopyValue(e.Value, map, user);
                return nd;
            }
            if (v is Delegate) return null;
            var copy = New(t);
            map[v] = copy;
            CopyFields(v, copy, map, user, typeof(object));
            return copy;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static ScriptableObject CloneAsset(ScriptableObject so, Dictionary<object, object> map)
        {
            var copy = (ScriptableObject)New(so.GetType());
            map[so] = copy;
            CopyFields(so, copy, map, false, typeof(Object));
            copy.name = so.name;
            return copy;
        }
    }
}
