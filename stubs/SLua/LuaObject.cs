// Stand-in for SLua's LuaObject: the binders' base, and C# values to and from the Lua stack over KeraLua.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;
using LuaInterface;

namespace SLua
{
	public class LuaObject
	{
		[ThreadStatic] internal static string pendingError;
		static readonly List<LuaCSFunction> funcs = new List<LuaCSFunction>();
		static readonly Dictionary<LuaCSFunction, int> funcIds = new Dictionary<LuaCSFunction, int>();
		static readonly KeraLua.LuaFunction dispatch = Dispatch; // kept alive: native code holds it
		static string regName;
		static List<(string name, LuaCSFunction get, LuaCSFunction set, int table)> reg;

		// Every C# function reaches Lua through here: results are prefixed with true, or an error
		// becomes (false, message) that the Lua-side wrapper (see LuaState) raises with error().
		static int Dispatch(IntPtr l)
		{
			Lua L = Lua.FromIntPtr(l);
			LuaCSFunction f = funcs[(int)L.ToInteger(Lua.UpValueIndex(1))];
			int n = 0;
			pendingError = null;
			try { n = f(l); }
			catch (Exception e) { pendingError = (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString(); }
			string err = pendingError;
			pendingError = null;
			if (err != null)
			{
				L.PushBoolean(false);
				L.PushString(err);
				return 2;
			}
			L.PushBoolean(true);
			L.Insert(L.GetTop() - n);
			return n + 1;
		}

		internal static void pushFunction(Lua L, LuaCSFunction f)
		{
			int id;
			if (!funcIds.TryGetValue(f, out id))
			{
				id = funcs.Count;
				funcs.Add(f);
				funcIds[f] = id;
			}
			L.GetField(LuaRegistry.Index, "slua_wrap");
			L.PushInteger(id);
			L.PushCClosure(dispatch, 1);
			L.Call(1, 1);
		}

		public static void getTypeTable(IntPtr l, string t)
		{
			regName = t;
			reg = new List<(string, LuaCSFunction, LuaCSFunction, int)>();
		}

		/// <summary>A method named after the C# function; a "_s" suffix makes it static.</summary>
		public static void addMember(IntPtr l, LuaCSFunction f)
		{
			string name = f.Method.Name;
			bool isStatic = name.EndsWith("_s");
			reg.Add((isStatic ? name.Substring(0, name.Length - 2) : name, f, null, isStatic ? 3 : 0));
		}

		public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
		{
			reg.Add((name, get, set, instance ? 1 : 4));
		}

		/// <summary>Makes the global class table and the metatable every pushed object of type self gets.</summary>
		public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self)
		{
			Lua L = Lua.FromIntPtr(l);
			L.GetField(LuaRegistry.Index, "slua_bind");
			L.PushString(regName);
			// tables: methods, getters, setters, static methods, static getters, static setters
			for (int t = 0; t < 6; t++)
			{
				L.NewTable();
				foreach (var m in reg)
				{
					LuaCSFunction f = m.table == t ? m.get : m.table == t - 1 && t % 3 == 2 ? m.set : null;
					if (f == null) continue;
					pushFunction(L, f);
					L.SetField(-2, m.name);
				}
			}
			pushFunction(L, con);
			L.Call(8, 1);
			LuaReflection.baseMeta(L);
			L.SetField((int)LuaRegistry.Index, "cs:" + self.FullName);
		}

		public static object checkSelf(IntPtr l)
		{
			object o = target(Lua.FromIntPtr(l), 1);
			if (o == null) throw new ArgumentException("expected an object as self (call with ':')");
			return o;
		}

		public static void checkType<T>(IntPtr l, int n, out T v)
		{
			v = (T)toCs(Lua.FromIntPtr(l), n, typeof(T));
		}

		public static void pushValue(IntPtr l, object o)
		{
			push(Lua.FromIntPtr(l), o);
		}

		internal static void push(Lua L, object o)
		{
			if (o == null) L.PushNil();
			else if (o is bool) L.PushBoolean((bool)o);
			else if (o is string) L.PushString((string)o);
			else if (o is float || o is double) L.PushNumber(Convert.ToDouble(o));
			else if (o is Enum || o.GetType().IsPrimitive) L.PushInteger(Convert.ToInt64(o));
			else if (o is LuaRef) L.RawGetInteger(LuaRegistry.Index, ((LuaRef)o).reference);
			else
			{
				IntPtr p = L.NewUserData(IntPtr.Size);
				Marshal.WriteIntPtr(p, GCHandle.ToIntPtr(GCHandle.Alloc(o)));
				Type t = o.GetType();
				if (L.GetMetaTable("cs:" + t.FullName) == LuaType.Nil)
				{
					L.Pop(1);
					LuaReflection.makeMeta(L, t);
				}
				L.SetMetaTable(-2);
			}
		}

		/// <summary>The C# object in a userdata (push makes them all), else null.</summary>
		internal static object target(Lua L, int i)
		{
			return L.Type(i) == LuaType.UserData ? GCHandle.FromIntPtr(Marshal.ReadIntPtr(L.ToUserData(i))).Target : null;
		}

		/// <summary>The Lua value at i as the wanted type (object: as it comes).</summary>
		internal static object toCs(Lua L, int i, Type want)
		{
			switch (L.Type(i))
			{
				case LuaType.Boolean: return L.ToBoolean(i);
				case LuaType.String: return L.ToString(i, false);
				case LuaType.UserData: return target(L, i);
				case LuaType.Number:
					object n = L.IsInteger(i) ? (object)L.ToInteger(i) : L.ToNumber(i);
					if (want == typeof(object)) return n;
					if (want.IsEnum) return Enum.ToObject(want, L.ToInteger(i));
					return Convert.ChangeType(n, Nullable.GetUnderlyingType(want) ?? want);
				case LuaType.Table: return new LuaTable(L, i);
				case LuaType.Function:
					if (!typeof(Delegate).IsAssignableFrom(want)) return new LuaFunction(L, i);
					return LuaState.of(L).delegateFor(L, i, want);
			}
			return null;
		}
	}
}
