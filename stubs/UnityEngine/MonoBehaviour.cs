// Stand-in for UnityEngine.MonoBehaviour: the engine's messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy) are found by name on the script's class and called when the engine would call them;
// coroutines and Invoke are run by the PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;

        public bool useGUILayout { get; set; } = true;

        internal override void OnCloned()
        {
            base.OnCloned();
            awoken = false;
            started = false;
        }

        internal override void OnActivated()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled && !enableCalled)
            {
                enableCalled = true;
                Call("OnEnable");
            }
        }

        internal override void OnDeactivated()
        {
            if (enableCalled)
            {
                enableCalled = false;
                Call("OnDisable");
            }
        }

        internal void OnDestroyed()
        {
            PlayerLoop.StopCoroutines(this, null);
            PlayerLoop.CancelInvokes(this, null);
            if (awoken) Call("OnDestroy");
        }

        internal static MethodInfo FindMethod(Type type, string name, bool oneArgAllowed)
        {
            var key = (type, oneArgAllowed ? name + "/1" : name);
            lock (_methods)
            {
                if (_methods.TryGetValue(key, out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 || (oneArgAllowed && n == 1)) { found = m; if (n == 0) break; }
                    }
                }
                _methods[key] = found;
                return found;
            }
        }

        // calls a message of the engine; an exception is logged, as the engine does, and the loop goes on
        internal object Call(string message)
        {
            MethodInfo m = FindMethod(GetType(), message, false);
            if (m == null) return null;
            try { return m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal void RunStart()
        {
            started = true;
            if (Call("Start") is IEnumerator e) StartCoroutine(e);
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName, true);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
            return PlayerLoop.StartCoroutine(this, e, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { if (routine != null) PlayerLoop.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) PlayerLoop.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, null); }

        // ---- invoke ----

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        /// <summary>
        /// The rate goes to the PlayerLoop unchecked, while Unity throws when the repeat rate is
        /// not above a small positive minimum; here -1 is the value Invoke passes to mean no
        /// repeat.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvokes(this, methodName); }
        public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
