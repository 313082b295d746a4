// Lua (the SDK wrapper, and ItemSession.useItemForLua from Lua) through XSanguoLuaEngine and the generated Lua_MFSDKWrapper binder.
using SLua;
using Xunit;
using XSanGo.Protocol;
using XSangoCommon.Datas;

public class LuaTests
{
    /// <summary>
    /// The engine is initialised and launched again on each call; the chunk must return a table, or
    /// the cast fails.
    /// </summary>
    static LuaTable Run(string chunk)
    {
        XSanguoLuaEngine.Instance.Init();
        XSanguoLuaEngine.Instance.Launch();
        return (LuaTable)XSanguoLuaEngine.Lua.doString(chunk);
    }

    [Fact]
    public void SdkWrapperFromLua_MembersAndLoginCallback()
    {
        // Login calls back while frames run; again() clears the delegate and adds f back with the
        // { '+=', f } form, remove() takes it off with '-=', and requiring the announce module
        // proves that the module loads.
        LuaTable r = Run(@"
MFSDKWrapper.CreateInstance()
local w = MFSDKWrapper.Instance
local r = { channel = w.Channel, name = w:getChannelName(), calls = 0 }
local function f(user, sign, time) r.calls = r.calls + 1 r.user = user end
w.onLoginSuccess = f
w:Login()
function r.again()
  w.onLoginSuccess = nil
  w.onLoginSuccess = { '+=', f }
  w:Login()
end
function r.remove() w.onLoginSuccess = { '-=', f } end
r.announce = require('script.State.StateLogin.AnnounceUI')
return r");
        // Lua numbers come back to C# as long, hence the casts and the 1L and 2L literals.
        Assert.True(TestHost.RunUntil(() => (long)r["calls"] == 1));
        ((LuaFunction)r["again"]).call();
        Assert.True(TestHost.RunUntil(() => (long)r["calls"] == 2));
        ((LuaFunction)r["remove"]).call();
        Assert.Equal(1L, r["channel"]);
        Assert.Equal("mf", r["name"]);
        Assert.Equal(2L, r["calls"]);
        Assert.Equal(MFSDKWrapper.Instance.SDKUserID, r["user"]);
        // After '-=' removes the only handler, the C# delegate is expected to be null.
        Assert.Null(MFSDKWrapper.Instance.onLoginSuccess);
        Assert.IsType<LuaFunction>(((LuaTable)r["announce"])["ShowAnnounce"]);
    }

    [Fact]
    public void LuaErrors_DotCallAndReadOnlyPropertyFailInPcall()
    {
        // Calling Login with a dot passes no instance and is expected to raise
        // System.ArgumentException; assigning Channel must fail as read-only, and pcall turns both
        // into results.
        LuaTable r = Run(@"
MFSDKWrapper.CreateInstance()
local r = {}
r.ok1, r.e1 = pcall(function() MFSDKWrapper.Instance.Login() end)
r.ok2, r.e2 = pcall(function() MFSDKWrapper.Instance.Channel = 2 end)
return r");
        Assert.False((bool)r["ok1"]);
        Assert.StartsWith("System.ArgumentException", (string)r["e1"]);
        Assert.False((bool)r["ok2"]);
        Assert.Contains("MFSDKWrapper.Channel is read-only", (string)r["e2"]);
    }

    [Fact]
    public void UseItemForLua_RunsLuaCallbackOnAnswer_NilAllowed_RefusalSkipsIt()
    {
        TestHost.EnsureServer();
        Singleton<PreloadSqlitData>.GetInstance();
        Assert.True(TestHost.RunUntil(() => StaticDatabase.Instance.isReady));
        // The test skips login and select: it places a token in LoginServer.Tokens itself and
        // connects straight to the game server on port 8601.
        LoginServer.Tokens["lua-token"] = "lua_tester";
        GameSession s = GameSession.Instance;
        s.server = new ServerInfo { ID = 1, IP = "127.0.0.1", Port = 8601 };
        s.uid = "lua_tester";
        s.token = "lua-token";
        s.connect();
        Assert.True(TestHost.RunUntil(() => s.state == GameSession.State.Connected));
        // A nil callback is allowed; asking for 99 of item 1001 is refused and its function never
        // runs, while using 2 increments calls once.
        LuaTable r = Run(@"
local r = { calls = 0 }
local Item = Slua.GetClass('ItemSession')
Item.useItemForLua('1001', 1, '', nil)
Item.useItemForLua('1001', 99, '', function() r.refused = true end)
Item.useItemForLua('1001', 2, '', function() r.calls = r.calls + 1 end)
return r");
        Assert.True(TestHost.RunUntil(() => (long)r["calls"] == 1));
        // The refused request went out before the one that set calls, so if replies keep send
        // order, its callback would already have run by now.
        Assert.Null(r["refused"]);
        s.disconnect();
    }
}
