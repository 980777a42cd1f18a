// Part of the stand-in for the Unity engine: frame stepping, lifecycle dispatch, Time and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Application
    {
        /// <summary>
        /// This stub always gives false, as a player build does, while Unity gives true when
        /// running inside the editor.
        /// </summary>
        public static bool isEditor => false;
    }

    public static class Host
    {
        public static List<string> Errors = new List<string>();
        public static int Frame { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();   // all but Transforms, in creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;

        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float at; public int frame; }

        // ---- frames ----
        public static void Step(float deltaTime)
        {
            Frame++;
            SceneManager.ProcessPendingLoads();                          // (1)
            Time.deltaTime = deltaTime * Time.timeScale;                 // (2)
            Time.unscaledDeltaTime = deltaTime;
            Time.time += Time.deltaTime;
            fixedAccumulator += Time.deltaTime;                          // (3)
            // The fixed-step catch-up has no cap here, so one large deltaTime runs many
            // FixedUpdate passes. Unity limits the catch-up through Time.maximumDeltaTime.
            if (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                RunStarts();   // Start also comes before a behaviour's first FixedUpdate
                float dt = Time.deltaTime;
                // Only deltaTime is swapped during the fixed passes, so Time.time keeps the
                // frame's value. Inside FixedUpdate, Unity reports Time.time as fixedTime.
                Time.deltaTime = Time.fixedDeltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    RunPass("FixedUpdate");
                }
                Time.deltaTime = dt;
            }
            RunStarts();                                                 // (4)
            RunPass("Update");
            ResumeCoroutines(false);                                     // (5)
            FireInvokes();
            RunPass("LateUpdate");                                       // (6)
            ResumeCoroutines(true);                                      // (7)
            ProcessDestroys();                                           // (8)
            Input.EndFrame();                                            // (9)
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) MarkDestroyed(g);
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            Errors.Clear();
            SceneManager.ResetState();
            Resources.Clear();
            Time.time = 0f; Time.deltaTime = 0f; Time.unscaledDeltaTime = 0f; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
            fixedAccumulator = 0f;
            Frame = 0;
            Input.Reset();
            Debug.ClearLogs();
        }

        // A prefab is a hierarchy under an inactive root that belongs to no scene; its clones come out active.
        public static GameObject MakePrefab(GameObject root)
        {
            root.isPrefab = true;
            root.sceneName = null;
            root.SetActive(false);
            return root;
        }

        // ---- passes ----
        static bool Live(Component c) => !c.destroyed && c.go != null && c.IsEnabled && c.go.activeInHierarchy;

        static void RunStarts()
        {
            foreach (var c in components.ToArray())
                if (!c.started && Live(c)) { c.started = true; Send(c, "Start"); }
        }

        static void RunPass(string message)
        {
            foreach (var c in components.ToArray())
                if (c.started && Live(c)) Send(c, message);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (endOfFrame) { if (c.waitKind == 2) Advance(c); continue; }
                if (c.waitKind == 0 && Frame > c.yieldFrame) Advance(c);
                else if (c.waitKind == 1 && Frame > c.yieldFrame && Time.time >= c.resumeAt) Advance(c);
            }
        }

        static void FireInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Frame <= inv.frame || Time.time < inv.at) continue;
                invokes.Remove(inv);
                var m = FindMessage(inv.owner.GetType(), inv.method);
                if (m == null) LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.owner, m, null);
            }
        }

        // ---- coroutines ----
        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                c.yieldFrame = Frame;
                switch (top.Current)
                {
                    case WaitForSeconds w: c.waitKind = 1; c.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: c.waitKind = 2; return;
                    case Coroutine other:
                        if (other.done) continue;
                        c.waitKind = 3; other.waiters.Add(c); return;
                    case IEnumerator nested: c.stack.Push(nested); continue;   // runs as a sub-coroutine
                    // Any other yielded value, a WaitForFixedUpdate included, waits one frame
                    // here. Unity resumes after WaitForFixedUpdate only once the next FixedUpdate
                    // pass has run.
                    default: c.waitKind = 0; return;                            // null or anything else: next frame
                }
            }
        }

        internal static void Finish(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            coroutines.Remove(c);
            foreach (var w in c.waiters.ToArray())
                if (!w.done && w.waitKind == 3) Advance(w);
            c.waiters.Clear();
        }

        internal static void StopCoroutinesOf(MonoBehaviour mb)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)mb) Finish(c);
        }

        // ---- lifecycle ----
        internal static void Register(Component c) => components.Add(c);

        // Brings one component's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void SyncComponent(Component c)
        {
            if (c.destroyed || c.go == null || c is Transform) return;
            if (!c.awoken && c.go.activeInHierarchy) { c.awoken = true; Send(c, "Awake"); }
            if (c.destroyed) return;
            bool want = c.go.activeInHierarchy && c.IsEnabled;
            if (want && !c.enableCalled) { c.enableCalled = true; Send(c, "OnEnable"); }
            else if (!want && c.enableCalled) { c.enableCalled = false; Send(c, "OnDisable"); }
            if (!c.go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutinesOf(mb);
        }

        internal static void SyncHierarchy(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray()) SyncComponent(c);
            foreach (var child in g.transformRef.children.ToArray()) SyncHierarchy(child.go);
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (name == "OnLevelWasLoaded" && ps.Length == 1 && ps[0].ParameterType == typeof(int))) { found = m; break; }
                }
            messageCache[(type, name)] = found;
            return found;
        }

        internal static void Send(Component c, string message, int level = 0)
        {
            var m = FindMessage(c.GetType(), message);
            if (m == null) return;
            var result = Call(c, m, m.GetParameters().Length == 0 ? null : new object[] { level });
            // Every message method that returns an IEnumerator is started as a coroutine here.
            // Unity allows this for Start but rejects Awake, Update, LateUpdate and FixedUpdate as
            // coroutines with a script error.
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);   // IEnumerator Start()
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e);
            Errors.Add(e.GetType().Name + ": " + e.Message);
        }

        internal static void LogError(string message)
        {
            Console.Error.WriteLine(message);
            Errors.Add(message);
        }

        internal static void SendLevelLoaded()
        {
            foreach (var c in components.ToArray())
                if (Live(c)) Send(c, "OnLevelWasLoaded");
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is Transform) { LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (t <= 0f) obj.destroyPending = true;
            destroyQueue.Add((obj, t <= 0f ? float.NegativeInfinity : Time.time + t));
        }

        static void ProcessDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.at > Time.time) continue;
                destroyQueue.Remove(entry);
                if (!entry.obj.destroyed) DestroyNow(entry.obj, true);
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Collect(g, all);
                if (callbacks)
                    foreach (var x in all)
                        foreach (var c in x.components.ToArray()) Teardown(c);
                var p = g.transformRef.parentRef;
                if (p != null) p.children.Remove(g.transformRef);
                foreach (var x in all) MarkDestroyed(x);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { LogError("Destroying the transform component is not permitted."); return; }
                if (callbacks) Teardown(c);
                c.go?.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
            }
            else obj.destroyed = true;
        }

        static void Teardown(Component c)
        {
            if (c.destroyed) return;
            if (c.enableCalled) { c.enableCalled = false; Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var c in g.transformRef.children.ToArray()) Collect(c.go, into);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
            }
        }

        // ---- queries ----
        internal static IEnumerable<Object> FindActive(Type type)
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                // A query for Object, or for another base type of GameObject, yields each
                // GameObject and skips its components. Unity's search for Object also returns
                // components and loaded assets.
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return g; continue; }
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
