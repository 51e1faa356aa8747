/*
 * Loads localized strings and per-language font and texture data, and switches the active
 * language. Text rows hold the ID in column 0 and each language's text in column (int)language+1.
 * Awake picks the language from PlayerPrefs, or from the system language when none is saved, then
 * builds the lookup dictionaries from the serialized arrays. LoadLanguage persists the choice,
 * raises EventNewLanguageLoaded so text meshes and textures refresh, then releases the old
 * language's texture pages. The editor methods copy the arrays out to lists and back. The Table
 * variants scan the arrays directly instead of using the dictionaries.
 */
using System;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
	/// <summary>
	/// Raised by LoadLanguage with the newly selected language.
	/// </summary>
	public static event Action<ELanguageID>	EventNewLanguageLoaded;

	public LanguageData[]				_LanguagesData;
	public Row[]						_Text;
	public TextureRow[]					_TextureText;

	ELanguageID							m_eSelectedLanguage = ELanguageID.ENGLISH;
	public ELanguageID			SelectedLanguage { get { return m_eSelectedLanguage; } }

	/// <summary>
	/// Built only in Awake. Changes made to the arrays afterwards reach these lookups only when the
	/// same Row objects are edited in place.
	/// </summary>
	System.Collections.Generic.Dictionary<ELanguageID,LanguageData>	m_vData = new System.Collections.Generic.Dictionary<ELanguageID,LanguageData>();
	System.Collections.Generic.Dictionary<string,Row>				m_vText = new System.Collections.Generic.Dictionary<string,Row>();
	System.Collections.Generic.Dictionary<string,TextureRow>		m_vTextureText = new System.Collections.Generic.Dictionary<string,TextureRow>();

	public static LocalizationManager	singleton;

	//=========================================================================
	public enum ELanguageID
	{	
		/// <summary>
		/// Value 0 marks "nothing saved" in Awake. Because of the +1 offset, column 1 of a text row
		/// belongs to this entry and ENGLISH (1) reads column 2.
		/// </summary>
		NOTES												= 0,	//Specific Utility
		//========================================
		ENGLISH												= 1,
		POLISH												= 2,
		ITALIAN												= 3,
		SPANISH												= 4,
		FRENCH												= 5,
		GERMAN												= 6,
		RUSSIAN												= 7,
		JAPANESE											= 8,
		CHINESE_SIMPLIFIED									= 9,
		CHINESE_TRADITIONAL									= 10,
		KOREAN												= 11,
		ARABIC												= 12,
	}
	//=========================================================================

	[Serializable]
	public class TextureData
	{
		public string							_TexturePath;
		
		/// <summary>
		/// Loading is lazy: COTexture loads on first access. If Resources.Load finds nothing, the
		/// texture stays null with m_bLoaded true, and no retry happens until Unload or Unselect.
		/// </summary>
		bool									m_bLoaded;
		Texture									m_COTexture;
		
		public Texture							COTexture	{ get { Load(); return m_COTexture; } }

	    
		public void Unload()
		{
			if ( m_bLoaded )
			{
				// Frees the asset through Resources.UnloadAsset. Unselect only forgets the
				// reference and leaves the asset loaded.
				Resources.UnloadAsset(m_COTexture);
				m_bLoaded			= false;
				m_COTexture			= null;
			}
		}
		
		public void Load()
		{
			if ( !m_bLoaded )
			{
				m_COTexture			= Resources.Load( _TexturePath ) as Texture;
				m_bLoaded			= true;
			}
		}
		
		public void Unselect()
		{
			m_bLoaded				= false;
			m_COTexture				= null;
		}
	}

	[Serializable]
	public class LanguageData
	{
		public ELanguageID							_LanguageID;
		public Font									_Font;
		public TextureData[]                        _TexturePage;
		
		/// <summary>
		/// An nPage outside _TexturePage throws.
		/// </summary>
		public Texture GetTexturePage( int nPage )
		{
			return _TexturePage[ nPage ].COTexture;
		}
		
		public void UnloadPage( int nPage )
		{
			_TexturePage[ nPage ].Unload();
		}
		
		public void UnloadAll()
		{
			for ( int i = 0; i < _TexturePage.Length; i++ )
			{
				_TexturePage[i].Unload();
			}
		}
		
		public void UnselectAll()
		{
			for ( int i = 0; i < _TexturePage.Length; i++ )
			{
				_TexturePage[i].Unselect();
			}
		}
	}

	[Serializable]
	public class Row
	{
		/// <summary>
		/// Column 0 is the text ID. Language text sits at (int)language+1.
		/// </summary>
		public string[]							_Columns;
	}

	[Serializable]
	public class TextureRow
	{
		public string[]							_Columns;
		/// <summary>
		/// Filled by SetLocalizationFromEditor(List&lt;TextureRow&gt;) and indexed by (int)language
		/// with no +1, unlike text rows.
		/// </summary>
		public string[]							_ResourcePath;
		public string							_TextID				= string.Empty;
	}
	
	// ------------------------------------------------------------------------
	void Awake()
	{
		m_eSelectedLanguage = (ELanguageID)PlayerPrefs.GetInt("SelectedLanguage", (int)ELanguageID.NOTES);

		if ( m_eSelectedLanguage == ELanguageID.NOTES )
		{
			// Unlisted system languages fall back to ENGLISH, and Chinese maps to
			// CHINESE_SIMPLIFIED.
			switch (Application.systemLanguage)
			{
                case SystemLanguage.English:            m_eSelectedLanguage = ELanguageID.ENGLISH;              break;
                case SystemLanguage.French:             m_eSelectedLanguage = ELanguageID.FRENCH;               break;
                case SystemLanguage.Polish:             m_eSelectedLanguage = ELanguageID.POLISH;               break;
                case SystemLanguage.Italian:            m_eSelectedLanguage = ELanguageID.ITALIAN;              break;
                case SystemLanguage.German:             m_eSelectedLanguage = ELanguageID.GERMAN;               break;
                case SystemLanguage.Spanish:            m_eSelectedLanguage = ELanguageID.SPANISH;              break;
                case SystemLanguage.Russian:            m_eSelectedLanguage = ELanguageID.RUSSIAN;              break;
                case SystemLanguage.Chinese:            m_eSelectedLanguage = ELanguageID.CHINESE_SIMPLIFIED;   break;
                case SystemLanguage.Japanese:           m_eSelectedLanguage = ELanguageID.JAPANESE;             break;
                default:                                m_eSelectedLanguage = ELanguageID.ENGLISH;              break;
			}
			
			// Saving the detected language means later launches skip detection.
			PlayerPrefs.SetInt("SelectedLanguage", (int)m_eSelectedLanguage);
		}
		
		
		// Set on every Awake, so the last instance to wake wins.
		singleton	= this;

		//Create Language Catalogs
		for ( int i = 0; i < _LanguagesData.Length; i++ )
		{
			// Dictionary.Add throws on a duplicate key, which stops the rest of Awake. This
			// applies to a language ID here, a text ID below and a texture text ID after that.
			m_vData.Add( _LanguagesData[ i ]._LanguageID, _LanguagesData[ i ] );
		}
		
		//Create Texts Catalog (First Column is a string we look for)
		for ( int i = 0; i < _Text.Length; i++ )
		{
			m_vText.Add( _Text[ i ]._Columns[ 0 ], _Text[ i ] );
		}
		
		//Create Textures Catalog
		for ( int i = 0; i < _TextureText.Length; i++ )
		{
			m_vTextureText.Add( _TextureText[ i ]._TextID, _TextureText[ i ] );
		}
	}
	
	//This gets the information about font for Language.
	public LanguageData GetFontData( ELanguageID eLanguageID )
	{
		// Throws when the language has no entry. GetFontDataFromTable returns null instead and,
		// since it scans the array, also works before Awake.
		return m_vData[ eLanguageID ];
	}
	
	//This is the same as above.
	public LanguageData GetFontDataFromTable( ELanguageID eLanguageID )
	{
		for ( int i = 0; i < _LanguagesData.Length; i++ )
		{
			if ( _LanguagesData[ i ]._LanguageID == eLanguageID )
			{
				return _LanguagesData[ i ];
			}
		}
		
		return null;
	}

	//This one is used in other Unity Script. We get Language from table and write it in this SCRIPT.
	public void SetLocalizationFromEditor( System.Collections.Generic.List< System.Collections.Generic.List<string> > vText )
	{
		// An empty list leaves _Text unchanged.
		if ( vText.Count > 0 )
		{
			_Text	= new Row[ vText.Count ];
			for ( int i = 0; i < vText.Count; i++ )
			{
				_Text[ i ]				= new Row();
				_Text[ i ]._Columns		= vText[ i ].ToArray();
			}
		}
	}
	
	//Here we save Language in object.
	public System.Collections.Generic.List< System.Collections.Generic.List<string> > GetLocalizationForEditor()
	{
		System.Collections.Generic.List< System.Collections.Generic.List<string> > vReturn	= new System.Collections.Generic.List< System.Collections.Generic.List<string> >();
		
		for ( int i = 0; i < _Text.Length; i++ )
		{
			// Each row's columns are copied into a new list, so editing the result does not touch
			// _Text.
			vReturn.Add( new System.Collections.Generic.List<string>( _Text[ i ]._Columns ) );
		}
		
		return vReturn;	
	}
	
	//Here we save Textures in object.
	public System.Collections.Generic.List<TextureRow> GetLocalizationTextureForEditor()
	{
		System.Collections.Generic.List<TextureRow> vReturn = new System.Collections.Generic.List<TextureRow>();
		
		for ( int i = 0; i < _TextureText.Length; i++ )
		{
			// Returns the same TextureRow objects, not copies.
			vReturn.Add( _TextureText[ i ] );
		}
		
		return vReturn;	
	}
	
	//Here we get Textures from Table.
	public void SetLocalizationFromEditor( System.Collections.Generic.List<TextureRow> vText )
	{
		if ( vText.Count > 0 )
		{
			_TextureText				= new TextureRow[ vText.Count ];
			for ( int i = 0; i < vText.Count; i++ )
			{
				_TextureText[ i ]				= new TextureRow();
				// The input row's _Columns array is shared, not copied.
				_TextureText[ i ]._Columns		= vText[ i ]._Columns;
				_TextureText[ i ]._ResourcePath	= new string[ vText[ i ]._Columns.Length ];
				_TextureText[ i ]._TextID		= vText[ i ]._TextID;
				
				for ( int j = 0; j < _TextureText[ i ]._Columns.Length; j++ )
				{
					//We've Assets/Resources/
					//its use in Resources.Load
					if (_TextureText[ i ]._Columns[ j ].Length > 17)
					{
						_TextureText[ i ]._ResourcePath[ j ] = _TextureText[ i ]._Columns[ j ].Remove(0,17);
						_TextureText[ i ]._ResourcePath[ j ] = _TextureText[ i ]._ResourcePath[ j ].Remove( _TextureText[ i ]._ResourcePath[ j ].IndexOf("."), _TextureText[ i ]._ResourcePath[ j ].Length - _TextureText[ i ]._ResourcePath[ j ].IndexOf(".") );
					}
				}
			}
		}
	}

	public string 		GetText( string strID )
	{
		// Example: GERMAN (6) reads column 7. An unknown ID or a short row throws.
		return m_vText[strID]._Columns[(int)m_eSelectedLanguage+1];
	}
	
	public string 		GetTextID( string strText, int nIDColum, int nLanguageCoumn )
	{
		// Returns the first row whose nLanguageCoumn column equals strText, or an empty string.
		for ( int i = 0; i < _Text.Length; i++ )
		{
			if ( _Text[ i ]._Columns[ nLanguageCoumn ] == strText )
			{
				return _Text[ i ]._Columns[ nIDColum ];
			}
		}
		
		return string.Empty;
	}
		
	public 	Texture 	GetTextureText( string strID )
	{
		// Indexes _ResourcePath by (int)language directly, so ENGLISH reads entry 1.
		return Resources.Load( m_vTextureText[ strID ]._ResourcePath[(int)m_eSelectedLanguage] , typeof(Texture) ) as Texture2D;
	}
	
	public string		GetText( ELanguageID elanguageID, string strID )
	{
		try
		{
			// A missing ID or a row too short for the language is logged and yields an empty
			// string.
			return m_vText[strID]._Columns[(int)elanguageID+1];
		}
		catch( Exception )
		{
			Debug.LogError( string.Format("Nie znaleziono tekstu [{0}]->{1}", elanguageID, strID) );
			return string.Empty;
		}
	}
	
	public string 		GetTextFromTable( ELanguageID elanguageID, string strID )
	{
		for ( int i = 0; i < _Text.Length; i++ )
		{
			if ( _Text[ i ]._Columns[ 0 ] == strID )
			{
				return _Text[ i ]._Columns[ (int)elanguageID+1 ];
			}
		}
		
		return string.Empty;
	}
	
	// Could be used in Editor.
	public void 		SetTextToTable( ELanguageID elanguageID, string strID, string strValue )
	{
		for ( int i = 0; i < _Text.Length; i++ )
		{
			if ( _Text[ i ]._Columns[ 0 ] == strID )
			{
				_Text[ i ]._Columns[ (int)elanguageID+1 ] = strValue;
				break;
			}
		}
	}

	//Could be used for some information for Translator about character used in Fonts.
	public string 		GetWholeText( ELanguageID eLanguageID )
	{	
		string strReturn = string.Empty;
		
		int nTableEntry = (int)(eLanguageID)+1;
		
		// The loop starts at row 1, so row 0 is left out. Texts are joined with no separator.
		for ( int i = 1; i < _Text.Length; i++ )
		{
			strReturn += _Text[ i ]._Columns[ nTableEntry ];
		}
		
		return strReturn;		
	}

	//This function informs all instances of LocalizationTextMesh they must determine next font for language (Local variable of instance)
	public void 		LoadLanguage( ELanguageID eLanguageID )
	{
		// Order matters: the choice is stored and persisted, listeners are notified, and only then
		// are the old language's pages released. If the new language has no data or uses a
		// different font, the old pages are unloaded. With the same font, their references are
		// only dropped.
		ELanguageID	 eOldLanguageID	= m_eSelectedLanguage;
		m_eSelectedLanguage			= eLanguageID;
		PlayerPrefs.SetInt("SelectedLanguage", (int)m_eSelectedLanguage);
		
		if ( EventNewLanguageLoaded != null )
		{
			EventNewLanguageLoaded( eLanguageID );
		}
		
		if ( eOldLanguageID != eLanguageID && m_vData.ContainsKey( eOldLanguageID ) ) //IS NOT THAT SAME, AND IS EXIST
		{
			if ( !m_vData.ContainsKey( eLanguageID ) || m_vData[ eOldLanguageID ]._Font != m_vData[ eLanguageID ]._Font )
			{
				m_vData[ eOldLanguageID ].UnloadAll();
			}
			else
			{
				m_vData[ eOldLanguageID ].UnselectAll();
			}
		}
	}

	[ContextMenu("InitBoundingBox")]
	public void InitBoundingBox()
	{
		// Has every LocalizationTextMesh in the scene record its current bounds and character size
		// as its limits.
		UnityEngine.Object[] arrayTextMesh	= FindSceneObjectsOfType(typeof(LocalizationTextMesh));
		
		foreach ( LocalizationTextMesh textMesh in arrayTextMesh )
		{
			textMesh.InitBoundingBox();
		}
	}
}
