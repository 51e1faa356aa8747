using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The scenes Unity loaded, written as code: Register() gives them to the engine by name
// (the host and the tests call it, then load "Loading"). The makers below build the objects
// both scenes are made of; the art is not here, so textures and sounds are blank placeholders
// named after their paths.
public static class Scenes
{
	public const string LOADING = "Loading";
	public const string GAME = "Bird Game - Halloween";

	public static void Register()
	{
		// These names are the keys the engine loads scenes by. The game scene's name contains
		// spaces and a dash, so code that loads it should use GAME rather than retype it.
		EngineHost.RegisterScene(LOADING, SceneLoading.Build);
		EngineHost.RegisterScene(GAME, SceneBirdGame.Build);
	}

	// a named object under coParent at a local position
	public static GameObject Obj(string strName, Component coParent, float x, float y, float z = 0f)
	{
		GameObject go = new GameObject(strName);
		// With no parent the object sits at the scene root, and x, y, z are then world
		// coordinates.
		if (coParent != null)
			go.transform.parent = coParent.transform;
		// This is set after parenting because changing the parent keeps the world position. Set
		// before, the position would end up shifted by the parent's.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static Texture2D Tex(string strPath) { return (Texture2D)Resources.Load(strPath, typeof(Texture2D)); }

	public static Material Mat(string strTexture)
	{
		Material coMat = new Material(Shader.Find("Transparent/Diffuse"));
		coMat.name = strTexture;
		coMat.mainTexture = Tex(strTexture);
		return coMat;
	}

	// a drawn object, one material per texture (the object's name when none is given)
	public static MeshRenderer Quad(string strName, Component coParent, float x, float y, params string[] vTextures)
	{
		MeshRenderer coRenderer = Obj(strName, coParent, x, y).AddComponent<MeshRenderer>();
		// With no textures given, the object's name is also the texture path; e.g. Quad("Moon", p,
		// 0, 0) loads "Moon".
		coRenderer.sharedMaterials = Array.ConvertAll(vTextures.Length > 0 ? vTextures : new string[] { strName }, Mat);
		return coRenderer;
	}

	public static T Box<T>(GameObject go, float w, float h, bool bTrigger = false) where T : Collider
	{
		T coCollider = go.AddComponent<T>();
		// T must be BoxCollider or SphereCollider. Any other type leaves the sphere cast below
		// null.
		BoxCollider coBox = coCollider as BoxCollider;
		if (coBox != null)
			coBox.size = new Vector3(w, h, 2f);
		else
			(coCollider as SphereCollider).radius = w;
		coCollider.isTrigger = bTrigger;
		return coCollider;
	}

	public static AudioClip Clip(string strPath) { return (AudioClip)Resources.Load(strPath, typeof(AudioClip)); }

	// a sound on its own child object (or on go itself when strName is null)
	public static AudioSource Sfx(string strName, Component coParent)
	{
		// With a null name the sound goes on coParent's own object, and the clip path comes from
		// that object's name; e.g. an object "Shot" loads "Sfx/Shot".
		GameObject go = strName == null ? coParent.gameObject : Obj(strName, coParent, 0f, 0f);
		AudioSource coSource = go.AddComponent<AudioSource>();
		coSource.playOnAwake = false;
		coSource.clip = Clip("Sfx/" + (strName ?? go.name));
		return coSource;
	}

	// an Animation holding the named clips, the first one its default clip
	public static Animation Anim(GameObject go, params string[] vClips)
	{
		Animation coAnim = go.AddComponent<Animation>();
		coAnim.playAutomatically = false;
		foreach (string strClip in vClips)
		{
			AnimationClip coClip = new AnimationClip();
			coClip.name = strClip;
			coAnim.AddClip(coClip, strClip);
		}
		// vClips needs at least one name, or indexing the first one throws.
		coAnim.clip = coAnim.GetClip(vClips[0]);
		return coAnim;
	}

	// a one-shot particle emitter (code calls Emit or turns emit on)
	public static ParticleEmitter Emitter(string strName, Component coParent, float x, float y)
	{
		GameObject go = Obj(strName, coParent, x, y);
		ParticleEmitter coEmitter = go.AddComponent<ParticleEmitter>();
		coEmitter.emit = false;
		coEmitter.minEmission = 10f;
		coEmitter.maxEmission = 20f;
		// Every particle lives exactly one second; a bare Emit() gives 10 to 20 of them.
		coEmitter.minEnergy = coEmitter.maxEnergy = 1f;
		go.AddComponent<ParticleRenderer>().sharedMaterial = Mat("Particles/" + strName);
		return coEmitter;
	}

	public static Camera Cam(string strName, float x, float y, float z, float fSize)
	{
		Camera coCam = Obj(strName, null, x, y, z).AddComponent<Camera>();
		coCam.orthographic = true;
		coCam.orthographicSize = fSize;
		return coCam;
	}

	public static AnimationCurve Curve() { return AnimationCurve.EaseInOut(0f, 0f, 1f, 1f); }

	static Font s_COFont;
	static Material s_COFontMaterial;

	// a text; with a text ID it is a LocalizationTextMesh ("" for a LocalizationTextMeshFont, whose text code sets)
	public static TextMesh Text(string strName, Component coParent, float x, float y, string strTextID, float fSize = 1f, float fMaxWidth = 10f)
	{
		// Built on the first call and then shared by every text made here.
		if (s_COFont == null)
		{
			s_COFont = new Font();
			s_COFont.name = "Halloween Font";
			s_COFontMaterial = Mat("Fonts/halloween_font");
		}
		GameObject go = Obj(strName, coParent, x, y);
		TextMesh coText = go.AddComponent<TextMesh>();
		coText.font = s_COFont;
		coText.characterSize = fSize;
		coText.anchor = TextAnchor.MiddleCenter;
		go.AddComponent<MeshRenderer>().sharedMaterial = s_COFontMaterial;
		if (strTextID != null)
		{
			// A null ID adds no localization component, an empty ID adds the Font variant, and any
			// other ID adds the plain one.
			LocalizationTextMesh coLoc = strTextID.Length == 0 ? go.AddComponent<LocalizationTextMeshFont>() : go.AddComponent<LocalizationTextMesh>();
			coLoc._TextMesh = coText;
			coLoc._TextID = strTextID;
			coLoc._MaxCharacterSize = fSize;
			// The height limit grows with the size; e.g. fSize 0.5 gives at most 6 high by the
			// default 10 wide.
			coLoc._MaxSize = new Vector3(fMaxWidth, 12f * fSize, 0f);
		}
		return coText;
	}

	// a data table of Assets/Scenes (copied beside the game under Data/): its rows of
	// tab-separated cells, "\n" in a cell standing for a line break; short rows are filled with their
	// third cell (the localization table writes out ID, NOTES, ENGLISH and POLISH; the other languages
	// repeat English)
	public static List<List<string>> Table(string strFile, int nColumns)
	{
		List<List<string>> vRows = new List<List<string>>();
		foreach (string strLine in File.ReadAllLines(Path.Combine(Application.dataPath, "Scenes", strFile)))
		{
			// Only empty lines are skipped. Rows longer than nColumns are kept whole.
			if (strLine.Length == 0)
				continue;
			// The two characters backslash and n are replaced before splitting, so an escaped
			// break never ends a row.
			List<string> vRow = new List<string>(strLine.Replace("\\n", "\n").Split('\t'));
			while (vRow.Count < nColumns)
				vRow.Add(vRow[2]);
			vRows.Add(vRow);
		}
		return vRows;
	}
}
