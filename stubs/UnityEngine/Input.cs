// Stand-in for UnityEngine.Input, KeyCode, Screen, Resolution and Cursor: the mouse and keys are fed by the player program
// (Input.SetMousePosition, SetMouseButton, SetKey, SetMouseScroll); a "down"/"up" lasts the next frame only. As Unity keeps
// the screen mode between runs, Screen keeps its resolution and full-screen flag in EngineLoop.DataPath/Screen.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only these four keys are defined, with the same values as in Unity, whose KeyCode has many
    /// more.
    /// </summary>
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
        private sealed class Mode
        {
            public int Width = 1920;
            public int Height = 1080;
            public bool FullScreen;
        }

        private static Mode s_mode;

        private static string FilePath { get { return Path.Combine(EngineLoop.DataPath, "Screen.json"); } }

        private static Mode Current
        {
            get
            {
                if (s_mode == null)
                {
                    s_mode = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Mode>(File.ReadAllText(FilePath)) ?? new Mode() : new Mode();
                }
                return s_mode;
            }
        }

        internal static void Reload() { s_mode = null; }

        public static int width { get { return Current.Width; } }

        public static int height { get { return Current.Height; } }

        public static bool fullScreen
        {
            get { return Current.FullScreen; }
            set { SetResolution(width, height, value); }
        }

        /// <summary>
        /// The refresh rate is fixed at 60 here, while Unity reports the display's own rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        /// <summary>
        /// This stub always returns the same two modes, while Unity lists the modes the display
        /// supports.
        /// </summary>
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
            Current.Width = width;
            Current.Height = height;
            Current.FullScreen = fullscreen;
            Directory.CreateDirectory(EngineLoop.DataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current, Formatting.Indented));
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// Only a stored flag here; in Unity, setting it also shows or hides the system cursor.
        /// </summary>
        public static bool visible { get; set; } = true;
    }
}
