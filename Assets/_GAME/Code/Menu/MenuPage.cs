/*
 * Drags a menu root up and down between its starting local height and _MaxY, and scrolls the back
 * chain's texture by the same amount so the chain appears to move with it. Update runs every
 * frame. While the menu is released, it either coasts on the last drag speed with damping, or
 * eases back toward the target position. Drag input is read only while m_bActivated is set.
 * Pressing on this object's collider starts a grab, holding it moves the target, and releasing it
 * calls EvMouseBtnUp, which clamps the target and decides whether the fling keeps its speed.
 */
using UnityEngine;


public class MenuPage : MonoBehaviour 
{
	protected const float DELTA_OFFSET_MULTIPIER	= 1f;
	
	public 	Camera		_GUICamera;
	public  float		_MaxY						= 120;
	public	float		_Damping					= 4;
	public	GameObject 	_MenuRoot;
	public	GameObject	_Chains;
	public	Renderer	_BackChain;
	
	protected	bool		m_bActivated			= false;
	protected	bool		m_bGrabbed				= false;
	
	protected	float		m_fSpeed				= 0;
	protected	int			m_nWasSpeedZero			= 0;
	protected	float		m_fTotalDelta			= 0;
	protected	float		m_fMaxDelta				= 0;
	
	protected	Vector2		m_vChainsMaterialOffset	= new Vector2( 0, 0 );
	protected	Vector3		m_vOrgPos, m_vPosTarget, m_vGrabPoint;
	
	protected 	RaycastHit 	hit;
	
	protected 	Material	m_COBackChainMaterial = null;
	
	/// <summary>
	/// Fraction of the travel from the start height to _MaxY. For example, with a start y of 0 and
	/// _MaxY of 120, y = 60 gives 0.5. If _MaxY equals the start y, m_fMaxDelta is 0 and the float
	/// division yields infinity or NaN.
	/// </summary>
	protected float PercentDelta { get { return (_MenuRoot.transform.localPosition.y - m_vOrgPos.y)/m_fMaxDelta; } }
	
	protected virtual void Start () 
	{
		m_vOrgPos 						= _MenuRoot.transform.localPosition;
		m_vPosTarget					= m_vOrgPos;
		m_fMaxDelta						= _MaxY- m_vOrgPos.y;
		// sharedMaterial is the material asset itself, so the offset written each frame scrolls
		// every renderer that shares it.
		m_COBackChainMaterial 			= _BackChain.sharedMaterial;
	
		_MenuRoot.SetActive		( false );
	}
	
	protected virtual void Update () 
	{
		// Coasting phase: the speed decays by _Damping*smoothDeltaTime per frame. For example,
		// with a speed of 2, damping 4 and dt 0.016, the next speed is 2 - 2*0.064 = 1.872.
		if (!m_bGrabbed && Mathf.Abs( m_fSpeed ) > 0.01f	)
		{
			// slow boat down until speed 0
			m_fSpeed					= Mathf.Lerp( m_fSpeed, 0, _Damping*Time.smoothDeltaTime );

			// Update boat position with last swipe speed
			m_vPosTarget.y				+= m_fSpeed;
			
			// stop betond limits?
			if (m_vPosTarget.y <= m_vOrgPos.y - 5 || m_vPosTarget.y >= _MaxY + 5 || Mathf.Abs( m_fSpeed ) <= 0.01f)
			{
				// stop if boat reached limit
				m_fSpeed		= 0;
				
				// clamp 
				m_vPosTarget.y	= Mathf.Clamp( m_vPosTarget.y, m_vOrgPos.y , _MaxY );
			}
			else
			{
			
				// The position and chain offset move only on frames that did not stop. After a
				// stop, the clamped target is reached through the easing branch below on later
				// frames.
				_MenuRoot.transform.localPosition	= m_vPosTarget;
				
				m_vChainsMaterialOffset.y			+=  m_fSpeed*DELTA_OFFSET_MULTIPIER;
				m_COBackChainMaterial.mainTextureOffset	= m_vChainsMaterialOffset;
			}
		}
		// Move to target position
		else if(	!m_bGrabbed && Vector3.Distance( _MenuRoot.transform.localPosition, m_vPosTarget ) > 0.1f	)
		{
			Vector3 vOldPos						= _MenuRoot.transform.localPosition;
			// Eases 6*dt of the remaining gap each frame and moves the chain offset by the actual
			// step taken, so the texture tracks the real movement.
			_MenuRoot.transform.localPosition	= Vector3.Lerp( _MenuRoot.transform.localPosition, m_vPosTarget, 6*Time.smoothDeltaTime );
			
			m_vChainsMaterialOffset.y			+= (_MenuRoot.transform.localPosition - vOldPos).y*DELTA_OFFSET_MULTIPIER;
			m_COBackChainMaterial.mainTextureOffset	= m_vChainsMaterialOffset;
		}
		
		if (!m_bActivated) return;
		
		// Btn hold
		if (Input.GetMouseButtonDown(0))
		{
		    // Hits only this object's own collider, so a press elsewhere never starts a grab.
		    // Speed is zeroed so a running fling stops under the finger.
		    if (collider.Raycast(_GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 1000f))
			{
				m_vGrabPoint					= hit.point;
				m_bGrabbed						= true;
				
				m_nWasSpeedZero					= 0;
				m_fSpeed						= 0;
				
				m_fTotalDelta					= 0;
			}
		}
		// btn being hold
		if (Input.GetMouseButton(0) && m_bGrabbed)
		{
			if (	collider.Raycast(_GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 1000f))
			{
				// The grab point is re-sampled each frame, so vDelta is the per-frame finger
				// movement and it also becomes the fling speed.
				Vector3 vDelta					= m_vGrabPoint - hit.point;
			
				m_vPosTarget.y					-= vDelta.y;
				
				m_vGrabPoint					= hit.point;
				
				m_fTotalDelta					+= Mathf.Abs( vDelta.y );
				
				_MenuRoot.transform.localPosition	= m_vPosTarget;
				
				m_vChainsMaterialOffset.y		-= vDelta.y*DELTA_OFFSET_MULTIPIER;
				m_COBackChainMaterial.mainTextureOffset	= m_vChainsMaterialOffset;
				
				// only calculate speed if not in zero speed state
				if (vDelta.y != 0 || m_nWasSpeedZero >= 2)
				{
					m_fSpeed					= -vDelta.y;
					m_nWasSpeedZero				= 0;
				}
				else
				{
					++m_nWasSpeedZero;
				}
			}
		}
		if (Input.GetMouseButtonUp(0) && m_bGrabbed)
		{
			EvMouseBtnUp();
		}
	}
	
	/// <summary>
	/// Speed is kept unless the target sits on a limit, so Update coasts after release; a target at
	/// either limit stops dead instead.
	/// </summary>
	protected virtual void EvMouseBtnUp()
	{
		m_vPosTarget.y					= Mathf.Clamp( m_vPosTarget.y, m_vOrgPos.y, _MaxY );
		m_bGrabbed						= false;
		
		m_nWasSpeedZero					= 0;
		if (m_vPosTarget.y <= m_vOrgPos.y || m_vPosTarget.y >= _MaxY)
			m_fSpeed					= 0;
	}
	
}
