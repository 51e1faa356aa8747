using UnityEngine;

public static class Util
{
	// True when the device's system version (major.minor) is at least fMinVersion (one decimal: a minor of ten or more counts as .9).
	public static bool IsMinOSVersion(float fMinVersion)
	{
		string[] tVersion = iPhoneSettings.systemVersion.Split('.');
		float fVersion = 0f;
		try
		{
			if (tVersion.Length > 0)
				fVersion = int.Parse(tVersion[0]);
			// Example: "6.1.3" gives 6.1 and "7.12" gives 7.9. Any unparsable part fails the
			// check.
			if (tVersion.Length > 1)
				fVersion += Mathf.Min(int.Parse(tVersion[1]), 9) * 0.1f;
		}
		catch
		{
			return false;
		}
		return fVersion >= fMinVersion;
	}
}
