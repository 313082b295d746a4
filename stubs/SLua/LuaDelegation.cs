// Stand-in for SLua's delegate binding: a Lua function (or {"+=", f} / {"-=", f}) as a C# delegate.
using System;
using KeraLua;

namespace SLua
{
	public static class LuaDelegation
	{
		/// <summary>0: replace with v (nil allowed), 1: add v, 2: remove v.</summary>
		public static int checkDelegate<T>(IntPtr l, int n, out T v) where T : class
		{
			Lua L = Lua.FromIntPtr(l);
			if (L.Type(n) != LuaType.Table)
			{
				v = (T)LuaObject.toCs(L, n, typeof(T));
				return 0;
			}
			L.RawGetInteger(n, 1);
			string op = L.ToString(-1, false);
			L.RawGetInteger(n, 2);
			v = (T)LuaObject.toCs(L, -1, typeof(T));
			L.Pop(2);
			if (op == "+=") return 1;
			if (op == "-=") return 2;
			throw new ArgumentException("expected {\"+=\" or \"-=\", function}");
		}
	}
}
