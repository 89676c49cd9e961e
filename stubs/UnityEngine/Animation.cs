// Stand-in for UnityEngine's Animator, Animation and StateMachineBehaviour: animator controllers are data
// (.controller files under Resources): states with a length, a next state, int/bool parameter conditions, the
// StateMachineBehaviours on each state with their field values, and animation events. Play leaves the old state
// (OnStateExit) and enters the new one (OnStateEnter); OnStateUpdate runs each frame.
//
// .controller format, one item a line:
//   param NAME int|bool VALUE            a parameter and its start value
//   state NAME length=S [next=NAME] [loop=true] [default=true]   (NAME may hold spaces: "state Get hit length=1")
//     behaviour TYPE(field=value, ...)   a StateMachineBehaviour on the state above (view value syntax)
//     event TIME METHOD [ARG]            calls METHOD on the animator's object when TIME seconds have played
//     to NAME when PARAM=VALUE           leaves for NAME once the parameter has that value
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.Experimental.Director
{
    public class AnimatorControllerPlayable { }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// NavMeshAgent has no members here, so nothing moves agents; Unity's steers its object over a
    /// baked navigation mesh.
    /// </summary>
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine
{
    using UnityEngine.Experimental.Director;

    public class RuntimeAnimatorController : Object { }

    internal class AnimatorController : RuntimeAnimatorController
    {
        internal class Transition { public string to, param; public int value; }
        internal class AnimEvent { public float time; public string method, arg; }
        internal class State
        {
            public string name, next;
            public float length = 1;
            public bool loop;
            public readonly List<KeyValuePair<Type, List<KeyValuePair<string, string>>>> behaviours = new List<KeyValuePair<Type, List<KeyValuePair<string, string>>>>();
            public readonly List<AnimEvent> events = new List<AnimEvent>();
            public readonly List<Transition> transitions = new List<Transition>();
        }
        internal readonly List<State> states = new List<State>();
        internal readonly Dictionary<string, int> parameters = new Dictionary<string, int>();
        internal string defaultState;

        internal static AnimatorController Load(string file, string name)
        {
            var c = new AnimatorController { name = name };
            State cur = null;
            foreach (var raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                switch (w[0])
                {
                    case "param":
                        c.parameters[w[1]] = w[2] == "bool" ? (w[3] == "true" ? 1 : 0) : int.Parse(w[3]);
                        break;
                    case "state":
                        cur = new State { name = string.Join(" ", w.Skip(1).TakeWhile(x => !x.Contains('='))) };
                        foreach (var kv in w.Skip(1).Where(x => x.Contains('=')).Select(x => x.Split('=')))
                        {
                            if (kv[0] == "length") cur.length = float.Parse(kv[1], CultureInfo.InvariantCulture);
                            if (kv[0] == "next") cur.next = kv[1];
                            if (kv[0] == "loop") cur.loop = kv[1] == "true";
                            if (kv[0] == "default" && kv[1] == "true") c.defaultState = cur.name;
                        }
                        if (c.defaultState == null) c.defaultState = cur.name;
                        c.states.Add(cur);
                        break;
                    case "behaviour":
                        string rest = line.Substring(9).Trim();
                        int p = rest.IndexOf('(');
                        var fields = new List<KeyValuePair<string, string>>();
                        if (p > 0)
                            foreach (var kv in ViewLoader.SplitTop(rest.Substring(p + 1, rest.LastIndexOf(')') - p - 1), ','))
                            {
                                int eq = kv.IndexOf('=');
                                if (eq > 0) fields.Add(new KeyValuePair<string, string>(kv.Substring(0, eq).Trim(), kv.Substring(eq + 1).Trim()));
                            }
                        cur.behaviours.Add(new KeyValuePair<Type, List<KeyValuePair<string, string>>>(ViewLoader.FindType(p > 0 ? rest.Substring(0, p) : rest), fields));
                        break;
                    case "event":
                        cur.events.Add(new AnimEvent { time = float.Parse(w[1], CultureInfo.InvariantCulture), method = w[2], arg = w.Length > 3 ? w[3] : null });
                        break;
                    case "to":
                        var cond = w[3].Split('=');
                        cur.transitions.Add(new Transition { to = w[1], param = cond[0], value = cond[1] == "true" ? 1 : cond[1] == "false" ? 0 : int.Parse(cond[1]) });
                        break;
                }
            }
            return c;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        /// <summary>
        /// Unity's shortNameHash is Animator.StringToHash of the name; string.GetHashCode yields
        /// different numbers, so hashes written as constants from Unity will not match.
        /// </summary>
        public int shortNameHash { get { return stateName == null ? 0 : stateName.GetHashCode(); } }
        public bool IsName(string name) { return stateName == name || "Base Layer." + stateName == name; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> live = new List<Animator>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        readonly Dictionary<string, int> values = new Dictionary<string, int>();
        readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        AnimatorController.State state;
        float stateTime;
        bool entered;

        AnimatorController Controller { get { return runtimeAnimatorController as AnimatorController; } }

        // An Animator is no MonoBehaviour, so the engine calls no Awake on it: it joins the ticked list when made.
        public Animator()
        {
            live.Add(this);
        }

        /// <summary>The engine's frame: every live animator plays on.</summary>
        internal static void TickAll(float dt)
        {
            live.RemoveAll(a => a.destroyed);
            foreach (var a in live.ToArray()) a.Tick(dt);
        }

        void OnEnable()
        {
            if (Controller == null || entered) return;
            entered = true;
            foreach (var kv in Controller.parameters) if (!values.ContainsKey(kv.Key)) values[kv.Key] = kv.Value;
            Enter(Controller.defaultState);
        }

        List<StateMachineBehaviour> BehavioursOf(AnimatorController.State s)
        {
            List<StateMachineBehaviour> list;
            if (behaviours.TryGetValue(s.name, out list)) return list;
            list = new List<StateMachineBehaviour>();
            foreach (var b in s.behaviours)
            {
                var smb = (StateMachineBehaviour)ScriptableObject.CreateInstance(b.Key);
                foreach (var f in b.Value) ViewLoader.SetMember(smb, f.Key, f.Value, null);
                list.Add(smb);
            }
            behaviours[s.name] = list;
            return list;
        }

        AnimatorStateInfo Info()
        {
            return state == null ? new AnimatorStateInfo()
                : new AnimatorStateInfo { stateName = state.name, length = state.length, loop = state.loop, normalizedTime = state.length > 0 ? stateTime / state.length : 1 };
        }

        void Enter(string name)
        {
            var c = Controller;
            if (c == null) return;
            var next = c.states.FirstOrDefault(s => s.name == name);
            if (next == null) { Debug.LogWarning("Animator.GotoState: State could not be found: " + name); return; }
            if (state != null)
            {
                var info = Info();
                foreach (var b in BehavioursOf(state))
                {
                    var bb = b;
                    Engine.Safe(() => { bb.OnStateExit(this, info, 0); bb.OnStateExit(this, info, 0, null); }, this);
                }
            }
            state = next;
            stateTime = 0;
            var ni = Info();
            foreach (var b in BehavioursOf(state)) { var bb = b; Engine.Safe(() => bb.OnStateEnter(this, ni, 0), this); }
        }

        void Tick(float dt)
        {
            if (destroyed || !isActiveAndEnabled || state == null) return;
            var s = state;
            float before = stateTime;
            stateTime += dt * speed;
            foreach (var e in s.events.Where(e => e.time >= before && e.time < stateTime || (before == 0 && e.time == 0)).ToList())
                gameObject.SendMessage(e.method, e.arg);
            if (state != s) return;
            var info = Info();
            foreach (var b in BehavioursOf(s)) { var bb = b; Engine.Safe(() => bb.OnStateUpdate(this, info, 0), this); }
            if (state != s) return;
            foreach (var t in s.transitions)
            {
                int v;
                // A matching parameter switches state at once, in this frame; Unity's transitions
                // can wait for an exit time and blend over a duration.
                if (values.TryGetValue(t.param, out v) && v == t.value) { Enter(t.to); return; }
            }
            if (stateTime >= s.length)
            {
                if (s.next != null) Enter(s.next);
                else if (s.loop) stateTime -= s.length;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, 0); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0); }
        /// <summary>
        /// layer and normalizedTime are ignored and the state always starts from time 0, whereas
        /// Unity starts it at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (Controller == null) return;
            if (!entered) OnEnable();
            Enter(stateName);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return Info(); }
        /// <summary>
        /// A missing parameter reads 0 silently here; Unity also returns 0 but logs a warning that
        /// the parameter does not exist.
        /// </summary>
        public int GetInteger(string name) { int v; return values.TryGetValue(name, out v) ? v : 0; }
        /// <summary>
        /// Unknown names are stored here and can later fire transitions; Unity warns and ignores
        /// them.
        /// </summary>
        public void SetInteger(string name, int value) { values[name] = value; }
        public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }
        /// <summary>
        /// The float is cut to an int (0.9 gives 0), unlike Unity, which keeps the float value.
        /// </summary>
        public void SetFloat(string name, float value) { values[name] = (int)value; }
    }

    public class AnimationClip : Object { public float length = 1; }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
        public float time;
        public float length = 1;
    }

    /// <summary>The legacy Animation component: plays named clips, which only keep their speed and time here.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string playing;
        /// <summary>
        /// Play always succeeds, making a state for any name; Unity returns false when no clip has
        /// that name.
        /// </summary>
        public bool Play(string name) { this[name].time = 0; playing = name; return true; }
        /// <summary>
        /// Nothing starts here; Unity plays the default clip.
        /// </summary>
        public bool Play() { return true; }
        public void Stop() { playing = null; }
        public bool isPlaying { get { return playing != null; } }
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // A missing name makes a new state instead of giving null as Unity does.
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
    }
}
