// Stand-in for the OpenFeint plugin (OpenFeintWrapper): login succeeds; reported scores are kept in memory.
using System.Collections.Generic;

public class OpenFeintWrapper
{
	public static OpenFeintWrapper instance = new OpenFeintWrapper();

	public Dictionary<string, int> reportedScores = new Dictionary<string, int>();

	bool m_bLoggedIn;

	public void login()							{ m_bLoggedIn = true; }
	public bool isAvailableAndAuthenticated()	{ return m_bLoggedIn; }

	public void reportScore(int nScore, string strLeaderboardId)
	{
		int nBest;
		if (!reportedScores.TryGetValue(strLeaderboardId, out nBest) || nBest < nScore)
			reportedScores[strLeaderboardId] = nScore;
	}
}
