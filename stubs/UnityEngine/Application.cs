// Stand-in for UnityEngine.Application, PlayerPrefs, Resources and Debug (Unity engine): save folder, quit, key store, registered assets, console log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>A real folder: $GAME_DATA_PATH if set, else ~/.local/share/sybevik-rpg; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "sybevik-rpg");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isPlaying
        {
            // Always true in this stub, where Unity gives false in the Editor outside Play mode.
            get { return true; }
        }

        /// <summary>Sends OnApplicationQuit to the scene's scripts and sets Engine.QuitRequested.</summary>
        public static void Quit()
        {
            Engine.Quit();
        }
    }

    /// <summary>Key store kept as JSON in PlayerPrefs.json in persistentDataPath; written on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_values;
        private static string s_file;

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_values == null || file != s_file)
                {
                    s_file = file;
                    s_values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return s_values;
            }
        }

        /// <summary>
        /// Unity holds PlayerPrefs changes in memory until Save or a normal quit writes them; here
        /// no change waits for either.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            if (!Values.TryGetValue(key, out object value) || value == null || (value is string) != (typeof(T) == typeof(string)))
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            string json = JsonConvert.SerializeObject(Values, Formatting.Indented);
            File.WriteAllText(s_file, json);
        }
    }

    /// <summary>Assets by path: Load returns what the host registered with Register, else null.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: makes Load(path) return the asset.</summary>
        public static void Register(string path, Object asset)
        {
            s_assets[path] = asset;
        }

        /// <summary>Stand-in only: forgets every registered asset.</summary>
        public static void Clear()
        {
            s_assets.Clear();
        }

        public static Object Load(string path)
        {
            return s_assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    /// <summary>Console log: Log to standard output, warnings, errors and exceptions to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        /// <summary>
        /// The context is ignored here; Unity uses it to highlight that object when the Console
        /// entry is selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }
}
