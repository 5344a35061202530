// Stand-in for UnityEngine.Screen, Input (with Touch) and Cursor: the screen size the host sets, and the
// pointer and touches a test or the host feeds in (Input.SetMouse, Input.SetTouches, Input.SetMouseButton).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable in this stub, to stand for the host's window; in Unity width and height are
        /// read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        /// <summary>
        /// Always the full screen here; Unity leaves out areas such as notches on devices that have
        /// them.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        /// <summary>
        /// The refresh rate is fixed at 60 and resolutions lists only this one, whereas Unity
        /// reports the display's real modes.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public TouchType type { get; set; }
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly bool[] _buttons = new bool[3];
        private static readonly int[] _downFrame = { -1, -1, -1 };
        private static readonly int[] _upFrame = { -1, -1, -1 };
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get; set; } = true;
        public static bool mousePresent { get; set; } = true;
        public static bool anyKey { get { return _keys.Count > 0 || _buttons[0] || _buttons[1] || _buttons[2]; } }
        public static string inputString { get; set; } = "";
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        public static void SetTouches(params Touch[] touches) { _touches = touches ?? new Touch[0]; }
        public static void SetMouse(Vector3 position) { mousePosition = position; }

        // presses or releases a mouse button in the current frame: GetMouseButtonDown/Up answer for this frame
        public static void SetMouseButton(int button, bool down)
        {
            if (_buttons[button] == down) return;
            _buttons[button] = down;
            if (down) _downFrame[button] = Time.frameCount; else _upFrame[button] = Time.frameCount;
        }

        public static void SetKey(KeyCode key, bool down) { if (down) _keys.Add(key); else _keys.Remove(key); }

        public static bool GetMouseButton(int button) { return _buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return _downFrame[button] == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return _upFrame[button] == Time.frameCount; }
        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
        /// <summary>
        /// Key presses and releases, key names, buttons and any axis but the scroll wheel always
        /// read false or zero here; Unity reports them from live input and its Input Manager,
        /// throwing for names it does not know.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(string name) { return false; }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetButton(string name) { return false; }
        public static bool GetButtonDown(string name) { return false; }
        public static bool GetButtonUp(string name) { return false; }
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? mouseScrollDelta.y : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        /// <summary>
        /// Empty in this stub; Unity sets all axes and buttons back to zero for one frame.
        /// </summary>
        public static void ResetInputAxes() { }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
