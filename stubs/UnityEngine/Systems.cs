// Stand-in for Unity's engine: time, logging, input that the host sets for the next frame, the
// application, screen and quality settings, and PlayerPrefs kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum KeyCode
    {
        Space,
        S
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    // The host sets what the next frame sees; key presses and button edges last one frame.
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouseDown;
        private static bool mouseUp;
        private static Touch[] touches = { };

        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported { get; private set; }
        public static int touchCount => touches.Length;

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only the left button (0) is modeled, so 1 and 2 always answer false here; Unity also
            // reports the right and middle buttons.
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        // The left button goes down (true) or up (false).
        public static void SetMouseButton(bool down)
        {
            mouseDown = down;
            mouseUp = !down;
        }

        // Touches stay until set again; none turns touch support off.
        public static void SetTouches(params Touch[] current)
        {
            touches = current;
            touchSupported = current.Length > 0;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // Set by Quit; the host's loop ends on it.
        public static bool hasQuit { get; internal set; }

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size shows at once here, whereas Unity applies a resolution change only when
            // the current frame has finished.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        private static int level = 3;

        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int vSyncCount { get; set; }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // applyExpensiveChanges is ignored here, and the new level only changes what
            // GetQualityLevel returns; Unity also applies the level's rendering settings.
            level = Math.Clamp(index, 0, names.Length - 1);
        }
    }

    // Typed values in memory; a getter answers its default when the key holds another type.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

        public static bool HasKey(string key) => values.ContainsKey(key);

        /// <summary>
        /// Nothing is written here, so values last only while the process runs; Unity writes them
        /// to disk.
        /// </summary>
        public static void Save()
        {
        }

        public static void DeleteAll() => values.Clear();

        private static T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }
    }
}
