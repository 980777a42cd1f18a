// Part of the stand-in for the Unity engine: Animator parameters and state machine behaviours, legacy Animation.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// Unity calls this when a state is entered; this stub's Animator enters no states, so it
        /// runs only when called directly.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Keeps parameters and the behaviours the host attaches; it plays no states.
    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
        List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        Dictionary<int, int> ints = new Dictionary<int, int>();
        Dictionary<int, bool> triggers = new Dictionary<int, bool>();

        // FNV-1a over the UTF-8 bytes: stable across runs.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) { h ^= b; h *= 16777619; }
            return unchecked((int)h);
        }

        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        /// <summary>
        /// Here a trigger stays set until ResetTrigger; in Unity a transition that uses it also
        /// clears it.
        /// </summary>
        public void SetTrigger(string name) { triggers[StringToHash(name)] = true; }
        public void SetTrigger(int id) { triggers[id] = true; }
        public void ResetTrigger(int id) { triggers.Remove(id); }

        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out var v) ? v : 0;
        public bool GetTrigger(string name) => GetTrigger(StringToHash(name));
        public bool GetTrigger(int id) => triggers.ContainsKey(id);

        public void AddBehaviour(StateMachineBehaviour behaviour) { behaviours.Add(behaviour); }
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (var b in behaviours) if (b is T t) return t;
            return null;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var found = new List<T>();
            foreach (var b in behaviours) if (b is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public class AnimationClip : Object
    {
        public AnimationClip(string name) { this.name = name; }
    }

    // Legacy Animation: records what was asked to play.
    public class Animation : Behaviour
    {
        public bool playAutomatically = true;
        public string lastPlayed;
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
        /// <summary>
        /// Only records the name; unlike Unity, no clip actually plays.
        /// </summary>
        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation))
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            lastPlayed = animation;
            return true;
        }
    }
}
