/*
 * Drives a slide between _HideOffset and the starting local position with a small state machine.
 * Show and Hide arrive as messages; each sets a state and enables the component. Update then runs
 * only while a delay or slide is in progress, and each finished phase disables it again. Renderers
 * go on as soon as Show starts and go off only when a hide slide ends.
 */
using UnityEngine;

// A menu part that slides in from an off-screen offset to its place on the "Show" message
// (after ExtraDelay) and out again on "Hide"; out of sight its renderers are off.
public class MenuAnim : MonoBehaviour {

	public static event System.Action	EventEndShowing;

	public Vector3		_HideOffset	= new Vector3(0F, -30F, 0F);
	public float		_AnimTime	= 0.5F;
	public float		ExtraDelay	= 0F;

	private enum EState
	{
		HIDDEN,
		DELAY,
		SHOWING,
		VISIBLE,
		HIDING,
	}

	private EState		m_eState	= EState.HIDDEN;
	private float		m_fTimer;
	private float		m_fPos;		// 0 hidden, 1 in place
	private Vector3		m_vPosInit;
	private Transform	m_COTransform;

	void Awake () {
		m_COTransform = transform;
		m_vPosInit = m_COTransform.localPosition;
		m_eState = EState.HIDDEN;
		m_fPos = 0F;
		UpdatePos ();
		SetRenderers (false);
		enabled = false;
	}

	void Show () {
		// Show during HIDING goes through a fresh delay and then slides in from the current
		// m_fPos. During DELAY, SHOWING or VISIBLE it is ignored.
		if (m_eState == EState.HIDDEN || m_eState == EState.HIDING)
		{
			m_eState = EState.DELAY;
			m_fTimer = 0F;
			SetRenderers (true);
			enabled = true;
		}
	}

	void Hide () {
		if (m_eState != EState.HIDDEN)
		{
			m_eState = EState.HIDING;
			enabled = true;
		}
	}

	void Update () {
		switch(m_eState)
		{
		  case EState.DELAY:
			m_fTimer += Time.deltaTime;
			if (m_fTimer >= ExtraDelay)
				m_eState = EState.SHOWING;
			break;

		  case EState.SHOWING:
			m_fPos += Time.deltaTime / _AnimTime;
			if (m_fPos >= 1F)
			{
				m_fPos = 1F;
				m_eState = EState.VISIBLE;
				enabled = false;
				// Static, so it fires whenever any MenuAnim finishes showing.
				if (EventEndShowing != null)
					EventEndShowing();
			}
			UpdatePos ();
			break;

		  case EState.HIDING:
			m_fPos -= Time.deltaTime / _AnimTime;
			if (m_fPos <= 0F)
			{
				m_fPos = 0F;
				m_eState = EState.HIDDEN;
				enabled = false;
				SetRenderers (false);
			}
			UpdatePos ();
			break;

		  default:
			enabled = false;
			break;
		}
	}

	void UpdatePos () {
		// SmoothStep eases the progress. With the default offset, an m_fPos of 0.5 puts the part
		// 15 units below its place.
		m_COTransform.localPosition = Vector3.Lerp(m_vPosInit + _HideOffset, m_vPosInit, Mathf.SmoothStep(0F, 1F, m_fPos));
	}

	void SetRenderers (bool bEnabled) {
		Renderer[] vRenderers = GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < vRenderers.Length; ++i)
			vRenderers[i].enabled = bEnabled;
	}
}
