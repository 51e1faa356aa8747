// Stand-in for the Twitter Android plugin (TwitterAndroid, TwitterAndroidManager): the login dialog logs in
// at once, a posted update is reported as sent. Nothing is sent anywhere.
using System;

public static class TwitterAndroid
{
	static bool m_bLoggedIn;

	public static bool isLoggedIn()		{ return m_bLoggedIn; }

	public static void showLoginDialog()
	{
		m_bLoggedIn = true;
		TwitterAndroidManager.LoginDidSucceed("Player");
	}

	public static void postUpdate(string strStatus)
	{
		if (!m_bLoggedIn)
		{
			TwitterAndroidManager.RequestFailed("not logged in");
			return;
		}
		TwitterAndroidManager.RequestSucceeded(strStatus);
	}
}

public static class TwitterAndroidManager
{
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<object> requestFailedEvent;

	internal static void LoginDidSucceed(string strUserName)	{ loginDidSucceedEvent?.Invoke(strUserName); }
	internal static void RequestSucceeded(object oResponse)		{ requestSucceededEvent?.Invoke(oResponse); }
	internal static void RequestFailed(object oResponse)		{ requestFailedEvent?.Invoke(oResponse); }
}
