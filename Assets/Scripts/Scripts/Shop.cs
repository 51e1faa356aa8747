/*
 * Builds and drives the upgrade shop. Each ShopItem keeps its purchase level in SecurePrefs under
 * NazwaZmiennej; Awake caches those levels in m_vShopValues and gathers all three categories, and
 * a cloud key-change event refreshes the cache and the matching control. CreateCtrls instantiates
 * one control per item in category order, stacked downward, and the get methods map cached levels
 * to gameplay values through the upgrade arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ShopItem {

	public GameObject Prefab;
	public string[] Opisy;
	public int[] Ceny;
	public Texture2D Ikona;
	public Texture2D _PowerupIkona;
	public string NazwaZmiennej;
	public int MaxWartosc;
	public int _SkinIndex;
	public string[] Nazwy;

	public string getOpis ()
	{
		// The saved level picks the description, clamped to the last entry once the level passes
		// the end of the array.
		int p = SecurePrefs.GetInt(NazwaZmiennej, 0);
		return LocalizationManager.singleton.GetText(Opisy[Mathf.Clamp(p, 0, Opisy.Length-1)]);
	}
	
	public string getNazwa ()
	{
		int p = Mathf.Clamp(SecurePrefs.GetInt(NazwaZmiennej, 0), 0, Nazwy.Length-1);
		return LocalizationManager.singleton.GetText(Nazwy[p]);
	}
	
	/// <summary>
	/// Unlike the overload above, nVal is not clamped and must be a valid index into Nazwy.
	/// </summary>
	public string getNazwa (int nVal)
	{
		return LocalizationManager.singleton.GetText(Nazwy[nVal]);
	}
	
	public int getCena ()
	{
		int p = SecurePrefs.GetInt(NazwaZmiennej, 0);
		// The price at the current level; a level beyond the end of Ceny repeats the last price.
		return Ceny[Mathf.Clamp(p, 0, Ceny.Length-1)];
	}
}

public class Shop : MonoBehaviour {

	public AudioSource			_SfxBuyUpgrade;
	public AudioSource			_SfxCantBuyUpgrade;

	public static Shop singleton;
	
	public GameObject 	Parent;

	public bool TopChainsVisible
	{
		get
		{
			return m_GOTopChains.activeSelf;
		}
		set
		{
			m_GOTopChains.SetActive(value);
		}
	}

	public ShopItem[]	Kategoria1;
	public ShopItem[]	Kategoria2;
	public ShopItem[]	Kategoria3;

	public int[]		ArrowsUpgrades;
	public int[]		PumpkinUpgrades;
	public int[]		QuiverUpgrades;
	public float[]		PowerUpgrades;
	public float[]		EnergyUpgrades;
	public float[]		LuckUpgrades;
	public int[]		CrossbowUpgrades;

	public float		_ShopHeight = 40f;

	Vector3 m_vPos = Vector3.zero;
	List<GameObject> m_vCreatedItems = new List<GameObject>();
	List<ShopItem> m_vAllItems = new List<ShopItem>();
	/// <summary>
	/// Cache of purchase levels keyed by NazwaZmiennej; GetShopValues and the get methods read it,
	/// while EvItemBought and cloud changes update it.
	/// </summary>
	Dictionary<string, int> m_vShopValues = new Dictionary<string, int> ();

	GameObject m_GOTopChains;

	Material	m_COChainMaterial;
	public Material COChainMaterial {
		get { return m_COChainMaterial; }
	}

	void Awake () {

		singleton = this;

		for ( int j=0 ; j!=Kategoria1.Length ; j++ )
		{
			// Items with an empty name are listed but not cached; a duplicate non-empty name makes
			// Dictionary.Add throw.
			if ( Kategoria1[j].NazwaZmiennej.Length > 0 )
			{
				m_vShopValues.Add(Kategoria1[j].NazwaZmiennej, SecurePrefs.GetInt( Kategoria1[j].NazwaZmiennej, 0 ) );
			}

			m_vAllItems.Add( Kategoria1[j] );
		}
		
		for ( int j=0 ; j!=Kategoria2.Length ; j++ )
		{
			if ( Kategoria2[j].NazwaZmiennej.Length > 0 )
			{
				m_vShopValues.Add(Kategoria2[j].NazwaZmiennej, SecurePrefs.GetInt( Kategoria2[j].NazwaZmiennej, 0 ) );
			}
			m_vAllItems.Add( Kategoria2[j] );
		}
		
		for ( int j=0 ; j!=Kategoria3.Length ; j++ )
		{
			if ( Kategoria3[j].NazwaZmiennej.Length > 0 )
			{
				m_vShopValues.Add(Kategoria3[j].NazwaZmiennej, SecurePrefs.GetInt( Kategoria3[j].NazwaZmiennej, 0 ) );
			}
			m_vAllItems.Add( Kategoria3[j] );
		}

		IDiCloudEventListener.EventiCloudKeyShopChanged += EvKeyShopChanged;
	}

	void OnDestroy ()
	{
		IDiCloudEventListener.EventiCloudKeyShopChanged -= EvKeyShopChanged;
	}

	void EvKeyShopChanged ( string keyName )
	{
		if ( m_vShopValues.ContainsKey(keyName) )
		{
			m_vShopValues[keyName] = SecurePrefs.GetInt(keyName, 0);
			UpdateCntrl(keyName);
		}
	}

	GameObject Create ( ShopItem prefab )
	{
		GameObject go = (GameObject)Instantiate(prefab.Prefab);
		ShopCtrl ctrl = go.GetComponent<ShopCtrl>();

		go.transform.parent = Parent.transform;

		// Centers each control half its height below the running position, then moves the position
		// down by its full height: heights 10 then 8 put the centers at y = -5 and -14.
		go.transform.localPosition = m_vPos-new Vector3(0f, ctrl.dy*0.5f, 0f );

		ctrl.UpdateCtrl(prefab);

		m_vCreatedItems.Add(go);

		m_vPos = new Vector3( m_vPos.x, m_vPos.y - ctrl.dy, m_vPos.z );

		return go;
	}

	public void CreateCtrls ()
	{
		m_vPos = Vector3.zero;

		// Requires Kategoria1 to be non-empty; its first control holds the Chains child used by
		// TopChainsVisible and COChainMaterial, which work only after this call.
		GameObject go = Create(Kategoria1[0]);

		ShopCtrl ctrl = go.GetComponent<ShopCtrl>();

		m_GOTopChains = ctrl.transform.FindChild("Chains").gameObject;
		
		for ( int j=1 ; j!=Kategoria1.Length ; j++ )
		{
			Create(Kategoria1[j]);
		}
		
		for ( int j=0 ; j!=Kategoria2.Length ; j++ )
		{
			Create(Kategoria2[j]);
		}
		
		for ( int j=0 ; j!=Kategoria3.Length ; j++ )
		{
			Create(Kategoria3[j]);
		}

		m_COChainMaterial = m_GOTopChains.transform.FindChild("Chain1Back").GetComponent<Renderer>().sharedMaterial;
	}

	public void UpdateCntrl( string strNazwaZmiennej )
	{
		ShopCtrl ctrl = null;

		for ( int j=0 ; j<m_vCreatedItems.Count ; j++ )
		{
			ctrl = m_vCreatedItems[j].GetComponent<ShopCtrl>();
			// Only the first control with a matching name is refreshed.
			if ( ctrl.NazwaZmiennej == strNazwaZmiennej )
			{
				ctrl.UpdateCtrl();
				break;
			}
		}
	}

	public void UpdateCntrls ()
	{
		for ( int j=0 ; j<m_vCreatedItems.Count ; j++ )
		{
			m_vCreatedItems[j].GetComponent<ShopCtrl>().UpdateCtrl();
		}
	}

	public void PlaySfxBuyUpgrade ()
	{
		if ( _SfxBuyUpgrade )
		{
			_SfxBuyUpgrade.Play();
		}
	}
	public void PlaySfxCantBuyUpgrade ()
	{
		if ( _SfxCantBuyUpgrade )
		{
			_SfxCantBuyUpgrade.Play();
		}
	}

	public void DestroyCtrls ()
	{
		for ( int j=0 ; j!=m_vCreatedItems.Count ; j++ )
		{
			Destroy(m_vCreatedItems[j]);
		}

		m_vCreatedItems.Clear();
	}

	public float ShopHeight ()
	{
		return _ShopHeight;
	}

	public int CountAvailableItems ()
	{
		int count = 0;
		for ( int j=0 ; j!=m_vAllItems.Count ; j++ )
		{
			int val = SecurePrefs.GetInt( m_vAllItems[j].NazwaZmiennej, 0 );
			// Reads levels from SecurePrefs rather than the cache, and counts items below their
			// maximum whose current price the coin balance covers.
			if ( val < m_vAllItems[j].MaxWartosc && SaveGame.Coins >= m_vAllItems[j].getCena() )
			{
				count++;
			}
		}

		return count;
	}

	public int getArrowsNo ()
	{
		int no = GetShopValues("Shop_Arrows", 0);

		return ArrowsUpgrades[no];
	}

	public int getPumpkinsNo ()
	{
		int no = GetShopValues("Shop_Pumpkins", 0);
		return PumpkinUpgrades[no];
	}
	
	public float getPower ()
	{
		// Power and energy both follow the Shop_Stamina level, just as quiver and arrow count both
		// follow Shop_Arrows.
		int no = GetShopValues("Shop_Stamina", 0);
		return PowerUpgrades[no];
	}

	public float getEnergy ()
	{
		int no = GetShopValues("Shop_Stamina", 0);
		return EnergyUpgrades[no];
	}

	public int getQuiver ()
	{
		int no = GetShopValues("Shop_Arrows", 0);
		return QuiverUpgrades[no];
	}

	public float getLuck ()
	{
		int no = GetShopValues("Shop_Luck", 0);
		return LuckUpgrades[no];
	}

	public int getCrossbow ()
	{
		int no = GetShopValues("Shop_Crossbow", 0);
		return CrossbowUpgrades[no];
	}

	public int GetShopValues (string strValueName, int nDefaultValue = 0)
	{
		// nDefaultValue is ignored; a name not cached in Awake throws KeyNotFoundException.
		return m_vShopValues[strValueName];
	}

	public void EvItemBought ( string strItemName )
	{
		// Only the cache is incremented; an unknown name throws KeyNotFoundException.
		m_vShopValues[strItemName]++;
	}
}
