// Stand-in for Unity's engine: PlayerPrefs, kept as JSON in <persistentDataPath>/playerprefs.json.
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

        static string Get(string key) => Prefs.TryGetValue(key, out string v) ? v : null;

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // Writes the file on every set, whereas Unity writes preferences to disk on quit or on
            // PlayerPrefs.Save.
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key, int def = 0) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : def;
    }
}
