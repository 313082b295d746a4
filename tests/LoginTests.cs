// Login protocol (notices, sign-in, debug login, activation, select, the reply parsers) through LoginHttpAgent against the stand-in login server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using com.XSanGo.Protocol;
using Xunit;
using XSanGo.Protocol;
using XSangoCommon.Zone;

public class LoginTests
{
    /// <summary>
    /// Both login callbacks set Done, so a wait on it ends on success or failure and the fields
    /// tell which one happened.
    /// </summary>
    class Reply
    {
        public bool Done, Active;
        public string Fail, Account, Session, Announce;
        public List<ServerInfo> Total, Last;
    }

    public LoginTests()
    {
        TestHost.EnsureServer();
        if (MFSDKWrapper.Instance == null) MFSDKWrapper.CreateInstance();
    }

    // A server answering every request with 200 and a body that is not a JSON object.
    static readonly Lazy<string> NotJson = new Lazy<string>(() =>
    {
        HttpListener l = new HttpListener();
        l.Prefixes.Add("http://127.0.0.1:8602/");
        l.Start();
        // The loop answers each request with status 200 and an HTML body and never ends, so the
        // listener on port 8602 serves for the whole run after the first use of Value.
        Task.Run(async () => { while (true) (await l.GetContextAsync()).Response.Close(Encoding.UTF8.GetBytes("<html>busy</html>"), false); });
        return "http://127.0.0.1:8602/";
    });

    static NoticeData Notices()
    {
        NoticeData got = null;
        string err = null;
        LoginHttpAgent.GetNotices(d => got = d, e => err = e);
        // Waits for either callback and then fails the test if the notices request reported an
        // error.
        Assert.True(TestHost.RunUntil(() => got != null || err != null));
        Assert.Null(err);
        return got;
    }

    static Reply Run(Action<LoginHttpAgent.LoginSucHandler, LoginHttpAgent.ResponseFailHandler> call)
    {
        Reply r = new Reply();
        // The first callback argument is ignored; the other six are copied into the reply.
        call((name, account, session, total, last, active, announce) =>
        {
            r.Account = account; r.Session = session; r.Total = total; r.Last = last; r.Active = active; r.Announce = announce; r.Done = true;
        }, msg => { r.Fail = msg; r.Done = true; });
        Assert.True(TestHost.RunUntil(() => r.Done));
        return r;
    }

    // As the SDK signs: lowercase hex MD5 of user + time + AppKey.
    static Reply Login(string user, string time = "1700000000")
    {
        // For example, user "newbie3" with the default time signs the MD5 of
        // "newbie31700000000xsg-dev-appkey" as 32 lowercase hex digits.
        string sign = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(user + time + "xsg-dev-appkey")));
        return Run((ok, fail) => LoginHttpAgent.Login(user, sign, time, ok, fail));
    }

    static string[] Active(string session, string code)
    {
        string[] got = null;
        // The success flag becomes "True" or "False" through ToString, so a result can be compared
        // as a string pair with its message.
        LoginHttpAgent.Active(session, code, (suc, msg) => got = new[] { suc.ToString(), msg });
        Assert.True(TestHost.RunUntil(() => got != null));
        return got;
    }

    static string Select(int server, string session, out string failed)
    {
        string token = null, fail = null;
        LoginHttpAgent.Select(server, session, t => token = t, m => fail = m);
        // Either a token or a failure message ends the wait; the token is null on failure and the
        // message is handed back through failed.
        Assert.True(TestHost.RunUntil(() => token != null || fail != null));
        failed = fail;
        return token;
    }

    [Fact]
    public void GetNotices_TakesAddressAndTagThenNotices()
    {
        // Both values are cleared first, so the asserts below prove that GetNotices itself fills
        // them.
        LoginHttpAgent.LoginUrl = null;
        LoginSession.Instance.Tag = null;
        NoticeData notices = Notices();
        Assert.Equal("http://127.0.0.1:8600/", LoginHttpAgent.LoginUrl);
        Assert.Equal("dev", LoginSession.Instance.Tag);
        Assert.Equal(2, notices.noticeList.Count);
        Assert.Equal("开服公告", notices.noticeList[0].title);
    }

    [Fact]
    public void SdkSignIn_ThenLogin_GivesAccountSessionServers_BadSignOrEmptyUserFail()
    {
        // Every login test fetches the notices first, since that request fills
        // LoginHttpAgent.LoginUrl in the test above.
        Notices();
        string[] signed = null;
        // The SDK reports its sign-in through onLoginSuccess while frames run, so the test waits
        // until user, sign and time have arrived.
        MFSDKWrapper.Instance.onLoginSuccess = (u, s, t) => signed = new[] { u, s, t };
        MFSDKWrapper.Instance.Login();
        Assert.True(TestHost.RunUntil(() => signed != null));
        Reply r = Run((ok, fail) => LoginHttpAgent.Login(signed[0], signed[1], signed[2], ok, fail));
        Assert.Null(r.Fail);
        Assert.Equal(signed[0], r.Account);
        Assert.NotEmpty(r.Session);
        Assert.True(r.Active);
        Assert.False(string.IsNullOrEmpty(r.Announce));
        Assert.Equal(4, r.Total.Count);
        Assert.Equal((int)ServerState.NEW, r.Total[1].State);
        Assert.True(r.Total[1].IsNew);
        Assert.Equal("127.0.0.1", r.Total[1].IP);
        Assert.Equal(8601, r.Total[1].Port);

        // The same user and time with a wrong sign must be refused with the server's message, and
        // an empty user name must be refused before any sign check.
        Assert.Equal("登录验证失败，请重新登录", Run((ok, fail) => LoginHttpAgent.Login(signed[0], "bad", signed[2], ok, fail)).Fail);
        Assert.Equal("用户名不能为空", Login("").Fail);
    }

    [Fact]
    public void TestLogin_UsesDevelopPath()
    {
        Notices();
        Reply r = Run((ok, fail) => LoginHttpAgent.TestLogin(ok, fail));
        Assert.Null(r.Fail);
        Assert.Equal("demo", r.Account);
        Assert.Equal(4, r.Total.Count);
    }

    [Fact]
    public void AccountNeedingCode_BadCodeRefused_GoodCodeActivates()
    {
        Notices();
        // The test expects newbie3 to be inactive on the server's first login, so it holds only
        // once per server run because activation is kept.
        Reply r = Login("newbie3");
        Assert.False(r.Active);
        Assert.Equal(new[] { "False", "激活码无效" }, Active(r.Session, "WRONG"));
        // A wrong code must leave the account inactive on a fresh login; the right code answers
        // True with a null message and activates it.
        Assert.False(Login("newbie3").Active);
        Assert.Equal(new[] { "True", null }, Active(r.Session, "XSG2026"));
        Assert.True(Login("newbie3").Active);
    }

    [Fact]
    public void Select_GivesToken_RemembersServer_DisabledAndUnknownSessionFail()
    {
        Notices();
        Reply r = Login("player8");
        // player8 starts with no last-login server; after a successful select, the next login
        // lists server 3 first, and the token maps back to the account in LoginServer.Tokens.
        Assert.Empty(r.Last);
        string failed;
        string token = Select(3, r.Session, out failed);
        Assert.Null(failed);
        Assert.Equal("player8", LoginServer.Tokens[token]);
        Assert.Equal(3, Login("player8").Last[0].ID);

        // Server 4 is expected to refuse selection with a message that begins with the network_17
        // text.
        Assert.Null(Select(4, r.Session, out failed));
        Assert.StartsWith(LangManager.GetMsg(LangMsgType.Network, "network_17"), failed);

        // The session is filled first so that an unknown session id can be seen clearing it: the
        // event fires, and both the session id and the server list become null.
        LoginSession.Instance.SetData("player8", "player8", r.Session, r.Total, r.Last, true);
        bool cleared = false;
        Action onClear = () => cleared = true;
        LoginSession.Instance.OnSessionClear += onClear;
        Assert.Null(Select(1, "no-such-session", out failed));
        // The handler is removed before the asserts so that it cannot run in later tests.
        LoginSession.Instance.OnSessionClear -= onClear;
        Assert.Equal(LangManager.GetMsg(LangMsgType.Network, "network_16"), failed);
        Assert.True(cleared);
        Assert.Null(LoginSession.Instance.LoginSessionID);
        Assert.Null(LoginSession.Instance.ServerList);

        // a reply that is not a JSON object fails select and login
        LoginHttpAgent.LoginUrl = NotJson.Value;
        // The NotJson address stays set in LoginUrl after this test.
        Assert.Null(Select(1, r.Session, out failed));
        Assert.Equal(LangManager.GetMsg(LangMsgType.Network, "network_17"), failed);
        Assert.Equal(LangManager.GetMsg(LangMsgType.Network, "network_15"), Login("player8").Fail);
    }

    [Fact]
    public void ParserRules()
    {
        // The full parser throws KeyNotFoundException when a required key such as account is
        // missing; the mini parser, given a non-empty errorMsg, keeps only that message and leaves
        // account and active at their defaults.
        Assert.Throws<KeyNotFoundException>(() => LoginResponse.ParseFromJson("{\"errorMsg\":\"\",\"sessionId\":\"s\"}"));
        LoginResponse err = LoginResponse.ParseFromJsonMini("{\"errorMsg\":\"no\",\"account\":\"a\",\"active\":true}");
        Assert.Equal("no", err.ErrorMsg);
        Assert.Null(err.Account);
        Assert.False(err.active);

        // Server lists are read from lastLogin and totalList nested inside serverList.
        LoginResponse old = LoginResponse.ParseFromJson("{\"errorMsg\":\"\",\"account\":\"a\",\"sessionId\":\"s\",\"announcement\":\"\",\"serverList\":{\"lastLogin\":[{\"id\":3}],\"totalList\":[{\"id\":1},{\"id\":3}]}}");
        Assert.Equal(3, old.LastLoginedServers[0].ID);
        Assert.Equal(2, old.TotalServerList.Count);

        // Without a success key, select fails with no token; success given as the string "true"
        // still counts.
        SelectResponse sel = SelectResponse.ParseFromJsonMini("{}");
        Assert.False(sel.Success);
        Assert.Null(sel.Token);
        Assert.True(SelectResponse.ParseFromJsonMini("{\"success\":\"true\"}").Success);

        // From two partial entries the parser is expected to keep one notice titled with the empty
        // string, and a JSON object in place of an array gives a null list.
        NoticeData notices = NoticeData.ParseFromJsonMini("[{\"title\":\"t\"},{\"content\":\"c\"}]");
        Assert.Single(notices.noticeList);
        Assert.Equal(string.Empty, notices.noticeList[0].title);
        Assert.Null(NoticeData.ParseFromJsonMini("{}").noticeList);

        // Key 1 appears twice: the multi form joins its values in order, giving "5,7" and "3",
        // while the single form throws ArgumentException on the repeat, and null input gives an
        // empty result.
        IntIntPair[] pairs = { new IntIntPair { first = 1, second = 5 }, new IntIntPair { first = 1, second = 7 }, new IntIntPair { first = 2, second = 3 } };
        Dictionary<int, string> joined = IceConvertHelper.ConvertIntIntPairsMulti(pairs);
        Assert.Equal("5,7", joined[1]);
        Assert.Equal("3", joined[2]);
        Assert.Throws<ArgumentException>(() => IceConvertHelper.ConvertIntIntPairs(pairs));
        Assert.Empty(IceConvertHelper.ConvertIntIntPairs(null));
    }
}
