// Stand-in for the Unity engine's services (Debug, Application, PlayerPrefs), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    // Writes to standard output.
    public static class Debug
    {
        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, type == LogType.Exception || type == LogType.Error ? Environment.StackTrace : "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        internal static bool quitRequested;
        private static string persistentPath;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        // GAME_DATA_DIR if set, else a folder under the user's home; created on first use.
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    persistentPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", productName);
                    Directory.CreateDirectory(persistentPath);
                }
                return persistentPath;
            }
        }

        public static string productName => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
        public static bool runInBackground { get; set; }

        // Sets the flag the host reads (Host.QuitRequested) and raises quitting.
        public static void Quit()
        {
            quitRequested = true;
            quitting?.Invoke();
        }

        /// <summary>
        /// This stub only writes the URL to standard output after an "OpenURL: " prefix, while
        /// Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    // Kept in a JSON file (playerprefs.json) under persistentDataPath, loaded on first use and written on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, JToken> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, JToken> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, JToken>();
                    if (File.Exists(FilePath))
                    {
                        JObject o = JObject.Parse(File.ReadAllText(FilePath));
                        foreach (KeyValuePair<string, JToken> kv in o) values[kv.Key] = kv.Value;
                    }
                }
                return values;
            }
        }

        private static void Set(string key, JToken value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out JToken v) && (v.Type == JTokenType.Float) ? v.Value<float>() : defaultValue;

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, JToken> kv in Values) o[kv.Key] = kv.Value;
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }
    }
}
