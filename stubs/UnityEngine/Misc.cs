// Stand-in for the Unity engine's small services (Input, GUI, Screen, SystemInfo, QualitySettings, PlayerPrefs,
// Debug, script attributes): plain statics the host sets and reads; no devices, window or disk.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static Touch[] mTouches = new Touch[0];
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return mTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])mTouches.Clone(); } }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }

        // Host side: fingers on the screen now (none clears them); keys; mouse buttons.
        public static void SetTouches(params Vector2[] positions)
        {
            mTouches = Array.ConvertAll(positions, p => new Touch { position = p });
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed) held.Remove(key);
            else if (held.Add(key)) down.Add(key);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed) buttons.Add(button); else buttons.Remove(button);
        }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            mTouches = new Touch[0];
            held.Clear(); down.Clear(); buttons.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class GUI
    {
        public static List<string> labels = new List<string>();
        static Vector2? pendingClick, click;

        /// <summary>
        /// Records the text instead of drawing it, unlike Unity's GUI.Label, which draws and keeps
        /// nothing; labels holds only the texts of the current pass.
        /// </summary>
        public static void Label(Rect position, string text) { labels.Add(text); }

        // True once, for the first button under the click made before this OnGUI pass.
        public static bool Button(Rect position, string text)
        {
            if (click == null || !position.Contains(click.Value)) return false;
            click = null;
            return true;
        }

        public static void Click(Vector2 point) { pendingClick = point; }

        internal static void BeginPass() { labels.Clear(); click = pendingClick; pendingClick = null; }
        internal static void EndPass() { click = null; }
        internal static void Reset() { labels.Clear(); click = pendingClick = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields fixed at 960 by 540 in this stub; in Unity these are read-only properties
        /// that report the real screen or window.
        /// </summary>
        public static int width = 960, height = 540;
        public static int sleepTimeout;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string in this stub, so every run shares one id, unlike Unity, which reports an
        /// identifier of the device.
        /// </summary>
        public static string deviceUniqueIdentifier = "device-standin";
    }

    public static class QualitySettings
    {
        internal static int level;
        public static void SetQualityLevel(int index) { level = index; }
    }

    // In memory only.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
