/// <summary>
/// Exposes the methods of LuaFramework.GameManager to Lua scripts through ToLua. Register runs once
/// against a LuaState and binds each Lua-visible name to one static callback. It also binds the
/// __eq and __tostring metamethods. Each callback reads its arguments from the Lua stack with slot
/// 1 as the GameManager instance, calls the matching instance method and pushes any result back. It
/// returns how many values it pushed, and it turns a thrown exception into a Lua error instead of
/// letting it cross into native code. The class keeps no state of its own, so the callbacks are
/// independent and may be called in any order once registered.
/// </summary>
public class LuaFramework_GameManagerWrap
{
	/// <summary>
	/// Holds nothing; every member that does work is static, so an instance is never needed for
	/// registration or for calls.
	/// </summary>
	public LuaFramework_GameManagerWrap()
	{
	}
	/// <summary>
	/// Must run while the Lua state is being set up and before any script calls these names on a
	/// GameManager. Every RegFunction call has to sit between BeginClass and EndClass so it lands
	/// in that class's table.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		// Opens the class table for GameManager and passes Manager as its base type, so the
		// binding is registered as deriving from Manager's binding and not as a standalone class.
		L.BeginClass(typeof(LuaFramework.GameManager), typeof(Manager), null);
		// The string is the name Lua scripts use and the delegate is the static callback below.
		// Renaming either side alone breaks the link: scripts then find no function, or the code
		// fails to compile.
		L.RegFunction("InitGui", new LuaInterface.LuaCSFunction(InitGui));
		L.RegFunction("CheckExtractResource", new LuaInterface.LuaCSFunction(CheckExtractResource));
		L.RegFunction("UpdateResource", new LuaInterface.LuaCSFunction(UpdateResource));
		L.RegFunction("OnResourceInited", new LuaInterface.LuaCSFunction(OnResourceInited));
		L.RegFunction("Update", new LuaInterface.LuaCSFunction(Update));
		L.RegFunction("OnProxyDownloadDone", new LuaInterface.LuaCSFunction(OnProxyDownloadDone));
		L.RegFunction("OnProxyConnectDone", new LuaInterface.LuaCSFunction(OnProxyConnectDone));
		L.RegFunction("DoLuaProtoProxy", new LuaInterface.LuaCSFunction(DoLuaProtoProxy));
		L.RegFunction("IsLuaRequestOK", new LuaInterface.LuaCSFunction(IsLuaRequestOK));
		L.RegFunction("GetResponseText", new LuaInterface.LuaCSFunction(GetResponseText));
		L.RegFunction("GetResponseError", new LuaInterface.LuaCSFunction(GetResponseError));
		L.RegFunction("GetDeviceIdentifier", new LuaInterface.LuaCSFunction(GetDeviceIdentifier));
		L.RegFunction("OnGetPaymentResult", new LuaInterface.LuaCSFunction(OnGetPaymentResult));
		L.RegFunction("OnAppStoreFailed", new LuaInterface.LuaCSFunction(OnAppStoreFailed));
		L.RegFunction("OnAppStoreSuccessed", new LuaInterface.LuaCSFunction(OnAppStoreSuccessed));
		L.RegFunction("SetAccountExpired", new LuaInterface.LuaCSFunction(SetAccountExpired));
		L.RegFunction("SetAccountValid", new LuaInterface.LuaCSFunction(SetAccountValid));
		L.RegFunction("OnExitGame", new LuaInterface.LuaCSFunction(OnExitGame));
		L.RegFunction("SetUpdatePermit", new LuaInterface.LuaCSFunction(SetUpdatePermit));
		L.RegFunction("GetDomainAddress", new LuaInterface.LuaCSFunction(GetDomainAddress));
		L.RegFunction("RefreshDomainCache", new LuaInterface.LuaCSFunction(RefreshDomainCache));
		L.RegFunction("IsIPAddress", new LuaInterface.LuaCSFunction(IsIPAddress));
		L.RegFunction("OpenUrlInApp", new LuaInterface.LuaCSFunction(OpenUrlInApp));
		L.RegFunction("ShowGameQuitCtrl", new LuaInterface.LuaCSFunction(ShowGameQuitCtrl));
		L.RegFunction("ShowDPlusError", new LuaInterface.LuaCSFunction(ShowDPlusError));
		L.RegFunction("ParseResponseCode", new LuaInterface.LuaCSFunction(ParseResponseCode));
		L.RegFunction("GetFullCaptureFileName", new LuaInterface.LuaCSFunction(GetFullCaptureFileName));
		L.RegFunction("ShareContentWithOnlineImage", new LuaInterface.LuaCSFunction(ShareContentWithOnlineImage));
		L.RegFunction("ShareContentWithLocalImage", new LuaInterface.LuaCSFunction(ShareContentWithLocalImage));
		L.RegFunction("IsIOSSystemVersionBiggerThan", new LuaInterface.LuaCSFunction(IsIOSSystemVersionBiggerThan));
		L.RegFunction("DisplayReviewController", new LuaInterface.LuaCSFunction(DisplayReviewController));
		L.RegFunction("GDTTrackEvent", new LuaInterface.LuaCSFunction(GDTTrackEvent));
		L.RegFunction("SetTencentSelectedWakeUpPlatform", new LuaInterface.LuaCSFunction(SetTencentSelectedWakeUpPlatform));
		L.RegFunction("ShowTips", new LuaInterface.LuaCSFunction(ShowTips));
		L.RegFunction("SetIsInGame", new LuaInterface.LuaCSFunction(SetIsInGame));
		L.RegFunction("CheckWeiXinLoginAccount", new LuaInterface.LuaCSFunction(CheckWeiXinLoginAccount));
		L.RegFunction("ShowTencentSelectedAd", new LuaInterface.LuaCSFunction(ShowTencentSelectedAd));
		L.RegFunction("CaptureAndSaveToAlbum", new LuaInterface.LuaCSFunction(CaptureAndSaveToAlbum));
		// Installs the equality metamethod, so == between two wrapped GameManager values in Lua
		// goes through Unity's object comparison below rather than raw userdata identity.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		// Uses ToLua's shared string conversion instead of a callback in this class, so printing a
		// GameManager in Lua needs no code here.
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Closes the class opened by BeginClass; registrations placed after this line would not
		// belong to GameManager.
		L.EndClass();
	}
	/// <summary>
	/// The attribute marks the static method as callable from native code, which ahead-of-time
	/// compiled targets require for delegates handed to the Lua runtime. Every callback below
	/// follows the same shape: validate the count, fetch self from slot 1, read any further
	/// arguments from slot 2 on, call, push, and return the number of pushed values.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int InitGui(System.IntPtr L)
	{
		try
		{
			// Expects exactly one argument, the instance itself, as supplied by a colon call such
			// as gm:InitGui(). Calling with a dot and no receiver, or with extra values, fails
			// here before any game code runs.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// Rejects slot 1 if it is not a GameManager userdata, so the cast on this line is only
			// reached with a value of the right type.
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.InitGui();
			// Zero tells Lua the call returned no values.
			return 0;
		}
		catch (System.Exception e)
		{
			// Any exception from argument checks or from the game method ends up here and is
			// raised as a Lua error that carries the exception. Without the catch it would unwind
			// through native Lua frames.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// No-argument call on the instance, with nothing returned to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int CheckExtractResource(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.CheckExtractResource();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Same no-argument pattern; any work it starts happens inside the game method, and nothing is
	/// reported back through the stack.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int UpdateResource(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.UpdateResource();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Takes only the receiver and returns nothing to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnResourceInited(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.OnResourceInited();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Lets Lua drive the instance's Update directly. Each Lua call runs one more Update, on top of
	/// any the engine makes itself.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Update(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.Update();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Three stack slots: the receiver, a byte buffer and a string, in that order. Swapping the
	/// script's argument order makes the byte or string check raise an error.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnProxyDownloadDone(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			// Reads slot 2 as a byte array, so binary data can pass from Lua unchanged instead of
			// going through string conversion.
			byte[] arg0 = LuaInterface.ToLua.CheckByteBuffer(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			obj.OnProxyDownloadDone(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver plus two strings; both strings are required and checked in order, slot 2 and then
	/// slot 3.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnProxyConnectDone(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			obj.OnProxyConnectDone(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Same three-slot layout as the previous callback: the receiver and two strings passed
	/// straight through.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int DoLuaProtoProxy(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			obj.DoLuaProtoProxy(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Pushes exactly one boolean and returns 1, so Lua receives true or false.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int IsLuaRequestOK(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			bool o = obj.IsLuaRequestOK();
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Returns the game method's string as the single Lua result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetResponseText(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string o = obj.GetResponseText();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// One string result, pushed the same way as the response text.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetResponseError(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string o = obj.GetResponseError();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver only; one string value is returned to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetDeviceIdentifier(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string o = obj.GetDeviceIdentifier();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Two slots: the receiver and one string, which is forwarded unchanged. Nothing is pushed
	/// back.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnGetPaymentResult(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.OnGetPaymentResult(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver and one string argument; no return values.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnAppStoreFailed(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.OnAppStoreFailed(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Same layout as the failure callback above: the receiver and one string, with no result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnAppStoreSuccessed(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.OnAppStoreSuccessed(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// No arguments beyond the receiver and no result; only the instance's own state is affected.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetAccountExpired(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.SetAccountExpired();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Mirror of the previous callback, again taking only the receiver.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetAccountValid(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.SetAccountValid();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Takes one string after the receiver. Passing nothing for slot 2 fails the count check and
	/// not the string check.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OnExitGame(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.OnExitGame(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver only, with no result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetUpdatePermit(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.SetUpdatePermit();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// One string in and one string out. The string checks run before the call, so a number passed
	/// in slot 2 is handled by ToLua's string check rather than by the game method.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetDomainAddress(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string o = obj.GetDomainAddress(arg0);
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver and one string, with no value returned to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int RefreshDomainCache(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.RefreshDomainCache(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Forwards a string and pushes the boolean answer, so the script gets exactly one result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int IsIPAddress(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			bool o = obj.IsIPAddress(arg0);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver and one string, which is handed to the game method as is.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int OpenUrlInApp(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.OpenUrlInApp(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Two slots, with the string forwarded unchanged and no result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ShowGameQuitCtrl(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.ShowGameQuitCtrl(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver and one string; nothing is returned.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ShowDPlusError(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.ShowDPlusError(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Unlike the string-taking callbacks, slot 2 must be a UnityEngine.WWW userdata. The game
	/// method's int result is pushed as a Lua integer.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ParseResponseCode(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			// A plain Lua table or string in slot 2 is rejected by the type check before the cast
			// is tried.
			UnityEngine.WWW arg0 = (UnityEngine.WWW)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.WWW));
			int o = obj.ParseResponseCode(arg0);
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver only; the string it returns becomes the single Lua result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetFullCaptureFileName(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string o = obj.GetFullCaptureFileName();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Four slots: the receiver followed by three strings, read in order from slots 2, 3 and 4.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ShareContentWithOnlineImage(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			string arg2 = LuaInterface.ToLua.CheckString(L, 4);
			obj.ShareContentWithOnlineImage(arg0, arg1, arg2);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Five slots: two strings, a boolean in slot 4, then a string in slot 5. The script's argument
	/// order must match exactly.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ShareContentWithLocalImage(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 5);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			// Slot 4 must hold a Lua boolean; ToLua's check rejects values of other types instead
			// of coercing them.
			bool arg2 = LuaInterface.LuaDLL.luaL_checkboolean(L, 4);
			string arg3 = LuaInterface.ToLua.CheckString(L, 5);
			obj.ShareContentWithLocalImage(arg0, arg1, arg2, arg3);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// One string argument and one boolean result pushed back to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int IsIOSSystemVersionBiggerThan(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			bool o = obj.IsIOSSystemVersionBiggerThan(arg0);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver and one string, with no value returned.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int DisplayReviewController(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.DisplayReviewController(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver and one string forwarded unchanged; nothing is pushed back.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GDTTrackEvent(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.GDTTrackEvent(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Takes one string after the receiver and returns nothing.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetTencentSelectedWakeUpPlatform(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.SetTencentSelectedWakeUpPlatform(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Same two-slot layout: the receiver and one string.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ShowTips(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.ShowTips(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Slot 2 must be a boolean, read the same way as the flag in the local-image share callback.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetIsInGame(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.SetIsInGame(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Takes only the receiver and returns no value.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int CheckWeiXinLoginAccount(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			obj.CheckWeiXinLoginAccount();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Takes a number from slot 2 and narrows it to int before the call.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ShowTencentSelectedAd(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			// luaL_checknumber yields a double, and the C# cast truncates toward zero: 3.7 becomes
			// 3 and -1.5 becomes -1. Scripts should pass whole numbers when the exact value
			// matters.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.ShowTencentSelectedAd(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Receiver and one string argument; no result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int CaptureAndSaveToAlbum(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.GameManager obj = (LuaFramework.GameManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.CaptureAndSaveToAlbum(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	/// <summary>
	/// Backs the __eq metamethod and takes the two compared operands rather than a receiver and an
	/// argument.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject does not type-check. A value that is not a UnityEngine.Object makes the
			// cast throw, and the catch below reports it as a Lua error.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, so a destroyed object compares equal to
			// null and two references to the same object compare equal.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
