// Stand-in for UnityEngine's animation types: AnimationCurve and Keyframe (evaluated for real, Hermite between
// keys), Animator (keeps its parameters and the states it is told to play), Animation (legacy clips by name),
// AnimationClip, AnimationState, RuntimeAnimatorController.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
            set { _keys = value.OrderBy(k => k.time).ToList(); }
        }

        public int length { get { return _keys.Count; } }
        public Keyframe this[int index] { get { return _keys[index]; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

        public int AddKey(Keyframe key)
        {
            if (_keys.Any(k => k.time == key.time)) return -1;
            _keys.Add(key);
            _keys = _keys.OrderBy(k => k.time).ToList();
            return _keys.IndexOf(key);
        }

        public void RemoveKey(int index) { _keys.RemoveAt(index); }
        public int MoveKey(int index, Keyframe key) { _keys.RemoveAt(index); return AddKey(key); }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0) return 0f;
            if (_keys.Count == 1) return _keys[0].value;
            Keyframe first = _keys[0], last = _keys[_keys.Count - 1];
            float span = last.time - first.time;
            if (span > 0f && (time > last.time && postWrapMode == WrapMode.Loop || time < first.time && preWrapMode == WrapMode.Loop))
                time = first.time + Mathf.Repeat(time - first.time, span);
            else if (span > 0f && (time > last.time && postWrapMode == WrapMode.PingPong || time < first.time && preWrapMode == WrapMode.PingPong))
                time = first.time + Mathf.PingPong(time - first.time, span);
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            int i = 1;
            while (_keys[i].time < time) i++;
            Keyframe a = _keys[i - 1], b = _keys[i];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Settable here and 1 by default; in Unity a clip's length is read-only and comes from its
        /// curves.
        /// </summary>
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;
        internal float len;

        public int fullPathHash { get { return hash; } }
        public int shortNameHash { get { return hash; } }
        public int nameHash { get { return hash; } }
        public float normalizedTime { get { return len > 0f ? time / len : 1f; } }
        public float length { get { return len; } }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == hash || Animator.StringToHash(LastPart(name)) == hash; }
        public bool IsTag(string tag) { return false; }
        private static string LastPart(string n) { int i = n.LastIndexOf('.'); return i < 0 ? n : n.Substring(i + 1); }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; set; }
        public float weight { get; set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private int _state;
        private float _stateStart;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        // the names of the states played, oldest first, for a test to read
        public readonly List<string> playedStates = new List<string>();

        /// <summary>
        /// Unity's hash of a name is fixed; string.GetHashCode can differ between processes on some
        /// runtimes, so compare only hashes made in the same run.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        /// <summary>
        /// A parameter never set gives its default here with no warning, as in the other getters,
        /// where Unity logs that the parameter does not exist.
        /// </summary>
        public float GetFloat(int id) { return _floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return _ints.TryGetValue(id, out int v) ? v : 0; }
        public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _bools.TryGetValue(id, out bool v) && v; }
        /// <summary>
        /// Nothing consumes a trigger here: it stays set until ResetTrigger, while Unity clears it
        /// once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { _triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); }
        public void ResetTrigger(string name) { _triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// The layer and normalizedTime are ignored: the state always starts at zero on the single
        /// layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            playedStates.Add(stateName);
            _state = StringToHash(stateName);
            _stateStart = Time.time;
        }
        public void Play(int stateNameHash) { _state = stateNameHash; _stateStart = Time.time; }
        /// <summary>
        /// Cross-fades jump straight to the state with no blend.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { Play(stateName); }
        public void Rebind() { }
        public void Update(float deltaTime) { _stateStart -= deltaTime; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Every state reads as one second long, so normalizedTime is the seconds since Play,
            // times speed; for example, 2.5 s after Play at speed 1 gives 2.5.
            return new AnimatorStateInfo { hash = _state, time = (Time.time - _stateStart) * speed, len = 1f };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public bool IsInTransition(int layerIndex) { return false; }
        public bool HasState(int layerIndex, int stateID) { return true; }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float time { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 1f; } }
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private string _playing;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Time never advances here, so a clip stays playing until Stop; Unity stops a non-looping
        /// clip at its end.
        /// </summary>
        public bool isPlaying { get { return _playing != null; } }

        /// <summary>
        /// Unity gives null for a name it has no clip for; here, asking for any name adds an empty
        /// state.
        /// </summary>
        public AnimationState this[string name] { get { return State(name); } }

        private AnimationState State(string name)
        {
            if (!_states.TryGetValue(name, out AnimationState s)) _states[name] = s = new AnimationState { name = name };
            return s;
        }

        public void AddClip(AnimationClip c, string newName) { State(newName).clip = c; }
        public void RemoveClip(string clipName) { _states.Remove(clipName); }
        public int GetClipCount() { return _states.Count; }
        public bool Play() { return Play(clip != null ? clip.name : _states.Keys.FirstOrDefault()); }
        public bool Play(string animation)
        {
            if (animation == null) return false;
            _playing = animation;
            var s = State(animation);
            s.enabled = true;
            s.time = 0f;
            return true;
        }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        /// <summary>
        /// Plays at once instead of waiting for the current clip to end.
        /// </summary>
        public AnimationState PlayQueued(string animation) { Play(animation); return State(animation); }
        public void Stop() { _playing = null; foreach (var s in _states.Values) s.enabled = false; }
        public void Stop(string name) { if (_playing == name) _playing = null; State(name).enabled = false; }
        public void Rewind() { foreach (var s in _states.Values) s.time = 0f; }
        public void Sample() { }
        public bool IsPlaying(string name) { return _playing == name; }
        public IEnumerator GetEnumerator() { return _states.Values.ToList().GetEnumerator(); }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
