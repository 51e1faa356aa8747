/*
 * Serializable settings groups for each power-up, edited in the Unity inspector, and PowerUpSlot,
 * which ties a power-up type to its collider and two fade dialogs and holds how many the player
 * owns. Changing the glow raises static events that carry the slot type. After Init, an empty slot
 * hides itself once its glow has finished hiding.
 */
using UnityEngine;


[System.Serializable]
public class PowerUpDataInstantFury
{
	public float _ActiveTime = 3.0f;			
}

[System.Serializable]
public class PowerUpDataUnlimitedArrows
{
	public float _ActiveTime = 3.0f;			
}

[System.Serializable]
public class PowerUpDataFreeze
{
	public ParticleEmitter _FreezeEffect;		
	public float _FreezeTime = 3.0f;			
}

[System.Serializable]
public class PowerUpDataSpeedUp
{
	public float _ActiveTime = 30.0f;			
 	public float _SpeedMultiplie = 2.0f;	
	public int _PointsMultiplie = 2;	
	public int _GoldMultiplie = 2;	
}

[System.Serializable]
public class PowerUpDataPowerDuck
{
	public GameObject _PrefabDuck;				
	public Vector3 _MinVelocity;
	public Vector3 _MaxVelocity;
	public Vector3 _AngularVelocity;
	
	public Vector3 _ThrowPoint;	
	public ParticleEmitter _DestroyFX;		
}

[System.Serializable]
public class PowerUpDataArrowShower
{
	public Vector3 _LeftTopPos;	
	public Vector3 _RightBottomPos;	
	
	public float _RandomAngle;
	public float _ArrowVelocity;
	
	public ParticleEmitter _FxShootArrows;		

	public int _NumArrows;
	
	public float _TimeFxEnabled	= 2.0f;	
	public float _TimeTurnOnPowerUp	= 2.0f;	
	public float _TimeCooldown	= 1.0f;	
}

[System.Serializable]
public class PowerUpKebabBonus
{
	public GameObject _Bonuses;
	public float _Probability = 0.5f; // 50% of getting a bonus	
}

[System.Serializable]
public class PowerUpSlot
{
	public PowerUpManager.EPowerupType _SlotType;
	public Collider _Collider;
	public DialogFadeInOut _FadeInOut;
	public DialogFadeInOut _FadeInOutGlow;
	
	/// <summary>
	/// Static, so one listener hears every slot and tells them apart by the type argument.
	/// </summary>
	public static event System.Action<PowerUpManager.EPowerupType,bool> EventSlotEnabled;
	public static event System.Action<PowerUpManager.EPowerupType,bool> EventSlotEnabledBlinking;
	
	int m_nNum;
	public int Num 
	{ 
	    get { return m_nNum; } 
	    set { m_nNum = value; }
	}
	
	public bool Visible 
	{
		get { return _FadeInOut.Visible; }
		set { _FadeInOut.Visible = value; }
	}
	public bool GlowVisible 
	{
		// Write-only; listeners are told after the glow dialog changes.
		set { _FadeInOutGlow.Visible = value; if(EventSlotEnabled!=null) EventSlotEnabled(_SlotType, value);}
	}
	public bool GlowBlinking 
	{
		set { 
		_FadeInOutGlow.EnableBlinking = value;
		if(EventSlotEnabledBlinking!=null) EventSlotEnabledBlinking(_SlotType, value);
		}
	}
	
	/// <summary>
	/// The save key uses nIndex + 1, so index 0 is stored as "Shop_Power1".
	/// </summary>
	public void SetNum(int nNum, int nIndex)
	{
		Num = nNum;
		SecurePrefs.SetInt("Shop_Power"+(nIndex+1), m_nNum);
	}
	
	public void Init()
	{
		// Must be called before EvEndHiding can hide empty slots.
		_FadeInOutGlow._EvHidingEnd +=new DialogInOut.delegateInOutEnd(EvEndHiding);
	}				
	
	void EvEndHiding()
	{
		// Only a slot whose count has reached zero is hidden once its glow fade ends.
		if( Num==0 )
			Visible = false;		
	}
}
