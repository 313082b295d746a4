/*
 * Lazily parses the JSON config into a key/value map the first time Instance is read, then answers
 * typed lookups that fall back to the caller's default.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Run-time settings read once from StreamingAssets/AppConfig.json.
/// </summary>
public class AppConfig
{
    static AppConfig instance;
    Dictionary<string, object> values;

    public static AppConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AppConfig();
                instance.values = MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "AppConfig.json"))) as Dictionary<string, object>;
            }
            return instance;
        }
    }

    public string GetString(string key, string defaultValue)
    {
        object value;
        // A key that is present but holds a JSON null counts as missing. Any other value is turned
        // to text, so a number 5 gives "5".
        return values.TryGetValue(key, out value) && value != null ? value.ToString() : defaultValue;
    }

    public bool GetBool(string key, bool defaultValue)
    {
        object value;
        return values.TryGetValue(key, out value) && value is bool ? (bool)value : defaultValue;
    }
}
