// Part of the stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enableCalled; // lifecycle bookkeeping

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }
        internal virtual bool IsEnabled => true;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (go != null && !destroyed) Host.SyncComponent(this);
            }
        }
        internal override bool IsEnabled => enabledFlag;
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;                       // the enumerator it was started with
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int waitKind;                              // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
        internal int yieldFrame;
        internal float resumeAt;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Host.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            c.stack.Push(routine);
            Host.coroutines.Add(c);
            Host.Advance(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            foreach (var c in Host.coroutines.ToArray())
                if (c.owner == (object)this && c.routine == routine) Host.Finish(c);
        }


        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.PendingInvoke { owner = this, method = methodName, at = Time.time + time, frame = Host.Frame });
        }
    }
}
