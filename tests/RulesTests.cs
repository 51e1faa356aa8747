/*
 * Checks the game's rules by calling its code directly after a Game.Start: encrypted prefs and
 * their fallback, shop prices and availability, objective completion, point multipliers,
 * statistics percentages, missing texts and a failed purchase. PlayObjective starts and plays a
 * round, then makes the first objective of a given type the current one. The tests then set
 * statistics and call UpdateObjectives or EvObjectiveDone themselves instead of playing the
 * objectives out.
 */
using System;
using UnityEngine;
using Xunit;
using static TemplateValsanix.PlayerPrefsWrapper;
using OT = sObjective.ObjectiveTypes;
using ST = TheGame.EStatType;

// The game's rules, through its own code: saved values, shop prices, objectives, points, statistics,
// missing texts and the unpaid purchase.
public class RulesTests
{
	// a round played with the first objective of that type as the current one
	static TheGame PlayObjective(OT eType, bool bKeepPrefs = false)
	{
		Game.Start(bKeepPrefs);
		Game.Play();
		TheGame coGame = TheGame.singleton;
		// FindIndex gives -1 when no objective has that type.
		coGame.CurrentObjective = Array.FindIndex(coGame.Objectives, co => co.ToDo == eType);
		return coGame;
	}

	[Fact]
	public void SecurePrefsStoresKeyAndValueEncryptedAndReadsThemBack()
	{
		Game.Start();
		SecurePrefs.SetInt("Coins", 42);
		// Nothing is stored under the plain key; the encrypted key holds the encrypted value,
		// which differs from the plain text.
		Assert.False(PlayerPrefs.HasKey("Coins"));
		Assert.Equal(Encrypt("42"), PlayerPrefs.GetString(Encrypt("Coins")));
		Assert.NotEqual("42", Encrypt("42"));
		Assert.Equal(42, SecurePrefs.GetInt("Coins", 0));
	}

	[Fact]
	public void SecurePrefsGivesTheDefaultForAnUnreadableValue()
	{
		Game.Start();
		// Both a string that isn't encrypted and an encrypted non-number fall back to the default.
		PlayerPrefs.SetString(Encrypt("Coins"), "garbled");
		Assert.Equal(7, SecurePrefs.GetInt("Coins", 7));
		PlayerPrefs.SetString(Encrypt("Coins"), Encrypt("many"));
		Assert.Equal(7, SecurePrefs.GetInt("Coins", 7));
	}

	[Fact]
	public void AShopItemBeyondItsLastLevelCostsItsLastPrice()
	{
		Game.Start();
		ShopItem coArrows = Shop.singleton.Kategoria1[0];
		// A level three past the last index of the price table.
		SecurePrefs.SetInt(coArrows.NazwaZmiennej, coArrows.Ceny.Length + 3);
		Assert.Equal(coArrows.Ceny[coArrows.Ceny.Length - 1], coArrows.getCena());
	}

	[Fact]
	public void AvailableShopItemsAreTheAffordableOnesNotAtTheirMaxLevel()
	{
		Game.Start();
		SaveGame.Coins = 1000;
		int nAvailable = Shop.singleton.CountAvailableItems();
		SecurePrefs.SetInt("Shop_Arrows", 4);		// at its max level; its last price (1000) is affordable
		Assert.Equal(nAvailable - 1, Shop.singleton.CountAvailableItems());
		SecurePrefs.SetInt("Shop_Pumpkins", 3);		// its next price (1200) is not
		Assert.Equal(nAvailable - 2, Shop.singleton.CountAvailableItems());
	}

	[Fact]
	public void ACountingObjectiveIsAchievedWhenItsCountIsReached()
	{
		TheGame coGame = PlayObjective(OT.BIRDS_IN_ROW);
		int nToDo = coGame.Objectives[coGame.CurrentObjective].HowManyToDo;
		// One below the count is not enough; reaching the count completes the objective.
		coGame.StatisticsSetValue(ST.BIRDS_IN_A_ROW, nToDo - 1);
		coGame.UpdateObjectives();
		Assert.False(coGame.ObjectiveDone);
		coGame.StatisticsSetValue(ST.BIRDS_IN_A_ROW, nToDo);
		coGame.UpdateObjectives();
		Assert.True(coGame.ObjectiveDone);
	}

	[Fact]
	public void AShopObjectiveNeedsTheUpgradesAndTwentyBirdsInARow()
	{
		TheGame coGame = PlayObjective(OT.SHOP_UPGRADES);
		Shop.singleton.EvItemBought("Shop_Arrows");
		Shop.singleton.EvItemBought("Shop_Pumpkins");
		coGame.StatisticsSetValue(ST.BIRDS_IN_A_ROW, 20);
		coGame.UpdateObjectives();
		Assert.False(coGame.ObjectiveDone);		// no luck upgrade
		Shop.singleton.EvItemBought("Shop_Luck");
		// Even with all three upgrades bought, nineteen birds in a row is one short.
		coGame.StatisticsSetValue(ST.BIRDS_IN_A_ROW, 19);
		coGame.UpdateObjectives();
		Assert.False(coGame.ObjectiveDone);
		coGame.StatisticsSetValue(ST.BIRDS_IN_A_ROW, 20);
		coGame.UpdateObjectives();
		Assert.True(coGame.ObjectiveDone);
	}

	[Fact]
	public void AnEventObjectiveIsDoneOnlyByItsOwnEventDuringPlay()
	{
		TheGame coGame = PlayObjective(OT.FURY_RAIN);
		// An event of another type is ignored, and so is the objective's own event while paused;
		// after Resume it counts at once, with no Run.
		coGame.EvObjectiveDone(OT.KILL_FROZEN);
		Assert.False(coGame.ObjectiveDone);
		Game.Tap("Pause");
		Game.Run(1f);
		coGame.EvObjectiveDone(OT.FURY_RAIN);
		Assert.False(coGame.ObjectiveDone);
		Game.Tap("Resume");
		coGame.EvObjectiveDone(OT.FURY_RAIN);
		Assert.True(coGame.ObjectiveDone);
	}

	[Fact]
	public void PointsAreMultipliedBySpeedUpAndByTheObjective()
	{
		Game.Start();
		// The slot key is Shop_Power plus the enum value plus one: an enum value of 3 gives
		// Shop_Power4.
		SecurePrefs.SetInt("Shop_Power" + ((int)PowerUpManager.EPowerupType.SPEED_UP + 1), 1);
		// Passing true keeps the prefs, so the power-up set above survives the start.
		TheGame coGame = PlayObjective(OT.KEBAB_X, true);
		int nObjective = coGame.GetCombo();
		Assert.Equal(2, nObjective);
		coGame.AddPoints(10);
		Assert.Equal(10 * nObjective, coGame.Score);
		Game.Tap("Slot4_SPEED_UP");
		coGame.AddPoints(10);
		// With a multiplier of 3, the score becomes (10 + 30) * 2 = 80.
		Assert.Equal((10 + 10 * PowerUpManager.singleton.SpeedUpPointsMultiplier) * nObjective, coGame.Score);
		Assert.Equal(coGame.Score.ToString(), GameMenu.singleton._TextScore.text);
	}

	[Fact]
	public void ShotAccuracyAndPercentShotAreZeroWithNothingCountedElseRoundedDownPercents()
	{
		Game.Start();
		Assert.Equal(0f, StatisticsManager.singleton.ShotAccuracy);
		Assert.Equal(0f, StatisticsManager.singleton.PercentShot);
		SecurePrefs.SetInt("StatTotAShot", 3);
		SecurePrefs.SetInt("StatTotAMissed", 1);
		SecurePrefs.SetInt("TotalBirdKills", 1);
		SecurePrefs.SetInt("StatTotBEscape", 2);
		// Restarts keeping these prefs, so the statistics are read from them.
		Game.Start(true);
		// 3 shots with 1 missed hit 2 of 3, which is 66.7 rounded down to 66. 1 kill against 2
		// escapes is 1 of 3, so 33.3 becomes 33.
		Assert.Equal(66f, StatisticsManager.singleton.ShotAccuracy);
		Assert.Equal(33f, StatisticsManager.singleton.PercentShot);
	}

	[Fact]
	public void AMissingTextIsEmptyInAnyLanguage()
	{
		Game.Start();
		// A missing key gives an empty string, not null.
		Assert.Equal("", LocalizationManager.singleton.GetText(LocalizationManager.ELanguageID.POLISH, "NO_SUCH_TEXT"));
	}

	[Fact]
	public void AnUnpaidPurchaseAddsNothingAndLeavesTheAdsOn()
	{
		Game.Start();
		Game.Tap("IAPs");
		Game.Run(2f);
		string strUnpaid = null;
		Action<string> evFailed = strError => strUnpaid = strError;
		GoogleIABManager.purchaseFailedEvent += evFailed;
		Game.Tap("Pack1000");
		// The handler is removed right after the tap, so the failure has to be reported during the
		// tap itself.
		GoogleIABManager.purchaseFailedEvent -= evFailed;
		Assert.NotNull(strUnpaid);
		// No coins, no bought-coins flag and nothing added to the bank total.
		Assert.Equal(0, SaveGame.Coins);
		Assert.False(SaveGame.BoughtCoins);
		Assert.Equal(0, StatisticsManager.singleton.TotalBank);
	}
}
