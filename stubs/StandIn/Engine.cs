// Stand-in for the Unity player loop: the registry of scene objects, message dispatch by reflection,
// the frame (fixed steps, Update, coroutines and Invoke, LateUpdate, end-of-frame destroys),
// Instantiate's clone and the serializer's defaults. The start (player/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The most derived declaration of a method with this name, private ones included.
        public static MethodInfo FindMethod(Type t, string name)
        {
            if (cache.TryGetValue((t, name), out var m)) return m;
            for (var c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(object); c = c.BaseType)
            {
                m = c.GetMethods(Flags).Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[(t, name)] = m;
            return m;
        }

        public static bool Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            var a = ps.Length == 0 ? null : ps.Select((p, i) => i < args.Length ? args[i] : null).ToArray();
            try
            {
                var r = m.Invoke(target, a);
                // Any message that returns an IEnumerator, Awake and Update included, runs as a
                // coroutine here; Unity does so only for Start and some event messages.
                if (r is IEnumerator e && target is MonoBehaviour mb) Engine.StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return true;
        }
    }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly HashSet<Behaviour> behaviourSet = new HashSet<Behaviour>(ReferenceEqualityComparer.Instance);
        static void Track(Behaviour b) { if (behaviourSet.Add(b)) behaviours.Add(b); }
        static readonly HashSet<Component> awoken = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        static readonly HashSet<Component> started = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string name, double at, float repeat)> invokes = new List<(MonoBehaviour, string, double, float)>();
        public static bool BuildingAssets;
        public static double ScaledTime, RealTime;
        static double fixedAccumulator;
        internal static bool InFixedUpdate;
        public static bool QuitRequested;
        public static event Action<string> OnLog;

        internal static void Log(string s) { if (OnLog != null) OnLog(s); else Console.WriteLine(s); }

        /// <summary>Build objects as assets (prefabs, data): they get no messages until instantiated.</summary>
        public static IDisposable Assets() { var was = BuildingAssets; BuildingAssets = true; return new Restore(() => BuildingAssets = was); }
        sealed class Restore : IDisposable { readonly Action a; public Restore(Action a) { this.a = a; } public void Dispose() => a(); }

        internal static void Register(GameObject g) { objects.Add(g); }
        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => g.InScene).ToList();
        internal static IEnumerable<Object> FindObjects(Type t)
        {
            foreach (var g in objects.ToList())
                if (g.InScene && g.activeInHierarchy)
                {
                    if (t.IsInstanceOfType(g)) yield return g;
                    foreach (var c in g.components.ToList())
                        if (!c.destroyed && t.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) yield return c;
                }
        }

        internal static IEnumerable<Collider> AllColliders() => objects.Where(g => g.InScene).SelectMany(g => g.components).OfType<Collider>();
        internal static IEnumerable<Rigidbody> AllBodies() => objects.Where(g => g.InScene).SelectMany(g => g.components).OfType<Rigidbody>().Where(r => !r.destroyed).ToList();

        static bool Live(Component c) => c.go != null && c.go.InScene && !c.destroyed;

        static void Awake(Component c)
        {
            if (awoken.Contains(c)) return;
            awoken.Add(c);
            if (c is Behaviour b) Track(b);
            if (c is MonoBehaviour) Messages.Call(c, "Awake");
        }
        static void Enable(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_Enabled) Messages.Call(c, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && Live(c)) Track(b);
            if (Live(c) && c.go.activeInHierarchy) { Awake(c); if (Live(c) && c.go.activeInHierarchy) Enable(c); }
        }

        /// <summary>Runs Awake and OnEnable for a freshly made active hierarchy (Instantiate, scene build).</summary>
        public static void Activate(GameObject root)
        {
            var all = root.transform.SelfAndDescendants().Where(t => t.go.activeInHierarchy).SelectMany(t => t.go.components.ToList()).ToList();
            foreach (var c in all) if (c is Behaviour b) Track(b);
            foreach (var c in all)
            {
                if (!Live(c) || !c.go.activeInHierarchy || awoken.Contains(c)) continue;
                Awake(c);
                if (Live(c) && c.go.activeInHierarchy) Enable(c);
            }
        }

        internal static void ActivationChanged(GameObject g, bool active)
        {
            if (!g.InScene) return;
            var list = g.transform.SelfAndDescendants().Where(t => t == g.transform || t.go.activeSelf).SelectMany(t => t.go.components.ToList()).ToList();
            if (active)
            {
                foreach (var c in list)
                {
                    if (!Live(c) || !c.go.activeInHierarchy) continue;
                    if (!awoken.Contains(c)) Awake(c);
                    if (Live(c) && c.go.activeInHierarchy) Enable(c);
                }
            }
            else
            {
                foreach (var c in list)
                {
                    if (!(c is MonoBehaviour mb) || !awoken.Contains(c)) continue;
                    if (mb.m_Enabled) Messages.Call(c, "OnDisable");
                    StopCoroutines(mb, x => true);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool on)
        {
            if (!Live(b) || !b.go.activeInHierarchy) return;
            if (!awoken.Contains(b)) { Awake(b); }
            if (b is MonoBehaviour mb)
            {
                if (on) Messages.Call(b, "OnEnable");
                else { Messages.Call(b, "OnDisable"); }
            }
        }

        internal static void KeepOnLoad(Object o)
        {
            var g = o is Component c ? c.go : o as GameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            pendingDestroy.Add((obj, ScaledTime + t));
        }

        public static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.transform.SelfAndDescendants().ToList();
                bool active = g.activeInHierarchy;
                foreach (var t in all)
                    foreach (var c in t.go.components.ToList())
                        if (c is MonoBehaviour mb && awoken.Contains(mb))
                        {
                            if (active && t.go.activeInHierarchy && mb.m_Enabled) Messages.Call(mb, "OnDisable");
                        }
                foreach (var t in all)
                    foreach (var c in t.go.components.ToList())
                        if (c is MonoBehaviour mb && awoken.Contains(mb)) Messages.Call(mb, "OnDestroy");
                g.transform.m_Parent?.children.Remove(g.transform);
                g.transform.m_Parent = null;
                foreach (var t in all)
                {
                    foreach (var c in t.go.components) Forget(c);
                    t.go.destroyed = true;
                }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && awoken.Contains(mb))
                {
                    if (mb.isActiveAndEnabled) Messages.Call(mb, "OnDisable");
                    Messages.Call(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b && behaviourSet.Remove(b)) behaviours.RemoveAll(x => ReferenceEquals(x, b));
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            awoken.Remove(c); started.Remove(c);
            if (c is Behaviour bh) { calls.Remove((bh, "Update")); calls.Remove((bh, "FixedUpdate")); calls.Remove((bh, "LateUpdate")); }
        }

        internal static void SendMessage(GameObject g, string method, object value)
        {
            // Scripts without the method are passed over silently, and nothing is logged when no
            // script has it; Unity's SendMessage logs an error when nothing receives it, unless
            // told not to require a receiver.
            foreach (var c in g.components.ToList())
                if (c is MonoBehaviour) Messages.Call(c, method, value);
        }

        // ---- the frame ----
        public const float FrameTime = 0.02f;

        static bool Runs(Behaviour b) => !b.destroyed && b.m_Enabled && b.go != null && b.go.InScene && b.go.activeInHierarchy && awoken.Contains(b);

        static void Dispatch(string name, object arg = null)
        {
            // As in Unity, every script due a Start gets it before any script gets this frame's call.
            foreach (var b in behaviours.ToList())
                if (b is MonoBehaviour && Runs(b) && !started.Contains(b)) { started.Add(b); Messages.Call(b, "Start"); }
            foreach (var b in behaviours.ToList())
            {
                if (!(b is MonoBehaviour) || !Runs(b)) continue;
                if (!started.Contains(b)) { started.Add(b); Messages.Call(b, "Start"); if (!Runs(b)) continue; }
                var key = (b, name);
                if (!calls.TryGetValue(key, out var act))
                {
                    var m = Messages.FindMethod(b.GetType(), name);
                    act = m == null || m.GetParameters().Length > 0 || m.ReturnType != typeof(void) ? null : (Action)Delegate.CreateDelegate(typeof(Action), b, m);
                    if (act == null && m != null) act = () => Messages.Call(b, name);
                    calls[key] = act;
                }
                if (act == null) continue;
                try { act(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
        static readonly Dictionary<(Behaviour, string), Action> calls = new Dictionary<(Behaviour, string), Action>();

        /// <summary>Runs one frame of dt real seconds.</summary>
        public static bool InFrame;
        internal static string PendingScene;

        public static void Frame(float dt = FrameTime)
        {
            InFrame = true;
            try { RunFrame(dt); }
            finally { InFrame = false; }
            if (PendingScene != null) { var s = PendingScene; PendingScene = null; UnityEngine.SceneManagement.SceneManager.LoadScene(s); }
        }

        static void RunFrame(float dt)
        {
            RealTime += dt;
            Time.unscaledDeltaTime = dt;
            Time.frameCount++;
            float scaled = dt * Time.timeScale;
            fixedAccumulator += scaled;
            // Neither the number of fixed steps per frame nor deltaTime is capped here, so a
            // 1-second dt with a 0.02 fixedDeltaTime runs 50 steps; Unity limits a frame to
            // Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6 && Time.timeScale > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // The scaled clock moves only in whole fixed steps, so Time.time, WaitForSeconds,
                // Invoke, scaled Schedule and delayed Destroy all resolve on fixed-step
                // boundaries; Unity measures them against each frame's own time.
                ScaledTime += Time.fixedDeltaTime;
                Time.time = (float)ScaledTime;
                InFixedUpdate = true;
                try { Dispatch("FixedUpdate"); Physics.Step(Time.fixedDeltaTime); }
                finally { InFixedUpdate = false; }
                RunCoroutines(fixedPhase: true);
            }
            if (Time.timeScale <= 0) fixedAccumulator = 0;
            Time.deltaTime = scaled;
            Input.FrameStart();
            Dispatch("Update");
            RunInvokes();
            RunScheduled();
            RunCoroutines(fixedPhase: false);
            Dispatch("LateUpdate");
            Input.FrameEnd();
            RunCoroutines(endOfFrame: true);
            EndOfFrame();
        }

        public static void EndOfFrame()
        {
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                var (o, at) = pendingDestroy[i];
                if (at <= ScaledTime + 1e-9) { pendingDestroy.RemoveAt(i--); DestroyNow(o); }
            }
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            var c = new Coroutine { routine = routine, methodName = name, owner = mb };
            c.stack.Push(routine);
            if (!mb.isActiveAndEnabled && !(mb.go != null && mb.go.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == mb && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine c, bool fixedPhase, bool endOfFrame)
        {
            var w = c.waitingFor;
            if (w is WaitForFixedUpdate) return fixedPhase;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (fixedPhase || endOfFrame) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return ScaledTime + 1e-9 >= c.resumeAt;
            if (w is WaitForSecondsRealtime) return RealTime + 1e-9 >= c.resumeAt;
            if (w is Coroutine other) return other.done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return true;
        }

        static void RunCoroutines(bool fixedPhase = false, bool endOfFrame = false)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || !c.owner || !c.owner.go.activeInHierarchy) { if (!c.owner) coroutines.Remove(c); continue; }
                if (c.lastFrame == Time.frameCount && c.waitingFor == null && !endOfFrame) continue;
                if (Ready(c, fixedPhase, endOfFrame)) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; c.stack.Clear(); break; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                if (y is WaitForSeconds ws) c.resumeAt = ScaledTime + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) c.resumeAt = RealTime + wr.seconds;
                c.lastFrame = Time.frameCount;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static readonly List<(double at, bool real, Object owner, Action act)> scheduled = new List<(double, bool, Object, Action)>();
        /// <summary>Runs act after delay seconds (scaled, or real when realtime), while owner lives.</summary>
        public static void Schedule(float delay, bool realtime, Object owner, Action act) => scheduled.Add(((realtime ? RealTime : ScaledTime) + delay, realtime, owner, act));
        static void RunScheduled()
        {
            foreach (var s in scheduled.ToList())
            {
                if (s.at > (s.real ? RealTime : ScaledTime) + 1e-9) continue;
                scheduled.Remove(s);
                if (ReferenceEquals(s.owner, null) || s.owner) { try { s.act(); } catch (Exception ex) { Debug.LogException(ex); } }
            }
        }

        internal static void Invoke(MonoBehaviour mb, string name, float t, float repeat) => invokes.Add((mb, name, ScaledTime + t, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Any(i => i.mb == mb && (name == null || i.name == name));
        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.at > ScaledTime + 1e-9) continue;
                invokes.Remove(i);
                if (!i.mb || !i.mb.go.activeInHierarchy) continue;
                if (i.repeat > 0) invokes.Add((i.mb, i.name, i.at + i.repeat, i.repeat));
                Messages.Call(i.mb, i.name);
            }
        }

        // ---- scenes ----
        /// <summary>Drops every scene object that is not kept over a load (and all pending work).</summary>
        public static void ClearScene()
        {
            foreach (var g in objects.Where(g => g.transform.m_Parent == null && !g.isAsset && !g.keep && !g.destroyed).ToList()) DestroyNow(g);
            pendingDestroy.RemoveAll(p => p.obj == null || p.obj.destroyed);
        }

        /// <summary>Forgets everything, assets too (a fresh player, for tests).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); behaviourSet.Clear(); awoken.Clear(); started.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); scheduled.Clear(); calls.Clear(); Physics.Reset();
            ScaledTime = RealTime = fixedAccumulator = 0; QuitRequested = false; PendingScene = null;
            Time.timeScale = 1; Time.time = 0; Time.deltaTime = FrameTime; Time.frameCount = 0;
            Input.Reset();
            Screen.Reset();
            // A fixed seed makes every reset replay the same random numbers, while Unity seeds its
            // generator differently on each run.
            UnityEngine.Random.InitState(12345);
        }
    }
}
