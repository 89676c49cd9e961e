// The engine's player loop (what Unity itself does between the scripts): registered scenes, frames of 1/60 s,
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy, coroutines, Invoke, Destroy at frame end and scene
// loads. The host (host/) drives it; nothing of the game calls it directly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneDef { public int index; public string name; public Action build; }
        class InvokeItem { public MonoBehaviour owner; public string method; public float at; }
        class DestroyItem { public Object obj; public float at; }

        static readonly List<SceneDef> scenes = new List<SceneDef>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeItem> invokes = new List<InvokeItem>();
        static readonly List<DestroyItem> destroys = new List<DestroyItem>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static SceneDef pendingScene;
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        /// <summary>Where Debug output goes (the host prints it).</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Called once a frame after LateUpdate with (deltaTime, unscaledDeltaTime): the host's tweens.</summary>
        public static event Action<float, float> LateFrame;

        public static int CurrentSceneIndex { get; private set; } = -1;
        public static string CurrentSceneName { get; private set; } = "";

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes.RemoveAll(s => s.index == buildIndex || s.name == name);
            scenes.Add(new SceneDef { index = buildIndex, name = name, build = build });
        }

        /// <summary>Loads a scene at once (the first scene of a run, or a test's start): a fresh start, so loads,
        /// coroutines and Invokes still pending from before (on objects kept across scenes) are dropped.</summary>
        public static void LoadSceneNow(int index)
        {
            loading.Clear();
            pendingScene = null;
            coroutines.Clear();
            invokes.Clear();
            SwitchScene(scenes.First(s => s.index == index));
        }

        public static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

        // ---------------------------------------------------------------- frames

        /// <summary>One frame; a longer one is a stall (the clocks jump by it in one frame).</summary>
        public static void Step(double seconds = 1.0 / 60)
        {
            Time.Advance(seconds * 60);
            Input.BeginFrame();
            RunStarts();
            // Physics is stepped once per Step, after the pending Starts and before Update,
            // however long the frame is.
            Safe(Physics.Step, null);
            foreach (var b in Behaviours()) if (b.started) Call(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in Behaviours()) if (b.started) Call(b, "LateUpdate");
            if (LateFrame != null) Safe(() => LateFrame(Time.deltaTime, Time.unscaledDeltaTime), null);
            // Animators are ticked here after LateUpdate. In Unity, animation is evaluated between
            // Update and LateUpdate, so code that reads or overrides animated values in LateUpdate
            // sees a different order here than in the engine.
            Safe(() => Animator.TickAll(Time.deltaTime), null);
            RunCoroutines(true);
            RunDestroys();
            RunLoading();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++) Step();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).enabledFlag) list.Add((MonoBehaviour)c);
            }
            return list;
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 10 && pendingStart.Count > 0; guard++)
            {
                var now = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in now)
                {
                    if (b.started || b.destroyed || DestroyDue(b)) continue;
                    if (!b.isActiveAndEnabled) { pendingStart.Add(b); continue; }
                    b.started = true;
                    object r = Call(b, "Start");
                    if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, "Start");
                }
                if (pendingStart.All(b => !b.isActiveAndEnabled)) break;
            }
        }

        /// <summary>Destroyed (it or its object) before its first frame: as in Unity, it gets no Start.</summary>
        static bool DestroyDue(MonoBehaviour b)
        {
            return destroys.Any(d => (d.obj == (object)b || d.obj == (object)b.gameObject) && d.at <= Time.time + 1e-6f);
        }

        // ---------------------------------------------------------------- registry and lifecycle

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null) return;
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabledFlag && !b.enableCalled)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
            if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
            StopCoroutines(b, c => true);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var t in Subtree(go.transform))
            {
                if (t.go.destroyed) continue;
                if (t.go != go && !t.go.activeSelfFlag) continue;
                foreach (var c in t.go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b == null || b.destroyed) continue;
                    if (active && t.go.activeInHierarchy) Wake(b);
                    else if (!active) Sleep(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            var m = b as MonoBehaviour;
            if (m == null) return;
            if (enabled) Wake(m);
            else if (m.enableCalled)
            {
                m.enableCalled = false;
                Call(m, "OnDisable");
            }
        }

        internal static void Instantiated(GameObject root)
        {
            var all = Subtree(root.transform).Select(t => t.go).ToList();
            foreach (var g in all) { g.isAsset = false; Register(g); }
            foreach (var g in all)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed) Wake((MonoBehaviour)c);
            }
        }

        static List<Transform> Subtree(Transform t)
        {
            var list = new List<Transform> { t };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
            return list;
        }

        internal static void QueueDestroy(Object o, float t)
        {
            destroys.Add(new DestroyItem { obj = o, at = Time.time + t });
        }

        static void RunDestroys()
        {
            var due = destroys.Where(d => d.at <= Time.time + 1e-6f).ToList();
            foreach (var d in due) destroys.Remove(d);
            foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object o)
        {
            var go = o as GameObject;
            if (go != null)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                var tree = Subtree(go.transform);
                foreach (var t in tree)
                    foreach (var c in t.go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Sleep((MonoBehaviour)c);
                foreach (var t in tree)
                {
                    foreach (var c in t.go.components.ToArray())
                    {
                        if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
                        c.destroyed = true;
                    }
                    t.go.destroyed = true;
                }
                objects.RemoveAll(x => x.destroyed);
                return;
            }
            var comp = o as Component;
            // Destroying a Transform is silently ignored here. Unity also leaves the Transform in
            // place, but it logs an error saying to destroy the GameObject instead.
            if (comp != null && !(comp is Transform))
            {
                var b = comp as MonoBehaviour;
                if (b != null) { Sleep(b); if (b.awoken) Call(b, "OnDestroy"); }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            if (comp == null) o.destroyed = true;
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestScene(int index) { pendingScene = scenes.First(s => s.index == index); }
        internal static void RequestScene(string name) { pendingScene = scenes.First(s => s.name == name); }

        internal static AsyncOperation LoadAsync(SceneDef s)
        {
            var op = new AsyncOperation();
            op.sceneToLoad = s;
            loading.Add(op);
            return op;
        }
        internal static AsyncOperation LoadAsync(int index) { return LoadAsync(scenes.First(s => s.index == index)); }
        internal static AsyncOperation LoadAsync(string name) { return LoadAsync(scenes.First(s => s.name == name)); }

        static void RunLoading()
        {
            foreach (var op in loading.ToArray())
            {
                if (op.sceneToLoad == null) continue;
                // Reading a scene takes a few frames; it then waits at 0.9 until it may activate.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    loading.Remove(op);
                    SwitchScene((SceneDef)op.sceneToLoad);
                    op.progress = 1f;
                    op.isDone = true;
                    return;
                }
            }
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                SwitchScene(s);
            }
        }

        static void SwitchScene(SceneDef s)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
            destroys.RemoveAll(d => d.obj.destroyed);
            CurrentSceneIndex = s.index;
            CurrentSceneName = s.name;
            s.build();
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e, co.owner); co.stack.Clear(); break; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator && !(cur is CustomYieldInstruction)) { co.stack.Push((IEnumerator)cur); continue; }
                co.waitingFor = cur;
                if (cur is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)cur).seconds;
                if (cur is WaitForSecondsRealtime) co.resumeAt = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)cur).seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (co.lastFrame == Time.frameCount) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= co.resumeAt - 1e-5f;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed) { coroutines.Remove(co); co.done = true; continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeItem { owner = owner, method = method, at = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= Time.time + 1e-5f).ToArray())
            {
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                var m = FindMethod(i.owner.GetType(), i.method);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
                Safe(() => m.Invoke(i.owner, null), i.owner);
            }
        }

        // ---------------------------------------------------------------- application events

        public static void Quit()
        {
            foreach (var b in Behaviours()) Call(b, "OnApplicationQuit");
        }

        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours()) Call(b, "OnApplicationPause", paused);
        }

        // ---------------------------------------------------------------- calling scripts by name

        internal static MethodInfo FindMethod(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls the script's method of that name, if it has one, logging what it throws.</summary>
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            object result = null;
            var ps = m.GetParameters();
            Safe(() => result = m.Invoke(b, ps.Length == 0 ? null : args), b);
            return result;
        }

        internal static void Safe(Action a, Object context)
        {
            try { a(); }
            catch (Exception e) { LogException(e, context); }
        }

        internal static void LogException(Exception e, Object context)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal object sceneToLoad;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
