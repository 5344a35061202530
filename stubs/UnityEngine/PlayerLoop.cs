// The stand-in's player loop (the part of the Unity player that calls scripts each frame): Step() runs one
// frame: Start before the first Update of each enabled behaviour of an active object, Update, Invoke timers,
// coroutines, LateUpdate, end-of-frame coroutines and the destroys of the frame. The host program and the tests
// drive it; other stand-ins (tweens) hook in through the Updating and LateUpdating events. As Unity's
// UnitySynchronizationContext does, an await on the loop's thread continues there, after the scripts' Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<(Object obj, float due)> _destroys = new List<(Object, float)>();
        private static readonly MainThreadContext _context = new MainThreadContext();

        private sealed class MainThreadContext : System.Threading.SynchronizationContext
        {
            internal readonly Queue<Action> posted = new Queue<Action>();

            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
                lock (posted) posted.Enqueue(() => d(state));
            }
        }

        // seconds of one frame (Time.unscaledDeltaTime); Time.deltaTime is this times Time.timeScale
        public static float frameTime = 1f / 30f;

        // when set, each frame also takes frameTime of wall-clock time, so that answers over the network can arrive
        public static bool realTime;

        // called each frame after the scripts' Update, and after their LateUpdate
        public static event Action Updating;
        internal static event Action FrameStarting;
        public static event Action LateUpdating;

        public static int behaviourCount { get { return _behaviours.Count; } }

        internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }

        public static void Step()
        {
            // Each step also sleeps for frameTime of wall-clock time when realTime is set, on top
            // of the frame's own work.
            if (realTime) System.Threading.Thread.Sleep((int)(frameTime * 1000));
            System.Threading.SynchronizationContext.SetSynchronizationContext(_context);
            // Time moves by the fixed frameTime on every step. Unity instead measures the real
            // length of the last frame, so deltaTime here stays the same from frame to frame.
            Time.Advance(frameTime);
            FlushDestroys(false);
            SafeRun(FrameStarting);

            foreach (var mb in _behaviours.ToArray())
                if (!mb.started && mb.isActiveAndEnabled) mb.RunStart();

            // This loop has no FixedUpdate step. Unity calls FixedUpdate on its fixed timestep
            // before Update, but no step here calls it.
            foreach (var mb in _behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) mb.Call("Update");

            SafeRun(Updating);
            RunPosted();
            RunInvokes();
            ResumeCoroutines(false);

            foreach (var mb in _behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) mb.Call("LateUpdate");

            SafeRun(LateUpdating);
            ResumeCoroutines(true);
            FlushDestroys(true);
            _behaviours.RemoveAll(b => b.destroyed);
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static void RunSeconds(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-6f) Step();
        }

        // runs frames until the condition holds; false if it did not within maxFrames
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        private static void SafeRun(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
            {
                try { d(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // what was posted before this frame's turn; what that posts runs the next frame
        private static void RunPosted()
        {
            Action[] work;
            lock (_context.posted) { work = _context.posted.ToArray(); _context.posted.Clear(); }
            foreach (var a in work) SafeRun(a);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add((obj, Time.time + delay));
        }

        private static void FlushDestroys(bool endOfFrame)
        {
            if (_destroys.Count == 0) return;
            var due = _destroys.Where(d => d.due <= Time.time || (endOfFrame && d.due <= Time.time + 1e-6f)).ToList();
            foreach (var d in due)
            {
                _destroys.Remove(d);
                Object.DestroyNow(d.obj);
            }
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (var entry in _invokes.Where(i => i.due <= Time.time + 1e-6f).OrderBy(i => i.due).ToArray())
            {
                if (!_invokes.Contains(entry)) continue;
                if (entry.owner.destroyed) { _invokes.Remove(entry); continue; }
                if (entry.repeat > 0f) entry.due += entry.repeat; else _invokes.Remove(entry);
                MethodInfo m = MonoBehaviour.FindMethod(entry.owner.GetType(), entry.method, false);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.method + " couldn't be called."); continue; }
                try { m.Invoke(entry.owner, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co.owner != (object)owner || (which != null && !which(co))) continue;
                co.done = true;
                _coroutines.Remove(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            co.waitFor = null;
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = cur;
                co.waitFrame = Time.frameCount;
                if (cur is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            _coroutines.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            if (Time.frameCount <= co.waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil - 1e-6f;
            return true;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            // a coroutine that waits on another one resumes in the same pass once that one ends
            bool any = true;
            var resumed = new HashSet<Coroutine>();
            while (any)
            {
                any = false;
                foreach (var co in _coroutines.ToArray())
                {
                    if (co.done || resumed.Contains(co)) continue;
                    if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                    if (!Ready(co, endOfFrame)) continue;
                    resumed.Add(co);
                    Advance(co);
                    any = true;
                }
            }
        }

        // forgets every object, coroutine and timer (for tests that start over)
        public static void Reset()
        {
            foreach (var go in GameObject.live.ToArray()) Object.DestroyNow(go);
            GameObject.live.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            lock (_context.posted) _context.posted.Clear();
            System.Threading.SynchronizationContext.SetSynchronizationContext(_context);
            Time.ResetClock();
        }
    }
}
