using System.IO;
using SLua;
using UnityEngine;

/// <summary>
/// The game's Lua engine: one LuaState at a time, with the generated binders registered and the
/// scripts under StreamingAssets reachable by require("script.X.Y").
/// </summary>
public class XSanguoLuaEngine
{
    public static readonly XSanguoLuaEngine Instance = new XSanguoLuaEngine();

    public static LuaState Lua { get; private set; }

    /// <summary>Closes the previous state (every entry to the login state calls this) and makes a new one.</summary>
    public void Init()
    {
        if (Lua != null)
        {
            Lua.Dispose();
        }
        Lua = new LuaState();
        Lua_MFSDKWrapper.reg(Lua.L);
    }

    public void Launch()
    {
        LuaTable package = (LuaTable)Lua["package"];
        package["path"] = Path.Combine(Application.streamingAssetsPath, "?.lua");
    }
}
