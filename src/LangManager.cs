using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum LangMsgType
{
    Network,
    GameData,
    Butt,
    INTERNAL
}

/// <summary>
/// Texts by group and key, read once from StreamingAssets/lang.json; an unknown key gives the key itself.
/// </summary>
public static class LangManager
{
    static Dictionary<string, object> groups;

    public static string GetMsg(LangMsgType type, string key)
    {
        if (groups == null)
        {
            groups = MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "lang.json"))) as Dictionary<string, object>;
        }
        object group, msg;
        if (groups.TryGetValue(type.ToString(), out group) && ((Dictionary<string, object>)group).TryGetValue(key, out msg))
        {
            return msg.ToString();
        }
        return key;
    }
}
