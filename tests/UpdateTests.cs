// Asset update from the stand-in CDN and AssetsUpdater's statics, the start, entering the game, the version re-check.
using System;
using System.Collections.Generic;
using System.IO;
using CommonUI.Display;
using UnityEngine;
using Xunit;
using S = AssetsUpdater.State;

public class UpdateTests : IDisposable
{
    const string Cdn = "http://127.0.0.1:8600/cdn/";
    /// <summary>
    /// The served Android files also act as the expected contents of every update.
    /// </summary>
    static readonly string Android = Path.Combine(AppContext.BaseDirectory, "cdn", "Android");
    static UIStage Stage { get { return UIStage.Instance; } }

    /// <summary>
    /// Update's handler appends each new state here; asked stays -1 until the updater asks to
    /// update and then holds totalSize.
    /// </summary>
    readonly List<S> states = new List<S>();
    long asked = -1;

    public UpdateTests()
    {
        TestHost.EnsureServer();
        Host.Reset();
    }

    // Later tests find the default device folder again.
    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XSANGUO_DATA", null);
    }

    static string TempDir()
    {
        // A new uniquely named folder for each call, so an update starts from an empty local
        // directory unless the test fills it.
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xsg-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    // One check, and the update it asks for, run to its end.
    AssetsUpdater Update(string url, string dir, Action<AssetsUpdater> onVerify = null)
    {
        states.Clear();
        GameObject go = new GameObject("updater");
        go.AddComponent<AsyncDispatcher>();
        AssetsUpdater u = go.AddComponent<AssetsUpdater>();
        // Each change records the new state; an update prompt is accepted at once, and at
        // StateVerify the optional hook may change files before the final check.
        u.OnStateChange = old =>
        {
            states.Add(u.state);
            if (u.state == S.StateAskUpdate) { asked = u.totalSize; u.StartUpdate(); }
            if (u.state == S.StateVerify && onVerify != null) onVerify(u);
        };
        u.Init(url, new DirectoryInfo(dir));
        u.CheckVersion();
        // The run ends on either final state; StateFaied is spelled as the enum declares it.
        Assert.True(TestHost.RunUntil(() => u.state == S.StateFinished || u.state == S.StateFaied));
        return u;
    }

    // A copy of the stand-in CDN's Android folder with one file replaced, served under cdn/<name>/.
    static string CdnCase(string name, string file, string text)
    {
        // Files are copied into cdn/<name>/Android under the base directory and overwritten there,
        // so the case is served under Cdn + name + "/".
        string dst = Path.Combine(AppContext.BaseDirectory, "cdn", name, "Android");
        foreach (string f in Directory.GetFiles(Android, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dst, Path.GetRelativePath(Android, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to, true);
        }
        File.WriteAllText(Path.Combine(dst, file), text);
        return Cdn + name + "/";
    }

    [Fact]
    public void FullUpdate_FilesLand_SecondCheckFetchesNothing()
    {
        string dir = TempDir();
        AssetsUpdater u = Update(Cdn, dir);
        Assert.True(u.state == S.StateFinished, u.error);
        Assert.Contains(S.StateVerify, states);
        // notice.txt must land byte for byte, while config.json is expected to come unpacked from
        // config.json.z with no .z file left behind.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Android, "data/notice.txt")), File.ReadAllBytes(Path.Combine(dir, "data/notice.txt")));
        Assert.Contains("\"packed\": true", File.ReadAllText(Path.Combine(dir, "data/config.json")));
        Assert.False(File.Exists(Path.Combine(dir, "data/config.json.z")));
        Assert.Contains("1.0.1", File.ReadAllText(Path.Combine(dir, "version.json")));
        Assert.Equal(3, File.ReadAllLines(Path.Combine(dir, "filelist.txt")).Length);

        // A second check in the same folder is expected to fetch nothing: only Init, CheckVersion
        // and Finished, with a total size of 0.
        u = Update(Cdn, dir);
        Assert.Equal(new[] { S.StateInit, S.StateCheckVersion, S.StateFinished }, states);
        Assert.Equal(0, u.totalSize);
    }

    [Fact]
    public void Errors_TooOldNoServerBadMd5_PartialFileResumed()
    {
        // A MinAppVersion of 9.0.0 is expected to give ErrorTooOld, and port 1, where nothing
        // listens, ErrorConnectFail.
        string tooOld = CdnCase("tooold", "version.json", "{\"Version\":\"1.0.1\",\"MinAppVersion\":\"9.0.0\"}");
        Assert.Equal(AssetsUpdater.ErrorCode.ErrorTooOld, Update(tooOld, TempDir()).errorCode);
        Assert.Equal(AssetsUpdater.ErrorCode.ErrorConnectFail, Update("http://127.0.0.1:1/cdn/", TempDir()).errorCode);

        string sum = File.ReadAllText(Path.Combine(Android, "filelist.sum"));
        // The MD5 of notice.txt is read as the 32 characters after "data/notice.txt","; replacing
        // it with zeros must fail verification.
        string md5 = sum.Split("\"data/notice.txt\",\"")[1].Substring(0, 32);
        string badMd5 = CdnCase("badmd5", "filelist.sum", sum.Replace(md5, new string('0', 32)));
        Assert.Equal(AssetsUpdater.ErrorCode.ErrorVerify, Update(badMd5, TempDir()).errorCode);
        // Changing the entry's ",198,147," to ",198,140," is expected to give ErrorUnknown.
        string badLength = CdnCase("badlength", "filelist.sum", sum.Replace(",198,147,", ",198,140,"));
        Assert.Equal(AssetsUpdater.ErrorCode.ErrorUnknown, Update(badLength, TempDir()).errorCode);
        // A file spoilt on disk after its download fails the final verification.
        AssetsUpdater u = Update(Cdn, TempDir(), v => File.AppendAllText(Path.Combine(v.localDir.FullName, "data/notice.txt"), "x"));
        Assert.Equal(AssetsUpdater.ErrorCode.ErrorVerify, u.errorCode);
        // After a failed verification, version.json must not be written.
        Assert.False(File.Exists(Path.Combine(u.localDir.FullName, "version.json")));

        string dir = TempDir();
        byte[] plain = File.ReadAllBytes(Path.Combine(Android, "data/notice.txt"));
        Directory.CreateDirectory(Path.Combine(dir, "data"));
        // The folder holds the first 100 bytes of notice.txt and a downloads.txt naming it with
        // its MD5, which is the state of a download left partway.
        File.WriteAllBytes(Path.Combine(dir, "data/notice.txt"), plain[..100]);
        File.WriteAllText(Path.Combine(dir, "downloads.txt"), "[\"data/notice.txt\",\"" + md5 + "\"]\n");
        Assert.True(Update(Cdn, dir).state == S.StateFinished);
        // Only the rest is asked for: a 500-byte notice.txt would give 400 plus the size of
        // config.json.z.
        Assert.Equal(plain.Length - 100 + new FileInfo(Path.Combine(Android, "data/config.json.z")).Length, asked);
        Assert.Equal(plain, File.ReadAllBytes(Path.Combine(dir, "data/notice.txt")));
        Assert.False(File.Exists(Path.Combine(dir, "downloads.txt")));
    }

    [Fact]
    public void UpdaterStatics()
    {
        // 1536 / 1024 = 1.5 gives "1.5KB"; the space in the path becomes %20; filename "a/b" with
        // suffix "v2" gives "a/b_v2.z".
        Assert.Equal("1.5KB", AssetsUpdater.FileSizeText(1536));
        Assert.Equal("http://h/cdn/a%20b/c.txt", AssetsUpdater.GetRemoteFileUrl("http://h/cdn/", "a b/c.txt"));
        Assert.Equal("a/b_v2.z", new AssetsUpdater.FileChecksum { filename = "a/b", suffix = "v2", zipsize = 5 }.downloadname);
    }

    // The Player's boot scene on a fresh device, its update accepted, up to the login screen.
    static string Start()
    {
        // Every run gets a new data folder through XSANGUO_DATA, which Dispose clears, and the SDK
        // user updater1.
        MFUI.MFUIFormManager.Instance.Dispose(true);
        string data = TempDir();
        Environment.SetEnvironmentVariable("XSANGUO_DATA", data);
        Environment.SetEnvironmentVariable("MFSDK_USER", "updater1");
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<BlurBackground>();
        new GameObject("login_bg").AddComponent<SpriteRenderer>();
        new GameObject("Main").AddComponent<GameLauncher>();
        // btn_ok is tapped on every check, accepting the update prompt and any popup, until the
        // current screen is StateLogin.
        Assert.True(TestHost.RunUntil(() => { Stage.Tap("btn_ok"); return ScreenViewMgr.Instance.Current as StateLogin != null; }));
        return data;
    }

    // Signed in, the announcement closed.
    static string SignedIn()
    {
        string data = Start();
        // Waits until login has filled the server list and a tap on btn_ok succeeds.
        Assert.True(TestHost.RunUntil(() => LoginSession.Instance.ServerList != null && Stage.Tap("btn_ok")));
        return data;
    }

    [Fact]
    public void StartUpdatesThenEntersLoginWithForm()
    {
        string data = Start();
        // Updated files are expected under the assets folder of the data directory.
        Assert.True(File.Exists(Path.Combine(data, "assets", "data", "notice.txt")));
        Assert.Contains("btn_jinru", Stage.Render());
        // After the update, the login background is expected to use a texture 16 pixels wide, and
        // the camera blur to be switched off.
        Assert.Equal(16, GameObject.Find("login_bg").GetComponent<SpriteRenderer>().sprite.texture.width);
        Assert.False(Camera.main.GetComponent<BlurBackground>().enabled);
    }

    [Fact]
    public void EnterTap_ConnectsThenStateMainLoading()
    {
        SignedIn();
        Assert.True(Stage.Tap("btn_jinru"));
        // Entering is expected to connect the game session and move on to StateMainLoading.
        Assert.True(TestHost.RunUntil(() => ScreenViewMgr.Instance.Current as StateMainLoading != null));
        Assert.Equal(GameSession.State.Connected, GameSession.Instance.state);
    }

    [Fact]
    public void VersionDiffersAfterAMinute_LoadingStopsWithRestartPopup()
    {
        string data = SignedIn();
        // The local version.json now says 1.0.0, and time advances 61 seconds so that the next
        // entry checks the version again.
        File.WriteAllText(Path.Combine(data, "assets", "version.json"), "{\"Version\": \"1.0.0\"}");
        Time.Advance(61);
        Assert.True(Stage.Tap("btn_jinru"));
        string text = LangManager.GetMsg(LangMsgType.GameData, "new_version");
        // The restart popup must show with no loading node, and StateLogin must stay current.
        Assert.True(TestHost.RunUntil(() => Stage.Render().Contains(text) && Stage.FindVisible("loading") == null));
        Assert.True(ScreenViewMgr.Instance.Current as StateLogin != null);
        bool restarted = false;
        Host.OnRestart = () => restarted = true;
        Stage.Tap("btn_ok");
        // The restart hook is cleared right after the tap so it cannot fire in later tests.
        Host.OnRestart = null;
        Assert.True(restarted);
    }
}
