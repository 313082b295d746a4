// Stand-in for SLua's native-binding names (LuaInterface): the C function delegate, its marker attribute and luaL_error.
using System;

namespace LuaInterface
{
	public delegate int LuaCSFunction(IntPtr l);

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type t) { }
	}

	public static class LuaDLL
	{
		/// <summary>Requests a Lua error; it is raised in Lua when the calling C# function returns
		/// (a long jump through managed frames is not safe), so pcall catches it.</summary>
		public static void luaL_error(IntPtr l, string message)
		{
			SLua.LuaObject.pendingError = message;
		}
	}
}
