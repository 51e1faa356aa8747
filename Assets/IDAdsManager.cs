/*
 * Keeps one persistent object that loads and shows full-screen AdMob interstitials on Android,
 * unless the saved purchase flag or a later purchase event turns ads off. Start initialises the
 * plugin and requests a first ad. DisplayInterstitial and DisplayInterstitialForLevels show a
 * ready ad and freeze game time. OnApplicationPause restores time when the app resumes and asks
 * for the next ad. Ads may only show once the current objective's score multiplier reaches
 * showAfterScoreMultiplier, and that answer is cached and only rechecked while it is false.
 */
using UnityEngine;
using System.Diagnostics;

public class IDAdsManager : MonoBehaviour
{
	public float interstitialAdRefreshTime = 120.0f;		// (in seconds)
	public int showAfterScoreMultiplier = 3;
	
	/// <summary>
	/// Real time of the last shown interstitial; it starts at 0, so DisplayInterstitialForLevels
	/// shows nothing until realtimeSinceStartup passes interstitialAdRefreshTime.
	/// </summary>
	private double interstitialShowTime;
	private float interstitialTimer;
	private bool adsDisabled;
	private bool showInterstitial;
	private bool interstitialAllowed;
 	private bool interstitialVisible;
	private string mediationInterstitial;

	private string publisherIdIPAD				= string.Empty;
	private string publisherIdIPHONE			= string.Empty;
	private string mediationInterstitialIPAD 	= string.Empty;
	private string mediationInterstitialIPHONE 	= string.Empty;

	private string publisherAndroid				= "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
 	private string mediationAndroidInterstitial	= "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

	
	public static IDAdsManager instance;
 
	void Awake()
	{
		// Keeps the first instance; any later copy destroys its own object.
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}
	
		instance = this; 
	}
 
	private void Start()
	{
		// Moves the object out of the scene so the singleton and its event subscriptions survive
		// scene loads.
		DontDestroyOnLoad(gameObject);

		// When coins were bought, the plugin is never initialised and mediationInterstitial stays
		// unset.
		adsDisabled = SaveGame.BoughtCoins;
		if (adsDisabled)
		{
			return;
		}

		string publisherId = string.Empty;
		string[] deviceIds = null;

		publisherId = publisherAndroid;
		mediationInterstitial = mediationAndroidInterstitial;
		deviceIds = new string[] {
			"TEST_DEVICE_ID"
		};

		// Interstitials are used only when the ad unit string is not empty; this flag also feeds
		// IsInterstitialAllowed.
		showInterstitial = mediationAndroidInterstitial.Length > 0;
		if (showInterstitial)
		{
			// init the AdMob plugin
			AdMobAndroid.init(publisherId);
			
			// set the test devices
			AdMobAndroid.setTestDevices(deviceIds);
			
			// don't delete this, it was said to stop crashing as it always creates a banner but doe snot display it
			AdMobAndroid.destroyBanner();
			
			// Cached result; DisplayInterstitial rechecks it only while it is false.
			interstitialAllowed = IsInterstitialAllowed();
			
			RequestInterstital();
		}
	}


	private void OnEnable()
	{
		// Listen to all impression-related events
		AdMobAndroidManager.receivedAdEvent += EvReceivedAd;
		AdMobAndroidManager.failedToReceiveAdEvent += EvFailedToReceiveAd;
		
		// Listen to all interstitial-related events
		AdMobAndroidManager.interstitialReceivedAdEvent += EvInterstitialReceivedAd;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent += EvInterstitialFailedToReceiveAd;
		AdMobAndroidManager.interstitialPresentingScreenEvent += EvInterstitialPresentingScreen;
		AdMobAndroidManager.interstitialLeavingApplicationEvent += EvInterstitialLeavingApplication;
		AdMobAndroidManager.interstitialDismissingScreenEvent += EvInterstitialDismissingScreen;
		// Lets a purchase made during play turn ads off at once through DisableAds.
		SaveGame.EventBoughtCoins += DisableAds;
	}
	
	private void OnDisable()
	{
		// Remove all event handlers
		AdMobAndroidManager.receivedAdEvent -= EvReceivedAd;
		AdMobAndroidManager.failedToReceiveAdEvent -= EvFailedToReceiveAd;
		AdMobAndroidManager.interstitialReceivedAdEvent -= EvInterstitialReceivedAd;
		AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= EvInterstitialFailedToReceiveAd;
		AdMobAndroidManager.interstitialPresentingScreenEvent -= EvInterstitialPresentingScreen;
		AdMobAndroidManager.interstitialLeavingApplicationEvent -= EvInterstitialLeavingApplication;
		AdMobAndroidManager.interstitialDismissingScreenEvent -= EvInterstitialDismissingScreen;
		SaveGame.EventBoughtCoins -= DisableAds;
	}
	
	
	public void OnApplicationPause(bool isPaused)
	{
		// hide or show interstitial
		if (isPaused == false)
		{
			// DisplayInterstitial froze time before showing the ad, so returning from the ad
			// restores normal speed, then the next ad is requested.
			if (interstitialVisible)
			{
				Time.timeScale = 1.0f;
				interstitialVisible = false;
			}
			RequestInterstital();
		}
	}
	
	void RequestInterstital()
	{
		if(!adsDisabled)
			AdMobAndroid.requestInterstital( mediationInterstitial );
	}

	public void DisplayInterstitialForLevels()
	{
		// Example: ad shown at 100 s, now 250 s, gives 150 > 120, so an ad is attempted.
		float timeElapsed = (float)(Time.realtimeSinceStartup - interstitialShowTime);
		if (timeElapsed > interstitialAdRefreshTime)
			DisplayInterstitial();
	}

	public void DisplayInterstitial()
	{
		if(!adsDisabled)
		{
			if (interstitialAllowed == false)
			{
				interstitialAllowed = IsInterstitialAllowed();
				// When permission has just become true and nothing is loaded, a load is started;
				// the ready check below then simply requests again.
				if (interstitialAllowed && IsInterstitalReady() == false)
				{
					// preload
					RequestInterstital();
				}
			}

			if (interstitialAllowed)
			{
				if (IsInterstitalReady())
				{
					// Time is stopped while the ad covers the game, and the show time restarts the
					// refresh interval.
					interstitialVisible = true;
					Time.timeScale = 0.0f;
					AdMobAndroid.displayInterstital();
					interstitialShowTime = Time.realtimeSinceStartup;
				}
				else
				{
					RequestInterstital();
				}
			}
		}
	}

	private bool IsInterstitalReady()
	{
		return AdMobAndroid.isInterstitalReady();
	}
	
	public bool AdsAllowed()
	{
		bool allowed = false;
		if (TheGame.singleton != null)
		{
			// Example: a multiplier of 2 with showAfterScoreMultiplier 3 gives false, and 3 gives
			// true; with no game singleton the answer is false.
			allowed = TheGame.singleton.Objectives[SaveGame.ObjectiveCurrIndex].ScoreMultiplier >= showAfterScoreMultiplier;
		}
		return allowed;
	}
		
	public bool IsInterstitialAllowed()
	{
		return AdsAllowed() && showInterstitial;
	}

	public void DisableAds()
	{
		// Clearing all three flags makes later display and request calls do nothing.
		adsDisabled = true;
		showInterstitial = false;
		interstitialAllowed = false;
	}

	private void EvReceivedAd()
	{
	}

	private void EvFailedToReceiveAd(string error)
	{
	}
	
	private void EvInterstitialReceivedAd()
	{
	}

	private void EvInterstitialFailedToReceiveAd(string error)
	{
	}

	void EvInterstitialPresentingScreen()
	{
	}

	void EvInterstitialLeavingApplication()
	{
	}

	void EvInterstitialDismissingScreen()
	{
	}

	[Conditional("ENABLE_LOGS")]
	void Log(string log)
	{
		UnityEngine.Debug.Log("AdsManager: " + log);
	}
}
