// Stand-in for the Unity 4 engine (UnityEngine.dll): the object model (Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour) and the message loop. Its members are written from the game's calls
// (and the plain Unity 4 members its own new classes use); nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// The stand-in's own host-facing API (not part of Unity): scenes, frames, input, pause, prefabs.
	public static class EngineHost
	{
		public static bool InternetReachable = true;            // read by Application.internetReachability
		public static string OpenedURL;                         // the last address given to Application.OpenURL
		public static readonly List<string> Errors = new List<string>(); // Debug.LogError and logged exceptions

		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
		public static void LoadScene(string name) { Engine.Load(name, null); }
		public static void Frame() { Engine.Frame(); }
		public static void Run(float seconds) { for (int i = (int)Math.Round(seconds * 30f); i > 0; i--) Engine.Frame(); }
		public static void SetMouse(float x, float y, bool down) { Input.mouse = new Vector3(x, y, 0f); Input.held = down; }
		public static void PressKey(KeyCode key) { Input.pending.Add(key); }
		public static void SendPause(bool paused)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.comps.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Engine.Call(mb, "OnApplicationPause", paused);
		}
		// Destroys every object (DontDestroyOnLoad ones too) and sets time, input and the loaded prefs back.
		public static void Reset()
		{
			foreach (GameObject go in Engine.objects.ToArray()) if (go.transform.parent == null) Engine.Kill(go);
			Engine.objects.Clear(); Engine.doomed.Clear(); Engine.pendingLoad = null; Engine.pendingOp = null; Engine.inFrame = false; Physics.touching.Clear();
			Time.time = 0f; Time.realtime = 0f; Time.frameCount = 0; Time.timeScale = 1f;
			Input.held = Input.btn = Input.prev = false; Input.pending.Clear(); Input.keys.Clear();
			PlayerPrefs.d = null; InternetReachable = true; OpenedURL = null; Errors.Clear();
			Application.loadedLevelName = ""; AudioListener.volume = 1f;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
		}
		// Makes a GameObject built by a scene builder a prefab asset: out of the scene, never awoken or updated,
		// not found by Find; Instantiate gives copies (active when the prefab's activeSelf is true).
		public static GameObject Prefab(GameObject go)
		{
			Mark(go);
			go.transform.SetParent(null, false);
			return go;
		}
		static void Mark(GameObject go)
		{
			go.prefab = true; Engine.objects.Remove(go);
			foreach (Transform t in go.transform.kids) Mark(t.gameObject);
		}
	}

	static class Engine
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static bool loading, inFrame;
		internal static string pendingLoad;
		internal static AsyncOperation pendingOp;
		internal static int nextId;

		internal static void Load(string name, AsyncOperation op)
		{
			if (inFrame || op != null) { pendingLoad = name; pendingOp = op; return; }
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.keep) Kill(go);
			doomed.RemoveAll(d => d.Key.destroyed);
			Application.loadedLevelName = name;
			loading = true;
			try { build(); } finally { loading = false; }
			foreach (GameObject go in objects.ToArray()) Sync(go, false);
		}

		// Brings each component's Awake/OnEnable/OnDisable state in line with the object's activity.
		internal static void Sync(GameObject go, bool deep)
		{
			if (loading || go.prefab || go.destroyed) return;
			foreach (Component c in go.comps.ToArray())
			{
				bool act = go.activeInHierarchy;
				MonoBehaviour mb = c as MonoBehaviour;
				if (act && mb != null && !mb.awoken && !mb.destroyed) { mb.awoken = true; Call(mb, "Awake"); }
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed || go.destroyed) continue;
				act = go.activeInHierarchy;
				bool want = act && b.enabledField;
				if (want && !b.on) { b.on = true; if (mb != null) Call(mb, "OnEnable"); else b.Enabled(); }
				else if (!want && b.on) { b.on = false; if (mb != null) Call(mb, "OnDisable"); }
				if (!act && mb != null) mb.routines.Clear();
			}
			if (deep) foreach (Transform t in go.transform.kids.ToArray()) Sync(t.gameObject, true);
		}

		internal static void Frame()
		{
			inFrame = true;
			// Real time gains a fixed 1/30 s each frame, however long the frame took on the clock,
			// where Unity measures real time from the clock.
			Time.frameCount++; Time.time += Time.deltaTime; Time.realtime += 1f / 30f;
			Input.NextFrame();
			GameObject[] snap = objects.ToArray();
			foreach (GameObject go in snap)
				foreach (MonoBehaviour mb in Live(go))
					if (mb.on && !mb.started) { mb.started = true; Call(mb, "Start"); }
			// Only Update and LateUpdate are sent each frame; FixedUpdate and OnGUI, which Unity
			// also calls, never reach a script here.
			Pass(snap, "Update");
			foreach (GameObject go in snap)
				foreach (MonoBehaviour mb in Live(go))
				{
					foreach (MonoBehaviour.Invocation iv in mb.invokes.ToArray())
						if (iv.at <= Time.time + 1e-4f && mb.invokes.Contains(iv) && !mb.destroyed)
						{
							if (iv.rate > 0f) iv.at += iv.rate; else mb.invokes.Remove(iv);
							Call(mb, iv.name);
						}
					foreach (Coroutine co in mb.routines.ToArray()) if (!co.done && co.Ready()) co.Step();
					mb.routines.RemoveAll(co => co.done);
				}
			foreach (GameObject go in snap)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.comps.ToArray())
					{
						if (c is Animation a && a.on) a.Advance(Time.deltaTime);
						else if (c is ParticleEmitter p && p.enabled) p.Advance(Time.deltaTime);
						else if (c is Rigidbody r) r.Step(Time.deltaTime);
					}
			Physics.Triggers();
			Pass(snap, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (d.Value <= Time.time) { doomed.Remove(d); Kill(d.Key); }
			inFrame = false;
			if (pendingLoad != null)
			{
				string n = pendingLoad; AsyncOperation op = pendingOp; pendingLoad = null; pendingOp = null;
				Load(n, null);
				if (op != null) op.isDone = true;
			}
		}

		static void Pass(GameObject[] snap, string message)
		{
			foreach (GameObject go in snap)
				foreach (MonoBehaviour mb in Live(go))
					if (mb.on && mb.started) Call(mb, message);
		}

		static IEnumerable<MonoBehaviour> Live(GameObject go)
		{
			if (go.destroyed) yield break;
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && !go.destroyed) yield return mb;
		}

		internal static void Kill(Object o)
		{
			if (o is GameObject go)
			{
				if (go.dying || go.destroyed) return;
				go.dying = true;
				foreach (Component c in go.comps.ToArray()) Unhook(c);
				foreach (Transform t in go.transform.kids.ToArray()) Kill(t.gameObject);
				foreach (Component c in go.comps) c.destroyed = true;
				go.destroyed = true; objects.Remove(go);
				if (go.transform.par != null) go.transform.par.kids.Remove(go.transform);
			}
			else if (o is Component c)
			{
				if (c is Transform || c.destroyed) return;
				Unhook(c);
				c.destroyed = true; c.go.comps.Remove(c);
			}
			else if (!ReferenceEquals(o, null)) o.destroyed = true;
		}

		static void Unhook(Component c)
		{
			Behaviour b = c as Behaviour;
			MonoBehaviour mb = c as MonoBehaviour;
			if (b != null && b.on) { b.on = false; if (mb != null) Call(mb, "OnDisable"); }
			if (mb != null) { if (mb.awoken) Call(mb, "OnDestroy"); mb.routines.Clear(); mb.invokes.Clear(); }
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Method(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			return methods[(type, name)] = m;
		}

		// Calls a message on a MonoBehaviour by name (any visibility, base classes too); false when it has none.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new object[] { arg == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : arg };
			try
			{
				if (m.Invoke(mb, args) is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("Failed to call " + name + ": " + e.Message); }
			return true;
		}

		// Instantiate: copies the hierarchy and every component, remapping references inside it to the copies.
		internal static Object Clone(Object orig, Vector3? pos, Quaternion? rot)
		{
			if (orig is Material mat) return new Material(mat) { name = mat.name + "(Clone)" };
			GameObject src = orig as GameObject ?? (orig as Component)?.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.lp = pos ?? src.transform.position;
			root.transform.lr = rot ?? src.transform.rotation;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component sc && !(sc is Transform))
				{
					CopyFields(sc, kv.Value, map, 0);
					((Component)kv.Value).AfterCopy(sc);
				}
			Sync(root, true);
			return map[orig];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name);
			g.tag = s.tag; g.act = s.act;
			Transform t = g.transform;
			map[s] = g; map[s.transform] = t;
			t.lp = s.transform.lp; t.lr = s.transform.lr; t.ls = s.transform.ls;
			if (parent != null) { t.par = parent; parent.kids.Add(t); }
			foreach (Component c in s.comps)
				if (!(c is Transform) && !c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g; g.comps.Add(n); map[c] = n;
				}
			foreach (Transform k in s.transform.kids) CopyTree(k.gameObject, t, map);
			return g;
		}

		// The fields Unity serializes: every field of the engine's own types; public ones of the game's types
		// whose type Unity can serialize.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
					// Private fields of the game's types are never copied here, even ones marked
					// SerializeField, which Unity's Instantiate does copy.
					if (!engine && (!f.IsPublic || !Serializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Composite(t);
		}
		// The engine's own types and the game's [Serializable] classes and structs (not .NET's collections or delegates).
		static bool Composite(Type t)
		{
			return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false)
				&& !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			if (depth > 8) return null;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (t.Namespace == "UnityEngine" && t.IsValueType || !Composite(t)) return v;
			object c = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal int id = ++Engine.nextId;
		string m_name = "";
		public virtual string name { get { return m_name; } set { m_name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && this == null; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed || o is Component c && (c.go == null || c.go.destroyed); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!ReferenceEquals(obj, null)) Engine.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.comps) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool act = true, prefab, keep, dying;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			comps.Add(new Transform { go = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public bool activeSelf { get { return act; } }
		public bool activeInHierarchy { get { return !prefab && act && (transform.par == null || transform.par.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (act == value) return;
			act = value;
			Engine.Sync(this, true);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this; comps.Add(c);
			Engine.Sync(this, false);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return comps.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public Component GetComponentInChildren(Type type)
		{
			Component[] a = GetComponentsInChildren(type, false);
			return a.Length > 0 ? a[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		}
		static void Collect(GameObject g, Type type, bool inactive, List<Component> found)
		{
			if (!inactive && !g.activeInHierarchy) return;
			found.AddRange(g.GetComponents(type));
			foreach (Transform t in g.transform.kids) Collect(t.gameObject, type, inactive, found);
		}

		// By name to every MonoBehaviour of the object (or its children), any visibility, enabled or not.
		const SendMessageOptions Req = SendMessageOptions.RequireReceiver;
		public void SendMessage(string name, object value = null, SendMessageOptions options = Req) { Send(new[] { this }, name, value, options); }
		public void BroadcastMessage(string name, object value = null, SendMessageOptions options = Req)
		{
			List<GameObject> l = new List<GameObject>();
			Tree(this, l);
			Send(l, name, value, options);
		}
		public void BroadcastMessage(string name, SendMessageOptions options) { BroadcastMessage(name, null, options); }
		static void Tree(GameObject g, List<GameObject> l) { l.Add(g); foreach (Transform t in g.transform.kids) Tree(t.gameObject, l); }
		static void Send(IEnumerable<GameObject> targets, string name, object arg, SendMessageOptions options)
		{
			bool found = false;
			foreach (GameObject g in targets)
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) found |= Engine.Call(mb, name, arg);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal virtual void AfterCopy(Component source) { }

		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		const SendMessageOptions Req = SendMessageOptions.RequireReceiver;
		public void SendMessage(string name, object value = null, SendMessageOptions options = Req) { go.SendMessage(name, value, options); }
		public void SendMessage(string name, SendMessageOptions options) { go.SendMessage(name, null, options); }
		public void BroadcastMessage(string name, SendMessageOptions options) { go.BroadcastMessage(name, null, options); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool on;   // OnEnable called and OnDisable not yet
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField == value) return; enabledField = value; Engine.Sync(go, false); }
		}
		internal virtual void Enabled() { }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();
		[NonSerialized] internal List<Invocation> invokes = new List<Invocation>();
		internal class Invocation { public string name; public float at, rate; }

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { invokes.Add(new Invocation { name = methodName, at = Time.time + time }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { name = methodName, at = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.name == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { it = routine, owner = this };
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				co.done = true;
				return co;
			}
			routines.Add(co);
			co.Step();
			return co;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator it;
		internal MonoBehaviour owner;
		internal bool done;
		object wait;
		float until;
		int frame;

		internal bool Ready()
		{
			if (wait is WaitForSeconds) return Time.time + 1e-4f >= until;
			if (wait is Coroutine c) return c.done;
			if (wait is WWW w) return w.isDone;
			if (wait is AsyncOperation a) return a.isDone;
			return frame < Time.frameCount;
		}

		internal void Step()
		{
			frame = Time.frameCount;
			try
			{
				if (!it.MoveNext()) { done = true; return; }
			}
			catch (Exception e) { Debug.LogException(e); done = true; return; }
			wait = it.Current;
			if (wait is WaitForSeconds s) until = Time.time + s.seconds;
			else if (wait is IEnumerator e) wait = owner.StartCoroutine(e);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { set { lr = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (par != null) par.kids.Remove(this);
			par = p;
			if (p != null) p.kids.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				ls = p == null ? scale : Vector3.Scale(scale, Inv(p.lossyScale));
			}
			Engine.Sync(go, true);
		}
		public Transform root { get { return par == null ? this : par.root; } }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = part == ".." ? t.par : t?.kids.Find(k => k.go.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

		static Vector3 Inv(Vector3 s) { return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z); }
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return par == null ? q : par.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null) p = par.InverseTransformPoint(p);
			return Vector3.Scale(Inv(ls), Quaternion.Inverse(lr) * (p - lp));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
	}
}
