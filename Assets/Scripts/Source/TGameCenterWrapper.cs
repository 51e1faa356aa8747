/*
 * Wraps the games service's sign-in, leaderboards and achievements, and keeps an offline cache of
 * best scores and pending achievements in PlayerPrefsWrapper so they survive restarts and are
 * resent once signed in. Awake on the kept singleton restores those caches, subscribes to
 * GPGManager events and initialises the service, and OnDestroy unsubscribes. Scores and awards are
 * cached first and leave the cache only when the matching success event arrives. Internal
 * leaderboard names map to service IDs through a static dictionary and its inverse. Score loads
 * also feed a per-category, descending "friends to beat" list, which is saved with the caches when
 * the app pauses.
 */
using UnityEngine;
using System.Collections.Generic;
using TemplateValsanix;
using System.IO;

/// <summary>
/// Derives from TSingleton, so only the first instance becomes the singleton; a later duplicate is
/// destroyed by the base and skips all setup and subscriptions.
/// </summary>
public class TGameCenterWrapper : TSingleton<TGameCenterWrapper>
{
	public const string GOOGLE_PLAY_CLIENT_ID = "YOUR_CLIENT_ID.apps.googleusercontent.com";

	/// <summary>
	/// One leaderboard entry for a player, filled from a GPGScore or from PlayerPrefsWrapper; Save
	/// narrows _Value to int.
	/// </summary>
	public class GCFriend
	{
		public string _Alias;
		public string _AvatarPath;
		public string _Category;
		public int	  _Rank;
		public string _Id;
		public long   _Value;

		public GCFriend() { }

		public GCFriend(string strID, string strAlias, string strAvatarPath)
		{
			_Id = strID;
			_Alias = strAlias;
			_AvatarPath = strAvatarPath;
			_Value = 0;
		}

		public GCFriend(GPGScore coScore, string strLeaderboardID)
		{ Init(coScore, strLeaderboardID); }

		public void Init(GPGScore coScore, string strLeaderboardID)
		{
			_AvatarPath = coScore.avatarUrl;
			_Id = coScore.playerId;
			_Alias = coScore.displayName;
			_Value = System.Convert.ToInt64(coScore.value);
			_Category = strLeaderboardID;
			_Rank = (int)coScore.rank;
		}

		/// <summary>
		/// The ID is stored under category plus index, and the fields under category plus ID. For
		/// example, category "C", index 2 and ID "p" write "FTBID_C2" = "p" and then "FTB_Cp_Alias"
		/// and so on. Only the alias uses the secure setter, so Load must read it back with
		/// GetStringSecure.
		/// </summary>
		public void Save(int nIndex, string strCategory)
		{
			PlayerPrefsWrapper.SetString("FTBID_" + strCategory + nIndex, _Id);
			PlayerPrefsWrapper.SetStringSecure("FTB_" + strCategory + _Id + "_Alias", _Alias);
			PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_AvatarPath", _AvatarPath);
			PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_Category", _Category);
			PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_Value", (int)_Value);
			PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_Rank", _Rank);
		}

		/// <summary>
		/// The ID must be read first because every other key contains it; a missing index gives an
		/// empty ID and default values for every field.
		/// </summary>
		public void Load(int nIndex, string strCategory)
		{
			_Id = PlayerPrefsWrapper.GetString("FTBID_" + strCategory + nIndex, string.Empty);
			_Alias = PlayerPrefsWrapper.GetStringSecure("FTB_" + strCategory + _Id + "_Alias", string.Empty);
			_AvatarPath = PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_AvatarPath", string.Empty);
			_Category = PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_Category", string.Empty);
			_Value = PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_Value", 0);
			_Rank = PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_Rank", 0);
		}
	}

	private class LeaderboardSettings
	{
		public bool _IsSocial;
		public bool _IsPersonalWindow;
		public string _LeaderboardID = string.Empty;

		public LeaderboardSettings(bool bIsSocial, bool bIsPersonalWindow, string strleaderboardID)
		{
			_IsSocial = bIsSocial;
			_IsPersonalWindow = bIsPersonalWindow;
		}
	}

	// Event Delegates
	public static event System.Action<string, List<GCFriend>>			EventRetrieveFriendsToBeatFinished;
	/// <summary>
	/// Raised with a fresh GCFriend list built from every score in a successful load, whichever
	/// request started it.
	/// </summary>
	public static event System.Action<List<GCFriend>>					EventRetrieveFriendsScoresFinished;
	/// <summary>
	/// Raised once, for the first score whose playerId equals m_strRetrieveScorePlayerID.
	/// </summary>
	public static event System.Action<GCFriend>							EventRetrieveScoreForPlayerIDFinished;
	public static event System.Action									EventPlayerAuthenticated;
	public static event System.Action<string>							EventProfilePhotoLoaded;

	// Game Center
	private string													m_strRetrieveCategoryFriendToBeat	= string.Empty;
	private bool													m_bSystemAllowChallenges			= false;
	private int														m_nHiScore							= 0;

	private Dictionary<string, GCFriend>							m_vFriends							= new Dictionary<string, GCFriend>();
	/// <summary>
	/// Best unsubmitted score per internal leaderboard name; an entry leaves only when the service
	/// reports a successful submit for that leaderboard.
	/// </summary>
	private Dictionary<string, long>								m_vCashedLeaderboards				= new Dictionary<string, long>();
	/// <summary>
	/// Achievements already awarded locally, with their percent; AwardAchievement ignores any ID
	/// already present here.
	/// </summary>
	private Dictionary<string, float>								m_vAchievements						= new Dictionary<string, float>();
	/// <summary>
	/// Achievements awaiting confirmation from the service; SubmitSavedAchievements resends those
	/// at 100 or more.
	/// </summary>
	private Dictionary<string, float>								m_vCashedAchievements				= new Dictionary<string, float>();

	/// <summary>
	/// Entries for the single category in m_strFriendsToBeatLeaderboardID, sorted by descending
	/// value after each load.
	/// </summary>
	private List<GCFriend>											m_vFriendsToBeat					= new List<GCFriend>();
	/// <summary>
	/// One pending action run after the next successful sign-in; a newer request overwrites an
	/// older one and a failed sign-in drops it.
	/// </summary>
	private Callback												m_LoginCallback						= null;
	private string													m_strFriendsToBeatLeaderboardID		= string.Empty;
	/// <summary>
	/// Player whose score the next load should report; cleared only when a matching score is found,
	/// otherwise kept for later loads.
	/// </summary>
	private string													m_strRetrieveScorePlayerID			= string.Empty;
	/// <summary>
	/// Static, so it outlives instance replacement; set by the success event and cleared by SignOut
	/// or a failed sign-in.
	/// </summary>
	private static bool												m_bPlayerAuthentificated			= false;

	/// <summary>
	/// Internal leaderboard name to service ID; the inverse maps below let success callbacks, which
	/// receive service IDs, find the cache key.
	/// </summary>
	private static Dictionary<string, string>						m_vLeaderboadDictionary				= null;
	private static Dictionary<string, string>						m_vAchiementDictionary				= null;

	private static Dictionary<string, string>						m_vInvertLeaderboadDictionary		= null;
	private static Dictionary<string, string>						m_vInvertAchiementDictionary		= null;

	/// <summary>
	/// Null until the first successful sign-in, in which case the identifier and alias getters
	/// return empty strings.
	/// </summary>
	private static GPGPlayerInfo									m_PlayerInfo						= null;

	/// <summary>
	/// Duplicates also reach this method but are already being destroyed by the base, so setup must
	/// run only for the kept singleton or events would be subscribed twice.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (this == singleton)
		{
			// The caches are restored before the service is initialised below, so later sign-in
			// and submissions see what earlier sessions saved.
			LoadSavedLeaderboards();
			LoadSavedAchievements();

			// subscribe to GameCenter events
			GPGManager.authenticationSucceededEvent += EvPlayerAuthenticated;
			GPGManager.authenticationFailedEvent += EvAuthenticationFailed;

			GPGManager.submitScoreSucceededEvent += EvReportScoreFinished;
			GPGManager.submitScoreFailedEvent += EvReportScoreFailed;
			GPGManager.loadScoresSucceededEvent += EvRetrieveFriendsScoresDidLoad;
			GPGManager.loadScoresFailedEvent += EvLoadScoresForLeaderboardFailed;

			GPGManager.unlockAchievementSucceededEvent += EvAwardAchievementSucceeded;

			m_vLeaderboadDictionary = new Dictionary<string, string>();
			m_vLeaderboadDictionary.Add("Zombirds.Leaderboard.Scores", "LEADERBOARD_ID_SCORES");
			m_vLeaderboadDictionary.Add("Zombirds.Leaderboard.OneGame", "LEADERBOARD_ID_ONEGAME");
			m_vLeaderboadDictionary.Add("Zombirds.Leaderboard.Combo", "LEADERBOARD_ID_COMBO");
			m_vLeaderboadDictionary.Add("Zombirds.Leaderboard.Total", "LEADERBOARD_ID_TOTAL");
			m_vLeaderboadDictionary.Add("Zombirds.Leaderboard.Coins", "LEADERBOARD_ID_COINS");
			m_vLeaderboadDictionary.Add("Zombirds.Leaderboard.FuryTime", "LEADERBOARD_ID_FURYTIME");

			// Adding to the inverse map throws on a repeated service ID, so every service ID above
			// must be unique.
			m_vInvertLeaderboadDictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> kvp in m_vLeaderboadDictionary)
			{ m_vInvertLeaderboadDictionary.Add(kvp.Value, kvp.Key); }

			m_vAchiementDictionary = new Dictionary<string, string>();

			m_vInvertAchiementDictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> kvp in m_vAchiementDictionary)
			{ m_vInvertAchiementDictionary.Add(kvp.Value, kvp.Key); }

			// initialize GPGS-Android
			PlayGameServices.init(GOOGLE_PLAY_CLIENT_ID, true, false, true);
		}
	}

	/// <summary>
	/// Unsubscribes only in the instance that subscribed, before the base clears the singleton
	/// reference.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this == singleton)
		{
			// unsubscribe from GameCenter events
			GPGManager.authenticationSucceededEvent -= EvPlayerAuthenticated;
			GPGManager.authenticationFailedEvent -= EvAuthenticationFailed;

			GPGManager.submitScoreSucceededEvent -= EvReportScoreFinished;
			GPGManager.submitScoreFailedEvent -= EvReportScoreFailed;
			GPGManager.loadScoresSucceededEvent -= EvRetrieveFriendsScoresDidLoad;
			GPGManager.loadScoresFailedEvent -= EvLoadScoresForLeaderboardFailed;

			GPGManager.unlockAchievementSucceededEvent -= EvAwardAchievementSucceeded;
		}

		base.OnDestroy();
	}

	/// <summary>
	/// Saves only when going to background; nothing is written on resume.
	/// </summary>
	private void OnApplicationPause(bool bPause)
	{
		if (bPause)
		{
			SaveCashedLeaderboards();
			SaveCashedAchievements();
			SaveFriendsToBeat();
		}
	}

	public int				NumFriendsToBeat		{ get { return m_vFriendsToBeat.Count; } }
	public bool				SystemAllowChallenges	{ get { return m_bSystemAllowChallenges; } }

	/// <summary>
	/// Needs both the local flag and the service's own signed-in state, so a session the service
	/// has ended counts as not ready.
	/// </summary>
	public static bool		IsGameCenterReady()		{ return m_bPlayerAuthentificated && PlayGameServices.isSignedIn(); }

	/// <summary>
	/// The outcome arrives later through EvPlayerAuthenticated or EvAuthenticationFailed.
	/// </summary>
	public static void		LoginToGameCenter()		{ if (!PlayGameServices.isSignedIn()) { PlayGameServices.authenticate(); } }
	/// <summary>
	/// The flag is cleared before signing out so IsGameCenterReady turns false at once.
	/// </summary>
	public static void		SignOut()				{ if (PlayGameServices.isSignedIn()) { m_bPlayerAuthentificated = false; PlayGameServices.signOut(); } }

	public static bool		CanSendChallengeOsVersion()				{ return Util.IsMinOSVersion(6f); }

	public static string	GetPlayerIdentifier()
	{ return m_PlayerInfo != null ? m_PlayerInfo.playerId : string.Empty; }

	public static string	GetPlayerAlias()
	{ return m_PlayerInfo != null ? m_PlayerInfo.name : string.Empty; }

	/// <summary>
	/// Shows LEADERBOARD by Type id
	/// </summary>
	public void ShowLeaderboard(string strLeaderboardID)
	{
		// Pending scores are pushed first so the shown board includes them; an unknown name falls
		// back to the list of all leaderboards. When not signed in this overload sets no login
		// callback, so nothing opens after sign-in.
		if (IsGameCenterReady())
		{
			SubmitSavedScore();
			string strLeaderboard = string.Empty;
			if (m_vLeaderboadDictionary.TryGetValue(strLeaderboardID, out strLeaderboard))
			{ PlayGameServices.showLeaderboard(strLeaderboard, GPGLeaderboardTimeScope.AllTime); }
			else
			{ PlayGameServices.showLeaderboards(); }
		}
		else
		{
			LoginToGameCenter();
		}
	}

	/// <summary>
	/// Show GLOBAL leaderboard
	/// </summary>
	public void ShowLeaderboard()
	{
		if (IsGameCenterReady())
		{
			SubmitSavedScore();
			PlayGameServices.showLeaderboards();
		}
		else
		{
			// EvPlayerAuthenticated runs this once after sign-in and then clears it, reopening the
			// global board.
			m_LoginCallback = new Callback(ShowLeaderboard);
			LoginToGameCenter();
		}
	}

	/// <summary>
	/// Shows the Achievements GUI
	/// </summary>
	public void ShowAchievements()
	{
		if (IsGameCenterReady())
		{
			// Cached achievements of 100 percent or more are resent before the list is shown.
			SubmitSavedAchievements();
			PlayGameServices.showAchievements();
		}
		else
		{
			m_LoginCallback = new Callback(ShowAchievements);
			LoginToGameCenter();
		}
	}

	/// <summary>
	/// Checks the network first and sign-in second, returning false at the first failing check and
	/// showing one alert for it when bShowAlert is true.
	/// </summary>
	public static bool CanSubmitData(bool bShowAlert)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			if (bShowAlert)
			{ EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "No internet connection!", new string[] { "OK" }); }

			return false;
		}

		if (!IsGameCenterReady())
		{
			if (bShowAlert)
			{ EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Please login to Game Center!", new string[] { "OK" }); }

			return false;
		}

		return true;
	}

	public static void LoadProfilePhotoForLocalPlayer()
	{
	}

	/// <summary>
	/// Uses the avatar URL of the matching friends-to-beat entry, else the local player's URL, and
	/// reads a file only once IDToolkit reports that URL loaded. The URL is turned into a local PNG
	/// path; any read or decode exception yields null.
	/// </summary>
	public Texture2D GetPlayerPhoto(string strPlayedID)
	{
		Texture2D tPlayerPhoto = null;

		GCFriend coFriend = GetFriendToBeat(strPlayedID);
		string strFilePath = string.Empty;

		if (coFriend != null)
		{ strFilePath = coFriend._AvatarPath; }
		else if (m_PlayerInfo != null)
		{ strFilePath = m_PlayerInfo.avatarUrl; }

		if (strFilePath != string.Empty && IDToolkit.singleton.isAvatarLoaded(strFilePath))
		{
			string strLocalPath = AvatarUrlToPath(strFilePath);
			try
			{
				if (strLocalPath != string.Empty && File.Exists(strLocalPath))
				{
					byte[] binaryReadData = File.ReadAllBytes(strLocalPath);
					if (binaryReadData != null)
					{
						// LoadImage replaces the 128x128 starting size with the image's own size.
						tPlayerPhoto = new Texture2D(128, 128, TextureFormat.ARGB32, false);
						tPlayerPhoto.LoadImage(binaryReadData);
					}

					// Images narrower than 64 pixels are destroyed and null is returned instead.
					if (tPlayerPhoto != null && tPlayerPhoto.width < 64)
					{
						GameObject.Destroy(tPlayerPhoto);
						tPlayerPhoto = null;
					}
				}
				else
				{ print("File Does not exist!"); }
			}
			catch { tPlayerPhoto = null; }
		}

		return tPlayerPhoto;
	}

	/// <summary>
	/// Always caches first, so the score survives an offline or failed submit; names missing from
	/// the map are cached but never submitted.
	/// </summary>
	public void ReportScore(long lScore,string strLeaderboardName)
	{
		CacheScore(lScore, strLeaderboardName);
		if (IsGameCenterReady())
		{
			if (m_vLeaderboadDictionary.ContainsKey(strLeaderboardName))
			{PlayGameServices.submitScore(m_vLeaderboadDictionary[strLeaderboardName], lScore); }
		}
	}

	/// <summary>
	/// This overload awards the achievement at 100 percent.
	/// </summary>
	public void AwardAchievement(string strAchievementID)	{ AwardAchievement(strAchievementID, 100); }
	public void AwardAchievement(string strAchievementID, float fPercent)
	{
		// A repeated ID is ignored entirely, even with a higher percent: awarding 50 and then 100
		// leaves 50 recorded and nothing unlocked.
		if (!m_vAchievements.ContainsKey(strAchievementID))
		{
			m_vAchievements.Add(strAchievementID, fPercent);
			CacheAchievements(strAchievementID, fPercent);
			if (IsGameCenterReady())
			{
				if (m_vAchiementDictionary.ContainsKey(strAchievementID))
				{ 
					   // Only a completed award of 100 or more unlocks on the service; lower
					   // percents stay in the caches only.
					   if (fPercent >= 100 && m_vAchiementDictionary.ContainsKey(strAchievementID))
						{ PlayGameServices.unlockAchievement(m_vAchiementDictionary[strAchievementID], true); }
				}
				else
				{ Debug.LogError("Nie ma achievementu o ID = " + strAchievementID); }
			}
		}
	}

	/// <summary>
	/// The result arrives in EvRetrieveFriendsScoresDidLoad, which reports the matching player's
	/// score; an unknown leaderboard name throws KeyNotFoundException.
	/// </summary>
	public void RetrieveScoresForPlayerID(string strPlayerID, string strLeaderboardID)
	{
		if (IsGameCenterReady())
		{
			m_strRetrieveScorePlayerID = strPlayerID;
			PlayGameServices.loadScoresForLeaderboard(m_vLeaderboadDictionary[strLeaderboardID], GPGLeaderboardTimeScope.AllTime, true, true);
		}
	}

	/// <summary>
	/// On a category change the current list is saved and cleared, then the list saved for the new
	/// category is loaded, so incoming scores merge into the right set. The category is remembered
	/// for the load handler, which clears it after use.
	/// </summary>
	public void RetrieveFriendToBeatAndChallenge(string strCategoryFriendToBeat, int nHiScore)
	{
		if (IsGameCenterReady() && strCategoryFriendToBeat != string.Empty)
		{
			if (m_strFriendsToBeatLeaderboardID != strCategoryFriendToBeat)
			{
				if (m_vFriendsToBeat.Count > 0)
				{
					SaveFriendsToBeat();
					m_vFriendsToBeat.Clear();
				}

				LoadFriendsToBeat(strCategoryFriendToBeat);
			}
			m_nHiScore = nHiScore;

			m_strRetrieveCategoryFriendToBeat = strCategoryFriendToBeat;
			PlayGameServices.loadScoresForLeaderboard(m_vLeaderboadDictionary[strCategoryFriendToBeat], GPGLeaderboardTimeScope.AllTime, true, true);
		}
	}

	/// <summary>
	/// The player ID is recorded only when signed in; the retrieve call below makes its own ready
	/// check.
	/// </summary>
	public void RetrieveFriendToBeatForPlayerID(string strCategoryFriendToBeat, int nHiScore, string strPlayerID)
	{
		if (IsGameCenterReady())
		{ m_strRetrieveScorePlayerID = strPlayerID; }

		RetrieveFriendToBeatAndChallenge(strCategoryFriendToBeat, nHiScore);
	}

	public void RetrieveFriends(bool bLoadPhoto)
	{ }

	/// <summary>
	/// Walks the descending list from the lowest value up and returns the first entry at or above
	/// nScore; if that entry is the local player and not the top one, the next higher entry is
	/// returned instead. Example: values 500, 300, 100 with nScore 250 return the 300 entry, and
	/// nScore 600 returns null.
	/// </summary>
	public GCFriend GetFriendToBeat(int nScore)
	{
		for (int i = m_vFriendsToBeat.Count - 1; i >= 0; i--)
		{
			if (m_vFriendsToBeat[i]._Value >= nScore)
			{
				if (i != 0 && m_vFriendsToBeat[i]._Id == GetPlayerIdentifier())
				{ return m_vFriendsToBeat[i - 1]; }

				return m_vFriendsToBeat[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Linear search returning the first entry with that ID, or null.
	/// </summary>
	public GCFriend GetFriendToBeat(string strPlayerID)
	{
		for (int i = 0; i < m_vFriendsToBeat.Count; i++)
		{
			if (m_vFriendsToBeat[i]._Id == strPlayerID)
			{ return m_vFriendsToBeat[i]; }
		}

		return null;
	}

	/// <summary>
	/// Writes the count and then index-numbered name and value pairs, with values narrowed to int;
	/// an empty cache writes nothing, leaving the count at the 0 LoadSavedLeaderboards reset it to.
	/// </summary>
	private void SaveCashedLeaderboards()
	{
		int nNumCashedLeaderboards = m_vCashedLeaderboards.Count;

		if (nNumCashedLeaderboards > 0)
		{
			PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", nNumCashedLeaderboards);
			int nIndex = 0;

			using (Dictionary<string, long>.Enumerator coEnum = m_vCashedLeaderboards.GetEnumerator())
			{
				while (coEnum.MoveNext())
				{
					PlayerPrefsWrapper.SetStringSecure("Leaderboard_id" + nIndex, coEnum.Current.Key);
					PlayerPrefsWrapper.SetIntSecure("Leaderboard_val" + nIndex, (int)coEnum.Current.Value);
					nIndex++;
				}
			}
		}
	}

	/// <summary>
	/// Merges saved entries through CacheScore, then zeroes the stored count so these entries are
	/// not read again unless saved anew.
	/// </summary>
	private void LoadSavedLeaderboards()
	{
		int nNumCashedLeaderboards = PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard", 0);

		string strLeaderboardName = string.Empty;
		for (int i = 0; i < nNumCashedLeaderboards; i++)
		{
			strLeaderboardName = PlayerPrefsWrapper.GetStringSecure("Leaderboard_id" + i, string.Empty);

			if (strLeaderboardName != string.Empty)
			{ CacheScore(PlayerPrefsWrapper.GetIntSecure("Leaderboard_val" + i, 0), strLeaderboardName);}
		}

		PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", 0);
	}

	/// <summary>
	/// The count key includes the category, so each leaderboard keeps its own saved list.
	/// </summary>
	private void SaveFriendsToBeat()
	{
		PlayerPrefsWrapper.SetInt("NumFriednsToBeat_" + m_strFriendsToBeatLeaderboardID, m_vFriendsToBeat.Count);
		for (int i = 0; i < m_vFriendsToBeat.Count; i++)
		{ m_vFriendsToBeat[i].Save(i, m_strFriendsToBeatLeaderboardID); }
	}

	/// <summary>
	/// Appends without clearing, so callers clear the list first when switching; the category is
	/// set before any key is built from it.
	/// </summary>
	private void LoadFriendsToBeat(string strCategory)
	{
		m_strFriendsToBeatLeaderboardID = strCategory;

		int nNumSavedFriendsToBeat = PlayerPrefsWrapper.GetInt("NumFriednsToBeat_" + m_strFriendsToBeatLeaderboardID, 0);

		for (int i = 0; i < nNumSavedFriendsToBeat; i++)
		{
			GCFriend coNewFoF = new GCFriend();
			coNewFoF.Load(i, m_strFriendsToBeatLeaderboardID);

			m_vFriendsToBeat.Add(coNewFoF);
		}
	}

	private void RetrieveFriendToBeat()
	{
		if (m_strRetrieveCategoryFriendToBeat != string.Empty)
		{ PlayGameServices.loadScoresForLeaderboard(m_vLeaderboadDictionary[m_strRetrieveCategoryFriendToBeat], GPGLeaderboardTimeScope.AllTime, true, false); }
	}

	private void LoadPlayerData(string[] tPlayersID, bool bLoadPhotos)
	{
	}

	/// <summary>
	/// Overwrites any existing percent, unlike CacheScore, which keeps the higher value.
	/// </summary>
	private void CacheAchievements(string strAchievementName, float fPercent)
	{
		if (m_vCashedAchievements.ContainsKey(strAchievementName))
		{ m_vCashedAchievements[strAchievementName] = fPercent; }
		else
		{ m_vCashedAchievements.Add(strAchievementName, fPercent); }
	}

	/// <summary>
	/// Writes two sets: pending achievements under the Cashed keys, only when there are any, and
	/// every locally awarded achievement with a non-zero percent under the Complete keys, whose
	/// count is always written, possibly 0.
	/// </summary>
	private void SaveCashedAchievements()
	{
		int nNumCashedAchievements = m_vCashedAchievements.Count;
		if (nNumCashedAchievements > 0)
		{
			using (Dictionary<string, float>.Enumerator coEnum = m_vCashedAchievements.GetEnumerator())
			{
				PlayerPrefsWrapper.SetIntSecure("NumCashedAchievements", nNumCashedAchievements);
				int nIndex = 0;
				while (coEnum.MoveNext())
				{
					PlayerPrefsWrapper.SetStringSecure("Achieve_Cashed_id" + nIndex, coEnum.Current.Key);
					PlayerPrefsWrapper.SetFloatSecure("Achieve_Cashed_val" + nIndex, coEnum.Current.Value);
					nIndex++;
				}
			}
		}

		int nNumSavedAchievements = 0;

		using (Dictionary<string, float>.Enumerator coEnum = m_vAchievements.GetEnumerator())
		{
			while (coEnum.MoveNext())
			{
				// The index advances only for written entries, so the saved indices stay
				// contiguous.
				if (coEnum.Current.Value != 0)
				{
					PlayerPrefsWrapper.SetStringSecure("Achieve_Complete_id" + nNumSavedAchievements, coEnum.Current.Key);
					PlayerPrefsWrapper.SetFloatSecure("Achieve_Complete_val" + nNumSavedAchievements, coEnum.Current.Value);
					nNumSavedAchievements++;
				}
			}
		}

		PlayerPrefsWrapper.SetIntSecure("NumCompletedAchievements", nNumSavedAchievements);
	}

	/// <summary>
	/// Restores both sets written by SaveCashedAchievements and zeroes each stored count after
	/// reading it, so each save is consumed once.
	/// </summary>
	private void LoadSavedAchievements()
	{
		int nNumCashedAchievements = PlayerPrefsWrapper.GetIntSecure("NumCashedAchievements", 0);

		string strAchievementName = string.Empty;
		for (int i = 0; i < nNumCashedAchievements; i++)
		{
			strAchievementName = PlayerPrefsWrapper.GetStringSecure("Achieve_Cashed_id" + i, string.Empty);
			if (strAchievementName != string.Empty)
			{ CacheAchievements(strAchievementName, PlayerPrefsWrapper.GetFloatSecure("Achieve_Cashed_val" + i, 0)); }
		}
		
		PlayerPrefsWrapper.SetIntSecure("NumCashedAchievements", 0);

		int nNumSavedAchievements = PlayerPrefsWrapper.GetIntSecure("NumCompletedAchievements", 0);

		for (int i = 0; i < nNumSavedAchievements; i++)
		{
			strAchievementName = PlayerPrefsWrapper.GetStringSecure("Achieve_Complete_id" + i, string.Empty);
			if (strAchievementName != string.Empty)
			{ m_vAchievements[strAchievementName] = PlayerPrefsWrapper.GetFloatSecure("Achieve_Complete_val" + i, 0); }
		}

		PlayerPrefsWrapper.SetIntSecure("NumCompletedAchievements", 0);
	}

	/// <summary>
	/// Entries are removed from the cache by EvAwardAchievementSucceeded, not here.
	/// </summary>
	public void SubmitSavedAchievements()
	{
		if (IsGameCenterReady())
		{
			using (Dictionary<string, float>.Enumerator coEnum = m_vCashedAchievements.GetEnumerator())
			{
				while (coEnum.MoveNext())
				{
					if (coEnum.Current.Value >= 100)
					{
						if (m_vAchiementDictionary.ContainsKey(coEnum.Current.Key))
						{ PlayGameServices.unlockAchievement(m_vAchiementDictionary[coEnum.Current.Key], true); }
					}
				}
			}
		}
	}

	/// <summary>
	/// Keeps the highest score per leaderboard: caching 120 then 90 leaves 120, and a later 150
	/// raises it to 150.
	/// </summary>
	private void CacheScore(long lScore, string strLeaderboardName)
	{
		if (!m_vCashedLeaderboards.ContainsKey(strLeaderboardName))
		{ m_vCashedLeaderboards.Add(strLeaderboardName, lScore); }
		else
		{
			if (m_vCashedLeaderboards[strLeaderboardName] < lScore)
			{ m_vCashedLeaderboards[strLeaderboardName] = lScore; }
		}
	}

	/// <summary>
	/// Resubmits every cached score that has a service ID; EvReportScoreFinished removes each entry
	/// once the service confirms it.
	/// </summary>
	public void SubmitSavedScore()
	{
		if (IsGameCenterReady())
		{
			using (Dictionary<string, long>.Enumerator coEnum = m_vCashedLeaderboards.GetEnumerator())
			{
				while (coEnum.MoveNext())
				{
					if (m_vLeaderboadDictionary.ContainsKey(coEnum.Current.Key))
					{ PlayGameServices.submitScore(m_vLeaderboadDictionary[coEnum.Current.Key], coEnum.Current.Value); }
				}
			}
		}
	}

	/// <summary>
	/// The flag and player info are set before the pending callback runs, because that callback
	/// re-checks IsGameCenterReady; it is cleared after running so it fires only once.
	/// </summary>
	private void EvPlayerAuthenticated(string playerId)
	{
		m_bPlayerAuthentificated = true;

		m_PlayerInfo = PlayGameServices.getLocalPlayerInfo();
		
		if (IDToolkit.singleton != null && m_PlayerInfo != null)
		{
			// Starts the avatar download that GetPlayerPhoto later reads from disk.
			IDToolkit.singleton.loadAvatar(m_PlayerInfo.avatarUrl);
		}

		if (m_LoginCallback != null)
		{ m_LoginCallback(); }

		m_LoginCallback = null;

		if (EventPlayerAuthenticated != null)
		{ EventPlayerAuthenticated(); }
	}

	private void EvAuthenticationFailed(string error)
	{
		m_bPlayerAuthentificated = false;
		m_LoginCallback = null;
	}

	/// <summary>
	/// Maps the service ID back to the internal name to drop that leaderboard's cached score; an ID
	/// absent from the inverse map throws KeyNotFoundException.
	/// </summary>
	private void EvReportScoreFinished(string strCathegory)
	{
		print("Report Score Finished -> " + strCathegory);
		if (m_vCashedLeaderboards.ContainsKey(m_vInvertLeaderboadDictionary[strCathegory]))
		{ m_vCashedLeaderboards.Remove(m_vInvertLeaderboadDictionary[strCathegory]); }
	}

	private void EvReportScoreFinished(string strCathegory, Dictionary<string, object> vExtraData)
	{
		print("Report Score Finished -> " + strCathegory);
		if (m_vCashedLeaderboards.ContainsKey(m_vInvertLeaderboadDictionary[strCathegory]))
		{ m_vCashedLeaderboards.Remove(m_vInvertLeaderboadDictionary[strCathegory]); }
	}

	private void EvReportScoreFailed(string strError)
	{ print("Report Score Failed -> " + strError); }

	private void EvReportScoreFailed(string strLeaderboardID, string strError)
	{ print("Report Score Failed -> " + strError + " to " + strLeaderboardID); }

	private void EvLoadScoresForLeaderboardFailed(string strLeaderboardID, string strError)
	{ print("Report Score Failed -> " + strError + " to " + strLeaderboardID); }

	/// <summary>
	/// Derives an ID from the file name without extension, inserting a colon after every "G", then
	/// stores the path on the matching m_vFriends entry or on a new entry with empty ID and alias.
	/// </summary>
	private void EvProfilePhotoLoaded(string path)
	{
		string strPhotoID = System.IO.Path.GetFileNameWithoutExtension(path);
		strPhotoID = strPhotoID.Replace("G", "G:");

		if (m_vFriends.ContainsKey(strPhotoID))
		{ m_vFriends[strPhotoID]._AvatarPath = path; }
		else
		{ m_vFriends.Add(strPhotoID, new GCFriend(string.Empty, string.Empty, path)); }

		if (EventProfilePhotoLoaded != null)
		{ EventProfilePhotoLoaded(strPhotoID); }
	}

	private void EvProfilePhotoFailed(string error)
	{ }

	private void EvLoadPlayerDataFailed(string data)
	{ }

	/// <summary>
	/// Drops the achievement from the pending cache once the service confirms the unlock; a service
	/// ID absent from the inverse map throws.
	/// </summary>
	private void EvAwardAchievementSucceeded(string strAchievementID, bool bNewlyUnlocked)
	{
		if (m_vCashedAchievements.ContainsKey(m_vInvertAchiementDictionary[strAchievementID]))
		{ m_vCashedAchievements.Remove(m_vInvertAchiementDictionary[strAchievementID]); }
	}

	private void EvAwardAchievementSucceeded(string strAchievementID)
	{
		if (m_vCashedAchievements.ContainsKey(m_vInvertAchiementDictionary[strAchievementID]))
		{ m_vCashedAchievements.Remove(m_vInvertAchiementDictionary[strAchievementID]); }
	}

	/// <summary>
	/// Refreshes the entry with the same player ID in place, or appends a new one and starts its
	/// avatar download.
	/// </summary>
	private void AddFriendToBeat(GPGScore score, string strLeaderboard)
	{
		GCFriend coFriendExt = null;
		for (int i = 0; i < m_vFriendsToBeat.Count; i++)
		{
			if (m_vFriendsToBeat[i]._Id == score.playerId)
			{
				coFriendExt = m_vFriendsToBeat[i];
				m_vFriendsToBeat[i].Init(score, strLeaderboard);
				break;
			}
		}

		if (coFriendExt == null)
		{
			m_vFriendsToBeat.Add(new GCFriend(score, strLeaderboard));
			IDToolkit.singleton.loadAvatar(score.avatarUrl);
		}
		else
		{
			if (coFriendExt._AvatarPath != score.avatarUrl)
			{ coFriendExt._AvatarPath = score.avatarUrl; IDToolkit.singleton.loadAvatar(score.avatarUrl); }
		}
	}

	/// <summary>
	/// Comparison for List.Sort giving descending _Value order; List.Sort is not stable, so equal
	/// values may change order.
	/// </summary>
	private int SortFriends(GCFriend cFr1, GCFriend cFr2)
	{
		if (cFr1._Value < cFr2._Value)
		{ return 1; }
		if (cFr1._Value > cFr2._Value)
		{ return -1; }
		return 0;
	}

	/// <summary>
	/// Handles every successful score load, whichever request started it; an empty result changes
	/// nothing and leaves the pending category and player ID set. With a pending category the
	/// scores are merged, the list resorted and announced; then a converted copy goes to
	/// EventRetrieveFriendsScoresFinished, and the requested player's score, if present, to
	/// EventRetrieveScoreForPlayerIDFinished.
	/// </summary>
	protected void EvRetrieveFriendsScoresDidLoad(List<GPGScore> list)
	{
		if (list.Count > 0)
		{
			if (m_strRetrieveCategoryFriendToBeat != string.Empty)
			{
				for (int i = list.Count - 1; i >= 0; i--)
				{ AddFriendToBeat(list[i], m_strRetrieveCategoryFriendToBeat); }

				m_vFriendsToBeat.Sort(SortFriends);

				if (EventRetrieveFriendsToBeatFinished != null)
				{ EventRetrieveFriendsToBeatFinished(m_strRetrieveCategoryFriendToBeat, m_vFriendsToBeat); }
			}

			if (EventRetrieveFriendsScoresFinished != null)
			{
				List<GCFriend> coNewList = new List<GCFriend>();

				foreach (GPGScore cScore in list)
				{ coNewList.Add(new GCFriend(cScore, m_strRetrieveCategoryFriendToBeat)); }

				EventRetrieveFriendsScoresFinished(coNewList);
			}

			if (m_strRetrieveScorePlayerID != string.Empty)
			{
				if (EventRetrieveScoreForPlayerIDFinished != null)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i].playerId == m_strRetrieveScorePlayerID)
						{
							EventRetrieveScoreForPlayerIDFinished(new GCFriend(list[i], m_strRetrieveCategoryFriendToBeat));
							m_strRetrieveScorePlayerID = string.Empty;
							break;
						}
					}
				}
			}

			// Cleared last so the steps above still tag entries with the category, and a later
			// load without a new request is not merged into the friends list.
			m_strRetrieveCategoryFriendToBeat = string.Empty;
		}
	}

	/// <summary>
	/// Calls to this, including evaluation of their argument, are removed unless ENABLE_LOGS is
	/// defined.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	private static void Log(string message) { Debug.Log(message); }

	/// <summary>
	/// Only URLs containing "content" map to a path: the fixed content-URI prefix is removed,
	/// remaining slashes become underscores and ".png" is appended under IDToolkit's files
	/// directory, so a remainder "a/b" becomes filesDir + "/a_b.png". Any other URL gives an empty
	/// string, which GetPlayerPhoto treats as no file.
	/// </summary>
	private static string AvatarUrlToPath(string url)
	{
		string strPath = string.Empty;
		if (url != null)
		{
			if (url.Contains("content"))
			{
				strPath = url.Replace("content://com.google.android.gms.games/", string.Empty);
				strPath = IDToolkit.singleton.getFilesDir() + "/" + strPath.Replace("/", "_") + ".png";
			}
		}
		return strPath;
	}
}
