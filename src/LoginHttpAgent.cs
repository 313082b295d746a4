/*
 * Drives the HTTP login flow with Unity WWW coroutines, each started on UnitySingleton. GetNotices
 * comes first: it asks the configured LoginUrl entry for the real base address and stores it in
 * LoginUrl. If that lookup fails, it uses the configured address itself. It then loads the
 * announcements. Login, Active and Select post forms to LoginUrl plus a relative path, so they
 * depend on LoginUrl having been set. Every request shows a loading overlay until the response
 * arrives. It then reports a localized network message or the server's own error through the fail
 * callback, or parsed data through the success callback.
 */
using System.Collections;
using UnityEngine;

using System.Text;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;
using XSanGo.Protocol;

/// <summary>
/// 登陆相关的网络请求
/// </summary>
public class LoginHttpAgent
{
	 /// <summary>
	 /// Base address for the login, active, select and announce requests; GetNotices sets it, and
	 /// it is also publicly writable.
	 /// </summary>
	 public static string LoginUrl {get;set;}

	 /// <summary>
	 /// The configured address is a lookup endpoint whose reply gives the actual base; it also
	 /// serves as the base when that lookup fails.
	 /// </summary>
	 static string GetAddrUrl () {
    	return AppConfig.Instance.GetString("LoginUrl", string.Empty);
    }

	/// <summary>
	/// Plain concatenation, so LoginUrl must end with whatever separator the paths need; a null
	/// LoginUrl counts as empty and yields relpath alone.
	/// </summary>
	static string GetLoginUrl(string relpath)
	{
		return LoginUrl + relpath;
	}

	/// <summary>
	/// 测试登陆
	/// </summary>
	/// <param name="onSuc">登陆完成时候的处理委托</param>
	/// <param name="onFail">登陆失败</param>
	public static void TestLogin(LoginSucHandler onSuc, ResponseFailHandler onFail)
	{
		// Runs reqLogin in debug mode with fixed values, so the form carries the develop sdk
		// value.
		UnitySingleton.Instance.StartCoroutine(LoginHttpAgent.reqLogin(true, "demo", "234234234", "2354325423445432",onSuc, onFail));
	}

	public static void Login(string username, string sign, string time, LoginSucHandler onSuc, ResponseFailHandler onFail)
	{

	 		UnitySingleton.Instance.StartCoroutine(LoginHttpAgent.reqLogin(false,username, sign, time, onSuc, onFail));

		
	}

	/// <summary>
	/// 请求地址
	/// </summary>
	static IEnumerator reqAddr(Action<string> sucCallback, Action failedCallback)
	{
		// Calls exactly one of the two callbacks: failedCallback on a transport error, otherwise
		// sucCallback with the raw response body.
		MFUI.Loading loading = MFUI.Loading.StartLoading();
		using (WWW www = new WWW(GetAddrUrl()))
		{
			yield return www;
			loading.Stop();
			if (www.error!=null)
			{
				Debuger.Log("error:" + www.error);
				failedCallback();
			}
			else
			{
				sucCallback(www.text);
			}
		}
	}

	/// <summary>
	/// 登陆
	/// </summary>
	/// <param name="debug">如果是debug登陆，sign和time参数要填写以 DEBUG_LOGIN_ 开头的字符串，后端会特殊处理</param>
	static IEnumerator reqLogin(bool debug, string username, string sign, string time, LoginSucHandler onSuc, ResponseFailHandler onFail)
	{
		// Form fields: sdk switches on debug, pwd carries sign, and client holds a JSON object of
		// client details built below.
		WWWForm form = new WWWForm();
		form.AddField("sdk", debug ? "develop" : "mf"); // MF的母名
		form.AddField("userName", username);
		form.AddField("pwd", sign);
		form.AddField("time", time);

		Dictionary<string, string> clientInfo = new Dictionary<string, string>();
		clientInfo["version"] = AppConfig.Instance.GetString("Version", string.Empty);
		// Prefixing string.Empty turns the int channel into its decimal string.
		clientInfo["channel"] = string.Empty + MFSDKWrapper.Instance.Channel;
		clientInfo["mac"] = MFSDKWrapper.Instance.MacAddr;
        clientInfo["xmdmm"] = PlatformHelper.GetApkSignMD5();
        clientInfo["xmamg"] = getChannelVerifyStr(username, MFSDKWrapper.Instance.Channel);

        string clientStr = MiniJSON.Json.Serialize(clientInfo);
		form.AddField("client", clientStr);

		MFUI.Loading loading = MFUI.Loading.StartLoading();

		using (WWW www = new WWW(GetLoginUrl("login"), form))
		{
			yield return www;
			loading.Stop();
			if (www.error != null)
			{
				Debuger.Log("error:" + www.error);
				onFail(LangManager.GetMsg(LangMsgType.Network, "network_14"));
			}
			else
			{
				// Outcomes in order: a transport error gives network_14, and an unparsable body
				// gives network_15. A non-empty errorMsg is passed through as it is. Anything
				// else, including an empty errorMsg, counts as success.
				LoginResponse loginResponse = LoginResponse.ParseFromJsonMini(www.text);
				if (loginResponse == null)
				{
					Debuger.Log("Server List Parse Error.original text is : " + www.text);
					onFail(LangManager.GetMsg(LangMsgType.Network, "network_15"));
				}
				else if (loginResponse.ErrorMsg != null && loginResponse.ErrorMsg.Length > 0)
				{
					Debuger.Log(www.text);
					onFail(loginResponse.ErrorMsg);
				}
				else
				{
				     onSuc(username,loginResponse.Account, loginResponse.SessionId, loginResponse.TotalServerList, loginResponse.LastLoginedServers, loginResponse.active, loginResponse.Announcement);
				}
			}
		}
	}

	/// <summary>
	/// Hashes username, channel and AppKey, joined with no separator and encoded as UTF-8, with
	/// MD5. Returns 32 lowercase hex digits. Example: username u and channel 7 hash u7 followed by
	/// the key, and BitConverter output such as 3F-A0 becomes 3fa0.
	/// </summary>
	static string getChannelVerifyStr(string username, int channel)
	{
		string appKey = AppConfig.Instance.GetString("AppKey", string.Empty);
		string source = username + channel + appKey;
		byte[] bytes = Encoding.UTF8.GetBytes(source);
		byte[] hash = MD5.Create().ComputeHash(bytes);
		return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
	}

	/// <summary>
	/// Receives the username given to Login and the server's account, session id, both server
	/// lists, active flag and announcement; either list may be null when the reply lacks it.
	/// </summary>
	public delegate void LoginSucHandler(string displayUserName,string account, string sessionID, List<ServerInfo> totalServerList, List<ServerInfo> lastLogined, bool active, string announcement);
    /// <summary>
    /// callback is optional; reqActive checks it for null before each call.
    /// </summary>
    public static void Active(string sessionId, string activeCode, ActiveHandler callback)
    {
        UnitySingleton.Instance.StartCoroutine(LoginHttpAgent.reqActive(sessionId,activeCode,callback));
    }

    public delegate void ActiveHandler(bool suc,string msg);
    static IEnumerator reqActive(string sessionId, string activeCode,ActiveHandler callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("activeCode", activeCode);
        MFUI.Loading loading = MFUI.Loading.StartLoading();
        using (WWW www = new WWW(GetLoginUrl("active"), form))
        {
            yield return www;
            loading.Stop();
            if (www.error != null)
            {
                Debuger.Log("error:" + www.error);
                if (callback != null) callback(false, LangManager.GetMsg(LangMsgType.Network, "network_14"));
            }
            else
            {
                Debuger.Log("www.text:" + www.text);
                var jsonParsed = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
                object msg = null;
                // Any errorMsg value, even empty, counts as failure; only its absence means
                // success. A body that is not a JSON object fails too.
                if (jsonParsed == null) msg = LangManager.GetMsg(LangMsgType.Network, "network_14");
                else jsonParsed.TryGetValue("errorMsg", out msg);
                if (msg != null)
                {
                    if (callback != null) callback(false,msg.ToString());
                }
                else
                {
                    if (callback != null) callback(true,null);
                }
            }
        }

    }


   //选择服务器
	/// <summary>
	/// 选择服务器
	/// </summary>
	public static void Select(int serverID, string sessionID, SelectSucHandler onSuc, ResponseFailHandler onFail)
	{
			UnitySingleton.Instance.StartCoroutine(LoginHttpAgent.reqSelect(serverID, sessionID, onSuc, onFail));
	}

	public delegate void SelectSucHandler(string token);
	/// <summary>
	/// Success needs a parsed body with success true; only then is the token passed to onSuc.
	/// </summary>
	static IEnumerator reqSelect(int serverID, string sessionID, SelectSucHandler onSuc, ResponseFailHandler onFail)
	{
		WWWForm form = new WWWForm();
		form.AddField("serverId", serverID);
		form.AddField("sessionId", sessionID);
		MFUI.Loading loading = MFUI.Loading.StartLoading();
		using (WWW www = new WWW(GetLoginUrl("select"), form))
		{
			yield return www;
			loading.Stop();
		    if (www.error != null)
			{
				Debuger.Log("error:" + www.error);
				// On a transport error, the response headers are logged one per line before the
				// failure is reported.
				if (www.responseHeaders != null) 
				{
					foreach (KeyValuePair<string, string> kv in www.responseHeaders) 
					{
						Debuger.Log (kv.Key + ":" + kv.Value);
					}
				}
				onFail(LangManager.GetMsg(LangMsgType.Network, "network_14"));
			}
			else
			{
				SelectResponse res = SelectResponse.ParseFromJsonMini(www.text);
				if (res == null || !res.Success)
				{
					Debuger.Log("Select Response Parse Error.original text is : " + www.text);
                    
                    // A token of timeout gives network_16 and clears LoginSession. Other failures
                    // get network_17 followed by the token, or by nothing when the body did not
                    // parse.
                    if (res != null && res.Token == "timeout")
                    {
                        onFail(LangManager.GetMsg(LangMsgType.Network, "network_16"));
                        LoginSession.Instance.Clear();
                    }
                    else
                    {
                        onFail(LangManager.GetMsg(LangMsgType.Network,"network_17") + (res == null ? string.Empty : res.Token));
                    }
				}
				else
				{
                    Debuger.Log("Select Response Parse Suc.original text is : " + res.Token);
					onSuc(res.Token);
				}
			}
		}
	}

    /// <summary>
    /// Two-step chain: reqAddr resolves the base address, and reqNotices starts only after that,
    /// whether the lookup succeeded or not.
    /// </summary>
    public static void GetNotices(Action<NoticeData> onSuc, Action<string> onFail)
    {
        UnitySingleton.Instance.StartCoroutine(
            LoginHttpAgent.reqAddr(
            loginUrl =>
            {
                // The reply is split on '#'. The first part becomes LoginUrl and the second, if
                // present, LoginSession.Tag; later parts are ignored. Example: A#B sets LoginUrl
                // to A and Tag to B, while A alone leaves Tag as it was.
                var addr = loginUrl.Split('#');
                LoginUrl = addr[0];
                if (addr.Length > 1) LoginSession.Instance.Tag = addr[1];

                Debuger.Log("The curr login url is " + LoginUrl);
                UnitySingleton.Instance.StartCoroutine(LoginHttpAgent.reqNotices(onSuc, onFail));
            },
            () =>
            {
                // On lookup failure, the configured lookup address is used directly as the base.
                LoginUrl = GetAddrUrl();
                Debuger.Log("The curr login url is " + LoginUrl);
                UnitySingleton.Instance.StartCoroutine(LoginHttpAgent.reqNotices(onSuc, onFail));
            }
            )
            );
    }

    static IEnumerator reqNotices(Action<NoticeData> onSuc, Action<string> onFail)
    {
        MFUI.Loading loading = MFUI.Loading.StartLoading();
        using (WWW www = new WWW(GetLoginUrl("announce")))
        {
            yield return www;
            loading.Stop();
            // Both branches sit inside try, so an exception from parsing or from either callback
            // is logged and reported as network_18.
            try
            {
                if (www.error != null)
                {
                    Debuger.Log("error:" + www.error);
                    if (www.responseHeaders != null)
                    {
                        foreach (KeyValuePair<string, string> kv in www.responseHeaders)
                        {
                            Debuger.Log(kv.Key + ":" + kv.Value);
                        }
                    }
                    onFail(LangManager.GetMsg(LangMsgType.Network, "network_14"));
                }
                else
                {
                    Debuger.Log("The notice content is " + www.text);
                    // ParseFromJsonMini returns an object even when the body is not a list, but
                    // its noticeList can then be null.
                    NoticeData res = NoticeData.ParseFromJsonMini(www.text);
                    onSuc(res);
                }
            }
            catch (Exception e)
            {
                Debuger.LogWarning(e);
                onFail(LangManager.GetMsg(LangMsgType.Network, "network_18"));
            }
        }
    }

	/// <summary>
	/// Receives text ready to show: a localized network message, possibly with the select token
	/// appended, or the server's errorMsg.
	/// </summary>
	public delegate void ResponseFailHandler(string errMsg);
}
