// Stand-in for the Unity engine's Input and Screen (state fed by the host), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Everything is fed by the host: Host.Press(name) makes a button ("Mouse0" for the left mouse button) down for the next frame only.
    public static class Input
    {
        private static readonly HashSet<string> pending = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static Vector3 mousePositionValue;

        internal static void Press(string button) => pending.Add(button);

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Reset()
        {
            pending.Clear();
            down.Clear();
            mousePositionValue = Vector3.zero;
        }

        public static Vector3 mousePosition => mousePositionValue;
        public static bool simulateMouseWithTouches { get; set; }
        // A press lasts one frame: the button is down, and went down, during that frame.
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButton(string buttonName) => down.Contains(buttonName);
        // The host feeds no axis: every axis reads 0.
        public static float GetAxis(string axisName) => 0f;
        public static bool GetMouseButton(int button) => down.Contains("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => down.Contains("Mouse" + button);
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate);
    }

    // State only: 1920x1080 full screen at the first launch; the mode and size last set are kept in the PlayerPrefs for the next.
    public static class Screen
    {
        private static readonly Resolution[] available =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 }
        };

        public static int width { get; private set; } = PlayerPrefs.GetInt("Screen width", 1920);
        public static int height { get; private set; } = PlayerPrefs.GetInt("Screen height", 1080);
        public static bool fullScreen { get; private set; } = PlayerPrefs.GetInt("Screen full", 1) == 1;
        public static Resolution[] resolutions => (Resolution[])available.Clone();
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
            PlayerPrefs.SetInt("Screen width", w);
            PlayerPrefs.SetInt("Screen height", h);
            PlayerPrefs.SetInt("Screen full", full ? 1 : 0);
        }
    }
}
