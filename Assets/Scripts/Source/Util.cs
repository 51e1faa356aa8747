using UnityEngine;

public static class Util
{
	// True when the device's system version (major.minor) is at least fMinVersion (one decimal: a minor of ten or more counts as .9).
	public static bool IsMinOSVersion(float fMinVersion)
	{
		string[] strVersion = iPhoneSettings.systemVersion.Split('.');
		float fVersion = 0f;
		try
		{
			if (strVersion.Length > 0)
				fVersion = int.Parse(strVersion[0]);
			if (strVersion.Length > 1)
				fVersion += Mathf.Min(int.Parse(strVersion[1]), 9) * 0.1f;
		}
		catch
		{
			return false;
		}
		return fVersion >= fMinVersion;
	}
}
