// Stand-in for the Unity engine: PlayerPrefs (kept for the run; Save writes JSON to Engine.PlayerPrefsPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Each value type has its own dictionary, so one key can hold an int, a float and a string
        /// at once, unlike Unity, which keeps one value per key.
        /// </summary>
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;

        static Store S
        {
            get
            {
                if (store == null)
                {
                    string p = Engine.PlayerPrefsPath;
                    store = p != null && File.Exists(p) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(p), options) : new Store();
                }
                return store;
            }
        }

        internal static void Clear()
        {
            store = null;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return S.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return S.floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return S.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            S.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            S.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            S.strings[key] = value;
        }

        public static void Save()
        {
            // Only this call writes to disk, and it writes nothing when PlayerPrefsPath is null,
            // whereas Unity also saves on quit.
            if (Engine.PlayerPrefsPath != null) File.WriteAllText(Engine.PlayerPrefsPath, JsonSerializer.Serialize(S, options));
        }
    }
}
