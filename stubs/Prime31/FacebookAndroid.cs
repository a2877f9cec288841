// Stand-in for Prime31's Facebook plug-in for Android (FacebookAndroid, FacebookManager): signs in the one account
// of FacebookAccount; answers come a frame later, as from the native SDK.
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

public enum FacebookSessionLoginBehavior
{
	SSO_THEN_WEBVIEW
}

public static class FacebookAndroid
{
	private static bool _sessionOpen;
	private static FacebookSessionLoginBehavior _loginBehavior;

	// nothing to set up: the account is FacebookAccount's
	public static void init(bool printDebugStatements)
	{
	}

	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior loginBehavior)
	{
		_loginBehavior = loginBehavior;
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		// Always opens the session, with no login screen; unlike the plug-in, it never raises
		// loginFailedEvent or any other event but sessionOpenedEvent.
		Engine.Device("Facebook login (" + _loginBehavior + "): " + FacebookAccount.FirstName + " allows "
			+ string.Join(", ", permissions));
		_sessionOpen = true;
		P31Dispatcher.Post(FacebookManager.SessionOpened);
	}

	public static bool isSessionValid()
	{
		return _sessionOpen;
	}

	public static string getAccessToken()
	{
		return _sessionOpen ? FacebookAccount.AccessToken : string.Empty;
	}

	public static void logout()
	{
		if (_sessionOpen) Engine.Device("Facebook: " + FacebookAccount.FirstName + " logged out");
		_sessionOpen = false;
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		string fields = string.Join("; ", parameters.Select(p => p.Key + ": " + p.Value));
		Engine.Device("Facebook " + dialogType + " dialog" + (_sessionOpen ? "" : " (login first)") + ": " + fields);
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action preLoginSucceededEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<P31Error> graphRequestFailedEvent;

	internal static void SessionOpened()
	{
		if (sessionOpenedEvent != null) sessionOpenedEvent();
	}

}
