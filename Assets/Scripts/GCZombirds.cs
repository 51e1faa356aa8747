/*
 * Keeps one persistent object that records the best score per leaderboard, submits scores through
 * OpenFeintWrapper, and drives a confirm-then-post Twitter flow on Android. Scores go into
 * m_vCashedLeaderboards before any submit. The cache is written to SecurePrefs on destroy and read
 * back in Awake, and EvPlayerAuthenticated re-reports it to Game Center. For Twitter,
 * LaunchTwitter stores the text in a static field. The login or alert-button handlers read it
 * later, and a successful post adds coins.
 */
using UnityEngine;

using System.Collections.Generic; 

public class GCZombirds : MonoBehaviour
{
	/// <summary>
	/// Static so that static LaunchTwitter and the instance event handlers share it. It must be set
	/// before the login dialog or alert appears, because EvTwitterLoggedAndroid and
	/// EvTwitterAccepted read it afterwards.
	/// </summary>
	static private string	m_strTextToTwit;

	/// <summary>
	/// Maps leaderboard name to the highest score seen for it. CacheScore only ever raises a stored
	/// value.
	/// </summary>
	Dictionary<string,long>	m_vCashedLeaderboards = new Dictionary<string,long>();
	
	public static GCZombirds	singleton;

	void Awake()
	{
		// The first instance becomes the singleton and subscribes to the handlers. Any later copy
		// destroys itself, so each handler is subscribed once.
		if ( singleton == null )
		{
			singleton = this;
		
			LoadSavedLeaderboards();
			
			DontDestroyOnLoad(gameObject);
			
			//Twitter	
			TwitterAndroidManager.loginDidSucceedEvent	+= EvTwitterLoggedAndroid;
			TwitterAndroidManager.requestSucceededEvent	+= EvTwitterSucceededEvent;
			TwitterAndroidManager.requestFailedEvent	+= EvTwitterFailedEvent;

			EtceteraAndroidManager.alertButtonClickedEvent	+= EvTwitterAccepted;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	void OnDestroy()
	{
		// Only the singleton subscribed in Awake, so only it saves and unsubscribes. Duplicates
		// destroyed in Awake skip this.
		if ( singleton == this )
		{
			SaveCashedLeaderboards();
			m_vCashedLeaderboards.Clear();
		
			//Twitter
			TwitterAndroidManager.loginDidSucceedEvent	-= EvTwitterLoggedAndroid;
			TwitterAndroidManager.requestSucceededEvent	-= EvTwitterSucceededEvent;
			TwitterAndroidManager.requestFailedEvent	-= EvTwitterFailedEvent;
			
			EtceteraAndroidManager.alertButtonClickedEvent	-= EvTwitterAccepted;
		}
	}
	
	void Start()
	{	
	}

	void OnApplicationPause(bool bPause)
	{
		// On resume (bPause false), asks Game Center to sign in again when the player is not
		// signed in and Game Center is available.
		if ( !bPause && !GameCenterBinding.isPlayerAuthenticated() && GameCenterBinding.isGameCenterAvailable() )
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
	}
	

	
	public void 	LoginToGC()
	{
		OpenFeintWrapper.instance.login();	
	}
	
	public void 	ReportScore( long lScore, string strLeaderboardName )
	{
		// Caching first keeps the score even when the wrapper is unavailable or not authenticated.
		CacheScore(lScore, strLeaderboardName);
		
		if ( OpenFeintWrapper.instance.isAvailableAndAuthenticated() )
		{
			// reportScore takes an int, so lScore is narrowed here.
			OpenFeintWrapper.instance.reportScore((int) lScore, strLeaderboardName );
		}
	}
	
	private void CacheScore( long lScore, string strLeaderboardName )
	{
		// Example: with 500 cached for a board, a report of 300 leaves 500, and a report of 800
		// replaces it.
		if ( !m_vCashedLeaderboards.ContainsKey( strLeaderboardName )  )
		{
			m_vCashedLeaderboards.Add(strLeaderboardName, lScore);
		}
		else
		{
			if ( m_vCashedLeaderboards[ strLeaderboardName ] < lScore )
				m_vCashedLeaderboards[ strLeaderboardName ] = lScore;
		}
	}

	private void EvReportScoreFinished( string strCathegory )
	{
		print("Report Score Finished -> " + strCathegory);
		
		// Drops the finished category so it is neither saved nor re-reported later.
		if ( m_vCashedLeaderboards.ContainsKey( strCathegory ) )
		{
			m_vCashedLeaderboards.Remove( strCathegory );
		}
	}
	
	private void EvReportScoreFailed( string strError )
	{
	}
	
	private void SaveCashedLeaderboards()
	{
		int nCachedLeaderboardNum = m_vCashedLeaderboards.Count;
		
		// An empty cache writes nothing. LoadSavedLeaderboards has already reset the stored count
		// to 0, so earlier entries are not read back.
		if ( nCachedLeaderboardNum > 0 )
		{
			SecurePrefs.SetInt( "NumCashedLeaderboard", nCachedLeaderboardNum );
		
			int nCathegoryIndex = 0;
			Dictionary<string,long>.Enumerator vCashedLeaderboardEnumerator = m_vCashedLeaderboards.GetEnumerator();
			while (vCashedLeaderboardEnumerator.MoveNext())
			{
				SecurePrefs.SetString( "Leaderboard" + nCathegoryIndex, vCashedLeaderboardEnumerator.Current.Key );
				// The name and the score are written under the same "Leaderboard"+index key, one
				// with SetString and one with SetInt, and the long value is narrowed to int.
				SecurePrefs.SetInt( "Leaderboard" + nCathegoryIndex, (int)vCashedLeaderboardEnumerator.Current.Value );
				nCathegoryIndex++;
			}
		}
	}
	
	private void LoadSavedLeaderboards()
	{
		int nCachedLeaderboardNum	= SecurePrefs.GetInt( "NumCashedLeaderboard", 0);		
		string strLeaderboardName = string.Empty;
		
		for ( int i = 0; i < nCachedLeaderboardNum; i++ )
		{
			strLeaderboardName = SecurePrefs.GetString("Leaderboard" + i, string.Empty);
			// Entries with no saved name are skipped. Going through CacheScore means repeated
			// names keep only the larger score.
			if ( strLeaderboardName != string.Empty )
			{
				CacheScore( SecurePrefs.GetInt("Leaderboard" + i, 0), strLeaderboardName );
			}
		}
		
		// Resets the count so the same entries are not loaded again unless SaveCashedLeaderboards
		// writes them anew.
		SecurePrefs.SetInt( "NumCashedLeaderboard", 0 );
	}
	
	private void EvPlayerAuthenticated()
	{
		// Reports every cached entry without removing any. Availability is checked per entry.
		Dictionary<string,long>.Enumerator vCashedLeaderboardEnumerator	= m_vCashedLeaderboards.GetEnumerator();
		while ( vCashedLeaderboardEnumerator.MoveNext())
		{
			if ( GameCenterBinding.isGameCenterAvailable() )
			{
				GameCenterBinding.reportScore(vCashedLeaderboardEnumerator.Current.Value, vCashedLeaderboardEnumerator.Current.Key);
			}
		}
	}
	
	#region Twitter 
		
	public static void LaunchTwitter( string strTextToTwit )
	{
		// With no network, only a three-text notice alert is shown. Otherwise the text is stored,
		// then either the login dialog opens or the confirm alert appears, with STZ_SYS_004 and
		// STZ_SYS_005 as buttons.
		if ( Application.internetReachability != NetworkReachability.NotReachable )
		{
			m_strTextToTwit = strTextToTwit;
				
			if ( !TwitterAndroid.isLoggedIn() )
			{
				TwitterAndroid.showLoginDialog();
			}
			else
			{
				EtceteraAndroid.showAlert("Twitter", m_strTextToTwit, LocalizationManager.singleton.GetText("STZ_SYS_004"), LocalizationManager.singleton.GetText("STZ_SYS_005"));
			}
		}
		else
		{
			EtceteraAndroid.showAlert( LocalizationManager.singleton.GetText("STZ_SYS_001"), LocalizationManager.singleton.GetText("STZ_SYS_002"), LocalizationManager.singleton.GetText("STZ_SYS_003") );
		}
	}



	private void EvTwitterLogged()	{}
	private void EvIPHONE_TwitterSucceededEvent() {}
	private void EvIPHONE_TwitterFailedEvent( string strError ) {}
	

	
	//
	// ANDROID
	//
	private void EvTwitterLoggedAndroid( string strUserName )
	{
		// After login, shows the same confirm alert that LaunchTwitter shows for a signed-in user.
		EtceteraAndroid.showAlert("Twitter", m_strTextToTwit, LocalizationManager.singleton.GetText("STZ_SYS_004"), LocalizationManager.singleton.GetText("STZ_SYS_005"));
	}
	
	private void EvTwitterSucceededEvent( object response )
	{
		EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("STZ_SYS_008"), true);
		
		// Each successful request adds _TwitterMoney to the coins and stores the current high
		// score under "TwitterHiscore".
		SaveGame.Coins += TheGame.singleton._TwitterMoney;
		SecurePrefs.SetInt("TwitterHiscore", SaveGame.HighScore);
	}

	private void EvTwitterFailedEvent( object response )
	{
		EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("STZ_SYS_007"), true);
	}
	
	private void EvTwitterAccepted( string strTextButton )
	{
		// Matches the clicked button by its localized label, so this works only while the same
		// language is selected as when the alert was shown.
		if ( strTextButton == LocalizationManager.singleton.GetText("STZ_SYS_004") )
		{
			TwitterAndroid.postUpdate( m_strTextToTwit );
		}
	}


	#endregion
}
