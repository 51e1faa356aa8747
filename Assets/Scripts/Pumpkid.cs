/*
 * A pumpkin that a Bird carries. EvKidnaped parents it to the bird and it sways; EvReleased
 * restores its original parent and it falls with _VecFalling until it reaches _GroundPosY. It then
 * rolls right, accelerating by _VecRolling, until it passes the bottom-right x plus 3. At that
 * point it deactivates itself and raises EventEndHiding. EvKilled and Reset end it early, and it
 * starts inactive after Start.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class Pumpkid : MonoBehaviour
{
	/// <summary>
	/// NOT_ACTIVE is first, so it is the default state.
	/// </summary>
	private enum EState
	{
		NOT_ACTIVE,
		KILLED,
		KIDNAPED,
		FALLING,
		HIDING
	}
	
	public float _RollingSpeed				= 15.0f;
	public Vector3 _VecFalling				= new Vector3(0.0f, -4.5f, 0.0f);
	public Vector3 _VecRolling				= new Vector3(4.5f, 0.0f, 0.0f);
	public Vector2 _MaxVelocity				= new Vector2(36.0f, 45.0f);
	public float _GroundPosY				= 0.0f;
	public AudioSource _AudioSource;
	public AudioClip[] _ClipsKidnaped;
	public AudioClip[] _ClipsReleased;
	public event Action<Pumpkid> EventEndHiding;
	private EState m_eState;
	/// <summary>
	/// Set in Start to TheGame.singleton.RightBottomPos.x + 3, so hiding ends a little beyond that
	/// x.
	/// </summary>
	private float m_fMaxPosRightX			= 25.0f;
	private Vector3 m_vVelocity				= Vector3.zero;
	
	private Transform m_COTransform;
	public Transform COTransform
	{
		get { return m_COTransform; }
	}
	
	public float PosHeight
	{
		get
		{
			return m_COTransform.position.y - _GroundPosY;
		}
	}
	
	public Vector3 Position
	{
		get
		{
			return m_COTransform.position;
		}
	}

	private Transform m_COBirdKidnaper;
	private Transform m_COParent;
	
	void Awake()
	{
		m_COTransform = transform;
		m_COParent = m_COTransform.parent;
	}
	
	void Start()
	{
		m_fMaxPosRightX = TheGame.singleton.RightBottomPos.x + 3.0f;
		// Hidden until EvKidnaped reactivates it.
		gameObject.SetActive(false);
	}
	
	void Update ()
	{
		switch(m_eState)
		{
			// Both NOT_ACTIVE and KILLED take effect on the next frame, by deactivating the object
			// and disabling this component.
			case EState.NOT_ACTIVE:
				gameObject.SetActive(false);
				enabled = false;
				break;
			case EState.KIDNAPED:
				UpdateKidnaped();
				break;
			case EState.FALLING:
				UpdateFalling();
				break;
			case EState.HIDING:
				UpdateHiding();
				break;
			case EState.KILLED:
				gameObject.SetActive(false);
				enabled = false;
				break;
		}
	}
	
	private void UpdateKidnaped()
	{
		// Sways within ±15 degrees about z, with a period of about 1.57 s (2π / 4).
		m_COTransform.localRotation = Quaternion.AngleAxis(-Mathf.Sin(Time.time * 4.0f) * 15.0f, Vector3.forward);
	}
	
	private void UpdateFalling()
	{
				//// po kolizji z gruntem bym zaczaj chowac dynie
		Vector3 vMyPos = m_COTransform.position;
		m_vVelocity += _VecFalling * Time.deltaTime;
		// With _VecFalling.y of -4.5, the speed grows 4.5 per second and is capped at 45.
		m_vVelocity.y = Mathf.Clamp(m_vVelocity.y, -_MaxVelocity.y, _MaxVelocity.y);
		vMyPos += m_vVelocity * Time.deltaTime;
		if(vMyPos.y > _GroundPosY)
		{
			m_COTransform.position = vMyPos;
		}
		else
		{
			// Snaps to the ground, clears the velocity and starts rolling.
			vMyPos.y = _GroundPosY;
			m_COTransform.position = vMyPos;
			m_eState = EState.HIDING;
			m_vVelocity = Vector3.zero;
		}
	}
	
	private void UpdateHiding()
	{
		Vector3 vMyPos = m_COTransform.position;
		// Velocity uses deltaTime, but position uses smoothDeltaTime.
		m_vVelocity += _VecRolling * Time.deltaTime;
		m_vVelocity.x = Mathf.Clamp(m_vVelocity.x, -_MaxVelocity.x, _MaxVelocity.x);
		vMyPos += m_vVelocity * Time.smoothDeltaTime;
		if(vMyPos.x < m_fMaxPosRightX)
		{
			// A negative angle about z rolls the object clockwise at _RollingSpeed degrees per
			// second.
			m_COTransform.localRotation *= Quaternion.AngleAxis(-_RollingSpeed * Time.deltaTime, Vector3.forward);
			m_COTransform.position = vMyPos;
		}
		else
		{
			vMyPos.x = m_fMaxPosRightX;
			m_COTransform.position = vMyPos;
			m_eState = EState.NOT_ACTIVE;
			if(EventEndHiding != null)
			{
				EventEndHiding(this);
			}
		}
	}
	
	public void EvKidnaped(Bird coBird)
	{
		m_COBirdKidnaper = coBird.transform;
		m_COTransform.parent = m_COBirdKidnaper;
		// Held at the bird's _DeltaKidnapedPumpkid offset.
		m_COTransform.localPosition = coBird._DeltaKidnapedPumpkid;
		m_eState = EState.KIDNAPED;
		m_vVelocity = Vector3.zero;
		enabled = true;
		gameObject.SetActive(true);
	}

	public void PlayKidnapedSfx()
	{
		// Range with ints excludes the maximum, so every index can be picked; an empty array
		// throws.
		_AudioSource.clip = _ClipsKidnaped[UnityEngine.Random.Range(0, _ClipsKidnaped.Length)];
		_AudioSource.Play();
	}
	
	public void EvReleased()
	{
		m_COTransform.parent = m_COParent;
		m_COBirdKidnaper = null;
		_AudioSource.clip = _ClipsReleased[UnityEngine.Random.Range(0, _ClipsReleased.Length)];
		_AudioSource.Play();
		m_eState = EState.FALLING;
	}

	public void EvKilled()
	{
		m_COTransform.parent = m_COParent;
		m_COBirdKidnaper = null;
		// Deactivation waits for the next Update.
		m_eState = EState.KILLED;
	}
	
	/// <summary>
	/// Unlike EvKilled, this deactivates at once, and it is skipped if the object is already
	/// NOT_ACTIVE.
	/// </summary>
	public void Reset()
	{
		if(m_eState != EState.NOT_ACTIVE)
		{
			m_COTransform.parent = m_COParent;
			m_eState = EState.NOT_ACTIVE;
			m_COBirdKidnaper = null;
			enabled = false;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Replaces _ClipsKidnaped[nIndex] only when bytes arrived, naming the clip without the .ogg
	/// extension.
	/// </summary>
	System.Collections.IEnumerator Load(string strSampleName, int nIndex)
	{
		strSampleName += ".ogg";
		WWW www = new WWW("file://" + Application.dataPath + "/TempSfx/" + strSampleName);
		yield return www;
		if(www.size > 0)
		{
			_ClipsKidnaped[nIndex] = www.GetAudioClip(false);
			_ClipsKidnaped[nIndex].name  = strSampleName.Replace(".ogg", string.Empty);
		}
	}
	/// <summary>
	/// Same as Load, but fills _ClipsReleased.
	/// </summary>
	System.Collections.IEnumerator LoadReleased(string strSampleName, int nIndex)
	{
		strSampleName += ".ogg";
		WWW www = new WWW("file://" + Application.dataPath + "/TempSfx/" + strSampleName);
		yield return www;
		if(www.size > 0)
		{
			_ClipsReleased[nIndex] = www.GetAudioClip(false);
			_ClipsReleased[nIndex].name  = strSampleName.Replace(".ogg", string.Empty);
		}
	}
}
