// Stand-in for the game's login server: address, notices, sign-in, activation codes and server choice, from data.json.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MiniJSON;
using XSangoCommon.Zone;

public static class LoginServer
{
    /// <summary>token -> account, filled by /select for the game server.</summary>
    public static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();

    static readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
    static readonly ConcurrentDictionary<string, bool> activated = new ConcurrentDictionary<string, bool>();
    static readonly ConcurrentDictionary<string, long> lastServer = new ConcurrentDictionary<string, long>();
    static Dictionary<string, object> data;
    static string appKey;

    public static void Map(WebApplication app)
    {
        data = Load("data.json");
        appKey = (string)Load("StreamingAssets/AppConfig.json")["AppKey"];
        app.MapGet("/loginaddr.txt", (HttpRequest r) => r.Scheme + "://" + r.Host + "/#" + data["tag"]);
        app.MapGet("/announce", () => Results.Content(Json.Serialize(data["notices"]), "application/json; charset=utf-8"));
        Post(app, "/login", Login);
        Post(app, "/active", Active);
        Post(app, "/select", Select);
    }

    static Dictionary<string, object> Load(string file)
    {
        return Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file))) as Dictionary<string, object>;
    }

    static void Post(WebApplication app, string path, Func<IFormCollection, Dictionary<string, object>> handle)
    {
        app.MapPost(path, async (HttpRequest r) => Results.Content(Json.Serialize(handle(await r.ReadFormAsync())), "application/json; charset=utf-8"));
    }

    static string Md5(string s)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));
    }

    static Dictionary<string, object> Error(string msg)
    {
        return new Dictionary<string, object> { { "errorMsg", msg } };
    }

    static List<object> Servers
    {
        get { return (List<object>)data["servers"]; }
    }

    static bool Listed(string list, string value)
    {
        return ((List<object>)data[list]).Contains(value);
    }

    /// <summary>
    /// sdk=develop skips the checks of the SDK's sign and of the client's channel hash; the account is the user name.
    /// </summary>
    static Dictionary<string, object> Login(IFormCollection form)
    {
        string user = form["userName"];
        if (string.IsNullOrEmpty(user)) return Error("用户名不能为空");
        if (form["sdk"] != "develop")
        {
            Dictionary<string, object> client = Json.Deserialize(form["client"]) as Dictionary<string, object> ?? new Dictionary<string, object>();
            object channel, hash;
            client.TryGetValue("channel", out channel);
            client.TryGetValue("xmamg", out hash);
            if (form["pwd"] != Md5(user + form["time"] + appKey)) return Error("登录验证失败，请重新登录");
            if (hash as string != Md5(user + channel + appKey)) return Error("客户端校验失败");
        }
        string sessionId = Guid.NewGuid().ToString("N");
        sessions[sessionId] = user;
        long last;
        List<object> lastLogin = lastServer.TryGetValue(user, out last) ? Servers.Where(s => (long)((Dictionary<string, object>)s)["id"] == last).ToList() : new List<object>();
        return new Dictionary<string, object>
        {
            { "account", user },
            { "sessionId", sessionId },
            { "announcement", data["announcement"] },
            { "active", !Listed("needCode", user) || activated.ContainsKey(user) },
            { "serverList", new Dictionary<string, object> { { "lastLogin", lastLogin }, { "totalList", Servers } } }
        };
    }

    static Dictionary<string, object> Active(IFormCollection form)
    {
        string account;
        if (!sessions.TryGetValue(form["sessionId"].ToString(), out account) || !Listed("codes", form["activeCode"].ToString())) return Error("激活码无效");
        activated[account] = true;
        return new Dictionary<string, object>();
    }

    static Dictionary<string, object> Select(IFormCollection form)
    {
        string account;
        if (!sessions.TryGetValue(form["sessionId"].ToString(), out account)) return Selected(false, "timeout");
        Dictionary<string, object> server = Servers.Cast<Dictionary<string, object>>().FirstOrDefault(s => s["id"].ToString() == form["serverId"]);
        if (server == null) return Selected(false, "服务器不存在");
        if ((long)server["state"] == (long)ServerState.DISABLED) return Selected(false, "服务器维护中");
        string token = Guid.NewGuid().ToString("N");
        Tokens[token] = account;
        lastServer[account] = (long)server["id"];
        return Selected(true, token);
    }

    static Dictionary<string, object> Selected(bool success, string token)
    {
        return new Dictionary<string, object> { { "success", success }, { "token", token } };
    }
}
