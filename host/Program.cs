/*
 * Runs the game with no screen, driven by a text script. It registers the scenes, loads the first
 * one and runs one frame, then turns each input line into simulated input or frames through
 * EngineHost and prints one line of what changed. The static fields hold the last snapshot of the
 * screen, which PrintChanges compares against and then replaces. Every command that ends in break
 * gets that diff line; show, quit, empty lines and unknown commands do not. Tap and Show locate
 * things through CameraFor and ShownTexts, so both only see what some enabled camera's view
 * contains.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The engine host's part: registers the scenes, loads "Loading", then reads typed commands, one a line,
// from standard input and prints what they changed on screen: wait S, tap NAME (an object's name or a
// shown text) or tap X Y (screen pixels), drag X1 Y1 X2 Y2, key K, pause, resume, alert N, net on|off (the
// device's network), cloud KEY VALUE (another device saved VALUE under KEY in the cloud copy), show, quit.
// Debug.Log goes to standard error (the engine does it).
static class Program
{
	/// <summary>
	/// The text each shown TextMesh had at the last diff, keyed by the component itself, so the
	/// same words on a different object count as new.
	/// </summary>
	static Dictionary<TextMesh, string> s_vShown = new Dictionary<TextMesh, string>();
	/// <summary>
	/// The scene, tutorial and alert lines from the last diff; appearances are matched by the whole
	/// string, closings by the first word.
	/// </summary>
	static List<string> s_vStates = new List<string>();
	/// <summary>
	/// The toast and address last reported; both start null, so the first non-null value is always
	/// printed once.
	/// </summary>
	static string s_strToast, s_strURL;

	static void Main()
	{
		Scenes.Register();
		EngineHost.LoadScene("Loading");
		// This first frame runs Start and Update, so the first diff, taken against an empty
		// baseline, lists every text then visible.
		EngineHost.Frame();
		PrintChanges();

		string strLine;
		while ((strLine = Console.ReadLine()) != null)
		{
			// The wait, drag, key, alert, net and cloud commands read their arguments by position,
			// so each needs them on the same line.
			string[] t = strLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (t.Length == 0) continue;
			switch (t[0])
			{
			case "wait": EngineHost.Run(F(t[1])); break;
			// The raw rest of the line is passed, not the split tokens, so names and texts that
			// contain spaces stay whole.
			case "tap": Tap(strLine.Trim().Substring(3).Trim()); break;
			case "drag": Drag(F(t[1]), F(t[2]), F(t[3]), F(t[4])); break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), t[1], true)); Frames(2); break;
			case "pause": EngineHost.SendPause(true); Frames(1); break;
			case "resume": EngineHost.SendPause(false); Frames(1); break;
			case "alert":
				if (!EtceteraAndroid.PressAlertButton(int.Parse(t[1]))) Console.WriteLine("no such alert button");
				Frames(1);
				break;
			// No frame runs here, so the diff that follows can only show what earlier frames left.
			case "net": EngineHost.InternetReachable = t[1] == "on"; break;
			case "cloud":
				iCloudPrefsWrapper.SimulateChangeElsewhere(TemplateValsanix.PlayerPrefsWrapper.Encrypt(t[1]), TemplateValsanix.PlayerPrefsWrapper.Encrypt(t[2]));
				Frames(1);
				break;
			// Skips PrintChanges, so a show neither prints a diff nor moves the baseline.
			case "show": Show(); continue;
			case "quit": return;
			default: Console.WriteLine("unknown command: " + t[0]); continue;
			}
			PrintChanges();
		}
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same in every locale; text that is not a number
	/// throws.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

	// the camera that shows a point: the one whose view holds it
	static Camera CameraFor(Vector3 vPos)
	{
		// Cameras are tried in FindObjectsOfType order and the first match wins; depth along the
		// view axis is not checked.
		foreach (Camera coCam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			Vector3 v = coCam.WorldToViewportPoint(vPos);
			if (coCam.enabled && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return coCam;
		}
		return null;
	}

	static bool Rendered(Component co)
	{
		// Only the object's pivot has to be in view, not its whole renderer box.
		return co.renderer != null && co.renderer.enabled && CameraFor(co.transform.position) != null;
	}

	static void Tap(string strName)
	{
		string[] t = strName.Split(' ');
		float x, y;
		// Two numbers mean screen pixels: "tap 640 400" goes straight to TapAt, while "tap Play"
		// searches by name and then by text.
		if (t.Length == 2 && float.TryParse(t[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(t[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			TapAt(x, y);
			return;
		}
		Transform coFound = null;
		foreach (Transform coT in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (coT.name != strName || CameraFor(coT.position) == null) continue;
			Button coBtn = coT.GetComponent<Button>();
			// The first on-screen object with the name is kept unless a later one carries a
			// visible Button, and then the last such one wins.
			if (coFound == null || (coBtn != null && coBtn.Visible)) coFound = coT;
		}
		if (coFound == null)
			foreach (TextMesh coText in ShownTexts())
				if (coText.text == strName) { coFound = coText.transform; break; }
		if (coFound == null) { Console.WriteLine("nothing named or reading " + strName + " on screen"); return; }

		// The tap lands on the pivot projected to pixels, not on the centre of the renderer's box.
		Vector3 vScreen = CameraFor(coFound.position).WorldToScreenPoint(coFound.position);
		TapAt(vScreen.x, vScreen.y);
	}

	static void TapAt(float x, float y)
	{
		// Held down for exactly one frame and released on the next, then four more frames let the
		// game react to the release.
		EngineHost.SetMouse(x, y, true);
		EngineHost.Frame();
		EngineHost.SetMouse(x, y, false);
		Frames(4);
	}

	static void Drag(float x1, float y1, float x2, float y2)
	{
		// The pointer moves in eight equal steps, one frame each; "drag 0 0 800 0" advances 100
		// pixels a frame before it is released at 800 0.
		const int STEPS = 8;
		EngineHost.SetMouse(x1, y1, true);
		EngineHost.Frame();
		for (int i = 1; i <= STEPS; i++)
		{
			EngineHost.SetMouse(x1 + (x2 - x1) * i / STEPS, y1 + (y2 - y1) * i / STEPS, true);
			EngineHost.Frame();
		}
		EngineHost.SetMouse(x2, y2, false);
		Frames(4);
	}

	static List<TextMesh> ShownTexts()
	{
		List<TextMesh> vTexts = new List<TextMesh>();
		foreach (TextMesh coText in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
		{
			// Empty texts are left out, so clearing a text shows up in the diff as a text gone.
			if (Rendered(coText) && !string.IsNullOrEmpty(coText.text)) vTexts.Add(coText);
		}
		return vTexts;
	}

	static string Screen(Vector3 vPos)
	{
		// A point no camera holds is projected through Camera.main, so its pixels can lie outside
		// the screen.
		Vector3 v = CameraFor(vPos) != null ? CameraFor(vPos).WorldToScreenPoint(vPos) : Camera.main.WorldToScreenPoint(vPos);
		return (int)v.x + " " + (int)v.y;
	}

	static string Line(string s) { return s.Replace("\n", " | "); }

	static void Show()
	{
		foreach (TextMesh coText in ShownTexts())
			Console.WriteLine("  " + coText.name + ": " + Line(coText.text));
		foreach (Button coBtn in UnityEngine.Object.FindObjectsOfType(typeof(Button)))
		{
			if (coBtn.Visible && CameraFor(coBtn.transform.position) != null)
			{
				string strIcons = "";
				// Icons are the button's direct children that are active and have a renderer.
				foreach (Transform coIcon in coBtn.transform)
					if (coIcon.gameObject.activeInHierarchy && coIcon.renderer != null) strIcons += " (" + coIcon.name + ")";
				Console.WriteLine("  [" + coBtn.name + "] button " + coBtn.ID + strIcons + " at " + Screen(coBtn.transform.position));
			}
		}
		for (int i = 0; i < Bird.GetNumActiveBirds(); i++)
		{
			Bird coBird = Bird.GetActiveBird(i);
			Console.WriteLine("  zombird " + coBird.name + " at " + Screen(coBird.Position) + (coBird.IsKidnaper ? " carrying a pumpkid" : ""));
		}
		if (PowerUpManager.singleton != null)
			foreach (PowerUpSlot coSlot in PowerUpManager.singleton._Slots)
				if (coSlot._Collider.gameObject.activeInHierarchy && coSlot._Collider.renderer.enabled)
					Console.WriteLine("  power-up " + coSlot._Collider.name + " x" + coSlot.Num + (coSlot._FadeInOutGlow.Visible ? " (glowing)" : "") + " at " + Screen(coSlot._Collider.transform.position));
		if (MusicManager.singleton != null)
		{
			AudioSource coMusic = MusicManager.singleton.audio;
			// Reported as silent when the source has stopped or the listener volume is zero,
			// whatever clip is set.
			Console.WriteLine("  music: " + (coMusic.isPlaying && AudioListener.volume > 0f ? coMusic.clip.name + " at volume " + coMusic.volume.ToString("0.00") : "silent"));
		}
		foreach (string strState in States()) Console.WriteLine("  " + strState);
	}

	// the tutorial page and the native alert on screen
	static List<string> States()
	{
		List<string> vStates = new List<string>();
		vStates.Add("scene " + Application.loadedLevelName);
		if (GameMenu.singleton != null && GameMenu.singleton.IsTutorialVisible && Tutorial.singleton.GetFrames() != null)
		{
			Renderer[] vPages = Tutorial.singleton.GetFrames().GetComponentsInChildren<Renderer>();
			// The last renderer in GetComponentsInChildren order is taken as the current page;
			// only active children are returned.
			if (vPages.Length > 0) vStates.Add("tutorial page " + vPages[vPages.Length - 1].name + " (tap anywhere)");
		}
		if (EtceteraAndroid.alertButtons != null)
			vStates.Add("alert: " + EtceteraAndroid.alertTitle + " - " + EtceteraAndroid.alertMessage + " [" + string.Join(" | ", EtceteraAndroid.alertButtons) + "]");
		return vStates;
	}

	// prints the texts that appeared or changed since the last command, the scene, tutorial page and native
	// alert when they change, and a toast or an opened web address
	static void PrintChanges()
	{
		Dictionary<TextMesh, string> vNow = new Dictionary<TextMesh, string>();
		List<string> vOut = new List<string>();
		foreach (TextMesh coText in ShownTexts())
		{
			vNow[coText] = coText.text;
			string strOld;
			if (!s_vShown.TryGetValue(coText, out strOld) || strOld != coText.text)
				vOut.Add(coText.name + ": " + Line(coText.text));
		}
		int nGone = 0;
		// Texts that vanished are only counted, not named.
		foreach (TextMesh coText in s_vShown.Keys) if (!vNow.ContainsKey(coText)) nGone++;
		s_vShown = vNow;

		List<string> vStates = States();
		foreach (string strState in vStates)
			if (!s_vStates.Contains(strState)) vOut.Add(strState);
		foreach (string strState in s_vStates)
		{
			// The kind is the first word before a space or colon. "alert: Title - Msg [OK]" gives
			// "alert", and it is reported closed when no current line starts with it. A scene line
			// is always present, so a new scene appears as a new "scene X" line and never as
			// closed.
			string strKind = strState.Split(' ', ':')[0];
			if (!vStates.Exists(x => x.StartsWith(strKind))) vOut.Add(strKind + " closed");
		}
		s_vStates = vStates;
		// The assignment inside the expression updates the baseline as the line is built; a toast
		// that returns to null prints "toast: " with nothing after it.
		if (EtceteraAndroid.lastToast != s_strToast) vOut.Add("toast: " + (s_strToast = EtceteraAndroid.lastToast));
		if (EngineHost.OpenedURL != s_strURL) vOut.Add("opened " + (s_strURL = EngineHost.OpenedURL));

		// For example "Title: Hello; scene Menu; 2 text(s) gone", or "(no change)" when nothing
		// differs.
		Console.WriteLine(vOut.Count == 0 && nGone == 0 ? "(no change)" :
			string.Join("; ", vOut) + (nGone > 0 ? (vOut.Count > 0 ? "; " : "") + nGone + " text(s) gone" : ""));
	}
}
