// Stand-in for the AdMob Android plugin (AdMobAndroid, AdMobAndroidManager): an interstitial request is
// always filled at once; showing one counts it and, as the device does when the ad covers the game, pauses
// the application (OnApplicationPause(true)); the host's `resume` is the player closing it. Nothing is fetched.
using System;

public static class AdMobAndroid
{
	public static bool interstitialReady;
	public static int interstitialsShown;

	public static void init(string strPublisherId)				{ }
	public static void setTestDevices(string[] tDeviceIds)		{ }
	public static void destroyBanner()							{ }
	public static bool isInterstitalReady()						{ return interstitialReady; }

	public static void requestInterstital(string strUnitId)
	{
		interstitialReady = true;
		AdMobAndroidManager.InterstitialReceived();
	}

	public static void displayInterstital()
	{
		if (!interstitialReady)
			return;
		interstitialReady = false;
		interstitialsShown++;
		AdMobAndroidManager.InterstitialPresenting();
		UnityEngine.EngineHost.SendPause(true);
	}
}

public static class AdMobAndroidManager
{
	public static event Action receivedAdEvent;
	public static event Action<string> failedToReceiveAdEvent;
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;
	public static event Action interstitialPresentingScreenEvent;
	public static event Action interstitialLeavingApplicationEvent;
	public static event Action interstitialDismissingScreenEvent;

	internal static void InterstitialReceived()		{ interstitialReceivedAdEvent?.Invoke(); }
	internal static void InterstitialPresenting()	{ interstitialPresentingScreenEvent?.Invoke(); }
}
