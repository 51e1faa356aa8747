/*
 * Runs one pooled enemy bird as a small state machine. Activate puts a NOT_ACTIVE bird just off
 * one side of the screen at a random height, sometimes carrying a pumpkid taken from a pool, and
 * adds it to a list shared by every bird. Update then moves it according to its state until it
 * passes the far side, falls below the screen or burns out, and Disable returns it to NOT_ACTIVE.
 * A flying arrow entering its trigger costs one life, and the last one kills it: Kill frees any
 * pumpkid and drops the bird from the shared list, static events tell listeners, and EvDeath
 * chooses between burning, falling and riding the arrow. Subclasses change the kill events, the
 * movement or the death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour
{
    public enum EBirdType
    {
        BIRD_01,
        BIRD_02,
        BIRD_03,
        BIRD_04,
        BIRD_05,
        BIRD_06,
        BIRD_02_SMALL,
        BIRD_SKULL
    }

    /// <summary>
    /// FLY and FREEZE are the living states; ON_ARROW is set by every kill and stays only while an
    /// arrow carries the bird, FALL and BURN run until Disable, and NOT_ACTIVE marks a pooled bird.
    /// </summary>
    public enum EState
    {
        FLY,
        FREEZE,
        ON_ARROW,
        FALL,
        BURN,
        NOT_ACTIVE
    }

    /// <summary>
    /// Static, so each handler hears every bird of every type; BirdBlowup, BirdKamikaze and
    /// BirdSkull raise their own events instead of EventBirdKilledByArrow and
    /// EventBirdKilledByPowerDuck.
    /// </summary>
    public static event Action<Bird, Arrow> EventBirdHitByArrow;
    public static event Action<Bird, Arrow> EventBirdHitByAnotherArrow;
    public static event Action<Bird, Arrow> EventBirdKilledByArrow;
    public static event Action<Bird, PowerDuck> EventBirdKilledByPowerDuck;
    public static event Action<Bird> EventBirdKilled;
    public static event Action<Bird> EventBirdEscaped;
    public static event Action<Bird> EventKidnapedPumpkid;
    public static event Action<Bird> EventReleasedPumpkid;
    public static event Action<Bird> EventKilledPumpkid;

    public EBirdType _BirdType;
    public int Punkty = 10;
    public float HitWaga = 0.6f;                // the arrow's speed is multiplied by it on a hit
    public int _Gold = 0;                       // coins for a kill
    public int _Lifes = 1;                      // arrows it takes to die
    public float _Speed = 0.3f;                 // world units a frame (30 fps), as SpeedX
    public Vector2 _MinMaxPosY = new Vector2(0.4f, 0.9f); // part of the screen's height it flies at
    public float _DodgeSlow = 0.5f;             // speed factor while an arrow is just ahead
    public float _DodgeFast = 1.5f;             // speed factor while an arrow is just behind
    public bool _CanStuckInArrow = true;
    /// <summary>
    /// Compared with UnityEngine.Random.value in Activate; 0 never kidnaps, and a kidnap also needs
    /// the pumpkid pool to hand out an item.
    /// </summary>
    public float _KidnapProbability = 0.0f;
    public Kontener _Pumpkids;
    public Vector3 _DeltaKidnapedPumpkid = new Vector3(0.0f, -2.0f, 0.0f);
    /// <summary>
    /// Downward acceleration in world units per second squared, used only while FALL.
    /// </summary>
    public float _Gravity = 40.0f;
    public float _TimeBurn = 0.5f;

    #region Properties

    /// <summary>
    /// Valid indices run from 0 to GetNumActiveBirds() - 1; the list shrinks whenever a bird is
    /// killed or disabled, so indices shift inside a loop that kills birds.
    /// </summary>
    public static Bird GetActiveBird(int nIndex)
    {
        return s_vActiveBirds[nIndex];
    }

    public static int GetNumActiveBirds()
    {
        return s_vActiveBirds.Count;
    }

    public EState State
    {
        get { return m_eState; }
    }

    /// <summary>
    /// True for ON_ARROW, FALL, BURN and NOT_ACTIVE alike, so a pooled bird also counts as killed
    /// and ignores power ducks and sudden death.
    /// </summary>
    public bool IsKilled
    {
        get { return m_eState != EState.FLY && m_eState != EState.FREEZE; }
    }

    /// <summary>
    /// Checks x only, with strict bounds; a bird that has just spawned SCREEN_MARGIN outside an
    /// edge reads as not visible.
    /// </summary>
    public bool IsVisible
    {
        get { return Position.x > TheGame.singleton.LeftTopPos.x && Position.x < TheGame.singleton.RightBottomPos.x; }
    }

    public bool IsKidnaper
    {
        get { return m_COKidnapedPumpkid != null; }
    }

    public Pumpkid KidnapedPumpkid
    {
        get { return m_COKidnapedPumpkid; }
    }

    /// <summary>
    /// False during fury mode, so a bird killed then is not attached to the arrow.
    /// </summary>
    public virtual bool CanStuckInArrow
    {
        get { return _CanStuckInArrow && !TheGame.singleton.IsFuryMode; }
    }

    public Arrow COArrowParent
    {
        get { return m_COArrowParent; }
        // Reparents the transform under the arrow so the dead bird moves with it; the value must
        // not be null, which is why Disable and BurnOut clear the field and restore the parent
        // directly.
        set
        {
            m_COArrowParent = value;
            m_COTransform.parent = value.COTransform;
        }
    }

    public Vector3 Position
    {
        get { return m_COTransform.position; }
    }

    public Vector3 LocalPosition
    {
        get { return m_COTransform.localPosition; }
        set { m_COTransform.localPosition = value; }
    }

    /// <summary>
    /// Signed world units per frame at 30 fps, zero unless FLY. Example: _Speed 0.3, direction -1,
    /// dodge 1 and a wave multiplier of 1.2 give -0.36; an active speed-up multiplies that again.
    /// </summary>
    public float SpeedX
    {
        get
        {
            if (m_eState != EState.FLY)
            {
                return 0.0f;
            }

            float fSpeed = m_fDir * _Speed * m_fDodge * TheGame.singleton.WaveSpeedMultipplier;
            if (PowerUpManager.singleton.IsSpeedUpEnabled)
            {
                fSpeed *= PowerUpManager.singleton.SpeedUpSpeedMultiplier;
            }
            return fSpeed;
        }
    }
    #endregion

    #region Unity methods

    /// <summary>
    /// Renderer.material gives this object its own material instance, so the alpha set later
    /// changes only this bird.
    /// </summary>
    void Awake()
    {
        m_COTransform = transform;
        m_vColliders = GetComponentsInChildren<Collider>();
        Renderer[] vRenderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < vRenderers.Length; ++i)
        {
            m_vMaterials.Add(vRenderers[i].material);
        }
    }

    void Start()
    {
        // The parent held at Start is the home that Disable and BurnOut restore after the bird
        // rode an arrow.
        m_COParent = m_COTransform.parent;
        // A bird activated before its first Start is already FLY and stays active.
        if (m_eState == EState.NOT_ACTIVE)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Subscribed only while the object is active and removed in OnDisable, so pooled birds do not
    /// react to game over, the menu buttons or kill-all.
    /// </summary>
    void OnEnable()
    {
        TheGame.EventGameOver += Disable;
        GameMenu.EventBtnNewGamePressed += Disable;
        GameMenu.EventBtnMainMenuPressed += Disable;
        PowerUpManager.EventKillAllBirds += EvSuddenDeath;
    }

    void OnDisable()
    {
        TheGame.EventGameOver -= Disable;
        GameMenu.EventBtnNewGamePressed -= Disable;
        GameMenu.EventBtnMainMenuPressed -= Disable;
        PowerUpManager.EventKillAllBirds -= EvSuddenDeath;
        // Deactivation by any route also takes the bird out of the shared list; removing a bird
        // that is not there changes nothing.
        s_vActiveBirds.Remove(this);
    }

    void Update()
    {
        // ON_ARROW and NOT_ACTIVE have no per-frame work; a bird on an arrow is moved through its
        // parent transform.
        switch (m_eState)
        {
            case EState.FLY: UpdateFly(); break;
            case EState.FREEZE: UpdateFreeze(); break;
            case EState.FALL: UpdateFall(); break;
            case EState.BURN: UpdateBurn(); break;
        }
    }

    void OnTriggerEnter(Collider coCollider)
    {
        // Only a flying arrow counts. A living bird takes the hit; a dead bird still on an arrow,
        // hit by a different flying arrow, is handed to its carrying arrow and the event raised.
        // Falling and burning birds have their colliders off.
        if (coCollider.tag != "Arrow")
        {
            return;
        }

        Arrow coArrow = coCollider.GetComponent<Arrow>();
        if (!coArrow.IsFlying)
        {
            return;
        }

        if (!IsKilled)
        {
            EvHitByArrow(coArrow);
        }
        else if (m_eState == EState.ON_ARROW && m_COArrowParent != coArrow)
        {
            m_COArrowParent.EvHitByDiffrentArrow(this, coArrow);
            if (EventBirdHitByAnotherArrow != null)
            {
                EventBirdHitByAnotherArrow(this, coArrow);
            }
        }
    }
    #endregion

    #region Private methods

    void UpdateFly()
    {
        // Outside game mode the bird holds still.
        if (!TheGame.singleton.m_bGameMode)
        {
            return;
        }

        // Freeze is noticed here once: the state switches and the effect is emitted, then
        // UpdateFreeze waits for the power-up to end.
        if (PowerUpManager.singleton.IsFreezeEnabled)
        {
            m_eState = EState.FREEZE;
            PowerUpManager.singleton.EmitFreezeEffect(Position);
            return;
        }

        float fDodge = 1.0f;
        // Results 1 and 2 pick the slow and fast factors, anything else keeps 1. The factor is
        // eased in: at 30 fps each frame moves it about a sixth of the way, so 1.0 heading for 0.5
        // is about 0.92 after one frame.
        switch (Arrow.isArrowNearBird(m_COTransform, m_fDir))
        {
            case 1: fDodge = _DodgeSlow; break;
            case 2: fDodge = _DodgeFast; break;
        }
        m_fDodge = Mathf.Lerp(m_fDodge, fDodge, 5.0f * Time.deltaTime);

        Move();
    }

    protected virtual void Move()
    {
        Vector3 vPos = m_COTransform.position;
        // SpeedX is per frame at 30 fps, so multiplying by 30 * deltaTime keeps the speed the same
        // at other frame rates.
        vPos.x += SpeedX * 30.0f * Time.deltaTime;
        m_COTransform.position = vPos;

        // Positive once the bird has passed m_fEndPosX in its own direction: flying left with the
        // end at -35, x = -35.1 gives -0.1 * -1 > 0.
        if ((vPos.x - m_fEndPosX) * m_fDir > 0.0f)
        {
            EvLeftScreen();
        }
    }

    void UpdateFreeze()
    {
        if (!PowerUpManager.singleton.IsFreezeEnabled)
        {
            m_eState = EState.FLY;
        }
    }

    void UpdateFall()
    {
        // The velocity comes from EvDeath: zero after an arrow kill, the sudden-death direction
        // otherwise; the bird is disabled 5 units below the bottom edge.
        m_vVelocity.y -= _Gravity * Time.deltaTime;
        m_COTransform.position += m_vVelocity * Time.deltaTime;

        if (m_COTransform.position.y < TheGame.singleton.RightBottomPos.y - 5.0f)
        {
            Disable();
        }
    }

    void UpdateBurn()
    {
        m_fTimer -= Time.deltaTime;
        // Alpha is the fraction of burn time left: with _TimeBurn 0.5 and 0.2 left it is 0.4.
        SetMaterialBlend(Mathf.Clamp01(m_fTimer / _TimeBurn));

        if (m_fTimer <= 0.0f)
        {
            Disable();
        }
    }

    // out of the screen alive: with a pumpkid it is lost
    protected void EvLeftScreen()
    {
        // A kidnapper raises EventKilledPumpkid instead of EventBirdEscaped; the pumpkid is
        // cleared before Disable, so Disable does not reset it. BirdKamikaze also ends here when
        // it reaches the pumpkin.
        if (IsKidnaper)
        {
            if (EventKilledPumpkid != null)
            {
                EventKilledPumpkid(this);
            }
            m_COKidnapedPumpkid.EvKilled();
            m_COKidnapedPumpkid = null;
        }
        else if (EventBirdEscaped != null)
        {
            EventBirdEscaped(this);
        }
        Disable();
    }

    void EvHitByArrow(Arrow coArrow)
    {
        // Lives are decremented before the test: with _Lifes 2 the first hit leaves 1, so the
        // arrow sticks and the bird flies on; the second hit kills.
        if (--m_nLifes > 0)
        {
            coArrow.EvStuckInBird(this);
            FxManager.singleton.EvBirdHitByArrow(this, coArrow);
            if (EventBirdHitByArrow != null)
            {
                EventBirdHitByArrow(this, coArrow);
            }
            return;
        }

        // Kill runs first, so every listener already sees the bird killed and out of the shared
        // list.
        Kill();
        bool bBurn = TheGame.singleton.IsFuryMode; // before this kill starts fury: a bird the arrow carries does not burn
        // Attached before coArrow.HitBird and EvDeath run; EvDeath then finds an arrow parent and
        // leaves the bird ON_ARROW instead of falling.
        if (CanStuckInArrow)
        {
            COArrowParent = coArrow;
        }
        coArrow.HitBird(this);
        FxManager.singleton.EvBirdKilledByArrow(this, coArrow);
        // The type's own kill event is raised before the generic EventBirdKilled.
        RaiseKilledByArrow(coArrow);
        RaiseKilled();
        EvDeath(bBurn, Vector3.zero);
    }

    void Kill()
    {
        // ON_ARROW is set even with no arrow (power duck, sudden death); EvDeath then moves on to
        // BURN or FALL, or BirdBlowup disables the bird.
        m_eState = EState.ON_ARROW;
        s_vActiveBirds.Remove(this);

        // A kidnapper lets its pumpkid go: EventReleasedPumpkid, then Pumpkid.EvReleased.
        if (IsKidnaper)
        {
            if (EventReleasedPumpkid != null)
            {
                EventReleasedPumpkid(this);
            }
            m_COKidnapedPumpkid.EvReleased();
            m_COKidnapedPumpkid = null;
        }
    }

    void RaiseKilled()
    {
        if (EventBirdKilled != null)
        {
            EventBirdKilled(this);
        }
    }

    /// <summary>
    /// Virtual so subclasses raise their own event in its place; EventBirdKilled is raised
    /// separately through RaiseKilled in every case.
    /// </summary>
    protected virtual void RaiseKilledByArrow(Arrow coArrow)
    {
        if (EventBirdKilledByArrow != null)
        {
            EventBirdKilledByArrow(this, coArrow);
        }
    }

    protected virtual void RaiseKilledByPowerDuck(PowerDuck coPowerDuck)
    {
        if (EventBirdKilledByPowerDuck != null)
        {
            EventBirdKilledByPowerDuck(this, coPowerDuck);
        }
    }

    // what the dead bird does when no arrow carries it
    protected virtual void EvDeath(bool bBurn, Vector3 vVelocity)
    {
        // Burning wins over riding an arrow, because BurnOut detaches the bird. Without burn and
        // with an arrow parent nothing changes and the bird stays ON_ARROW.
        if (bBurn)
        {
            BurnOut();
        }
        else if (m_COArrowParent == null)
        {
            m_eState = EState.FALL;
            m_vVelocity = vVelocity;
            // Colliders off so the falling body takes no more hits.
            SetEnableColliders(false);
        }
    }
    #endregion

    #region Public methods

    public void Activate()
    {
        // SetActive comes first so OnEnable subscribes before the bird flies; the per-life fields
        // are then reset from the serialized values.
        gameObject.SetActive(true);
        m_eState = EState.FLY;
        m_nLifes = _Lifes;
        m_fDodge = 1.0f;
        SetEnableColliders(true);
        SetMaterialBlend(1.0f);

        m_fDir = UnityEngine.Random.value < 0.5f ? 1.0f : -1.0f;
        if (UnityEngine.Random.value < _KidnapProbability)
        {
            // A null from the pool leaves a plain bird with its random direction.
            GameObject coPumpkid = _Pumpkids.GetItemCanBeNull();
            if (coPumpkid != null)
            {
                m_COKidnapedPumpkid = coPumpkid.GetComponent<Pumpkid>();
                m_fDir = -1.0f; // the pumpkids are at home on the right
            }
        }

        Vector3 vLeftTop = TheGame.singleton.LeftTopPos;
        Vector3 vRightBottom = TheGame.singleton.RightBottomPos;
        // Start and end lie SCREEN_MARGIN outside the edges: with edges at x -32 and 32 a bird
        // flying right starts at -35 and leaves past 35.
        float fStartX = m_fDir > 0.0f ? vLeftTop.x - SCREEN_MARGIN : vRightBottom.x + SCREEN_MARGIN;
        m_fEndPosX = m_fDir > 0.0f ? vRightBottom.x + SCREEN_MARGIN : vLeftTop.x - SCREEN_MARGIN;
        // _MinMaxPosY are fractions of the height from bottom (0) to top (1): with the bottom at
        // -20 and the top at 20, 0.4 to 0.9 gives y from -4 to 16.
        float fPosY = Mathf.Lerp(vRightBottom.y, vLeftTop.y, UnityEngine.Random.Range(_MinMaxPosY.x, _MinMaxPosY.y));
        m_COTransform.position = new Vector3(fStartX, fPosY, m_COTransform.position.z);

        if (m_COKidnapedPumpkid != null)
        {
            m_COKidnapedPumpkid.EvKidnaped(this);
            m_COKidnapedPumpkid.PlayKidnapedSfx();
            if (EventKidnapedPumpkid != null)
            {
                EventKidnapedPumpkid(this);
            }
        }

        s_vActiveBirds.Add(this);
    }

    public void Disable()
    {
        // May run in any state, also on a bird already disabled, as several events call it.
        s_vActiveBirds.Remove(this);

        // A pumpkid still held here is reset, neither released nor lost.
        if (m_COKidnapedPumpkid != null)
        {
            m_COKidnapedPumpkid.Reset();
            m_COKidnapedPumpkid = null;
        }

        for (int i = 0; i < m_vStuckArrows.Count; ++i)
        {
            // Unity's bool conversion skips stuck arrows already destroyed.
            if (m_vStuckArrows[i])
            {
                Destroy(m_vStuckArrows[i]);
            }
        }
        m_vStuckArrows.Clear();

        m_COArrowParent = null;
        // Restores the parent from Start, undoing COArrowParent.
        m_COTransform.parent = m_COParent;
        m_eState = EState.NOT_ACTIVE;
        gameObject.SetActive(false);
    }

    public void AddStuckArrow(GameObject coStuckArrow)
    {
        // Parented so the stuck arrow moves with the bird; Disable destroys it.
        coStuckArrow.transform.parent = m_COTransform;
        m_vStuckArrows.Add(coStuckArrow);
    }

    public void SetEnableColliders(bool bEnable)
    {
        for (int i = 0; i < m_vColliders.Length; ++i)
        {
            m_vColliders[i].enabled = bEnable;
        }
    }

    /// <summary>
    /// Sets only the alpha of the cached materials, from 1 for opaque down to 0.
    /// </summary>
    public void SetMaterialBlend(float fPercent)
    {
        for (int i = 0; i < m_vMaterials.Count; ++i)
        {
            Color coColor = m_vMaterials[i].color;
            coColor.a = fPercent;
            m_vMaterials[i].color = coColor;
        }
    }

    /// <summary>
    /// Leaves the arrow, restoring the home parent, and starts the fade that UpdateBurn counts
    /// down.
    /// </summary>
    public void BurnOut()
    {
        m_eState = EState.BURN;
        m_COArrowParent = null;
        m_COTransform.parent = m_COParent;
        SetEnableColliders(false);
        m_fTimer = _TimeBurn;
        FxManager.singleton.EvBirdBurnOut(this);
    }

    public void EvHitByPowerDuck(PowerDuck coPowerDuck)
    {
        // Ignored on a dead or pooled bird; a power-duck kill always burns, so it never rides an
        // arrow.
        if (IsKilled)
        {
            return;
        }

        Kill();
        RaiseKilledByPowerDuck(coPowerDuck);
        RaiseKilled();
        EvDeath(true, Vector3.zero);
    }

    /// <summary>
    /// Handler of PowerUpManager.EventKillAllBirds; vDir is both the splash direction and, when not
    /// burning, the starting fall velocity.
    /// </summary>
    public void EvSuddenDeath(bool bBurn, Vector3 vDir)
    {
        if (IsKilled)
        {
            return;
        }

        Kill();
        FxManager.singleton.EvBirdKilled(this, vDir);
        RaiseKilled();
        EvDeath(bBurn, vDir);
    }
    #endregion

    #region Private variables

    /// <summary>
    /// Distance outside the screen edges where birds start and end.
    /// </summary>
    private const float SCREEN_MARGIN = 3.0f;

    private EState m_eState = EState.NOT_ACTIVE;
    private int m_nLifes;
    private float m_fDir = 1.0f;
    private float m_fDodge = 1.0f;
    /// <summary>
    /// The x past which Move ends the flight, set in Activate.
    /// </summary>
    private float m_fEndPosX;
    private float m_fTimer;
    private Vector3 m_vVelocity;

    /// <summary>
    /// Protected so BirdKamikaze can move the bird directly.
    /// </summary>
    protected Transform m_COTransform;
    private Transform m_COParent;
    private Arrow m_COArrowParent;
    private Pumpkid m_COKidnapedPumpkid;
    private Collider[] m_vColliders;
    private List<Material> m_vMaterials = new List<Material>();
    private List<GameObject> m_vStuckArrows = new List<GameObject>();

    /// <summary>
    /// Shared by every bird of every type; only active, living birds are in it.
    /// </summary>
    private static List<Bird> s_vActiveBirds = new List<Bird>();
    #endregion
}
