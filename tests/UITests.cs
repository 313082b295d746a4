/*
 * Drives the login screen as the player would, through UIStage: Open resets the host, picks the
 * SDK account through MFSDK_USER, builds the camera and background objects, starts the SDK, then
 * switches to StateLogin and can wait until the account label shows the user and no loading node
 * remains. The tests find visible nodes by name, tap and type into them, and check texts,
 * positions and LoginSession state. UIStage, LoginSession and MFSDKWrapper instances outlive each
 * test, so every test opens the screen afresh, and a changed screen size is set back in a finally
 * block.
 */
using System;
using System.Linq;
using CommonUI.Display;
using CommonUI.Editor.UI;
using MFUI;
using UnityEngine;
using XSanGo.Protocol;
using Xunit;

// The login screen as the Player drives it: boot objects, StateLogin entered, taps by node name.
public class UITests
{
    static UIStage Stage { get { return UIStage.Instance; } }
    static DisplayNode Node(string name) { return Stage.FindVisible(name); }
    static string Text(string name) { return ((UELabel)Node(name)).Text; }
    static string Butt(string key) { return LangManager.GetMsg(LangMsgType.Butt, key); }
    /// <summary>
    /// A visible "loading" node means a request is still running; the tests wait on this before
    /// they tap.
    /// </summary>
    static bool Idle() { return Node("loading") == null; }

    // Opens the login screen signed in as user; with waitLogin, until the labels are filled and no request runs.
    static LoginUI Open(string user, bool waitLogin = true)
    {
        TestHost.EnsureServer();
        Host.Reset();
        // The user name reaches the SDK through this environment variable; the wait below expects
        // lbl_id to show exactly that name.
        Environment.SetEnvironmentVariable("MFSDK_USER", user);
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<BlurBackground>();
        new GameObject("login_bg").AddComponent<SpriteRenderer>();
        MFSDKWrapper.CreateInstance();
        MFSDKWrapper.Instance.init();
        ScreenViewMgr.Instance.Replace("StateLogin", new object[] { false });
        if (waitLogin) Assert.True(TestHost.RunUntil(() => Text("lbl_id") == user && Idle()));
        // Single throws unless exactly one LoginUI sits on the stage.
        return Stage.Children.OfType<LoginUI>().Single();
    }

    [Fact]
    public void OpensFromLayoutAdjustedByStageOffset()
    {
        Stage.SetScreenSize(1236, 700);
        try
        {
            Open("player1", false);
            Assert.Equal(LangManager.GetMsg(LangMsgType.GameData, "version") + VersionInfo.version, Text("lbl_banben"));
            Assert.Null(Node("cav_logo"));
            // Expected positions are written as sums, for example lbl_banben at X 1136 + 50 - 180
            // - 20 = 986 and Y 10 - 30 = -20 on the 1236 by 700 screen.
            Assert.Equal(1136 + 50 - 180 - 20, Node("lbl_banben").X);
            Assert.Equal(10 - 30, Node("lbl_banben").Y);
            Assert.Equal(40 - 50, Node("cav_gonggao").X);
            Assert.Equal(660 - 25, Node("cav_zibeijing").X);
            Assert.Equal(750 - 25, Node("btn_jinru").X);
        }
        finally
        {
            // Set back in finally, so later tests get the default size even when an assert above
            // fails.
            Stage.SetScreenSize(UIStage.SCREEN_WIDTH, UIStage.SCREEN_HEIGHT);
        }
    }

    [Fact]
    public void NoticesStackWithTenUnitGaps()
    {
        Open("player1");
        UEScrollPan pan = (UEScrollPan)Node("scl_gonggao");
        // two one-line notices (30 high): title, content, title, content
        UETextBoxHtml[] boxes = pan.Children.Cast<UETextBoxHtml>().ToArray();
        // Boxes 30 high with gaps of 10 start at 10, 10 + 30 + 10 = 50, 90 and 130.
        Assert.Equal(new float[] { 10, 50, 90, 130 }, boxes.Select(b => b.Y));
        Assert.DoesNotContain("<font", boxes[1].RichTextLayer.Text);
        // The last box ends at 130 + 30 = 160; the content height is expected to be the larger of
        // that and the pan height, plus 20.
        Assert.Equal(Math.Max(160, pan.Height) + 20, pan.ContentHeight);
    }

    [Fact]
    public void SignInFillsLabelsAndServerListChangesThem()
    {
        Open("player1");
        // btn_ok closes the announcement; server 1 is expected to show zone "01" with the
        // state_582 text, the name 桃园 and no img_xin.
        Stage.Tap("btn_ok");
        Assert.Equal("01" + Butt("state_582"), Text("lbl_qu"));
        Assert.Equal("桃园", Text("lbl_server"));
        Assert.Null(Node("img_xin"));

        // Tapping the zone field opens the server list; choosing a server closes it, so
        // btn_server_1 is no longer visible.
        Assert.True(Stage.Tap("cav_qubeijing"));
        Assert.Contains("btn_server_4", Stage.Render());
        Assert.True(Stage.Tap("btn_server_3"));
        Assert.Null(Node("btn_server_1"));
        Assert.Equal("03" + Butt("state_582"), Text("lbl_qu"));
        Assert.Equal("官渡", Text("lbl_server"));
        // Server 3 shows img_xin with image 12 and server 2 with image 14, while server 1 shows
        // none.
        Assert.Equal(12, ((UEImageBox)Node("img_xin")).ImageIndex);
        Stage.Tap("cav_qubeijing");
        Stage.Tap("btn_server_2");
        Assert.Equal(14, ((UEImageBox)Node("img_xin")).ImageIndex);
        Stage.Tap("cav_qubeijing");
        Stage.Tap("btn_server_1");
        Assert.Null(Node("img_xin"));

        // logout empties the labels; then the server field restarts the SDK login
        MFSDKWrapper.Instance.Logout();
        Assert.Equal(string.Empty, Text("lbl_id") + Text("lbl_qu") + Text("lbl_server"));
        Assert.Null(Node("img_xin"));
        Assert.True(Stage.Tap("cav_qubeijing"));
        Assert.True(TestHost.RunUntil(() => Text("lbl_id") == "player1" && Idle()));

        // the account field switches to the SDK's other account
        Assert.True(Stage.Tap("cav_zibeijing"));
        // The SDK's other account for player1 is expected to be player1_2.
        Assert.True(TestHost.RunUntil(() => Text("lbl_id") == "player1_2" && Idle()));
    }

    [Fact]
    public void AnnouncementThenActivationCode()
    {
        // newbie1 must see the announcement text first; the code field appears only after btn_ok
        // closes it.
        Open("newbie1");
        Assert.Equal("欢迎来到三国世界，请文明游戏。", Text("lbl_text"));
        Assert.Null(Node("txt_code"));
        Assert.True(Stage.Tap("btn_ok"));
        Assert.True(Stage.TypeText("txt_code", "NOPE"));
        Stage.Tap("btn_active");
        // A wrong code shows 激活码无效 and leaves the account inactive; XSG2026 activates it and
        // removes the field.
        Assert.True(TestHost.RunUntil(() => Stage.Render().Contains("激活码无效")));
        Assert.False(LoginSession.Instance.IsActive);

        Stage.TypeText("txt_code", "XSG2026");
        Stage.Tap("btn_active");
        Assert.True(TestHost.RunUntil(() => LoginSession.Instance.IsActive));
        Assert.Null(Node("txt_code"));
    }

    [Fact]
    public void EnterNeedsServerAndActiveAccount()
    {
        LoginUI ui = Open("newbie2");
        Stage.Tap("btn_ok");
        // The tap lands, but with the account inactive, nothing starts: after three frames no
        // loading node shows and StateLogin stays current.
        Assert.True(Stage.Tap("btn_jinru"));
        TestHost.Frames(3);
        Assert.True(Idle());
        Assert.IsType<StateLogin>(ScreenViewMgr.Instance.Current);

        Stage.TypeText("txt_code", "WELCOME");
        Stage.Tap("btn_active");
        Assert.True(TestHost.RunUntil(() => LoginSession.Instance.IsActive && Idle()));
        // Clearing the chosen server makes entering show a toast with the state_580 text;
        // advancing time by Tip.DURATION and running two frames removes it.
        ui.OnServerSelected(null);
        Stage.Tap("btn_jinru");
        Assert.Contains("toast \"" + Butt("state_580") + "\"", Stage.Render());
        Time.Advance(Tip.DURATION);
        TestHost.Frames(2);
        Assert.Null(Node("toast"));
    }

    [Fact]
    public void EscapeTogglesQuitPrompt()
    {
        Open("player1");
        Stage.Tap("btn_ok");
        // Each key press is followed by two frames so it is handled: the first opens the quit
        // prompt, the second closes it, the third reopens it, and its btn_ok asks the host to
        // quit.
        Host.PressKey(KeyCode.Escape);
        TestHost.Frames(2);
        Assert.Equal(LangManager.GetMsg(LangMsgType.GameData, "r_quit"), Text("lbl_title"));
        Host.PressKey(KeyCode.Escape);
        TestHost.Frames(2);
        Assert.Null(Node("btn_ok"));
        Host.PressKey(KeyCode.Escape);
        TestHost.Frames(2);
        Assert.True(Stage.Tap("btn_ok"));
        Assert.True(Host.QuitRequested);
    }
}
