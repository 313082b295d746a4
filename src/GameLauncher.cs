/*
 * Creates and initialises the SDK wrapper, attaches the main-thread dispatcher and the assets
 * updater to this object, then starts a version check. From there the updater's state changes
 * drive the flow, which ends in the login screen once the update finishes.
 */
using System.IO;
using UnityEngine;
using MFUI;

/// <summary>
/// The boot scene's start: sets up the SDK, brings the assets up to date, then enters the login state.
/// </summary>
public class GameLauncher : MonoBehaviour
{
    AssetsUpdater updater;

    // The updater's local folder.
    public static DirectoryInfo AssetsDir
    {
        get { return new DirectoryInfo(Application.persistentDataPath + "/assets"); }
    }

    void Start()
    {
        MFSDKWrapper.CreateInstance();
        MFSDKWrapper.Instance.init();
        gameObject.AddComponent<AsyncDispatcher>();
        updater = gameObject.AddComponent<AssetsUpdater>();
        updater.OnStateChange = OnStateChange;
        // An absent AssetsUrl key gives an empty URL rather than an error.
        updater.Init(AppConfig.Instance.GetString("AssetsUrl", ""), AssetsDir);
        updater.CheckVersion();
    }

    void OnStateChange(AssetsUpdater.State oldState)
    {
        switch (updater.state)
        {
            case AssetsUpdater.State.StateAskUpdate:
                ComfirmPop.Popup(Msg("update_title"), string.Format(Msg("update_ask"), AssetsUpdater.FileSizeText(updater.totalSize)),
                    delegate(bool ok)
                    {
                        if (ok)
                        {
                            updater.StartUpdate();
                        }
                        else
                        {
                            // Declining the update quits instead of going on with the current
                            // assets.
                            Application.Quit();
                        }
                    }, true, true, null, null);
                break;
            case AssetsUpdater.State.StateFaied:
                // The callback ignores the answer and Cancel is hidden, so any tap restarts the
                // check and a failure repeats until it succeeds.
                ComfirmPop.Popup(Msg("update_failed"), updater.error, delegate(bool ok) { updater.CheckVersion(); }, true, false, null, null);
                break;
            case AssetsUpdater.State.StateFinished:
                ScreenViewMgr.Instance.Replace("StateLogin", new object[] { false });
                break;
        }
    }

    static string Msg(string key)
    {
        return LangManager.GetMsg(LangMsgType.GameData, key);
    }
}
