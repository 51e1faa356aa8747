// Stand-in for the Unity 4 engine (UnityEngine.dll): Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, WWW, attributes and enums. Its members are written from the game's calls; plain state, no network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// One frame is 1/30 s of real time; game time is scaled by timeScale.
	public static class Time
	{
		internal static float realtime;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; } = 0.02f;
		/// <summary>
		/// Fixed at timeScale/30 per frame, whereas Unity measures the real length of each frame.
		/// </summary>
		public static float deltaTime { get { return timeScale / 30f; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get { return realtime; } }
	}

	// Mouse button 0 from the host's SetMouse (one touch while it is down) and keys pressed for one frame.
	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool held, btn, prev;
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		internal static void NextFrame()
		{
			prev = btn; btn = held;
			keys = pending; pending = new HashSet<KeyCode>();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && btn; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && btn && !prev; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !btn && prev; }
		public static int touchCount { get { return btn ? 1 : 0; } }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 800, whereas Unity reports the real window or
		/// display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 800; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.Load(name, op); return op; }
		/// <summary>
		/// Only records the address for the host and opens nothing, whereas Unity hands it to the
		/// system browser.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.OpenedURL = url; }
		public static string persistentDataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("ZOMBIRDS_DATA");
				return !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZombirdsData");
			}
		}
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		/// <summary>
		/// Always English, whereas Unity reports the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;
		public static NetworkReachability internetReachability
		{
			get { return EngineHost.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		public static int targetFrameRate { get; set; } = -1;
	}

	// Reads a file:// address from disk at once; any other address fails (the stand-in never reaches the network).
	public class WWW
	{
		public string url, error;
		public byte[] bytes = new byte[0];
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : null;
			if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = path != null ? "Couldn't open file " + path : "Cannot connect to destination host";
		}
		public bool isDone { get { return true; } }
		public int size { get { return bytes.Length; } }
		/// <summary>
		/// Gives an empty clip named after the file and ignores the downloaded bytes, whereas Unity
		/// decodes them into audio.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream = false) { return new AudioClip { name = Path.GetFileName(url) }; }
	}

	// Writes to standard error.
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); EngineHost.Errors.Add("" + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); EngineHost.Errors.Add(exception.ToString()); }
	}

	// Kept in a plain text file under Application.persistentDataPath (one key a line: key, type, value),
	// written on every change and read once at first use.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> d;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> D
		{
			get
			{
				if (d != null) return d;
				d = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3) continue;
						string v = Unescape(f[2]);
						d[Unescape(f[0])] = f[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : f[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return d;
			}
		}
		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in D)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
				sb.Append(c);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { D[key] = value; Write(); }
		public static void SetFloat(string key, float value) { D[key] = value; Write(); }
		public static void SetString(string key, string value) { D[key] = value; Write(); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return D.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return D.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return D.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteKey(string key) { if (D.Remove(key)) Write(); }
		public static void DeleteAll() { D.Clear(); Write(); }
	}

	// The art is not here: Load gives a blank placeholder named after the path (a Texture2D unless asked otherwise).
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Texture2D)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
			// A GameObject or component type gives null here, whereas Unity's Load returns the
			// stored prefab.
			if (t.IsAbstract || !typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return null;
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			return o;
		}
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public static class Gizmos
	{
		public static Color color { set { } }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class iPhoneSettings
	{
		/// <summary>
		/// A fixed version string, whereas Unity reports the device's own system version.
		/// </summary>
		public static string systemVersion { get { return "4.0.4"; } }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
	}
	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum AnimationBlendMode { Blend }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextureFormat { ARGB32 = 5 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Polish = 27, Russian = 30, Spanish = 34 }
	// The keys the game reads.
	public enum KeyCode
	{
		Space = 32, Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		E = 101, K = 107, S = 115, Y = 121, KeypadMinus = 269, KeypadPlus
	}
}
