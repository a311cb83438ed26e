// Plain stand-in of Unity (UnityEngine): Input (touches, mouse, keys, scroll set by the host part before a frame), Screen and Camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only some of Unity's key codes exist here, each with the same number Unity gives it.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        // what the host part sets for the coming frame
        internal static readonly List<Touch> nextTouches = new List<Touch>();
        internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        internal static readonly bool[] nextButtons = new bool[3];
        internal static Vector3 nextMouse;
        internal static Vector2 nextScroll;

        static Touch[] _touches = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), previousKeys = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], previousButtons = new bool[3];
        public static Touch[] touches => _touches.ToArray();
        public static int touchCount => _touches.Length;
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static bool anyKey => keys.Count > 0 || buttons.Any(b => b);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !previousKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && previousKeys.Contains(key);
        public static bool GetMouseButton(int b) => buttons[b];
        public static bool GetMouseButtonDown(int b) => buttons[b] && !previousButtons[b];
        public static bool GetMouseButtonUp(int b) => !buttons[b] && previousButtons[b];

        internal static void beginFrame()
        {
            previousKeys.Clear(); previousKeys.UnionWith(keys);
            keys.Clear(); keys.UnionWith(nextKeys);
            for (int i = 0; i < 3; i++) { previousButtons[i] = buttons[i]; buttons[i] = nextButtons[i]; }
            mousePosition = nextMouse;
            mouseScrollDelta = nextScroll;
            nextScroll = Vector2.zero;
            _touches = nextTouches.ToArray();
            // a touch that began or moved stays stationary next frame; an ended one goes
            for (int i = nextTouches.Count - 1; i >= 0; i--)
            {
                Touch t = nextTouches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { nextTouches.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                nextTouches[i] = t;
            }
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        /// <summary>
        /// refreshRate is always 60 here, whereas Unity reports the display's actual rate.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
}
