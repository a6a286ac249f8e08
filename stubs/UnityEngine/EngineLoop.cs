// Stand-in for the engine's player loop. The start calls EngineLoop.Frame() once per frame (1/60 s): it
// runs FixedUpdate and the trigger calls, Start before a script's first Update, Update, Invoke, the
// coroutines, LateUpdate, OnPreCull on camera objects, the end-of-frame coroutines and the destroys that
// Object.Destroy queued. Script messages are found by reflection, private ones included; an exception in a
// script is printed and kept in Errors, and the frame goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The objects of the running scene (assets loaded from bundles are not in it).</summary>
    internal static class Scene
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static void Add(GameObject g) { s_objects.Add(g); }
        internal static void AddComponent(Component c) { s_components.Add(c); }
        internal static GameObject[] Objects() { return s_objects.FindAll(g => !g.m_destroyed).ToArray(); }
        internal static void Compact()
        {
            s_objects.RemoveAll(g => g.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
        }
        internal static void Clear() { s_objects.Clear(); s_components.Clear(); }
    }

    public static class EngineLoop
    {
        /// <summary>Exceptions thrown by scripts, in order; the start prints them, tests may read them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        class InvokeEntry { public MonoBehaviour owner; public string method; public float due, repeat; public bool cancelled; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        /// <summary>Drops the whole scene and the engine's state, as a new start of the program would.</summary>
        public static void Reset()
        {
            foreach (GameObject g in Scene.Objects()) MarkDestroyed(g);
            Scene.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_invokes.Clear();
            Errors.Clear();
            QuitRequested = false;
            FrameCount = 0;
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.Unload();
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.Advance();
            Component[] comps = Scene.s_components.ToArray();
            // Every running component gets FixedUpdate exactly once per frame, and a script added
            // this frame gets it before its Start; Unity runs zero or more fixed steps per frame
            // by its fixed timestep and calls Start before a script's first FixedUpdate.
            foreach (Component c in comps) if (Runs(c)) Call(c, "FixedUpdate");
            Physics.StepTriggers();
            foreach (Component c in Scene.s_components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b is MonoBehaviour && !b.m_started && Runs(b)) { b.m_started = true; Call(b, "Start"); }
            }
            comps = Scene.s_components.ToArray();
            foreach (Component c in comps) if (c is MonoBehaviour && ((Behaviour)c).m_started && Runs(c)) Call(c, "Update");
            foreach (Component c in comps) if (c is Animation && Runs(c)) ((Animation)c).Advance(Time.deltaTime);
            RunInvokes();
            StepCoroutines(false);
            foreach (Component c in comps) if (c is MonoBehaviour && ((Behaviour)c).m_started && Runs(c)) Call(c, "LateUpdate");
            // OnPreCull is the only camera or rendering message that Frame sends; it never calls
            // OnGUI, OnPostRender or the like, which Unity calls every frame.
            foreach (Component c in Scene.s_components.ToArray())
                if (c is Camera && Runs(c))
                    foreach (Component o in c.m_go.m_components.ToArray()) if (o is MonoBehaviour && Runs(o)) Call(o, "OnPreCull");
            StepCoroutines(true);
            // Queued destroys happen only here, after OnPreCull and the end-of-frame coroutines,
            // so an object destroyed during Update still gets those calls; Unity carries out such
            // destroys after the update loop and before rendering.
            RunDestroys();
            Input.EndFrame();
            Scene.Compact();
        }

        /// <summary>What Application.Quit does at the end of its frame: OnApplicationQuit, then the prefs file.</summary>
        public static void Quit()
        {
            foreach (Component c in Scene.s_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed) Call(c, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        static bool Runs(Component c)
        {
            if (c.m_destroyed || !c.m_go.activeInHierarchy) return false;
            Behaviour b = c as Behaviour;
            return b == null || b.enabled;
        }

        // ---- lifecycle ----
        internal static void AwakeAndEnable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.m_onEnabled && !b.m_destroyed && b.m_go.activeInHierarchy)
            {
                b.m_onEnabled = true;
                Call(b, "OnEnable");
            }
        }
        internal static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !b.m_onEnabled) return;
            b.m_onEnabled = false;
            Call(b, "OnDisable");
        }
        internal static void Activate(GameObject g)
        {
            if (!g.m_active) return;
            foreach (Component c in g.m_components.ToArray()) if (!c.m_destroyed) AwakeAndEnable(c);
            foreach (Transform ch in g.m_transform.m_children.ToArray()) Activate(ch.m_go);
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g.m_components.ToArray())
            {
                Disable(c);
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null) StopCoroutines(m, x => true);
            }
            foreach (Transform ch in g.m_transform.m_children.ToArray()) if (ch.m_go.m_active) Deactivate(ch.m_go);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o, float at) { s_destroyQueue.Add(new KeyValuePair<Object, float>(o, at)); }
        static void RunDestroys()
        {
            for (int i = 0; i < s_destroyQueue.Count; i++)
            {
                KeyValuePair<Object, float> e = s_destroyQueue[i];
                if (e.Value > Time.time) continue;
                s_destroyQueue.RemoveAt(i--);
                if (!e.Key.m_destroyed) DestroyNow(e.Key);
            }
        }
        internal static void DestroyNow(Object o)
        {
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (g != null)
            {
                if (g.m_transform.m_parent != null) g.m_transform.m_parent.m_children.Remove(g.m_transform);
                g.m_transform.m_parent = null;
                if (g.InScene && g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
            }
            else if (c != null)
            {
                if (c.m_go.InScene && c.m_go.activeInHierarchy) Disable(c);
                DestroyComponent(c);
                c.m_go.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }
        static void DestroyTree(GameObject g)
        {
            foreach (Transform ch in g.m_transform.m_children.ToArray()) DestroyTree(ch.m_go);
            foreach (Component c in g.m_components.ToArray()) DestroyComponent(c);
            g.m_destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.m_awoken && c.m_go.InScene) Call(c, "OnDestroy");
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null) { StopCoroutines(m, x => true); CancelInvoke(m, null); }
            c.m_destroyed = true;
        }
        static void MarkDestroyed(GameObject g)
        {
            g.m_destroyed = true;
            foreach (Component c in g.m_components) c.m_destroyed = true;
        }

        // ---- messages ----
        static readonly Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]>();
        static MethodInfo[] Methods(Type t, string name)
        {
            string key = t.FullName + "::" + name;
            MethodInfo[] found;
            if (s_methods.TryGetValue(key, out found)) return found;
            List<MethodInfo> l = new List<MethodInfo>();
            for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !l.Exists(o => o.GetBaseDefinition() == mi.GetBaseDefinition() || SameSignature(o, mi)))
                        l.Add(mi);
            found = l.ToArray();
            s_methods[key] = found;
            return found;
        }
        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }
        static void Call(Component c, string name) { CallMethod(c, name, null, false); }

        /// <summary>Calls a script method by name (with one argument when hasArg); null when it has none.</summary>
        internal static object CallMethod(Component c, string name, object arg, bool hasArg)
        {
            bool found;
            return CallMethod(c, name, arg, hasArg, out found);
        }
        static object CallMethod(Component c, string name, object arg, bool hasArg, out bool found)
        {
            found = false;
            MethodInfo[] ms = Methods(c.GetType(), name);
            MethodInfo pick = null;
            foreach (MethodInfo mi in ms)
            {
                ParameterInfo[] ps = mi.GetParameters();
                if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = mi; break; }
                if (ps.Length == 0 && pick == null) pick = mi;
            }
            if (pick == null) return null;
            found = true;
            try
            {
                return pick.Invoke(c, pick.GetParameters().Length == 1 ? new object[] { arg } : null);
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            return null;
        }
        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        internal static bool Send(GameObject g, string name, object value)
        {
            bool any = false;
            foreach (Component c in g.m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed) continue;
                bool found;
                CallMethod(c, name, value, true, out found);
                any |= found;
            }
            return any;
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour m, string method, float delay, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = m, method = method, due = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour m, string method)
        {
            foreach (InvokeEntry e in s_invokes) if (e.owner == m && (method == null || e.method == method)) e.cancelled = true;
            s_invokes.RemoveAll(e => e.cancelled);
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.cancelled || e.due > Time.time) continue;
                if (e.owner.m_destroyed) { e.cancelled = true; continue; }
                if (e.repeat > 0) e.due += e.repeat; else e.cancelled = true;
                Call(e.owner, e.method);
            }
            s_invokes.RemoveAll(e => e.cancelled);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            if (!owner.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.m_done = true;
                return co;
            }
            s_coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_coroutines) if (c.m_owner == owner && match(c)) c.m_done = true;
            s_coroutines.RemoveAll(c => c.m_done);
        }
        static void Step(Coroutine co)
        {
            co.m_lastStepFrame = FrameCount;
            bool more;
            try { more = co.m_routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co.m_done = true; co.m_wait = null; return; }
            object y = co.m_routine.Current;
            IEnumerator nested = y as IEnumerator;
            if (nested != null) y = StartCoroutine(co.m_owner, nested, null);
            WaitForSeconds w = y as WaitForSeconds;
            if (w != null) { WaitForSeconds copy = new WaitForSeconds(w.m_seconds); copy.m_until = Time.time + w.m_seconds; y = copy; }
            co.m_wait = y;
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= ((WaitForSeconds)w).m_until - 1e-5f;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return co.m_lastStepFrame < FrameCount;
        }
        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && !co.m_owner.m_destroyed && Ready(co, endOfFrame)) Step(co);
            s_coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
        }
    }
}
