/*
 * Builds the scene from code in a single Build call: physics gravity and frame rate, the two
 * cameras and the GUI root, then the managers, the world and the GUI, in that order. BuildWorld
 * makes the game side and returns TheGame, which BuildGui needs, and stores the PowerUpManager in
 * s_COPowerUps for the HUD's power-up slots. BuildGui sets s_COSfxButton before any button is
 * made, and pages and the aim line keep s_COGuiCamera. Small helpers (Comp, Pool, BirdPrefab, Btn,
 * Group, Page, ShopItem, Item, Wave) put objects, components and prefabs together through Scenes
 * and EngineHost, while the static tables hold the objective and language data.
 */
using System;
using UnityEngine;
using EID = Button.EButtonID;
using PT = PowerUpManager.EPowerupType;
using OT = sObjective.ObjectiveTypes;
using BT = Bird.EBirdType;

// The scene "Bird Game - Halloween", as Unity's scene held it: the objects, components and fields the
// game's code uses, with the scene's data (objectives, waves, shop items and upgrades; the texts are
// Localization.tsv). The world is seen by the main camera (orthographic, 40 units high): the game at
// x 0 with the bowman on the left and the pumpkids' home on the right, the main menu at x 64. The GUI
// (menus, HUD, pages, tutorial) is seen by the GUI camera, around y 100.
public static class SceneBirdGame
{
	/// <summary>
	/// Every height near the ground (bowmen, fog, pumpkids, arrows, the power duck) is an offset
	/// from GROUND_Y, and the menu is MENU_X right of the game, the same value as
	/// TheGame.CameraOffsetMenu.
	/// </summary>
	const float MENU_X = 64f, GROUND_Y = -16f;

	// objective of each type: how many to do (the texts in Localization.tsv say the same), in the order of the
	// game with its score multiplier
	static readonly int[] HOW_MANY_TO_DO = { 15, 10, 2, 2, 3000, 10, 1, 1, 10, 3, 1, 15, 3, 1, 10, 5, 1, 4, 2, 5, 2, 3 };
	/// <summary>
	/// HOW_MANY_TO_DO is read by the objective type's enum value, SCORE_MULTIPLIER by the position
	/// in this array, so reordering OBJECTIVES moves the multipliers but not the counts. All three
	/// arrays hold 22 entries.
	/// </summary>
	static readonly OT[] OBJECTIVES = { OT.BIRDS_TOTAL, OT.BIRDS_IN_ROW, OT.SCORE, OT.KEBAB_X, OT.COINS, OT.ENTER_FURY,
		OT.UPGRADE_ARROWS, OT.FALLING_ARROW, OT.KEBABS_IN_ROW, OT.COLLECT_ARROWS, OT.TIME_IN_FURY, OT.SHOP_UPGRADES,
		OT.WAVE_NO_GOLD, OT.KILL_FROZEN, OT.USE_SPEED, OT.KILL_SPEED, OT.SHOP_CHARACTER, OT.FURY_RAIN, OT.FROZEN_SKULL,
		OT.SHOP_UPGRADES_4, OT.SHOP_CHARACTER_3, OT.SHOP_CHARACTER_ALL };
	/// <summary>
	/// Rises by one every three objectives up to the 18th, then by one each: 7, 8, 9, 10.
	/// </summary>
	static readonly int[] SCORE_MULTIPLIER = { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5, 5, 6, 6, 6, 7, 8, 9, 10 };

	/// <summary>
	/// Entry i labels the language with ELanguageID value i + 1; the language page lays them out
	/// three to a row.
	/// </summary>
	static readonly string[] LANGUAGES = { "English", "Polski", "Italiano", "Español", "Français", "Deutsch", "Русский",
		"日本語", "简体中文", "繁體中文", "한국어", "العربية" };

	/// <summary>
	/// Set during Build and read by later helpers: s_COGuiCamera first, s_COPowerUps in BuildWorld,
	/// s_COSfxButton at the start of BuildGui; Btn stores s_COSfxButton, so a button made before
	/// that point would get no sound.
	/// </summary>
	static Camera s_COGuiCamera;
	static AudioSource s_COSfxButton;
	static PowerUpManager s_COPowerUps;

	public static void Build()
	{
		Physics.gravity = new Vector3(0f, -40f, 0f);	// the project's settings the scene plays with
		// Bird speeds are per frame at 30 fps and are scaled by 30 * deltaTime.
		Application.targetFrameRate = 30;

		// The tag makes it Camera.main.
		Scenes.Cam("Main Camera", 0f, 0f, -50f, 20f).tag = "MainCamera";
		s_COGuiCamera = Scenes.Cam("GUICamera", 0f, 100f, -20f, 10f);
		// Depth 1 draws the GUI after any camera of lower depth.
		s_COGuiCamera.depth = 1f;
		// The GUI root sits at y 100 with the GUI camera.
		Transform coGui = Scenes.Obj("GUI", null, 0f, 100f).transform;

		BuildManagers();
		TheGame coGame = BuildWorld(coGui);
		BuildGui(coGui, coGame);
	}

	/// <summary>
	/// An empty object at the origin holding one new component; the managers and pools are made
	/// this way.
	/// </summary>
	static T Comp<T>(string strName) where T : Component { return Scenes.Obj(strName, null, 0f, 0f).AddComponent<T>(); }

	static void BuildManagers()
	{
		Comp<SaveGame>("SaveGame");
		Comp<StatisticsManager>("StatisticsManager");
		Comp<TGameCenterWrapper>("TGameCenterWrapper");	// before GCZombirds, which clears the cached scores' count they share
		Comp<GCZombirds>("GCZombirds");
		Comp<IDAdsManager>("IDAdsManager");
		Comp<IDiCloudEventListener>("IDiCloudEventListener");

		// The language data leaves out NOTES and stores value v at index v - 1, so it only fills
		// the array when NOTES is the enum's value 0. The logo row, in contrast, has a column for
		// every value.
		LocalizationManager coLoc = Comp<LocalizationManager>("LocalizationManager");
		Array vLangs = Enum.GetValues(typeof(LocalizationManager.ELanguageID));
		coLoc._LanguagesData = new LocalizationManager.LanguageData[vLangs.Length - 1];
		LocalizationManager.TextureRow coLogo = new LocalizationManager.TextureRow();
		coLogo._TextID = "STZ_TX_LOGO";
		coLogo._Columns = new string[vLangs.Length];
		coLogo._ResourcePath = new string[vLangs.Length];
		foreach (LocalizationManager.ELanguageID eLang in vLangs)
		{
			// Lowercase enum names make the paths: a value named ENGLISH gives Logo/logo_english
			// and Fonts/font_english.
			string strLang = eLang.ToString().ToLower();
			coLogo._ResourcePath[(int)eLang] = "Logo/logo_" + strLang;
			coLogo._Columns[(int)eLang] = "Assets/Resources/Logo/logo_" + strLang + ".png";
			if (eLang == LocalizationManager.ELanguageID.NOTES)
				continue;
			LocalizationManager.LanguageData coData = new LocalizationManager.LanguageData();
			coData._LanguageID = eLang;
			coData._Font = new Font();
			coData._Font.name = "Font " + strLang;
			coData._TexturePage = new LocalizationManager.TextureData[1];
			coData._TexturePage[0] = new LocalizationManager.TextureData();
			coData._TexturePage[0]._TexturePath = "Fonts/font_" + strLang;
			coLoc._LanguagesData[(int)eLang - 1] = coData;
		}
		coLoc._TextureText = new LocalizationManager.TextureRow[] { coLogo };
		coLoc.SetLocalizationFromEditor(Scenes.Table("Localization.tsv", vLangs.Length + 1));

		MusicManager coMusic = Comp<MusicManager>("MusicManager");
		// The source holds the menu song and loops, but does not play on awake.
		coMusic.audio.playOnAwake = false;
		coMusic.audio.loop = true;
		coMusic.audio.clip = coMusic._MainMenuSong = Scenes.Clip("Music/menu_song");
		coMusic._FadeInOutCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		coMusic._GameAmbient = Scenes.Clip("Music/game_ambient");
		coMusic._MainMenuAmbient = Scenes.Clip("Music/menu_ambient");
		coMusic._Songs = new AudioClip[] { Scenes.Clip("Music/song_01"), Scenes.Clip("Music/song_02"), Scenes.Clip("Music/song_03") };
		coMusic._JingleStartGame = Scenes.Sfx("JingleStartGame", coMusic);
		coMusic._JingleObjectiveScreen = Scenes.Sfx("JingleObjectiveScreen", coMusic);
		coMusic._JingleSummaryScreen = Scenes.Sfx("JingleSummaryScreen", coMusic);
		coMusic._JingleObjAchieved = Scenes.Sfx("JingleObjAchieved", coMusic);
	}

	static Kontener Pool(string strName, GameObject goPrefab, int nItems, int nMax)
	{
		// A Kontener on its own object with the prefab and the two counts; the waves and TheGame
		// take these pools.
		Kontener coPool = Comp<Kontener>(strName);
		coPool.Prefab = goPrefab;
		coPool._NumItems = nItems;
		coPool._MaxItems = nMax;
		return coPool;
	}

	static T BirdPrefab<T>(string strName, BT eType, int nPoints, int nGold, float fSpeed, Kontener coPumpkids, float fKidnap) where T : Bird
	{
		// Generic so one setup yields Bird and each subclass; fields not set here keep Bird's
		// defaults unless the caller changes them, as Bird03 does with _Lifes.
		GameObject go = Scenes.Quad(strName, null, 0f, 0f, "Birds/" + strName).gameObject;
		go.tag = "Birds";
		Scenes.Box<BoxCollider>(go, 3f, 2f, true);
		T coBird = go.AddComponent<T>();
		coBird._BirdType = eType;
		coBird.Punkty = nPoints;
		coBird._Gold = nGold;
		coBird._Speed = fSpeed;
		coBird._Pumpkids = coPumpkids;
		coBird._KidnapProbability = fKidnap;
		return coBird;
	}

	static GameObject Prefab(Component co) { return EngineHost.Prefab(co.gameObject); }

	// a bowman's body: the bending animations, the bow and the arrow on it
	static Transform Bowman(string strName, float x, out Animation coGibanie, out GameObject goBow, out GameObject goBowArrow)
	{
		// The bowman stands at y GROUND_Y + 5 = -11 and z -1.
		Transform co = Scenes.Obj(strName, null, x, GROUND_Y + 5f, -1f).transform;
		coGibanie = Scenes.Anim(Scenes.Quad("Body", co, 0f, 0f, "Pumpkinboy/pumpkinboy_00_parts", "Pumpkinboy/pumpkinboy_00_light").gameObject,
			"Gibanie Pupkina", "Naciaganie Luku");
		goBow = Scenes.Quad("Bow", co, 1f, 0.5f, "Pumpkinboy/bow").gameObject;
		Scenes.Anim(goBow, "Default Take");
		goBowArrow = Scenes.Quad("BowArrow", goBow.transform, 0f, 0f, "Arrows/arrow").gameObject;
		return co;
	}

	static TheGame BuildWorld(Transform coGui)
	{
		// the sky, the backgrounds changed every few objectives, the fog and the lights
		GameObject goSky = Scenes.Quad("Sky", null, MENU_X / 2f, 0f).gameObject;
		Mesh coSkyMesh = new Mesh();
		coSkyMesh.vertices = new Vector3[121];
		goSky.AddComponent<MeshFilter>().sharedMesh = coSkyMesh;
		SkyGradient coSky = goSky.AddComponent<SkyGradient>();
		// Four stops from dark purple at weight 0 to warm yellow at weight 1.
		coSky.Kolor0 = new Color(0.1f, 0.05f, 0.2f); coSky.Kolor1 = new Color(0.4f, 0.1f, 0.3f);
		coSky.Kolor2 = new Color(0.9f, 0.4f, 0.1f); coSky.Kolor3 = new Color(1f, 0.8f, 0.3f);
		coSky.Waga0 = 0f; coSky.Waga1 = 0.4f; coSky.Waga2 = 0.7f; coSky.Waga3 = 1f;

		BackgroundLoader coBackgrounds = Comp<BackgroundLoader>("Backgrounds");
		coBackgrounds._WhiteThunder = Scenes.Anim(Scenes.Quad("WhiteThunder", null, 0f, 0f).gameObject, "WhiteThunder");
		coBackgrounds._ResourceData = new BackgroundLoader.Data[3];
		// Three backgrounds, numbered 01 to 03 in their paths, all at the sky's x.
		for (int i = 0; i < 3; i++)
		{
			coBackgrounds._ResourceData[i] = new BackgroundLoader.Data();
			coBackgrounds._ResourceData[i]._TexturePath = "Backgrounds/background_0" + (i + 1);
			coBackgrounds._ResourceData[i]._Renderer = Scenes.Quad("Background" + (i + 1), coBackgrounds, MENU_X / 2f, 0f,
				"Backgrounds/background_0" + (i + 1), "Backgrounds/background_0" + (i + 1));
		}

		MeshRenderer coFog = Scenes.Quad("Fog", null, MENU_X / 2f, GROUND_Y + 3f, "Backgrounds/fog", "Backgrounds/fog_detail");
		TextureScroller coScroller = coFog.gameObject.AddComponent<TextureScroller>();
		// The fog's two textures scroll sideways in opposite directions at different speeds.
		coScroller.speed1 = new Vector2(0.001f, 0f);
		coScroller.speed2 = new Vector2(-0.0015f, 0f);

		// the bowman, his twins and the pumpkin heads
		Animation coGibanie; GameObject goBow, goBowArrow;
		Transform coBowmanT = Bowman("Bowman", -24f, out coGibanie, out goBow, out goBowArrow);
		Bowman coBowman = coBowmanT.gameObject.AddComponent<Bowman>();
		Scenes.Sfx(null, coBowman);
		coBowman.Gibanie = coGibanie; coBowman.Bow = goBow; coBowman.BowArrow = goBowArrow;
		// The range of arrow speeds the bowman shoots with.
		coBowman._MinArrowSpeed = 25f;
		coBowman._MaxArrowSpeed = 70f;
		coBowman._SfxShootNoArrows = Scenes.Sfx("SfxShootNoArrows", coBowman);
		coBowman._SfxShootFuryArrow = Scenes.Sfx("SfxShootFuryArrow", coBowman);
		coBowman._SfxStrechingBow = Scenes.Sfx("SfxStrechingBow", coBowman);
		GameObject goHead = Scenes.Quad("PumpkinHead", coBowmanT, 0f, 3.5f, "Pumpkinboy/pumpkinboy_00_parts", "Pumpkinboy/pumpkinboy_00_light").gameObject;
		// Set after the quad so the head gets z 1, 3.5 above the body.
		goHead.transform.localPosition = new Vector3(0f, 3.5f, 1f);
		Scenes.Box<SphereCollider>(goHead, 1.5f, 0f, true);
		goHead.AddComponent<PunpkinHead>();
		PumpkinTextrures coSkin = coBowmanT.gameObject.AddComponent<PumpkinTextrures>();
		// Body and head renderers, the parts that take the character skin.
		coSkin.Elementy = new Renderer[] { coGibanie.renderer, goHead.renderer };

		Strzalka coAim = Scenes.Obj("Strzalka", coBowmanT, 0f, 0f).AddComponent<Strzalka>();
		// A two-point line hidden until used; its colors follow the arrows left: white, orange on
		// the last, red with none, all at alpha 0.8.
		coAim._ArrowRenderer = coAim.gameObject.AddComponent<LineRenderer>();
		coAim._ArrowRenderer.SetVertexCount(2);
		coAim._ArrowRenderer.enabled = false;
		coAim.GUICamera = s_COGuiCamera;
		coAim._ColorHaveArrows = new Color(1f, 1f, 1f, 0.8f);
		coAim._ColorLastArrow = new Color(1f, 0.6f, 0f, 0.8f);
		coAim._ColorNoArrows = new Color(1f, 0f, 0f, 0.8f);
		coBowman._Strzalka = coAim;

		// Bowman reuses the out locals, so the main bowman's parts must be stored before this call
		// overwrites them.
		BowmanTwin coTwin = Bowman("BowmanTwin", -28f, out coGibanie, out goBow, out goBowArrow).gameObject.AddComponent<BowmanTwin>();
		Scenes.Sfx(null, coTwin);
		coTwin.Gibanie = coGibanie; coTwin.Bow = goBow; coTwin.BowArrow = goBowArrow;
		coTwin._AnimEnter = Scenes.Curve();
		coTwin._SfxShootFuryArrow = Scenes.Sfx("SfxShootFuryArrow", coTwin);

		// The shotgun twin gets no BowArrow and no arrow pool here.
		BowmanTwinShotgun coShotgun = Bowman("BowmanTwinShotgun", -28f, out coGibanie, out goBow, out goBowArrow).gameObject.AddComponent<BowmanTwinShotgun>();
		Scenes.Sfx(null, coShotgun);
		coShotgun.Gibanie = coGibanie; coShotgun.Bow = goBow;
		coShotgun._AnimEnter = Scenes.Curve();

		// the prefabs and their pools: arrows, pumpkids, the birds of each kind
		GameObject goArrow = Scenes.Quad("Arrow", null, 0f, 0f, "Arrows/arrow").gameObject;
		// The tag is what Bird.OnTriggerEnter checks; FxManager reads the Rigidbody's velocity for
		// its splashes.
		goArrow.tag = "Arrow";
		goArrow.AddComponent<Rigidbody>();
		Scenes.Box<BoxCollider>(goArrow, 0.6f, 3f, true);
		Arrow coArrow = goArrow.AddComponent<Arrow>();
		coArrow._Renderer = goArrow.renderer;
		coArrow._Glow = Scenes.Quad("Glow", goArrow.transform, 0f, 0f, "Arrows/arrow_glow").gameObject;
		coArrow._RendererGlow = coArrow._Glow.renderer;
		coArrow._FxFire = Scenes.Emitter("FxFire", goArrow.transform, 0f, -1f).gameObject;
		coArrow.rage = Scenes.Emitter("Rage", goArrow.transform, 0f, 0f);
		coArrow._TrailDamping = Scenes.Quad("Trail", goArrow.transform, 0f, -2f, "Arrows/trail").gameObject.AddComponent<TrailDamping>();
		coArrow._PrefabStuckArrow = Prefab(Scenes.Quad("StuckArrow", null, 0f, 0f, "Arrows/arrow_stuck"));
		coArrow._GroundLevel = GROUND_Y;
		Kontener coArrows = Pool("Arrows", Prefab(coArrow), 40, 40);	// all made up front: a copy made in a round is put away by its own Start
		// The bowman and the twin shoot from one pool, and PowerUpManager takes the same one.
		coBowman.Strzaly = coTwin.Strzaly = coArrows;

		Pumpkid coKid = Scenes.Quad("Pumpkid", null, 0f, 0f, "Pumpkids/pumpkid").gameObject.AddComponent<Pumpkid>();
		coKid._AudioSource = coKid.audio;
		coKid._AudioSource.playOnAwake = false;
		coKid._ClipsKidnaped = new AudioClip[] { Scenes.Clip("Sfx/PumpkidKidnaped1"), Scenes.Clip("Sfx/PumpkidKidnaped2") };
		coKid._ClipsReleased = new AudioClip[] { Scenes.Clip("Sfx/PumpkidReleased1"), Scenes.Clip("Sfx/PumpkidReleased2") };
		coKid._GroundPosY = GROUND_Y + 1f;
		// Six pumpkids; a bird only kidnaps when this pool gives one.
		Kontener coPumpkids = Pool("Pumpkids", Prefab(coKid), 6, 6);

		// One explosion emitter for every blowup bird; BirdBlowup moves it before firing.
		ParticleEmitter coFxExplosion = Scenes.Emitter("FxExplosion", null, 0f, 0f);
		// Eight pools: 0 Bird01, 1 Bird02, 2 Bird02Small, 3 Bird03, 4 the gold bird, 5 kamikaze, 6
		// blowup, 7 skull; the waves refer to them by these indices.
		Kontener[] vBirds = new Kontener[8];
		// Only Bird01 (0.2) and Bird02 (0.3) can kidnap; the gold bird gives 3 coins and the skull
		// 1.
		vBirds[0] = Pool("Birds01", Prefab(BirdPrefab<Bird>("Bird01", BT.BIRD_01, 10, 0, 0.25f, coPumpkids, 0.2f)), 3, 8);
		vBirds[1] = Pool("Birds02", Prefab(BirdPrefab<Bird>("Bird02", BT.BIRD_02, 15, 0, 0.35f, coPumpkids, 0.3f)), 3, 8);
		vBirds[2] = Pool("Birds02Small", Prefab(BirdPrefab<Bird>("Bird02Small", BT.BIRD_02_SMALL, 20, 0, 0.45f, coPumpkids, 0f)), 3, 8);
		Bird coBird = BirdPrefab<Bird>("Bird03", BT.BIRD_03, 30, 0, 0.2f, coPumpkids, 0f);
		// Set on the source before Prefab, so every copy takes two arrows.
		coBird._Lifes = 2;
		vBirds[3] = Pool("Birds03", Prefab(coBird), 3, 8);
		vBirds[4] = Pool("Birds04Gold", Prefab(BirdPrefab<Bird>("Bird04Gold", BT.BIRD_04, 25, 3, 0.3f, coPumpkids, 0f)), 2, 5);
		BirdKamikaze coKamikaze = BirdPrefab<BirdKamikaze>("Bird05Kamikaze", BT.BIRD_05, 40, 0, 0.3f, coPumpkids, 0f);
		// The kamikaze dives at the bowman's pumpkin head.
		coKamikaze._Pumpkin = goHead.transform;
		vBirds[5] = Pool("Birds05Kamikaze", Prefab(coKamikaze), 2, 5);
		BirdBlowup coBlowup = BirdPrefab<BirdBlowup>("Bird06Blowup", BT.BIRD_06, 40, 0, 0.25f, coPumpkids, 0f);
		coBlowup._FxExplosion = coFxExplosion;
		vBirds[6] = Pool("Birds06Blowup", Prefab(coBlowup), 2, 5);
		vBirds[7] = Pool("BirdsSkull", Prefab(BirdPrefab<BirdSkull>("BirdSkull", BT.BIRD_SKULL, 50, 1, 0.3f, coPumpkids, 0f)), 2, 5);

		// the effects
		FxManager coFx = Comp<FxManager>("FxManager");
		// Blood splashes are sprites; feathers and flames are emitters.
		coFx._SpriteManager = Comp<SpriteManager>("SpriteManager");
		coFx._SpriteManager.mat = Scenes.Mat("Fx/blood_splash");
		coFx._FxFeathers = Scenes.Emitter("FxFeathers", null, 0f, 0f);
		coFx._FxBurn = Scenes.Emitter("FxBurn", null, 0f, 0f);

		CoinsCustomEmitter coCoins = Scenes.Emitter("CoinsEmitter", null, 26f, 17f).gameObject.AddComponent<CoinsCustomEmitter>();
		coCoins.Pos = Scenes.Curve();
		coCoins.Size = AnimationCurve.Linear(0f, 1f, 1f, 0.5f);
		coCoins.Drgania = AnimationCurve.Linear(0f, 1f, 1f, 0f);

		// the menu's secrets
		Scenes.Box<BoxCollider>(Scenes.Quad("IntroKids", null, MENU_X, GROUND_Y + 3f, "Menu/intro_kids").gameObject, 6f, 4f).gameObject.AddComponent<IntroKids>();
		Scenes.Box<SphereCollider>(Scenes.Quad("TheMoon", null, MENU_X + 20f, 14f, "Menu/moon").gameObject, 3f, 0f).gameObject.AddComponent<TheMoon>();

		// the power-ups
		PowerUpManager coPowerUps = s_COPowerUps = Comp<PowerUpManager>("PowerUpManager");
		coPowerUps._GUICamera = s_COGuiCamera;
		coPowerUps._Arrows = coArrows;
		coPowerUps._TwinBrother = coTwin;
		PowerUpDataArrowShower coShower = coPowerUps._PowerUpDataArrowShower = new PowerUpDataArrowShower();
		coShower._LeftTopPos = new Vector3(-28f, 20f, 0f);
		coShower._RightBottomPos = new Vector3(28f, -4f, 0f);
		coShower._RandomAngle = 10f;
		coShower._ArrowVelocity = 40f;
		coShower._NumArrows = 12;
		coShower._FxShootArrows = Scenes.Emitter("FxShootArrows", coBowmanT, 0f, 2f);
		coPowerUps._PowerUpDataFreeze = new PowerUpDataFreeze();
		coPowerUps._PowerUpDataFreeze._FreezeEffect = Scenes.Emitter("FxFreeze", null, 0f, 0f);
		// Seconds each timed power-up lasts: freeze 5, instant fury 5, speed-up 10, unlimited
		// arrows 5.
		coPowerUps._PowerUpDataFreeze._FreezeTime = 5f;
		coPowerUps._PowerUpDataInstantFury = new PowerUpDataInstantFury();
		coPowerUps._PowerUpDataInstantFury._ActiveTime = 5f;
		coPowerUps._PowerUpDataSpeedUp = new PowerUpDataSpeedUp();
		coPowerUps._PowerUpDataSpeedUp._ActiveTime = 10f;
		coPowerUps._PowerUpDataUnlimitedArrows = new PowerUpDataUnlimitedArrows();
		coPowerUps._PowerUpDataUnlimitedArrows._ActiveTime = 5f;
		PowerUpDataPowerDuck coDuckData = coPowerUps._PowerUpDataPowerDuck = new PowerUpDataPowerDuck();
		PowerDuck coDuck = Scenes.Quad("PowerDuck", null, 0f, 0f, "PowerUps/power_duck").gameObject.AddComponent<PowerDuck>();
		coDuck.gameObject.AddComponent<Rigidbody>();
		Scenes.Box<SphereCollider>(coDuck.gameObject, 1.5f, 0f, true);
		// The duck's floor is 4 below the ground, at -20; it is thrown from (-24, -8) with a
		// velocity between (10, 25) and (20, 35).
		coDuck._FloorY = GROUND_Y - 4f;
		coDuckData._PrefabDuck = Prefab(coDuck);
		coDuckData._ThrowPoint = new Vector3(-24f, GROUND_Y + 8f, 0f);
		coDuckData._MinVelocity = new Vector3(10f, 25f, 0f);
		coDuckData._MaxVelocity = new Vector3(20f, 35f, 0f);
		coDuckData._AngularVelocity = new Vector3(0f, 0f, 3f);
		coDuckData._DestroyFX = Scenes.Emitter("FxDuckExplosion", null, 0f, 0f);
		Scenes.Sfx(null, coDuckData._DestroyFX);

		GameObject goBonus = Scenes.Quad("ExtraBonus", null, 0f, 0f, "PowerUps/extra_bonus").gameObject;
		Scenes.Box<BoxCollider>(goBonus, 3f, 3f);
		ExtraBonus coBonus = goBonus.AddComponent<ExtraBonus>();
		coBonus._Powerups = (PT[])Enum.GetValues(typeof(PT));
		// One icon child per power-up type, made from the enum's values, each named and textured
		// after its value.
		coBonus._Icons = Array.ConvertAll(coBonus._Powerups, e => Scenes.Quad("Icon" + e, goBonus.transform, 0f, 0f, "PowerUps/" + e).gameObject);
		GameObject goBonusPrefab = Prefab(coBonus);
		coPowerUps._KebabBonuses = new PowerUpKebabBonus[3];
		for (int i = 0; i < 3; i++)
		{
			coPowerUps._KebabBonuses[i] = new PowerUpKebabBonus();
			coPowerUps._KebabBonuses[i]._Bonuses = goBonusPrefab;
			// Probabilities 0.3, 0.6 and 0.9 for the three kebab bonuses.
			coPowerUps._KebabBonuses[i]._Probability = 0.3f * (i + 1);
		}

		// the game
		TheGame coGame = Comp<TheGame>("TheGame");
		Scenes.Sfx(null, coGame);
		coGame.MainAnim = Scenes.Anim(Scenes.Quad("ForegroundLights", null, 0f, 0f).gameObject, "Fury", "Light_Fadein");
		coGame.Objectives = new sObjective[OBJECTIVES.Length];
		for (int i = 0; i < OBJECTIVES.Length; i++)
		{
			sObjective coObjective = coGame.Objectives[i] = new sObjective();
			coObjective.ToDo = OBJECTIVES[i];
			// HowManyToDo by enum value, ScoreMultiplier by position, and the text ID from the
			// enum value in three digits: value 7 gives STZ_OB_007.
			coObjective.HowManyToDo = HOW_MANY_TO_DO[(int)OBJECTIVES[i]];
			coObjective.ScoreMultiplier = SCORE_MULTIPLIER[i];
			coObjective._ObjectiveTextID = "STZ_OB_" + ((int)OBJECTIVES[i]).ToString("D3");
		}
		// Five waves grow from 8 to 30 birds while the spawn time falls from 1.6 to 0.8 and the
		// speed rises from 1 to 1.5; the gold pool is each wave's _GoldBirds, and only the last
		// lists it among its types, with weight 0.3.
		coGame.Waves = new sWave[] {
			Wave(vBirds[4], 8, 1.6f, 1f, vBirds[0]),
			Wave(vBirds[4], 12, 1.4f, 1.1f, vBirds[0], vBirds[1], vBirds[2]),
			Wave(vBirds[4], 16, 1.2f, 1.2f, vBirds[0], vBirds[1], vBirds[3], vBirds[5]),
			Wave(vBirds[4], 20, 1f, 1.3f, vBirds[0], vBirds[1], vBirds[2], vBirds[3], vBirds[5], vBirds[6], vBirds[7]),
			Wave(vBirds[4], 30, 0.8f, 1.5f, vBirds) };
		coGame._Konteners = vBirds;
		coGame.Fever = new ParticleEmitter[] { Scenes.Emitter("Fever1", coBowmanT, -2f, 0f), Scenes.Emitter("Fever2", coBowmanT, 2f, 0f) };
		coGame.Kebaby = new ParticleEmitter[] { Scenes.Emitter("Kebab2", null, 0f, 0f), Scenes.Emitter("Kebab3", null, 0f, 0f), Scenes.Emitter("Kebab4", null, 0f, 0f) };
		coGame.FeverAudio = Scenes.Sfx("FeverAudio", coGame).gameObject;
		coGame.Rooster = Scenes.Sfx("Rooster", coGame).gameObject;
		coGame.LastArrowEmitter = Scenes.Emitter("LastArrowFx", coBowmanT, 0f, 0f);
		// On the ground line at x 28, the right side.
		coGame.Kradzione = Scenes.Emitter("StolenPumpkidFx", null, 28f, GROUND_Y);
		coGame.PumpkinTextureControl = coSkin;
		coGame.LastArrowLight = Scenes.Anim(Scenes.Quad("LastArrowLight", coBowmanT, 0f, 0f).gameObject, "LastArrowLight");
		// The camera's x in the game and in the menu.
		coGame.CameraOffsetGame = 0f;
		coGame.CameraOffsetMenu = MENU_X;
		coGame.CameraTransition = Scenes.Curve();
		coGame._SfxKilledByFlame = Scenes.Sfx("SfxKilledByFlame", coGame);
		coGame._SfxKilledByFlame2 = Scenes.Sfx("SfxKilledByFlame2", coGame);
		coGame._SfxLastArrow = Scenes.Sfx("SfxLastArrow", coGame);
		coGame._SfxLastArrow2 = Scenes.Sfx("SfxLastArrow2", coGame);
		coGame._SfxLastArrow3 = Scenes.Sfx("SfxLastArrow3", coGame);
		coGame._SfxMissedBird = Scenes.Sfx("SfxMissedBird", coGame);
		coGame._SfxNextWave = Scenes.Sfx("SfxNextWave", coGame);
		coGame._LeftSideBG = Scenes.Quad("LeftSideBG", null, -34f, 0f, "Backgrounds/left_side_dark");
		coGame._LeftSideTexturePath = "Backgrounds/left_side";
		coGame._BackLight = Scenes.Obj("BackLight", null, 0f, 10f, -10f).AddComponent<Light>();
		coGame._FogParticles = coFog;
		return coGame;
	}

	static sWave Wave(Kontener coGold, int nBirdsToShoot, float fSpawnTime, float fSpeed, params Kontener[] vBirds)
	{
		sWave coWave = new sWave();
		coWave.BirdType = vBirds;
		// BirdProb parallels BirdType, same length and order: the gold pool weighs 0.3, every
		// other pool 1.
		coWave.BirdProb = Array.ConvertAll(vBirds, co => co == coGold ? 0.3f : 1f);
		coWave.BirdsToShoot = nBirdsToShoot;
		coWave._GoldBirds = coGold;
		coWave.CzasSpawnowania = fSpawnTime;
		coWave._BirdsSpeedMultiplier = fSpeed;
		return coWave;
	}

	// a button: its collider, its highlight, and its label (a localized text) or its icon
	static Button Btn(EID eID, Component coParent, float x, float y, string strTextID, float w = 7f, float h = 1.8f)
	{
		// With a text ID the button is a localized label w - 1 wide, leaving room inside its
		// collider; without one it is a quad textured Buttons/ plus the ID's name. The default
		// size is 7 by 1.8.
		GameObject go = strTextID != null ? Scenes.Text(eID.ToString(), coParent, x, y, strTextID, 0.8f, w - 1f).gameObject
			: Scenes.Quad(eID.ToString(), coParent, x, y, "Buttons/" + eID).gameObject;
		Scenes.Box<BoxCollider>(go, w, h);
		Button coButton = go.AddComponent<Button>();
		coButton.ID = eID;
		coButton._SfxPressed = s_COSfxButton;
		coButton.Podswietlenie = Scenes.Quad("Highlight", go.transform, 0f, 0f, "Buttons/highlight").gameObject;
		return coButton;
	}

	// a part of the menus that slides in and out
	static MenuAnim Group(string strName, Component coParent, float fHideY = -30f)
	{
		MenuAnim coAnim = Scenes.Obj(strName, coParent, 0f, 0f).AddComponent<MenuAnim>();
		// Hide offset 30 units below by default; the HUD passes +30 instead.
		coAnim._HideOffset = new Vector3(0f, fHideY, 0f);
		return coAnim;
	}

	// a scrolling page: the page (its collider grabs the scroll), its header (title and exit) and its root
	static T Page<T>(string strName, Component coParent, string strTitleID, EID eExit, float fRootY) where T : MenuPage
	{
		// The page sits at z 1 with a 32 by 17 collider. Its header is found later by the name
		// strName + Header, so renaming it breaks the shop page's lookup.
		GameObject go = Scenes.Obj(strName, coParent, 0f, 0f, 1f);
		Scenes.Box<BoxCollider>(go, 32f, 17f).center = new Vector3(0f, -1.5f, 0f);	// below the header
		T coPage = go.AddComponent<T>();
		coPage._GUICamera = s_COGuiCamera;
		MenuAnim coHeader = Group(strName + "Header", go.transform);
		Scenes.Text(strName + "Title", coHeader, 0f, 8.7f, strTitleID, 1.2f);
		Btn(eExit, coHeader, -12f, 8.7f, "STZ_M_014", 5f);
		coPage._MenuRoot = Scenes.Obj(strName + "Root", go.transform, 0f, fRootY);
		coPage._Chains = Scenes.Quad(strName + "Chains", coPage._MenuRoot.transform, 0f, -10f, "Menu/chains").gameObject;
		coPage._BackChain = Scenes.Quad(strName + "BackChain", go.transform, 0f, 0f, "Menu/back_chain");
		return coPage;
	}

	/// <summary>
	/// Expects the text object to carry a LocalizationTextMesh; the summary casts one to
	/// LocalizationTextMeshFont.
	/// </summary>
	static LocalizationTextMesh Loc(TextMesh coText) { return coText.GetComponent<LocalizationTextMesh>(); }

	// an item of the shop: icon, name, description, price and buy button (the texts are set by ShopCtrl)
	static GameObject ShopItem(string strName, bool bSkin, bool bPowerup)
	{
		GameObject go = Scenes.Obj(strName, null, 0f, 0f);
		// A skin item takes ShopCtrlSkin; power-up items get an icon and a count, plain upgrades a
		// level strip and a chain. One prefab serves every item of a category.
		ShopCtrl coCtrl = bSkin ? go.AddComponent<ShopCtrlSkin>() : go.AddComponent<ShopCtrl>();
		coCtrl.dy = 4f;
		coCtrl.Ikona = Scenes.Quad("Icon", go.transform, -13f, 0f, "Shop/icon").gameObject;
		coCtrl._Nazwy = Loc(Scenes.Text("Name", go.transform, -4f, 0.8f, "", 0.8f, 12f));
		coCtrl._Opis = Loc(Scenes.Text("Description", go.transform, -4f, -0.7f, "", 0.5f, 14f));
		coCtrl._Cena = Loc(Scenes.Text("Price", go.transform, 8f, 0f, "", 0.8f, 4f));
		Scenes.Quad("BuyIcon", go.transform, 12.5f, 0f, "Shop/buy");
		coCtrl.BuyButton = Scenes.Obj("Buy", go.transform, 0f, 0f);	// a tap on the item buys it
		// The collider spans the whole 30-unit row.
		Scenes.Box<BoxCollider>(coCtrl.BuyButton, 30f, 3.6f);
		coCtrl._MaterialFontRed = Scenes.Mat("Fonts/font_red");
		coCtrl._MaterialFontNoCash = Scenes.Mat("Fonts/font_no_cash");
		if (bPowerup)
		{
			coCtrl._PowerupIcon = Scenes.Quad("PowerupIcon", go.transform, -10f, 0f, "Shop/powerup").gameObject;
			coCtrl._Ilosc = Loc(Scenes.Text("Count", go.transform, 4f, 0f, "", 0.6f, 5f));
		}
		else if (!bSkin)
		{
			coCtrl.Upgrade = Scenes.Quad("Level", go.transform, 4f, 0f, "Shop/upgrade_levels").gameObject;
			Scenes.Quad("Chain1Back", Scenes.Obj("Chains", go.transform, 0f, 2f).transform, 0f, 0f, "Menu/back_chain");
		}
		if (bSkin)
		{
			((ShopCtrlSkin)coCtrl)._MaterialSelected = Scenes.Mat("Fonts/font_selected");
			((ShopCtrlSkin)coCtrl)._MaterialNotSelected = Scenes.Mat("Fonts/font_white");
		}
		return EngineHost.Prefab(go);
	}

	static ShopItem Item(GameObject goPrefab, string strVariable, int nMax, string strName, string strDesc, params int[] vPrices)
	{
		// The variable name also picks the icon texture, Shop/ plus the name; each item has a
		// single name and description.
		ShopItem coItem = new ShopItem();
		coItem.Prefab = goPrefab;
		coItem.NazwaZmiennej = strVariable;
		coItem.MaxWartosc = nMax;
		coItem.Nazwy = new string[] { strName };
		coItem.Opisy = new string[] { strDesc };
		coItem.Ceny = vPrices;
		coItem.Ikona = Scenes.Tex("Shop/" + strVariable);
		return coItem;
	}

	static Shop BuildShop(Transform coItems)
	{
		Shop coShop = Comp<Shop>("Shop");
		coShop._SfxBuyUpgrade = Scenes.Sfx("SfxBuyUpgrade", coShop);
		coShop._SfxCantBuyUpgrade = Scenes.Sfx("SfxCantBuyUpgrade", coShop);
		coShop.Parent = coItems.gameObject;
		coShop._ShopHeight = 72f;

		GameObject goUpgrade = ShopItem("ShopItemUpgrade", false, false);
		// Five upgrades, four levels each at rising prices.
		coShop.Kategoria1 = new ShopItem[] {
			Item(goUpgrade, "Shop_Arrows", 4, "STZ_GS_001", "STZ_GS_002", 100, 250, 500, 1000),
			Item(goUpgrade, "Shop_Pumpkins", 4, "STZ_GS_003", "STZ_GS_004", 150, 300, 600, 1200),
			Item(goUpgrade, "Shop_Luck", 4, "STZ_GS_005", "STZ_GS_006", 200, 400, 800, 1600),
			Item(goUpgrade, "Shop_Stamina", 4, "STZ_GS_007", "STZ_GS_008", 150, 350, 700, 1400),
			Item(goUpgrade, "Shop_Crossbow", 4, "STZ_GS_009", "STZ_GS_010", 500, 1000, 2000, 4000) };

		GameObject goPowerup = ShopItem("ShopItemPowerup", false, true);
		int[] vPowerupPrices = { 100, 150, 200, 150, 250, 200, 300 };
		coShop.Kategoria2 = new ShopItem[7];
		for (int i = 0; i < 7; i++)
		{
			// Text IDs come in pairs: i = 3 gives STZ_GS_017 and STZ_GS_018; the last, i = 6,
			// takes STZ_GS_023 with description STZ_GS_026. The icon uses (PT)i, so PT values 0 to
			// 6 must exist.
			coShop.Kategoria2[i] = Item(goPowerup, "Shop_Power" + (i + 1), 9, "STZ_GS_0" + (11 + 2 * i), i < 6 ? "STZ_GS_0" + (12 + 2 * i) : "STZ_GS_026", vPowerupPrices[i]);
			coShop.Kategoria2[i]._PowerupIkona = Scenes.Tex("PowerUps/" + (PT)i);
		}

		GameObject goSkin = ShopItem("ShopItemSkin", true, false);
		// Eight skins, the first free, all sharing description STZ_GS_035; names run STZ_GS_027 to
		// STZ_GS_034.
		int[] vSkinPrices = { 0, 500, 1000, 1500, 2000, 3000, 4000, 5000 };
		coShop.Kategoria3 = new ShopItem[8];
		for (int i = 0; i < 8; i++)
		{
			coShop.Kategoria3[i] = Item(goSkin, "Shop_character" + (i + 1), 1, "STZ_GS_0" + (27 + i), "STZ_GS_035", vSkinPrices[i]);
			coShop.Kategoria3[i]._SkinIndex = i;
		}

		// Five entries per table, one more than the four buyable levels.
		coShop.ArrowsUpgrades = new int[] { 10, 15, 20, 25, 30 };
		coShop.QuiverUpgrades = new int[] { 20, 25, 30, 40, 50 };
		coShop.PumpkinUpgrades = new int[] { 3, 4, 5, 6, 7 };
		coShop.PowerUpgrades = new float[] { 1f, 1.1f, 1.2f, 1.3f, 1.4f };
		coShop.EnergyUpgrades = new float[] { 1f, 1.25f, 1.5f, 1.75f, 2f };
		coShop.LuckUpgrades = new float[] { 0.1f, 0.15f, 0.2f, 0.25f, 0.3f };
		coShop.CrossbowUpgrades = new int[] { 1, 2, 2, 3, 3 };
		return coShop;
	}

	static TextMesh Value(string strName, Component coParent, float x, float y, string strText, float fSize = 0.8f)
	{
		// Plain text with no text ID, for numbers and other values set at run time.
		TextMesh coText = Scenes.Text(strName, coParent, x, y, null, fSize);
		coText.text = strText;
		return coText;
	}

	static Tutorial.TutorialData TutorialPage(string strName, Component coParent, string strPath)
	{
		// The resource path is the quad's texture path; the animation is named after the page plus
		// Out.
		Tutorial.TutorialData coData = new Tutorial.TutorialData();
		coData._GameObject = Scenes.Quad(strName, coParent, 0f, 0f, strPath).gameObject;
		Scenes.Anim(coData._GameObject, strName + "Out");
		coData._ResourcePath = strPath;
		return coData;
	}

	static void BuildGui(Transform coGui, TheGame coGame)
	{
		// GameMenu is made and s_COSfxButton set before any Btn.
		GameMenu coMenu = Comp<GameMenu>("GameMenu");
		coMenu.GuiCamera = s_COGuiCamera;
		s_COSfxButton = Scenes.Sfx("SfxButton", coMenu);

		// the main menu
		MenuAnim coMain = Group("MainMenu", coGui);
		coMenu._MainMenu = coMain.gameObject;
		// Starts on the English logo; LocalizationTexture with STZ_TX_LOGO matches the row
		// BuildManagers made.
		Scenes.Quad("Logo", coMain, 0f, 8f, "Logo/logo_english").gameObject.AddComponent<LocalizationTexture>()._TextID = "STZ_TX_LOGO";
		Scenes.Text("Title", coMain, 0f, 6f, "STZ_M_027", 1.2f, 20f);
		Btn(EID.Play, coMain, 0f, 2.5f, "STZ_M_001", 9f, 2.5f);
		Btn(EID.Shop, coMain, -7f, -0.5f, "STZ_M_002");
		Btn(EID.IAPs, coMain, 7f, -0.5f, "STZ_M_007");
		Btn(EID.GO_TO_STATISTICS, coMain, -7f, -3f, "STZ_M_004");
		Btn(EID.Credits, coMain, 7f, -3f, "STZ_M_003");
		Btn(EID.Score, coMain, 0f, -3f, "STZ_M_005", 5f);
		Btn(EID.SWITCH_LANGUAGE, coMain, -7f, -5.5f, "STZ_M_008");
		Btn(EID.MoreGames, coMain, 7f, -5.5f, "STZ_M_006");
		// Icon buttons: no text ID, 2 by 2.
		Btn(EID.Twitter, coMain, -14f, -8.5f, null, 2f, 2f);
		Btn(EID.FaceBook, coMain, -11.5f, -8.5f, null, 2f, 2f);
		Btn(EID.WebPage, coMain, -9f, -8.5f, null, 2f, 2f);
		Btn(EID.GOOGLE_PLUS, coMain, 11.5f, -8.5f, null, 2f, 2f);
		SoundButton(coMain);

		// the HUD of the round
		MenuAnim coHud = Group("GameHud", coGui, 30f);
		coMenu._GameHud = coHud.gameObject;
		Btn(EID.Pause, coHud, 14.5f, 8.5f, null, 2f, 2f);
		coGame._AnimExtraArrow = Scenes.Anim(Scenes.Quad("ArrowsIcon", coHud, -14.5f, 8.5f, "Hud/arrows").gameObject, "ExtraArrow");
		coMenu._TextArrows = Value("Arrows", coHud, -12f, 8.5f, "0");
		coMenu._TextScore = Value("Score", coHud, 0f, 8.5f, "0");
		Scenes.Quad("CoinsIcon", coHud, 9f, 8.5f, "Hud/coin");
		coMenu._TextCoins = Value("Coins", coHud, 11f, 8.5f, "0");
		coMenu._CounterBirds = Scenes.Obj("CounterBirds", coHud, 0f, 6.8f);
		coMenu._TextBirdsInARow = Value("BirdsInARow", coMenu._CounterBirds.transform, -3f, 0f, "0");
		Scenes.Text("BirdsInARowLabel", coMenu._CounterBirds.transform, 2f, 0f, "STZ_M_032", 0.6f);
		coGame._TextObjectiveToDo = Value("ObjectiveToDo", coHud, 0f, 5f, "", 0.6f);
		Scenes.Anim(coGame._TextObjectiveToDo.gameObject, "ObjectiveToDo");
		RageBar coRage = Scenes.Obj("RageBar", coHud, -14.5f, 0f).AddComponent<RageBar>();
		coRage.Rope = Scenes.Quad("Rope", coRage, 0f, 0f, "Hud/rope_0").gameObject;
		// Nine rope textures, rope_0 to rope_8.
		coRage.RopeTextures = new Texture2D[9];
		for (int i = 0; i < 9; i++)
			coRage.RopeTextures[i] = Scenes.Tex("Hud/rope_" + i);

		PowerUpManager coPowerUps = s_COPowerUps;
		// One slot per PT value 0 to 6, 3 units apart along the bottom from x -9 to 9.
		coPowerUps._Slots = new PowerUpSlot[7];
		for (int i = 0; i < 7; i++)
		{
			PowerUpSlot coSlot = coPowerUps._Slots[i] = new PowerUpSlot();
			coSlot._SlotType = (PT)i;
			GameObject goSlot = Scenes.Quad("Slot" + (i + 1) + "_" + (PT)i, coHud, -9f + 3f * i, -8.5f, "PowerUps/" + (PT)i).gameObject;
			coSlot._Collider = Scenes.Box<BoxCollider>(goSlot, 2.5f, 2.5f);
			coSlot._FadeInOut = FadeInOut(goSlot);
			coSlot._FadeInOutGlow = FadeInOut(Scenes.Quad("Glow", goSlot.transform, 0f, 0f, "PowerUps/glow").gameObject);
		}

		PowerupEffect coEffect = Scenes.Obj("PowerupEffect", coGui, 0f, 0f, -1f).AddComponent<PowerupEffect>();
		coEffect._FadeInOut = Scenes.Quad("PowerupFrame", coEffect, 0f, 0f, "PowerUps/frame").gameObject.AddComponent<PowerupFrameFadeInOut>();
		coEffect._FadeInOut._Renderer = coEffect._FadeInOut.GetComponent<MeshRenderer>();
		coEffect._FadeInOut._AnimBlendBlink = Scenes.Curve();
		// Seven colors, one per PT value by index.
		Color[] vColors = { new Color(1f, 0.5f, 0f), new Color(0.3f, 0.7f, 1f), Color.red, Color.yellow, new Color(0.5f, 1f, 0.3f), Color.white, new Color(0.7f, 0.3f, 1f) };
		coEffect._Data = new PowerupEffect.Data[7];
		for (int i = 0; i < 7; i++)
		{
			coEffect._Data[i] = new PowerupEffect.Data();
			coEffect._Data[i]._PowerUpType = (PT)i;
			coEffect._Data[i]._Color = vColors[i];
		}

		// the pause menu and the objective achieved
		MenuAnim coPause = Group("PauseMenu", coGui);
		coMenu._PauseMenu = coPause.gameObject;
		Scenes.Text("PausedTitle", coPause, 0f, 7f, "STZ_M_009", 1.5f);
		Btn(EID.Resume, coPause, 0f, 3.5f, "STZ_M_010");
		Btn(EID.NewGame, coPause, 0f, 1f, "STZ_M_011");
		Btn(EID.MainMenu, coPause, 0f, -1.5f, "STZ_M_012");
		Btn(EID.PAUSE_MENU_HELP, coPause, 0f, -4f, "STZ_M_013");
		SoundButton(coPause);

		MenuAnim coDone = Group("ObjectiveDone", coGui);
		coMenu._ObjectiveDone = coDone.gameObject;
		Scenes.Text("ObjectiveDoneTitle", coDone, 0f, 5f, "STZ_M_024", 1.5f, 24f);
		coMenu._TextObjectiveDone = Value("ObjectiveDoneText", coDone, 0f, 1f, "");
		Btn(EID.ExitObjectivesDone, coDone, 0f, -5f, "STZ_M_018");

		// the summary of the round
		SummaryMenu coSummary = Scenes.Obj("Summary", coGui, 0f, 0f).AddComponent<SummaryMenu>();
		coSummary.gameObject.AddComponent<MenuAnim>();
		Scenes.Sfx(null, coSummary);
		coMenu._Summary = coSummary;
		string[] vLabels = { "STZ_M_015", "STZ_M_016", "STZ_M_017" };
		string[] vValues = { "SummaryScore", "SummaryCoins", "SummaryBirds" };
		TextMesh[] vTexts = new TextMesh[3];
		coSummary.NewSticker = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Rows at y 7, 5 and 3.
			Scenes.Text(vValues[i] + "Label", coSummary, -6f, 7f - 2f * i, vLabels[i]);
			vTexts[i] = Value(vValues[i], coSummary, 4f, 7f - 2f * i, "0");
			// Substring(7) drops Summary: SummaryScore gives NewScore.
			coSummary.NewSticker[i] = Scenes.Text("New" + vValues[i].Substring(7), coSummary, 11f, 7f - 2f * i, "STZ_M_019", 0.7f).gameObject;
			Scenes.Sfx(null, coSummary.NewSticker[i].transform);
		}
		coSummary.Score = vTexts[0]; coSummary.Coins = vTexts[1]; coSummary.Birds = vTexts[2];
		coSummary.ShopItemsIcon = Scenes.Quad("ShopItemsIcon", coSummary, 11f, -6f, "Menu/shop_items").gameObject;
		coSummary.ShopItemsNo = Value("ShopItemsNo", coSummary.ShopItemsIcon.transform, 0f, 0f, "0", 0.6f);
		coSummary._TextRecordToBeat = Scenes.Obj("RecordToBeat", coSummary, 0f, 0f);
		coSummary._TextFriendsHiScore = (LocalizationTextMeshFont)Loc(Scenes.Text("FriendsHiScore", coSummary._TextRecordToBeat.transform, -2f, 0f, "", 0.7f, 16f));
		coSummary._GooglePlusOff = Scenes.Quad("GooglePlusOff", coSummary._TextRecordToBeat.transform, 7f, 0f, "Buttons/GOOGLE_PLUS").gameObject;
		Scenes.Text("GlobalRankLabel", coSummary, -4f, -2f, "STZ_M_022", 0.7f);
		coSummary._TextGlobalRank = Value("GlobalRank", coSummary, 2f, -2f, "?", 0.7f);
		coSummary._AnimCountingScore = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		coSummary._AudioCountingScore = Scenes.Sfx("SfxCountingScore", coSummary);
		Btn(EID.ExitSummary, coSummary, -7f, -6f, "STZ_M_018", 6f);
		Btn(EID.NewGame, coSummary, 0f, -6f, "STZ_M_011", 6f);
		Btn(EID.Shop, coSummary, 7f, -6f, "STZ_M_002", 6f);
		// Children of the GUI root, not of the summary, so each has its own MenuAnim.
		coSummary._Twitter = Group("SummaryTwitter", coGui);
		Btn(EID.Twitter_Summary, coSummary._Twitter, 0f, -8.7f, "STZ_M_020", 24f);
		coSummary._ChallengeButton = Group("SummaryChallenge", coGui);
		Btn(EID.CHALLENGE, coSummary._ChallengeButton, 12f, -4f, "STZ_M_033", 6f);
		GameObject goOutOfArrows = Scenes.Obj("OutOfArrows", coGui, 0f, 3f, -1f);
		PopupAnim coPopup = goOutOfArrows.AddComponent<PopupAnim>();
		coPopup._Anim = Scenes.Curve();
		coSummary._OutOfArrows = goOutOfArrows.AddComponent<OutOfArrows>();
		Scenes.Text("OutOfArrowsText", goOutOfArrows.transform, 0f, 0f, "STZ_M_023", 1.5f, 24f);

		// the languages
		PageSwitchLanguage coLanguages = Scenes.Obj("LanguagePage", coGui, 0f, 0f).AddComponent<PageSwitchLanguage>();
		coLanguages.gameObject.AddComponent<MenuAnim>();
		coMenu._PageSwitchLanguage = coLanguages;
		coLanguages._GUICamera = s_COGuiCamera;
		coLanguages._Selected = Color.yellow;
		coLanguages._NotSelected = Color.white;
		coLanguages._Buttons = new PageSwitchLanguage.Button[LANGUAGES.Length];
		for (int i = 0; i < LANGUAGES.Length; i++)
		{
			LocalizationManager.ELanguageID eLang = (LocalizationManager.ELanguageID)(i + 1);
			PageSwitchLanguage.Button coLang = coLanguages._Buttons[i] = new PageSwitchLanguage.Button();
			coLang._LanguageID = eLang;
			// Three columns at x -10, 0 and 10, rows 3.5 apart from y 7: i = 4 gives (0, 3.5);
			// twelve languages fill four rows.
			coLang._Collider = Scenes.Box<BoxCollider>(Value("Lang_" + eLang, coLanguages, -10f + 10f * (i % 3), 7f - 3.5f * (i / 3), LANGUAGES[i]).gameObject, 8f, 2.5f);
		}
		Btn(EID.BACK_FROM_SWITCH_LANGUAGE, coLanguages, 0f, -8.5f, "STZ_M_014");

		// the pages: the shop, the coins, the credits and the statistics
		ShopPage coShopPage = Page<ShopPage>("ShopPage", coGui, "STZ_GS_036", EID.ExitShop, 6f);
		coMenu._ShopPage = coShopPage;
		// Found by the name Page gave the header.
		MenuAnim coShopHeader = coShopPage.transform.FindChild("ShopPageHeader").GetComponent<MenuAnim>();
		Scenes.Text("ShopCoinsLabel", coShopHeader, 8f, 8.7f, "STZ_GS_037", 0.8f, 5f);
		coShopPage.Coins = Value("ShopCoins", coShopHeader, 12.5f, 8.7f, "{0}");
		BuildShop(Scenes.Obj("ShopItems", coShopPage._MenuRoot.transform, 0f, 0f).transform);

		IAPPage coIAP = Page<IAPPage>("IAPPage", coGui, "STZ_M_029", EID.ExitIAPs, 0f);
		coMenu._IAPPage = coIAP;
		int[] vPacks = { 1000, 3000, 10000 };
		coIAP._Packs = new IAPPage.CoinsPack[vPacks.Length];
		for (int i = 0; i < vPacks.Length; i++)
		{
			IAPPage.CoinsPack coPack = coIAP._Packs[i] = new IAPPage.CoinsPack();
			coPack._Coins = vPacks[i];
			// The product ID is built from the coin count; the buttons sit at y 4, 0 and -4.
			coPack._ProductID = "zombirds.coins." + vPacks[i];
			coPack._Button = Scenes.Box<BoxCollider>(Value("Pack" + vPacks[i], coIAP._MenuRoot.transform, 0f, 4f - 4f * i, vPacks[i] + " x").gameObject, 12f, 3f);
		}

		CreditsPage coCredits = Page<CreditsPage>("CreditsPage", coGui, "STZ_M_003", EID.CreditsExit, 0f);
		coMenu._CreditsPage = coCredits;
		Scenes.Text("CreditsText", coCredits._MenuRoot.transform, 0f, 1f, "STZ_M_028", 0.8f, 26f);

		StatisticsPage coStats = Page<StatisticsPage>("StatisticsPage", coGui, "STZ_ST_009", EID.EXIT_STATISTICS, 0f);
		coMenu._StatisticsPage = coStats;
		coStats._MaxY = 30f;
		// Lines per statistics block; each takes 0.5 per line plus a 0.5 gap, so y goes 7, 1, -1.5
		// and on down to -15 after the last block.
		int[] vLines = { 11, 4, 7, 3, 3, 4, 2, 2 };
		TextMesh[] vStats = new TextMesh[vLines.Length];
		float y = 7f;
		for (int i = 0; i < vLines.Length; i++)
		{
			Transform coRoot = coStats._MenuRoot.transform;
			// Label IDs run STZ_ST_001 to STZ_ST_008.
			Scenes.Text("StatsLabels" + (i + 1), coRoot, -6f, y, "STZ_ST_00" + (i + 1), 0.5f, 14f).anchor = TextAnchor.UpperCenter;
			vStats[i] = Value("Stats" + (i + 1), coRoot, 8f, y, "", 0.5f);
			vStats[i].anchor = TextAnchor.UpperCenter;
			y -= vLines[i] * 0.5f + 0.5f;
		}
		coStats._MainStats = vStats[0]; coStats._ZombirdsStats = vStats[1]; coStats._ZombirdsStats2 = vStats[2];
		coStats._CoinsStats = vStats[3]; coStats._FuryStats = vStats[4]; coStats._ArrowsStats = vStats[5];
		coStats._ScoreStats = vStats[6]; coStats._OtherStats = vStats[7];
		// Below the last block, at y - 0.5 and y - 1.5.
		coStats._HardestObjective = Value("HardestObjective", coStats._MenuRoot.transform, 0f, y - 0.5f, "", 0.5f);
		coStats._HardestObjectiveDesc = Value("HardestObjectiveDesc", coStats._MenuRoot.transform, 0f, y - 1.5f, "", 0.5f);

		// the tutorial, in front of the rest
		Tutorial coTutorial = Scenes.Obj("Tutorial", coGui, 0f, 0f, -2f).AddComponent<Tutorial>();
		coTutorial._ParentFirstTimeIlustrations = Scenes.Obj("TutorialFirstTime", coTutorial, 0f, 0f);
		// Three first-time pages and three help pages.
		coTutorial._FirstTimeIlustrationsData = new Tutorial.TutorialData[3];
		coTutorial._ParentHelpIlustrations = Scenes.Obj("TutorialHelp", coTutorial, 0f, 0f);
		coTutorial._HelpIlustrations = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			coTutorial._FirstTimeIlustrationsData[i] = TutorialPage("TutorialPage" + (i + 1), coTutorial._ParentFirstTimeIlustrations.transform, "Tutorial/first_time_0" + (i + 1));
			coTutorial._HelpIlustrations[i] = Scenes.Quad("HelpPage" + (i + 1), coTutorial._ParentHelpIlustrations.transform, 0f, 0f, "Tutorial/help_0" + (i + 1)).gameObject;
		}
		coTutorial._NoMoreArrowsData = TutorialPage("TutorialNoMoreArrows", coTutorial, "Tutorial/no_more_arrows");
		coTutorial._Get1ArrowData = TutorialPage("TutorialGet1Arrow", coTutorial, "Tutorial/get_1_arrow");
		coTutorial._Get2ArrowsData = TutorialPage("TutorialGet2Arrows", coTutorial, "Tutorial/get_2_arrows");
		coTutorial._Get3ArrowsData = TutorialPage("TutorialGet3Arrows", coTutorial, "Tutorial/get_3_arrows");
		coTutorial._LostPumpkidData = TutorialPage("TutorialLostPumpkid", coTutorial, "Tutorial/lost_pumpkid");
		coTutorial._PumpkidKidnapedData = TutorialPage("TutorialPumpkidKidnaped", coTutorial, "Tutorial/pumpkid_kidnaped");
		coTutorial._AnimGlowLostPumkid = Scenes.Anim(Scenes.Quad("GlowLostPumpkid", coTutorial, -12f, 8.5f, "Tutorial/glow_arrows").gameObject, "fx_glow_arrows");
		coTutorial._AnimFadeBird = Scenes.Curve();
	}

	// the sound button and its three icons
	static void SoundButton(Component coParent)
	{
		// The same sound button, at (14, -8.5), in the main and pause menus.
		Button coButton = Btn(EID.SWITCH_SOUND, coParent, 14f, -8.5f, null, 2f, 2f);
		SwitchSound coSwitch = coButton.gameObject.AddComponent<SwitchSound>();
		coSwitch._MusicON = Scenes.Quad("MusicOn", coButton, 0f, 0f, "Buttons/music_on").gameObject;
		coSwitch._AmbientON = Scenes.Quad("AmbientOn", coButton, 0f, 0f, "Buttons/ambient_on").gameObject;
		coSwitch._Mute = Scenes.Quad("Mute", coButton, 0f, 0f, "Buttons/mute").gameObject;
	}

	static DialogFadeInOut FadeInOut(GameObject go)
	{
		DialogFadeInOut coFade = go.AddComponent<DialogFadeInOut>();
		// Fades only the object's own MeshRenderer.
		coFade._Renderers = new MeshRenderer[] { go.GetComponent<MeshRenderer>() };
		return coFade;
	}
}
