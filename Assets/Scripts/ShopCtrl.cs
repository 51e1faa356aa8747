/*
 * Displays one upgradeable shop item and buys its next level. UpdateCtrl binds a ShopItem and
 * redraws the icon, level strip, price, description, name and level count. All of these come from
 * the level stored in SecurePrefs under the item's key, and the price text turns red when coins
 * fall short. A purchase starts when ShopPage broadcasts a tap. Each enabled control raycasts its
 * own buy button, and a purchase spends coins, raises the stored level and broadcasts
 * EventItemBought, which makes every enabled control redraw.
 */
using UnityEngine;
using System;

public class ShopCtrl : MonoBehaviour {

	public GameObject		Ikona;
	public LocalizationTextMesh 		_Ilosc;
	public LocalizationTextMesh 		_Cena;
	public LocalizationTextMesh		_Opis;
	public LocalizationTextMesh 		_Nazwy;
	
	public GameObject		Upgrade;
	public GameObject		BuyButton;

	public Material			_MaterialFontRed;
	public Material			_MaterialFontNoCash;

	public float			dy;
		
	public GameObject	_PowerupIcon;

	protected ShopItem		prefab;
	protected string		m_strOriginWartoscText;
	
	protected Material		m_COMaterialFontWhite;
		
	public  String			NazwaZmiennej
	{
		get
		{
			if (prefab != null)
				return prefab.NazwaZmiennej;
			
			return String.Empty;
		}
	}
	
	public virtual bool 	ItemMaxUpgrade
	{
		// True once the stored level reaches or passes MaxWartosc.
		get { return SecurePrefs.GetInt( prefab.NazwaZmiennej, 0 ) >= prefab.MaxWartosc; }
	}
	
	
    void Awake() 
	{
		if (_Ilosc)
			m_strOriginWartoscText = _Ilosc.Text;
		
		if(_Cena)
			m_COMaterialFontWhite = _Cena.renderer.material;
	}
	
	protected virtual void OnEnable()
	{
		// Both events are static, so these subscriptions must be removed in OnDisable; otherwise
		// disabled controls would keep reacting.
		ShopPage.EventBtnBuyPressed += EvBtnBuyPressed;
		EventItemBought += EvItemBought;
	}

	protected virtual void OnDisable()
	{
		ShopPage.EventBtnBuyPressed -= EvBtnBuyPressed;
		EventItemBought -= EvItemBought;
	}
	
	/// <summary>
	/// Static, so one purchase reaches every control and the ShopPage coin label at once; the int
	/// is the price paid.
	/// </summary>
	public static event System.Action<String,int> EventItemBought;
	
	public void UpdateCtrl()
	{
		UpdateCtrl (prefab);
	}
	
	public virtual void UpdateCtrl ( ShopItem _prefab)
	{
		prefab = _prefab;
		
		// A key with no saved value counts as level 0.
		int currentValue = SecurePrefs.GetInt( prefab.NazwaZmiennej, 0 );

		if (Ikona != null && prefab.Ikona != null)
		{
			Ikona.renderer.material.SetTexture("_MainTex",prefab.Ikona);
		}
		
		if (_PowerupIcon != null && prefab._PowerupIkona != null)
		{
			_PowerupIcon.renderer.material.SetTexture("_MainTex",prefab._PowerupIkona);
		}

		if (Upgrade)
		{
			setUpgrade( currentValue );
		}
		
		if (_Cena != null  && prefab.Ceny.Length>0)
		{
			// At exactly MaxWartosc the price is replaced by a localized label and the normal font
			// is restored.
			if (currentValue == prefab.MaxWartosc)
			{
				SetAllTextMeshMaterial(m_COMaterialFontWhite, m_COMaterialFontWhite);
				_Cena.Text = LocalizationManager.singleton.GetText("STZ_GS_025");
			}
			else
			{
				if(prefab.getCena () > SaveGame.Coins)
				{
					SetAllTextMeshMaterial(_MaterialFontRed, _MaterialFontNoCash);
				}
			    else
				{
					SetAllTextMeshMaterial(m_COMaterialFontWhite, m_COMaterialFontWhite);
				}
				
				_Cena.Text = prefab.getCena().ToString();
			}
		}
		else
		{
			SetAllTextMeshMaterial(m_COMaterialFontWhite, m_COMaterialFontWhite);
		}
		
		if (_Opis != null && prefab.Opisy.Length>0)
		{
			_Opis.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
			_Opis.Text = prefab.getOpis();
		}
		
		if(_Nazwy)
		{
			_Nazwy.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			// Clamped so that levels beyond the name list reuse the last name: level 3 with two
			// names shows index 1.
			_Nazwy.Text = _prefab.getNazwa(Mathf.Clamp (currentValue, 0, prefab.Nazwy.Length-1));
		}
		
		if (_Ilosc)
		{
			_Ilosc.Text = 
				LocalizationManager.singleton.GetText("STZ_GS_024") + 
				" : " + 
				currentValue;	
		}
	}
	
	private void SetAllTextMeshMaterial (Material coMaterial, Material coCenaMaterial)
	{
		// The description is restyled only when a price mesh exists, because its block is nested
		// inside the _Cena check.
		if(_Cena)
		{
			_Cena.renderer.material = coCenaMaterial;
			_Cena.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			
			if(_Opis)
			{
				_Opis.renderer.material = coMaterial;
				_Opis.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			}
		}
		
		if(_Nazwy)
		{
			_Nazwy.renderer.material = coMaterial;
			_Nazwy.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
		}
		
		if(_Ilosc)
		{
			_Ilosc.renderer.material = coMaterial;
			_Ilosc.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
		}
	}
	/// <summary>
	/// Treats the upgrade texture as five horizontal strips and shows one strip per level, starting
	/// from the top.
	/// </summary>
	public void setUpgrade( int val)
	{
		// set offset for upgrade texture
		if ( Upgrade != null)
		{
			float showUp = 0.2F;
			val++;
			// The offset is 1 − 0.2 × (level + 1): level 0 gives 0.8, the top strip, and level 4
			// gives 0.0, the bottom strip.
			Upgrade.renderer.material.SetTextureOffset ("_MainTex", new Vector2(0F, 1F-showUp * val));
			Upgrade.renderer.material.SetTextureScale ("_MainTex", new Vector2(1 ,showUp));
		}
	}
	
	protected void ItemBought (int nCena)
	{
		// Shop is told first; then the static event reaches the controls and other listeners.
		Shop.singleton.EvItemBought (prefab.NazwaZmiennej);
		if (EventItemBought != null)
			EventItemBought (prefab.NazwaZmiennej, nCena);
	}
	
	protected void EvItemBought (string strPrefabName, int nCena)
	{
		if (prefab != null)
		{
			UpdateCtrl (prefab);
		}
	}
	
	protected virtual void EvBtnBuyPressed ()
	{
		RaycastHit info;
		// Every control receives the same tap, so only the one whose buy button lies under the
		// pointer, within 100 units, acts on it.
		if (BuyButton != null)
			if (BuyButton.collider.Raycast (GameMenu.singleton.GuiCamera.ScreenPointToRay (Input.mousePosition), out info, 100))
		{
			if (SaveGame.Coins >= prefab.getCena ())
			{
				int val = SecurePrefs.GetInt( prefab.NazwaZmiennej, 0 );
				// With enough coins but the level already at MaxWartosc, nothing happens, not even
				// a sound.
				if (val < prefab.MaxWartosc)
				{
					int nCena = prefab.getCena ();
					SaveGame.Coins -= nCena;
					SecurePrefs.SetInt( prefab.NazwaZmiennej, val+1 );
					Shop.singleton.PlaySfxBuyUpgrade ();
					ItemBought (nCena);
				}
			}
			else
				Shop.singleton.PlaySfxCantBuyUpgrade ();
		}
	}
}
