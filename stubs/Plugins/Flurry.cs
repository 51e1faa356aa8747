// Stand-in for the Flurry analytics plugin (FlurryWrapper): takes the session and the events, sends nothing.
public static class FlurryWrapper
{
	public static void startSession(string strApiKey, string strSecondaryApiKey)
	{
	}

	public static void logEvent(string strEvent, bool bTimed)
	{
	}

	public static void endTimedEvent(string strEvent)
	{
	}
}
