/*
 * Runs the seven power-ups during play. It loads how many of each the player owns into GUI slots,
 * starts an effect when a slot is clicked or a bonus is caught, and announces each start and end
 * through static events. Clicks in Update are raycast through the GUI camera against slot
 * colliders and routed to EvSlotPressed, which spends a charge only when the matching start method
 * accepts. Timed power-ups share one pattern: a float timer is set on start, counted down each
 * frame in game mode, switched to a blinking glow near the end, and closed with a false call at
 * zero. Per-session and lifetime use counts are kept per enum value, and lifetime totals are saved
 * in SecurePrefs.
 */
using UnityEngine;
using System;
using System.Collections;

public class PowerUpManager : MonoBehaviour {

    /// <summary>
    /// The numeric values index both statistics arrays and the "StatsPowerupUse" keys, so the order
    /// must stay fixed and the count must match the arrays' length of 7.
    /// </summary>
    public enum EPowerupType : int
    {
        ARROW_SHOWER=0, 
        FREEZE, 
        INSTANT_FURY, 
        SPEED_UP, 
        POWER_DUCK,
        UNLIMITED_ARROWS, 
        TWIN_BROTHER,
    }

	/// <summary>
	/// Assigned in Awake, so the most recently awoken instance is the one other code reaches.
	/// </summary>
	public static PowerUpManager singleton;
	
	public Camera _GUICamera;
	/// <summary>
	/// Pool for shower arrows; a null from GetItemCanBeNull stops either shower loop early.
	/// </summary>
	public Kontener _Arrows;
    /// <summary>
    /// Its Visible flag is the twin power-up's only active state: it is set true here and never
    /// cleared here.
    /// </summary>
    public BowmanTwin _TwinBrother;

	// Preferences
    public PowerUpDataArrowShower _PowerUpDataArrowShower;
	public PowerUpDataFreeze 		_PowerUpDataFreeze;
	public PowerUpDataInstantFury	_PowerUpDataInstantFury;
	public PowerUpDataSpeedUp	    _PowerUpDataSpeedUp;
	public PowerUpDataPowerDuck     _PowerUpDataPowerDuck;
    public PowerUpDataUnlimitedArrows _PowerUpDataUnlimitedArrows;
	
	// GUI
	public PowerUpSlot[] 			_Slots;
	/// <summary>
	/// Indexed by combo count minus 2 in EvCombo, so element 0 belongs to a combo of 2.
	/// </summary>
	public PowerUpKebabBonus[]		_KebabBonuses;
	/// <summary>
	/// Seconds left on a timed power-up at which its slot glow starts blinking.
	/// </summary>
	public float 					_TimeBeforeBlinking = 2.0f;

	// Global state
	private float 		m_fFreezeTimer = 0;
	private float 		m_fFuryTimer = 0;
	private float 		m_fSpeedUpTimer = 0;
    /// <summary>
    /// The shower runs as a coroutine rather than a per-frame timer, so a flag marks it busy.
    /// </summary>
    private bool        m_bArrowShowerActive = false;
	private float		m_fUnlimitedArrowsTimer = 0;

	// Events
	public static event Action<bool,Vector3> 	EventKillAllBirds;
    public static event Action 					EventStartPowerupArrowShower;
	public static event Action					EventStartPowerupPowerDuck;
	public static event Action<bool>			EventStartPowerupFreeze;
	public static event Action<bool>			EventStartPowerupInstantFury;
	public static event Action<bool>			EventStartPowerupSpeedUp;
    public static event Action<bool>            EventStartPowerupUnlimitedArrows;
    public static event Action<bool>            EventStartPowerupTwinBrother;

	// Statistics
	private int[] m_nStatsPowerupsUse = new int[7] { 0, 0, 0, 0, 0, 0, 0};
    /// <summary>
    /// Lifetime counts, loaded in Awake and written back on every increment.
    /// </summary>
    private int[] m_nStatsTotalPowerupsUse = new int[7] { 0, 0, 0, 0, 0, 0, 0};

	#region MonoBehaviour
	
	/// <summary>
	/// Subscriptions here are mirrored one-for-one in OnDestroy; both menu and summary exit buttons
	/// share one handler.
	/// </summary>
	void Awake()
	{
		singleton = this;
		
		TheGame.EventGameOver 							+= EvGameOver;
		GameMenu.EventBtnNewGamePressed			   		+= EvBtnStartNewGamePressed;
		GameMenu.EventBtnMainMenuPressed				+= EvBtnMainMenuPressed;
		GameMenu.EventBtnExitSummaryPressed				+= EvBtnMainMenuPressed;
		ShopCtrl.EventItemBought				   		+= EvItemBought;
        BowmanTwin.EventEndShotingArrows                += EvTwinBrotherEndShoting;
		ExtraBonus.EventExtraBonusCatched				+= EvExtraBonusCatched;
		Arrow.EventCombo								+= EvCombo;

        // Totals are loaded before any StatsIncUsePowerup can overwrite the stored keys.
        for (int i = 0; i < m_nStatsTotalPowerupsUse.Length; ++i)
        {
            m_nStatsTotalPowerupsUse[i] = SecurePrefs.GetInt("StatsPowerupUse" + i, 0);
        }
	}
	
	void OnDestroy()
	{
		TheGame.EventGameOver 							-= EvGameOver;
		GameMenu.EventBtnNewGamePressed			   		-= EvBtnStartNewGamePressed;
		GameMenu.EventBtnMainMenuPressed				-= EvBtnMainMenuPressed;
		GameMenu.EventBtnExitSummaryPressed				-= EvBtnMainMenuPressed;
		ShopCtrl.EventItemBought				   		-= EvItemBought;
        BowmanTwin.EventEndShotingArrows                -= EvTwinBrotherEndShoting;
		ExtraBonus.EventExtraBonusCatched				-= EvExtraBonusCatched;
		Arrow.EventCombo								-= EvCombo;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Counts are read from prefs before each slot's Init runs.
		UpdateNumPowerUps();

		for (int i=0; i<_Slots.Length; ++i)
			_Slots[i].Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Timers count only in game mode, so leaving it holds every timer where it is.
		if (TheGame.singleton.m_bGameMode)
		{
			if (m_fFreezeTimer > 0)
			{
				
				// True only on the frame the timer crosses the threshold: with threshold 2, timer
				// 2.01 and deltaTime 0.02, 2.01 >= 2 and 1.99 < 2, so blinking starts once. A
				// duration shorter than the threshold never blinks.
				if (m_fFreezeTimer >= _TimeBeforeBlinking && m_fFreezeTimer - Time.deltaTime < _TimeBeforeBlinking)
					EnableBlinkingGlow(EPowerupType.FREEZE);
				
				m_fFreezeTimer -= Time.deltaTime;
				// The timer is now <= 0, so the false call passes the guard, hides the glow and
				// raises the end event.
				if (m_fFreezeTimer <= 0) EvStartPowerupFreeze(false);
			}
			
			if (m_fFuryTimer > 0)
			{

				if (m_fFuryTimer >= _TimeBeforeBlinking && m_fFuryTimer - Time.deltaTime < _TimeBeforeBlinking)
					EnableBlinkingGlow(EPowerupType.INSTANT_FURY);
				
				m_fFuryTimer -= Time.deltaTime;
				if (m_fFuryTimer <= 0) EvStartPowerupInstantFury(false);
			}

			if (m_fUnlimitedArrowsTimer > 0)
			{
				if (m_fUnlimitedArrowsTimer >= _TimeBeforeBlinking && m_fUnlimitedArrowsTimer - Time.deltaTime < _TimeBeforeBlinking)
					EnableBlinkingGlow(EPowerupType.UNLIMITED_ARROWS);

				m_fUnlimitedArrowsTimer -= Time.deltaTime;
				if (m_fUnlimitedArrowsTimer <= 0) EvStartPowerupUnlimitedArrows(false);
			}

			if (m_fSpeedUpTimer > 0)
			{

				if (m_fSpeedUpTimer >= _TimeBeforeBlinking && m_fSpeedUpTimer - Time.deltaTime < _TimeBeforeBlinking)
					EnableBlinkingGlow(EPowerupType.SPEED_UP);
				
				m_fSpeedUpTimer -= Time.deltaTime;
				if (m_fSpeedUpTimer <= 0) EvStartPowerupSpeedUp(false);
			}
		}
		
		
		// Slot clicks are ignored outside game mode.
		if (Input.GetMouseButtonDown(0) && TheGame.singleton.m_bGameMode)
		{
            RaycastHit hit;
            Ray ray = _GUICamera.ScreenPointToRay(Input.mousePosition);

			for (int i=0; i<_Slots.Length; ++i)
			{
                // The first slot hit that still has a charge wins; an empty slot under the ray is
                // skipped rather than ending the search.
                if (_Slots[i]._Collider.Raycast(ray, out hit, float.PositiveInfinity) && _Slots[i].Num > 0)
				{
					EvSlotPressed(i);
					break;
				}
			}

		}
	}
    #endregion

	#region PowerUp control

	/// <summary>
	/// Returns true when a charge was spent. Most types decrement only after their start method
	/// accepts. The shower decrements as long as no shower is running, and the duck decrements
	/// every time.
	/// </summary>
	private bool EvSlotPressed(int nSlotIndex)
	{
		switch (_Slots[nSlotIndex]._SlotType)
		{
		case EPowerupType.ARROW_SHOWER:
            // The charge is spent here, before the coroutine checks _NumArrows.
            if (!m_bArrowShowerActive)
            {
                _Slots[nSlotIndex].SetNum(_Slots[nSlotIndex].Num - 1, nSlotIndex);
                StartCoroutine(EvStartPowerUpArrowShower(nSlotIndex));
                return true;
            }
			break;
			
		case EPowerupType.FREEZE:
            // Start methods return false while the same effect is running, so a second press
            // neither spends a charge nor extends the timer.
            if (EvStartPowerupFreeze(true))
            {
                _Slots[nSlotIndex].SetNum(_Slots[nSlotIndex].Num-1, nSlotIndex);
                _Slots[nSlotIndex].GlowVisible = true;
                return true;
            }
			break;
			
		case EPowerupType.INSTANT_FURY:
			if (EvStartPowerupInstantFury(true))
			{
				_Slots[nSlotIndex].SetNum(_Slots[nSlotIndex].Num-1, nSlotIndex);
				_Slots[nSlotIndex].GlowVisible = true;
                return true;
			}
			break;
			
		case EPowerupType.SPEED_UP:
			if (EvStartPowerupSpeedUp(true))
			{
				_Slots[nSlotIndex].SetNum(_Slots[nSlotIndex].Num-1, nSlotIndex);
				_Slots[nSlotIndex].GlowVisible = true;
                return true;
			}
			break;
			
		// The duck has no active state, so each press spends a charge and throws another duck.
		case EPowerupType.POWER_DUCK:
			_Slots[nSlotIndex].SetNum(_Slots[nSlotIndex].Num-1, nSlotIndex);
			EvStartPowerupPowerDuck();
            return true;

		case EPowerupType.UNLIMITED_ARROWS:
			if (EvStartPowerupUnlimitedArrows(true))
			{
				_Slots[nSlotIndex].SetNum(_Slots[nSlotIndex].Num-1, nSlotIndex);
				_Slots[nSlotIndex].GlowVisible = true;
                return true;
			}
			break;
            
		case EPowerupType.TWIN_BROTHER:
            if (EvStartPowerupTwinBrother(true))
			{
				_Slots[nSlotIndex].SetNum(_Slots[nSlotIndex].Num-1, nSlotIndex);
				_Slots[nSlotIndex].GlowVisible = true;
                return true;
			}
			break;
		}

        return false;
	}
	
	/// <summary>
	/// Moves the single freeze emitter to the given point and emits a random count between its min
	/// and max emission; the float result is truncated by the cast.
	/// </summary>
	public void EmitFreezeEffect(Vector3 position)
	{
		_PowerUpDataFreeze._FreezeEffect.transform.position = position;
		_PowerUpDataFreeze._FreezeEffect.Emit((int)UnityEngine.Random.Range(_PowerUpDataFreeze._FreezeEffect.minEmission, _PowerUpDataFreeze._FreezeEffect.maxEmission));
	}

    /// <summary>
    /// Timeline: emitter on for _TimeFxEnabled, then glow on, a wait of _TimeTurnOnPowerUp, arrows
    /// spawned, event raised, a wait of _TimeCooldown, and finally flag and glow cleared. If game
    /// mode ends during the waits, the spawn, stats and event are skipped and only cleanup runs.
    /// </summary>
    private IEnumerator EvStartPowerUpArrowShower(int nSlotIndex)
    {
        if (_PowerUpDataArrowShower._NumArrows > 0)
        {
            // ZAPNUTA POWER-UPU
            m_bArrowShowerActive = true;
            _PowerUpDataArrowShower._FxShootArrows.emit = true;
        
            yield return new WaitForSeconds(_PowerUpDataArrowShower._TimeFxEnabled);

            // poté co skonci VSTUP (ASI)
            _PowerUpDataArrowShower._FxShootArrows.emit = false;
			_Slots[nSlotIndex].GlowVisible = true;
        
            if (TheGame.singleton.m_bGameMode)
                yield return new WaitForSeconds(_PowerUpDataArrowShower._TimeTurnOnPowerUp);

            // Game mode is rechecked because it may have ended during the wait above.
            if (TheGame.singleton.m_bGameMode)
            {
                // Nejdrive vlezem na birdy
                int nNumBirds = Bird.GetNumActiveBirds();
                // One homing arrow per active bird, up to _NumArrows: with 3 birds and 10 arrows,
                // 3 are aimed and the other 7 are spread.
                nNumBirds = Mathf.Clamp(nNumBirds, 0, _PowerUpDataArrowShower._NumArrows);

                Vector3 arrowPos = Vector3.zero;

                float dt = 0.0f;
                float ds = 0.0f;
                float dy = 0.0f;
                for (int i=0; i<nNumBirds; ++i)
                {
                    GameObject arrow = _Arrows.GetItemCanBeNull();
                    if (arrow == null)
                        break;

                    // Each aimed arrow starts 1 to 1.5 units above the top of the shower area.
                    arrowPos.y = _PowerUpDataArrowShower._LeftTopPos.y + UnityEngine.Random.Range(1.0f, 1.5f);
                    arrowPos.z = Bird.GetActiveBird(i).Position.z + 0.01f; // blizsi

                    // Lead for a moving bird: with dy 6 and velocity 12, dt is 0.5; with SpeedX
                    // 0.2, ds is 0.5 * 0.2 * 30 = 3 units ahead of the bird.
                    dy = Mathf.Abs(Bird.GetActiveBird(i).Position.y - arrowPos.y);
                    dt = dy / _PowerUpDataArrowShower._ArrowVelocity;
                    ds = dt * Bird.GetActiveBird(i).SpeedX * 30.0f; // tukat pokud se budou branit :o)
                    arrowPos.x = Bird.GetActiveBird(i).Position.x + ds;

                    arrow.transform.position = arrowPos;

                    arrow.transform.rotation = Quaternion.identity;
                    arrow.SetActive(true);
                    // The rotation is identity, so up is world up and the negation sends the arrow
                    // straight down at _ArrowVelocity.
                    arrow.rigidbody.velocity = arrow.transform.up * -1.0f * (_PowerUpDataArrowShower._ArrowVelocity);
                    Arrow arrowC = arrow.GetComponent<Arrow>();
                    arrowC.EnableHomingMissle(Bird.GetActiveBird(i));
                    arrowC.ArrowFromBowman = false;
                }
            
                // A pak tam nacpu necim minci necilem
                nNumBirds = _PowerUpDataArrowShower._NumArrows - nNumBirds;
                if (nNumBirds > 0)
                {	
                    // U (X) : cilova - prvni
                    float deltaX = (_PowerUpDataArrowShower._RightBottomPos.x - _PowerUpDataArrowShower._LeftTopPos.x) / (nNumBirds);

                    // U (Y) : nejdrivejsi - posledni
                    float deltaY = (_PowerUpDataArrowShower._LeftTopPos.y - _PowerUpDataArrowShower._RightBottomPos.y);
                
                    for (int i=0; i<nNumBirds; ++i)
                    {
                        GameObject arrow = _Arrows.GetItemCanBeNull();
                        if (arrow == null)
                            break;

                        arrowPos.x = _PowerUpDataArrowShower._LeftTopPos.x + (i * deltaX);
                        // Random.Range with int arguments excludes the maximum, so a deltaY of 4.7
                        // yields whole offsets 0 to 3 above the bottom.
                        arrowPos.y = _PowerUpDataArrowShower._RightBottomPos.y + (UnityEngine.Random.Range(0, (int)(deltaY)));
                        arrowPos.z = -1;

                        arrow.transform.position = arrowPos;

                        // A random tilt of up to ±_RandomAngle degrees; the velocity below follows
                        // the tilted up axis, so these arrows fall at slight angles.
                        arrow.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-1.0f * _PowerUpDataArrowShower._RandomAngle, _PowerUpDataArrowShower._RandomAngle));
                        arrow.SetActive(true);
                        arrow.rigidbody.velocity = arrow.transform.up * -1.0f * (_PowerUpDataArrowShower._ArrowVelocity);
                        arrow.GetComponent<Arrow>().ArrowFromBowman = false;
                    }
                }
            
                // Counted and announced only when arrows were actually released.
                StatsIncUsePowerup(EPowerupType.ARROW_SHOWER);
                if (EventStartPowerupArrowShower != null)
                    EventStartPowerupArrowShower();
                
                yield return new WaitForSeconds(_PowerUpDataArrowShower._TimeCooldown);
            }
        }
        
        // Reached on every path, including a zero _NumArrows or leaving game mode.
        m_bArrowShowerActive = false;
        _Slots[nSlotIndex].GlowVisible = false;
        yield return null;
    }
	
	/// <summary>
	/// Acts only while no freeze is running. Enabling sets the timer and counts a use. Disabling,
	/// called by Update at expiry, hides the glow. Both raise the event with bEnable, and the
	/// return is bEnable. Reset zeroes the timer directly, without this call or its event.
	/// </summary>
	private bool EvStartPowerupFreeze(bool bEnable)
	{
        if (m_fFreezeTimer <= 0)
        {
            if (bEnable)
            {
                m_fFreezeTimer = _PowerUpDataFreeze._FreezeTime;
			    StatsIncUsePowerup(EPowerupType.FREEZE);
            }
            else
            {
                DisableGlow(EPowerupType.FREEZE);
            }

		    if (EventStartPowerupFreeze != null)
			    EventStartPowerupFreeze(bEnable);

            return bEnable;
        }

        return false;
	}
	
	/// <summary>
	/// Same pattern as freeze, timed by _ActiveTime.
	/// </summary>
	private bool EvStartPowerupInstantFury(bool bEnable)
	{
        if (m_fFuryTimer <= 0)
        {
            if (bEnable)
            {
                m_fFuryTimer = _PowerUpDataInstantFury._ActiveTime;
			    StatsIncUsePowerup(EPowerupType.INSTANT_FURY);
            }
            else
            {
                DisableGlow(EPowerupType.INSTANT_FURY);
            }

		    if (EventStartPowerupInstantFury != null)
			    EventStartPowerupInstantFury(bEnable);

            return bEnable;
        }

        return false;
	}

	/// <summary>
	/// Same pattern as freeze, timed by _ActiveTime.
	/// </summary>
	private bool EvStartPowerupUnlimitedArrows(bool bEnable)
	{
		if (m_fUnlimitedArrowsTimer <= 0)
		{
			if (bEnable)
			{
                m_fUnlimitedArrowsTimer = _PowerUpDataUnlimitedArrows._ActiveTime;
				StatsIncUsePowerup(EPowerupType.UNLIMITED_ARROWS);
			}
            else
            {
                DisableGlow(EPowerupType.UNLIMITED_ARROWS);
            }

			if (EventStartPowerupUnlimitedArrows != null)
				EventStartPowerupUnlimitedArrows(bEnable);

            return bEnable;
		}

        return false;
	}

	/// <summary>
	/// Same pattern as freeze, timed by _ActiveTime.
	/// </summary>
	private bool EvStartPowerupSpeedUp(bool bEnable)
	{
        if (m_fSpeedUpTimer <= 0)
        {
            if (bEnable)
            {
                m_fSpeedUpTimer = _PowerUpDataSpeedUp._ActiveTime;
                StatsIncUsePowerup(EPowerupType.SPEED_UP);
            }
            else
            {
                DisableGlow(EPowerupType.SPEED_UP);
            }

            if (EventStartPowerupSpeedUp != null)
                EventStartPowerupSpeedUp(bEnable);

            return bEnable;
        }

        return false;
	}
    
	/// <summary>
	/// Starts only when the twin is hidden. There is no timer; the end arrives through
	/// BowmanTwin.EventEndShotingArrows.
	/// </summary>
	private bool EvStartPowerupTwinBrother(bool bEnable)
    {
		if (bEnable && !_TwinBrother.Visible)
		{
			StatsIncUsePowerup(EPowerupType.TWIN_BROTHER);
			_TwinBrother.Visible = true;
			
			if (EventStartPowerupTwinBrother != null)
				EventStartPowerupTwinBrother(true);

			return true;
		}
		
		// Out of the if statement, cause if we don't want to use this PU
		// then we still want to make glow disappear
		if (!bEnable)
			DisableGlow(EPowerupType.TWIN_BROTHER);

		return false;
    }

    /// <summary>
    /// Changes only the first slot of the given type.
    /// </summary>
    private void DisableGlow(EPowerupType ePowerType)
    {
        for (int i = 0; i < _Slots.Length; ++i)
        {
            if (_Slots[i]._SlotType == ePowerType)
            {
                _Slots[i].GlowVisible = false;
                break;
            }
        }
    }

    /// <summary>
    /// Like DisableGlow, affects only the first matching slot.
    /// </summary>
    private void EnableBlinkingGlow(EPowerupType ePowerType)
    {
        for (int i = 0; i < _Slots.Length; ++i)
        {
            if (_Slots[i]._SlotType == ePowerType)
            {
                _Slots[i].GlowBlinking = true;
                break;
            }
        }
    }
    #endregion

	/// <summary>
	/// Each use instantiates a new duck from the prefab at the throw point. It gets a fixed angular
	/// velocity and a random x and y velocity between min and max; z is 0 through the two-argument
	/// constructor.
	/// </summary>
	private void EvStartPowerupPowerDuck()
	{
		// Nacpi ho kachnu
		GameObject duck = (GameObject)Instantiate(_PowerUpDataPowerDuck._PrefabDuck); // spawn
		duck.transform.position = _PowerUpDataPowerDuck._ThrowPoint;
		duck.rigidbody.angularVelocity = _PowerUpDataPowerDuck._AngularVelocity;
		duck.rigidbody.velocity =new Vector3( 	UnityEngine.Random.Range(_PowerUpDataPowerDuck._MinVelocity.x, _PowerUpDataPowerDuck._MaxVelocity.x), 
												UnityEngine.Random.Range(_PowerUpDataPowerDuck._MinVelocity.y, _PowerUpDataPowerDuck._MaxVelocity.y) );
		StatsIncUsePowerup(EPowerupType.POWER_DUCK);
		
		if (EventStartPowerupPowerDuck != null)
			EventStartPowerupPowerDuck();
	}

	#region Reaction on Events
	
	/// <summary>
	/// Game over, new game and menu exit all reset the same way.
	/// </summary>
	void EvGameOver()							{ Reset(); }
	void EvBtnStartNewGamePressed()				{ Reset(); }
	void EvBtnMainMenuPressed()					{ Reset(); }
	/// <summary>
	/// Any purchase reloads every slot count from prefs, whatever the item.
	/// </summary>
	void EvItemBought(string strItemName, int nCena)	{ UpdateNumPowerUps(); }

    /// <summary>
    /// The false call only hides the glow, so the end event is raised here instead.
    /// </summary>
    void EvTwinBrotherEndShoting()
    {
        // hmm ne takhle to nejde, to tohle si musim rucne hlidat :D
        EvStartPowerupTwinBrother(false);
        if (EventStartPowerupTwinBrother != null)
            EventStartPowerupTwinBrother(false);
    }

	/// <summary>
	/// A caught bonus adds a charge and tries to use it at once; if that type is already active,
	/// the added charge stays in the slot. With no matching slot nothing happens.
	/// </summary>
	void EvExtraBonusCatched(ExtraBonus extraBonus)
	{
		// Find pawer-up and increment its count
		for (int i=0; i<_Slots.Length; i++)
		{
			if (_Slots[i]._SlotType == extraBonus.CurrentPowerup)
			{
				_Slots[i].Num++;
				EvSlotPressed(i);
				break;
			}
		}
	}

	/// <summary>
	/// A combo of 3 maps to entry 1; combos below 2 or past the table are ignored.
	/// SpawnedExtraBonus limits each arrow to one bonus.
	/// </summary>
	void EvCombo(Arrow coArrow, int nCombo)
	{
		nCombo -= 2;

		if (!coArrow.SpawnedExtraBonus)
		{
			if (nCombo >= 0 && nCombo < _KebabBonuses.Length)
			{
			    // Random.value lies in [0,1], so a probability of 1 always spawns.
			    if(UnityEngine.Random.value <= _KebabBonuses[nCombo]._Probability)     
				{
					Instantiate(_KebabBonuses[nCombo]._Bonuses, coArrow.Position, Quaternion.identity);
					coArrow.SpawnedExtraBonus = true;
				}
			}
		}
	}

	#endregion Reaction on Events

	#region Statistics
    /// <summary>
    /// Works like EmitFreezeEffect on the duck's destroy emitter, also playing its audio when
    /// present.
    /// </summary>
    public void DuckExplosion(Vector3 pos)
    {
		_PowerUpDataPowerDuck._DestroyFX.transform.position = pos;
		_PowerUpDataPowerDuck._DestroyFX.Emit((int)UnityEngine.Random.Range(_PowerUpDataPowerDuck._DestroyFX.minEmission, _PowerUpDataPowerDuck._DestroyFX.maxEmission));

		if (_PowerUpDataPowerDuck._DestroyFX.audio != null)
			_PowerUpDataPowerDuck._DestroyFX.audio.Play();
    }

    /// <summary>
    /// The enum value indexes the array directly.
    /// </summary>
    public int getTotalUsePowerup(EPowerupType ePowerup)
    {
        return m_nStatsTotalPowerupsUse[(int)ePowerup];
    }

    public int getLocalUsePowerup(EPowerupType ePowerup)
    {
        return m_nStatsPowerupsUse[(int)ePowerup];
    }

    /// <summary>
    /// Updates both counts and saves the lifetime total immediately on each use.
    /// </summary>
    private void StatsIncUsePowerup(EPowerupType ePowerUp)
    {
        int nePowerUp = (int)ePowerUp;

        ++m_nStatsPowerupsUse[nePowerUp];
        ++m_nStatsTotalPowerupsUse[nePowerUp];

        SecurePrefs.SetInt("StatsPowerupUse" + nePowerUp, m_nStatsTotalPowerupsUse[nePowerUp]);
    }
	#endregion Statistics

	/// <summary>
	/// Clears timed effects and their glows, plus session counts; lifetime totals stay. The shower
	/// flag is left to its coroutine, which checks game mode.
	/// </summary>
	private void Reset()
	{
		m_fFreezeTimer = 0;
		DisableGlow(EPowerupType.FREEZE);
		m_fFuryTimer = 0;
		DisableGlow(EPowerupType.INSTANT_FURY);
		m_fUnlimitedArrowsTimer = 0;
		DisableGlow(EPowerupType.UNLIMITED_ARROWS);
		m_fSpeedUpTimer = 0;
		DisableGlow(EPowerupType.SPEED_UP);
		DisableGlow(EPowerupType.UNLIMITED_ARROWS);

		for (int i=0; i<m_nStatsPowerupsUse.Length; ++i)
		{
			m_nStatsPowerupsUse[i] = 0;
		}
	}

	/// <summary>
	/// Slot i reads key "Shop_Power" plus i+1, so slot order must match shop numbering from 1;
	/// slots with none are hidden.
	/// </summary>
	void UpdateNumPowerUps()
	{
		for (int i=0; i<_Slots.Length; ++i)
		{
			_Slots[i].Num = SecurePrefs.GetInt("Shop_Power" + (i+1), 0);
            _Slots[i].Visible = (_Slots[i].Num > 0);
        }
	}

	/// <summary>
	/// Pass-throughs of the speed-up settings for other code.
	/// </summary>
	public int SpeedUpPointsMultiplier { get { return _PowerUpDataSpeedUp._PointsMultiplie; } }
	public int SpeedUpGoldMultiplier{ get { return _PowerUpDataSpeedUp._GoldMultiplie; } }
	public float SpeedUpSpeedMultiplier{ get { return _PowerUpDataSpeedUp._SpeedMultiplie; } }

	/// <summary>
	/// Active means the timer is above 0.
	/// </summary>
	public bool IsFreezeEnabled{ get { return m_fFreezeTimer > 0; } }
	public bool IsFuryEnabled { get { return m_fFuryTimer > 0; } }
	public bool IsSpeedUpEnabled { get { return m_fSpeedUpTimer > 0; } }
	public bool IsUnlimitedArrowsEnabled { get { return m_fUnlimitedArrowsTimer > 0; } }

	/// <summary>
	/// Because of Conditional, calls to this compile only when DEBUG_MODE is defined. K raises
	/// kill-all, Space starts fury, S runs a shower on slot 1, and Y may spawn a combo bonus at the
	/// mouse.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_MODE")]
	void DEBUG_MODE()
	{
        if (Input.GetKeyDown(KeyCode.K))
		{
            if (EventKillAllBirds != null)
                EventKillAllBirds(false, Vector3.zero);
		}

		if (Input.GetKeyDown(KeyCode.Space))
		{
			EvStartPowerupInstantFury(true);
		}

        if (Input.GetKeyDown(KeyCode.S))
		{
            StartCoroutine(EvStartPowerUpArrowShower(1));
		}

        if (Input.GetKeyDown(KeyCode.Y))
		{
			Vector3 cisloTouchPos = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
			cisloTouchPos.z = 0;

			int nCombo = 2;

			// Uses table entry 2 directly, the entry EvCombo uses for a combo of 4.
			if (nCombo >= 0 && nCombo < _KebabBonuses.Length)
			{
			    if(UnityEngine.Random.value <= _KebabBonuses[nCombo]._Probability)     
				{
					Instantiate(_KebabBonuses[nCombo]._Bonuses, cisloTouchPos, Quaternion.identity);
				}
			}
		}
	}
}
