// Stand-in for the iCloud key-value store plugin (iCloudPrefsWrapper): the cloud copy is kept in memory.
// A change made on another device comes through SimulateChangeElsewhere, which stores the value and raises
// keysChangedElsewhereEvent with the changed keys, as the store reports a change pushed from the cloud.
using System;
using System.Collections.Generic;

public static class iCloudPrefsWrapper
{
	public static event Action<string[]> keysChangedElsewhereEvent;

	static Dictionary<string, string> m_vValues = new Dictionary<string, string>();

	public static bool hasKey(string strKey)						{ return m_vValues.ContainsKey(strKey); }
	public static void removeObjectForKey(string strKey)			{ m_vValues.Remove(strKey); }

	public static void setString(string strKey, string strValue)	{ m_vValues[strKey] = strValue; }
	public static void setInt(string strKey, int nValue)			{ m_vValues[strKey] = nValue.ToString(); }
	public static void setFloat(string strKey, float fValue)		{ m_vValues[strKey] = fValue.ToString(); }

	public static string getString(string strKey, string strDefault)	{ string s; return m_vValues.TryGetValue(strKey, out s) ? s : strDefault; }
	public static int getInt(string strKey, int nDefault)			{ string s; return m_vValues.TryGetValue(strKey, out s) ? int.Parse(s) : nDefault; }
	public static float getFloat(string strKey, float fDefault)		{ string s; return m_vValues.TryGetValue(strKey, out s) ? float.Parse(s) : fDefault; }

	// Another device wrote strValue under strKey (the key and value as stored in the cloud).
	public static void SimulateChangeElsewhere(string strKey, string strValue)
	{
		m_vValues[strKey] = strValue;
		keysChangedElsewhereEvent?.Invoke(new string[] { strKey });
	}
}
