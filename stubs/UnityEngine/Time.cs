// Stand-in for UnityEngine.Time: the clock of the PlayerLoop. Each frame lasts PlayerLoop.frameTime seconds
// (unscaled); deltaTime is that times timeScale.
namespace UnityEngine
{
    public static class Time
    {
        private static float _time, _unscaledTime, _realtime, _sinceLevelLoad;
        private static int _frameCount;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return PlayerLoop.frameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return PlayerLoop.frameTime; } }
        /// <summary>
        /// No smoothing in this stub; Unity averages recent deltaTime values.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time { get { return _time; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float fixedTime { get { return _time; } }
        /// <summary>
        /// Advances by the frame step like the other clocks, not by real elapsed time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return _realtime; } }
        public static float timeSinceLevelLoad { get { return _sinceLevelLoad; } }
        public static int frameCount { get { return _frameCount; } }
        public static int captureFramerate { get; set; }

        internal static void Advance(float step)
        {
            _frameCount++;
            _time += step * timeScale;
            _sinceLevelLoad += step * timeScale;
            _unscaledTime += step;
            _realtime += step;
        }

        internal static void LevelLoaded() { _sinceLevelLoad = 0f; }

        internal static void ResetClock()
        {
            _time = _unscaledTime = _realtime = _sinceLevelLoad = 0f;
            _frameCount = 0;
            timeScale = 1f;
        }
    }
}
