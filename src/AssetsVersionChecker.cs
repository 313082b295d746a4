/*
 * Reads the local version file and downloads the server's copy, putting both version strings into
 * a two-slot array the caller supplies. If asked, and the two differ, it shows a popup whose OK
 * reboots through the SDK. checkVersion runs the check as a coroutine on the shared singleton and
 * throws the results away.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MFUI;

/// <summary>
/// Compares the local assets version with the server's; when they differ it can ask the player to restart.
/// </summary>
public static class AssetsVersionChecker
{
    public static float lastCheckTime;

    /// <summary>
    /// result[0] gets the local version, result[1] the server's; either stays null when it cannot be read.
    /// </summary>
    public static IEnumerator DoCheckVersion(bool prompt, string[] result)
    {
        // Set before any work, so it marks when a check began, even one that later fails.
        lastCheckTime = Time.realtimeSinceStartup;
        string localFile = Path.Combine(GameLauncher.AssetsDir.FullName, AssetsUpdater.VERSION_FILENAME);
        if (File.Exists(localFile))
        {
            result[0] = ReadVersion(File.ReadAllText(localFile));
        }
        using (WWW www = new WWW(AssetsUpdater.GetRemoteFileUrl(AssetsUpdater.url, AssetsUpdater.VERSION_FILENAME)))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debuger.LogWarning("version check failed: " + www.error);
                // On a download error result[1] stays null and no prompt is shown, whatever the
                // local version.
                yield break;
            }
            result[1] = ReadVersion(www.text);
        }
        // Both versions must have been read for a prompt, so a missing local file leaves result[0]
        // null and no popup appears.
        if (prompt && result[0] != null && result[1] != null && result[0] != result[1])
        {
            ComfirmPop.Popup(LangManager.GetMsg(LangMsgType.GameData, "update_title"),
                LangManager.GetMsg(LangMsgType.GameData, "new_version"),
                delegate(bool ok)
                {
                    if (ok)
                    {
                        MFSDKWrapper.Instance.Reboot();
                    }
                }, true, false, null, null);
        }
    }

    public static void checkVersion(bool prompt)
    {
        UnitySingleton.Instance.StartCoroutine(DoCheckVersion(prompt, new string[2]));
    }

    static string ReadVersion(string json)
    {
        Dictionary<string, object> info = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        return info != null && info.ContainsKey("Version") ? info["Version"].ToString() : null;
    }
}
