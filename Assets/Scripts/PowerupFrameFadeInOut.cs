/*
 * Fades the tint alpha of a glow mesh in and out, and keeps it blinking while shown. Visible
 * starts a fade in or out, and a finished fade-out deactivates the game object. A fade-in ends in
 * ACTIVE_GLOW, which at once starts a blink loop of FADE_OUT_BLINK, FADE_IN_BLINK and back to
 * ACTIVE_GLOW. Outside HIDE_GLOW, the tint is blended each frame toward a destination color set by
 * SetColor, keeping the current alpha. SetVisible jumps to either end without fading.
 */
using UnityEngine;

public class PowerupFrameFadeInOut : DialogInOut {

	public AnimationCurve	_AnimBlendBlink;
	public float			_FadeInTime		= 0.5F;
	public float			_FadeOutTime	= 0.5F;
	public float			_BlinkFadeInOutTime = 1F;
	public float			_MaxBlend		= 1F;
	
	public bool				_HideOnAwake	= true;
	public float			_ColorFadeTime	= 0.5f;		// used when we change color of glow
	
	public MeshRenderer		_Renderer;
	
	protected enum EState
	{
		HIDE_GLOW,
		FADE_IN_GLOW,
		ACTIVE_GLOW,
		FADE_OUT_GLOW,
		FADE_IN_BLINK,
		FADE_OUT_BLINK,
	}
	protected EState		m_eState;
	protected float			m_fTimer;
	
	private Material		m_COMaterial;
	private Color			m_vColor;
	private Color			m_vDestColor;
	
	public override bool Visible { 
		set {	
			if (value)
			{
				gameObject.SetActive (true);
				// Coming from FADE_OUT_GLOW keeps the current timer, so the fade-in resumes at
				// timer / _FadeInTime rather than from zero.
				if((m_eState == EState.HIDE_GLOW) || (m_eState == EState.FADE_OUT_GLOW))
					m_eState = EState.FADE_IN_GLOW;
			}
			else
				if((m_eState != EState.HIDE_GLOW) && (m_eState != EState.FADE_OUT_GLOW))
			{
				// compute right timer for fading out
				// in case we are not totaly visible
				m_fTimer = (m_vColor.a / _MaxBlend) * _FadeOutTime;
				
				// The fade-out counts down from a timer that matches the present alpha. For
				// example, alpha 0.5 with _MaxBlend 1 and _FadeOutTime 0.5 gives 0.25, which is
				// half the fade.
				m_eState = EState.FADE_OUT_GLOW;
			}
		}
		
		get { 
			return (m_eState != EState.HIDE_GLOW) && (m_eState != EState.FADE_OUT_GLOW);
		}
	}
	
	public override bool IsActive { 
		// IsActive stays true through the blink loop but not during the first fade-in or the final
		// fade-out.
		get{ return (m_eState == EState.ACTIVE_GLOW) ||
				    (m_eState == EState.FADE_IN_BLINK)  ||
					(m_eState == EState.FADE_OUT_BLINK); }
	}
	
	void Awake ()
	{
		// Caches the renderer's own material instance so later tint changes affect only this
		// frame.
		m_COMaterial = _Renderer.material;
		m_vColor = _Renderer.material.GetColor ("_TintColor");
		m_vDestColor = m_vColor;
	}
	
	void Start () {
		// Runs after Awake has cached the material, so SetBlend has a material to write to.
		SetVisible (!_HideOnAwake);
	}
	
	void Update () {
		switch(m_eState)
		{
		  case EState.HIDE_GLOW:
			break;
			
		  case EState.FADE_IN_GLOW:
			UpdateColor ();
			UpdateFadeInGlow (_FadeInTime);
			break;
			
		  case EState.ACTIVE_GLOW:
			UpdateColor ();
			UpdateActive ();
			break;
			
		  case EState.FADE_OUT_BLINK:
			UpdateColor ();
			UpdateFadeOutGlow (_BlinkFadeInOutTime);
			break;
			
		  case EState.FADE_IN_BLINK:
			UpdateColor ();
			UpdateFadeInGlow (_BlinkFadeInOutTime);
			break;
			
		  case EState.FADE_OUT_GLOW:
			UpdateColor ();
			UpdateFadeOutGlow (_FadeOutTime);
			break;
		}
	}
	
	void UpdateFadeOutGlow (float fFadeTime) 
	{
		m_fTimer -= Time.deltaTime;
		if(m_fTimer > 0F)
		{
			SetBlend (m_fTimer / fFadeTime);
		}
		else
		{
			// fade out ended
			m_fTimer = 0F;
			SetBlend (0F);
			if(m_eState == EState.FADE_OUT_GLOW)
			{
				m_eState = EState.HIDE_GLOW;
				if(_EvHidingEnd != null)
					_EvHidingEnd();
				gameObject.SetActive(false);
			}
			else
			{
				// in blink -- fade in again
				m_eState = EState.FADE_IN_BLINK;
			}
		}
	}
	
	void UpdateFadeInGlow (float fFadeTime)
	{
		m_fTimer += Time.deltaTime;
		if(m_fTimer < fFadeTime)
		{
			SetBlend (m_fTimer / fFadeTime);
		}
		else
		{
			// fade in ended
			m_fTimer = fFadeTime;
			SetBlend (1F);
			{
				// This is also reached after every blink fade-in, so _EvShowingEnd fires on each
				// blink cycle as well as after the first fade-in.
				m_eState = EState.ACTIVE_GLOW;
				
				if(_EvShowingEnd != null)
					_EvShowingEnd();
			}
		}
	}
	
	protected virtual void UpdateActive ()
	{
		// in active, start fade out
		m_eState = EState.FADE_OUT_BLINK;
		// Blink fade-outs count down from the full time. With _BlinkFadeInOutTime 1, progress
		// falls from 1 to 0 over one second, then FADE_IN_BLINK counts back up from 0.
		m_fTimer = _BlinkFadeInOutTime;
	}
	
	void SetBlend (float fBlend)
	{
		// Normal fades scale progress linearly to _MaxBlend. Blink states map the 0–1 progress
		// through _AnimBlendBlink, so the curve alone sets the alpha range of the blink.
		if((m_eState != EState.FADE_IN_BLINK) && (m_eState != EState.FADE_OUT_BLINK))
			m_vColor.a = fBlend * _MaxBlend;
		else
			m_vColor.a = _AnimBlendBlink.Evaluate (fBlend);
		
		m_COMaterial.SetColor ("_TintColor", m_vColor);
	}
	
	public void SetVisible (bool bVisible)
	{
		if(bVisible)
		{
			SetBlend (1F);
			m_eState = EState.ACTIVE_GLOW;
			gameObject.SetActive (true);
			m_fTimer = _FadeInTime;
		}
		else
		{
			SetBlend (0F);
			m_eState = EState.HIDE_GLOW;
			gameObject.SetActive (false);
			m_fTimer = 0F;
		}
	}
	
	public void SetColor (Color vColor)
	{
		m_vDestColor = vColor;
		// The new color takes the current alpha, so only the hue fades. While hidden it is applied
		// at once, because Update never calls UpdateColor in HIDE_GLOW.
		m_vDestColor.a = m_vColor.a;

		if(m_eState == EState.HIDE_GLOW)
		{
			m_vColor = m_vDestColor;
			m_COMaterial.SetColor ("_TintColor", m_vColor);
		}
	}
	
	void UpdateColor ()
	{
		// The factor is a fraction per frame, not a duration. With 0.5 at 60 fps, each frame
		// closes about 0.8% of the remaining gap, so the color approaches the target without ever
		// reaching it exactly.
		m_vColor = Color.Lerp (m_vColor, m_vDestColor, _ColorFadeTime * Time.deltaTime);
	}
	
	[ContextMenu ("Find Renderers")]
	public void FindRenderers ()
	{
		// Editor helper, run from the component's context menu, that fills _Renderer with the
		// first MeshRenderer on this object or its children.
		_Renderer = gameObject.GetComponentInChildren<MeshRenderer>();
	}
}
