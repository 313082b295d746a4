using SLua;

public static class LuaSupport
{
    /// <summary>Requires the module className and calls its function methodName with arg.</summary>
    public static object CallLuaClassMethod(string className, string methodName, object arg)
    {
        LuaTable module = (LuaTable)((LuaFunction)XSanguoLuaEngine.Lua["require"]).call(className);
        return ((LuaFunction)module[methodName]).call(arg);
    }
}
