// Stand-in for Unity's static services (Time, Input, Cursor, Application, Debug, PlayerPrefs):
// the members this project calls, plus setters for the host (press a key, set an axis).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None,
        Return,
        Escape,
        Space,
        C,
        LeftShift,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var value) ? value : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>Host: the key goes down now and is held until released.</summary>
        public static void PressKey(KeyCode key)
        {
            if (_held.Add(key)) _down.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (_held.Remove(key)) _up.Add(key);
        }

        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            _held.Clear();
            _axes.Clear();
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        private static string _persistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Runner");

        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(_persistentDataPath).FullName;
            set => _persistentDataPath = value;
        }

        /// <summary>
        /// The assembly's version to three parts; Unity gives the version set in the project's
        /// player settings.
        /// </summary>
        public static string version => typeof(Application).Assembly.GetName().Version.ToString(3);

        /// <summary>Ends the host's loop.</summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>Values live in a file in persistentDataPath, read again when that path changes.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _file;

        public static void SetString(string key, string value) => Values()[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key, null), out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));

        public static float GetFloat(string key, float defaultValue = 0f) =>
            float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public static void DeleteAll() => Values().Clear();

        /// <summary>
        /// Only Save writes the file; Unity also saves PlayerPrefs on quitting, which Quit here
        /// does not.
        /// </summary>
        public static void Save() => File.WriteAllLines(_file, Values().Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));

        private static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
            if (_file != file)
            {
                _file = file;
                _values = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
                    : new Dictionary<string, string>();
            }
            return _values;
        }
    }
}
