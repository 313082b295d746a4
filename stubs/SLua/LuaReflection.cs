// Stand-in for SLua's reflection access: unbound C# objects and class tables (Slua.GetClass) seen from Lua.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;
using LuaInterface;

namespace SLua
{
	internal static class LuaReflection
	{
		/// <summary>What Slua.GetClass gives: the static side of a type.</summary>
		class ClassRef
		{
			public Type type;
		}

		static readonly Dictionary<(Type, string, BindingFlags), LuaCSFunction> methods = new Dictionary<(Type, string, BindingFlags), LuaCSFunction>();

		internal static void makeMeta(Lua L, Type t)
		{
			L.NewMetaTable("cs:" + t.FullName);
			LuaObject.pushFunction(L, Index);
			L.SetField(-2, "__index");
			LuaObject.pushFunction(L, NewIndex);
			L.SetField(-2, "__newindex");
			LuaObject.pushFunction(L, Call);
			L.SetField(-2, "__call");
			baseMeta(L);
		}

		/// <summary>Members every object metatable has (the table on the top).</summary>
		internal static void baseMeta(Lua L)
		{
			LuaObject.pushFunction(L, Gc);
			L.SetField(-2, "__gc");
		}

		internal static int GetClass(IntPtr l)
		{
			string name = Lua.FromIntPtr(l).ToString(1, false);
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
			if (t == null) throw new ArgumentException("no class " + name);
			LuaObject.pushValue(l, new ClassRef { type = t });
			return 1;
		}

		static object Receiver(Lua L, out Type t, out BindingFlags flags)
		{
			object o = LuaObject.target(L, 1);
			ClassRef c = o as ClassRef;
			t = c != null ? c.type : o.GetType();
			flags = BindingFlags.Public | (c != null ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
			return c != null ? null : o;
		}

		static PropertyInfo property(Type t, string k, BindingFlags bf)
		{
			return t.GetProperties(bf).FirstOrDefault(x => x.Name == k && x.GetIndexParameters().Length == 0);
		}

		static int Index(IntPtr l)
		{
			Lua L = Lua.FromIntPtr(l);
			Type t;
			BindingFlags bf;
			object o = Receiver(L, out t, out bf);
			if (L.Type(2) == LuaType.Number)
			{
				LuaObject.push(L, ((IList)o)[(int)L.ToInteger(2)]);
				return 1;
			}
			string k = L.ToString(2, false);
			PropertyInfo p = property(t, k, bf);
			FieldInfo f = t.GetField(k, bf);
			LuaCSFunction m;
			if (p != null) LuaObject.push(L, p.GetValue(o));
			else if (f != null) LuaObject.push(L, f.GetValue(o));
			else if ((m = method(t, k, bf)) != null) LuaObject.pushFunction(L, m);
			else L.PushNil();
			return 1;
		}

		static int NewIndex(IntPtr l)
		{
			Lua L = Lua.FromIntPtr(l);
			Type t;
			BindingFlags bf;
			object o = Receiver(L, out t, out bf);
			string k = L.ToString(2, false);
			PropertyInfo p = property(t, k, bf);
			FieldInfo f = t.GetField(k, bf);
			if (p != null) p.SetValue(o, LuaObject.toCs(L, 3, p.PropertyType));
			else if (f != null) f.SetValue(o, LuaObject.toCs(L, 3, f.FieldType));
			else throw new MissingMemberException(t.FullName, k);
			return 0;
		}

		/// <summary>A class table makes an object; a delegate is invoked.</summary>
		static int Call(IntPtr l)
		{
			Lua L = Lua.FromIntPtr(l);
			object o = LuaObject.target(L, 1);
			if (o is ClassRef) return invoke(L, ((ClassRef)o).type.GetConstructors(), null, 2);
			if (o is Delegate) return invoke(L, new MethodBase[] { o.GetType().GetMethod("Invoke") }, o, 2);
			throw new InvalidOperationException(o + " is not callable");
		}

		/// <summary>The methods named name as one Lua-callable function (cached), or null if there are none.</summary>
		static LuaCSFunction method(Type t, string name, BindingFlags bf)
		{
			var key = (t, name, bf);
			LuaCSFunction fn;
			if (methods.TryGetValue(key, out fn)) return fn;
			MethodBase[] ms = t.GetMethods(bf).Where(m => m.Name == name).ToArray();
			bool isStatic = (bf & BindingFlags.Static) != 0;
			return methods[key] = ms.Length == 0 ? null : l => invoke(Lua.FromIntPtr(l), ms, isStatic ? null : LuaObject.checkSelf(l), isStatic ? 1 : 2);
		}

		/// <summary>Calls the first overload whose parameters the Lua arguments from slot first fit.</summary>
		static int invoke(Lua L, MethodBase[] ms, object self, int first)
		{
			int n = L.GetTop() - first + 1;
			foreach (MethodBase m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != n) continue;
				object[] a = new object[n];
				try
				{
					for (int i = 0; i < n; i++)
					{
						Type pt = ps[i].ParameterType;
						a[i] = LuaObject.toCs(L, first + i, pt);
						if (a[i] == null ? pt.IsValueType && Nullable.GetUnderlyingType(pt) == null : !pt.IsInstanceOfType(a[i])) throw new InvalidCastException();
					}
				}
				catch (Exception) { continue; }
				object r = m is ConstructorInfo ? ((ConstructorInfo)m).Invoke(a) : m.Invoke(self, a);
				if (m is MethodInfo && ((MethodInfo)m).ReturnType == typeof(void)) return 0;
				LuaObject.push(L, r);
				return 1;
			}
			throw new MissingMethodException("no overload of " + ms.FirstOrDefault()?.Name + " takes these " + n + " arguments");
		}

		static int Gc(IntPtr l)
		{
			GCHandle.FromIntPtr(Marshal.ReadIntPtr(Lua.FromIntPtr(l).ToUserData(1))).Free();
			return 0;
		}
	}
}
