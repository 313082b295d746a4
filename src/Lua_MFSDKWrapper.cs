/*
 * Exposes MFSDKWrapper to Lua through SLua. Each static function follows the LuaCSFunction calling
 * convention: it takes the wrapper instance from stack slot 1 with checkSelf, reads any further
 * arguments from slots 2 and 3, calls the matching wrapper member, and pushes any result. The int
 * it returns tells Lua how many values were pushed: 1 for getters and value-returning calls, 0
 * otherwise. Every function turns a thrown exception into a Lua error with luaL_error. None of
 * these functions is reachable from Lua until reg has run against the Lua state.
 */
using LuaInterface;
using SLua;
using System;
/// <summary>
/// Holds only static glue functions and no state of its own. All data lives on the MFSDKWrapper
/// instance passed in from Lua, or on its static Instance.
/// </summary>
public class Lua_MFSDKWrapper : LuaObject
{
	/// <summary>
	/// The MonoPInvokeCallback attribute lets native Lua code call this static method back on
	/// ahead-of-time compiled Mono targets. Every exported function in this class carries it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l)
	{
		try
		{
			MFSDKWrapper o;
			// Lua arguments are never read here, so a constructor call from Lua with extra
			// arguments still yields a default-built wrapper.
			o=new MFSDKWrapper();
			// Pushing the new object and returning 1 gives the Lua caller exactly one result, the
			// wrapped instance.
			pushValue(l,o);
			return 1;
		}
		catch(Exception e)
		{
			// The message is the full exception ToString, including type and stack trace, so
			// Lua-side error handlers see the C# origin. The return after it only satisfies the C#
			// signature.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int IsNeedOrderID(IntPtr l)
	{
		try
		{
			// Slot 1 is the receiver of a colon call from Lua, such as obj:IsNeedOrderID(). If
			// slot 1 is not an MFSDKWrapper, the failure goes to the catch and becomes a Lua
			// error.
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.Boolean ret=self.IsNeedOrderID();
			// The Boolean becomes a Lua boolean. The return of 1 makes it the call's single
			// result.
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int load(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.load();
			// Returning 0 means the Lua call produces no values, even though the wrapper method
			// ran.
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int init(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.init();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Login(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.Login();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int LoginCustom(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			// Explicit Lua arguments begin at slot 2 because slot 1 holds the receiver. A value
			// that cannot be converted to a string throws here, before LoginCustom is called.
			checkType(l,2,out a1);
			self.LoginCustom(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SwitchAccount(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.SwitchAccount();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int HasAccountCenter(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.Boolean ret=self.HasAccountCenter();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ShowAccountCenter(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.ShowAccountCenter();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SubmitExtraData(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			UserExtraData a1;
			// The Lua value in slot 2 must convert to UserExtraData. Otherwise checkType throws
			// and SubmitExtraData never runs.
			checkType(l,2,out a1);
			self.SubmitExtraData(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int supportShare(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Unlike the other one-argument calls, this one both takes an argument and returns a
			// value, so it pushes one result.
			System.Boolean ret=self.supportShare(a1);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int shareTo(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			DictParam a2;
			// The second argument comes from slot 3, so the Lua call shape is obj:shareTo(string,
			// DictParam). Both conversions happen before shareTo is called, so a bad third
			// argument means no partial call.
			checkType(l,3,out a2);
			self.shareTo(a1,a2);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int share(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			DictParam a1;
			checkType(l,2,out a1);
			self.share(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Logout(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.Logout();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Pay(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			PayParams a1;
			// PayParams must be fully converted from the Lua value before Pay is invoked. A
			// conversion failure reaches Lua as an error, not as a failed payment.
			checkType(l,2,out a1);
			self.Pay(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Exit(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.Exit();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SessionOpen(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.SessionOpen(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SessionClose(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.SessionClose();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int CompleteTransaction(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.CompleteTransaction(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int startPush(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.startPush(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int getChannel(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			// The Int32 is pushed as a Lua number.
			System.Int32 ret=self.getChannel();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int getChannelName(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String ret=self.getChannelName();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int OpenURL(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.OpenURL(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int NativeLog(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.NativeLog(a1);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Reboot(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			self.Reboot();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int CreateInstance_s(IntPtr l)
	{
		try
		{
			// This function is static and reads no receiver, so Lua calls it without an instance.
			// It pushes nothing and returns 0, so any instance it creates must be fetched through
			// the Instance property.
			MFSDKWrapper.CreateInstance();
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_onInitFailed(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			MFSDKWrapper.DelegateFail v;
			// checkDelegate reads slot 2 and returns an operation code. The branches below give 0
			// as replace, 1 as add via Delegate.Combine, and 2 as remove via Delegate.Remove. Any
			// other value leaves the field unchanged.
			int op=LuaDelegation.checkDelegate(l,2,out v);
			// With op 0, all handlers already attached are dropped. With op 2, removing a handler
			// that is not attached leaves the field as it was, and removing the last one sets it
			// to null.
			if(op==0) self.onInitFailed=v;
			else if(op==1) self.onInitFailed=(MFSDKWrapper.DelegateFail)Delegate.Combine(self.onInitFailed, v);
			else if(op==2) self.onInitFailed=(MFSDKWrapper.DelegateFail)Delegate.Remove(self.onInitFailed, v);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_onInitSuccess(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			MFSDKWrapper.DelegateInitSuccess v;
			int op=LuaDelegation.checkDelegate(l,2,out v);
			// Follows the same replace, add and remove scheme as set_onInitFailed. It uses the
			// DelegateInitSuccess type, so Lua functions are converted to that signature.
			if(op==0) self.onInitSuccess=v;
			else if(op==1) self.onInitSuccess=(MFSDKWrapper.DelegateInitSuccess)Delegate.Combine(self.onInitSuccess, v);
			else if(op==2) self.onInitSuccess=(MFSDKWrapper.DelegateInitSuccess)Delegate.Remove(self.onInitSuccess, v);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_onLoginSuccess(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			MFSDKWrapper.DelegateLoginSuccess v;
			int op=LuaDelegation.checkDelegate(l,2,out v);
			// Login success handlers use their own DelegateLoginSuccess type. Login failure
			// handlers share DelegateFail with init failure.
			if(op==0) self.onLoginSuccess=v;
			else if(op==1) self.onLoginSuccess=(MFSDKWrapper.DelegateLoginSuccess)Delegate.Combine(self.onLoginSuccess, v);
			else if(op==2) self.onLoginSuccess=(MFSDKWrapper.DelegateLoginSuccess)Delegate.Remove(self.onLoginSuccess, v);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_onLoginFailed(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			MFSDKWrapper.DelegateFail v;
			int op=LuaDelegation.checkDelegate(l,2,out v);
			if(op==0) self.onLoginFailed=v;
			else if(op==1) self.onLoginFailed=(MFSDKWrapper.DelegateFail)Delegate.Combine(self.onLoginFailed, v);
			else if(op==2) self.onLoginFailed=(MFSDKWrapper.DelegateFail)Delegate.Remove(self.onLoginFailed, v);
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sdkInterface(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			// The field's current value is pushed as is, converted by SLua's pushValue for the
			// SDKInterface type.
			pushValue(l,self.sdkInterface);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sdkInterface(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			SDKInterface v;
			// Assigning replaces the wrapper's sdkInterface reference for every later call that
			// goes through this instance.
			checkType(l,2,out v);
			self.sdkInterface=v;
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_checkAppUpdateResult(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.checkAppUpdateResult);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_checkAppUpdateResult(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String v;
			// The setters for checkAppUpdateResult, channelUsername, sdkChannelId and SDKUserID
			// each convert slot 2 to a string before assigning. A non-string value throws before
			// the field changes.
			checkType(l,2,out v);
			self.checkAppUpdateResult=v;
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_channelUsername(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.channelUsername);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_channelUsername(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			self.channelUsername=v;
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sdkChannelId(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.sdkChannelId);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sdkChannelId(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			self.sdkChannelId=v;
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_AppId(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			// AppId, Channel, MacAddr and IsUseSDKExit have getters only. reg registers no setter
			// for them, so Lua cannot assign them through this binding.
			pushValue(l,self.AppId);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Channel(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.Channel);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_MacAddr(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.MacAddr);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_IsUseSDKExit(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.IsUseSDKExit);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_SDKUserID(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.SDKUserID);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_SDKUserID(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			self.SDKUserID=v;
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_LoginType(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			pushValue(l,self.LoginType);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_LoginType(IntPtr l)
	{
		try
		{
			MFSDKWrapper self=(MFSDKWrapper)checkSelf(l);
			System.Int32 v;
			// LoginType is read from slot 2 as Int32. A Lua value that checkType cannot convert
			// throws, and LoginType keeps its old value.
			checkType(l,2,out v);
			self.LoginType=v;
			return 0;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Instance(IntPtr l)
	{
		try
		{
			// Instance is static, so no receiver is read. Whatever MFSDKWrapper.Instance holds is
			// pushed, and before CreateInstance has run that may not be a live wrapper.
			pushValue(l,MFSDKWrapper.Instance);
			return 1;
		}
		catch(Exception e)
		{
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// Builds the Lua-side MFSDKWrapper type. The order matters: the type table is opened first,
	/// then members are attached, and the metatable is created last.
	/// </summary>
	static public void reg(IntPtr l)
	{
		// Lua scripts see the type under this name.
		getTypeTable(l,"MFSDKWrapper");
		// This overload registers each function under its own C# method name, so Lua calls use
		// exactly these identifiers, including lowercase ones such as load and init.
		addMember(l,IsNeedOrderID);
		addMember(l,load);
		addMember(l,init);
		addMember(l,Login);
		addMember(l,LoginCustom);
		addMember(l,SwitchAccount);
		addMember(l,HasAccountCenter);
		addMember(l,ShowAccountCenter);
		addMember(l,SubmitExtraData);
		addMember(l,supportShare);
		addMember(l,shareTo);
		addMember(l,share);
		addMember(l,Logout);
		addMember(l,Pay);
		addMember(l,Exit);
		addMember(l,SessionOpen);
		addMember(l,SessionClose);
		addMember(l,CompleteTransaction);
		addMember(l,startPush);
		addMember(l,getChannel);
		addMember(l,getChannelName);
		addMember(l,OpenURL);
		addMember(l,NativeLog);
		addMember(l,Reboot);
		// Registered under the name CreateInstance_s as it stands.
		addMember(l,CreateInstance_s);
		// The getter is null, so this event field is write-only from Lua: handlers can be set,
		// added or removed but not read back. The final true marks an instance member.
		addMember(l,"onInitFailed",null,set_onInitFailed,true);
		addMember(l,"onInitSuccess",null,set_onInitSuccess,true);
		addMember(l,"onLoginSuccess",null,set_onLoginSuccess,true);
		addMember(l,"onLoginFailed",null,set_onLoginFailed,true);
		// Properties given both a getter and a setter are readable and assignable from Lua through
		// the instance.
		addMember(l,"sdkInterface",get_sdkInterface,set_sdkInterface,true);
		addMember(l,"checkAppUpdateResult",get_checkAppUpdateResult,set_checkAppUpdateResult,true);
		addMember(l,"channelUsername",get_channelUsername,set_channelUsername,true);
		addMember(l,"sdkChannelId",get_sdkChannelId,set_sdkChannelId,true);
		// A null setter makes AppId read-only from Lua. The same holds for Channel, MacAddr and
		// IsUseSDKExit.
		addMember(l,"AppId",get_AppId,null,true);
		addMember(l,"Channel",get_Channel,null,true);
		addMember(l,"MacAddr",get_MacAddr,null,true);
		addMember(l,"IsUseSDKExit",get_IsUseSDKExit,null,true);
		addMember(l,"SDKUserID",get_SDKUserID,set_SDKUserID,true);
		addMember(l,"LoginType",get_LoginType,set_LoginType,true);
		// The false flag registers Instance as a static property of the type itself, in contrast
		// to the instance members above.
		addMember(l,"Instance",get_Instance,null,false);
		// Attaches constructor as the way Lua builds new instances and ties the table to
		// typeof(MFSDKWrapper), so pushed wrapper objects get these members. It must come after
		// every addMember call above.
		createTypeMetatable(l,constructor, typeof(MFSDKWrapper));
	}
}
