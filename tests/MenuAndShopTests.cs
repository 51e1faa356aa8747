/*
 * Each test starts a game, taps named objects on screen and runs frames for set times, then checks
 * the singletons (TheGame, Shop, PowerUpManager, SaveGame, MusicManager) and the saved values.
 * Saved state is seeded through the setup callback of RoundTests.StartPastTheTutorials, or by
 * setting SaveGame fields after Game.Start, before the menus that read it are opened. OpenShop has
 * to run before BuyInShop, because BuyInShop looks up the ShopCtrl objects among the scene's live
 * objects. Each tap is followed by a run long enough for the page change or the effect to finish
 * before the next lookup.
 */
using System;
using System.Collections.Generic;
using SecurePrefs = TemplateValsanix.PlayerPrefsWrapper.SecurePrefs;
using UnityEngine;
using Xunit;

// Objectives, the pause menu, the shop, the power-ups, the shotgun twin.
public class MenuAndShopTests
{
	// the shop's item of that name, scrolled into view (drags up the page) and tapped
	static ShopCtrl BuyInShop(string strItem)
	{
		// An item name that matches no ShopCtrl gives null here, and the loop below then throws on
		// coItem.BuyButton.
		ShopCtrl coItem = Array.Find(Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(ShopCtrl)), o => (ShopCtrl)o), c => c.NazwaZmiennej == strItem);
		Camera coCam = GameMenu.singleton.GuiCamera;
		// Unity's screen y grows upward, so the loop stops as soon as the buy button is 200 pixels
		// or more above the bottom edge; after 20 drags it taps wherever the button is.
		for (int i = 0; i < 20 && coCam.WorldToScreenPoint(coItem.BuyButton.transform.position).y < 200f; i++)
		{
			// A 160-pixel upward drag in the middle column, which moves the page contents up.
			Game.Drag(640, 300, 640, 460);
			Game.Run(2f);
		}
		Vector3 v = coCam.WorldToScreenPoint(coItem.BuyButton.transform.position);
		Game.TapAt(v.x, v.y);
		return coItem;
	}

	static void OpenShop()
	{
		Game.Tap("Shop");
		Game.Run(3f);
	}

	/// <summary>
	/// BgrndNum and MusicObjCompl at 4 put the player one objective away from the change, so
	/// completing objective 0 should switch the song to _Songs[1] and the background to index 1.
	/// </summary>
	[Fact]
	public void AnAchievedObjectiveIsToldAtTheRoundsEndTheNextComesWithTheNextRoundAndTheFifthChangesSongAndBackground()
	{
		// a player four objectives past the last change of the background and of the song
		RoundTests.StartPastTheTutorials(() => { PlayerPrefs.SetInt("BgrndNum", 4); SecurePrefs.SetInt("MusicObjCompl", 4); });
		Game.Play();
		TheGame coGame = TheGame.singleton;
		MusicManager coMusic = MusicManager.singleton;
		// Spawns and shoots one bird per kill that objective 0 asks for, so the objective is met
		// within the round.
		for (int i = 0; i < coGame.Objectives[0].HowManyToDo; i++)
			RoundTests.Shoot(RoundTests.Spawn(coGame._Konteners[0]));
		Game.Run(2.5f);	// the objectives are checked every second, the song fades out in one
		Assert.Equal(1, SaveGame.ObjectivStatus);
		Assert.Equal(coMusic._Songs[1], coMusic.audio.clip);

		// The objectives-done page only shows once the round is over, so the remaining arrows are
		// used up first.
		RoundTests.ShootAllArrows();
		Game.Run(2f);
		Assert.True(Game.IsButtonShown("ExitObjectivesDone"));
		Assert.Equal(coGame.Objectives[0].GetTextObjective(), GameMenu.singleton._TextObjectiveDone.text);
		Game.Tap("ExitObjectivesDone");
		Game.Run(2f);
		Game.Tap("ExitSummary");
		Game.Run(4f);
		// On this second Play the tutorial loop in Game.Play finds no tutorial and does nothing.
		Game.Play();
		Assert.Equal(1, coGame.CurrentObjective);
		Assert.Equal(coGame.Objectives[1].GetTextObjective(), coGame._TextObjectiveToDo.text);
		BackgroundLoader coBackgrounds = (BackgroundLoader)UnityEngine.Object.FindObjectOfType(typeof(BackgroundLoader));
		// The second objective brings background 1 and hides background 0.
		Assert.False(coBackgrounds._ResourceData[0]._Renderer.gameObject.activeSelf);
		Assert.True(coBackgrounds._ResourceData[1]._Renderer.gameObject.activeSelf);
	}

	[Fact]
	public void AKebabObjectiveIsNotMetBySingleKillsButByTwoBirdsOnOneArrow()
	{
		// a player at the fourth objective (KEBAB_X, 2)
		RoundTests.StartPastTheTutorials(() => SaveGame.ObjectiveCurrIndex = 3);
		Game.Play();
		TheGame coGame = TheGame.singleton;
		Assert.Equal(sObjective.ObjectiveTypes.KEBAB_X, coGame.Objectives[coGame.CurrentObjective].ToDo);
		// Two birds killed by separate arrows must leave ObjectivStatus at 0 for a kebab
		// objective.
		RoundTests.Shoot(RoundTests.Spawn(coGame._Konteners[0]));
		RoundTests.Shoot(RoundTests.Spawn(coGame._Konteners[0]));
		Game.Run(1.5f);
		Assert.Equal(0, SaveGame.ObjectivStatus);

		// A leftward drag fires a new arrow, which is the last in the active list.
		Game.Drag(300, 200, 100, 150);
		Arrow coArrow = Arrow.GetActiveArrow(Arrow.GetNumActiveArrows() - 1);
		for (int i = 1; i <= 2; i++)
			RoundTests.Spawn(coGame._Konteners[0]).transform.position = coArrow.Position + coArrow.CORigidbody.velocity * (2f * i / 30f);
		Game.Run(1.5f);
		Assert.Equal(2, coArrow.NumBirdsKilled);
		Assert.Equal(1, SaveGame.ObjectivStatus);
	}

	[Fact]
	public void PauseHoldsTheRoundHelpShowsItsPagesAndResumeGoesOn()
	{
		RoundTests.StartAndPlay();
		RoundTests.RunUntil(() => Bird.GetNumActiveBirds() > 0, 10f);
		Bird coBird = Bird.GetActiveBird(0);
		Game.Tap("Pause");
		Game.Run(1f);
		Assert.True(TheGame.singleton.PauseMode);
		// The bird's x is taken after the pause took hold, so any change after that means the
		// pause did not hold it.
		float fX = coBird.Position.x;
		Game.Run(1f);
		Assert.Equal(fX, coBird.Position.x);

		Game.Tap("PAUSE_MENU_HELP");
		Tutorial coTutorial = Tutorial.singleton;
		// One Tutorial tap per help illustration; each page must be active 0.6 s after the
		// previous tap.
		for (int i = 0; i < coTutorial._HelpIlustrations.Length; i++)
		{
			Game.Run(0.6f);
			Assert.True(coTutorial._HelpIlustrations[i].activeSelf);
			Game.Tap("Tutorial");
		}
		Game.Run(1f);
		Assert.False(GameMenu.singleton.IsTutorialVisible);
		// The bird has still not moved after the help closes, so the pause lasts through the help
		// pages.
		Assert.Equal(fX, coBird.Position.x);
		Game.Tap("Resume");
		Game.Run(1f);
		Assert.True(TheGame.singleton.m_bGameMode);
		Assert.NotEqual(fX, coBird.Position.x);
	}

	[Fact]
	public void NewGameFromThePauseStartsAFreshRoundAndMainMenuLeavesIt()
	{
		RoundTests.StartAndPlay();
		TheGame coGame = TheGame.singleton;
		// A gold bird is shot so that the round has collected coins before it is abandoned.
		RoundTests.Shoot(RoundTests.Spawn(coGame.GetWaveGoldBirds));
		Game.Run(1.5f);
		int nCoins = coGame.CollectedCoins;
		Game.Tap("Pause");
		Game.Run(1f);
		Game.Tap("NewGame");
		Game.Run(2f);
		Assert.True(coGame.m_bGameMode);
		Assert.Equal(0, coGame.Score);
		Assert.Equal(Shop.singleton.getArrowsNo(), coGame.ArrowsNo);
		// The coins collected in the abandoned round are what the save holds after New Game, while
		// score and arrows start over.
		Assert.Equal(nCoins, SaveGame.Coins);

		Game.Tap("Pause");
		Game.Run(1f);
		Game.Tap("MainMenu");
		Game.Run(4f);
		Assert.False(coGame.m_bGameMode);
		Assert.True(Game.IsButtonShown("Play"));
	}

	[Fact]
	public void BuyingAnUpgradeTakesItsPriceRaisesItsLevelUpdatesTheLabelsAndAppliesToTheNextRound()
	{
		Game.Start();
		SaveGame.Coins = 1000;	// the coins of many rounds
		OpenShop();
		ShopCtrl coItem = BuyInShop("Shop_Arrows");
		// At level 0, Shop_Arrows costs 100: 1000 - 100 = 900, and the price label then shows the
		// level-1 price of 250.
		Assert.Equal(900, SaveGame.Coins);
		Assert.Equal(1, Shop.singleton.GetShopValues("Shop_Arrows"));
		Assert.Equal("900", ((ShopPage)GameMenu.singleton._ShopPage).Coins.text);
		Assert.Equal("250", coItem._Cena.Text);
		Game.Tap("ExitShop");
		Game.Run(2f);
		Game.Play();
		// The next round starts with the arrow count of upgrade level 1.
		Assert.Equal(Shop.singleton.ArrowsUpgrades[1], TheGame.singleton.ArrowsNo);
	}

	[Fact]
	public void WithoutCoinsTheShopRefusesToSell()
	{
		Game.Start();
		OpenShop();
		BuyInShop("Shop_Arrows");
		// Fresh prefs hold 0 coins, so the refusal sound plays and neither the coins nor the level
		// change.
		Assert.True(Shop.singleton._SfxCantBuyUpgrade.isPlaying);	// the purchase was tried, and refused
		Assert.Equal(0, SaveGame.Coins);
		Assert.Equal(0, Shop.singleton.GetShopValues("Shop_Arrows"));
	}

	[Fact]
	public void ASkinScrolledToAndBoughtChangesThePumpkinTexture()
	{
		Game.Start();
		SaveGame.Coins = 1000;	// the coins of many rounds
		OpenShop();
		BuyInShop("Shop_character2");
		// The second character costs 500 of the 1000 coins and changes the texture of the head
		// renderer, Elementy[1].
		Assert.Equal(500, SaveGame.Coins);
		Renderer coHead = TheGame.singleton.PumpkinTextureControl.Elementy[1];
		Assert.Equal("pumpkinboy_01_parts", coHead.materials[0].mainTexture.name);
	}

	[Fact]
	public void ABoughtPowerUpFillsItsSlotAndFreezeGlowsInItsColourBlinksAndEnds()
	{
		RoundTests.StartPastTheTutorials();
		SaveGame.Coins = 1000;	// the coins of many rounds
		OpenShop();
		BuyInShop("Shop_Power2");
		Game.Tap("ExitShop");
		Game.Run(2f);
		// Shop_Power2 fills the slot at index 1, whose button is named Slot2_FREEZE.
		PowerUpSlot coSlot = PowerUpManager.singleton._Slots[1];
		Assert.Equal(1, coSlot.Num);
		Assert.True(coSlot.Visible);

		Game.Play();
		RoundTests.RunUntil(() => Bird.GetNumActiveBirds() > 0, 10f);
		Game.Tap("Slot2_FREEZE");
		Game.Run(1f);
		Assert.Equal(Bird.EState.FREEZE, Bird.GetActiveBird(0).State);
		PowerupFrameFadeInOut coFrame = Game.Find("PowerupFrame").GetComponent<PowerupFrameFadeInOut>();
		Assert.True(coFrame.Visible);
		Color c = coFrame._Renderer.material.GetColor("_TintColor");
		// The colours are compared as strings, so float differences below the printed precision do
		// not fail the test.
		Assert.Equal(new Color(0.3f, 0.7f, 1f).ToString(), new Color(c.r, c.g, c.b).ToString());
		Material coGlow = coSlot._FadeInOutGlow._Renderers[0].material;
		Assert.Equal(1f, coGlow.color.a);
		Game.Run(2.5f);
		HashSet<float> vAlphas = new HashSet<float>();
		// Ten frames late in the freeze must show only the fully visible and the fully hidden
		// alpha, which proves the glow blinks.
		for (int i = 0; i < 10; i++, EngineHost.Frame())
			vAlphas.Add(coGlow.color.a);
		Assert.Equal(new HashSet<float> { 0f, 1f }, vAlphas);
		Game.Run(2f);
		// About 5.5 s after the tap the freeze is over, its frame is hidden and the slot is empty
		// again.
		Assert.False(PowerUpManager.singleton.IsFreezeEnabled);
		Assert.False(coFrame.Visible);
		Assert.Equal(0, coSlot.Num);
	}

	[Fact]
	public void EachSlotStartsItsPowerUp()
	{
		// a player who bought one of each
		RoundTests.StartPastTheTutorials(() => { for (int i = 1; i <= 7; i++) SecurePrefs.SetInt("Shop_Power" + i, 1); });
		Game.Play();
		RoundTests.RunUntil(() => Bird.GetNumActiveBirds() > 0, 10f);
		PowerUpManager coPowerUps = PowerUpManager.singleton;
		foreach (PowerUpSlot coSlot in coPowerUps._Slots)
			Game.Tap(coSlot._Collider.name);
		Assert.True(coPowerUps.IsFreezeEnabled);
		Assert.True(TheGame.singleton.IsFuryMode);
		Assert.True(coPowerUps.IsSpeedUpEnabled);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(PowerDuck)));
		Assert.True(coPowerUps.IsUnlimitedArrowsEnabled);
		Assert.True(coPowerUps._TwinBrother.Visible);
		int nArrows = Arrow.GetNumActiveArrows();
		Game.Run(3f);
		// Within 3 s the arrow shower adds at least _NumArrows arrows to those already active.
		Assert.True(Arrow.GetNumActiveArrows() >= nArrows + coPowerUps._PowerUpDataArrowShower._NumArrows);
	}

	[Fact]
	public void KeyEBringsTheShotgunTwinThatShootsBirdsByItself()
	{
		RoundTests.StartAndPlay();
		RoundTests.RunUntil(() => Bird.GetNumActiveBirds() > 2, 20f);
		Transform coTwin = ((BowmanTwinShotgun)UnityEngine.Object.FindObjectOfType(typeof(BowmanTwinShotgun))).transform;
		float fX = coTwin.position.x;
		int nKilled = 0;
		Action<Bird> evKilled = b => nKilled++;
		Bird.EventBirdKilled += evKilled;
		EngineHost.PressKey(KeyCode.E);
		Game.Run(1f);
		// Within one second of the E key the twin has moved more than 10 units to the right.
		Assert.True(coTwin.position.x > fX + 10f);
		Game.Run(4f);
		// The handler is removed before the asserts, since Bird.EventBirdKilled is static and
		// would otherwise outlive this test.
		Bird.EventBirdKilled -= evKilled;
		Assert.True(nKilled > 0);
		// The twin's shots leave the player's arrow count at the shop's value.
		Assert.Equal(Shop.singleton.getArrowsNo(), TheGame.singleton.ArrowsNo);
	}
}
