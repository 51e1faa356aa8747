using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the host does: the scenes the program builds, frames, taps and drags.
public static class Game
{
	// A fresh start: prefs in a new temporary folder (or the last one, to restart on the same saved data),
	// Random seeded, the loading scene loaded and run until the game scene's main menu shows.
	public static void Start(bool bKeepPrefs = false)
	{
		// Start(true) reuses the folder only when one was set before; with none set, even a kept
		// start gets a fresh folder.
		if (!bKeepPrefs || Environment.GetEnvironmentVariable("ZOMBIRDS_DATA") == null)
			Environment.SetEnvironmentVariable("ZOMBIRDS_DATA", Path.Combine(Path.GetTempPath(), "zombirds-tests", Guid.NewGuid().ToString("N")));
		EngineHost.Reset();
		// A fixed seed makes the waves come the same way in every run.
		UnityEngine.Random.seed = 7;
		Scenes.Register();
		EngineHost.LoadScene(Scenes.LOADING);
		// Three seconds must be enough to get from the loading scene to the game scene, or the
		// assert below fails.
		Run(3f);
		Assert.Equal(Scenes.GAME, Application.loadedLevelName);
	}

	// frames for that long; an exception or error the game logs in them fails the test
	public static void Run(float fSeconds)
	{
		EngineHost.Run(fSeconds);
		// The errors are joined so that an empty string means none was logged, and a failure lists
		// them all.
		Assert.Equal("", string.Join("\n", EngineHost.Errors));
	}

	// the camera that shows a point
	static Camera CameraFor(Vector3 vPos)
	{
		foreach (Camera coCam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			Vector3 v = coCam.WorldToViewportPoint(vPos);
			// A point shows when it falls between 0 and 1 on both viewport axes. Disabled cameras
			// are skipped, the first match wins, and null means no camera shows it.
			if (coCam.enabled && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return coCam;
		}
		return null;
	}

	public static Vector3 ScreenPos(Transform coT) { return CameraFor(coT.position).WorldToScreenPoint(coT.position); }

	// the object of that name on screen (a visible Button first)
	public static Transform Find(string strName)
	{
		Transform coFound = null;
		foreach (Transform coT in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (coT.name != strName || CameraFor(coT.position) == null) continue;
			Button coBtn = coT.GetComponent<Button>();
			// The first match is kept unless a later one has a visible Button; among several
			// visible Buttons the last one found wins.
			if (coFound == null || (coBtn != null && coBtn.Visible)) coFound = coT;
		}
		return coFound;
	}

	public static bool IsButtonShown(string strName)
	{
		Transform coT = Find(strName);
		return coT != null && coT.GetComponent<Button>() != null && coT.GetComponent<Button>().Visible;
	}

	public static void Tap(string strName)
	{
		Transform coT = Find(strName);
		Assert.True(coT != null, strName + " is not on screen");
		Vector3 v = ScreenPos(coT);
		TapAt(v.x, v.y);
	}

	public static void TapAt(float x, float y)
	{
		EngineHost.SetMouse(x, y, true);
		// The press is held for one frame so it registers, then released, and 0.2 s are run so the
		// release is handled and errors are checked.
		EngineHost.Frame();
		EngineHost.SetMouse(x, y, false);
		Run(0.2f);
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		EngineHost.SetMouse(x1, y1, true);
		EngineHost.Frame();
		// Eight steps, one frame each: 300,200 to 100,150 moves 25 px left and 6.25 px down per
		// step. No Run follows, so the caller checks errors.
		for (int i = 1; i <= 8; i++)
		{
			EngineHost.SetMouse(x1 + (x2 - x1) * i / 8f, y1 + (y2 - y1) * i / 8f, true);
			EngineHost.Frame();
		}
		EngineHost.SetMouse(x2, y2, false);
		EngineHost.Frame();
	}

	// Play from the main menu, through the first-time tutorial pages, into a round
	public static void Play()
	{
		Tap("Play");
		Run(4f);
		// At most five pages are tapped through; the loop stops once the tutorial is hidden.
		for (int i = 0; i < 5 && GameMenu.singleton.IsTutorialVisible; i++)
		{
			Tap("Tutorial");
			Run(0.5f);
		}
		Run(1f);
		Assert.True(TheGame.singleton.m_bGameMode);
	}

	// An active bird put right in an arrow's way: the next frames' triggers decide the hit
	public static Bird BirdInFrontOf(Arrow coArrow)
	{
		Bird coBird = null;
		for (int i = 0; i < 200 && Bird.GetNumActiveBirds() == 0; i++) EngineHost.Frame();
		coBird = Bird.GetActiveBird(0);
		// This is where the arrow will be two frames on at 30 frames a second, if it flies
		// straight.
		coBird.transform.position = coArrow.Position + coArrow.CORigidbody.velocity * (2f / 30f);
		return coBird;
	}
}
