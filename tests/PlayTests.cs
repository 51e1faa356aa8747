/*
 * Drives the game through the Game test host and checks four things: the start menu with rising
 * music volume, the camera slide and spawning after Play, a drag shot's arrow count, score and
 * returned arrow, and a first kill's delayed tutorial page around a kidnap and a pause. Each test
 * calls Game.Start before anything else, and the last one starts twice to check both cases in
 * turn.
 */
using UnityEngine;
using Xunit;

// The start, a round, a shot.
public class PlayTests
{
	[Fact]
	public void StartLoadsTheGameSceneShowsTheMenuAndFadesTheMusicIn()
	{
		Game.Start();
		Assert.True(Game.IsButtonShown("Play"));
		// Read before Game.Run, so a fade-in shows as a strictly higher volume two seconds later.
		float fVolume = MusicManager.singleton.audio.volume;
		Game.Run(2f);
		Assert.True(MusicManager.singleton.audio.volume > fVolume);
	}

	[Fact]
	public void PlaySlidesToTheGameThroughTheTutorialAndSpawnsBirdsWithTheObjectiveShown()
	{
		Game.Start();
		// Checked right after Play returns, with no Run, so the camera must already have moved
		// away from the menu's x.
		float fMenuX = Camera.main.transform.position.x;
		Game.Play();
		Assert.NotEqual(fMenuX, Camera.main.transform.position.x);
		Game.Run(5f);
		Assert.True(Bird.GetNumActiveBirds() > 0);
		Assert.Equal(TheGame.singleton.Objectives[0].GetTextObjective(), TheGame.singleton._TextObjectiveToDo.text);
	}

	[Fact]
	public void ADragShootsAnArrowThatKillsABirdForPointsAndGivesTheArrowBack()
	{
		Game.Start();
		Game.Play();
		int nArrows = TheGame.singleton.ArrowsNo;
		Game.Drag(300, 200, 200, 100);
		// The drag costs an arrow at once, and the counter label shows the new count.
		Assert.Equal(nArrows - 1, TheGame.singleton.ArrowsNo);
		Assert.Equal((nArrows - 1).ToString(), GameMenu.singleton._TextArrows.text);

		// Right after the first drag, the new arrow is the only active one, at index 0.
		Arrow coArrow = Arrow.GetActiveArrow(0);
		Bird coBird = Game.BirdInFrontOf(coArrow);
		Game.Run(0.2f);
		// Both factors are 1 for a first single kill outside fury, so the score is the bird's
		// points times the combo.
		Assert.Equal(coBird.Punkty * 1 * 1 * TheGame.singleton.GetCombo(), TheGame.singleton.Score);
		Assert.Equal(nArrows, TheGame.singleton.ArrowsNo);
	}

	// a first kill's page waits half a second: a kidnapper reaching the edge then, or a pause, must not freeze the game
	[Fact]
	public void AFirstKillsDelayedPageFreezesNeitherTheRoundOnAKidnapNorThePauseMenu()
	{
		Game.Start();
		Game.Play();
		Bird coKidnapper = RoundTests.Kidnapper();
		RoundTests.Shoot(RoundTests.Spawn(TheGame.singleton._Konteners[0]));
		// Moves the kidnapper to x 0, keeping its y and z, right after the kill that queues the
		// page.
		coKidnapper.transform.position = new Vector3(0f, coKidnapper.Position.y, coKidnapper.Position.z);
		Game.Run(1f);
		// Taps through at most five pages, one second apart, and stops once none shows, so a page
		// that never closes can't loop forever.
		for (int i = 0; i < 5 && GameMenu.singleton.IsTutorialVisible; i++)
		{
			Game.Tap("Tutorial");
			Game.Run(1f);
		}
		Assert.True(TheGame.singleton.m_bGameMode);
		// A time scale of 1 shows the game was not left frozen.
		Assert.Equal(1f, Time.timeScale);

		Game.Start();
		Game.Play();
		RoundTests.Shoot(RoundTests.Spawn(TheGame.singleton._Konteners[0]));
		Game.Tap("Pause");
		Game.Run(1f);
		Game.Tap("Resume");
		Game.Run(1f);
		Assert.True(TheGame.singleton.m_bGameMode);
		Assert.Equal(1f, Time.timeScale);
	}
}
