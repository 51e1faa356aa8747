/*
 * Exposes saved game stats as static properties over SecurePrefs keys, each read with a default of
 * 0. Most setters write through SecurePrefsiCloudWraprer, while Coins, ObjectivStatus and the
 * Addcoins menu command write SecurePrefs directly. Awake stores the instance as singleton, and
 * the BoughtCoins setter raises EventBoughtCoins.
 */
using UnityEngine;
using System;
using ShootTheZombirdsCloud;

public class SaveGame : MonoBehaviour {

	public static SaveGame singleton;

	/// <summary>
	/// Raised by the BoughtCoins setter; because the event is static, subscribers stay referenced
	/// until they unsubscribe.
	/// </summary>
	public static event Action EventBoughtCoins = null;
	
	// Use this for initialization
	void Awake () {
		singleton = this;
	}

	public static int HighScore
	{
		get
		{
			return SecurePrefs.GetInt("HighScore", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("HighScore", value);
		}
	}
	
	public static int HighScoreBirdsInARow
	{
		get
		{
			return SecurePrefs.GetInt("HighScoreBirdsInARow", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("HighScoreBirdsInARow", value);
		}
	}

	public static int HiScoreKebabInARow
	{
		get
		{
			return SecurePrefs.GetInt("HiScoreKebabInARow", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("HiScoreKebabInARow", value);
		}
	}

	public static int HighScoreBirds
	{
		get
		{
			return SecurePrefs.GetInt("HighScoreBirds", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("HighScoreBirds", value);
		}
	}

	public static float HiScoreFuryTime
	{
		get
		{
			return SecurePrefs.GetFloat("HiScoreFuryTime", 0.0f);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetFloat("HiScoreFuryTime", value);
		}
	}

	public static int HiScoreCombo
	{
		get
		{
			return SecurePrefs.GetInt("HiScoreCombo", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("HiScoreCombo", value);
		}
	}

	public static int HiScoreCollectedGold
	{
		get
		{
			return SecurePrefs.GetInt("HiScoreCollectedGold", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("HiScoreCollectedGold", value);
		}
	}

	/// <summary>
	/// Property and key names differ here; renaming the key would orphan values already saved under
	/// HighScoreAccuracy.
	/// </summary>
	public static int HighScoreCoins
	{
		get
		{
			return SecurePrefs.GetInt("HighScoreAccuracy", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("HighScoreAccuracy", value);
		}
	}
	
	public static int Coins
	{
		get
		{
			return SecurePrefs.GetInt("Coins", 0);
		}
		set
		{
			SecurePrefs.SetInt("Coins", value);
		}
	}

	public static bool BoughtCoins
	{
		get
		{
			// Stored as an int: the setter writes 1 for true and 0 for false, and any positive
			// value reads as true.
			return SecurePrefs.GetInt("BoughtCoins", 0) > 0;
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("BoughtCoins", Convert.ToInt32(value) );
			// The event fires on every assignment of true, even when the flag was already set, and
			// never on false.
			if ( value == true )
			{
				if ( EventBoughtCoins != null )
				{
					EventBoughtCoins();
				}
			}
		}
	}
	
	public static int ObjectiveCurrIndex
	{
		get
		{
			return SecurePrefs.GetInt("Objective", 0);
		}
		set
		{
			SecurePrefsiCloudWraprer.SetInt("Objective", value);
		}
	}
	
	public static int ObjectivStatus
	{
		get
		{
			return SecurePrefs.GetInt("ObjectivStatus", 0);
		}
		set
		{
			SecurePrefs.SetInt("ObjectivStatus", value);
		}
	}

	[ContextMenu("Delete Save")]
	void DeleteSave ()
	{
		// Editor menu command that clears all PlayerPrefs.
		PlayerPrefs.DeleteAll();
	}

	[ContextMenu("Waluta Albo Z Buta")]
	void Addcoins ()
	{
		SecurePrefs.SetInt("Coins", 10000000);
	}
}
