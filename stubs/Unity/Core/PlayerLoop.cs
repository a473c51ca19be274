// Stand-in for Unity's player loop and clock: Awake/OnEnable/Start/Update found by reflection, coroutines, the player's own time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>What the host (Unity's player, here the example or a test) drives: frames, resets, deferred building.</summary>
    public static class PlayerLoop
    {
        /// <summary>
        /// Each frame advances the clock by this fixed step, about 0.033 seconds, instead of the
        /// measured real frame time that Unity uses.
        /// </summary>
        public const float FrameSeconds = 1f / 30f;

        static readonly List<Component> live = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Component> pending = new List<Component>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferDepth;
        static int requestsInFlight;

        /// <summary>Called once a frame after Update: tweens and other package loops hook in here.</summary>
        public static event Action OnFrame;

        /// <summary>Exceptions thrown by scripts, logged and kept as Unity's console would show them.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Counts resets, so work begun before one (a web request in flight) is dropped after it.</summary>
        public static int Generation { get; private set; }

        /// <summary>A fresh player: every object destroyed, scenes, assets and clock cleared, PlayerPrefs read again.</summary>
        public static void Reset()
        {
            Generation++;
            foreach (GameObject go in GameObject.all.ToList()) go.DestroyNow();
            GameObject.all.Clear();
            live.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            pending.Clear();
            while (posted.TryDequeue(out _)) { }
            exceptions.Clear();
            deferDepth = 0;
            OnFrame = null;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            Application.Reset();
            Screen.Reset();
            Input.Reset();
            PlayerPrefs.Load();
            Debug.lines.Clear();
        }

        public static void RequestStarted() => Interlocked.Increment(ref requestsInFlight);
        public static void RequestEnded() => Interlocked.Decrement(ref requestsInFlight);

        /// <summary>Runs an action on the player thread during the next frame.</summary>
        public static void Post(Action action) => posted.Enqueue(action);

        public static void Post(int generation, Action action)
        {
            if (generation == Generation) posted.Enqueue(action);
        }

        /// <summary>Objects made inside are woken only when the outermost block ends, as a loaded scene's are.</summary>
        public static IDisposable Defer()
        {
            deferDepth++;
            return new EndDefer();
        }

        public static void Build(Action build)
        {
            using (Defer()) build();
        }

        sealed class EndDefer : IDisposable
        {
            bool done;
            public void Dispose()
            {
                if (done) return;
                done = true;
                if (--deferDepth > 0) return;
                List<Component> list = pending.ToList();
                pending.Clear();
                foreach (Component c in list)
                    if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
            }
        }

        internal static void Activate(Component c)
        {
            if (deferDepth > 0)
            {
                if (!pending.Contains(c)) pending.Add(c);
                return;
            }
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                live.Add(c);
                Call(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            }
            if (c is Behaviour b && !b.enabled_) return;
            if (c.enableCalled) return;
            c.enableCalled = true;
            Call(c, "OnEnable");
        }

        internal static void Deactivate(Component c, bool stopCoroutines = true)
        {
            if (stopCoroutines && c is MonoBehaviour mb) StopCoroutines(mb);
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Call(c, "OnDisable");
        }

        internal static void QueueDestroy(Object o) => toDestroy.Add(o);

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        internal static object Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        public static void Frame()
        {
            Time.Advance(requestsInFlight > 0);
            SceneManagement.SceneManager.ProcessPending();
            foreach (Component c in live.ToList())
            {
                if (c.destroyed || c.started || !c.enableCalled) continue;
                c.started = true;
                if (Call(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            // Frame itself calls only Start and Update on scripts, whereas Unity's loop also calls
            // FixedUpdate and LateUpdate.
            foreach (Component c in live.ToList())
                if (!c.destroyed && c.started && c.enableCalled) Call(c, "Update");
            RunGuarded(OnFrame);
            while (posted.TryDequeue(out Action a)) RunGuarded(a);
            foreach (Coroutine co in coroutines.ToList()) Step(co, false);
            coroutines.RemoveAll(co => co.done || co.stopped);
            foreach (Object o in toDestroy.ToList()) o.DestroyNow();
            toDestroy.Clear();
            live.RemoveAll(c => c.destroyed);
        }

        static void RunGuarded(Action a)
        {
            if (a == null) return;
            foreach (Action each in a.GetInvocationList())
            {
                try { each(); }
                catch (Exception e) { Report(e); }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Runs frames until done() holds or maxSeconds of player time have passed; tells whether it holds.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds = 300f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!done())
            {
                if (Time.unscaledTime >= end) return false;
                Frame();
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co, true);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.stopped = true;
        }

        static void Step(Coroutine co, bool first)
        {
            if (co.done || co.stopped) return;
            if (co.owner.destroyed) { co.stopped = true; return; }
            if (!first)
            {
                if (co.resumeAt >= 0 && Time.time < co.resumeAt) return;
                if (co.resumeFrame >= 0 && Time.frameCount < co.resumeFrame) return;
                if (co.waitCoroutine != null && !co.waitCoroutine.done && !co.waitCoroutine.stopped) return;
                if (co.waitOperation != null && !co.waitOperation.isDone) return;
            }
            co.resumeAt = -1;
            co.resumeFrame = -1;
            co.waitCoroutine = null;
            co.waitOperation = null;
            while (co.stack.Count > 0 && !co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object value = top.Current;
                switch (value)
                {
                    case WaitForSeconds w:
                        co.resumeAt = Time.time + w.seconds;
                        return;
                    case Coroutine c:
                        if (c.done || c.stopped) continue;
                        co.waitCoroutine = c;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.waitOperation = op;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        // WaitForEndOfFrame has no case of its own and lands here, so it resumes
                        // one frame later, whereas Unity resumes it at the end of the current
                        // frame.
                        co.resumeFrame = Time.frameCount + 1;
                        return;
                }
            }
            co.done = true;
        }
    }

    /// <summary>The player's own clock: a fixed frame step, slowed to real time while a web request is in flight.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(bool waitRealTime)
        {
            if (waitRealTime) Thread.Sleep((int)(PlayerLoop.FrameSeconds * 1000));
            frameCount++;
            unscaledDeltaTime = PlayerLoop.FrameSeconds;
            deltaTime = unscaledDeltaTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }
    }
}
