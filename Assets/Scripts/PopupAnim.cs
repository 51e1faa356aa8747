/*
 * Slides an object in from 30 world units away and then out the far side. Setting Visible to true
 * starts SHOWING from the first hidden spot. When the showing pass ends it switches straight to
 * HIDING, which ends at the second hidden spot in NOT_ACTIVE. Both passes run a 0–1 timer, scaled
 * by _AnimSpeed and shaped by _Anim, and raise their own end event. The component switches itself
 * off between runs.
 */
using UnityEngine;

public class PopupAnim : MonoBehaviour {

	public enum EDirShow
	{
		LEFT, RIGHT, UP, DOWN,
	}
	public EDirShow        _DirShow;
	public float           _AnimSpeed	= 1F;
	public AnimationCurve  _Anim;
	
	private enum EState
	{
		NOT_ACTIVE,
		SHOWING,
		HIDING,
	}
	
	private EState		m_eState;
	private float		m_fTimer;
	
	private Vector3		m_vPosInit;
	private Vector3		m_vPosHide1;
	private Vector3		m_vPosHide2;
	
	private Transform	m_COTransform;
	
	public event System.Action	EventEndShowing;
	public event System.Action	EventEndHiding;
	
	public bool Visible { 
		set { 
			// Only a true value while NOT_ACTIVE does anything; a false value, or a popup that is
			// already animating, is ignored.
			if(value && (m_eState == EState.NOT_ACTIVE))
			{
				m_eState = EState.SHOWING;
				m_COTransform.position = m_vPosHide1;
				enabled = true;
			}
		}
		get { return m_eState != EState.NOT_ACTIVE; }
	}
	
	void Awake () {
		m_COTransform = transform;
		m_vPosInit = m_COTransform.position;
		switch(_DirShow)
		{
		  case EDirShow.LEFT:
			// _DirShow names the travel direction. For LEFT the popup starts 30 units right of its
			// placed position, moves onto it, then leaves 30 units to the left.
			m_vPosHide1 = m_vPosInit + Vector3.right * 30;
			m_vPosHide2 = m_vPosInit - Vector3.right * 30;
			break;
		  case EDirShow.RIGHT:
			m_vPosHide1 = m_vPosInit - Vector3.right * 30;
			m_vPosHide2 = m_vPosInit + Vector3.right * 30;
			break;
		  case EDirShow.UP:
			m_vPosHide1 = m_vPosInit - Vector3.up * 30;
			m_vPosHide2 = m_vPosInit + Vector3.up * 30;
			break;
		  case EDirShow.DOWN:
			m_vPosHide1 = m_vPosInit + Vector3.up * 30;
			m_vPosHide2 = m_vPosInit - Vector3.up * 30;
			break;
		}
		
		m_COTransform.position = m_vPosHide1;
		enabled = false;
	}
	
	void Update () {
		switch(m_eState)
		{
		  case EState.NOT_ACTIVE:	// should never get here
			// After hiding completes, this branch switches the component off on the next frame.
			enabled = false;
			break;
			
		  case EState.SHOWING:
			UpdateShowing ();
			break;
			
		  case EState.HIDING:
			UpdateHiding ();
			break;
		}	
	}
	
	void UpdateShowing()
	{
		// Each pass lasts 1/_AnimSpeed seconds: with _AnimSpeed 2 the timer reaches 1 after half a
		// second.
		m_fTimer += Time.deltaTime * _AnimSpeed;
		if(m_fTimer < 1F)
		{
			m_COTransform.position = Vector3.Lerp(m_vPosHide1, m_vPosInit, _Anim.Evaluate (m_fTimer));
		}
		else
		{
			m_fTimer = 0F;
			// Showing flows straight into hiding with the timer reset, so the popup never rests at
			// its placed position.
			m_eState = EState.HIDING;
			m_COTransform.position = m_vPosInit;
			
			if (EventEndShowing != null)
				EventEndShowing();
		}		
	}
	
	void UpdateHiding()
	{
		m_fTimer += Time.deltaTime * _AnimSpeed;
		if(m_fTimer < 1F)
		{
			m_COTransform.position = Vector3.Lerp(m_vPosInit, m_vPosHide2, _Anim.Evaluate (m_fTimer));
		}
		else
		{
			m_fTimer = 0F;
			m_eState = EState.NOT_ACTIVE;
			m_COTransform.position = m_vPosHide2;
			
			if (EventEndHiding != null)
				EventEndHiding();
		}		
	}
	
	/// <summary>
	/// Skips any remaining animation but still raises EventEndHiding, so listeners see the same
	/// ending as after a normal hide.
	/// </summary>
	public void InstantHide()
	{
		if(m_eState != PopupAnim.EState.NOT_ACTIVE)
		{
			m_fTimer = 0F;
			m_eState = EState.NOT_ACTIVE;
			m_COTransform.position = m_vPosHide2;
			
			if (EventEndHiding != null)
				EventEndHiding();
		}
	}
	
	public void Show()
	{
		Visible = true;	
	}
}
