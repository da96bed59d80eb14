// Stand-in for UnityEngine.Input, KeyCode, Screen, Resolution and Cursor: the mouse and keys are fed by the player program
// (Input.SetMousePosition, SetMouseButton, SetKey, SetMouseScroll); a "down"/"up" lasts the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> s_keyChanged = new Dictionary<KeyCode, int>();
        private static readonly bool[] s_buttons = new bool[3];
        private static readonly int[] s_buttonChanged = { -1, -1, -1 };

        public static Vector3 mousePosition { get; private set; }

        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && ChangedThisFrame(key); }

        public static bool GetMouseButton(int button) { return s_buttons[button]; }

        // A change fed between frames counts as "down"/"up" during the frame that follows.
        public static bool GetMouseButtonDown(int button) { return s_buttons[button] && s_buttonChanged[button] == Time.frameCount; }

        public static bool GetMouseButtonUp(int button) { return !s_buttons[button] && s_buttonChanged[button] == Time.frameCount; }

        private static bool ChangedThisFrame(KeyCode key)
        {
            int frame;
            return s_keyChanged.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        public static void SetMouseScroll(Vector2 delta) { mouseScrollDelta = delta; }

        public static void SetMouseButton(int button, bool down)
        {
            if (s_buttons[button] == down) return;
            s_buttons[button] = down;
            s_buttonChanged[button] = Time.frameCount + 1;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (s_keys.Contains(key) == down) return;
            if (down) s_keys.Add(key); else s_keys.Remove(key);
            s_keyChanged[key] = Time.frameCount + 1;
        }

        internal static void ResetAll()
        {
            s_keys.Clear();
            s_keyChanged.Clear();
            for (int i = 0; i < s_buttons.Length; i++)
            {
                s_buttons[i] = false;
                s_buttonChanged[i] = -1;
            }
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return width + " x " + height; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; }

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
