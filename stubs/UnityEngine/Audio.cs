// Stand-in for UnityEngine.AudioSource and AudioListener: no sound is made; the source keeps its clip and
// settings, and isPlaying holds while a played clip would last (by the PlayerLoop's clock).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private float _startedAt = -1f;
        private bool _paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        public float time
        {
            get { return _startedAt < 0f ? 0f : (Time.unscaledTime - _startedAt) * pitch; }
            set { _startedAt = Time.unscaledTime - value / (pitch == 0f ? 1f : pitch); }
        }

        public bool isPlaying
        {
            get
            {
                if (_startedAt < 0f || _paused) return false;
                if (loop || clip == null) return true;
                return time < clip.length;
            }
        }

        // the clips played through PlayOneShot, for a test to read
        public readonly System.Collections.Generic.List<AudioClip> oneShots = new System.Collections.Generic.List<AudioClip>();

        public void Play() { _paused = false; _startedAt = Time.unscaledTime; }
        /// <summary>
        /// Both delay overloads ignore the delay and start now, unlike Unity, which starts the clip
        /// after it.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { _startedAt = -1f; _paused = false; }
        /// <summary>
        /// Pause doesn't hold time still here, unlike Unity, which keeps the position while paused.
        /// </summary>
        public void Pause() { _paused = true; }
        public void UnPause() { _paused = false; }
        public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
        public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add(c); }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
