using System;
using System.Collections.Generic;

using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Tints a PowerupFrameFadeInOut frame with the color of an active power-up type. While two or more
/// types are active, Update steps through them every _SwitchTime seconds. Slot events add and
/// remove types, and the component stays disabled below two. Awake also builds a type-to-color
/// table and stretches the x scale for the camera aspect.
/// </summary>
public class PowerupEffect : MonoBehaviour
{
	[Serializable]
	public class Data
	{
		public PowerUpManager.EPowerupType _PowerUpType;
		public Color _Color;
	}

	public float _SwitchTime							= 1.0f;
	public PowerupFrameFadeInOut _FadeInOut;
	public Data[] _Data;
	
	private float m_fTimer								= 0.0f;
	private PowerUpManager.EPowerupType m_eCurrentType;
	private Dictionary<PowerUpManager.EPowerupType, Color> m_vData = new Dictionary<PowerUpManager.EPowerupType, Color>();
	private List<PowerUpManager.EPowerupType> m_vEnabledPowetUps = new List<PowerUpManager.EPowerupType>();
	private int m_nCurrentIndex							= 0;
	
	void Awake()
	{
		for(int i = 0; i < _Data.Length; i++)
		{
			// Dictionary.Add throws if _Data lists the same type twice.
			m_vData.Add(_Data[i]._PowerUpType, _Data[i]._Color);
		}
		PowerUpSlot.EventSlotEnabled += EvSlotEnabled;
		PowerUpSlot.EventSlotEnabledBlinking += EvSlotEnabledBlinking;
		// Aspect is rounded to two decimals; for 16:9 it is 1.78, so the x scale grows by about
		// 1.78 / 1.33 ≈ 1.34.
		float fAspect = (float) Math.Round(Camera.mainCamera.aspect, 2);
		Vector3 vScale = transform.localScale;
		vScale.x *= fAspect / 1.33f;
		transform.localScale = vScale;
		// Stays off until AddType sees at least two types.
		enabled = false;
	}
	
	
	void OnDestroy()
	{
		PowerUpSlot.EventSlotEnabled -= EvSlotEnabled;
		PowerUpSlot.EventSlotEnabledBlinking -= EvSlotEnabledBlinking;
	}
	
	private void EvSlotEnabled(PowerUpManager.EPowerupType eType, bool bVisible)
	{
		if(bVisible)
		{
			if(m_eCurrentType != eType || !_FadeInOut.Visible)
			{
				AddType(eType);
				m_eCurrentType = eType;
				// Throws KeyNotFoundException for a type missing from _Data.
				_FadeInOut.SetColor(m_vData[eType]);
				_FadeInOut.Visible = true;
			}
		}
		else
		{
			RemoveType(eType);
			// Hiding a type that is not the one shown only removes it from the list.
			if(m_eCurrentType == eType && _FadeInOut.Visible)
			{
				if(m_vEnabledPowetUps.Count == 0)
				{
					_FadeInOut.Visible = false;
				}
				else
				{
					EnableCurrentType();
				}
			}
		}
	}
	
	void Update()
	{
		m_fTimer += Time.deltaTime;
		if(m_fTimer >= _SwitchTime)
		{
			m_nCurrentIndex++;
			// The index wraps to 0 past the end, so with three types it goes 0, 1, 2, 0.
			if(m_nCurrentIndex >= m_vEnabledPowetUps.Count)
			{
				m_nCurrentIndex = 0;
			}
			if(m_vEnabledPowetUps.Count > 0)
			{
				EnableCurrentType();
			}
			m_fTimer = 0.0f;
		}
	}
	
	/// <summary>
	/// Treated as a removal whatever bVisible is.
	/// </summary>
	void EvSlotEnabledBlinking(PowerUpManager.EPowerupType eType, bool bVisible)
	{
		RemoveType(eType);
		if(m_eCurrentType == eType)
		{
			if(m_vEnabledPowetUps.Count == 0)
			{
				_FadeInOut.Visible = false;
			}
			else
			{
				EnableCurrentType();
			}
		}
	}
	
	void EnableCurrentType()
	{
		m_eCurrentType = m_vEnabledPowetUps[m_nCurrentIndex];
		_FadeInOut.SetColor(m_vData[m_eCurrentType]);
		_FadeInOut.Visible = true;
	}
	
	void AddType(PowerUpManager.EPowerupType eType)
	{
		m_vEnabledPowetUps.Add(eType);
		if(m_vEnabledPowetUps.Count >= 2)
		{
			enabled = true;
		}
	}
	
	void RemoveType(PowerUpManager.EPowerupType eType)
	{
		// List.Remove drops only the first matching entry.
		m_vEnabledPowetUps.Remove(eType);
		if(m_vEnabledPowetUps.Count < 2)
		{
			enabled = false;
			m_fTimer = 0.0f;
		}
		// Keeps m_nCurrentIndex valid for EnableCurrentType after the list shrinks.
		if(m_nCurrentIndex >= m_vEnabledPowetUps.Count)
		{
			m_nCurrentIndex = 0;
		}
	}
}
