// Stand-in for the platform's sign-in and billing SDK (MFSDK): signs in locally, billing never pays.
using System;
using System.Collections;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Signs in the user named by MFSDK_USER (default player1); an account switch signs in MFSDK_SWITCH_USER
/// (default that user with "_2"). sign = lowercase hex MD5 of user + time + AppKey, time in Unix seconds.
/// Sign-in and switch outcomes are handed back to the wrapper as the SDK does: later, on the main thread,
/// about half a second after the call on the engine's clock.
/// </summary>
public class MFSDK : SDKInterface
{
    readonly MFSDKWrapper wrapper;
    readonly string mac;
    string user = Environment.GetEnvironmentVariable("MFSDK_USER") ?? "player1";

    public MFSDK(MFSDKWrapper wrapper)
    {
        this.wrapper = wrapper;
        NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
            .OrderBy(n => n.OperationalStatus != OperationalStatus.Up).FirstOrDefault();
        mac = nic == null ? string.Empty : string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2")));
    }

    public override string AppId { get { return AppConfig.Instance.GetString("AppId", string.Empty); } }
    public override int Channel { get { return int.Parse(AppConfig.Instance.GetString("Channel", "0")); } }
    public override string MacAddr { get { return mac; } }
    public override bool IsUseSDKExit { get { return false; } }

    LoginResultBrief SignIn()
    {
        string time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        string sign = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(user + time + AppConfig.Instance.GetString("AppKey", string.Empty))));
        return new LoginResultBrief { username = user, sign = sign, time = time };
    }

    static IEnumerator Later(Action answer)
    {
        float at = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < at) yield return null;
        answer();
    }

    public override void Init() { wrapper.OnInitSuccess(); }

    public override void Login(string customType)
    {
        UnitySingleton.Instance.StartCoroutine(Later(() => { LoginResultBrief r = SignIn(); wrapper.OnLoginSuccess(r.username, r.sign, r.time); }));
    }

    public override void SwitchAccount()
    {
        user = Environment.GetEnvironmentVariable("MFSDK_SWITCH_USER") ?? (Environment.GetEnvironmentVariable("MFSDK_USER") ?? "player1") + "_2";
        UnitySingleton.Instance.StartCoroutine(Later(() => wrapper.OnSwitchAccount(SignIn())));
    }

    public override void Logout() { wrapper.OnLogout(); }
    public override bool HasAccountCenter() { return false; }
    public override void ShowAccountCenter() { }
    public override void SubmitExtraData(UserExtraData data) { }
    public override bool supportShare(string platform) { return false; }
    public override void share(string platform, DictParam param) { }
    public override bool IsNeedOrderID() { return false; }
    public override void Pay(PayParams param) { Debuger.Log("MFSDK: payment not made (unpaid)"); }
    public override void CompleteTransaction(string orderId) { }
    public override void SessionOpen(string id) { }
    public override void SessionClose() { }
    public override void startPush(string account) { Debuger.Log("MFSDK: push started for " + account); }
    public override string getChannelName() { return "mf"; }
    public override void OpenURL(string url) { Debuger.Log("MFSDK: open " + url); }
    public override void NativeLog(string msg) { Debuger.Log(msg); }
    public override void Exit() { Application.Quit(); }
    public override void Reboot() { Host.Restart(); }
}
