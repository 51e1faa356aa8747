/*
 * Keeps lifetime gameplay statistics. Awake subscribes to static events raised by the bird, arrow,
 * game, shop and menu classes, and each handler bumps the matching counters. Everything is
 * persisted through SecurePrefs. Awake must size the per-bird-type arrays before calling Load,
 * because Load and Save loop over their lengths. Update accumulates play and fury time into
 * session timers. Those timers are folded into the totals and saved when the main-menu or
 * exit-summary button fires or the app pauses; a new game also saves. Read-only properties expose
 * the totals, and ShotAccuracy and PercentShot are computed on demand.
 */
using System;
using UnityEngine;

public class StatisticsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; a later instance's Awake overwrites it.
	/// </summary>
	public static StatisticsManager singleton;

	private int m_nTotalBirdsKilled;

	private int m_nTotalBirdsBurned;

	private int m_nTotalArrowsShot;

	private int m_nTotalArrowsMissed;

	private int m_nTotalCoinsCollected;

	private int m_nTotalPlayed;

	private int m_nTotalPumpkidsLost;

	private int m_nTotalPumpkidsSaved;

	private int m_nTotalTweeted;

	private int m_nTotalFuryStarted;

	private int m_nTotalSpentInStore;

	private int m_nTotalBank;

	private int m_nTotalBirdsEscaped;

	private int m_nTotalArrFallKill;

	private int m_nArrMaxBirdKill;

	/// <summary>
	/// Index and attempt count of the objective that has needed the most attempts so far; both are
	/// updated together whenever m_nObjectiveAttempts exceeds the recorded maximum.
	/// </summary>
	private int m_nHardestObjectiveIndex;

	private int m_nHardestObjectiveAttempts;

	/// <summary>
	/// Attempts at the current objective: counted on play or new game, reset to 0 when an objective
	/// is achieved, and saved so the count carries across sessions.
	/// </summary>
	private int m_nObjectiveAttempts;

	private int m_nTotalSecretsPressed;

	private int m_nCurrentScore;

	/// <summary>
	/// Per-bird-type counters indexed by (int)Bird.EBirdType, sized in Awake to the enum's value
	/// count.
	/// </summary>
	private int[] m_tTotalTypeBirdKilled;

	private int[] m_tTotalTypeBirdEsc;

	private int[] m_tTotalTypeBirdKilPum;

	private float m_fTotalTimeInGameMode;

	private float m_fTotalTimeInFuryMode;

	/// <summary>
	/// Raw sum of saved pumpkids' PosHeight; the TotalPumpkidFallDistance property divides it by 12
	/// only when read.
	/// </summary>
	private float m_fTotalPumpkidFallDistance;

	private float m_fMaxBounceTime;

	/// <summary>
	/// Session timers filled by Update and kept apart from the totals until EvBtnMainMenuPressed or
	/// OnApplicationPause adds them in and zeroes them.
	/// </summary>
	private float m_fGameModeTimer;

	private float m_fFuryModeTimer;

	public int TotalBirdsKilled
	{
		get
		{
			return m_nTotalBirdsKilled;
		}
	}

	public int TotalBirdsBurned
	{
		get
		{
			return m_nTotalBirdsBurned;
		}
	}

	public int TotalArrowsShot
	{
		get
		{
			return m_nTotalArrowsShot;
		}
	}

	public int TotalArrowsMissed
	{
		get
		{
			return m_nTotalArrowsMissed;
		}
	}

	public int TotalCoinsCollected
	{
		get
		{
			return m_nTotalCoinsCollected;
		}
	}

	public int TotalNumberPlays
	{
		get
		{
			return m_nTotalPlayed;
		}
	}

	public int TotalPumpkidsLost
	{
		get
		{
			return m_nTotalPumpkidsLost;
		}
	}

	public int TotalPumpkidsSaved
	{
		get
		{
			return m_nTotalPumpkidsSaved;
		}
	}

	/// <summary>
	/// Besides HardestObjectiveIndex, the only statistic with a public setter, so outside code can
	/// overwrite the saved tweet count.
	/// </summary>
	public int TotalTweeted
	{
		get
		{
			return m_nTotalTweeted;
		}
		set
		{
			m_nTotalTweeted = value;
		}
	}

	public int TotalFuryStarted
	{
		get
		{
			return m_nTotalFuryStarted;
		}
	}

	public int TotalSpentInStore
	{
		get
		{
			return m_nTotalSpentInStore;
		}
	}

	public int TotalBank
	{
		get
		{
			return m_nTotalBank;
		}
	}

	public int TotalBirdsEscaped
	{
		get
		{
			return m_nTotalBirdsEscaped;
		}
	}

	public int TotalArrFallKill
	{
		get
		{
			return m_nTotalArrFallKill;
		}
	}

	public int ArrMaxBirdKill
	{
		get
		{
			return m_nArrMaxBirdKill;
		}
	}

	public int HardestObjectiveIndex
	{
		get
		{
			return m_nHardestObjectiveIndex;
		}
		set
		{
			m_nHardestObjectiveIndex = value;
		}
	}

	public int HardestObjectiveAttempts
	{
		get
		{
			return m_nHardestObjectiveAttempts;
		}
	}

	public int TotalSecretsPressed
	{
		get
		{
			return m_nTotalSecretsPressed;
		}
	}

	public int CurrentScore
	{
		get
		{
			return m_nCurrentScore;
		}
	}

	public float ShotAccuracy
	{
		get
		{
			if (m_nTotalArrowsShot > 0)
			{
				// Hits are shots minus misses, taken as a percentage and truncated to a whole
				// number by the int cast even though a float is returned. For example, 7 shot and
				// 2 missed gives 5/7*100 = 71.4, returned as 71. With no shots it returns 0
				// instead of dividing by zero.
				return (int)((float)(m_nTotalArrowsShot - m_nTotalArrowsMissed) / (float)m_nTotalArrowsShot * 100f);
			}
			return 0f;
		}
	}

	public float PercentShot
	{
		get
		{
			if (m_nTotalBirdsKilled + m_nTotalBirdsEscaped > 0)
			{
				// Share of birds killed among those either killed or escaped, truncated like
				// ShotAccuracy; for example, 3 killed and 1 escaped gives 75. It returns 0 when
				// both counts are 0.
				return (int)((float)m_nTotalBirdsKilled / (float)(m_nTotalBirdsKilled + m_nTotalBirdsEscaped) * 100f);
			}
			return 0f;
		}
	}

	public float TotalPumpkidFallDistance
	{
		get
		{
			return m_fTotalPumpkidFallDistance / 12f;
		}
	}

	public float TotalTimeInGameMode
	{
		get
		{
			return m_fTotalTimeInGameMode;
		}
	}

	public float TotalTimeInFuryMode
	{
		get
		{
			return m_fTotalTimeInFuryMode;
		}
	}

	public float MaxBounceTime
	{
		get
		{
			return m_fMaxBounceTime;
		}
	}

	private void Awake()
	{
		singleton = this;
		// Several bird classes' arrow-kill events share EvBirdKilledByArrow. Each subscription is
		// paired with an unsubscription in OnDestroy, so the static events stop calling this
		// instance once it is destroyed.
		Bird.EventBirdKilled += EvBirdKilled;
		Bird.EventKilledPumpkid += EvPumpkidKilled;
		Bird.EventReleasedPumpkid += EvPumpkidSaved;
		Bird.EventBirdEscaped += EvBirdEscaped;
		Bird.EventBirdKilledByArrow += EvBirdKilledByArrow;
		BirdSkull.EventBirdSkullKilledByArrow += EvBirdKilledByArrow;
		BirdKamikaze.EventBirdKamikazeKilledByArrow += EvBirdKilledByArrow;
		BirdBlowup.EventBirdBlowupKilledByArrow += EvBirdKilledByArrow;
		TheGame.EventObjectiveAchieved += EvObjectiveAchieved;
		TheGame.EventEnableFuryMode += EvEnableFuryMode;
		TheGame.EventGameOver += EvGameOver;
		Bowman.EventShotArrows += EvShotArrows;
		Arrow.EventArrowHitNothing += EvArrowHitNothing;
		Arrow.EventArrowHitGround += EvArrowHitGround;
		CoinsCustomEmitter.EventCoinsCollected += EvCoinsCollected;
		IAPPage.EventExtraCoins += EvExtraCoins;
		ShopCtrl.EventItemBought += EvItemBought;
		GameMenu.EventBtnMainMenuPressed += EvBtnMainMenuPressed;
		// The exit-summary button reuses the main-menu handler, so both fold the session timers in
		// and save.
		GameMenu.EventBtnExitSummaryPressed += EvBtnMainMenuPressed;
		GameMenu.EventBtnNewGamePressed += EvtBtnNewGamePressed;
		GameMenu.EventBtnPlayPressed += EvPlayPressed;
		IntroKids.EventSecretPressed += EvSecretPressed;
		TheMoon.EventMoonDraged += EvMoonDraged;
		TwitterWrapper.EventTwitterPostSucceeded += EvTwitterPostSucceeded;
		// Arrays are sized from the number of EBirdType values and must exist before Load fills
		// them by index. The handlers index them with (int)type, so the enum's values must run
		// from 0 to count-1.
		int numTypes = Enum.GetValues(typeof(Bird.EBirdType)).Length;
		m_tTotalTypeBirdKilled = new int[numTypes];
		m_tTotalTypeBirdEsc = new int[numTypes];
		m_tTotalTypeBirdKilPum = new int[numTypes];
		Load();
	}

	private void OnDestroy()
	{
		Bird.EventBirdKilled -= EvBirdKilled;
		Bird.EventKilledPumpkid -= EvPumpkidKilled;
		Bird.EventReleasedPumpkid -= EvPumpkidSaved;
		Bird.EventBirdEscaped -= EvBirdEscaped;
		Bird.EventBirdKilledByArrow -= EvBirdKilledByArrow;
		BirdSkull.EventBirdSkullKilledByArrow -= EvBirdKilledByArrow;
		BirdKamikaze.EventBirdKamikazeKilledByArrow -= EvBirdKilledByArrow;
		BirdBlowup.EventBirdBlowupKilledByArrow -= EvBirdKilledByArrow;
		TheGame.EventObjectiveAchieved -= EvObjectiveAchieved;
		TheGame.EventEnableFuryMode -= EvEnableFuryMode;
		TheGame.EventGameOver -= EvGameOver;
		Bowman.EventShotArrows -= EvShotArrows;
		Arrow.EventArrowHitNothing -= EvArrowHitNothing;
		Arrow.EventArrowHitGround -= EvArrowHitGround;
		CoinsCustomEmitter.EventCoinsCollected -= EvCoinsCollected;
		IAPPage.EventExtraCoins -= EvExtraCoins;
		ShopCtrl.EventItemBought -= EvItemBought;
		GameMenu.EventBtnPlayPressed -= EvPlayPressed;
		GameMenu.EventBtnNewGamePressed -= EvtBtnNewGamePressed;
		GameMenu.EventBtnMainMenuPressed -= EvBtnMainMenuPressed;
		GameMenu.EventBtnExitSummaryPressed -= EvBtnMainMenuPressed;
		IntroKids.EventSecretPressed -= EvSecretPressed;
		TheMoon.EventMoonDraged -= EvMoonDraged;
		TwitterWrapper.EventTwitterPostSucceeded -= EvTwitterPostSucceeded;
	}

	/// <summary>
	/// On pause the session timers are folded in and the stats saved, as in EvBtnMainMenuPressed;
	/// on resume nothing happens.
	/// </summary>
	private void OnApplicationPause(bool bPause)
	{
		if (bPause)
		{
			m_fTotalTimeInGameMode += m_fGameModeTimer;
			m_fGameModeTimer = 0f;
			m_fTotalTimeInFuryMode += m_fFuryModeTimer;
			m_fFuryModeTimer = 0f;
			Save();
		}
	}

	private void Update()
	{
		// Timers advance only while TheGame reports game mode. Fury time is counted only inside
		// that branch, so it never exceeds game time for the same frames.
		if (TheGame.singleton.m_bGameMode)
		{
			m_fGameModeTimer += Time.deltaTime;
			if (TheGame.singleton.IsFuryMode)
			{
				m_fFuryModeTimer += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// The per-type getters do no range check; an eType outside the array throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetTotalBirdsKilled(Bird.EBirdType eType)
	{
		return m_tTotalTypeBirdKilled[(int)eType];
	}

	public int GetTotalBirdsEscaped(Bird.EBirdType eType)
	{
		return m_tTotalTypeBirdEsc[(int)eType];
	}

	public int GetTotalBirdsKilledPumkin(Bird.EBirdType eType)
	{
		return m_tTotalTypeBirdKilPum[(int)eType];
	}

	private void EvBirdKilled(Bird coBird)
	{
		m_nTotalBirdsKilled++;
		// A kill during fury mode counts both as a kill and as a burn.
		if (TheGame.singleton.IsFuryMode)
		{
			m_nTotalBirdsBurned++;
		}
		m_tTotalTypeBirdKilled[(int)coBird._BirdType]++;
	}

	private void EvShotArrows(int nNumArrows)
	{
		m_nTotalArrowsShot += nNumArrows;
	}

	private void EvArrowHitNothing(Arrow coArrow)
	{
		// Only arrows flagged as coming from the bowman count as misses, keeping misses comparable
		// with the shot count from Bowman.EventShotArrows.
		if (coArrow.ArrowFromBowman)
		{
			m_nTotalArrowsMissed++;
		}
	}

	private void EvCoinsCollected(int nGold)
	{
		// Collected coins count double during fury mode; for example, a 5-gold pickup adds 10.
		if (TheGame.singleton.IsFuryMode)
		{
			nGold *= 2;
		}
		m_nTotalCoinsCollected += nGold;
	}

	private void EvPlayPressed()
	{
		m_nTotalPlayed++;
		// Attempts are counted only while the current objective index is below the last one: with
		// 5 objectives, indices 0–3 count and index 4 does not. The hardest-objective record is
		// updated here as well, so an unfinished objective can already hold it.
		if (SaveGame.ObjectiveCurrIndex < TheGame.singleton.Objectives.Length - 1)
		{
			m_nObjectiveAttempts++;
			if (m_nHardestObjectiveAttempts < m_nObjectiveAttempts)
			{
				m_nHardestObjectiveAttempts = m_nObjectiveAttempts;
				m_nHardestObjectiveIndex = SaveGame.ObjectiveCurrIndex;
			}
		}
	}

	/// <summary>
	/// Counts exactly as EvPlayPressed does, but also saves immediately; unlike the main-menu path
	/// it does not fold the session timers in first.
	/// </summary>
	private void EvtBtnNewGamePressed()
	{
		m_nTotalPlayed++;
		if (SaveGame.ObjectiveCurrIndex < TheGame.singleton.Objectives.Length - 1)
		{
			m_nObjectiveAttempts++;
			if (m_nHardestObjectiveAttempts < m_nObjectiveAttempts)
			{
				m_nHardestObjectiveAttempts = m_nObjectiveAttempts;
				m_nHardestObjectiveIndex = SaveGame.ObjectiveCurrIndex;
			}
		}
		Save();
	}

	private void EvPumpkidKilled(Bird coBird)
	{
		m_tTotalTypeBirdKilPum[(int)coBird._BirdType]++;
		m_nTotalPumpkidsLost++;
	}

	private void EvPumpkidSaved(Bird coBird)
	{
		m_nTotalPumpkidsSaved++;
		// Adds the height of the pumpkid the bird was carrying at release.
		m_fTotalPumpkidFallDistance += coBird.KidnapedPumpkid.PosHeight;
	}

	private void EvTweeted()
	{
		m_nTotalTweeted++;
	}

	private void EvEnableFuryMode(bool bEnabled)
	{
		if (bEnabled)
		{
			m_nTotalFuryStarted++;
		}
	}

	private void EvItemBought(string strName, int nCost)
	{
		m_nTotalSpentInStore += nCost;
	}

	private void EvExtraCoins(int nMoney)
	{
		m_nTotalBank += nMoney;
	}

	private void EvIPHONE_TwitterSucceededEvent()
	{
		m_nTotalBank += TheGame.singleton._TwitterMoney;
	}

	private void EvAndroid_TwitterSucceededEvent(object response)
	{
		m_nTotalBank += TheGame.singleton._TwitterMoney;
	}

	private void EvTwitterPostSucceeded()
	{
		// A successful post both adds TheGame's Twitter reward to the bank total and counts a
		// tweet.
		m_nTotalBank += TheGame.singleton._TwitterMoney;
		m_nTotalTweeted++;
	}

	private void EvBirdEscaped(Bird coBird)
	{
		m_tTotalTypeBirdEsc[(int)coBird._BirdType]++;
		m_nTotalBirdsEscaped++;
	}

	private void EvBirdKilledByArrow(Bird coBird, Arrow coArrow)
	{
		// A negative vertical velocity means the arrow was falling when it killed, which counts as
		// a fall kill.
		if (coArrow.CORigidbody.velocity.y < 0f)
		{
			m_nTotalArrFallKill++;
		}
		// Keeps the highest NumBirdsKilled seen on a single arrow. This runs on every kill, so a
		// multi-kill arrow's running count is checked after each bird.
		if (m_nArrMaxBirdKill < coArrow.NumBirdsKilled)
		{
			m_nArrMaxBirdKill = coArrow.NumBirdsKilled;
		}
	}

	private void EvBtnMainMenuPressed()
	{
		m_fTotalTimeInGameMode += m_fGameModeTimer;
		m_fGameModeTimer = 0f;
		m_fTotalTimeInFuryMode += m_fFuryModeTimer;
		m_fFuryModeTimer = 0f;
		Save();
	}

	private void EvObjectiveAchieved(string strName)
	{
		// Finalises the attempt count for the objective just completed, then resets the counter to
		// 0 for the next one.
		if (m_nHardestObjectiveAttempts < m_nObjectiveAttempts)
		{
			m_nHardestObjectiveAttempts = m_nObjectiveAttempts;
			m_nHardestObjectiveIndex = SaveGame.ObjectiveCurrIndex;
		}
		m_nObjectiveAttempts = 0;
	}

	private void EvSecretPressed()
	{
		m_nTotalSecretsPressed++;
	}

	private void EvMoonDraged()
	{
		m_nTotalSecretsPressed++;
	}

	private void EvArrowHitGround(Arrow coArrow)
	{
		// Keeps the longest BounceTime reported by any arrow hitting the ground.
		if (coArrow.BounceTime > m_fMaxBounceTime)
		{
			m_fMaxBounceTime = coArrow.BounceTime;
		}
	}

	private void EvGameOver()
	{
		// Only the latest game's score is kept, overwritten at each game over; it is persisted at
		// the next save, not here.
		m_nCurrentScore = TheGame.singleton.Score;
	}

	/// <summary>
	/// Writes every statistic under a fixed key, and the keys must match Load exactly; renaming one
	/// leaves the old saved value unread. Per-type arrays use the type index as a key suffix, for
	/// example "StatTotBTypKilled0".
	/// </summary>
	private void Save()
	{
		SecurePrefs.SetInt("TotalBirdKills", m_nTotalBirdsKilled);
		SecurePrefs.SetInt("StatTotBBurned", m_nTotalBirdsBurned);
		SecurePrefs.SetInt("StatTotAShot", m_nTotalArrowsShot);
		SecurePrefs.SetInt("StatTotAMissed", m_nTotalArrowsMissed);
		SecurePrefs.SetInt("StatTotCCollect", m_nTotalCoinsCollected);
		SecurePrefs.SetInt("StatTotPlayed", m_nTotalPlayed);
		SecurePrefs.SetInt("StatTotPumLost", m_nTotalPumpkidsLost);
		SecurePrefs.SetInt("StatTotPumSave", m_nTotalPumpkidsSaved);
		SecurePrefs.SetInt("StatTotTweet", m_nTotalTweeted);
		SecurePrefs.SetInt("StatTotFuryStart", m_nTotalFuryStarted);
		SecurePrefs.SetInt("StatTotSpentStore", m_nTotalSpentInStore);
		SecurePrefs.SetInt("StatTotBank", m_nTotalBank);
		SecurePrefs.SetInt("StatTotBEscape", m_nTotalBirdsEscaped);
		SecurePrefs.SetInt("StatTotArrFallKill", m_nTotalArrFallKill);
		SecurePrefs.SetInt("StatArrMaxBirdKill", m_nArrMaxBirdKill);
		SecurePrefs.SetInt("StatHObjIndex", m_nHardestObjectiveIndex);
		SecurePrefs.SetInt("StatHObjAttemps", m_nHardestObjectiveAttempts);
		SecurePrefs.SetInt("StatObjAttempts", m_nObjectiveAttempts);
		SecurePrefs.SetInt("StatTotSecrets", m_nTotalSecretsPressed);
		SecurePrefs.SetInt("StatCurrScore", m_nCurrentScore);
		for (int i = 0; i < m_tTotalTypeBirdKilled.Length; i++)
		{
			SecurePrefs.SetInt("StatTotBTypKilled" + i, m_tTotalTypeBirdKilled[i]);
			SecurePrefs.SetInt("StatTotBTypEsc" + i, m_tTotalTypeBirdEsc[i]);
			SecurePrefs.SetInt("StatTotBTypKilPum" + i, m_tTotalTypeBirdKilPum[i]);
		}
		SecurePrefs.SetFloat("StatTotPumFall", m_fTotalPumpkidFallDistance);
		SecurePrefs.SetFloat("StatTotGameTime", m_fTotalTimeInGameMode);
		SecurePrefs.SetFloat("StatTotFuryTime", m_fTotalTimeInFuryMode);
		SecurePrefs.SetFloat("StatMaxBounce", m_fMaxBounceTime);
	}

	/// <summary>
	/// Reads every statistic back with 0 as the default, so a first run starts from zero. The
	/// arrays must be allocated first; if the enum gains values, the new indices simply load 0.
	/// </summary>
	private void Load()
	{
		m_nTotalBirdsKilled = SecurePrefs.GetInt("TotalBirdKills", 0);
		m_nTotalBirdsBurned = SecurePrefs.GetInt("StatTotBBurned", 0);
		m_nTotalArrowsShot = SecurePrefs.GetInt("StatTotAShot", 0);
		m_nTotalArrowsMissed = SecurePrefs.GetInt("StatTotAMissed", 0);
		m_nTotalCoinsCollected = SecurePrefs.GetInt("StatTotCCollect", 0);
		m_nTotalPlayed = SecurePrefs.GetInt("StatTotPlayed", 0);
		m_nTotalPumpkidsLost = SecurePrefs.GetInt("StatTotPumLost", 0);
		m_nTotalPumpkidsSaved = SecurePrefs.GetInt("StatTotPumSave", 0);
		m_nTotalTweeted = SecurePrefs.GetInt("StatTotTweet", 0);
		m_nTotalFuryStarted = SecurePrefs.GetInt("StatTotFuryStart", 0);
		m_nTotalSpentInStore = SecurePrefs.GetInt("StatTotSpentStore", 0);
		m_nTotalBank = SecurePrefs.GetInt("StatTotBank", 0);
		m_nTotalBirdsEscaped = SecurePrefs.GetInt("StatTotBEscape", 0);
		m_nTotalArrFallKill = SecurePrefs.GetInt("StatTotArrFallKill", 0);
		m_nArrMaxBirdKill = SecurePrefs.GetInt("StatArrMaxBirdKill", 0);
		m_nHardestObjectiveIndex = SecurePrefs.GetInt("StatHObjIndex", 0);
		m_nHardestObjectiveAttempts = SecurePrefs.GetInt("StatHObjAttemps", 0);
		m_nObjectiveAttempts = SecurePrefs.GetInt("StatObjAttempts", 0);
		m_nTotalSecretsPressed = SecurePrefs.GetInt("StatTotSecrets", 0);
		m_nCurrentScore = SecurePrefs.GetInt("StatCurrScore", 0);
		for (int i = 0; i < m_tTotalTypeBirdKilled.Length; i++)
		{
			m_tTotalTypeBirdKilled[i] = SecurePrefs.GetInt("StatTotBTypKilled" + i, 0);
			m_tTotalTypeBirdEsc[i] = SecurePrefs.GetInt("StatTotBTypEsc" + i, 0);
			m_tTotalTypeBirdKilPum[i] = SecurePrefs.GetInt("StatTotBTypKilPum" + i, 0);
		}
		m_fTotalPumpkidFallDistance = SecurePrefs.GetFloat("StatTotPumFall", 0f);
		m_fTotalTimeInGameMode = SecurePrefs.GetFloat("StatTotGameTime", 0f);
		m_fTotalTimeInFuryMode = SecurePrefs.GetFloat("StatTotFuryTime", 0f);
		m_fMaxBounceTime = SecurePrefs.GetFloat("StatMaxBounce", 0f);
	}
}
