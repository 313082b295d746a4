// Stand-in for Unity's engine: PlayerPrefs, kept as JSON in <persistentDataPath>/playerprefs.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (f != file)
                {
                    file = f;
                    prefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        static void Change(Action<Dictionary<string, string>> change)
        {
            change(Prefs);
            Save();
        }

        static string Get(string key) => Prefs.TryGetValue(key, out string v) ? v : null;

        public static void SetString(string key, string value) => Change(p => p[key] = value);
        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string key, string def = "") => Get(key) ?? def;
        public static int GetInt(string key, int def = 0) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : def;
        public static float GetFloat(string key, float def = 0) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : def;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Change(p => p.Remove(key));
        public static void DeleteAll() => Change(p => p.Clear());
        public static void Save() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonSerializer.Serialize(Prefs));
    }
}
