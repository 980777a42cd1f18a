// Part of the stand-in for the Unity engine: scenes, loaded at the start of the next frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        /// <summary>
        /// A Scene here carries only a name, unlike Unity's, which also exposes a handle, build
        /// index, path and load state.
        /// </summary>
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        internal const string MainScene = "Main";
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
        static readonly List<string> loaded = new List<string> { MainScene };
        static string loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string SceneForNewObjects => loading ?? MainScene;

        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, mode));

        // Destroys the root objects of that scene now; true if the scene was loaded.
        public static bool UnloadScene(string sceneName)
        {
            bool was = loaded.Remove(sceneName);
            foreach (var g in Host.objects.ToArray())
                if (!g.destroyed && g.transformRef.parentRef == null && g.sceneName == sceneName)
                    Host.DestroyNow(g, true);
            return was;
        }

        internal static void ProcessPendingLoads()
        {
            if (pending.Count == 0) return;
            var todo = pending.ToArray();
            pending.Clear();
            foreach (var (name, mode) in todo)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var s in loaded.ToArray()) UnloadScene(s);
                    loaded.Clear();
                }
                if (!loaded.Contains(name)) loaded.Add(name);
                loading = name;
                try { sceneLoaded?.Invoke(new Scene(name), mode); }
                catch (System.Exception e) { Host.LogException(e); }
                finally { loading = null; }
                Host.SendLevelLoaded();
            }
        }

        internal static void ResetState()
        {
            pending.Clear();
            loaded.Clear();
            loaded.Add(MainScene);
            loading = null;
            sceneLoaded = null;
        }
    }
}
