using UnityEngine;
using System;
using TemplateValsanix;

// Listens to the cloud store: when another device changed the objective or a shop key, the cloud value is
// copied into SecurePrefs (which SaveGame and Shop read) and TheGame or Shop is told.
public class IDiCloudEventListener : MonoBehaviour
{
	public static event Action			EventiCloudKeyObjectiveChanged;
	public static event Action<string>	EventiCloudKeyShopChanged;

	void Awake()
	{
		iCloudPrefsWrapper.keysChangedElsewhereEvent += EvKeysChangedElsewhere;
	}

	void OnDestroy()
	{
		iCloudPrefsWrapper.keysChangedElsewhereEvent -= EvKeysChangedElsewhere;
	}

	void EvKeysChangedElsewhere(string[] tKeys)
	{
		foreach (string strCloudKey in tKeys)
		{
			// Cloud keys arrive encrypted. Only "Objective" and keys starting with "Shop_" are
			// copied; the rest are ignored.
			string strKey = PlayerPrefsWrapper.Decrypt(strCloudKey);
			bool bObjective = strKey == "Objective";
			if (!bObjective && !strKey.StartsWith("Shop_"))
				continue;

			// The local value is written before the event fires, so listeners reading SecurePrefs
			// see the cloud value.
			SecurePrefs.SetString(strKey, PlayerPrefsWrapper.SecurePrefsiCloud.GetString(strKey, string.Empty));

			if (bObjective)
			{
				if (EventiCloudKeyObjectiveChanged != null)
					EventiCloudKeyObjectiveChanged();
			}
			else if (EventiCloudKeyShopChanged != null)
			{
				EventiCloudKeyShopChanged(strKey);
			}
		}
	}
}
