// Stand-in for the Flurry analytics plugin (FlurryWrapper): keeps the logged events in memory, sends nothing.
using System.Collections.Generic;

public static class FlurryWrapper
{
	public static string apiKey;
	public static List<string> loggedEvents = new List<string>();
	public static List<string> timedEvents = new List<string>();

	public static void startSession(string strApiKey, string strSecondaryApiKey)
	{
		apiKey = strApiKey;
	}

	public static void logEvent(string strEvent, bool bTimed)
	{
		loggedEvents.Add(strEvent);
		if (bTimed)
			timedEvents.Add(strEvent);
	}

	public static void endTimedEvent(string strEvent)
	{
		timedEvents.Remove(strEvent);
	}
}
