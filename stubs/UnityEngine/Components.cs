// Stand-in for the Unity 4 engine (UnityEngine.dll): assets (Material, Texture, Mesh, AudioClip...) and the
// components that show or play them (renderers, TextMesh, Animation, AudioSource, ParticleEmitter, Light,
// GUITexture, Camera) as plain state. Its members are written from the game's calls; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader named after it; Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		/// <summary>
		/// The shader argument is ignored, so the material keeps no shader, unlike Unity.
		/// </summary>
		public Material(Shader shader) { }
		public Material(Material source)
		{
			name = source.name;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		// Nothing reads texture offsets and scales back (nothing is drawn), so they are not kept.
		public Vector2 mainTextureOffset { set { } }
		public Color GetColor(string n) { Color c; return m_colors.TryGetValue(n, out c) ? c : Color.white; }
		public void SetColor(string n, Color c) { m_colors[n] = c; }
		public Texture GetTexture(string n) { Texture t; return m_textures.TryGetValue(n, out t) ? t : null; }
		public void SetTexture(string n, Texture t) { m_textures[n] = t; }
		public void SetTextureOffset(string n, Vector2 v) { }
		public void SetTextureScale(string n, Vector2 v) { }
	}

	public class Texture : Object
	{
		/// <summary>
		/// A texture reports this width unless it was built with a width or given a PNG, whereas
		/// Unity reports the image's real width.
		/// </summary>
		public int width = 64;
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		// Takes the width from a PNG header; other images keep the width.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			return true;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		/// <summary>
		/// A new mesh starts with a 1x1 box here, where Unity's starts empty. Assigning triangles
		/// never updates it and only RecalculateBounds does, whereas Unity recalculates bounds when
		/// triangles are assigned.
		/// </summary>
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) return;
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		public float length = 1f;   // a placeholder clip lasts 1 s unless set
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Material[] mats = new Material[0];
		internal bool own;   // the materials are this renderer's own copies

		void Own()
		{
			if (mats.Length == 0) mats = new[] { new Material((Shader)null) { name = "Default-Diffuse" } };
			if (!own) mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
			own = true;
		}
		internal override void AfterCopy(Component source) { if (own) mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m)); }

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; own = false; }
		}
		public Material material
		{
			get { Own(); return mats[0]; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; own = true; }
		}
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); own = false; } }
		public Material[] materials { get { Own(); return (Material[])mats.Clone(); } }

		// World box: a TextMesh sized from its text, else the mesh's bounds (a 1x1 quad when none), scaled.
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				TextMesh tm = GetComponent<TextMesh>();
				if (tm != null)
				{
					string[] lines = (tm.text ?? "").Split('\n');
					int longest = 0;
					foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
					float w = longest * tm.characterSize * s.x, h = lines.Length * tm.characterSize * tm.lineSpacing * s.y;
					int a = (int)tm.anchor;
					Vector3 c = transform.position + new Vector3((1 - a % 3) * w / 2f, (a / 3 - 1) * h / 2f, 0f);
					return new Bounds(c, new Vector3(w, h, 0f));
				}
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds mb = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
				return new Bounds(transform.TransformPoint(mb.center), Vector3.Scale(mb.size, s));
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		// Nothing reads the line back (nothing is drawn), so it is not kept.
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1f, lineSpacing = 1f;
		public TextAnchor anchor;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, time, weight = 1f;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length { get { return clip != null ? clip.length : 1f; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public float normalizedSpeed { set { speed = value * length; } }
	}

	// An Animation knows the clips the scene gives it; an unknown name gets a placeholder state of 1 s.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		internal List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null)
				{
					AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					states.Add(s = new AnimationState { name = name, clip = c, wrapMode = wrapMode != WrapMode.Default ? wrapMode : c.wrapMode });
				}
				return s;
			}
		}
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { return states.Exists(s => s.name == name && s.enabled); }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			foreach (AnimationState o in states)
				if (o != s && o.layer == s.layer) { o.enabled = false; o.time = 0f; }
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			// Always true, since an unknown name gets a new state; Unity returns false when it has
			// no such animation.
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public AnimationClip GetClip(string name) { AnimationState s = states.Find(x => x.name == name); return s != null ? s.clip : null; }
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			s.clip = clip; s.wrapMode = clip.wrapMode;
		}

		internal override void Enabled() { if (playAutomatically && clip != null) Play(); }
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if ((s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) && (s.time >= s.length || s.time < 0f)) { s.enabled = false; s.time = 0f; }
			}
		}
	}

	// Plays for its clip's length (forever when looping), in real time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool m_playing;
		[NonSerialized] float m_start, m_pausedAt = -1f;

		float Now { get { return Time.realtimeSinceStartup; } }
		public bool isPlaying
		{
			get { return m_playing && m_pausedAt < 0f && clip != null && (loop || Now - m_start < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); }
		}
		public float time
		{
			get { return !m_playing ? 0f : m_pausedAt >= 0f ? m_pausedAt : Now - m_start; }
		}
		public void Play()
		{
			if (clip == null) return;
			if (m_playing && m_pausedAt >= 0f) m_start = Now - m_pausedAt; else m_start = Now;
			m_playing = true; m_pausedAt = -1f;
		}
		/// <summary>
		/// The delay is ignored and playback starts at once; Unity first waits that many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_playing = false; m_pausedAt = -1f; }
		public void Pause() { if (m_playing && m_pausedAt < 0f) m_pausedAt = Now - m_start; }
		internal override void Enabled() { if (playOnAwake) Play(); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, size;
		public Color color;
	}

	// Counts the particles it emits; each lives for its energy in seconds.
	public class ParticleEmitter : Component
	{
		public bool enabled = true, emit = true, useWorldSpace = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		internal List<Particle> list = new List<Particle>();
		internal float carry;

		public Particle[] particles
		{
			set { list = new List<Particle>(value); list.RemoveAll(p => p.energy <= 0f); }
		}
		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				float e = Random.Range(minEnergy, maxEnergy);
				Vector3 v = worldVelocity + transform.TransformDirection(localVelocity) + Vector3.Scale(Random.insideUnitSphere, rndVelocity);
				Emit(useWorldSpace ? transform.position : Vector3.zero, v, Random.Range(minSize, maxSize), e, Color.white);
			}
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			list.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color });
		}
		internal void Advance(float dt)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				Particle p = list[i];
				p.energy -= dt; p.position += p.velocity * dt;
				if (p.energy <= 0f) list.RemoveAt(i); else list[i] = p;
			}
			if (!emit) return;
			carry += Random.Range(minEmission, maxEmission) * dt;
			int n = (int)carry;
			carry -= n;
			Emit(n);
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	// Looks down its own +z; orthographic (the game is 2D) unless told otherwise. The screen is 1280x800.
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return pixelRect.width / pixelRect.height; } }
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeight(l.z);
			return new Vector3(l.x / (2f * hh * aspect) + 0.5f, l.y / (2f * hh) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeight(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * hh * aspect, (v.y - 0.5f) * 2f * hh, v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}
}
