using System;

// Tells the game that a tweet sent by GCZombirds.LaunchTwitter went out.
public static class TwitterWrapper
{
	public static event Action EventTwitterPostSucceeded;

	/// <summary>
	/// Runs once, on first use of this class, so the Android hook is added only once and never
	/// removed.
	/// </summary>
	static TwitterWrapper()
	{
		TwitterAndroidManager.requestSucceededEvent += EvTwitterRequestSucceeded;
	}

	static void EvTwitterRequestSucceeded(object response)
	{
		if (EventTwitterPostSucceeded != null)
			EventTwitterPostSucceeded();
	}
}
