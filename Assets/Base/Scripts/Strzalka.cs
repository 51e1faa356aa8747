/*
 * Draws a drag arrow with a LineRenderer. UpdateStartPos anchors it at the pointer, UpdateEndPos
 * stretches it each frame and records its length and direction, and Release fades it out. A
 * four-state machine fades the line's alpha in and out over m_fFadeTime. The line colour eases
 * toward a target picked from TheGame.singleton.ArrowsNo. When the state reaches DISABLED the
 * component disables itself, and OnDisable then unsubscribes from TheGame.EventGameOver until
 * Visible re-enables it.
 */
using UnityEngine;
using TemplateValsanix;

public class Strzalka : MonoBehaviour
{
    enum EState
    {
        DISABLED,
        FADE_IN,
        ACTIVE,
        FADE_OUT
    }

    public LineRenderer _ArrowRenderer;
    public float _MaxLength = 6.0f;
    public float _MinLength = 1.0f;
    public Camera GUICamera;

    public Color _ColorHaveArrows;
    public Color _ColorLastArrow;
    public Color _ColorNoArrows;
    

    /// <summary>
    /// When false, setting Visible to true does nothing. EvGameOver resets it to true.
    /// </summary>
    bool m_bCanBeVisible = true;

    EState m_eState;
    float m_fColorLerp;
    float m_fColorLerpTarget;
    float m_fFadeTime = 0.2f;
    float m_fBlend;
    float m_fPrevLength;
    float m_fCurrLength;
    float m_fArrowLen;
    float m_fTimer;

    Vector3 m_vStart;
    Vector3 m_vEnd;
    Vector3 m_vArrowDir;

    Color m_vColorStart;
    Color m_vColorEnd;
    Color m_vDestColor;

    public bool CanBeVisible
    {
        get { return m_bCanBeVisible; }
        set { m_bCanBeVisible = value; }
    }

    public bool Visible
    {
        get
        {
            return m_eState != EState.DISABLED;
        }
        // Showing moves only from DISABLED or FADE_OUT to FADE_IN, and re-enables the component so
        // Update runs again. Hiding moves only from ACTIVE or FADE_IN to FADE_OUT.
        set
        {
            if (value)
            {
                if (m_bCanBeVisible)
                {
                    if (m_eState == EState.DISABLED || m_eState == EState.FADE_OUT)
                    {
                        _ArrowRenderer.enabled = true;

                        m_eState = EState.FADE_IN;
                        enabled = true;
                    }
                }
            }
            else
            {
                if (m_eState == EState.ACTIVE || m_eState == EState.FADE_IN)
                {
                    m_eState = EState.FADE_OUT;
                }
            }
        }
    }

    public float ArrowLen
    {
        get { return m_fArrowLen; }
        set { m_fArrowLen = value; }
    }

    public float DeltaLength
    {
        // Change in clamped length between the last two UpdateEndPos calls.
        get { return Mathf.Abs(m_fCurrLength - m_fPrevLength); }
    }

    public float PercentLegth
    {
        // Maps the clamped length onto the range from _MinLength to _MaxLength. For example, with
        // the defaults 1 and 6 a length of 3.5 gives 0.5. Right after UpdateStartPos the length is
        // 0, so the result is -0.2.
        get { return (m_fCurrLength - _MinLength) / (_MaxLength - _MinLength); }
    }

    public Vector3 ArrowDir
    {
        get { return m_vArrowDir; }
    }

    void Start()
    {
        m_fColorLerp = 0.0f;
        m_fColorLerpTarget = 0.0f;
        m_vColorEnd = _ColorHaveArrows;
    }

    void OnEnable()
    {
        TheGame.EventGameOver += EvGameOver;
    }

    void OnDisable()
    {
        TheGame.EventGameOver -= EvGameOver;
    }

    void Update()
    {
        switch (m_eState)
        {
            case EState.DISABLED:
                enabled = false;
                break;

            case EState.FADE_IN:
                UpdateFadeIn();
                break;

            case EState.ACTIVE:
                break;

            case EState.FADE_OUT:
                UpdateFadeOut();
                break;
        }

        // The colour factor eases toward its target by 9 × smoothDeltaTime of the remaining gap
        // each frame. The tail end gets alpha 0 and the head gets the fade alpha m_fBlend.
        m_fColorLerp = Mathf.Lerp(m_fColorLerp, m_fColorLerpTarget, 9.0f * Time.smoothDeltaTime);
        m_vColorStart = Color.Lerp(_ColorHaveArrows, m_vDestColor, m_fColorLerp);
        m_vColorEnd = m_vColorStart;
        m_vColorStart.a = 0.0f;
        m_vColorEnd.a = m_fBlend;
        _ArrowRenderer.SetColors(m_vColorStart, m_vColorEnd);
    }

    void UpdateFadeIn()
    {
        m_fTimer += Time.deltaTime;

        if (m_fTimer >= m_fFadeTime)
        {
            m_fTimer = m_fFadeTime;
            m_eState = EState.ACTIVE;
        }

        // Alpha grows linearly to the target colour's alpha. With a 0.2 s fade and alpha 1, it is
        // 0.5 after 0.1 s.
        m_fBlend = (m_fTimer / m_fFadeTime) * m_vDestColor.a;
    }

    void UpdateFadeOut()
    {
        // Counts down from the current timer, so hiding during a fade-in fades out from the alpha
        // already reached.
        m_fTimer -= Time.deltaTime;

        if (m_fTimer <= 0.0f)
        {
            m_fTimer = 0.0f;
            m_eState = EState.DISABLED;
            _ArrowRenderer.enabled = false;
        }

        m_fBlend = (m_fTimer / m_fFadeTime) * m_vDestColor.a;
    }

    public void UpdateStartPos()
    {
        m_fPrevLength = 0.0f;
        m_fCurrLength = 0.0f;

        Vector3 StartPosWorld = GUICamera.ScreenToWorldPoint(Input.mousePosition);
        // Pins z to 4 so that the line lies in a fixed plane in front of the GUI camera, whatever
        // depth ScreenToWorldPoint returns.
        StartPosWorld.z = 4.0f;
        m_vStart = StartPosWorld - transform.position;
        m_vStart.z = 4.0f;
        _ArrowRenderer.SetPosition(1, m_vStart);

        // With 0 arrows left the colour eases fully to _ColorNoArrows, and with 1 left it eases to
        // _ColorLastArrow. Otherwise it eases back to _ColorHaveArrows.
        if (TheGame.singleton.ArrowsNo == 0)
        {
            m_fColorLerpTarget = 1.0f;
            m_vDestColor = _ColorNoArrows;
        }
        else if (TheGame.singleton.ArrowsNo == 1)
        {
            m_fColorLerpTarget = 1.0f;
            m_vDestColor = _ColorLastArrow;
        }
        else
        {
            m_fColorLerpTarget = 0.0f;
            m_vDestColor = _ColorHaveArrows;
        }

        Visible = true;
    }

    public void UpdateEndPos()
    {
        Vector3 EndPosWorld = GUICamera.ScreenToWorldPoint(Input.mousePosition);

        EndPosWorld.z = 4.0f;
        m_vEnd = EndPosWorld - transform.position;
        m_vEnd.z = 4.0f;

        Vector3 ArrowLength = m_vEnd - m_vStart;
    
        // Drags that do not go at least 1 unit downward become a zero vector, so both length and
        // direction are zero. The clamp below then gives _MinLength, but the drawn point stays at
        // the origin.
        if (ArrowLength.y > -1.0f)
            ArrowLength = Vector3.zero;

        float NewLen = ArrowLength.magnitude;

        // Stores the unclamped length. The clamped value goes only into m_fCurrLength and the
        // drawn line.
        m_fArrowLen = NewLen;

        ArrowLength.Normalize();

        m_vArrowDir = ArrowLength;
        
        NewLen = Mathf.Clamp(NewLen, _MinLength, _MaxLength);

        m_fPrevLength = m_fCurrLength;
        m_fCurrLength = NewLen;

        // The line points opposite to the drag. Dragging from (0,0) to (0,-3) gives direction
        // (0,-1,0), so point 1 is drawn at (0,3,0).
        _ArrowRenderer.SetPosition(1, -ArrowLength * NewLen);

        // Mathf.Lerp clamps its factor to the range 0 to 1. At length 3 and 1/60 s per frame the
        // factor is 0.15, so the width is 0.1 + 2.9 × 0.15 = 0.535.
        float fArrowWidth = Mathf.Lerp(0.1f, 3.0f, 3.0f * NewLen * Time.smoothDeltaTime);
       _ArrowRenderer.SetWidth(fArrowWidth, fArrowWidth);
    }

    public void Release()
    {
        Visible = false;
    }

    /// <summary>
    /// Hides the arrow at once with no fade. It also collapses both line points, resets colour and
    /// length, and sets the state to DISABLED so the next Update disables the component.
    /// </summary>
    void EvGameOver()
    {
        _ArrowRenderer.SetPosition(0, Vector3.zero);
        _ArrowRenderer.SetPosition(1, Vector3.zero);

        m_vDestColor = _ColorHaveArrows;
        m_fColorLerpTarget = 0.0f;
        m_fPrevLength = 0.0f;
        m_fCurrLength = 0.0f;
        _ArrowRenderer.enabled = false;

        m_eState = EState.DISABLED;
        m_fBlend = 0.0f;
        m_bCanBeVisible = true;
    }
}
