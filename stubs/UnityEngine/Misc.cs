// Stand-in for small UnityEngine types: LayerMask (the engine's built-in layer names), RangeInt, Graphics,
// JsonUtility (public fields and [SerializeField] fields, through Newtonsoft.Json), SystemInfo, QualitySettings,
// ParticleSystem (plays and stops by the PlayerLoop's clock; nothing is drawn).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] _names = new string[32];
        private int _mask;

        static LayerMask()
        {
            _names[0] = "Default"; _names[1] = "TransparentFX"; _names[2] = "Ignore Raycast"; _names[4] = "Water"; _names[5] = "UI";
        }

        public int value { get { return _mask; } set { _mask = value; } }

        // the host or a test may name the project's own layers
        public static void SetLayerName(int layer, string name) { _names[layer] = name; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (_names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? _names[layer] ?? "" : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }

        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { _mask = intVal }; }
    }

    [Serializable]
    public struct RangeInt
    {
        public int start;
        public int length;

        public RangeInt(int start, int length) { this.start = start; this.length = length; }
        public int end { get { return start + length; } }
    }

    public static class Graphics
    {
        /// <summary>
        /// Every Blit overload does nothing here, so dest keeps its old contents; Unity copies the
        /// source into it, through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
    }

    public static class JsonUtility
    {
        private sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
                            list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        }

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, _settings); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, _settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, _settings); }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed, settable values; Unity reports the running device's own figures and offers them
        /// read-only.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = "00000000-0000-0000-0000-000000000000";
        public static string deviceModel { get; set; } = "PC";
        public static string deviceName { get; set; } = "PC";
        public static DeviceType deviceType { get; set; } = DeviceType.Desktop;
        public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
        public static int systemMemorySize { get; set; } = 8192;
        public static int graphicsMemorySize { get; set; } = 1024;
        public static string graphicsDeviceName { get; set; } = "None";
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        /// <summary>
        /// The level is always 0 and SetQualityLevel ignores its index; Unity switches to the given
        /// level and reports it.
        /// </summary>
        public static int GetQualityLevel() { return 0; }
        public static void SetQualityLevel(int index) { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        private float _startedAt = -1f;
        private bool _paused;

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get { return ps._duration; } set { ps._duration = value; } }
            public bool loop { get { return ps._loop; } set { ps._loop = value; } }
            public float simulationSpeed { get { return ps._speed; } set { ps._speed = value; } }
            /// <summary>
            /// Stored in the MainModule copy itself, not in the system, so a value set on one copy
            /// is gone the next time main is read; in Unity the module writes through to the
            /// particle system.
            /// </summary>
            public bool playOnAwake { get; set; }
        }

        internal float _duration = 5f;
        internal bool _loop = true;
        internal float _speed = 1f;

        public MainModule main { get { return new MainModule { ps = this }; } }
        public float duration { get { return _duration; } }
        public bool loop { get { return _loop; } set { _loop = value; } }
        /// <summary>
        /// The setter ignores its value; Unity moves playback to it. Reading counts from the last
        /// Play at simulationSpeed: played at Time.time 2 with speed 0.5 gives 1.5 at Time.time 5.
        /// </summary>
        public float time { get { return _startedAt < 0f ? 0f : (Time.time - _startedAt) * _speed; } set { } }
        public bool isPlaying { get { return _startedAt >= 0f && !_paused && (_loop || time < _duration); } }
        public bool isStopped { get { return _startedAt < 0f; } }
        public bool isPaused { get { return _paused; } }
        public bool isEmitting { get { return isPlaying; } }
        /// <summary>
        /// Always 0 here; Unity counts the live particles.
        /// </summary>
        public int particleCount { get { return 0; } }

        private IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) { p._startedAt = Time.time; p._paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Family(withChildren)) p._startedAt = -1f; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) p._paused = true; }
        /// <summary>
        /// Clear, Simulate and Emit do nothing here, where Unity removes, advances or spawns
        /// particles.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
        public void Emit(int count) { }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }
    }

    public sealed class ParticleSystemRenderer : Renderer { }
}
