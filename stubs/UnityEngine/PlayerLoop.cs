// Stand-in for the Unity player loop (not the engine): Awake, Start, Update, Invoke and
// coroutines in Unity's order, one frame a RunFrame call. The start (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// RunFrame advances Time. It then sends Start to awake, live behaviours not yet started and
    /// Update to started ones, calls due Invokes, steps due coroutines, drops finished entries, and
    /// last builds any scene LoadScene asked for. Messages are found by name through reflection,
    /// and an exception in one is logged so the frame goes on.
    /// </summary>
    public static class PlayerLoop
    {
        internal struct Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
        }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrameTime;

        public static int frameCount { get; private set; }

        /// <summary>Destroys every object and forgets all pending work: a new player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray()) go.Destroy();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            SceneManagement.SceneManager.pendingScene = null;
            lastFrameTime = clock.Elapsed.TotalSeconds;
        }

        public static void RunFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            // Like Unity's Time.maximumDeltaTime, one long frame counts for a third of a second at most.
            Time.deltaTime = (float)Math.Min(now - lastFrameTime, 1.0 / 3) * Time.timeScale;
            Time.time += Time.deltaTime;
            lastFrameTime = now;
            frameCount++;

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Alive(b)) Send(b, "Update");
            }
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (invocation.time > Time.time) continue;
                invokes.Remove(invocation);
                if (!invocation.owner.destroyed) Send(invocation.owner, invocation.methodName);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.resumeFrame > frameCount) continue;
                // As in Unity, a coroutine that waits on one that threw never resumes.
                if (c.waitingFor != null && (!c.waitingFor.done || c.waitingFor.failed)) continue;
                c.waitingFor = null;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            behaviours.RemoveAll(b => b.destroyed);

            string scene = SceneManagement.SceneManager.pendingScene;
            if (scene != null)
            {
                SceneManagement.SceneManager.pendingScene = null;
                SceneManagement.SceneManager.Build(scene);
            }
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        /// <summary>Awake for each component of the object and its active children not yet awake.</summary>
        internal static void Awaken(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.awoken || b.destroyed) continue;
                b.awoken = true;
                behaviours.Add(b);
                Send(b, "Awake");
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Awaken(child.gameObject);
            }
        }

        /// <summary>Calls a message method by name, as the engine does; an exception is logged.</summary>
        internal static object Send(MonoBehaviour b, string methodName)
        {
            for (Type t = b.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    return m.Invoke(b, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return null;
                }
            }
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
            {
                if (match(c)) c.done = true;
            }
        }

        static void Step(Coroutine c)
        {
            // Only destruction ends a coroutine here, whereas Unity also stops a behaviour's
            // coroutines when its GameObject is deactivated.
            if (c.owner.destroyed)
            {
                c.done = true;
                return;
            }
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                c.failed = true;
                Debug.LogException(e);
                return;
            }
            c.waitingFor = c.routine.Current as Coroutine;
            // Any yielded value other than a Coroutine, null or a wait object alike, resumes next
            // frame, whereas Unity waits as long as each yield instruction asks.
            c.resumeFrame = frameCount + 1;
        }
    }
}
