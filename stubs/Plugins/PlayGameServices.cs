// Stand-in for the Google Play Games Services plugin (PlayGameServices, GPGManager, GPGScore, GPGPlayerInfo,
// GPGLeaderboardTimeScope): sign-in always succeeds; leaderboards and achievements are kept in memory and
// answered through GPGManager's events at once, as the service answers its requests. Nothing leaves the process.
using System;
using System.Collections.Generic;

public enum GPGLeaderboardTimeScope { AllTime }

public class GPGPlayerInfo
{
	public string playerId;
	public string name;
	public string avatarUrl = string.Empty;
}

public class GPGScore
{
	public string playerId;
	public string displayName;
	public string avatarUrl;
	public long value;
	public long rank;
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string> submitScoreSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;

	internal static void AuthenticationSucceeded(string strPlayerId)			{ authenticationSucceededEvent?.Invoke(strPlayerId); }
	internal static void SubmitScoreSucceeded(string strLeaderboardId)		{ submitScoreSucceededEvent?.Invoke(strLeaderboardId); }
	internal static void SubmitScoreFailed(string strLeaderboardId, string strError)	{ submitScoreFailedEvent?.Invoke(strLeaderboardId, strError); }
	internal static void LoadScoresSucceeded(List<GPGScore> vScores)			{ loadScoresSucceededEvent?.Invoke(vScores); }
	internal static void LoadScoresFailed(string strLeaderboardId, string strError)	{ loadScoresFailedEvent?.Invoke(strLeaderboardId, strError); }
	internal static void UnlockAchievementSucceeded(string strId, bool bNewlyUnlocked)	{ unlockAchievementSucceededEvent?.Invoke(strId, bNewlyUnlocked); }
}

public static class PlayGameServices
{
	public static string shownLeaderboard;				// the last leaderboard view opened ("" = all of them)

	static GPGPlayerInfo m_LocalPlayer = new GPGPlayerInfo { playerId = "local_player", name = "Player" };
	static bool m_bSignedIn;
	static Dictionary<string, long> m_vScores = new Dictionary<string, long>();
	static HashSet<string> m_vAchievements = new HashSet<string>();

	/// <summary>
	/// All four arguments are ignored here, while the plugin sets up the Play Games client with
	/// them.
	/// </summary>
	public static void init(string strClientId, bool bRequestAppStateScope, bool bFetchMetadata, bool bPauseUnity)
	{ }

	public static bool isSignedIn()						{ return m_bSignedIn; }
	public static GPGPlayerInfo getLocalPlayerInfo()	{ return m_bSignedIn ? m_LocalPlayer : null; }

	public static void authenticate()
	{
		m_bSignedIn = true;
		GPGManager.AuthenticationSucceeded(m_LocalPlayer.playerId);
	}

	public static void signOut()						{ m_bSignedIn = false; }
	public static void showLeaderboards()				{ shownLeaderboard = string.Empty; }
	public static void showLeaderboard(string strLeaderboardId, GPGLeaderboardTimeScope eScope)	{ shownLeaderboard = strLeaderboardId; }
	/// <summary>
	/// Nothing opens in this stub, unlike the plugin, which shows the achievements screen.
	/// </summary>
	public static void showAchievements()				{ }

	public static void submitScore(string strLeaderboardId, long lScore)
	{
		if (!m_bSignedIn)
		{
			GPGManager.SubmitScoreFailed(strLeaderboardId, "not signed in");
			return;
		}
		long lBest;
		if (!m_vScores.TryGetValue(strLeaderboardId, out lBest) || lBest < lScore)
			m_vScores[strLeaderboardId] = lScore;
		GPGManager.SubmitScoreSucceeded(strLeaderboardId);
	}

	public static void loadScoresForLeaderboard(string strLeaderboardId, GPGLeaderboardTimeScope eScope, bool bIsSocial, bool bPersonalWindow)
	{
		if (!m_bSignedIn)
		{
			GPGManager.LoadScoresFailed(strLeaderboardId, "not signed in");
			return;
		}
		// Only the local player's best comes back, always at rank 1, whatever the scope, social
		// flag or window, unlike the service, which also lists other players.
		List<GPGScore> vScores = new List<GPGScore>();
		long lBest;
		if (m_vScores.TryGetValue(strLeaderboardId, out lBest))
			vScores.Add(new GPGScore { playerId = m_LocalPlayer.playerId, displayName = m_LocalPlayer.name, avatarUrl = m_LocalPlayer.avatarUrl, value = lBest, rank = 1 });
		GPGManager.LoadScoresSucceeded(vScores);
	}

	public static void unlockAchievement(string strAchievementId, bool bShowToast)
	{
		if (m_bSignedIn)
			GPGManager.UnlockAchievementSucceeded(strAchievementId, m_vAchievements.Add(strAchievementId));
	}
}
