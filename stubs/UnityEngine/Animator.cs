// Stand-in for Unity's Animator: parameters, Play, speed, and a small state table the host gives
// (AddState / AddTransition) in place of the controller asset.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName, stateTag;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) { return stateName == name; }
        public bool IsTag(string tag) { return stateTag == tag; }
    }

    public class Animator : Behaviour
    {
        class Transition { public string from, to, parameter; public float after; }
        readonly List<string[]> states = new List<string[]>();
        readonly List<Transition> transitions = new List<Transition>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string current = "";
        float inState;

        public float speed { get; set; } = 1f;

        // Host: the state table. The first state added is the start state; "Any" as from matches every state.
        public void AddState(string name, string tag = null)
        {
            states.Add(new[] { name, tag });
            if (states.Count == 1) { current = name; inState = 0; }
        }
        public void AddTransition(string from, string to, string parameter) { transitions.Add(new Transition { from = from, to = to, parameter = parameter }); }
        public void AddTransition(string from, string to, float afterSeconds) { transitions.Add(new Transition { from = from, to = to, after = afterSeconds }); }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        /// <summary>
        /// Any name is accepted, even one never added as a state; Unity logs a warning and keeps
        /// the current state instead.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { current = stateName; inState = normalizedTime; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = states.Find(x => x[0] == current);
            return new AnimatorStateInfo { stateName = current, stateTag = s?[1], length = 1f, normalizedTime = inState };
        }

        internal void Tick(float dt)
        {
            if (!enabled) return;
            inState += dt * speed;
            foreach (var t in transitions)
            {
                // An Any transition never re-enters the current state, which Unity's Any State
                // allows by default. The switch is instant, with no blending.
                if (t.from != current && (t.from != "Any" || t.to == current)) continue;
                if (t.parameter == null ? inState < t.after : !(bools.TryGetValue(t.parameter, out var b) && b) && !triggers.Remove(t.parameter)) continue;
                current = t.to; inState = 0;
                return;
            }
        }
    }
}
