// Stand-in for the Unity engine's Input, Screen and Cursor (state fed by the host), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    // Everything is fed by the host: Host.Press(name) makes a button down for the next frame only.
    public static class Input
    {
        private static readonly HashSet<string> pending = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, float> pendingAxes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        internal static Vector3 mousePositionValue;

        internal static void Press(string button) => pending.Add(button);
        internal static void SetAxis(string axisName, float value) => pendingAxes[axisName] = value;

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
            axes.Clear();
            foreach (KeyValuePair<string, float> kv in pendingAxes) axes[kv.Key] = kv.Value;
            pendingAxes.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            axes.Clear();
        }

        internal static void Reset()
        {
            pending.Clear();
            down.Clear();
            pendingAxes.Clear();
            axes.Clear();
            mousePositionValue = Vector3.zero;
        }

        public static Vector3 mousePosition => mousePositionValue;
        public static bool simulateMouseWithTouches { get; set; }
        public static bool mousePresent => true;
        public static int touchCount => 0;

        // A press lasts one frame, so "held" and "went down" are the same frame here.
        public static bool anyKey => down.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKey(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKey(string name) => down.Contains(name);
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => false;
        public static bool GetButton(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => false;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetMouseButton(int button) => down.Contains("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => down.Contains("Mouse" + button);
        public static bool GetMouseButtonUp(int button) => false;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate);
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    // State only; defaults 1920x1080 full screen.
    public static class Screen
    {
        private static readonly Resolution[] available =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 }
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static float dpi => 96f;
        public static Resolution[] resolutions => (Resolution[])available.Clone();
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            width = w;
            height = h;
            fullScreenMode = mode;
            fullScreen = mode != FullScreenMode.Windowed;
        }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    // State only.
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static Texture2D texture;
        internal static Vector2 hotspot;

        public static void SetCursor(Texture2D tex, Vector2 hotspotPoint, CursorMode cursorMode)
        {
            texture = tex;
            hotspot = hotspotPoint;
        }
    }
}
