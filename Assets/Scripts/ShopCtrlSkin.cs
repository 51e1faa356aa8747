/*
 * Shop entry for a pumpkin skin, where the stored value is an owned flag (0 or 1) rather than a
 * level. On redraw, an owned skin shows a label instead of a price, and the entry whose _SkinIndex
 * equals the current PhaseSet is highlighted. A tap on the buy button either buys and applies an
 * unowned, affordable skin or applies an owned one again. It then broadcasts
 * EventShopCtrlSkinPressed, so every other skin entry drops its highlight and restyles its price.
 */
using UnityEngine;
using System;


public class ShopCtrlSkin : ShopCtrl {
	
	public Material		_MaterialNotSelected;
	public Material		_MaterialSelected;
	
	public static event System.Action<string>	EventShopCtrlSkinPressed;
	
	public void Start()
	{
	}
	
	protected override void OnEnable()
	{
		base.OnEnable ();
		// Adds the skin-selection listener on top of the base class's buy and purchase listeners.
		EventShopCtrlSkinPressed += EvSkinSelected;
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
		EventShopCtrlSkinPressed -= EvSkinSelected;
	}
	
	public override void UpdateCtrl ( ShopItem _prefab)
	{	
		prefab = _prefab;
		
		// Skin 0 is marked owned on every redraw, so it never needs to be bought.
		if(prefab._SkinIndex == 0)
		{
			SecurePrefs.SetInt( prefab.NazwaZmiennej, 1 );
		}
		
		int val = SecurePrefs.GetInt( prefab.NazwaZmiennej, 0 );

		if (Ikona != null && prefab.Ikona != null)
		{
			Ikona.renderer.material.SetTexture("_MainTex",prefab.Ikona);
		}
		
		if (_Cena != null)
		{
			// An owned skin shows the localized label in place of a price.
			if (SecurePrefs.GetInt( prefab.NazwaZmiennej, 0 ) == 1) // allready bought
			{
				SetAllTextMeshMaterial(m_COMaterialFontWhite, m_COMaterialFontWhite);
				_Cena.Text = LocalizationManager.singleton.GetText("STZ_GS_024");
			}
			else
			if(prefab.Ceny.Length>0)
			{
			    if(prefab.getCena() > SaveGame.Coins )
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
		
		
		if (_Opis != null && prefab.Opisy.Length>0)
		{
			_Opis.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
			_Opis.Text = prefab.getOpis();
		}
		
		if(_Nazwy)
		{
			_Nazwy.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			// The owned flag picks the name: index 0 for an unowned skin and 1 once bought,
			// clamped to the length of the name list.
			_Nazwy.Text = _prefab.getNazwa(Mathf.Clamp (val,0,prefab.Nazwy.Length-1));
		}
		
		// The highlight is applied after the price styling, so _MaterialSelected overrides the
		// white or red materials.
		if (TheGame.singleton.PumpkinTextureControl.PhaseSet == prefab._SkinIndex)
		{
			if(_Opis)
			{
				_Opis.gameObject.renderer.material = _MaterialSelected;
				_Opis.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
			}
			
			if(_Nazwy)
			{
				_Nazwy.gameObject.renderer.material = _MaterialSelected;
				_Nazwy.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			}
			
			if(_Cena)
			{
				_Cena.gameObject.renderer.material = _MaterialSelected;
				_Cena.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
			}
		}
	}
	
	protected override void EvBtnBuyPressed ()
	{
		RaycastHit info;
		if (BuyButton != null)
			if (BuyButton.collider.Raycast (GameMenu.singleton.GuiCamera.ScreenPointToRay (Input.mousePosition), out info, 100))
		{
			int val = SecurePrefs.GetInt( prefab.NazwaZmiennej, 0 );
			// Only a skin that is still unowned can be bought, and only if the coins cover its
			// price.
			if (val == 0 && SaveGame.Coins >= prefab.getCena ())
			{
				int nCena = prefab.getCena ();
				SaveGame.Coins -= nCena;
				SecurePrefs.SetInt( prefab.NazwaZmiennej, val+1 );
				// The texture changes before ItemBought, whose broadcast makes every control
				// redraw.
				TheGame.singleton.PumpkinTextureControl.ChangeTexture( prefab._SkinIndex );
				ItemBought (nCena);
				Shop.singleton.PlaySfxBuyUpgrade ();
				if (EventShopCtrlSkinPressed != null)
					EventShopCtrlSkinPressed (prefab.NazwaZmiennej);
			}
			else if(val == 1)
			{
				// Allready bought
				_Opis.gameObject.renderer.material = _MaterialSelected;
				_Nazwy.gameObject.renderer.material = _MaterialSelected;
				_Cena.gameObject.renderer.material = _MaterialSelected;
				
				_Opis.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
				_Nazwy.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
				_Cena.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
				// An owned skin is applied again at no cost and announced the same way as a
				// purchase.
				TheGame.singleton.PumpkinTextureControl.ChangeTexture( prefab._SkinIndex );
				Shop.singleton.PlaySfxBuyUpgrade ();
				if (EventShopCtrlSkinPressed != null)
						EventShopCtrlSkinPressed (prefab.NazwaZmiennej);
			}
			else
				Shop.singleton.PlaySfxCantBuyUpgrade ();
		}
	}
	
	private void EvSkinSelected( string prefabName)
	{
		// Every skin entry receives this event, including the sender, which skips the reset and
		// keeps its highlight.
		if (prefabName != prefab.NazwaZmiennej)
		{
			_Opis.gameObject.renderer.material = _MaterialNotSelected;
			_Nazwy.gameObject.renderer.material = _MaterialNotSelected;
			_Cena.gameObject.renderer.material = _MaterialNotSelected;
			
			_Opis.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
			_Nazwy.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			_Cena.UpdateFontAndMaterial(LocalizationManager.singleton.SelectedLanguage);
			
			if (_Cena != null)
			{
				if (SecurePrefs.GetInt( prefab.NazwaZmiennej, 0 ) == 1) // allready bought
				{
					_Cena.Text = LocalizationManager.singleton.GetText("STZ_GS_024");
					// In the owned and priced branches, SetAllTextMeshMaterial then replaces the
					// not-selected materials on every text mesh that exists, so the white or red
					// materials decide the final look.
					SetAllTextMeshMaterial(m_COMaterialFontWhite, m_COMaterialFontWhite);
				}
				else
				if(prefab.Ceny.Length>0)
				{
					_Cena.Text = prefab.getCena().ToString();
				    if(prefab.getCena() > SaveGame.Coins )
					{
						SetAllTextMeshMaterial(_MaterialFontRed, _MaterialFontNoCash);
					}
				    else
					{
						SetAllTextMeshMaterial(m_COMaterialFontWhite, m_COMaterialFontWhite);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Works like the base version but also calls UpdateCharacterSize after each restyle. The base
	/// method is private, so this copy serves this class's own calls.
	/// </summary>
	private void SetAllTextMeshMaterial (Material coMaterial, Material coCenaMaterial)
	{
		if(_Cena)
		{
			_Cena.renderer.material = coCenaMaterial;
			_Cena.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			_Cena.UpdateCharacterSize ();
			
			if(_Opis)
			{
				_Opis.renderer.material = coMaterial;
				_Opis.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
				_Opis.UpdateCharacterSize ();
			}
		}
		
		if(_Nazwy)
		{
			_Nazwy.renderer.material = coMaterial;
			_Nazwy.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			_Nazwy.UpdateCharacterSize ();
		}
		
		if(_Ilosc)
		{
			_Ilosc.renderer.material = coMaterial;
			_Ilosc.UpdateFontAndMaterial (LocalizationManager.singleton.SelectedLanguage);
			_Ilosc.UpdateCharacterSize ();
		}
	}
}
