// Stand-in for SLua's LuaTable and LuaFunction: C# handles on Lua values kept alive by a registry reference.
using System;
using System.Linq;
using System.Linq.Expressions;
using KeraLua;

namespace SLua
{
	public abstract class LuaRef
	{
		internal readonly LuaState state;
		internal readonly int reference;

		internal LuaRef(Lua L, int i)
		{
			state = LuaState.of(L);
			L.PushCopy(i);
			// Nothing here ever releases this registry reference, so the Lua value stays alive,
			// whereas SLua's LuaVar frees it on Dispose.
			reference = L.Ref(LuaRegistry.Index);
		}
	}

	public class LuaTable : LuaRef
	{
		internal LuaTable(Lua L, int i) : base(L, i) { }

		public object this[string key]
		{
			get
			{
				Lua L = state.lua;
				L.RawGetInteger(LuaRegistry.Index, reference);
				L.GetField(-1, key);
				object v = LuaObject.toCs(L, -1, typeof(object));
				L.Pop(2);
				return v;
			}
			set
			{
				Lua L = state.lua;
				L.RawGetInteger(LuaRegistry.Index, reference);
				LuaObject.push(L, value);
				L.SetField(-2, key);
				L.Pop(1);
			}
		}
	}

	public class LuaFunction : LuaRef
	{
		internal LuaFunction(Lua L, int i) : base(L, i) { }

		/// <summary>Calls the function; returns its first result.</summary>
		public object call(params object[] args)
		{
			return invoke(typeof(object), args);
		}

		public void vcall(params object[] args)
		{
			invoke(typeof(void), args);
		}

		internal object invoke(Type want, object[] args)
		{
			Lua L = state.lua;
			int top = L.GetTop();
			L.RawGetInteger(LuaRegistry.Index, reference);
			foreach (object a in args) LuaObject.push(L, a);
			if (L.PCall(args.Length, 1, 0) != LuaStatus.OK) throw state.fail(top);
			object r = want == typeof(void) ? null : LuaObject.toCs(L, -1, want);
			L.SetTop(top);
			return r;
		}

		/// <summary>A delegate of type t that calls this function with the delegate's arguments.</summary>
		internal Delegate toDelegate(Type t)
		{
			var inv = t.GetMethod("Invoke");
			var ps = inv.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Expression body = Expression.Call(Expression.Constant(this), typeof(LuaFunction).GetMethod("invoke", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance),
				Expression.Constant(inv.ReturnType), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
			if (inv.ReturnType != typeof(void)) body = Expression.Convert(body, inv.ReturnType);
			return Expression.Lambda(t, body, ps).Compile();
		}
	}
}
