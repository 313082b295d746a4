// Stand-in for SLua's LuaState: one Lua 5.4 VM (KeraLua) with the SLua-style bridge to C#.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace SLua
{
	public class LuaState : IDisposable
	{
		// wrap: turns a C# function's (ok, ...) answer into results or a Lua error.
		// bind: builds a bound type's class table (global) and instance metatable.
		const string Prelude = @"
local function chk(ok, ...) if ok then return ... end error((...), 0) end
local function wrap(cf) return function(...) return chk(cf(...)) end end
local function index(name, m, g, s) return function(o, k)
	local f = g[k] if f then return f(o) end
	if s[k] then error(name .. '.' .. k .. ' is write-only', 2) end
	return m[k] end end
local function newindex(name, g, s) return function(o, k, v)
	local f = s[k] if f then return f(o, v) end
	error(name .. '.' .. tostring(k) .. (g[k] and ' is read-only' or ' is not a member'), 2) end end
local function bind(name, m, g, s, sm, sg, ss, ctor)
	_G[name] = setmetatable(sm, {__index = index(name, m, sg, ss), __newindex = newindex(name, sg, ss),
		__call = function(_, ...) return ctor(...) end})
	return {__index = index(name, m, g, s), __newindex = newindex(name, g, s)}
end
return wrap, bind";

		static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
		internal Lua lua;
		readonly Dictionary<(IntPtr, Type), Delegate> delegates = new Dictionary<(IntPtr, Type), Delegate>();

		public LuaState()
		{
			lua = new Lua();
			lua.Encoding = Encoding.UTF8;
			states[lua.Handle] = this;
			lua.LoadString(Prelude, "slua");
			lua.Call(0, 2);
			lua.SetField((int)LuaRegistry.Index, "slua_bind");
			lua.SetField((int)LuaRegistry.Index, "slua_wrap");
			lua.NewTable();
			LuaObject.pushFunction(lua, LuaReflection.GetClass);
			lua.SetField(-2, "GetClass");
			lua.SetGlobal("Slua");
		}

		public IntPtr L
		{
			get { return lua.Handle; }
		}

		internal static LuaState of(Lua L)
		{
			return states[L.MainThread.Handle];
		}

		/// <summary>Runs a chunk; returns its first result.</summary>
		public object doString(string chunk)
		{
			int top = lua.GetTop();
			if (lua.LoadString(chunk, "chunk") != LuaStatus.OK || lua.PCall(0, 1, 0) != LuaStatus.OK) throw fail(top);
			object r = LuaObject.toCs(lua, -1, typeof(object));
			lua.SetTop(top);
			return r;
		}

		public object this[string global]
		{
			get
			{
				lua.GetGlobal(global);
				object v = LuaObject.toCs(lua, -1, typeof(object));
				lua.Pop(1);
				return v;
			}
			set
			{
				LuaObject.push(lua, value);
				lua.SetGlobal(global);
			}
		}

		internal Exception fail(int top)
		{
			string m = lua.ToString(-1, false);
			lua.SetTop(top);
			return new Exception("Lua: " + m);
		}

		/// <summary>One delegate per (function, type), so that removing the delegate made for a
		/// function removes the one added for it.</summary>
		internal Delegate delegateFor(Lua L, int i, Type t)
		{
			var key = (L.ToPointer(i), t);
			Delegate d;
			if (!delegates.TryGetValue(key, out d)) delegates[key] = d = new LuaFunction(L, i).toDelegate(t);
			return d;
		}

		public void Dispose()
		{
			if (lua == null) return;
			states.Remove(lua.Handle);
			lua.Close();
			lua = null;
		}
	}
}
