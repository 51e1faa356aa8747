using TemplateValsanix;

namespace ShootTheZombirdsCloud
{
	// Saves a value on the device (SecurePrefs, which SaveGame reads) and in the cloud copy.
	public static class SecurePrefsiCloudWraprer
	{
		/// <summary>
		/// Writes the same key to both stores. The cloud copy is the one IDiCloudEventListener
		/// reports when it changes elsewhere.
		/// </summary>
		public static void SetInt(string strKey, int nValue)
		{
			SecurePrefs.SetInt(strKey, nValue);
			PlayerPrefsWrapper.SecurePrefsiCloud.SetInt(strKey, nValue);
		}

		public static void SetFloat(string strKey, float fValue)
		{
			SecurePrefs.SetFloat(strKey, fValue);
			PlayerPrefsWrapper.SecurePrefsiCloud.SetFloat(strKey, fValue);
		}
	}
}
