// Stand-in for Unity's storage and loading: PlayerPrefs (a JSON file), Resources (files beside the program) and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        static Dictionary<string, object> s_Values;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(path) ? "playerprefs.json" : path;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values is not null) return s_Values;
                s_Values = new Dictionary<string, object>();
                Store store = null;
                try
                {
                    if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), Options);
                }
                catch (Exception e) when (e is JsonException || e is IOException)
                {
                    Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
                }
                if (store is null) return s_Values;
                foreach (var kv in store.ints ?? new Dictionary<string, int>()) s_Values[kv.Key] = kv.Value;
                foreach (var kv in store.floats ?? new Dictionary<string, float>()) s_Values[kv.Key] = kv.Value;
                foreach (var kv in store.strings ?? new Dictionary<string, string>()) s_Values[kv.Key] = kv.Value ?? "";
                return s_Values;
            }
        }

        internal static void Unload() { s_Values = null; }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        /// <summary>
        /// Set calls only change memory until Save writes the JSON file, whereas Unity also writes
        /// PlayerPrefs to disk when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var store = new Store();
            foreach (var kv in Values)
            {
                switch (kv.Value)
                {
                    case int i: store.ints[kv.Key] = i; break;
                    case float f: store.floats[kv.Key] = f; break;
                    case string s: store.strings[kv.Key] = s; break;
                }
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, Options));
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Only TextAsset requests are served, from .json or .txt files in a Resources folder
            // beside the program, whereas Unity's Resources.Load returns any asset type.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineLoop.QueueLoad(sceneName);
    }
}
