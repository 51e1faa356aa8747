/*
 * Fades a set of mesh renderers in and out by scaling the alpha of each renderer's _Color, driven
 * by a four-state machine that Update advances. Setting Visible only changes state: true activates
 * the GameObject and starts fade-in, and false starts fade-out. Update then moves m_fTimer between
 * 0 and _FadeInOutTime. It raises _EvShowingEnd at full blend, and _EvHidingEnd just before
 * deactivating the object at zero. SetVisible skips the fade and jumps to either end.
 */
using UnityEngine;

public class DialogFadeInOut : DialogInOut
{
    public float _FadeInOutTime = 0.5f;
    public float _MaxBlend = 1f;
    public bool _HideOnAwake = true;
    public MeshRenderer[] _Renderers;

    protected enum EState
    {
        HIDE_GLOW,
        FADE_IN_GLOW,
        ACTIVE_GLOW,
        FADE_OUT_GLOW,
    }
    protected EState m_eState;
    float m_fTimer;
    Material[] m_COMaterials;
    Color[] m_vColor;
    protected float m_fActiveTimer;
    private bool m_bMaxBlend = true;

    bool m_bBlinkingEnabled = false;
    float m_fBlinkTimer;
    public float _BlinkTime = 0.1f;

    public override bool Visible
    {
        set
        {
            // Any Visible assignment turns blinking off, so EnableBlinking must be set again
            // afterwards.
            m_fBlinkTimer = 0;
            m_bBlinkingEnabled = false;
            if (value)
            {
                this.gameObject.SetActive(true);
                m_fActiveTimer = 0;
                // Switching from fade-out keeps the current m_fTimer, so a reversed fade resumes
                // from its present blend. With _FadeInOutTime 0.5 and the timer at 0.2, fade-in
                // restarts at blend 0.4.
                if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
                    m_eState = EState.FADE_IN_GLOW;
            }
            else
            {
                if (m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
                    m_eState = EState.FADE_OUT_GLOW;
            }
        }

        get
        {
            return m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW;
        }
    }

    public bool EnableBlinking
    {
        set
        {
            m_bBlinkingEnabled = value;
        }
    }

    /// <summary>
    /// True only once fade-in has finished, while the Visible getter is already true during
    /// fade-in.
    /// </summary>
    public override bool IsActive
    {
        get
        {
            return m_eState == EState.ACTIVE_GLOW;
        }
    }

    void Awake()
    {
        m_COMaterials = new Material[_Renderers.Length];
        m_vColor = new Color[_Renderers.Length];
        for (int i = 0; i < m_COMaterials.Length; ++i)
        {
            // Renderer.material gives each renderer its own material instance, so these alpha
            // changes stay off any shared material.
            m_COMaterials[i] = _Renderers[i].material;
            // The cached colour keeps RGB; SetBlend overwrites only its alpha.
            m_vColor[i] = _Renderers[i].material.GetColor("_Color");
        }

        // With _HideOnAwake set, the object deactivates itself here during Awake.
        SetVisible(!_HideOnAwake);

    }

    void Start()
    {
    }

    void Update()
    {
        switch (m_eState)
        {
            case EState.FADE_IN_GLOW:
                UpdateFadeInGlow();
                break;

            case EState.ACTIVE_GLOW:
                UpdateActive();
                break;

            case EState.FADE_OUT_GLOW:
                UpdateFadeOutGlow();
                break;
        }

    }


        void UpdateFadeOutGlow()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer > 0)
        {
            // Blend falls linearly: with _FadeInOutTime 0.5 and 0.25 s left, the blend is 0.5.
            SetBlend(m_fTimer / _FadeInOutTime);
        }
        else
        {
            m_fTimer = 0;
            SetBlend(0);
            m_eState = EState.HIDE_GLOW;
            if (_EvHidingEnd != null)
                _EvHidingEnd();
            // Deactivating the object also stops Update; only the Visible setter or SetVisible
            // brings it back.
            gameObject.SetActive(false);
            
        }
    }


    void UpdateFadeInGlow()
    {
        m_fTimer += Time.deltaTime;
        if (m_fTimer < _FadeInOutTime)
        {
            SetBlend(m_fTimer / _FadeInOutTime);
        } else
        {
            m_fTimer = _FadeInOutTime;
            SetBlend(1);
            m_eState = EState.ACTIVE_GLOW;
            // Resets the blink phase, so the first blink after fade-in drops to blend 0.
            m_bMaxBlend = true;
            m_fActiveTimer = 0;
            if (_EvShowingEnd != null)
                _EvShowingEnd();
        }   
    }

    protected virtual void UpdateActive()
    {
        if (m_bBlinkingEnabled)
        {
            m_fBlinkTimer += Time.deltaTime;

            if (m_fBlinkTimer >= _BlinkTime)
            {
                if (m_bMaxBlend)
                {
                    SetBlend(0);
                } else
                    SetBlend(1);

                m_bMaxBlend = !m_bMaxBlend;
                m_fBlinkTimer = 0;
            }
        }
    }

    void SetBlend(float fBlend)
    {
        for ( int i = 0; i < m_COMaterials.Length; ++i )
        {
            // _MaxBlend caps the alpha: blend 1 with _MaxBlend 0.8 gives alpha 0.8.
            m_vColor[i].a = fBlend * _MaxBlend;
            m_COMaterials[i].SetColor( "_Color", m_vColor[i] );
        }
    }

    public void SetVisible(bool bVisible)
    {
        if (bVisible)
        {
            SetBlend(1);
            m_eState = EState.ACTIVE_GLOW;
            gameObject.SetActive(true);
            m_fTimer = _FadeInOutTime;
        }
        else
        {
            SetBlend(0);
            m_eState = EState.HIDE_GLOW;
            gameObject.SetActive(false);
            m_fTimer = 0;
        }
    }

    /// <summary>
    /// Lets the editor fill _Renderers from child objects; Awake reads _Renderers, so it must be
    /// filled before play.
    /// </summary>
    [ContextMenu("Find Renderers")]
    public void FindRenderers()
    {
        _Renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    }

}
