/// <summary>
/// The platform SDK that MFSDKWrapper drives; it reports its outcomes through the wrapper's On* methods.
/// </summary>
public abstract class SDKInterface
{
    public abstract string AppId { get; }
    public abstract int Channel { get; }
    public abstract string MacAddr { get; }
    public abstract bool IsUseSDKExit { get; }

    public abstract void Init();
    /// <summary>customType is null for the SDK's own sign-in.</summary>
    public abstract void Login(string customType);
    public abstract void SwitchAccount();
    public abstract void Logout();
    public abstract bool HasAccountCenter();
    public abstract void ShowAccountCenter();
    public abstract void SubmitExtraData(UserExtraData data);
    public abstract bool supportShare(string platform);
    /// <summary>platform is null to let the player choose.</summary>
    public abstract void share(string platform, DictParam param);
    public abstract bool IsNeedOrderID();
    public abstract void Pay(PayParams param);
    public abstract void CompleteTransaction(string orderId);
    public abstract void SessionOpen(string id);
    public abstract void SessionClose();
    public abstract void startPush(string account);
    public abstract string getChannelName();
    public abstract void OpenURL(string url);
    public abstract void NativeLog(string msg);
    public abstract void Exit();
    public abstract void Reboot();
}
