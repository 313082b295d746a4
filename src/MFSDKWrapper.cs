/// <summary>
/// The game's side of the platform SDK: its calls go on to sdkInterface, and the SDK's outcomes come back
/// through the On* methods, which raise the delegates or tell the login state.
/// </summary>
public class MFSDKWrapper
{
    public delegate void DelegateLoginSuccess(string username, string sign, string time);
    public delegate void DelegateFail(string msg);
    public delegate void DelegateInitSuccess();

    /// <summary>Null until CreateInstance.</summary>
    public static MFSDKWrapper Instance { get; private set; }

    /// <summary>
    /// These callbacks are raised by the On* methods; each is optional and is skipped when null.
    /// </summary>
    public DelegateFail onInitFailed;
    public DelegateInitSuccess onInitSuccess;
    public DelegateLoginSuccess onLoginSuccess;
    public DelegateFail onLoginFailed;
    /// <summary>
    /// Set by load; the forwarding methods and the property getters below all go through it, so
    /// they are only usable after load has run.
    /// </summary>
    public SDKInterface sdkInterface;
    public string checkAppUpdateResult;
    public string channelUsername;
    public string sdkChannelId;
    public string SDKUserID;
    public int LoginType;

    /// <summary>
    /// These read through to the SDK each time rather than caching.
    /// </summary>
    public string AppId { get { return sdkInterface.AppId; } }
    public int Channel { get { return sdkInterface.Channel; } }
    public string MacAddr { get { return sdkInterface.MacAddr; } }
    public bool IsUseSDKExit { get { return sdkInterface.IsUseSDKExit; } }

    /// <summary>
    /// Replaces any existing instance and runs load at once, so sdkChannelId is set before
    /// CreateInstance returns.
    /// </summary>
    public static void CreateInstance()
    {
        Instance = new MFSDKWrapper();
        Instance.load();
    }

    /// <summary>
    /// Loads the platform's SDK (here the MFSDK stand-in) and reads its channel.
    /// </summary>
    public void load()
    {
        sdkInterface = new MFSDK(this);
        // Stored as text: a channel of 3 becomes "3".
        sdkChannelId = sdkInterface.Channel.ToString();
    }

    public void init() { sdkInterface.Init(); }
    /// <summary>
    /// A null custom type means the default login; LoginCustom passes a named one.
    /// </summary>
    public void Login() { sdkInterface.Login(null); }
    public void LoginCustom(string customType) { sdkInterface.Login(customType); }
    public void SwitchAccount() { sdkInterface.SwitchAccount(); }
    public void Logout() { sdkInterface.Logout(); }
    public bool HasAccountCenter() { return sdkInterface.HasAccountCenter(); }
    public void ShowAccountCenter() { sdkInterface.ShowAccountCenter(); }
    public void SubmitExtraData(UserExtraData data) { sdkInterface.SubmitExtraData(data); }
    public bool supportShare(string platform) { return sdkInterface.supportShare(platform); }
    public void shareTo(string platform, DictParam param) { sdkInterface.share(platform, param); }
    /// <summary>
    /// share passes a null platform; shareTo names one.
    /// </summary>
    public void share(DictParam param) { sdkInterface.share(null, param); }
    public bool IsNeedOrderID() { return sdkInterface.IsNeedOrderID(); }
    public void Pay(PayParams param) { sdkInterface.Pay(param); }
    public void CompleteTransaction(string orderId) { sdkInterface.CompleteTransaction(orderId); }
    public void SessionOpen(string id) { sdkInterface.SessionOpen(id); }
    public void SessionClose() { sdkInterface.SessionClose(); }
    public void startPush(string account) { sdkInterface.startPush(account); }
    /// <summary>
    /// Same value as the Channel property.
    /// </summary>
    public int getChannel() { return sdkInterface.Channel; }
    public string getChannelName() { return sdkInterface.getChannelName(); }
    public void OpenURL(string url) { sdkInterface.OpenURL(url); }
    public void NativeLog(string msg) { sdkInterface.NativeLog(msg); }
    public void Exit() { sdkInterface.Exit(); }
    public void Reboot() { sdkInterface.Reboot(); }

    public void OnInitSuccess()
    {
        if (onInitSuccess != null) onInitSuccess();
    }

    public void OnInitFailed(string msg)
    {
        if (onInitFailed != null) onInitFailed(msg);
    }

    public void OnLoginSuccess(string username, string sign, string time)
    {
        // The username is stored in both fields before the delegate runs, so a handler already
        // sees it.
        SDKUserID = channelUsername = username;
        if (onLoginSuccess != null) onLoginSuccess(username, sign, time);
    }

    public void OnLoginFailed(string msg)
    {
        if (onLoginFailed != null) onLoginFailed(msg);
    }

    /// <summary>
    /// Logout and account switch reach the login screen only while it is the current one.
    /// </summary>
    public void OnLogout()
    {
        // Cleared whether or not the login screen is showing; only the screen notification depends
        // on that.
        SDKUserID = channelUsername = null;
        StateLogin state = ScreenViewMgr.Instance.Current as StateLogin;
        if (state != null) state.OnUserLogout();
    }

    public void OnSwitchAccount(LoginResultBrief result)
    {
        // Both ids take the new username even when the login screen is not current and so is not
        // told.
        SDKUserID = channelUsername = result.username;
        StateLogin state = ScreenViewMgr.Instance.Current as StateLogin;
        // The full result, sign and time included, goes to the login screen; the wrapper keeps
        // only the username.
        if (state != null) state.OnUserSwitchAccountSuc(result);
    }
}
