/*
 * Runs the login screen, from the platform SDK sign-in to entering a game server.
 * StateLogin.OnEnter tears down the previous game session's managers, restarts the Lua engine and
 * builds a LoginUI. The LoginUI constructor registers the SDK callbacks and schedules
 * LoginAndSwitch. A successful SDK sign-in flows through OnMFSignSuc and LoginHttpAgent.Login into
 * OnLoginSuc, which stores the session and picks a default server. The Enter button then calls
 * LoginHttpAgent.Select, whose token reaches OnSelectSuc and StateLogin.LoadGame. The chosen
 * server (mCurrServer) and account (mCurrAccount) are shared by these steps and shown by ResetUI.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MFUI;
using CommonUI.Editor.UI;
using XSanGo.Protocol;
using XSangoCommon.Datas;
using XSangoCommon.Zone;
using CommonUI.Display.Text;
using MuGameAccess;
using CommonUI.Display;
using SLua;


/// <summary>
/// Login form; it must be closed through OnClose so the SDK callbacks and the session-clear handler
/// it installs are removed.
/// </summary>
public class LoginUI : MFUIFormBase
{
    StateLogin _loginState;
    UELabel mLblAccount;
    UELabel mLblServerArea;
    UELabel mLblServerName;
    UEImageBox mImgState;

    /// <summary>
    /// Server the Enter button will select; null means nothing is chosen yet, and Enter then only
    /// shows a toast.
    /// </summary>
    ServerInfo mCurrServer = null;
    string mCurrAccount = string.Empty;

    UEImageBox img_light;

    /// <summary>
    /// When true, the next LoginAndSwitch run replays loginResult (or opens the SDK account switch)
    /// instead of a fresh SDK login; the coroutine resets it once used.
    /// </summary>
    bool switchAccount;
    LoginResultBrief loginResult;

    public LoginUI(StateLogin loginstate)
    {
        // args[0] is cast directly, so a non-bool value throws; args[1] uses 'as', so a value of
        // the wrong type leaves loginResult null, which makes LoginAndSwitch open the account
        // switch.
        if (loginstate.args != null && loginstate.args.Length > 0)
        {
            switchAccount = (bool)loginstate.args[0];
            if (loginstate.args.Length > 1)
            {
                loginResult = loginstate.args[1] as LoginResultBrief;
            }

        }
        _loginState = loginstate;
        root = XSanguoUIEditor.Instance.CreateFromFile("/ui_edit/xml/xSanguo/login/ui_login_denglu.gui.xml") as UERoot;
        // Centres the root on the stage, e.g. a 1136 wide stage and a 960 wide root give X = 88.
        root.X = (UIStage.SCREEN_WIDTH - root.Bounds.width) / 2;
        root.Y = (UIStage.SCREEN_HEIGHT - root.Bounds.height) / 2;
        AddChild(root);


        // The form joins the stage before any child lookups or handlers are set up.
        MFUIFormManager.Instance.AddUIToStage(this);


        UECanvas cavUsrName = root.GetUI("cav_zibeijing") as UECanvas;
        cavUsrName.OnTouchClick = OnChangeAccount;
        mLblAccount = root.GetUI("lbl_id") as UELabel;
        mLblAccount.Text = string.Empty;

        UECanvas cavSvrName = root.GetUI("cav_qubeijing") as UECanvas;
        cavSvrName.OnTouchClick = OnChangeServer;
        mLblServerArea = root.GetUI("lbl_qu") as UELabel;
        mLblServerArea.Text = string.Empty;

        mLblServerName = root.GetUI("lbl_server") as UELabel;
        mLblServerName.Text = string.Empty;

        mImgState = root.GetUI("img_xin") as UEImageBox;
        mImgState.Visible = false;

        UELabel lbl_version = root.GetUI("lbl_banben") as  UELabel;
        lbl_version.Text = LangManager.GetMsg(LangMsgType.GameData, "version") + VersionInfo.version;

        UETextButton btnLogin = root.GetUI("btn_jinru") as UETextButton;
        btnLogin.OnTouchClick = OnBtnLogin;

        img_light = root.GetUI("img_light") as UEImageBox;
        bool showLogo = AppConfig.Instance.GetBool("showLogo", false);
        // Without the logo the whole logo canvas is hidden; with it, img_light is enlarged three
        // times, moved and still left hidden.
        if (!showLogo)
        {
            var cav = root.GetUI("cav_logo") as UECanvas;
            cav.Visible = false;
        }
        else
        {
            img_light.ScaleX = 3f;
            img_light.ScaleY = 3f;

            img_light.X = -158f;
            img_light.Y = -78f;

            img_light.Visible = false;
        }

        // The SDK callbacks are set here, but the login coroutine waits one frame, so the rest of
        // this constructor finishes before any login starts.
        InitMFSDK();
        LoginSession.Instance.OnSessionClear += OnSessionCleared;

        // A failed notice fetch is ignored and the notice panel stays empty.
        LoginHttpAgent.GetNotices((NoticeData content) => { UpdateNotice(content); }, (string err) => {});

        cavLogo = root.GetUI("cav_logo") as UECanvas;
        cavNotice = root.GetUI("cav_gonggao") as UECanvas;
        lblVersion = root.GetUI("lbl_banben") as UELabel;
        cavAccount = root.GetUI("cav_zibeijing") as UECanvas;
        cavServer = root.GetUI("cav_qubeijing") as UECanvas;
        btnEnter = root.GetUI("btn_jinru") as UETextButton;
        // The design-time positions are stored once so AjustPos always works from them, and
        // repeated calls do not add up offsets.
        cavLogoX = cavLogo.X;
        cavNoticeX = cavNotice.X;
        lblVersionY = lblVersion.Y;
        cavAccountX = cavAccount.X;
        cavServerX = cavServer.X;
        btnEnterX = btnEnter.X;
    }

    UECanvas cavNotice;
    UELabel lblVersion;
    UECanvas cavAccount;
    UECanvas cavServer;
    UETextButton btnEnter;

    /// <summary>
    /// Stacks each notice's title (trimmed and centred) and then its content (untrimmed) down the
    /// scroll panel, each block starting 10 units below the last. For example, a 30 high title sits
    /// at Y 10 and moves currY to 40; a 100 high content then sits at Y 50 and moves currY to 150.
    /// </summary>
    void UpdateNotice(NoticeData notice)
    {
        if (notice == null) return;
        if (notice.noticeList == null || notice.noticeList.Count <= 0) return;

        UEScrollPan scl_notice = root.GetUI("scl_gonggao") as UEScrollPan;
        float currY = 0f;
        foreach (var item in notice.noticeList)
        {
            if (item.title != null && item.title.Trim().Length > 0)
            {
                UETextBoxHtml htmlComp = new UETextBoxHtml();
                htmlComp.RichTextLayer.SetAnchor(RichTextAnchor.CENTER);
                htmlComp.RichTextLayer.SetString(UIUtils.FormatHtmlText(item.title.Trim()));
                htmlComp.RichTextLayer.SetWidth(scl_notice.Width);
                scl_notice.AddChild(htmlComp);
                htmlComp.Y = currY + 10;
                currY += htmlComp.RichTextLayer.ContentHeight + 10;
            }
            if (item.content != null && item.content.Trim().Length > 0)
            {
                UETextBoxHtml htmlComp = new UETextBoxHtml();
                htmlComp.RichTextLayer.SetString(UIUtils.FormatHtmlText(item.content));
                htmlComp.RichTextLayer.SetWidth(scl_notice.Width);
                scl_notice.AddChild(htmlComp);
                htmlComp.Y = currY + 10;
                currY += htmlComp.RichTextLayer.ContentHeight + 10;
            }

        }

        // The scroll area is at least the panel's own height, plus 20 units of bottom margin.
        float totalHeight = Math.Max(currY, scl_notice.Height);
        scl_notice.Initialize(scl_notice.Width, totalHeight + 20, 1, 1);
    }

    /// <summary>
    /// Handler for LoginSession.OnSessionClear; it blanks the labels and forgets the chosen server
    /// and account, so Enter falls back to a new SDK login.
    /// </summary>
    public void OnSessionCleared()
    {
        mLblAccount.Text = string.Empty;
        mLblServerArea.Text = string.Empty;
        mLblServerName.Text = string.Empty;
        mImgState.Visible = false;

        mCurrServer = null;
        mCurrAccount = string.Empty;
        ResetUI();
    }

    void InitMFSDK()
    {
            // These callbacks stay on the shared SDK wrapper until OnClose sets them back to null.
            MFSDKWrapper.Instance.onLoginSuccess = this.OnMFSignSuc;       //设置登陆成功的回调
            MFSDKWrapper.Instance.onLoginFailed = this.OnLoginFail;

            //开始登陆或者切换账号
            UnitySingleton.Instance.StartCoroutine(LoginAndSwitch());
        MuGameAccess.VoiceCallBack.GetInstance();
    }

    /// <summary>
    /// Clears the state after an SDK logout without starting a new login; the next Enter or server
    /// tap opens the SDK login again.
    /// </summary>
    public void OnSDKLogout()
    {

        loginResult = null;
        switchAccount = false;
        mCurrServer = null;
        mCurrAccount = string.Empty;
        ResetUI();
    }

    /// <summary>
    /// Keeps the new SDK result and sets the switch flag, so the coroutine signs in with it
    /// directly instead of showing the SDK login.
    /// </summary>
    public void OnSDKSwitchAccount(LoginResultBrief result)
    {
        
        loginResult = result;
        switchAccount = true; //用于区分切换账号
        mCurrServer = null;
        mCurrAccount = string.Empty;
        UnitySingleton.Instance.StartCoroutine(LoginAndSwitch());
    }

    IEnumerator LoginAndSwitch()
    {
        // Waiting one frame lets the caller finish before the SDK is driven; if the form was
        // disposed meanwhile, the coroutine stops.
        yield return 0;

        if (IsDispose)
        {
            yield break;
        }

        if (switchAccount) //用于区分切换账号
        {
            switchAccount = false;

            if (loginResult != null)
            {
                // Replays the saved SDK result as if the SDK had just reported success.
                OnMFSignSuc(loginResult.username, loginResult.sign, loginResult.time);
            }
            else
            {
                OpenChangeAccount();
            }
        }
        else//开始SDK登陆
        {
            OpenMFLogin();
        }
    }

    void OpenMFLogin()
    {
        MFSDKWrapper.Instance.Login();
    }

    void OpenChangeAccount()
    {
        MFSDKWrapper.Instance.SwitchAccount();
    }

    void OnChangeAccount(DisplayNode node)
    {
        OpenChangeAccount();
    }

    /// <summary>
    /// With no server list the player is not logged in yet, so the SDK login opens; otherwise the
    /// Lua server list panel is shown with this form passed to it.
    /// </summary>
    void OnChangeServer(DisplayNode node)
    {
        if (LoginSession.Instance.ServerList == null)
        {
            OpenMFLogin();
            return;
        }

        LuaSupport.CallLuaClassMethod("script.State.StateLogin.MFServerListScrollPan", "Show", this);
    }



    /// <summary>
    /// With a server list, Enter does nothing while the session is inactive, asks to select the
    /// chosen server, or shows a toast if none is chosen; without a list it restarts the SDK login.
    /// </summary>
    void OnBtnLogin(DisplayNode node)
    {
        if (LoginSession.Instance.ServerList != null)
        {
            if (!LoginSession.Instance.IsActive)
            {
                return;
            }
            if (mCurrServer != null)
            {

                LoginHttpAgent.Select(mCurrServer.ID, LoginSession.Instance.LoginSessionID, (string token) => { OnSelectSuc(token); }, (string msg) => { OnLoginFail(msg); });
            }
            else
            {
                Tip.Toast(LangManager.GetMsg(LangMsgType.Butt, "state_580"));
            }
        }
        else
        {
            OpenMFLogin();
        }
    }

    /// <summary>
    /// 适配刘海屏
    /// </summary>
    UECanvas cavLogo;
    float cavLogoX, cavNoticeX, lblVersionY, cavAccountX, cavServerX, btnEnterX;

    /// <summary>
    /// Shifts the edge widgets by the stage offset. With StageOffsetX 44, the notice and logo move
    /// 44 left, and the account, server and enter widgets move 22. The version label is pinned 20
    /// units from the widened right edge: SCREEN_WIDTH + 44 - width - 20.
    /// </summary>
    public void AjustPos()
    {
        cavNotice.X = cavNoticeX - UIStage.Instance.StageOffsetX;

        cavLogo.X = cavLogoX - UIStage.Instance.StageOffsetX;
        lblVersion.X = UIStage.SCREEN_WIDTH + UIStage.Instance.StageOffsetX - lblVersion.Width - 20;
        lblVersion.Y = 10 - UIStage.Instance.StageOffsetY;

        cavAccount.X = cavAccountX - UIStage.Instance.StageOffsetX / 2;
        cavServer.X = cavServerX - UIStage.Instance.StageOffsetX / 2;
        btnEnter.X = btnEnterX - UIStage.Instance.StageOffsetX / 2;
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Position is adjusted on every show, because the stage offset is read at that moment.
        AjustPos();
    }

    /// <summary>
    /// Remembers the SDK user name in PlayerPrefs and in the crash reporter, starts a version
    /// check, then sends the login request to the server.
    /// </summary>
    public void OnMFSignSuc(string username, string sign, string time)
    {
        
        PlayerPrefs.SetString("LastLoginName",username);
        BuglyAgent.SetUserId(username);
        AssetsVersionChecker.checkVersion(true);
        
        // When there is no login URL, or it points at a .txt file, notices are fetched again first
        // and the login request is sent after they arrive, or after that fetch fails.
        if (LoginHttpAgent.LoginUrl == null || LoginHttpAgent.LoginUrl.IndexOf(".txt") != -1)
        {
            LoginHttpAgent.GetNotices((NoticeData content) => {
                UpdateNotice(content);
                LoginHttpAgent.Login(username, sign, time, OnLoginSuc, OnLoginFail);
            }
            , (string err) => { LoginHttpAgent.Login(username, sign, time, OnLoginSuc, OnLoginFail); });
        }
        else {
            LoginHttpAgent.Login(username, sign, time, OnLoginSuc, OnLoginFail);
        }

    }

    /// <summary>
    /// Fills GameSession with the chosen server, the session's account and the token from Select,
    /// then hands over to StateLogin.LoadGame; mCurrServer must still be set here.
    /// </summary>
    public void OnSelectSuc(string token)
    {
        string account = LoginSession.Instance.AccountMeta;
        GameSession.Instance.server = mCurrServer;
        GameSession.Instance.uid = account;
        GameSession.Instance.token = token;
        BuglyAgent.AddSceneData("server", mCurrServer.ID + mCurrServer.Name);
        this._loginState.LoadGame();
    }

    /// <summary>
    /// Registers the account for push, and stops with only a log entry when the account has no
    /// servers, so no session data is stored.
    /// </summary>
    public void OnLoginSuc(string displayUserName, string account, string sessionID, List<ServerInfo> serverList, List<ServerInfo> lastLogined, bool active, string announce)
    {

        MFSDKWrapper.Instance.startPush(account);
        //有账号没分区的
        if (serverList == null || serverList.Count == 0)
        {
            Debuger.Log(LangManager.GetMsg(LangMsgType.Butt, "state_581"));
            return;
        }

        // The session is stored before ResetUI, so OnBtnLogin then finds a server list.
        LoginSession.Instance.SetData(displayUserName, account, sessionID, serverList, lastLogined, active);

        mCurrAccount = displayUserName;
        // The most recently used server is preferred; otherwise the first listed server is chosen.
        if (lastLogined != null && lastLogined.Count > 0)
        {
            mCurrServer = lastLogined[0];
        }
        else
        {
            mCurrServer = serverList[0];
        }

        ResetUI();
        // The activation code form opens only for an inactive account, and only after any
        // announcement has called this callback.
        Action callback = () =>
        {
            // 激活码
            if (!active)
            {
                ActiveCodeUI ui = new ActiveCodeUI();
                ui.Show();
            }
        };
        if (string.IsNullOrEmpty(announce))
        {
            callback();
        }
        else
        {
            ShowAnnouncement(announce, callback);
        }
    }

    public void ShowAnnouncement(string anouncement, Action callback)
    {
        // Loads the Lua AnnounceUI module and calls its ShowAnnounce with the text and the C#
        // callback.
        LuaTable t = XSanguoLuaEngine.Lua.doString("return require(\"script.State.StateLogin.AnnounceUI\")") as LuaTable;
        LuaFunction f = t["ShowAnnounce"] as LuaFunction;
        f.vcall(anouncement, callback);
    }

    public void OnLoginFail(string msg)
    {
        Tip.Toast(msg);
    }

    public void OnServerSelected(ServerInfo selected)
    {
        mCurrServer = selected;
        ResetUI();
    }

    /// <summary>
    /// Redraws the account and server labels from mCurrAccount and mCurrServer; the state icon is
    /// hidden first because GetServerStateIcon only ever shows it.
    /// </summary>
    public void ResetUI()
    {
        mLblAccount.Text = mCurrAccount;
        if (mCurrServer == null)
        {
            mLblServerArea.Text = string.Empty;
            mLblServerName.Text = string.Empty;
            mImgState.Visible = false;
        }
        else
        {
            // Pads one-digit display ids to two characters: showId 7 gives "07" and 12 gives "12".
            string strNum = mCurrServer.showId < 10 ? "0" + mCurrServer.showId : string.Empty + mCurrServer.showId;
            mLblServerArea.Text = strNum + LangManager.GetMsg(LangMsgType.Butt, "state_582");
            mLblServerName.Text = mCurrServer.Name;
            mImgState.Visible = false;
            GetServerStateIcon(mCurrServer.State, mImgState);
        }
    }

    /// <summary>
    /// Shows icon 12, 13 or 14 for a full, disabled or new server; any other state leaves the image
    /// as it was.
    /// </summary>
    public static void GetServerStateIcon(int state, UEImageBox image)
    {
        switch ((ServerState)state)
        {
            case ServerState.FULL:
                image.SetImg(12);
                image.Visible = true;
                break;
            case ServerState.DISABLED:
                image.SetImg(13);
                image.Visible = true;
                break;
            case ServerState.NEW:
                image.SetImg(14);
                image.Visible = true;
                break;
            default:
                break;
        }
    }

    protected override void OnClose()
    {
        // Detaching the handlers keeps SDK and session events from reaching a closed form.
        MFSDKWrapper.Instance.onLoginSuccess = null;
        MFSDKWrapper.Instance.onLoginFailed = null;
        LoginSession.Instance.OnSessionClear -= OnSessionCleared;
        base.OnClose();
    }
}

/// <summary>
/// Screen state for login; it owns the login form and the quit confirmation, and drives the move
/// into the game.
/// </summary>
public class StateLogin : ScreenView
{
    private LoginUI loginUI;
    private ComfirmPop confirmUI;

    public StateLogin()
    {

    }

    public IEnumerator Start()
    {
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Resets the previous game's state in order: settings, pools, forms and data managers are
    /// disposed, the game connection is closed and the login session cleared, then settings reload
    /// and battle and city scenes are cleaned up.
    /// </summary>
    public override void OnEnter()
    {
        SettingData.Instance.ResetPrefs();
        ObjectPoolMgr.Instance.Dispose();
        StoryManager.Instance.Dispose();
        MFUIFormManager.Instance.Dispose(true);
        PanelSingleTips.Hide(0f);
        resetData();

        GameDataManager.Instance.needShowformationBuffChange = true;
        GameDataManager.Instance.Dispose();
        GameConfigManager.Instance.Dispose();
        RedDotManager.Instance.Clear();

        StaticDatabase.Instance.ReleaseAllConnections();
        GameSession.Instance.disconnect();      //退出游戏时断开连接
        LoginSession.Instance.Clear();

        SettingData.Instance.LoadSettings();
        TransparentBlack.Instance.Visible = false;


        Util.BattleMgr.BattleExit();
        Util.OneVsOneLocal.CleanScene();
        Util.clearRoot("ConstMainCity");
        Util.clearRoot("ConstFormation");

        FormationCacheManager.Instance.DisposeAll();
        XSangoUnit.UseAutoGuard(false);

        // The Lua engine is restarted before the form is created, because the form's server list
        // and announcement call into Lua.
        XSanguoLuaEngine.Instance.Init();
        StaticDatabase.registerLua();
        XSanguoLuaEngine.Instance.Launch();
        Debuger.Log("=========== StateLogin  OnInit");

        loginUI = new LoginUI(this);

        var block = Camera.main.GetComponent<BlurBackground>();
        block.enabled =false;


        var backobj = GameObject.Find("login_bg");
        Texture2D tex = BgStretch.LoadImg("login_bg.jpg");
        SpriteRenderer spriteRenderer=backobj.GetComponent<SpriteRenderer>();
        // The sprite is built from the whole background texture with a centred pivot.
        Sprite sprite=Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),new Vector2(0.5f,0.5f));
        spriteRenderer.sprite = sprite;

        //musicmgr init
        MusicMgr.Instance.SetBgMusicOnOff(SettingData.Instance.BackgroundSound);
        MusicMgr.Instance.SetEffectMusicOnOff(SettingData.Instance.GameSound);
        MusicMgr.Instance.PlayBackgroundLogin();
        loginUI.Show();

        List<string> preloadList = new List<string>();
        preloadList.Add("/res/xSanguo/sound/bg/music_zhucheng.assetBundles");
        preloadList.Add("/res/xSanguo/sound/common/ui_anniu.assetBundles");
        preloadList.Add("/res/xSanguo/scene/buzheng.assetBundles");
        // Starts preloading sounds and a scene into the constant pool while the player is logging
        // in.
        ObjectPoolMgr.Instance.PreloadResProgress(preloadList, null, ObjectPoolType.CONSTANT);
       

        Singleton<PreloadSqlitData>.GetInstance();
        PanelHeadTips.Show();

        TransparentBlack.Instance.PreGameObject();
    }


    /// <summary>
    /// Runs only while the form is alive; the form's state is reset before the session is cleared.
    /// </summary>
    public void OnUserLogout()
    {
        if (loginUI != null && !loginUI.IsDispose)
        {
            loginUI.OnSDKLogout();
            LoginSession.Instance.Clear();
        }
    }

    public void OnUserSwitchAccountSuc(LoginResultBrief loginResult)
    {
        if (loginUI != null && !loginUI.IsDispose)
        {
            // The old session is cleared before the form replays the new account's login.
            LoginSession.Instance.Clear();
            loginUI.OnSDKSwitchAccount(loginResult);
            
        }
    }



    public void resetData()
    {
        GameDataManager.Instance.canDoUpgradeAward = false;
        GameDataManager.Instance.canDoActivityVIP = false;
        GameDataManager.Instance.canDoActivityRecall = false;
        GameDataManager.Instance.canDoActivityAdmire = false;
        GameDataManager.Instance.canDoActivityCharge = false;
        GameDataManager.Instance.canDoActivityConsume = false;
        GameDataManager.Instance.hasFactionApply = false;
        GameDataManager.Instance.canDoActivityInvite = false;
    }

    /// <summary>
    /// Escape uses the SDK exit when the SDK provides one; otherwise it opens the quit
    /// confirmation, or closes it if it is already open.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (MFSDKWrapper.Instance.IsUseSDKExit)
            {
                MFSDKWrapper.Instance.Exit();
            }
            else
            {
                if (confirmUI == null ||confirmUI.IsDispose)
                {
                    confirmUI = ComfirmPop.Popup(
                        LangManager.GetMsg(LangMsgType.GameData, "r_quit"),
                        LangManager.GetMsg(LangMsgType.GameData, "r_quit_confirm"),
                        delegate(bool ok)
                        {
                            // The reference is dropped on either answer, so the next Escape opens
                            // a new popup.
                            confirmUI = null;
                            if (ok)
                            {
                                Application.Quit();
                            }
                        }
                        , false, true, null, null);
                }
                else
                {
                    confirmUI.Close();
                    confirmUI = null;
                }
            }
        }
    }

    public void LoadGame()
    {
        UnitySingleton.Instance.StartCoroutine(doloading());
    }

    /// <summary>
    /// Shows a loading indicator, waits for the static database, and repeats the version check if
    /// the last one was more than 60 seconds ago.
    /// </summary>
    IEnumerator doloading()
    {
        MFUI.Loading loading = MFUI.Loading.StartLoading();

        while (!StaticDatabase.Instance.isReady) {
            yield return null;
        }
        //检查版本更新
        if (Time.realtimeSinceStartup - AssetsVersionChecker.lastCheckTime > 60)
        {
            string[] serverVersion = new string[2];
            yield return StartCoroutine(AssetsVersionChecker.DoCheckVersion(true, serverVersion));
            // Loading stops only when both versions are known and differ; if either is empty,
            // loading continues.
            if (!string.IsNullOrEmpty(serverVersion[0]) && !string.IsNullOrEmpty(serverVersion[1])
                && serverVersion[0] != serverVersion[1])
            {
                loading.Stop();//检查更新   刷新界面
                yield break;
            }
        }

        GameSession session = GameSession.Instance;
        session.connect();
        // Waits while the game connection is in progress; any end state other than Connected stops
        // loading and leaves the login screen in place.
        while (session.state == GameSession.State.Connecting)
        {
            yield return null;
        }
        if (session.state != GameSession.State.Connected)
        {
            loading.Stop();
            yield break;
        }

        ScreenViewMgr.Instance.Replace("StateMainLoading", new object[0]);
        loading.Stop();
    }

    /// <summary>
    /// Closes the login form, which removes its SDK and session handlers, and closes any open quit
    /// popup.
    /// </summary>
    public override void OnExit()
    {
        Debuger.Log("=========== StateLogin  OnExit");
        if (loginUI != null)
        {
            loginUI.Close();
            loginUI = null;
        }
        if (confirmUI != null)
        {
            confirmUI.Close(false);
            confirmUI = null;
        }
    }

    public override void OnAppPause(bool pause)
    {
        // Only going to the background refreshes the fixed-time notifications.
        if (pause)
        {
            GameConfigManager.Instance.notifyConfig.UpdateFixtimeNotifications();
        }
    }
}
