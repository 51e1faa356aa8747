/*
 * Tests a round's coins, fury, pumpkids and summary, and provides helpers that other tests reuse.
 * The helpers start past the tutorials with fresh saved data, send a pooled bird flying, find a
 * kidnapper, put a bird in a new arrow's path and shoot until the arrows run out. RunUntil steps
 * the engine one frame at a time, counting 30 frames per simulated second, and fails the test when
 * a wait times out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SecurePrefs = TemplateValsanix.PlayerPrefsWrapper.SecurePrefs;
using UnityEngine;
using Xunit;

// Coins, fury, pumpkids, the summary (and the helpers MenuAndShopTests uses too).
public class RoundTests
{
	// a bird of that pool sent flying, as TheGame.SpawnBird does (one more when the waves use them all)
	internal static Bird Spawn(Kontener coPool)
	{
		Bird coBird = coPool.GetItem().GetComponent<Bird>();
		coBird.Activate();
		return coBird;
	}

	// a start for a player who has seen the tutorials (the first time each event, a first kill, the last arrow,
	// a kidnapped or lost pumpkid, pauses the round for a tap): their keys, and any other saved data the test
	// gives, written in a fresh prefs folder first
	internal static void StartPastTheTutorials(Action evSavedData = null)
	{
		EngineHost.Reset();
		// Each call points the data folder at a new unique directory under the temp path, so saved
		// data from earlier tests is never read back.
		Environment.SetEnvironmentVariable("ZOMBIRDS_DATA", Path.Combine(Path.GetTempPath(), "zombirds-tests", Guid.NewGuid().ToString("N")));
		// These are the tutorial keys with the values the tests treat as seen: one is a plain
		// prefs key and the rest go through SecurePrefs.
		PlayerPrefs.SetInt("Tut_FirstTime", 0);
		SecurePrefs.SetInt("Tut_BKBA", 3);
		foreach (string strKey in new string[] { "Tut_SLA", "Tut_LP", "Tut_KP" })
			SecurePrefs.SetInt(strKey, 0);
		// The caller's data is written after the tutorial keys and before Game.Start(true), which
		// keeps these prefs.
		if (evSavedData != null) evSavedData();
		Game.Start(true);
	}

	internal static void StartAndPlay()
	{
		StartPastTheTutorials();
		Game.Play();
	}

	internal static void RunUntil(Func<bool> bDone, float fMaxSeconds)
	{
		// 30 frames per second: a 60-second limit allows 1800 frames. The condition is checked
		// once more afterwards, so a timeout fails the test.
		for (int i = 0; i < fMaxSeconds * 30f && !bDone(); i++)
			EngineHost.Frame();
		Assert.True(bDone());
	}

	// the first bird of the waves that flies off with a pumpkid
	internal static Bird Kidnapper()
	{
		Bird coFound = null;
		RunUntil(() =>
		{
			// The closure keeps coFound across frames and stops at the first active kidnapper.
			for (int i = 0; i < Bird.GetNumActiveBirds() && coFound == null; i++)
				if (Bird.GetActiveBird(i).IsKidnaper) coFound = Bird.GetActiveBird(i);
			return coFound != null;
		}, 60f);
		return coFound;
	}

	// a low shot (under the flying birds) with the bird put in the new arrow's way
	internal static void Shoot(Bird coBird)
	{
		Game.Drag(300, 200, 100, 150);
		// The arrow just shot is taken to be the last active one.
		Arrow coArrow = Arrow.GetActiveArrow(Arrow.GetNumActiveArrows() - 1);
		// Puts the bird where the arrow will be two 30 fps frames later: a velocity of (15, 3, 0)
		// places it 1 unit right and 0.2 up.
		coBird.transform.position = coArrow.Position + coArrow.CORigidbody.velocity * (2f / 30f);
		Game.Run(0.2f);
	}

	// low shots until the round ends for want of arrows
	internal static void ShootAllArrows()
	{
		// Shoots while arrows remain or any is still flying, 0.4 seconds per shot, with at most 60
		// drags.
		for (int i = 0; i < 60 && (TheGame.singleton.ArrowsNo > 0 || Arrow.GetNumActiveFlyingArrows() > 0); i++)
		{
			Game.Drag(300, 200, 100, 150);
			Game.Run(0.4f);
		}
		// The extra tenth of a second lets the round's end register before game mode is checked.
		Game.Run(0.1f);
		Assert.False(TheGame.singleton.m_bGameMode);
	}

	[Fact]
	public void AGoldBirdsCoinsFlyToTheCounterAndAreBankedAtTheRoundsEnd()
	{
		StartAndPlay();
		int nBanked = SaveGame.Coins;
		Bird coGold = Spawn(TheGame.singleton.GetWaveGoldBirds);
		Shoot(coGold);
		// Coins are not counted at the kill; after 1.5 seconds they have reached the counter.
		Assert.Equal(0, TheGame.singleton.CollectedCoins);
		Game.Run(1.5f);
		Assert.Equal(coGold._Gold, TheGame.singleton.CollectedCoins);
		Assert.Equal(coGold._Gold.ToString(), GameMenu.singleton._TextCoins.text);
		ShootAllArrows();
		// The coins are banked into the saved total only once the round has ended.
		Assert.Equal(nBanked + coGold._Gold, SaveGame.Coins);
	}

	[Fact]
	public void EightQuickKillsStartFuryWithDoublePointsAndCoins()
	{
		StartAndPlay();
		TheGame coGame = TheGame.singleton;
		for (int i = 0; i < 8; i++)
			Shoot(Spawn(coGame._Konteners[0]));
		Assert.True(coGame.IsFuryMode);
		Assert.True(coGame.Fever[0].emit);
		RageBar coRage = RageBar.singleton;
		// Eight kills show the rope texture at index 8.
		Assert.Equal(coRage.RopeTextures[8], coRage.Rope.renderer.material.mainTexture);

		int nScore = coGame.Score;
		Bird coGold = Spawn(coGame.GetWaveGoldBirds);
		Shoot(coGold);
		// In fury, the points are multiplied by the birds in a row, by 2 and by the combo.
		Assert.Equal(nScore + coGold.Punkty * coGame.StatisticsBirdsInARow * 2 * coGame.GetCombo(), coGame.Score);
		Game.Run(1.5f);
		Assert.Equal(2 * coGold._Gold, coGame.CollectedCoins);
	}

	[Fact]
	public void FuryEndsWhenTheKillsStopAndAGapBeforeTheEighthKillStartsNone()
	{
		StartAndPlay();
		TheGame coGame = TheGame.singleton;
		for (int i = 0; i < 8; i++)
			Shoot(Spawn(coGame._Konteners[0]));
		Assert.True(coGame.IsFuryMode);
		// Waiting longer than FeverHitInterval without a kill ends fury.
		Game.Run(coGame.FeverHitInterval + 0.1f);
		Assert.False(coGame.IsFuryMode);
		Assert.False(coGame.Fever[0].emit);

		for (int i = 0; i < 7; i++)
			Shoot(Spawn(coGame._Konteners[0]));
		Game.Run(coGame.FeverHitInterval + 0.1f);
		Shoot(Spawn(coGame._Konteners[0]));
		Assert.False(coGame.IsFuryMode);
		// The gap resets the run, so the eighth kill starts nothing and FuryCounter still counts
		// only the first fury.
		Assert.Equal(1, coGame.FuryCounter);
	}

	[Fact]
	public void KillingAKidnapperFreesItsPumpkidThatFallsAndRollsHome()
	{
		StartAndPlay();
		int nLives = TheGame.singleton.LifesLeft;
		Bird coBird = Kidnapper();
		Pumpkid coKid = coBird.KidnapedPumpkid;
		// A carried pumpkid is parented to its bird; once freed it is not.
		Assert.Equal(coBird.transform, coKid.transform.parent);
		Shoot(coBird);
		Assert.Null(coBird.KidnapedPumpkid);
		Assert.NotEqual(coBird.transform, coKid.transform.parent);
		float fY = coKid.Position.y;
		Game.Run(0.5f);
		Assert.True(coKid.Position.y < fY);
		RunUntil(() => !coKid.gameObject.activeSelf, 20f);
		// The pumpkid deactivates past the right-bottom x without costing a life.
		Assert.True(coKid.Position.x > TheGame.singleton.RightBottomPos.x);
		Assert.Equal(nLives, TheGame.singleton.LifesLeft);
	}

	[Fact]
	public void AnEscapedKidnapperCostsALifeAndNoLivesLeftEndTheRound()
	{
		StartAndPlay();
		TheGame coGame = TheGame.singleton;
		int nLives = coGame.LifesLeft;
		Bird coBird = Kidnapper();
		Pumpkid coKid = coBird.KidnapedPumpkid;
		RunUntil(() => !coKid.gameObject.activeSelf, 20f);
		Assert.False(coBird.gameObject.activeSelf);
		Assert.Equal(nLives - 1, coGame.LifesLeft);
		// Waits up to 120 seconds for further escapes to use up every life and end the round.
		RunUntil(() => !coGame.m_bGameMode, 120f);
		Assert.Equal(0, coGame.LifesLeft);
		Game.Run(2f);
		Assert.True(Game.IsButtonShown("ExitSummary"));
	}

	[Fact]
	public void TheSummaryCountsUpTheRoundMarksAndSavesNewHighScoresSendsThemAndExitsToTheMenu()
	{
		StartPastTheTutorials();
		List<string> vSent = new List<string>();
		Action<string> evSent = vSent.Add;
		// Collects the ids of every leaderboard submitted. The GOOGLE_PLUS tap gives the sign-in
		// that the later SignOut undoes.
		GPGManager.submitScoreSucceededEvent += evSent;
		Game.Tap("GOOGLE_PLUS");
		Game.Play();
		TheGame coGame = TheGame.singleton;
		Shoot(Spawn(coGame.GetWaveGoldBirds));
		Game.Run(1.5f);
		ShootAllArrows();
		SummaryMenu coSummary = GameMenu.singleton._Summary;
		Assert.True(coSummary._OutOfArrows.IsVisible);

		// The summary starts at eight zeros and counts up, so the first changed value is still
		// below the final score.
		RunUntil(() => coSummary.Score.text != "00000000", 3f);
		Assert.True(int.Parse(coSummary.Score.text) < coGame.Score);
		Game.Run(10f);
		// Unsubscribed before the asserts, so a failed assertion can't leave the handler attached.
		GPGManager.submitScoreSucceededEvent -= evSent;
		Assert.Equal(coGame.Score.ToString("00000000"), coSummary.Score.text);
		Assert.Equal(coGame.CollectedCoins.ToString(), coSummary.Coins.text);
		Assert.Equal("1", coSummary.Birds.text);
		// A round with new high scores shows every sticker.
		Assert.All(coSummary.NewSticker, go => Assert.True(go.activeSelf));
		Assert.Equal(coGame.Score, SaveGame.HighScore);
		Assert.Equal(1, SaveGame.HighScoreBirds);
		Assert.Contains("LEADERBOARD_ID_SCORES", vSent);
		TGameCenterWrapper.SignOut();	// the service stand-in keeps its sign-in for the next tests

		Game.Tap("ExitSummary");
		Game.Run(4f);
		Assert.True(Game.IsButtonShown("Play"));
	}

	[Fact]
	public void ARoundWithNoNewHighScoreGetsNoNewSticker()
	{
		StartPastTheTutorials();
		Game.Play();
		ShootAllArrows();
		// Twelve seconds lets the summary finish counting before the stickers are checked.
		Game.Run(12f);
		Assert.All(GameMenu.singleton._Summary.NewSticker, go => Assert.False(go.activeSelf));
	}
}
