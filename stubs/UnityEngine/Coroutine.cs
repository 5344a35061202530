// Stand-in for UnityEngine's yield instructions: Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile, CustomYieldInstruction, AsyncOperation.
// The PlayerLoop resumes a coroutine when what it yielded says so.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until) return true;
                _until = -1f;
                return false;
            }
        }

        public override void Reset() { _until = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    // an operation that ends later: scene loads, asset loads and web requests. Work that ends on its own
    // (a web request) is polled each frame through the poll function; the rest is completed at once.
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        private Action<AsyncOperation> _completed;
        internal Func<bool> poll;
        internal Action onActivate;

        public bool isDone { get { Poll(); return _isDone; } }
        /// <summary>
        /// Progress takes fixed values here (0 while pending, 0.9 while activation is held back, 1
        /// when done), unlike Unity, which reports the real progress of the load.
        /// </summary>
        public float progress { get { Poll(); return _isDone ? 1f : (allowSceneActivation ? 0f : 0.9f); } }
        public int priority { get; set; }

        private bool _allow = true;
        public bool allowSceneActivation
        {
            get { return _allow; }
            set { _allow = value; Poll(); }
        }

        public event Action<AsyncOperation> completed
        {
            add { if (_isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }

        internal void Poll()
        {
            if (_isDone) return;
            if (poll != null && !poll()) return;
            if (!_allow) return;
            _isDone = true;
            onActivate?.Invoke();
            onActivate = null;
            var c = _completed;
            _completed = null;
            c?.Invoke(this);
        }

        internal void Complete() { poll = null; Poll(); }
    }
}
