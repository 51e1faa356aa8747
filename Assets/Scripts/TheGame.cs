/*
 * Runs one scene's game session as a singleton. It listens to static events from the menu, bow,
 * arrows, birds, power-ups, tutorial and cloud listener, and turns them into score, coins, arrows,
 * lives, fury mode, waves and objective progress. Each frame, Update moves the camera between the
 * menu and game positions, updates the fury state and, while m_bGameMode is true, spawns birds for
 * the current wave and checks for game over. Objective state is shared with SaveGame: Start and
 * isObjectivesdDone advance the saved index, and UpdateObjectives (every second and at game over)
 * marks the current objective achieved. Other components are notified through the static Event*
 * actions, each null-checked before it is invoked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TheGame : MonoBehaviour {
   /// <summary>
   /// Static notifications raised by this class for other components; each is invoked only when it
   /// has at least one subscriber.
   /// </summary>
   public static Action EventCameraReachedLeft = null;
   public static Action EventCameraReachedRight = null;
   public static Action EventGameOver = null;
   public static Action EventShotLastArrow = null;
   public static Action EventEnterOverWeek = null;

   public static Action<bool> EventEnableFuryMode = null;
   public static Action<int> EventUpdateNumCoins = null;
   public static Action<int> EventNextWave = null;
   public static Action<string> EventObjectiveAchieved = null;
   public static Action<int> EventLostLife = null;

   /// <summary>
   /// STOP leaves the camera still; MOVE_LEFT advances the transition from the menu offset to the
   /// game offset, and MOVE_RIGHT runs it back.
   /// </summary>
   public enum ECameraState {
      STOP,
      MOVE_LEFT,
      MOVE_RIGHT
   }

   /// <summary>
   /// Each value's position is its index into m_nStatistics, which Awake sizes from the count of
   /// values, so adding a value grows the array automatically.
   /// </summary>
   public enum EStatType {
      BIRDS_IN_A_ROW,
      BIRDS_IN_A_ROW_MAX,
      SKULL_KILLED_FREEZE,
      BIRD_KILLED_FREEZE,
      BIRD_KILLED_SPEED_UP,
      FEVER_COUNTER,
      BIRDS_KILLED,
      COMBO_COUNTER,
      KEBAB_IN_A_ROW,
      ARROW_MAX_KILLED,
      FALLING_ARROW_KILL_COUNT,
   }

   /// <summary>
   /// Set in Awake; other components and GetCombo reach the running instance through it.
   /// </summary>
   public static TheGame singleton = null;

   public Animation MainAnim;

   /// <summary>
   /// ModificatorMaxProcent and ModificatorStep are not read anywhere in this class.
   /// </summary>
   public float ModificatorMaxProcent;
   public float ModificatorStep;
   public sObjective[] Objectives;
   public sWave[] Waves;
   public ParticleEmitter[] Fever;
   public ParticleEmitter[] Kebaby;
   public GameObject FeverAudio;
   public GameObject Rooster;
   public ParticleEmitter LastArrowEmitter;
   public PumpkinTextrures PumpkinTextureControl;

   public Animation LastArrowLight;
   /// <summary>
   /// _TwitterMoney, _PushMoney and _PushDays are not read anywhere in this class.
   /// </summary>
   public int _TwitterMoney = 250;
   public int _PushMoney = 300;
   public int _PushDays = 3;
   public ParticleEmitter Kradzione;

   public float CameraOffsetGame;
   public float CameraOffsetMenu;
   public AnimationCurve CameraTransition;

   public AudioSource _SfxKilledByFlame;
   public AudioSource _SfxKilledByFlame2;
   public AudioSource _SfxLastArrow;
   public AudioSource _SfxLastArrow2;
   public AudioSource _SfxLastArrow3;
   public AudioSource _SfxMissedBird;
   public AudioSource _SfxNextWave;

   public Animation _AnimExtraArrow;
   public TextMesh _TextObjectiveToDo;

   public Kontener[] _Konteners;

   public MeshRenderer _LeftSideBG;
   public string _LeftSideTexturePath;

   public Light _BackLight;
   public Renderer _FogParticles;

   /// <summary>
   /// True while a round is being played; spawning, game-over checks, objective updates and most
   /// kill handling run only while it is set.
   /// </summary>
   [HideInInspector] public bool m_bGameMode = false;
        
   private bool m_bStats = false;
   private bool m_bFuryMode = false;
   private bool m_bPauseMode = false;
   private bool m_bObjectiveDone = false;
   private bool m_bWasAnimFadeInPlaying = false;

   private ECameraState m_eCameraState;

   private int m_nCollectedCoins = 0;
   private int m_nScore = 0;
   private int m_nArrowsNo = 0;
   private int m_nCurrentWave = 0;
   private int m_nFuryCounter = 0;
   /// <summary>
   /// Per-round counters indexed by (int)EStatType; allocated in Awake, so none of the statistics
   /// members work before Awake has run.
   /// </summary>
   private int[] m_nStatistics = null;
   private int m_nHiScoreCombo = 0;
   private int m_nHiScoreKebabInARow;
   private int m_nObjectiveStatus = 0;
   private int m_nCurrentWaveBirdsToShoot;
   private int m_nCurrentObjective = 0;
   /// <summary>
   /// Decremented once per killed pumpkid; reaching zero or below ends the round in Update.
   /// </summary>
   private int m_nLifesLeft;
   /// <summary>
   /// m_fGameTimeTarget is the wanted position (0..1) of the main animation, and m_fGameTime eases
   /// toward it; UpdateFevermode derives both from FuryCounter.
   /// </summary>
   private float m_fGameTimeTarget = 0.0f;
   private float m_fGameTime = 0.0f;
   private float m_fFuryTimer = 0.0f;
   private float m_fHiScoreFuryTime = 0.0f;
   /// <summary>
   /// Seconds since the last kill; once it passes FeverHitInterval, UpdateFevermode clears the fury
   /// counter and ends fury mode.
   /// </summary>
   private float m_fBirdHitInterval = 0.0f;
   /// <summary>
   /// Transition progress from 0 (menu offset) to 1 (game offset); the camera position uses
   /// CameraTransition evaluated at this value, not the raw value.
   /// </summary>
   private float m_fCameraTransitionPercent = 0.0f;
   private float m_fTimeLastPlayedSfxArrowMissed;
   /// <summary>
   /// World-space corners of the screen at depth -41, computed once in Awake.
   /// </summary>
   private Vector3 m_vLeftTopPos;
   private Vector3 m_vRightBottomPos;

   private int m_nMaxArrows = 1;
   /// <summary>
   /// Starts high, so the first Update of a round spawns a bird as soon as it is compared with the
   /// wave's CzasSpawnowania.
   /// </summary>
   private float m_fSpawnNewBirdTimer = 100;
   /// <summary>
   /// Width of the _MinMaxBirdHitWaga range; Awake sets it from that vector (0.8 - 0.4 = 0.4 with
   /// the defaults) and the bird-hit volume divides by it.
   /// </summary>
   private float m_fDeltaBirdHitWaga = 1f;

   public int CurrentObjective { get { return m_nCurrentObjective; } set { m_nCurrentObjective = value; } }
   public int LifesLeft { get { return m_nLifesLeft; } set { m_nLifesLeft = value; } }

   public bool PauseMode { get { return m_bPauseMode; } set { m_bPauseMode = value; } }
   /// <summary>
   /// Chance of true equals the shop luck value, e.g. a luck of 0.25 gives true in about a quarter
   /// of calls.
   /// </summary>
   public bool CanSpawnGoldBird { get { return UnityEngine.Random.value < Shop.singleton.getLuck(); } }

   /// <summary>
   /// The setter does nothing when the value is unchanged, so the fever emitters, FEVER_COUNTER,
   /// the fever sound and EventEnableFuryMode fire once per actual on or off change.
   /// </summary>
   public bool IsFuryMode {
      get { return m_bFuryMode; }
      set {
         if(m_bFuryMode != value) {
            m_bFuryMode = value;

            for(int i = 0; i != Fever.Length; ++i) {
               Fever[i].emit = m_bFuryMode;
            }

            if(m_bFuryMode) {
               m_nStatistics[(int)EStatType.FEVER_COUNTER]++;
               FeverAudio.audio.Play();
            }

            if(EventEnableFuryMode != null) EventEnableFuryMode(m_bFuryMode);
         }
      }
   }

   public bool ObjectiveDone { get { return m_bObjectiveDone; } }
   public ECameraState CameraState { get { return m_eCameraState; } set { m_eCameraState = value; } }

   /// <summary>
   /// Setting this also raises BIRDS_IN_A_ROW_MAX when the new value exceeds it, shows the menu's
   /// row counter at exactly 10, and updates the shown number for any value of 10 or more.
   /// </summary>
   public int StatisticsBirdsInARow {
      get { return m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW]; }
      set {
         m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW] = value;

         if(m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW] > m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW_MAX])
            m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW_MAX] = m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW];

         if(m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW] == 10) { // Change Text
            GameMenu.singleton.SetVisibleCounterBirds(true);
         }

         if(m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW] >= 10) { // Set Text
            GameMenu.singleton.NumBirdsInARow = m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW];
         }
      }
   }

   /// <summary>
   /// Holds the best kebab streak seen since the component was created; ResetGame does not clear
   /// it, and EvGameOver saves it when it beats the stored best.
   /// </summary>
   public int StatisticsKebabInARow {
      get { return m_nStatistics[(int)EStatType.KEBAB_IN_A_ROW]; }
      set {
         m_nStatistics[(int)EStatType.KEBAB_IN_A_ROW] = value;
         if(m_nHiScoreKebabInARow < value)
            m_nHiScoreKebabInARow = value;
      }
   }

   /// <summary>
   /// The setter also pushes the value to RageBar, so both stay in step; 8 is the threshold at
   /// which kills switch fury mode on.
   /// </summary>
   public int FuryCounter {
      get { return m_nFuryCounter; }
      set { m_nFuryCounter = value; RageBar.singleton.FeverCounter = value; }
   }

   public int Score { get { return m_nScore; } }

   /// <summary>
   /// A value above m_nMaxArrows is dropped entirely rather than clamped, leaving both the count
   /// and the on-screen number as they were; negative values are accepted.
   /// </summary>
   public int ArrowsNo {
      get { return m_nArrowsNo; }
      set {
         if(value <= m_nMaxArrows) {
            m_nArrowsNo = value;
            GameMenu.singleton.SetTextNumArrows(value);
         }
      }
   }

   public int CurrentWave { get { return m_nCurrentWave; } }
   public int CollectedCoins { get { return m_nCollectedCoins; } }
   /// <summary>
   /// Before storing the new value, the setter records the previous timer as the fury-time best if
   /// it is higher, so resetting to 0 captures the fury time just ended.
   /// </summary>
   public float FuryTimer {
      get { return m_fFuryTimer; }
      set {
         if(m_fHiScoreFuryTime < m_fFuryTimer)
            m_fHiScoreFuryTime = m_fFuryTimer;

         m_fFuryTimer = value;
      }
   }

   /// <summary>
   /// Both this and GetWaveGoldBirds read the current wave's entry, so m_nCurrentWave must stay
   /// inside Waves.
   /// </summary>
   public float WaveSpeedMultipplier { get { return Waves[m_nCurrentWave]._BirdsSpeedMultiplier; } }
   public float CameraTransitionPercent { get { return CameraTransition.Evaluate(m_fCameraTransitionPercent); } }

   public Vector3 LeftTopPos { get { return m_vLeftTopPos; } }
   public Vector3 RightBottomPos { get { return m_vRightBottomPos; } }
   public Kontener GetWaveGoldBirds { get { return Waves[m_nCurrentWave]._GoldBirds; } }

   /// <summary>
   /// Available from the component's context menu in the editor; it clears every PlayerPrefs key,
   /// not only this game's save.
   /// </summary>
   [ContextMenu("Reset Save")]
   private void ResetSave() {
      PlayerPrefs.DeleteAll();
   }

   /// <summary>
   /// Runs before Start and before any event can arrive: it creates the statistics array and
   /// registers the singleton and all event handlers that OnDestroy later removes.
   /// </summary>
   void Awake() {
      FlurryWrapper.startSession("FLURRY_API_KEY", "FLURRY_SECONDARY_API_KEY");
      FlurryWrapper.logEvent("Enter Game", true);

      // With the default range (0.4, 0.8) this gives 0.4, used to scale the bird-hit volume.
      m_fDeltaBirdHitWaga = _MinMaxBirdHitWaga.y - _MinMaxBirdHitWaga.x;

      m_nStatistics = new int[Enum.GetValues(typeof(EStatType)).Length];
      SecurePrefs.SetFloat("GameVesion", 1.8f);
      singleton = this;
      m_fHiScoreFuryTime = SaveGame.HiScoreFuryTime;
      // Projects the top-left and bottom-right screen corners onto world space at depth -41.
      m_vLeftTopPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, -41f));
      m_vRightBottomPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, -41f));

      // Uses the AudioSource on this same GameObject for bird-hit sounds.
      m_COAudioBirdHit = audio;

      // Makes every renderer under the objective text fully transparent, so the text stays hidden
      // until its animation plays.
      Renderer[] coRendereres = _TextObjectiveToDo.GetComponentsInChildren<Renderer>();
      for(int nRenderer = 0; nRenderer < coRendereres.Length; ++nRenderer) {
         Material coMaterial = coRendereres[nRenderer].material;
         Color coColor = coMaterial.color;
         coColor.a = 0.0f;
         coMaterial.color = coColor;
      }

      // The handlers attached here are the ones removed in OnDestroy; because the events are
      // static, a handler that is never removed keeps a reference to this instance after it is
      // destroyed.
      GameMenu.EventBtnResumePressed += EvResumeButton;
      GameMenu.EventBtnPausePressed += EvBtnPausePressed;
      GameMenu.EventBtnMainMenuPressed += EvBtnMainMenuPressed;
      GameMenu.EventBtnNewGamePressed += EvBtnNewGamePressed;
      GameMenu.EventBtnExitSummaryPressed += EvBtnExitSummaryPressed;
      GameMenu.EventBtnPlayPressed += EvBtnPlayPressed;
      GameMenu.EventBtnHelpPressed += EvBtnHelpPressed;
      Bowman.EventShotArrows += EvShotArrows;
      CoinsCustomEmitter.EventCoinsCollected += EvCoinsCollected;
      Arrow.EventCombo += EvCombo;
      Arrow.EventArrowHitNothing += EvArrowHitNothing;
      Arrow.EventArrowHitGround += EvArrowHitTheGround;
      PowerUpManager.EventStartPowerupInstantFury += EvStartPowerupInstantFury;
      PowerUpManager.EventStartPowerupArrowShower += EvStartPowerupArrowShower;
      Bird.EventBirdHitByArrow += EvBirdHitByArrow;
      Bird.EventBirdHitByAnotherArrow += EvBirdHitByArrow;
      Bird.EventBirdKilledByArrow += EvBirdKilledByArrow;
      Bird.EventBirdKilledByPowerDuck += EvBirdKilledByPowerDuck;
      Bird.EventKilledPumpkid += EvKilledPumpikid;
      BirdSkull.EventBirdSkullKilledByArrow += EvBirdSkullKilledByArrow;
      BirdSkull.EventBirdSkullKilledByPowerDuck += EvBirdSkullKilledByPowerDuck;
      BirdKamikaze.EventBirdKamikazeKilledByArrow += EvBirdKilledByArrow;
      BirdKamikaze.EventBirdKamikazeKilledByPowerDuck += EvBirdKilledByPowerDuck;
      BirdBlowup.EventBirdBlowupKilledByArrow += EvBirdKilledByArrow;
      BirdBlowup.EventBirdBlowupKilledByPowerDuck += EvBirdKilledByPowerDuck;
      Tutorial.EventTutorialClosed += EvTutorialClosed;
      IDiCloudEventListener.EventiCloudKeyObjectiveChanged += EvObjectiveChanged;

      // Wide screens (width/height above 1.4, e.g. 1136x640 = 1.775) load the alternate left-side
      // background; 1024x768 = 1.333 keeps the default.
      if(((float)Screen.width / (float)Screen.height) > 1.4f) {
         _LeftSideBG.material.mainTexture = (Texture2D)Resources.Load(_LeftSideTexturePath);
      }

      // NEW RESOLUTION SETTINGS
      if(Screen.width > Screen.height) {
         // Compares the longer side with the shorter one, so a tall portrait screen such as
         // 640x1136 also passes the 1.4 test.
         if(((float)Screen.width / (float)Screen.height) > 1.4f) _LeftSideBG.material.mainTexture = (Texture2D)Resources.Load(_LeftSideTexturePath);
      } else {
         if(((float)Screen.height / (float)Screen.width) > 1.4f) _LeftSideBG.material.mainTexture = (Texture2D)Resources.Load(_LeftSideTexturePath);
      }
      
   }

   /// <summary>
   /// Runs after Awake, so the singleton and statistics array already exist when the saved
   /// objective is read.
   /// </summary>
   void Start() {
      if(IDAdsManager.instance) IDAdsManager.instance.DisplayInterstitial();
      m_fGameTimeTarget = 0.0f;
      MainAnim["Light_Fadein"].wrapMode = WrapMode.Once;
      MainAnim.Play("Light_Fadein");
      // Freezes the default clip of MainAnim, so its pose is set only by writing normalizedTime
      // (UpdateFevermode does this each frame).
      MainAnim[MainAnim.clip.name].speed = 0.0f;
      MainAnim[MainAnim.clip.name].normalizedTime = 1.0f;

      // If the saved objective was completed in an earlier session and is not the last one, move
      // on to the next one; the second read then picks up the cleared status (0).
      UpdateLocalObjectiveStatus();
      if(SaveGame.ObjectivStatus == 1 && SaveGame.ObjectiveCurrIndex < Objectives.Length - 1) {
         SaveGame.ObjectivStatus = 0;
         SaveGame.ObjectiveCurrIndex++;
      }

      UpdateLocalObjectiveStatus();
      m_nCurrentObjective = SaveGame.ObjectiveCurrIndex;
      // Rechecks objective progress once per second, starting one second from now;
      // UpdateObjectives returns early outside game mode.
      InvokeRepeating("UpdateObjectives", 1, 1);

      MainAnim[MainAnim.clip.name].normalizedTime = 0;
      CameraSetOnMenu();

      CheckIfWeekPassedSinceLastPlay();
   }

   /// <summary>
   /// Removes exactly the handlers that Awake added.
   /// </summary>
   void OnDestroy() {
      GameMenu.EventBtnResumePressed -= EvResumeButton;
      GameMenu.EventBtnPausePressed -= EvBtnPausePressed;
      GameMenu.EventBtnMainMenuPressed -= EvBtnMainMenuPressed;
      GameMenu.EventBtnNewGamePressed -= EvBtnNewGamePressed;
      GameMenu.EventBtnExitSummaryPressed -= EvBtnExitSummaryPressed;
      GameMenu.EventBtnPlayPressed -= EvBtnPlayPressed;
      GameMenu.EventBtnHelpPressed -= EvBtnHelpPressed;
      Bowman.EventShotArrows -= EvShotArrows;
      CoinsCustomEmitter.EventCoinsCollected -= EvCoinsCollected;
      Arrow.EventCombo -= EvCombo;
      Arrow.EventArrowHitNothing -= EvArrowHitNothing;
      Arrow.EventArrowHitGround -= EvArrowHitTheGround;
      PowerUpManager.EventStartPowerupInstantFury -= EvStartPowerupInstantFury;
      PowerUpManager.EventStartPowerupArrowShower -= EvStartPowerupArrowShower;
      Bird.EventBirdKilledByArrow -= EvBirdKilledByArrow;
      Bird.EventBirdHitByArrow -= EvBirdHitByArrow;
      Bird.EventBirdHitByAnotherArrow -= EvBirdHitByArrow;
      Bird.EventBirdKilledByPowerDuck -= EvBirdKilledByPowerDuck;
      Bird.EventKilledPumpkid -= EvKilledPumpikid;
      BirdSkull.EventBirdSkullKilledByPowerDuck -= EvBirdSkullKilledByPowerDuck;
      BirdSkull.EventBirdSkullKilledByArrow -= EvBirdSkullKilledByArrow;
      BirdBlowup.EventBirdBlowupKilledByArrow -= EvBirdKilledByArrow;
      BirdBlowup.EventBirdBlowupKilledByPowerDuck -= EvBirdKilledByPowerDuck;
      BirdKamikaze.EventBirdKamikazeKilledByArrow -= EvBirdKilledByArrow;
      BirdKamikaze.EventBirdKamikazeKilledByPowerDuck -= EvBirdKilledByPowerDuck;
      Tutorial.EventTutorialClosed -= EvTutorialClosed;
      IDiCloudEventListener.EventiCloudKeyObjectiveChanged -= EvObjectiveChanged;
   }

   /// <summary>
   /// Per frame: camera transition and fury state are always updated, while spawning and the
   /// game-over check run only during a round.
   /// </summary>
   void Update() {
      UpdateCameraPos();
      UpdateFevermode();

      if(m_bGameMode) {
         // Freeze stops the spawn timer; speed-up advances it by SpeedUpSpeedMultiplier per
         // second, e.g. a multiplier of 2 spawns twice as often.
         if(!PowerUpManager.singleton.IsFreezeEnabled) {
            if(!PowerUpManager.singleton.IsSpeedUpEnabled)
               m_fSpawnNewBirdTimer += Time.deltaTime;
            else
               m_fSpawnNewBirdTimer += Time.deltaTime * PowerUpManager.singleton.SpeedUpSpeedMultiplier;
         }
         if(m_fSpawnNewBirdTimer >= Waves[m_nCurrentWave].CzasSpawnowania) {
            m_fSpawnNewBirdTimer = 0;


            // Weighted random pick: draw in [0, sum of BirdProb] and subtract weights until one
            // covers the draw. Example: weights {1, 3}, draw 2.5 → 2.5 > 1, so subtract to 1.5;
            // 1.5 <= 3, so BirdType[1] spawns.
            float fSum = 0;
            for(int i = 0; i != Waves[m_nCurrentWave].BirdProb.Length; ++i) fSum += Waves[m_nCurrentWave].BirdProb[i];
            float fRnd = UnityEngine.Random.Range(0.0f, fSum);
            for(int i = 0; i != Waves[m_nCurrentWave].BirdType.Length; ++i) {
               if(fRnd <= Waves[m_nCurrentWave].BirdProb[i]) {
                  SpawnBird(Waves[m_nCurrentWave].BirdType[i]);
                  break;
               } else fRnd -= Waves[m_nCurrentWave].BirdProb[i];
            }
         }
         // The round ends once the quiver is empty and no arrow is still flying, or once no lives
         // are left; objectives get a final check first so a goal met on the last shot still
         // counts.
         if((ArrowsNo <= 0 && Arrow.GetNumActiveFlyingArrows() == 0) || m_nLifesLeft <= 0) {
            UpdateObjectives();
            EvGameOver();
         }
      }

      DEBUG_MODE();
   }

   /// <summary>
   /// Dispatches on the camera state; STOP leaves the camera where it is.
   /// </summary>
   void UpdateCameraPos() {
      switch(m_eCameraState) {
      case ECameraState.STOP: break;
      case ECameraState.MOVE_LEFT:
         UpdateCameraMoveLeft();
         break;
      case ECameraState.MOVE_RIGHT:
         UpdateCameraMoveRight();
         break;
      }
   }

   void UpdateCameraMoveLeft() {
      // Progress grows by 0.36 per second, so a full menu-to-game move takes about 2.8 seconds (1
      // / 0.36).
      m_fCameraTransitionPercent += 0.36f * Time.smoothDeltaTime;
      m_fCameraTransitionPercent = Mathf.Clamp01(m_fCameraTransitionPercent);

      Vector3 coCamPos = Camera.main.transform.position;
      coCamPos.x = Mathf.Lerp(CameraOffsetMenu, CameraOffsetGame, CameraTransition.Evaluate(m_fCameraTransitionPercent));
      Camera.main.transform.position = coCamPos;

      // Reaching the game side starts the round: game mode is switched on, the light fade-in is
      // replayed if it was playing when Play was pressed, and, unless this is the tutorial's first
      // run, the first wave and objective text follow after 0.1 s.
      if(m_fCameraTransitionPercent >= 1.0f) {
         m_eCameraState = ECameraState.STOP;
         m_bGameMode = true;
         if(m_bWasAnimFadeInPlaying) StartCoroutine(PlayAnimFadeIn());

         if(!Tutorial.singleton.FirstTime) {
            Invoke("EvNextWave", 0.1f);
            Invoke("ShowTextObjectiveToDo", 0.1f);
         }

         if(EventCameraReachedLeft != null) EventCameraReachedLeft();
      }
   }

   /// <summary>
   /// Clears per-round state and reloads the quiver size, arrow count and lives from the shop;
   /// coins already collected are not banked here.
   /// </summary>
   private void ResetGame() {
      m_bObjectiveDone = false;

      m_nScore = 0;
      m_nCurrentWave = 0;

      // Goes through the property so the menu's row counter is also updated.
      StatisticsBirdsInARow = 0;
      m_nStatistics[(int)EStatType.SKULL_KILLED_FREEZE] = 0;
      m_nStatistics[(int)EStatType.BIRD_KILLED_FREEZE] = 0;
      m_nStatistics[(int)EStatType.BIRD_KILLED_SPEED_UP] = 0;
      m_nStatistics[(int)EStatType.FEVER_COUNTER] = 0;
      m_nStatistics[(int)EStatType.BIRDS_KILLED] = 0;
      m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW_MAX] = 0;
      m_nStatistics[(int)EStatType.COMBO_COUNTER] = 0;
      m_nStatistics[(int)EStatType.KEBAB_IN_A_ROW] = 0;
      m_nStatistics[(int)EStatType.ARROW_MAX_KILLED] = 0;
      m_nStatistics[(int)EStatType.FALLING_ARROW_KILL_COUNT] = 0;

      // Goes through the property, so the previous round's fury time is recorded as the best
      // before being cleared.
      FuryTimer = 0;
      m_fGameTimeTarget = 0;
      m_nCollectedCoins = 0;
      m_nCurrentWaveBirdsToShoot = Waves[0].BirdsToShoot;

      IsFuryMode = false;
      FuryCounter = 0;
      m_fBirdHitInterval = 0.0f;

      // m_nMaxArrows must be set before ArrowsNo, because the ArrowsNo setter drops any value
      // above the current maximum.
      m_nMaxArrows = Shop.singleton.getQuiver();
      ArrowsNo = Shop.singleton.getArrowsNo();
      m_nLifesLeft = Shop.singleton.getPumpkinsNo();

      if(EventUpdateNumCoins != null) EventUpdateNumCoins(m_nCollectedCoins);
   }

   private void _PlayButtonDelayed() {
      Rooster.audio.Play();
   }

   /// <summary>
   /// Called 1 s after New Game; unlike the Play path there is no camera move, so the round and its
   /// first wave start here.
   /// </summary>
   private void _NewGameButtonDelayed() {
      Rooster.audio.Play();
      m_bGameMode = true;
      Invoke("EvNextWave", 0.1f);
      Invoke("ShowTextObjectiveToDo", 0.1f);
   }

   /// <summary>
   /// Rewinds the objective-text animation to its first frame and waits one frame before stopping
   /// it, so the rewound (transparent) pose is shown rather than the pose at the moment of the
   /// call.
   /// </summary>
   private IEnumerator StopAnimTextObjectiveToDo() {
      Animation animSave = _TextObjectiveToDo.animation;
      if(animSave.isPlaying) {
         animSave[animSave.clip.name].time = 0.0f;
         yield return null;
         animSave.Stop();
      }
   }

   /// <summary>
   /// Jumps Light_Fadein to its end, waits one frame, then starts MainAnim's default animation.
   /// </summary>
   private IEnumerator PlayAnimFadeIn() {
      m_bWasAnimFadeInPlaying = false;
      MainAnim["Light_Fadein"].normalizedTime = 1.0f;
      MainAnim.Play("Light_Fadein");
      yield return null;
      MainAnim.Play();
   }

   private void EvCoinsCollected(int nGold) {
      // Coins count double during fury mode, e.g. a pickup of 5 adds 10.
      if(m_bFuryMode) nGold *= 2;
      m_nCollectedCoins += nGold;
      if(EventUpdateNumCoins != null) EventUpdateNumCoins(m_nCollectedCoins);
   }

   private void EvBtnPausePressed() {
      m_bGameMode = false;
      m_bPauseMode = true;
   }

   private void EvResumeButton() {
      m_bGameMode = true;
      m_bPauseMode = false;
   }

   /// <summary>
   /// Banks the round's coins, stops the round and fury, sends the camera back to the menu, and
   /// advances the objective if it was completed.
   /// </summary>
   private void EvBtnMainMenuPressed() {
      SaveGame.Coins += m_nCollectedCoins;
      m_bGameMode = false;
      IsFuryMode = false;
      FuryCounter = 0;
      m_fBirdHitInterval = 0.0f;
      CameraState = ECameraState.MOVE_RIGHT;

      isObjectivesdDone();
      StartCoroutine(StopAnimTextObjectiveToDo());
   }

   private void EvBtnHelpPressed() {
      m_bGameMode = true;
      m_bPauseMode = false;
      StartCoroutine(StopAnimTextObjectiveToDo());
   }

   /// <summary>
   /// Coins are banked only when leaving a paused round; after a game over, EvGameOver has already
   /// added them.
   /// </summary>
   private void EvBtnNewGamePressed() {
      if(m_bPauseMode) {
         SaveGame.Coins += m_nCollectedCoins;
      }
      isObjectivesdDone();
      ResetGame();
      m_bGameMode = false;
      m_bPauseMode = false;
      // The round restarts 1 s later in _NewGameButtonDelayed.
      Invoke("_NewGameButtonDelayed", 1f);
   }

   private void EvBtnExitSummaryPressed() {
      CameraState = ECameraState.MOVE_RIGHT;
   }

   /// <summary>
   /// Only starts the camera move; the round itself begins in UpdateCameraMoveLeft once the camera
   /// reaches the game side.
   /// </summary>
   private void EvBtnPlayPressed() {
      ResetGame();
      Invoke("_PlayButtonDelayed", 1f);
      // Remembered here so the fade-in can be replayed when the camera arrives.
      m_bWasAnimFadeInPlaying = MainAnim.IsPlaying("Light_Fadein");
      CameraState = ECameraState.MOVE_LEFT;
      MainAnim.Play();
   }

   public void ShowTextObjectiveToDo() {
      _TextObjectiveToDo.text = Objectives[m_nCurrentObjective].GetTextObjective();
      _TextObjectiveToDo.animation.Play();
   }

   private void UpdateCameraMoveRight() {
      // Same rate as the move left, but toward 0; game mode is not changed here.
      m_fCameraTransitionPercent -= 0.36f * Time.smoothDeltaTime;
      m_fCameraTransitionPercent = Mathf.Clamp01(m_fCameraTransitionPercent);

      Vector3 coCamPos = Camera.main.transform.position;
      coCamPos.x = Mathf.Lerp(CameraOffsetMenu, CameraOffsetGame, CameraTransition.Evaluate(m_fCameraTransitionPercent));
      Camera.main.transform.position = coCamPos;

      if(m_fCameraTransitionPercent <= 0.0f) {
         m_eCameraState = ECameraState.STOP;
         if(EventCameraReachedRight != null) EventCameraReachedRight();
      }
   }

   /// <summary>
   /// Clears fury when no bird has been killed within FeverHitInterval seconds, except while the
   /// instant-fury power-up is active.
   /// </summary>
   private void UpdateFevermode() {
      //update feverCounter
      if(!PowerUpManager.singleton.IsFuryEnabled) {
         m_fBirdHitInterval += Time.deltaTime;
         if(m_fBirdHitInterval > FeverHitInterval) { // czy znów jeszcze nie trafiono innego ptaka?
            FuryCounter = 0;
            if(m_bFuryMode) {
               FuryTimer = 0;
               IsFuryMode = false;
            }
         }
      }

      // update fury timer
      if(m_bFuryMode) m_fFuryTimer += Time.deltaTime;

      //update Foreground game animation
      m_fGameTimeTarget = FuryCounter / 8.0f;
      m_fGameTime = Mathf.Lerp(m_fGameTime, m_fGameTimeTarget, 3.0f * Time.smoothDeltaTime);
      MainAnim[MainAnim.clip.name].normalizedTime = Mathf.Lerp(MainAnim[MainAnim.clip.name].normalizedTime, m_fGameTime, 1.5f * Time.smoothDeltaTime);

      //update smoke color
      _FogParticles.material.SetColor("_LightColor", _BackLight.color);
   }

   /// <summary>
   /// CameraSetOnGame and CameraSetOnMenu snap the camera's x to one end of the transition without
   /// animating or changing the camera state.
   /// </summary>
   public void CameraSetOnGame() {
      Vector3 coCamPos = Camera.main.transform.position;
      coCamPos.x = CameraOffsetGame;
      Camera.main.transform.position = coCamPos;
   }

   public void CameraSetOnMenu() {
      Vector3 coCamPos = Camera.main.transform.position;
      coCamPos.x = CameraOffsetMenu;
      Camera.main.transform.position = coCamPos;
   }

   /// <summary>
   /// For each stat, a better result this round replaces the saved best (and sets a "new best" flag
   /// for some), and then the saved best, not this round's value, is reported to the leaderboard.
   /// </summary>
   private void ReportScores() {
      //score
      int nScore = m_nScore;
      if(nScore > SaveGame.HighScore) {
         SaveGame.HighScore = nScore;
         SecurePrefs.SetInt("NewPointsHi", 1);
         TSingleton<TGameCenterWrapper>.singleton.ReportScore(nScore, "Zombirds.Leaderboard.Scores");
      } else {
         nScore = SaveGame.HighScore;
         TSingleton<TGameCenterWrapper>.singleton.ReportScore(nScore, "Zombirds.Leaderboard.Scores");
      }
      // birds in a row
      if(m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW_MAX] > SaveGame.HighScoreBirdsInARow) {
         SaveGame.HighScoreBirdsInARow = m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW_MAX];
         SecurePrefs.SetInt("NewBirdsRowsHi", 1);
      }
      TSingleton<TGameCenterWrapper>.singleton.ReportScore(SaveGame.HighScoreBirdsInARow, "Zombirds.Leaderboard.Combo");
      //num of kills
      if(m_nStatistics[(int)EStatType.BIRDS_KILLED] > SaveGame.HighScoreBirds) {
         SaveGame.HighScoreBirds = m_nStatistics[(int)EStatType.BIRDS_KILLED];
         SecurePrefs.SetInt("NewBirdssHi", 1);
      }
      TSingleton<TGameCenterWrapper>.singleton.ReportScore(SaveGame.HighScoreBirds, "Zombirds.Leaderboard.OneGame");
      //gold
      if(m_nCollectedCoins > SaveGame.HiScoreCollectedGold) {
         SaveGame.HiScoreCollectedGold = m_nCollectedCoins;
      }
      TSingleton<TGameCenterWrapper>.singleton.ReportScore(SaveGame.HiScoreCollectedGold, "Zombirds.Leaderboard.Coins");
      //total birds
      TSingleton<TGameCenterWrapper>.singleton.ReportScore(StatisticsManager.singleton.TotalBirdsKilled, "Zombirds.Leaderboard.Total");
      //fury time
      if(m_fHiScoreFuryTime > SaveGame.HiScoreFuryTime) {
         SaveGame.HiScoreFuryTime = m_fHiScoreFuryTime;
      }
      // The fury time is cut to whole seconds for reporting, e.g. 12.7 becomes 12.
      TSingleton<TGameCenterWrapper>.singleton.ReportScore((long)SaveGame.HiScoreFuryTime, "Zombirds.Leaderboard.FuryTime");
   }

   /// <summary>
   /// The container may return no bird, in which case nothing spawns.
   /// </summary>
   void SpawnBird(Kontener Emiter) {
      GameObject coBird = Emiter.GetItemCanBeNull();

      if(coBird != null) {
         coBird.GetComponent<Bird>().Activate();
      }
   }

   /// <summary>
   /// Example: 10 points in fury mode → 20, with a speed-up multiplier of 2 → 40, then times the
   /// current objective's ScoreMultiplier, e.g. 3 → 120 added to the score.
   /// </summary>
   public void AddPoints(int points) {
      if(m_bFuryMode) points *= 2;
      if(PowerUpManager.singleton.IsSpeedUpEnabled) points *= PowerUpManager.singleton.SpeedUpPointsMultiplier;
      m_nScore += points * GetCombo();
      GameMenu.singleton.UpdateScore(m_nScore);
   }

   private void UpdateLocalObjectiveStatus() {
      m_nObjectiveStatus = SaveGame.ObjectivStatus;
   }

   /// <summary>
   /// Advances to the next objective when the saved one is completed and is not the last. The saved
   /// index is incremented only if the local index still matches it; otherwise the local index just
   /// adopts the saved one. Returns whether anything changed.
   /// </summary>
   public bool isObjectivesdDone() {
      if(SaveGame.ObjectivStatus == 1 && SaveGame.ObjectiveCurrIndex < Objectives.Length - 1) {
         SaveGame.ObjectivStatus = 0;
         if(m_nCurrentObjective == SaveGame.ObjectiveCurrIndex) {
            SaveGame.ObjectiveCurrIndex++;
         }
         m_nCurrentObjective = SaveGame.ObjectiveCurrIndex;
         m_nObjectiveStatus = 0;
         return true;
      }
      return false;
   }

   /// <summary>
   /// Marks the current objective as done both locally and in SaveGame; the index is not moved here
   /// but on the next Start, menu return or new game.
   /// </summary>
   private void ObjectiveAchieved() {
      m_nObjectiveStatus = 1;
      m_bObjectiveDone = true;
      SaveGame.ObjectivStatus = 1;

      if(EventObjectiveAchieved != null) {
         EventObjectiveAchieved(Objectives[m_nCurrentObjective].GetTextObjective());
      }
   }

   /// <summary>
   /// Used for objectives that are reached by an event rather than by a counter; ignored outside a
   /// round or once the objective is already completed.
   /// </summary>
   public void EvObjectiveDone(sObjective.ObjectiveTypes eObjectiveType) {
      if(!m_bGameMode || m_nObjectiveStatus != 0) return;

      if(Objectives[m_nCurrentObjective].ToDo == eObjectiveType) {
         ObjectiveAchieved();
      }
   }

   /// <summary>
   /// Compares the counter that belongs to the current objective's type with its target. Types not
   /// listed leave the objective untouched here.
   /// </summary>
   public void UpdateObjectives() {
      if(!m_bGameMode || m_bObjectiveDone || m_nObjectiveStatus != 0) return;

      switch(Objectives[m_nCurrentObjective].ToDo) {

      case sObjective.ObjectiveTypes.BIRDS_TOTAL:
         if(m_nStatistics[(int)EStatType.BIRDS_KILLED] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.BIRDS_IN_ROW:
         if(m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.COINS:
         if(m_nCollectedCoins >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.SCORE:
         if(m_nScore >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.KEBAB_X:
         if(m_nStatistics[(int)EStatType.ARROW_MAX_KILLED] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.KEBABS_IN_ROW:
         if(m_nStatistics[(int)EStatType.KEBAB_IN_A_ROW] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;

      // Needs all three shop values at or above HowManyToDo, plus a streak of at least 20 birds in
      // a row during the round.
      case sObjective.ObjectiveTypes.SHOP_UPGRADES:
         if(Shop.singleton.GetShopValues("Shop_Arrows") >= Objectives[m_nCurrentObjective].HowManyToDo &&
           Shop.singleton.GetShopValues("Shop_Pumpkins") >= Objectives[m_nCurrentObjective].HowManyToDo &&
           Shop.singleton.GetShopValues("Shop_Luck") >= Objectives[m_nCurrentObjective].HowManyToDo &&
           m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW] >= 20
           ) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.SHOP_UPGRADES_4:
         if(Shop.singleton.GetShopValues("Shop_Arrows") >= 4 &&
           Shop.singleton.GetShopValues("Shop_Pumpkins") >= 4 &&
           Shop.singleton.GetShopValues("Shop_Luck") >= 4 &&
           m_nStatistics[(int)EStatType.ARROW_MAX_KILLED] >= 4
           ) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.FALLING_ARROW:
         if(m_nStatistics[(int)EStatType.FALLING_ARROW_KILL_COUNT] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;

      case sObjective.ObjectiveTypes.ENTER_FURY:
         if(m_nStatistics[(int)EStatType.FEVER_COUNTER] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.TIME_IN_FURY:
         if(m_fFuryTimer >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;

      // Adds up the eight character shop values; at least one plus a 40-bird streak completes it.
      case sObjective.ObjectiveTypes.SHOP_CHARACTER:
         int nCount = 0;
         nCount += Shop.singleton.GetShopValues("Shop_character1");
         nCount += Shop.singleton.GetShopValues("Shop_character2");
         nCount += Shop.singleton.GetShopValues("Shop_character3");
         nCount += Shop.singleton.GetShopValues("Shop_character4");
         nCount += Shop.singleton.GetShopValues("Shop_character5");
         nCount += Shop.singleton.GetShopValues("Shop_character6");
         nCount += Shop.singleton.GetShopValues("Shop_character7");
         nCount += Shop.singleton.GetShopValues("Shop_character8");
         if(nCount >= 1 && m_nStatistics[(int)EStatType.BIRDS_IN_A_ROW] >= 40) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.SHOP_CHARACTER_3:
         int nCount2 = 0;
         nCount2 += Shop.singleton.GetShopValues("Shop_character1");
         nCount2 += Shop.singleton.GetShopValues("Shop_character2");
         nCount2 += Shop.singleton.GetShopValues("Shop_character3");
         nCount2 += Shop.singleton.GetShopValues("Shop_character4");
         nCount2 += Shop.singleton.GetShopValues("Shop_character5");
         nCount2 += Shop.singleton.GetShopValues("Shop_character6");
         nCount2 += Shop.singleton.GetShopValues("Shop_character7");
         nCount2 += Shop.singleton.GetShopValues("Shop_character8");
         if(nCount2 >= 2 && m_nScore >= 750000) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.SHOP_CHARACTER_ALL:
         int nCount3 = 0;
         nCount3 += Shop.singleton.GetShopValues("Shop_character1");
         nCount3 += Shop.singleton.GetShopValues("Shop_character2");
         nCount3 += Shop.singleton.GetShopValues("Shop_character3");
         nCount3 += Shop.singleton.GetShopValues("Shop_character4");
         nCount3 += Shop.singleton.GetShopValues("Shop_character5");
         nCount3 += Shop.singleton.GetShopValues("Shop_character6");
         nCount3 += Shop.singleton.GetShopValues("Shop_character7");
         nCount3 += Shop.singleton.GetShopValues("Shop_character8");
         if(nCount3 >= 5 && m_nCollectedCoins >= 2500) {
            ObjectiveAchieved();
         }
         break;

      case sObjective.ObjectiveTypes.COLLECT_ARROWS:
         if(ArrowsNo >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.WAVE_NO_GOLD:
         // Compares the wave index with the target, so the goal needs wave index HowManyToDo or
         // later with no coins collected this round.
         if(m_nCurrentWave >= Objectives[m_nCurrentObjective].HowManyToDo && m_nCollectedCoins == 0) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.UPGRADE_ARROWS:
         if(Shop.singleton.GetShopValues("Shop_Arrows") >= Objectives[m_nCurrentObjective].HowManyToDo && m_nScore >= 10000) {
            ObjectiveAchieved();
         }
         break;

      case sObjective.ObjectiveTypes.KILL_SPEED:
         if(m_nStatistics[(int)EStatType.BIRD_KILLED_SPEED_UP] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.KILL_FROZEN:
         if(m_nStatistics[(int)EStatType.BIRD_KILLED_FREEZE] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.FROZEN_SKULL:
         if(m_nStatistics[(int)EStatType.SKULL_KILLED_FREEZE] >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      case sObjective.ObjectiveTypes.USE_SPEED:
         if(PowerUpManager.singleton.getTotalUsePowerup(PowerUpManager.EPowerupType.SPEED_UP) >= Objectives[m_nCurrentObjective].HowManyToDo) {
            ObjectiveAchieved();
         }
         break;
      }
   }

   /// <summary>
   /// Sets the kill quota for the wave that m_nCurrentWave now points to and announces it.
   /// </summary>
   public void EvNextWave() {
      m_nCurrentWaveBirdsToShoot = Waves[m_nCurrentWave].BirdsToShoot;
      _SfxNextWave.Play();
      if(EventNextWave != null) EventNextWave(m_nCurrentWave);
   }

   /// <summary>
   /// Returns the current objective's score multiplier, so the score rate changes with the
   /// objective the player is on.
   /// </summary>
   public int GetCombo() {
      return Objectives[singleton.m_nCurrentObjective].ScoreMultiplier;
   }

   /// <summary>
   /// Picks the kebab emitter from the number of birds on one arrow: 2 birds → index 0, 3 → index
   /// 1, clamped to the last emitter; fewer than 2 also use index 0.
   /// </summary>
   public void EvCombo(Arrow coArrow, int ile) {
      int nKebab = Mathf.Clamp(ile - 2, 0, Kebaby.Length - 1);
      Kebaby[nKebab].transform.position = coArrow.Position;
      Kebaby[nKebab].Emit();
   }

   /// <summary>
   /// Ends the round: stops fury, saves the bests for fury time, combo and kebab streak, banks the
   /// coins, reports scores, then notifies listeners.
   /// </summary>
   private void EvGameOver() {
      m_bGameMode = false;
      IsFuryMode = false;

      StartCoroutine(StopAnimTextObjectiveToDo());

      m_fBirdHitInterval = 0.0f;

      if(m_fHiScoreFuryTime < m_fFuryTimer) {
         m_fHiScoreFuryTime = m_fFuryTimer;
      }

      if(m_nHiScoreCombo < m_nStatistics[(int)EStatType.COMBO_COUNTER]) {
         m_nHiScoreCombo = m_nStatistics[(int)EStatType.COMBO_COUNTER];
      }

      if(m_nHiScoreKebabInARow > SaveGame.HiScoreKebabInARow) {
         SaveGame.HiScoreKebabInARow = m_nHiScoreKebabInARow;
      }

      SaveGame.Coins += m_nCollectedCoins;
      ReportScores();

      if(EventGameOver != null) EventGameOver();
   }

   /// <summary>
   /// Enabling sets the kill interval far negative so the FeverHitInterval timeout in
   /// UpdateFevermode stays away for a long time; disabling restarts the interval from 0 with the
   /// counter kept full.
   /// </summary>
   private void EvStartPowerupInstantFury(bool bEnable) {
      if(bEnable) {
         IsFuryMode = bEnable;
         m_fBirdHitInterval = -10000000;
         FuryCounter = 8;
      } else {
         m_fBirdHitInterval = 0;
         FuryCounter = 8;
      }
   }

   /// <summary>
   /// An arrow-shower power-up started while in fury mode counts for the FURY_RAIN objective.
   /// </summary>
   private void EvStartPowerupArrowShower() {
      if(IsFuryMode) {
         EvObjectiveDone(sObjective.ObjectiveTypes.FURY_RAIN);
      }
   }

   /// <summary>
   /// A miss records the combo best, then resets the bird streak (through the property, for the
   /// menu) and the combo counter.
   /// </summary>
   private void EvArrowHitNothing(Arrow coArrow) {
      if(m_nHiScoreCombo < m_nStatistics[(int)EStatType.COMBO_COUNTER])
         m_nHiScoreCombo = m_nStatistics[(int)EStatType.COMBO_COUNTER];

      StatisticsBirdsInARow = 0;
      m_nStatistics[(int)EStatType.COMBO_COUNTER] = 0;
   }

   public void OnApplicationPause(bool pause) {
      if(pause) {
         FlurryWrapper.endTimedEvent("Enter Game");
         FlurryWrapper.logEvent("Left Game", false);
      } else {
         FlurryWrapper.logEvent("Enter Game", true);
      }
   }

   protected void CheckIfWeekPassedSinceLastPlay() {
   }

   /// <summary>
   /// Generic access to m_nStatistics by stat type for other components; no bounds or side effects
   /// beyond the array write.
   /// </summary>
   public void StatisticsIncValue(EStatType eType) {
      m_nStatistics[(int)eType]++;
   }

   public void StatisticsDecValue(EStatType eType) {
      m_nStatistics[(int)eType]--;
   }

   public void StatisticsSetValue(EStatType eType, int nValue) {
      m_nStatistics[(int)eType] = nValue;
   }

   public int StatisticsGetValue(EStatType eType) {
      return m_nStatistics[(int)eType];
   }

   /// <summary>
   /// Throttles the miss sound: with the default 3 s, calls within 3 s of the last played one are
   /// silent.
   /// </summary>
   public void PlaySfxArrowMissedBird() {
      if(Time.time - m_fTimeLastPlayedSfxArrowMissed >= _MinTimeToPlaySfxMissedBird) {
         m_fTimeLastPlayedSfxArrowMissed = Time.time;
         _SfxMissedBird.Play();
      }
   }

   /// <summary>
   /// Spends arrows unless unlimited arrows are active; the last-arrow effects run only when the
   /// count is exactly 0 afterwards.
   /// </summary>
   private void EvShotArrows(int nNumArrows) {
      if(!PowerUpManager.singleton.IsUnlimitedArrowsEnabled) {
         ArrowsNo -= nNumArrows;
      }
      if(ArrowsNo == 0) {
         EvLastArrow();
         if(EventShotLastArrow != null) EventShotLastArrow();
      }
   }

   /// <summary>
   /// Stopping first restarts the light animation from its beginning even if it is still playing.
   /// </summary>
   public void EvLastArrow() {
      LastArrowLight.Stop();	
      LastArrowLight.Play();
      Invoke("PlaySfxLastArrow", 0.2f);
   }

   /// <summary>
   /// Plays one random last-arrow sound among those not already playing; if all three are busy,
   /// nothing plays.
   /// </summary>
   private void PlaySfxLastArrow() {
      List<AudioSource> listToPlay = new List<AudioSource>();

      if(!_SfxLastArrow.isPlaying) listToPlay.Add(_SfxLastArrow);
      if(!_SfxLastArrow2.isPlaying) listToPlay.Add(_SfxLastArrow2);
      if(!_SfxLastArrow3.isPlaying) listToPlay.Add(_SfxLastArrow3);

      if(listToPlay.Count > 0) {
         listToPlay[UnityEngine.Random.Range(0, listToPlay.Count)].Play();
      }
   }

   /// <summary>
   /// Closing the help tutorial leaves the round paused.
   /// </summary>
   private void EvTutorialClosed(Tutorial.EType eType) {
      if(eType == Tutorial.EType.HELP) { // pause
         m_bGameMode = false;
         m_bPauseMode = true;
      }
   }


   public float _MinTimeToPlaySfxMissedBird = 3f;
   /// <summary>
   /// Expected range of HitWaga, used by the bird-hit volume; Awake caches its width in
   /// m_fDeltaBirdHitWaga.
   /// </summary>
   public Vector2 _MinMaxBirdHitWaga = new Vector2(0.4f, 0.8f);
   AudioSource m_COAudioBirdHit;
   /// <summary>
   /// Any hit during a round gives back one arrow (subject to the ArrowsNo maximum) and plays a hit
   /// sound with random pitch.
   /// </summary>
   private void EvBirdHitByArrow(Bird coBird, Arrow coArrow) {
      if(m_bGameMode) {
         m_COAudioBirdHit.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
         // Louder for lighter hits: with the range 0.4–0.8, HitWaga 0.4 → 1.0, 0.6 → 0.75 + 0.25 ×
         // 0.5 = 0.875, 0.8 → 0.75.
         m_COAudioBirdHit.volume = 0.75f + 0.25f * (1f - (coBird.HitWaga - _MinMaxBirdHitWaga.x) / m_fDeltaBirdHitWaga);
         m_COAudioBirdHit.Play();

         ArrowsNo += 1;

         if(!_AnimExtraArrow.isPlaying) _AnimExtraArrow.Play();
      }
   }

   /// <summary>
   /// Seconds allowed between kills before UpdateFevermode clears the fury counter.
   /// </summary>
   public float FeverHitInterval = 2.2f;
   public float SpeedMod1 = 1.0f;
   public float SpeedMod2 = 0.5f;

   /// <summary>
   /// Shared kill bookkeeping. bAddFury adds to the fury counter (arrow kills), bBurn plays the
   /// flame sound (power-duck kills), and bSpawnSkull allows a gold-bird spawn.
   /// </summary>
   private void EvBirdKilled(Bird coBird, bool bAddFury, bool bBurn, bool bSpawnSkull) {
      if(m_bGameMode) {
         m_nStatistics[(int)EStatType.BIRDS_KILLED]++;
         StatisticsBirdsInARow++;

         if(PowerUpManager.singleton.IsFreezeEnabled)
            m_nStatistics[(int)EStatType.BIRD_KILLED_FREEZE]++;
         if(PowerUpManager.singleton.IsSpeedUpEnabled)
            m_nStatistics[(int)EStatType.BIRD_KILLED_SPEED_UP]++;

         // A kill restarts the fury timeout.
         m_fBirdHitInterval = 0;

         m_nCurrentWaveBirdsToShoot--;

         if(bAddFury) {
            FuryCounter++;

            if(!m_bFuryMode && FuryCounter >= 8) {
               IsFuryMode = true;
            }
         }

         // Moves to the next wave when the quota is met, except on the last wave, which continues
         // with its quota below zero.
         if(m_nCurrentWaveBirdsToShoot <= 0 && m_nCurrentWave + 1 < Waves.Length) {
            m_nCurrentWave++;
            EvNextWave();
         }

         if(bSpawnSkull && CanSpawnGoldBird)
            SpawnBird(GetWaveGoldBirds);
      }
      // The flame sound plays even outside a round; it picks one of two sources at even odds.
      if((bAddFury && IsFuryMode) || bBurn) {
         if(UnityEngine.Random.value < 0.5)
            _SfxKilledByFlame.Play();
         else
            _SfxKilledByFlame2.Play();
      }
   }

   /// <summary>
   /// Counts a kill by arrow as a hit too (arrow refund and sound), then adds the kill bookkeeping.
   /// </summary>
   private void EvBirdKilledByArrow(Bird coBird, Arrow coArrow) {
      EvBirdHitByArrow(coBird, coArrow);
      EvBirdKilled(coBird, true, false, true);

      if(m_bGameMode) {
         if(m_nStatistics[(int)EStatType.ARROW_MAX_KILLED] < coArrow.NumBirdsKilled)
            m_nStatistics[(int)EStatType.ARROW_MAX_KILLED] = coArrow.NumBirdsKilled;
         // An arrow moving downward at the moment of the kill counts toward the falling-arrow
         // objective.
         if(coArrow.CORigidbody.velocity.y < 0) {
            m_nStatistics[(int)EStatType.FALLING_ARROW_KILL_COUNT]++;
         }

         m_nStatistics[(int)EStatType.COMBO_COUNTER] += coArrow.NumBirdsKilled;
         // Points are multiplied by the birds on this arrow and the current streak, which already
         // includes this kill, e.g. 10 × 2 × 5 = 100 before AddPoints.
         AddPoints(coBird.Punkty * coArrow.NumBirdsKilled * StatisticsBirdsInARow);
      }
   }

   /// <summary>
   /// Same as a normal arrow kill, but never spawns a gold bird and also counts skulls killed
   /// during freeze.
   /// </summary>
   private void EvBirdSkullKilledByArrow(BirdSkull coBird, Arrow coArrow) {
      EvBirdHitByArrow(coBird, coArrow);
      EvBirdKilled(coBird, true, false, false);

      if(m_bGameMode) {
         if(PowerUpManager.singleton.IsFreezeEnabled)
            m_nStatistics[(int)EStatType.SKULL_KILLED_FREEZE]++;
         if(m_nStatistics[(int)EStatType.ARROW_MAX_KILLED] < coArrow.NumBirdsKilled)
            m_nStatistics[(int)EStatType.ARROW_MAX_KILLED] = coArrow.NumBirdsKilled;
         if(coArrow.CORigidbody.velocity.y < 0) {
            m_nStatistics[(int)EStatType.FALLING_ARROW_KILL_COUNT]++;
         }

         m_nStatistics[(int)EStatType.COMBO_COUNTER] += coArrow.NumBirdsKilled;
         AddPoints(coBird.Punkty * coArrow.NumBirdsKilled * StatisticsBirdsInARow);
      }
   }

   /// <summary>
   /// Power-duck kills give no fury, no arrow refund and no combo; points scale only with the
   /// streak.
   /// </summary>
   private void EvBirdKilledByPowerDuck(Bird coBird, PowerDuck coPowerduck) {
      EvBirdKilled(coBird, false, true, true);

      if(m_bGameMode) {
         AddPoints(coBird.Punkty * StatisticsBirdsInARow);
      }
   }

   private void EvBirdSkullKilledByPowerDuck(Bird coBird, PowerDuck coPowerduck) {
      EvBirdKilled(coBird, false, true, false);

      if(m_bGameMode) {
         if(PowerUpManager.singleton.IsFreezeEnabled)
            m_nStatistics[(int)EStatType.SKULL_KILLED_FREEZE]++;
         AddPoints(coBird.Punkty * StatisticsBirdsInARow);
      }
   }

   /// <summary>
   /// Runs whether or not a round is active; the game-over check in Update reacts when lives reach
   /// zero.
   /// </summary>
   private void EvKilledPumpikid(Bird coBird) {
      m_nLifesLeft--;
      if(EventLostLife != null) EventLostLife(m_nLifesLeft);
   }

   /// <summary>
   /// An arrow that landed with two or more birds extends the kebab streak; any other landing arrow
   /// resets it.
   /// </summary>
   private void EvArrowHitTheGround(Arrow coArrow) {
      if(coArrow.NumBirdsKilled >= 2) {
         StatisticsKebabInARow++;
      } else {
         StatisticsKebabInARow = 0;
      }
   }

   /// <summary>
   /// Adopts the saved objective index after an external change and refreshes the text, playing its
   /// animation only during a round.
   /// </summary>
   private void EvObjectiveChanged() {
      m_nCurrentObjective = SaveGame.ObjectiveCurrIndex;
      _TextObjectiveToDo.text = Objectives[m_nCurrentObjective].GetTextObjective();
      if(m_bGameMode) _TextObjectiveToDo.animation.Play();
   }

   /// <summary>
   /// Because of the Conditional attribute, the call in Update is compiled only when the DEBUG_MODE
   /// symbol is defined.
   /// </summary>
   [System.Diagnostics.Conditional("DEBUG_MODE")]
   private void DEBUG_MODE() {
      // Number keys 1–9 spawn a bird from the matching container in _Konteners.
      if(Input.GetKeyDown(KeyCode.Alpha1)) SpawnBird(_Konteners[0]);
      if(Input.GetKeyDown(KeyCode.Alpha2)) SpawnBird(_Konteners[1]);
      if(Input.GetKeyDown(KeyCode.Alpha3)) SpawnBird(_Konteners[2]);
      if(Input.GetKeyDown(KeyCode.Alpha4)) SpawnBird(_Konteners[3]);
      if(Input.GetKeyDown(KeyCode.Alpha5)) SpawnBird(_Konteners[4]);
      if(Input.GetKeyDown(KeyCode.Alpha6)) SpawnBird(_Konteners[5]);
      if(Input.GetKeyDown(KeyCode.Alpha7)) SpawnBird(_Konteners[6]);
      if(Input.GetKeyDown(KeyCode.Alpha8)) SpawnBird(_Konteners[7]);
      if(Input.GetKeyDown(KeyCode.Alpha9)) SpawnBird(_Konteners[8]);

      // Keypad plus or a three-finger tap moves to the next objective and marks it achieved;
      // keypad minus or a four-finger tap moves back one and marks that achieved.
      if(Input.GetKeyDown(KeyCode.KeypadPlus) || (Input.GetMouseButtonDown(0) && Input.touchCount == 3)) {
         if(SaveGame.ObjectiveCurrIndex < Objectives.Length - 1) {
            SaveGame.ObjectivStatus = 0;
            SaveGame.ObjectiveCurrIndex++;
            m_nCurrentObjective = SaveGame.ObjectiveCurrIndex;
            m_nObjectiveStatus = 0;
            ObjectiveAchieved();
         }
      }
      if(Input.GetKeyDown(KeyCode.KeypadMinus) || (Input.GetMouseButtonDown(0) && Input.touchCount == 4)) {
         if(SaveGame.ObjectiveCurrIndex > 0) {
            SaveGame.ObjectivStatus = 0;
            SaveGame.ObjectiveCurrIndex--;
            m_nCurrentObjective = SaveGame.ObjectiveCurrIndex;
            m_nObjectiveStatus = 0;
            ObjectiveAchieved();
         }
      }
   }
}
