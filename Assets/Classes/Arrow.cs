/*
 * Implements a reusable arrow projectile driven by a per-frame state machine: Update dispatches on
 * m_eState to the flying, homing, stuck-on-pumpkin, fade-out and wait-to-hide handlers. While
 * flying, the arrow turns to follow its rigidbody velocity. Once it drops below ground level or
 * leaves the horizontal bounds, it turns kinematic, raises its events and fades out. Birds it
 * carries are kept in m_vBirdsHited, fade with it and are disabled when it finishes. OnEnable and
 * OnDisable keep a static list of active arrows that other code queries by count, index or
 * nearness to a bird.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Arrow : MonoBehaviour
{   
    /// <summary>
    /// Raised from HitBird with the running kill count once that count exceeds one, so the second
    /// bird hit passes 2.
    /// </summary>
    public static event Action<Arrow, int> EventCombo;

    /// <summary>
    /// Raised when the arrow leaves play (ground, bounds or pumpkin) without having killed any
    /// bird.
    /// </summary>
    public static event Action<Arrow> EventArrowHitNothing;

    /// <summary>
    /// Raised from EvHitTheGround after the colliders of carried birds are switched off.
    /// </summary>
    public static event Action<Arrow> EventArrowHitGround;

    /// <summary>
    /// Reset to true in OnDisable after initialization, so each reuse starts as a bowman arrow
    /// unless changed.
    /// </summary>
    public bool ArrowFromBowman
    {
        get { return m_bArrowFromBowman; }
        set { m_bArrowFromBowman = value; }
    }

    /// <summary>
    /// True for FLY and HOMING; GetNumActiveFlyingArrows and isArrowNearBird count only these
    /// arrows.
    /// </summary>
    public bool IsFlying
    {
        get
        {
            return m_eState == EState.FLY || m_eState == EState.HOMING;
        }
    }

    public bool SpawnedExtraBonus
    {
        get { return m_bSpawnedExtraBonus; }
        set { m_bSpawnedExtraBonus = value; }
    }

    /// <summary>
    /// Counts every HitBird and AddHitBird call, including birds that cannot stick, and is reset to
    /// 0 on each initialized enable.
    /// </summary>
    public int NumBirdsKilled
    {
        get { return m_nNumBirdsKilled; }
    }

    /// <summary>
    /// Grows only while the arrow carries at least one bird in FLY; EvHitByDiffrentArrow adds it
    /// onto the arrow that takes the birds over.
    /// </summary>
    public float BounceTime
    {
        get { return m_fBounceTime; }
        set { m_fBounceTime = value; }
    }

    public Vector3 Position
    {
        get { return m_COTransform.position; }
    }

    public Rigidbody CORigidbody
    {
        get { return m_CORigidbody; }
    }

    public Transform COTransform
    {
        get { return m_COTransform; }
    }    

    #region Unity methods    

    private void Awake()
    {
        m_COTransform = transform;
        m_COMaterial = _Renderer.material;
        m_COMaterialGlow = _RendererGlow.material;
        m_COMaterial = _Renderer.material;
        m_CORigidbody = rigidbody;
    }

    /// <summary>
    /// Reads the original colours so SetMaterialBlend can change only alpha. The horizontal bounds
    /// are symmetric: a left edge of -20 gives m_fMinPosX -26 and a right limit of 26. The flag is
    /// set last, so the disable here skips the per-shot reset.
    /// </summary>
    void Start()
    {
        m_fMinPosX = TheGame.singleton.LeftTopPos.x - 6;
        m_Color = m_COMaterial.GetColor("_Color");
        m_ColorGlow = m_COMaterialGlow.GetColor("_TintColor");
        gameObject.SetActive(false);
        m_bInitialized = true;
    }

    void OnEnable()
    {
      
        // Registration happens before the initialization check, so even the first enable, which
        // runs before Start, lists the arrow.
        AddActiveArrow(this);
        _FxFire.SetActive(true);
        _Glow.SetActive(true);
        _TrailDamping.Visible = true;

        // Restores the parent saved on the previous initialized enable.
        if (orginal_parent != null)
        {
            m_COTransform.parent = orginal_parent;
        }

            // The first enable precedes Start, when colours are not yet read, so the per-shot
            // reset runs only on later enables.
            if (m_bInitialized)
        {            
            m_fBounceTime = 0;
            m_CORigidbody.isKinematic = false;
            orginal_parent = m_COTransform.parent;
            m_nNumBirdsKilled = 0;

            // Emission follows fury mode at launch; later changes arrive through
            // EvFeverModeEnabled.
            if (TheGame.singleton.IsFuryMode) {
                rage.emit = true;           
            } 
            else {
                rage.emit = false;  
            }

            // Defaults only; every transition out of FLY overwrites both values.
            m_fTimeFadeOut = 0.5f;
            m_fTimer = 1.0f;
            m_eState = EState.FLY;
            // Brings a previously faded arrow back to full opacity.
            SetMaterialBlend(1.0f);               
            // Paired with the unsubscribe in OnDisable, so each enabled arrow holds one
            // subscription.
            TheGame.EventEnableFuryMode += EvFeverModeEnabled;
        }

    }

    void OnDisable()
    {
        RemoveActiveArrow(this);
        if (m_bInitialized)
        {
            m_bArrowFromBowman = true;
            m_bSpawnedExtraBonus = false;
            m_CORigidbody.isKinematic = false;
            m_COTargetForHomingArrow = null;
            TheGame.EventEnableFuryMode -= EvFeverModeEnabled;
        }
    }

    private void Update()
    {
        switch (m_eState)
        {
            case EState.FLY: UpdateFly(); break;
            case EState.ON_PUMPKIN_HEAD: UpdateOnPumpkinHead(); break;
            case EState.FADE_OUT: UpdateFadeOut(); break;
            case EState.WAIT_TO_HIDE: UpdateWaitToHide(); break;
            case EState.HOMING: UpdateHomingArrow(); break;
        }
    }
    #endregion

    #region Private methods

    void UpdateFly()
    {
        if (m_vBirdsHited.Count > 0)
        {
            m_fBounceTime += Time.deltaTime;
        }

        // Rotate to direction
        float rot_z = 0;

        // The sign of the cross product's z picks the side of vertical the velocity points to.
        // Velocity right gives z -1 and rot_z 90; velocity left gives z +1 and 90-180 = -90;
        // straight down falls to the else branch with 180-180 = 0.
        if (Vector3.Cross(Vector3.up, rigidbody.velocity).z < 0)
        {
            rot_z = Vector3.Angle(-Vector3.up, rigidbody.velocity);
        }
        else
        {
            rot_z = Vector3.Angle(Vector3.up, rigidbody.velocity) - 180.0f;
        }

        m_COTransform.rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);

        
        // With m_fMinPosX negative, this checks both sides: x below it or above its mirror.
        if (m_COTransform.position.y < _GroundLevel || m_COTransform.position.x < m_fMinPosX || m_COTransform.position.x > -m_fMinPosX)
        {
            // Kinematic freezes the arrow in place while it fades.
            m_CORigidbody.isKinematic = true;
            
            if (m_nNumBirdsKilled == 0 && EventArrowHitNothing != null)
            {
                EventArrowHitNothing(this);                
            }            
            m_fTimeFadeOut = 1.0f;
            m_fTimer = m_fTimeFadeOut;
            m_eState = EState.FADE_OUT;
            EvHitTheGround();
        }
    }

    /// <summary>
    /// Switches off carried birds' colliders so they cannot be hit again, then notifies listeners.
    /// </summary>
    void EvHitTheGround()
    {
        for (int i = 0; i < m_vBirdsHited.Count; ++i)
        {
            m_vBirdsHited[i].SetEnableColliders(false);
        }

        if (EventArrowHitGround != null)
        {
            EventArrowHitGround(this);
        }
    }
    
    /// <summary>
    /// Leaves a stuck-arrow copy at this arrow's pose, hands it to the bird, and deactivates this
    /// arrow, which also drops it from the active list through OnDisable.
    /// </summary>
    public void EvStuckInBird(Bird coBird)
    {        
        GameObject coStuckArrow = GameObject.Instantiate(_PrefabStuckArrow, m_COTransform.position, m_COTransform.rotation) as GameObject;
        coBird.AddStuckArrow(coStuckArrow);
        gameObject.SetActive(false);
        _FxFire.SetActive(false);
        _Glow.SetActive(false);
        _TrailDamping.StartHiding(coBird);
        m_eState = EState.WAIT_TO_HIDE;
    }

    /// <summary>
    /// Called when a bird already carried by this arrow is hit by another arrow. Outside fury mode,
    /// all carried birds pass to the other arrow, which counts each one and slows per bird; this
    /// arrow then sticks into the bird. In fury mode the carried birds burn out instead, and this
    /// arrow keeps flying.
    /// </summary>
    public void EvHitByDiffrentArrow(Bird coBird, Arrow coArrow)
    {
        if (!TheGame.singleton.IsFuryMode)
        {
            FxManager.singleton.EvBirdHitByArrow(coBird, coArrow);            
            
            for (int i = 0; i < m_vBirdsHited.Count; ++i)
            {
                m_vBirdsHited[i].COArrowParent = coArrow;
                coArrow.AddHitBird(m_vBirdsHited[i]);
            }
            // Clearing first keeps the handed-over birds out of this arrow's later DeactivateBirds
            // and SetMaterialBlend calls.
            m_vBirdsHited.Clear();

            EvStuckInBird(coBird);
            coArrow.BounceTime += BounceTime;
        }
        else
        {
            for (int i = 0; i < m_vBirdsHited.Count; ++i)
            {
                FxManager.singleton.EvBirdKilledByArrow(m_vBirdsHited[i], coArrow);
                m_vBirdsHited[i].BurnOut();
            }

            m_vBirdsHited.Clear();
        }
    }

    /// <summary>
    /// Alpha is the remaining fraction: a 1 s fade after 0.25 s gives 0.75. At the end, carried
    /// birds are disabled and the arrow is deactivated.
    /// </summary>
    void UpdateFadeOut()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer > 0)
        {
            SetMaterialBlend(m_fTimer / m_fTimeFadeOut);
        }
        else
        {
            DeactivateBirds();
            gameObject.SetActive(false);
            m_eState = EState.WAIT_TO_HIDE;
            m_fTimer = 0.5f;
        }
    }

    void DeactivateBirds()
    {
        for (int i = 0; i < m_vBirdsHited.Count; ++i)
        {
            m_vBirdsHited[i].Disable();
        }
        m_vBirdsHited.Clear();
    }

    void UpdateWaitToHide()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0)
        {
            DeactivateBirds();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Holds the arrow on the pumpkin for the 1.5 s set in EvHitPumpkin, then starts a 1 s fade.
    /// </summary>
    void UpdateOnPumpkinHead()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0)
        {
            m_eState = EState.FADE_OUT;
            m_fTimeFadeOut = 1.0f;
            m_fTimer = m_fTimeFadeOut;            
        }
    }

    /// <summary>
    /// While the target is flying or frozen, velocity points at it at the speed captured in
    /// EnableHomingMissle, with z zeroed to stay in the play plane. Otherwise the arrow reverts to
    /// plain flight. UpdateFly runs in both cases for rotation and bounds checks.
    /// </summary>
    void UpdateHomingArrow()
    {
        if (m_COTargetForHomingArrow.State == Bird.EState.FLY || m_COTargetForHomingArrow.State == Bird.EState.FREEZE)
        {
           
            Vector3 vVelocity = (m_COTargetForHomingArrow.Position - m_COTransform.position).normalized * m_fVelocityHoming;
            vVelocity.z = 0;
            m_CORigidbody.velocity = vVelocity;
        }        
        else
        {            
            m_eState = EState.FLY;
            m_COTargetForHomingArrow = null;
        }

        UpdateFly();
    }

    /// <summary>
    /// The glow gets half the alpha (0.8 gives 0.4); carried birds receive the same percentage.
    /// </summary>
    void SetMaterialBlend(float fPercent)
    {
        m_Color.a = fPercent;
        m_COMaterial.SetColor("_Color", m_Color);
        
        m_ColorGlow.a = fPercent * 0.5f;
        m_COMaterialGlow.SetColor("_TintColor", m_ColorGlow);
        
        for (int i = 0; i < m_vBirdsHited.Count; ++i)
        {
            m_vBirdsHited[i].SetMaterialBlend(fPercent);
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Scales speed by the bird's HitWaga times a random 0.9 to 1.1: HitWaga 0.8 with a roll of 1.0
    /// leaves 80% speed. Every hit counts as a kill, but only birds that can stick are carried.
    /// </summary>
    public void HitBird(Bird coBird)
    {
        // Physics must be live for the velocity change to take effect.
        if (m_CORigidbody.isKinematic)
        {
            m_CORigidbody.isKinematic = false;
        }

        m_CORigidbody.velocity *= coBird.HitWaga * UnityEngine.Random.Range(0.9f, 1.1f);
        m_nNumBirdsKilled++;        

        if (coBird.CanStuckInArrow)
        {
            m_vBirdsHited.Add(coBird);
        }


        if (m_nNumBirdsKilled > 1 && EventCombo != null)
        {
            EventCombo(this, m_nNumBirdsKilled);
        }

        // A hit ends homing, and the arrow continues ballistically.
        if (m_eState == EState.HOMING)
        {
            m_eState = EState.FLY;
            m_COTargetForHomingArrow = null;
        }
        
        if (m_nNumBirdsKilled == 1)
        {

            Vector3 v3 = coBird.LocalPosition; v3.z = -0.001f; // we need this for "Bird behind arrow trigger"
            coBird.LocalPosition = v3;
        }
    }

    /// <summary>
    /// Used when taking over birds from another arrow: the bird is added without a CanStuckInArrow
    /// check, and no combo event is raised.
    /// </summary>
    public void AddHitBird(Bird coBird)
    {
        m_nNumBirdsKilled++;
        m_vBirdsHited.Add(coBird);
        if (m_CORigidbody.isKinematic)
        {
            m_CORigidbody.isKinematic = false;
        }
        m_CORigidbody.velocity *= coBird.HitWaga * UnityEngine.Random.Range(0.9f, 1.1f);
    }

    

    public void EvHitPumpkin()
    {
        // Only a descending arrow stops on the pumpkin; a rising one passes through.
        if (m_CORigidbody.velocity.y < 0 )
        {
            m_CORigidbody.isKinematic = true;
            m_fTimeFadeOut = 1.5f;
            m_fTimer = m_fTimeFadeOut;

            if (m_nNumBirdsKilled == 0 && EventArrowHitNothing != null)
            {
                EventArrowHitNothing(this);                
            }

            m_eState = EState.ON_PUMPKIN_HEAD;
            EvHitTheGround();
        }

    }
    
    public void EvFeverModeEnabled(bool bEnabled)
    {
        rage.emit = bEnabled;
         
    }

    /// <summary>
    /// Keeps the current speed and changes only the direction in UpdateHomingArrow.
    /// </summary>
    public void EnableHomingMissle(Bird coBird)
    {
        m_COTargetForHomingArrow = coBird;
        m_eState = EState.HOMING;
        m_fVelocityHoming = m_CORigidbody.velocity.magnitude;
    }

    #endregion

    #region Static methods

    public static void RemoveActiveArrow(Arrow coArrow)
    {
        s_vActiveArrows.Remove(coArrow);
    }

    public static void AddActiveArrow(Arrow coArrow)
    {
        // The check stops repeated enables from adding duplicates.
        if (!s_vActiveArrows.Contains(coArrow))
        {
            s_vActiveArrows.Add(coArrow);
        }
    }

    public static int GetNumActiveArrows()
    {
        return s_vActiveArrows.Count;
    }

    public static int GetNumActiveFlyingArrows()
    {
        int nFlying = 0;
        for (int i = 0; i < s_vActiveArrows.Count; ++i)
        {
            if (s_vActiveArrows[i].IsFlying)
            {
                nFlying++;
            }
        }
        return nFlying;
    }

    /// <summary>
    /// An index at or past Count returns null.
    /// </summary>
    public static Arrow GetActiveArrow(int nIndex)
    {
        if (nIndex < s_vActiveArrows.Count)
        {
            return s_vActiveArrows[nIndex];
        }
        return null;
    }
  
    /// <summary>
    /// Returns 1 when a flying arrow, within 2.5 vertically and 1.2 to 7.5 horizontally, lies on
    /// the side the bird's speed points toward, and 2 when it lies behind. Otherwise it returns 0,
    /// including when speed is zero. The first match in list order wins. For example, speed 3, bird
    /// x 0 and arrow x 5 gives offset 5 and returns 1.
    /// </summary>
    public static int isArrowNearBird( Transform bird, float speed)
    {
        for (int i = 0; i != s_vActiveArrows.Count; ++i)
        {
            // the arrow is still flying
            if (s_vActiveArrows[i].IsFlying)
            {
                Transform arrow = s_vActiveArrows[i].COTransform;
                if (Mathf.Abs(arrow.position.y - bird.position.y) < 2.5f)
                {
                    float xoffset = arrow.position.x - bird.position.x;
                    float dist = Mathf.Abs(xoffset);
                    if (dist > 1.2f && dist < 7.5f)
                    {
                        if (speed > 0 && xoffset > 0) return 1;
                        if (speed < 0 && xoffset < 0) return 1;
                        if (speed > 0 && xoffset < 0) return 2;
                        if (speed < 0 && xoffset > 0) return 2;
                    }
                }
            }
        }

        return 0;
    }

    #endregion

    #region Private variables

    enum EState
    {
        FLY,
        ON_PUMPKIN_HEAD,
        FADE_OUT,
        WAIT_TO_HIDE,
        HOMING
    }

    private bool m_bInitialized = false;
    
    private EState m_eState;    
    private int m_nNumBirdsKilled = 0;
    private bool m_bArrowFromBowman = true;    
    private bool m_bSpawnedExtraBonus;
    public float _GroundLevel;    
    public ParticleEmitter rage /*rage emmits*/;    
    
    private float m_fBounceTime = 0.0f;
    private float m_fTimer = 0.0f;
    private float m_fTimeFadeOut = 0.5f;
    private float m_fVelocityHoming = 1.0f;
    /// <summary>
    /// Replaced in Start from the game's left edge.
    /// </summary>
    private float m_fMinPosX = -70;

    private Color m_Color;
    private Color m_ColorGlow;        

    private Transform orginal_parent;    
    private Transform m_COTransform;

    public Renderer _Renderer;
    public Renderer _RendererGlow;
    private Material m_COMaterial;
    private Material m_COMaterialGlow;
    private Rigidbody m_CORigidbody;
    public GameObject _Glow;
    public GameObject _FxFire;

    public TrailDamping _TrailDamping;
    private Bird m_COTargetForHomingArrow;

    private List<Bird> m_vBirdsHited = new List<Bird>();
    public GameObject _PrefabStuckArrow;

    /// <summary>
    /// Shared by all arrows; filled in OnEnable and emptied in OnDisable.
    /// </summary>
    private static List<Arrow> s_vActiveArrows = new List<Arrow>();
    #endregion

}
