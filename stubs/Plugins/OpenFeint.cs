// Stand-in for the OpenFeint plugin (OpenFeintWrapper): login succeeds; reported scores go nowhere.

public class OpenFeintWrapper
{
	public static OpenFeintWrapper instance = new OpenFeintWrapper();

	bool m_bLoggedIn;

	public void login()							{ m_bLoggedIn = true; }
	public bool isAvailableAndAuthenticated()	{ return m_bLoggedIn; }

	public void reportScore(int nScore, string strLeaderboardId)
	{
	}
}
