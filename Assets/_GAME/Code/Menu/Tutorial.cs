/*
 * Shows tutorial overlays: a paged first-time sequence, paged help screens, and one-off popups
 * triggered by game events (last arrow shot, one arrow killing 1, 2 or more birds, a pumpkid
 * killed or kidnapped). Awake reads PlayerPrefs/SecurePrefs flags and subscribes only to events
 * whose popup has not yet been shown; ShowTutorial writes those flags as it shows each popup.
 * ShowTutorial loads the texture from Resources, hides the game and switches game mode off. Update
 * then waits out an input lock and advances pages or calls CloseTutorial on a click. CloseTutorial
 * unloads the textures, restores time and the game, and raises EventTutorialClosed. Arrow-kill and
 * lost-pumpkid popups go through Invoke after a delay, with m_bWatingForIvoke blocking other
 * triggers meanwhile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Tutorial : MonoBehaviour 
{
	public enum EType
	{
		NOT_ACTIVE=0, FIRST_TIME, HELP, 
		EVENT_NOMORE_ARROWS, EVENT_1_ARROW, EVENT_2_ARROWS, EVENT_3_ARROWS, 
		EVENT_LOST_PUMPKID, EVENT_PUMPKID_KIDNAPED 
	}
	
	/// <summary>
	/// Pairs an overlay object with the Resources path of its texture. The texture is loaded when
	/// the overlay is shown and unloaded when it is closed.
	/// </summary>
	[System.Serializable]
	public class TutorialData
	{
		public GameObject _GameObject;
		public string 	  _ResourcePath;
	}
	
	/// <summary>
	/// Raised at the end of CloseTutorial with the type that was just closed.
	/// </summary>
	public static event Action<EType> EventTutorialClosed;
	
	public GameObject 	_ParentHelpIlustrations;
	public GameObject	_ParentFirstTimeIlustrations;
	public GameObject[] _HelpIlustrations;
	public TutorialData[] _FirstTimeIlustrationsData;
	
	public TutorialData _NoMoreArrowsData;
	public TutorialData _Get1ArrowData;
	public TutorialData _Get2ArrowsData;
	public TutorialData _Get3ArrowsData;
	public TutorialData _LostPumpkidData;
	public TutorialData _PumpkidKidnapedData;
	
	public Animation 	_AnimGlowLostPumkid;
	public AnimationCurve 	_AnimFadeBird;
	
	public float		_TimeToShowTutorial			= 7f;
	public float		_TimeToShowTutorialFirstTime= 3f;
	public float		_EventDelay					= 0.5f;
	public float		_EventPumpkidKidnapedDelay	= 2.5f;
	public float		_TimeLockInput				= 0.5f;
	public float		_MinPosXForBirdKidnaper		= 5;
	public float		_TimeFadeBird				= 1f;
	
	private	bool		m_bFirstTime;
	/// <summary>
	/// Fixed per-frame step used instead of Time.deltaTime, which is zero while Time.timeScale is
	/// 0. Start replaces this default.
	/// </summary>
	private float 		m_fDeltaTime 				= 0.0166f;
	
	private EType	 	m_eType						= EType.NOT_ACTIVE;
	/// <summary>
	/// Type to show when a delayed Invoke fires.
	/// </summary>
	private EType		m_eInvokeType				= EType.FIRST_TIME;
	
	/// <summary>
	/// Whether the 1-bird and 2-bird arrow popups were already shown; restored from the Tut_BKBA
	/// count in Awake.
	/// </summary>
	private bool		m_bEvGet1Arrow				= false;
	private bool		m_bEvGet2Arrows				= false;
	
	/// <summary>
	/// True while a delayed popup is pending; every event handler ignores input while it is set.
	/// </summary>
	private bool		m_bWatingForIvoke			= false;
	/// <summary>
	/// Index of the current page in the first-time or help sequence.
	/// </summary>
	private int			m_nNumPressed				= 0;
	
	private float 		m_fTimerLockInput			= 0;
	
	private float 		m_fTimer		 			= 0;
	
	private Arrow		m_COArrowHit;
	
	public	static	Tutorial		singleton;
	
	/// <summary>
	/// Birds reported as kidnapping a pumpkid, watched each frame until one crosses
	/// _MinPosXForBirdKidnaper.
	/// </summary>
	private List<Bird>			m_vBirdsTheKidnapers	= new List<Bird>();
	private List<Material> 		m_vBirdMaterials		= new List<Material>();
	
	public	bool FirstTime { get { return m_bFirstTime; } }

	void Awake () 
	{
		singleton			= this;
		// The default of 1 makes a fresh install count as the first run. ShowTutorial(FIRST_TIME)
		// stores 0.
		m_bFirstTime 		= Convert.ToBoolean( PlayerPrefs.GetInt( "Tut_FirstTime", 1 ) );
		if (m_bFirstTime)
			TheGame.EventCameraReachedLeft += EvCameraReachedLeft;
	
		GameMenu.EventBtnPlayPressed 		+= Reset;
		GameMenu.EventBtnNewGamePressed 	+= Reset;
		
		for (int i = 0; i < _FirstTimeIlustrationsData.Length; ++i)
			_FirstTimeIlustrationsData[i]._GameObject.SetActive( false );
		
		for (int i = 0; i < _HelpIlustrations.Length; ++i)
			_HelpIlustrations[i].SetActive( false );
		
		_NoMoreArrowsData._GameObject.SetActive( false );
		_Get1ArrowData._GameObject.SetActive	( false );
		_Get2ArrowsData._GameObject.SetActive	( false );
		_Get3ArrowsData._GameObject.SetActive	( false );
		_LostPumpkidData._GameObject.SetActive	( false );
		_PumpkidKidnapedData._GameObject.SetActive	( false );
		
		_AnimGlowLostPumkid.gameObject.SetActive( false );
	
		
		// A default of 1 means not yet shown; ShowTutorial writes 0 so later sessions skip the
		// subscription.
		if (SecurePrefs.GetInt( "Tut_SLA", 1 ) == 1) TheGame.EventShotLastArrow 			+= EvShotLastArrow;
		
		// Counts how many of the three arrow-kill popups were shown. For example, a value of 2
		// sets both flags, so only a kill of more than 2 birds can trigger one.
		int nNumExaminedForBKBA				= SecurePrefs.GetInt( "Tut_BKBA", 0 );
		if (nNumExaminedForBKBA < 3)
		{
			// The handler is added twice, so each raised event calls it twice. The second call
			// sees m_bWatingForIvoke already set, or fails the same test, and does nothing;
			// removals are also done twice.
			Bird.EventBirdKilledByArrow 		+= EvBirdKilledByArrow;
			Bird.EventBirdKilledByArrow 		+= EvBirdKilledByArrow;
			
			if (nNumExaminedForBKBA > 0) m_bEvGet1Arrow	= true;
			if (nNumExaminedForBKBA > 1) m_bEvGet2Arrows= true;
		}
		
		if (SecurePrefs.GetInt( "Tut_LP", 1 ) == 1	)	Bird.EventKilledPumpkid 			+= EvKilledPumpkid;
		if (SecurePrefs.GetInt( "Tut_KP", 1 ) == 1	)	Bird.EventKidnapedPumpkid 			+= EvKidnapedPumpkid;
		
		// Game over, returning to the main menu and starting a new game all cancel pending delayed
		// popups and kidnapper tracking.
		TheGame.EventGameOver								+= EvGameOver;
		GameMenu.EventBtnMainMenuPressed					+= EvGameOver;
		GameMenu.EventBtnNewGamePressed						+= EvGameOver;
	}
	
	void OnDestroy()
	{
		// Removing a handler that was never added leaves a C# event unchanged, so every
		// subscription can be undone here unconditionally.
		TheGame.EventCameraReachedLeft 	-= EvCameraReachedLeft;
		GameMenu.EventBtnPlayPressed 		-= Reset;
		GameMenu.EventBtnNewGamePressed 	-= Reset;
		
		TheGame.EventShotLastArrow 			-= EvShotLastArrow;
		Bird.EventBirdKilledByArrow 		-= EvBirdKilledByArrow;
		Bird.EventBirdKilledByArrow 		-= EvBirdKilledByArrow;
		Bird.EventKilledPumpkid 			-= EvKilledPumpkid;
		Bird.EventKidnapedPumpkid 			-= EvKidnapedPumpkid;
		
		TheGame.EventGameOver				-= EvGameOver;
		GameMenu.EventBtnMainMenuPressed	-= EvGameOver;
		GameMenu.EventBtnNewGamePressed		-= EvGameOver;
	}

	void Start () 
	{
		// For example, a target of 30 fps gives a step of 0.0333.
		m_fDeltaTime	= 1f/Application.targetFrameRate;
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}

	void Update () 
	{
		// Counts down by a fixed amount per frame, so it still runs out while Time.timeScale is 0.
		// A lock of 0.5 lasts about 16 frames.
		if (m_fTimerLockInput > 0f) m_fTimerLockInput -= 0.033f;
		
		if (m_eType != EType.EVENT_PUMPKID_KIDNAPED && m_vBirdsTheKidnapers.Count > 0 && !m_bWatingForIvoke)
			UpdateBirdKidnaper();
		
		if (GameMenu.singleton.IsTutorialVisible && !m_bWatingForIvoke && (m_fTimerLockInput <= 0f))
		{
			if (m_eType == EType.EVENT_LOST_PUMPKID)
			{
				// Stepped by hand because the game is paused while this popup is open.
				_AnimGlowLostPumkid["fx_glow_arrows"].time += m_fDeltaTime;
			}
			else if(m_eType == EType.EVENT_PUMPKID_KIDNAPED)
			{
				UpdateStateBirdKidnaped();
			}
			
			// First-time and help tutorials page through on each click; every event popup closes
			// on the first click.
			if (Input.GetMouseButtonDown(0))
			{
				switch (m_eType)
				{
				case EType.FIRST_TIME:
					UpdatePressedFirstTimeTutortial	();
					break;
					
				case EType.HELP:
					UpdatePressedHelpTutorial		();
					break;
				
				case EType.EVENT_NOMORE_ARROWS:
					CloseTutorial();
					break;
				
				case EType.EVENT_1_ARROW:
					CloseTutorial();
					break;
				
				case EType.EVENT_2_ARROWS:
					CloseTutorial();
					break;
					
				case EType.EVENT_3_ARROWS:
					CloseTutorial();
					break;
				
				case EType.EVENT_LOST_PUMPKID:
					CloseTutorial();
					break;
				
				case EType.EVENT_PUMPKID_KIDNAPED:
					CloseTutorial();
					break;
				}
			}
		}
	}
	
	private void UpdateBirdKidnaper()
	{
		int nAmmount	= m_vBirdsTheKidnapers.Count;
		// Iterates backward so RemoveAt does not skip the following entry. Birds that are no
		// longer kidnappers are dropped from the list.
		for (int i = nAmmount - 1; i >= 0; --i)
		{
			if (m_vBirdsTheKidnapers[i].IsKidnaper)
			{
				if (m_vBirdsTheKidnapers[i].Position.x < _MinPosXForBirdKidnaper	)
				{
					Renderer[] vRenderers = m_vBirdsTheKidnapers[i].GetComponentsInChildren<Renderer>();
					for (int j = 0; j < vRenderers.Length; j++)
					{
						// renderer.material returns per-renderer instances, so fading these
						// changes only this bird and its pumpkid.
						m_vBirdMaterials.Add( vRenderers[j].material );
					}
					
					vRenderers = m_vBirdsTheKidnapers[i].KidnapedPumpkid.GetComponentsInChildren<Renderer>();
					for (int j = 0; j < vRenderers.Length; j++)
					{
						m_vBirdMaterials.Add( vRenderers[j].material );
					}
					
					ShowTutorial(EType.EVENT_PUMPKID_KIDNAPED);
					// The list is cleared after the first bird crosses, so one popup covers all
					// current kidnappers.
					Time.timeScale = 0;
					
					m_vBirdsTheKidnapers.Clear();
					
					break;
				}
			}
			else
			{
				m_vBirdsTheKidnapers.RemoveAt( i );
			}
		}
	}
	
	private void UpdateStateBirdKidnaped()
	{
		m_fTimer	+= m_fDeltaTime;
		// The curve is sampled at normalized time. For example, with _TimeFadeBird of 1 and 30
		// steps of 1/60, it is evaluated at 0.5.
		float fAlpha	= _AnimFadeBird.Evaluate( m_fTimer/_TimeFadeBird );
		
		SetStateBirdKidnaped( fAlpha );
	}
	
	/// <summary>
	/// Changes only alpha and keeps each material's RGB.
	/// </summary>
	private void SetStateBirdKidnaped(float fAlpha)
	{
		Color COColor;
		for (int j = 0; j < m_vBirdMaterials.Count; j++)
		{
			COColor = m_vBirdMaterials[j].color;
			COColor.a = fAlpha;
			
			m_vBirdMaterials[j].color = COColor;
		}
	}
	
	private void UpdatePressedFirstTimeTutortial()
	{
		// Plays the current slide's animation and leaves it active; CloseTutorial deactivates
		// every slide.
		_FirstTimeIlustrationsData[m_nNumPressed]._GameObject.animation.Play();
	
		m_nNumPressed ++;
		
		if (m_nNumPressed < _FirstTimeIlustrationsData.Length)
		{
			// The next slide's texture is loaded only when that slide is reached.
			_FirstTimeIlustrationsData[m_nNumPressed]._GameObject.renderer.material.SetTexture( "_MainTex", Resources.Load(_FirstTimeIlustrationsData[m_nNumPressed]._ResourcePath, typeof(Texture)) as Texture );
			_FirstTimeIlustrationsData[m_nNumPressed]._GameObject.SetActive( true );
		}
		else
		{
			CloseTutorial();
		}
	}
	
	private void UpdatePressedHelpTutorial()
	{
		_HelpIlustrations[m_nNumPressed].SetActive( false );
		
		m_nNumPressed ++;
		
		if (m_nNumPressed < _HelpIlustrations.Length)
		{
			_HelpIlustrations[m_nNumPressed].SetActive( true );
		}
		else
		{
			CloseTutorial();
		}
	}
	
	private void CloseTutorial()
	{
		m_fTimerLockInput		= 0;
		Time.timeScale 			= 1;
		// FirstTime must be read before m_bFirstTime is cleared below, so the first wave starts
		// only after the first-time tutorial.
		if (FirstTime)
		{
			TheGame.singleton.EvNextWave		();
			TheGame.singleton.ShowTextObjectiveToDo();
		}
		
		
		m_bFirstTime			= false;
		TheGame.singleton.enabled = true;
		TheGame.singleton.m_bGameMode 		= true;
		
		switch (m_eType)
		{
		case EType.FIRST_TIME:
			for (int i = 0; i < _FirstTimeIlustrationsData.Length; ++i)
			{
				_FirstTimeIlustrationsData[i]._GameObject.renderer.material.color 	= Color.white;
				// Releases the texture that ShowTutorial or UpdatePressedFirstTimeTutortial loaded
				// from Resources, then detaches it from the material.
				Resources.UnloadAsset( _FirstTimeIlustrationsData[i]._GameObject.renderer.material.GetTexture( "_MainTex") );
				_FirstTimeIlustrationsData[i]._GameObject.renderer.material.SetTexture( "_MainTex", null );
				_FirstTimeIlustrationsData[i]._GameObject.SetActive( false );
			}
			
			GameMenu.singleton.SetVisibleTutorial(true, false);
			break;
			
		case EType.HELP:
			for (int i = 0; i < _HelpIlustrations.Length; ++i)
				_HelpIlustrations[i].SetActive( false );
			
			GameMenu.singleton.SetVisibleTutorial(false, false);
			break;
		
		case EType.EVENT_NOMORE_ARROWS:
			Resources.UnloadAsset( _NoMoreArrowsData._GameObject.renderer.material.GetTexture( "_MainTex") );
			_NoMoreArrowsData._GameObject.renderer.material.SetTexture( "_MainTex", null );
			_NoMoreArrowsData._GameObject.SetActive( false );
			
			GameMenu.singleton.SetVisibleTutorial(false, false);
			break;

		case EType.EVENT_1_ARROW:
			Resources.UnloadAsset( _Get1ArrowData._GameObject.renderer.material.GetTexture( "_MainTex") );
			_Get1ArrowData._GameObject.renderer.material.SetTexture( "_MainTex", null );
			_Get1ArrowData._GameObject.SetActive( false );
			
			GameMenu.singleton.SetVisibleTutorial(false, false);
			break;
		
		case EType.EVENT_2_ARROWS:
			Resources.UnloadAsset( _Get2ArrowsData._GameObject.renderer.material.GetTexture( "_MainTex") );
			_Get2ArrowsData._GameObject.renderer.material.SetTexture( "_MainTex", null );
			_Get2ArrowsData._GameObject.SetActive( false );
			
			GameMenu.singleton.SetVisibleTutorial(false, false);
			break;
			
		case EType.EVENT_3_ARROWS:
			Resources.UnloadAsset( _Get3ArrowsData._GameObject.renderer.material.GetTexture( "_MainTex") );
			_Get3ArrowsData._GameObject.renderer.material.SetTexture( "_MainTex", null );
			_Get3ArrowsData._GameObject.SetActive( false );
			
			GameMenu.singleton.SetVisibleTutorial(false, false);
			break;
		
		case EType.EVENT_LOST_PUMPKID:
			Resources.UnloadAsset( _LostPumpkidData._GameObject.renderer.material.GetTexture( "_MainTex") );
			_LostPumpkidData._GameObject.renderer.material.SetTexture( "_MainTex", null );
			_AnimGlowLostPumkid.gameObject.SetActive( false );
			
			_AnimGlowLostPumkid["fx_glow_arrows"].wrapMode = WrapMode.Once;
			
			_LostPumpkidData._GameObject.SetActive( false );
	
			GameMenu.singleton.SetVisibleTutorial(false, false);
			break;
		
		case EType.EVENT_PUMPKID_KIDNAPED:
			Resources.UnloadAsset( _PumpkidKidnapedData._GameObject.renderer.material.GetTexture( "_MainTex") );
			_PumpkidKidnapedData._GameObject.renderer.material.SetTexture( "_MainTex", null );
			_PumpkidKidnapedData._GameObject.SetActive( false );
			
			GameMenu.singleton.SetVisibleTutorial(false, false);
			
			m_vBirdsTheKidnapers.Clear();
			// Restores full alpha before the material list is dropped, so the bird and pumpkid are
			// not left faded.
			SetStateBirdKidnaped( 1 );
			m_vBirdMaterials.Clear();
			break;
		}
		
		// Stays enabled while kidnappers remain tracked, so Update keeps watching them.
		if (m_vBirdsTheKidnapers.Count == 0)
			enabled = false;
		
		// Raised before m_eType is reset, so listeners receive the closed type.
		if (EventTutorialClosed != null)
			EventTutorialClosed( m_eType );

		m_eType 				= EType.NOT_ACTIVE;
		
	}
	
	public void ShowTutorial(EType eType)
	{
		// Ignored when game mode is off. Because the method turns game mode off itself, a second
		// popup cannot open over one already shown.
		if (TheGame.singleton.m_bGameMode)
		{
			m_fTimerLockInput		= _TimeLockInput;
			m_eType					= eType;
			m_nNumPressed			= 0;
			switch (m_eType)
			{
			case EType.FIRST_TIME:
				_FirstTimeIlustrationsData[m_nNumPressed]._GameObject.renderer.material.SetTexture	( "_MainTex", Resources.Load(_FirstTimeIlustrationsData[m_nNumPressed]._ResourcePath, typeof(Texture)) as Texture );
				_FirstTimeIlustrationsData[m_nNumPressed]._GameObject.SetActive( true );
				// The "shown" flags are saved when a popup opens, so it is never shown again even
				// if the session ends before it is closed.
				PlayerPrefs.SetInt( "Tut_FirstTime", 0 );
				break;
				
			case EType.HELP:
				_HelpIlustrations[m_nNumPressed].SetActive( true );
				break;
				
			case EType.EVENT_NOMORE_ARROWS:
				_NoMoreArrowsData._GameObject.renderer.material.SetTexture	( "_MainTex", Resources.Load(_NoMoreArrowsData._ResourcePath, typeof(Texture)) as Texture );
				_NoMoreArrowsData._GameObject.SetActive( true );
				SecurePrefs.SetInt( "Tut_SLA", 0 );
				break;
				
			case EType.EVENT_1_ARROW:
				_Get1ArrowData._GameObject.renderer.material.SetTexture	( "_MainTex", Resources.Load(_Get1ArrowData._ResourcePath, typeof(Texture)) as Texture );
				_Get1ArrowData._GameObject.SetActive( true );
				// Tut_BKBA stores how many arrow popups have appeared (1, 2, 3). At 3, Awake stops
				// subscribing to bird kills.
				SecurePrefs.SetInt( "Tut_BKBA", 1 );
				break;
				
			case EType.EVENT_2_ARROWS:
				_Get2ArrowsData._GameObject.renderer.material.SetTexture	( "_MainTex", Resources.Load(_Get2ArrowsData._ResourcePath, typeof(Texture)) as Texture );
				_Get2ArrowsData._GameObject.SetActive( true );
				SecurePrefs.SetInt( "Tut_BKBA", 2 );
				break;
			
			case EType.EVENT_3_ARROWS:
				_Get3ArrowsData._GameObject.renderer.material.SetTexture	( "_MainTex", Resources.Load(_Get3ArrowsData._ResourcePath, typeof(Texture)) as Texture );
				_Get3ArrowsData._GameObject.SetActive( true );
				SecurePrefs.SetInt( "Tut_BKBA", 3 );
				break;
			
			case EType.EVENT_LOST_PUMPKID:
				_AnimGlowLostPumkid.gameObject.SetActive( true );
				
				_AnimGlowLostPumkid["fx_glow_arrows"].wrapMode = WrapMode.Loop;
				_AnimGlowLostPumkid.Play();
				
				_LostPumpkidData._GameObject.renderer.material.SetTexture	( "_MainTex", Resources.Load(_LostPumpkidData._ResourcePath, typeof(Texture)) as Texture );
				_LostPumpkidData._GameObject.SetActive( true );
				SecurePrefs.SetInt( "Tut_LP", 0 );
				break;
				
			case EType.EVENT_PUMPKID_KIDNAPED:
				_PumpkidKidnapedData._GameObject.renderer.material.SetTexture	( "_MainTex", Resources.Load(_PumpkidKidnapedData._ResourcePath, typeof(Texture)) as Texture );
				_PumpkidKidnapedData._GameObject.SetActive( true );
				SecurePrefs.SetInt( "Tut_KP", 0 );
				
				// The kidnap popup is shown once, so the handler is removed here.
				Bird.EventKidnapedPumpkid 			-= EvKidnapedPumpkid;
				break;
			}
			
			GameMenu.singleton.SetVisibleTutorial(false, true);
			TheGame.singleton.enabled = false;
			TheGame.singleton.m_bGameMode 		= false;
			enabled = true;
		}
	}
	
	private void Reset()
	{
	}
	
	/// <summary>
	/// Returns the overlay object for the current type, or null when no tutorial is active.
	/// </summary>
	public GameObject GetFrames()
	{
		switch (m_eType)
		{
		case EType.FIRST_TIME:
			return _ParentFirstTimeIlustrations;
		case EType.HELP:
			return _ParentHelpIlustrations;
		case EType.EVENT_NOMORE_ARROWS:
			return _NoMoreArrowsData._GameObject;
		case EType.EVENT_1_ARROW:
			return _Get1ArrowData._GameObject;
		case EType.EVENT_2_ARROWS:
			return _Get2ArrowsData._GameObject;
		case EType.EVENT_3_ARROWS:
			return _Get3ArrowsData._GameObject;
		case EType.EVENT_LOST_PUMPKID:
			return _LostPumpkidData._GameObject;
		case EType.EVENT_PUMPKID_KIDNAPED:
			return _PumpkidKidnapedData._GameObject;
		}
		
		return null;
	}
	
	/// <summary>
	/// Runs after _EventDelay and reads the arrow's kill count again, since it may have killed more
	/// birds by then. For example, a count of 1 at the trigger that has become 3 shows
	/// EVENT_3_ARROWS.
	/// </summary>
	private void CheckArrowNumBirdsHit()
	{
		// is first time we show this tutorial, if exists previously any more kills?
		if (m_COArrowHit.NumBirdsKilled == 1 && !m_bEvGet1Arrow)
		{
			m_bEvGet1Arrow			= true;
			m_eInvokeType			= EType.EVENT_1_ARROW;
		}
		// is first time we show this tutorial, if exists previously any more kills?
		else if (m_COArrowHit.NumBirdsKilled == 2 && !m_bEvGet2Arrows)
		{
			// Marks the 1-bird popup too, so a later single kill does not show it after the 2-bird
			// one.
			m_bEvGet1Arrow			= true;
			m_bEvGet2Arrows			= true;
			m_eInvokeType			= EType.EVENT_2_ARROWS;
		}
		else if (m_COArrowHit.NumBirdsKilled > 2)
		{
			m_eInvokeType			= EType.EVENT_3_ARROWS;
			// More than 2 kills is the last arrow popup, so the double subscription is removed.
			Bird.EventBirdKilledByArrow -= EvBirdKilledByArrow;
			Bird.EventBirdKilledByArrow -= EvBirdKilledByArrow;
		}
		
		m_COArrowHit			= null;
		
		DelayedTutorial();
	}
	
	private void DelayedTutorial()
	{
		m_bWatingForIvoke		= false;
		ShowTutorial( m_eInvokeType );
		// Pauses only if ShowTutorial actually opened a popup, since it is skipped outside game
		// mode.
		if (GameMenu.singleton.IsTutorialVisible) Time.timeScale 			= 0;
	}
	
	private void EventShotArrows (int nNumArrows)
	{
		
	}
	
	private void EvKidnapedPumpkid(	Bird coBird)
	{
		if (!m_bWatingForIvoke && TheGame.singleton.m_bGameMode)
		{
			// Re-enables this component, which CloseTutorial may have disabled, so Update checks
			// the bird's position.
			enabled = true;
			m_vBirdsTheKidnapers.Add( coBird );
		}
	}

	private void ShowDelayedTutorial(EType eType, float fDelay)
	{
		m_eInvokeType			= eType;
		// Invoke finds the method by name, so renaming DelayedTutorial breaks this call without a
		// compile error.
		Invoke( "DelayedTutorial", fDelay );
		m_bWatingForIvoke		= true;
	}
	
	private void EvBirdKilledByArrow(Bird coBird, Arrow coArrow)
	{
		if (!m_bWatingForIvoke && TheGame.singleton.m_bGameMode)
		{
			// is first time we show this tutorial?
			if (coArrow.NumBirdsKilled == 1 && !m_bEvGet1Arrow)
			{
				m_bWatingForIvoke	= true;
				m_COArrowHit		= coArrow;
				// The arrow is kept so CheckArrowNumBirdsHit can read its final kill count after
				// the delay.
				Invoke( "CheckArrowNumBirdsHit", _EventDelay );
			}
			// is first time we show this tutorial?
			else if (coArrow.NumBirdsKilled == 2 && !m_bEvGet2Arrows)
			{
				m_bWatingForIvoke	= true;
				m_COArrowHit		= coArrow;
				Invoke( "CheckArrowNumBirdsHit", _EventDelay );
			}
			else if (coArrow.NumBirdsKilled > 2)
			{
				m_bWatingForIvoke	= true;
				m_COArrowHit		= coArrow;
				Invoke( "CheckArrowNumBirdsHit", _EventDelay );
			}
		}
	}
	
	private void EvKilledPumpkid(	Bird coBird)
	{
		if (!m_bWatingForIvoke && TheGame.singleton.m_bGameMode)
		{
			ShowDelayedTutorial	( EType.EVENT_LOST_PUMPKID, _EventDelay );
			// Unsubscribes right away, so no second lost-pumpkid popup is queued while the first
			// is pending.
			Bird.EventKilledPumpkid 			-= EvKilledPumpkid;
		}
	}
	
	private void EvShotLastArrow()
	{
		if (!m_bWatingForIvoke && TheGame.singleton.m_bGameMode)
		{
			ShowTutorial			( EType.EVENT_NOMORE_ARROWS );
			// Shown immediately and paused, without a delay.
			Time.timeScale 			= 0;
			TheGame.EventShotLastArrow	 			-= EvShotLastArrow;
		}
	}
	
	private void EvGameOver()
	{
		m_fTimerLockInput	= 0;
		if (m_bWatingForIvoke)
		{
			m_bWatingForIvoke		= false;
			// CancelInvoke without arguments cancels every pending Invoke on this component.
			CancelInvoke();
		}
		
		m_vBirdsTheKidnapers.Clear();
		m_vBirdMaterials.Clear();
	}
	
	private void EvCameraReachedLeft()
	{
		ShowTutorial( EType.FIRST_TIME );
		// One-shot: the first-time tutorial opens on the first time the camera reaches the left.
		TheGame.EventCameraReachedLeft -= EvCameraReachedLeft;
	}
}
