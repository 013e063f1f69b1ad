// Stand-in for the Unity engine: PlayerPrefs, saved keys kept as JSON in PlayerPrefs.json under
// Application.persistentDataPath, read at first use and written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Write();
        }

        static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));

        // Numbers come back from the file as long or double: convert to the type asked for.
        static T Get<T>(string key, T defaultValue) =>
            Values.TryGetValue(key, out object v) && v != null ? (T)System.Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }
    }
}
