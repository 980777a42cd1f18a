// Part of the stand-in for the Unity engine: Resources, answering from what the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        // Host side: makes an asset loadable under a path such as "Sprites/High/a". A GameObject becomes a prefab.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) Host.MakePrefab(g);
            assets.RemoveAll(a => a.path == path);
            assets.Add((path, asset));
        }

        public static Object Load(string path)
        {
            foreach (var a in assets) if (a.path == path && a.asset) return a.asset;
            return null;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var list = new List<Object>();
            string folder = path.Trim('/');
            foreach (var a in assets)
            {
                int slash = a.path.LastIndexOf('/');
                string parent = slash < 0 ? "" : a.path.Substring(0, slash);
                if (parent != folder || !a.asset) continue;
                if (systemTypeInstance.IsInstanceOfType(a.asset)) list.Add(a.asset);
                else if (a.asset is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    foreach (var c in g.components) if (systemTypeInstance.IsInstanceOfType(c)) { list.Add(c); break; }
                }
            }
            return list.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = LoadAll(path, typeof(T));
            var result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
            return result;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it unloads assets that nothing references
        /// any more and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static void Clear() => assets.Clear();
    }
}
