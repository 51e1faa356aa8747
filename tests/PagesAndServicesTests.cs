using UnityEngine;
using System.Collections.Generic;
using Xunit;
using static TemplateValsanix.PlayerPrefsWrapper;

// The pages of the main menu, language, sound, the outside services, saved data, secrets.
public class PagesAndServicesTests
{
	/// <summary>
	/// Find gives null when the object is not on screen, and this then throws.
	/// </summary>
	static string Text(string strName) { return Game.Find(strName).GetComponent<TextMesh>().text; }

	static StatisticsPage Statistics { get { return (StatisticsPage)GameMenu.singleton._StatisticsPage; } }

	/// <summary>
	/// Two seconds let the page transition finish before the next lookup.
	/// </summary>
	static void OpenPage(string strButton)
	{
		Game.Tap(strButton);
		Game.Run(2f);
	}

	// a shot that kills a bird, then the pumpkids are gone: the round ends and its summary shows
	static void ShootABirdAndEndTheRound()
	{
		// The drag fires the first arrow, and BirdInFrontOf puts a bird in its path; setting
		// LifesLeft to 0 then ends the round, and 4 s lets the summary appear.
		Game.Drag(300, 200, 200, 100);
		Game.BirdInFrontOf(Arrow.GetActiveArrow(0));
		Game.Run(0.2f);
		TheGame.singleton.LifesLeft = 0;
		Game.Run(4f);
	}

	static ShopCtrl ShopItemShown(string strVariable)
	{
		// The first ShopCtrl with that variable name, or null when the shop is not built or has no
		// such item.
		foreach (ShopCtrl co in UnityEngine.Object.FindObjectsOfType(typeof(ShopCtrl)))
			if (co.NazwaZmiennej == strVariable)
				return co;
		return null;
	}

	[Fact]
	public void StatisticsPageShowsTheLifetimeStatisticsKeptAcrossARestart()
	{
		Game.Start();
		Game.Play();
		ShootABirdAndEndTheRound();
		Game.Tap("ExitSummary");
		Game.Run(4f);
		Game.Start(true);
		OpenPage("GO_TO_STATISTICS");
		// birds killed, arrows shot, missed, accuracy, ..., plays
		string[] vMain = Statistics._MainStats.text.Split('\n');
		// One arrow that killed one bird gives 1 kill, 1 shot, 0 missed and 100 % accuracy; the
		// range [..4] takes the first four lines.
		Assert.Equal(new[] { "1", "1", "0", "100 %" }, vMain[..4]);
		Assert.Equal("1", vMain[7]);
		Assert.Equal(SaveGame.HighScore.ToString(), Statistics._ScoreStats.text.Split('\n')[0]);
	}

	[Fact]
	public void CreditsPageOpensAndCloses()
	{
		Game.Start();
		// Taken before the page opens, so the same root is checked both open and closed.
		GameObject goRoot = GameMenu.singleton._CreditsPage._MenuRoot;
		OpenPage("Credits");
		Assert.True(goRoot.activeInHierarchy);
		Assert.Equal(LocalizationManager.singleton.GetText("STZ_M_028"), Text("CreditsText"));
		Assert.False(Game.IsButtonShown("Play"));
		OpenPage("CreditsExit");
		Assert.False(goRoot.activeInHierarchy);
		Assert.True(Game.IsButtonShown("Play"));
	}

	[Fact]
	public void AChosenLanguageChangesEveryLocalizedTextAndIsKeptAcrossRestarts()
	{
		Game.Start();
		OpenPage("SWITCH_LANGUAGE");
		Game.Tap("Lang_POLISH");
		Game.Tap("BACK_FROM_SWITCH_LANGUAGE");
		// The restart shows that the language was saved.
		Game.Start(true);
		Assert.Equal(LocalizationManager.ELanguageID.POLISH, LocalizationManager.singleton.SelectedLanguage);
		Assert.Equal("GRAJ", Text("Play"));
		foreach (LocalizationTextMesh coText in UnityEngine.Object.FindObjectsOfType(typeof(LocalizationTextMesh)))
			if (!(coText is LocalizationTextMeshFont) && coText._TextID != "" && coText.gameObject.activeInHierarchy)
				Assert.Equal(LocalizationManager.singleton.GetText(LocalizationManager.ELanguageID.POLISH, coText._TextID), coText._TextMesh.text);
	}

	[Fact]
	public void SoundButtonSwitchesMusicAmbientAndMuteInTurnWithItsIconAndKeepsItAcrossRestarts()
	{
		Game.Start();
		MusicManager coMusic = MusicManager.singleton;
		SwitchSound coIcon = Game.Find("SWITCH_SOUND").GetComponent<SwitchSound>();
		Assert.True(coIcon._MusicON.activeSelf);

		// The button cycles music, ambient, mute and back to music; 3 s lets the clip change.
		Game.Tap("SWITCH_SOUND");
		Game.Run(3f);
		Assert.True(coIcon._AmbientON.activeSelf && !coIcon._MusicON.activeSelf);
		Assert.Equal(coMusic._MainMenuAmbient, coMusic.audio.clip);
		Assert.True(coMusic.audio.isPlaying);

		Game.Tap("SWITCH_SOUND");
		Assert.True(coIcon._Mute.activeSelf && !coIcon._AmbientON.activeSelf);
		Assert.Equal(0f, AudioListener.volume);

		Game.Tap("SWITCH_SOUND");
		Game.Run(3f);
		Assert.True(coIcon._MusicON.activeSelf && !coIcon._Mute.activeSelf);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(coMusic._MainMenuSong, coMusic.audio.clip);

		// A fourth tap leaves ambient on, and the restart must bring the ambient icon and clip
		// back.
		Game.Tap("SWITCH_SOUND");
		Game.Start(true);
		Game.Run(2f);
		Assert.True(Game.Find("SWITCH_SOUND").GetComponent<SwitchSound>()._AmbientON.activeSelf);
		Assert.Equal(MusicManager.singleton._MainMenuAmbient, MusicManager.singleton.audio.clip);
	}

	[Fact]
	public void TweetingANewHighScoreGivesCoinsOnceAlsoFromTheMenuAndWithoutInternetAnAlertSaysSo()
	{
		Game.Start();
		Game.Play();
		ShootABirdAndEndTheRound();
		Game.Run(6f);							// the summary counts up, then offers the tweet
		int nCoins = SaveGame.Coins, nTweets = StatisticsManager.singleton.TotalTweeted;
		Assert.True(Game.IsButtonShown("Twitter_Summary"));
		// Offline, the tweet shows the no-connection alert instead of tweeting, and nothing is
		// paid.
		EngineHost.InternetReachable = false;
		Game.Tap("Twitter_Summary");
		Assert.Equal(LocalizationManager.singleton.GetText("STZ_SYS_001"), EtceteraAndroid.alertTitle);
		Assert.Equal(LocalizationManager.singleton.GetText("STZ_SYS_002"), EtceteraAndroid.alertMessage);
		Assert.True(EtceteraAndroid.PressAlertButton(0));
		EngineHost.InternetReachable = true;
		Game.Tap("Twitter_Summary");
		Assert.Equal(string.Format(LocalizationManager.singleton.GetText("STZ_M_030"), SaveGame.HighScore), EtceteraAndroid.alertMessage);
		// Pressing the first button posts the tweet; the stub logs in and reports it sent at once,
		// so the reward is paid within a second.
		Assert.True(EtceteraAndroid.PressAlertButton(0));
		Game.Run(1f);
		Assert.Equal(nCoins + TheGame.singleton._TwitterMoney, SaveGame.Coins);
		Assert.Equal(nTweets + 1, StatisticsManager.singleton.TotalTweeted);
		Assert.False(Game.IsButtonShown("Twitter_Summary"));

		// the next round beats no high score: no tweet is offered
		Game.Tap("NewGame");
		Game.Run(2f);
		TheGame.singleton.LifesLeft = 0;
		Game.Run(4f);
		Assert.False(Game.IsButtonShown("Twitter_Summary"));

		// the main menu's Twitter pays once per high score too, also after a restart
		Game.Start(true);
		Game.Tap("Twitter");
		// No alert opens, since this high score was already tweeted.
		Assert.Null(EtceteraAndroid.alertButtons);
	}

	[Fact]
	public void ScoreSignsInSendsTheScoresCachedBeforeARestartShowsTheLeaderboardsAndTheSummaryShowsTheFriendToBeatAndTheRank()
	{
		Game.Start();
		// Signed out, the first round's scores cannot be sent and stay cached until the next
		// sign-in.
		TGameCenterWrapper.SignOut();			// the sign-in is kept across starts
		Game.Play();
		ShootABirdAndEndTheRound();				// signed out: the scores are cached, and saved when the app pauses
		TGameCenterWrapper.singleton.AwardAchievement("Achievement");	// a completed achievement is saved too
		EngineHost.SendPause(true);
		Game.Start(true);
		List<string> vSent = new List<string>();
		System.Action<string> evSent = vSent.Add;
		GPGManager.submitScoreSucceededEvent += evSent;
		// Cleared first, so the empty string afterwards proves that showLeaderboards ran.
		PlayGameServices.shownLeaderboard = null;
		Game.Tap("Score");
		GPGManager.submitScoreSucceededEvent -= evSent;
		Assert.True(TGameCenterWrapper.IsGameCenterReady());
		Assert.Equal("", PlayGameServices.shownLeaderboard);
		Assert.Contains("LEADERBOARD_ID_SCORES", vSent);

		Game.Play();
		ShootABirdAndEndTheRound();
		EngineHost.SendPause(true);				// back to the game: the summary asks for the scores again
		// Pausing and resuming makes the summary ask for the scores again, and the asserts below
		// read the answer.
		EngineHost.SendPause(false);
		Assert.Equal(1, GetIntSecure("NumCompletedAchievements", 0));	// restored at the restart, saved again
		Game.Run(1f);
		string[] vFriend = Text("FriendsHiScore").Split(' ');
		// The stub's leaderboard holds only the local player, at rank 1, so the friend to beat is
		// the player's own alias and best score.
		Assert.Equal(TGameCenterWrapper.GetPlayerAlias(), vFriend[0]);
		Assert.True(int.Parse(vFriend[1]) >= SaveGame.HighScore);
		Assert.Equal("1", Text("GlobalRank"));
	}

	[Fact]
	public void AnInterstitialShowsAtTheStartOfARoundOnlyWhenTheObjectiveAllows()
	{
		int nShown = AdMobAndroid.interstitialsShown;
		Game.Start();
		Assert.Equal(nShown, AdMobAndroid.interstitialsShown);
		// An objective whose multiplier allows the interstitial, set before a restart that reads
		// it.
		SaveGame.ObjectiveCurrIndex = 6;		// an objective with a score multiplier of 3
		Game.Start(true);
		Assert.Equal(nShown + 1, AdMobAndroid.interstitialsShown);
		EngineHost.SendPause(false);			// the ad is closed
		// Waits out the refresh time, so the next round start may show another ad.
		Game.Run(IDAdsManager.instance.interstitialAdRefreshTime);
		Game.Tap("Play");
		Assert.Equal(nShown + 2, AdMobAndroid.interstitialsShown);
	}

	[Fact]
	public void APaidPurchaseAddsTheCoinsCountsThemAndTurnsTheAdsOff()
	{
		Game.Start();
		OpenPage("IAPs");
		// Must precede the tap: the stub reads the flag at the purchase and clears it.
		GoogleIAB.AnswerNextPurchasePaid();
		Game.Tap("Pack1000");
		Assert.Equal(1000, SaveGame.Coins);
		Assert.True(SaveGame.BoughtCoins);
		Assert.Equal(1000, StatisticsManager.singleton.TotalBank);

		int nShown = AdMobAndroid.interstitialsShown;
		SaveGame.ObjectiveCurrIndex = 6;
		Game.Run(IDAdsManager.instance.interstitialAdRefreshTime);
		OpenPage("ExitIAPs");
		Game.Tap("Play");
		// Bought coins turn the ads off, so no interstitial shows even with the same objective and
		// the refresh time waited.
		Assert.Equal(nShown, AdMobAndroid.interstitialsShown);
	}

	[Fact]
	public void PrefsAreEncryptedSurviveARestartAndCloudChangesRefreshTheObjectiveAndTheShop()
	{
		Game.Start();
		SaveGame.Coins = 77;
		OpenPage("Shop");
		// The cloud keys and values are stored encrypted, so both are passed through Encrypt.
		iCloudPrefsWrapper.SimulateChangeElsewhere(Encrypt("Objective"), Encrypt("5"));
		iCloudPrefsWrapper.SimulateChangeElsewhere(Encrypt("Shop_Arrows"), Encrypt("2"));
		Assert.Equal(5, TheGame.singleton.CurrentObjective);
		Assert.Equal(TheGame.singleton.Objectives[5].GetTextObjective(), TheGame.singleton._TextObjectiveToDo.text);
		Assert.Equal(2, Shop.singleton.GetShopValues("Shop_Arrows"));
		// The price label shows Ceny[2], the price at the level the cloud change set.
		Assert.Equal(Shop.singleton.Kategoria1[0].Ceny[2].ToString(), ShopItemShown("Shop_Arrows")._Cena.Text);

		Game.Start(true);
		// Coins set before the restart were saved; the cloud-set objective and shop level last as
		// well.
		Assert.Equal(77, SaveGame.Coins);
		Assert.Equal(5, TheGame.singleton.CurrentObjective);
		Assert.Equal(2, Shop.singleton.GetShopValues("Shop_Arrows"));
	}

	[Fact]
	public void TappingTheIntroKidsAndDraggingTheMoonCountInTheStatistics()
	{
		Game.Start();
		Game.Tap("IntroKids");
		Vector3 v = Game.ScreenPos(Game.Find("TheMoon"));
		// A drag of 100 by 50 pixels from the moon's screen position; together with the IntroKids
		// tap it makes two secrets.
		Game.Drag(v.x, v.y, v.x - 100f, v.y - 50f);
		Game.Run(0.2f);
		OpenPage("GO_TO_STATISTICS");
		Assert.Equal(2, StatisticsManager.singleton.TotalSecretsPressed);
		Assert.Equal("2", Statistics._OtherStats.text.Split('\n')[0]);
	}
}
