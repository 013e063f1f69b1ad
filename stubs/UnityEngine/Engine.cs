// Stand-in for the Unity engine: the player loop, which the engine itself would run. Stand-in-only API
// for the player and the tests: Frame() runs one frame, Run(seconds) runs frames for that much time,
// Focus(bool) and Quit() send the application messages, Reset() destroys everything and zeroes time,
// Roots and Objects list the live objects. Scripts' methods are called by name, private ones too;
// an exception thrown by one is printed as one line and the loop goes on. Single-threaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), (MethodInfo method, Type arg)[]> methods = new Dictionary<(Type, string), (MethodInfo, Type)[]>();
        static double fixedPending;

        public static List<GameObject> Roots => objects.FindAll(go => !go.destroyed && go.transform.parentT == null);
        public static List<GameObject> Objects => objects.FindAll(go => !go.destroyed);

        // One frame: time moves on, Start for scripts new since the last frame, the physics steps'
        // FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, end-of-frame coroutines, then
        // destroys and a pending scene load. A WWW request in flight is waited for first, so virtual
        // time does not run ahead of real I/O.
        public static void Frame()
        {
            while (WWW.anyInFlight) Thread.Sleep(1);
            // Each frame moves time on by a fixed step, 1/targetFrameRate or else 1/30 of a
            // second, where Unity measures the real time between frames, so runs repeat exactly.
            float step = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
            Time.frameCount++;
            Time.unscaledNow += step;
            Time.frameDelta = step * Time.timeScale;
            Time.now += Time.frameDelta;

            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.started && m.enableCalled && !m.destroyed)
                {
                    m.started = true;
                    Call(m, "Start");
                }

            fixedPending += Time.frameDelta;
            // Unlike Unity, no Time.maximumDeltaTime cap limits the fixed steps in one frame. With
            // a 1/30 step and fixedDeltaTime 0.02, frames run 1, 2, 2 steps in turn: 0.0333 leaves
            // 0.0133, then 0.0467 leaves 0.0067, then 0.04 leaves 0. The 1e-6 slack lets that last
            // 0.02 count as a step.
            while (Time.fixedDeltaTime > 0 && fixedPending >= Time.fixedDeltaTime - 1e-6)
            {
                fixedPending -= Time.fixedDeltaTime;
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Pass("FixedUpdate");
                Time.inFixedStep = false;
            }

            Pass("Update");
            ResumeCoroutines(false);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > Time.now) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed && !Call(inv.owner, inv.method))
                    Console.Error.WriteLine("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            Pass("LateUpdate");
            ResumeCoroutines(true);

            foreach (var d in pendingDestroys.ToArray())
                if (d.due <= Time.now)
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.obj);
                }
            SceneManager.EndOfFrame();
            behaviours.RemoveAll(m => m.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        public static void Run(float seconds)
        {
            double end = Time.unscaledNow + seconds - 1e-6;
            while (Time.unscaledNow < end) Frame();
        }

        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnApplicationFocus", hasFocus, true);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.destroyed) Call(m, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (GameObject go in Roots) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            SceneManager.Reset();
            Time.now = Time.fixedNow = Time.unscaledNow = fixedPending = 0;
            Time.frameDelta = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
        }

        static void Pass(string method)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (m.started && m.enableCalled && !m.destroyed) Call(m, method);
        }

        // Lifecycle. Awake once, when the script's object is first active (its empty serialized
        // fields are filled just before); OnEnable each time it becomes active and enabled.
        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                behaviours.Add(m);
                try { FillSerialized(m); }
                catch (Exception e) { Report(e, m.GetType().Name + " fields"); }
                Call(m, "Awake");
            }
            if (m.isEnabled && !m.enableCalled && !m.destroyed && m.gameObject.activeInHierarchy)
            {
                m.enableCalled = true;
                Call(m, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour m)
        {
            if (!m.enableCalled) return;
            m.enableCalled = false;
            Call(m, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour m && !m.destroyed) Wake(m);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        // The object left the active hierarchy: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m)
                {
                    Disable(m);
                    StopCoroutines(m);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Transform)
            {
                Console.Error.WriteLine("Destroying the Transform component is not permitted: " + obj.name);
                return;
            }
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Gather(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour m) Disable(m);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour m) StopCoroutines(m);
                    }
                }
                objects.RemoveAll(g => g.destroyed);
                return;
            }
            if (obj is Component comp)
            {
                if (comp is MonoBehaviour m)
                {
                    Disable(m);
                    if (m.awoken) Call(m, "OnDestroy");
                    StopCoroutines(m);
                }
                comp.gameObject?.components.Remove(comp);
            }
            obj.destroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, tree);
        }

        // Coroutines. Step runs a routine on to its next yield; a nested IEnumerator is started as a
        // coroutine of its own and waited for; a finished coroutine resumes the one waiting on it.
        internal static void Step(Coroutine c)
        {
            while (true)
            {
                object y;
                try
                {
                    if (!c.routine.MoveNext())
                    {
                        c.done = true;
                        Coroutine w = c.waiter;
                        if (w != null && !w.done && w.wait == c) Step(w);
                        return;
                    }
                    y = c.routine.Current;
                }
                catch (Exception e)
                {
                    Report(e, c.owner.GetType().Name + " coroutine");
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (y is IEnumerator nested)
                {
                    Coroutine child = c.owner.StartCoroutine(nested);
                    if (child == null || child.done) continue;
                    y = child;
                }
                if (y is Coroutine k)
                {
                    if (k.done) continue;
                    k.waiter = c;
                }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds s) c.until = Time.now + s.seconds;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && c.frame == Time.frameCount) continue;
                bool ready;
                try
                {
                    // Any yield not matched below, null included, resumes after the next frame's
                    // Update; Unity resumes a WaitForFixedUpdate after the fixed step instead.
                    ready = c.wait switch
                    {
                        WaitForSeconds _ => Time.now >= c.until,
                        CustomYieldInstruction y => !y.keepWaiting,
                        AsyncOperation op => op.isDone,
                        Coroutine k => k.done,
                        _ => true
                    };
                }
                catch (Exception e)
                {
                    Report(e, c.owner.GetType().Name + " coroutine");
                    c.done = true;
                    continue;
                }
                if (ready) Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)m) c.done = true;
        }

        // Calls a method by name: with an argument, one taking it (else one taking none).
        internal static bool Call(MonoBehaviour m, string name, object arg = null, bool hasArg = false)
        {
            Type type = m.GetType();
            if (!methods.TryGetValue((type, name), out var found))
            {
                var list = new List<(MethodInfo, Type)>();
                for (Type t = type; t != null; t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        ParameterInfo[] ps = mi.GetParameters();
                        if (mi.Name == name && ps.Length <= 1 && !mi.IsGenericMethodDefinition)
                            list.Add((mi, ps.Length == 1 ? ps[0].ParameterType : null));
                    }
                methods[(type, name)] = found = list.ToArray();
            }
            MethodInfo pick = null;
            bool withArg = false;
            if (hasArg)
                foreach (var f in found)
                    if (f.arg != null && (arg == null ? !f.arg.IsValueType : f.arg.IsInstanceOfType(arg))) { pick = f.method; withArg = true; break; }
            if (pick == null)
                foreach (var f in found)
                    if (f.arg == null) { pick = f.method; break; }
            if (pick == null) return false;
            try
            {
                pick.Invoke(m, withArg ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, type.Name + "." + name);
            }
            return true;
        }

        internal static void Report(Exception e, string where)
        {
            // Only the first stack-trace line is printed, folded onto one line, where Unity logs
            // the exception with its whole stack trace.
            string at = e.StackTrace?.Split('\n')[0].Trim();
            Console.Error.WriteLine(("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + " " + at).Replace('\n', ' ').Replace('\r', ' '));
        }
    }
}
