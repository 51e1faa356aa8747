// Stand-in for the iOS Game Center plugin (GameCenterBinding): on this Android build Game Center is not
// available, so the player is never authenticated and nothing is reported.
public static class GameCenterBinding
{
	public static bool isGameCenterAvailable()						{ return false; }
	public static bool isPlayerAuthenticated()						{ return false; }
	public static void authenticateLocalPlayer()					{ }
	public static void reportScore(long lScore, string strLeaderboardId)	{ }
}
