// Stand-in for the Facebook sign-in plug-in for Android (FacebookAndroid, FacebookManager). There is no Facebook:
// login() opens a session for the one local user (this device, this machine's user name) and raises
// sessionOpenedEvent on a later frame, as the plug-in's callback does; before init() it raises loginFailedEvent.
// The session's access token names that user: "local|UID|NAME", UID = SystemInfo.deviceUniqueIdentifier,
// NAME = the machine's user name (the game's FacebookFun reads the user from it instead of asking the Graph API).
using System;
using UnityEngine;

public static class FacebookAndroid
{
	static bool sInited;
	static string sAccessToken = "";

	public static void init(bool iPrintDebug) { sInited = true; }

	public static void login()
	{
		PluginCallback.Later(() =>
		{
			if (!sInited) { FacebookManager.LoginFailed("Facebook was not initialised"); return; }
			sAccessToken = "local|" + SystemInfo.deviceUniqueIdentifier + "|" + Environment.UserName;
			FacebookManager.SessionOpened();
		});
	}

	// Empty until a session is open.
	public static string getAccessToken() { return sAccessToken; }
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;

	internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void LoginFailed(string iError) { if (loginFailedEvent != null) loginFailedEvent(iError); }
}
