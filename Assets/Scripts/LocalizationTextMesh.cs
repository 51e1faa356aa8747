/*
 * Shows localized text on a TextMesh and keeps it inside a size box. On each language event, it
 * swaps the font and the material's main texture, fetches the text for _TextID, and rescales
 * characterSize to fit _MaxSize. Awake records the original font and texture so that languages
 * without special data can return to them. When the object is inactive, the resize is deferred to
 * OnEnable.
 */
using UnityEngine;

[ RequireComponent( typeof( TextMesh ), typeof( MeshRenderer ) )]
public class LocalizationTextMesh : MonoBehaviour
{
	public TextMesh							_TextMesh;
	public string							_TextID;
	
	/// <summary>
	/// Upper limit for characterSize after fitting.
	/// </summary>
	public float							_MaxCharacterSize	= 1.0f;
	/// <summary>
	/// Target box in world units, compared with the renderer bounds.
	/// </summary>
	public Vector3							_MaxSize			= new Vector3(2.0f,2.0f,0.0f);
	

	/// <summary>
	/// Set when text changes while the object is inactive, so that OnEnable performs the resize.
	/// </summary>
	protected bool							m_bUpdateScale;
	
	//Page for every languge where we use another texture
	protected int							_ChineseTraditionalPage;
	protected int							_ChineseSimpliefiedPage;
	protected int							_JapanesePage;
	protected int							_KoreanPage;
	protected int							_RussiamPage;
	protected int							_ArabicPage;
	
	protected Renderer						m_CORenderer;
    
	protected Font							m_COFontDefault;
    protected Texture						m_COFontTextureDefault;
    
    /// <summary>
    /// Starts at the enum's 0 value (NOTES), so the first event with any real language updates the
    /// mesh.
    /// </summary>
    protected LocalizationManager.ELanguageID    m_eCurrLanguage;

	public virtual string Text
	{
		get
		{
			return _TextMesh.text;
		}
		set
		{
			_TextMesh.text		= value;
			// Assigning text refits the size right away.
			UpdateCharacterSize();
		}
	}

	void Awake()
	{
		// Defaults are captured before any language swap changes the font or texture. Reading
		// renderer.material gives this renderer its own material instance.
		m_CORenderer			= _TextMesh.renderer;
		m_COFontDefault			= _TextMesh.font;
		m_COFontTextureDefault	= m_CORenderer.material.GetTexture("_MainTex");
		
		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
	}

	private void Start()
	{
		// Applies the current language once, and needs LocalizationManager.singleton to be set by
		// then.
		EvNewLanguageLoaded( LocalizationManager.singleton.SelectedLanguage );
	}
	
	void OnDestroy()
	{		
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
	}
	
	void OnEnable()
	{
		if ( m_bUpdateScale )
		{
			m_bUpdateScale = false;
			UpdateCharacterSize();
		}
	}

	protected void EvNewLanguageLoaded( LocalizationManager.ELanguageID eLanguageID )
	{
		// A repeated event for the same language does nothing.
		if ( m_eCurrLanguage != eLanguageID )
		{
			m_eCurrLanguage						= eLanguageID;

			UpdateFontAndMaterial( eLanguageID );
			UpdateText();
		}
	}

	public virtual void UpdateFontAndMaterial( LocalizationManager.ELanguageID eLanguageID )
	{
		LocalizationManager.LanguageData LanguageData = null;
		// Languages listed here take their font and page from GetFontData, which throws if the
		// language has no data. POLISH always uses page 0. Any other language returns to the
		// defaults captured in Awake.
		switch( eLanguageID )
		{
		case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED:
			LanguageData =  LocalizationManager.singleton.GetFontData( eLanguageID );
			SetTexture( LanguageData.GetTexturePage( _ChineseSimpliefiedPage ) );
			_TextMesh.font = LanguageData._Font;
			break;
		case LocalizationManager.ELanguageID.CHINESE_TRADITIONAL:
			LanguageData =  LocalizationManager.singleton.GetFontData( eLanguageID );
			SetTexture( LanguageData.GetTexturePage( _ChineseTraditionalPage ) );
			_TextMesh.font = LanguageData._Font;
			break;
		case LocalizationManager.ELanguageID.JAPANESE:
			LanguageData =  LocalizationManager.singleton.GetFontData( eLanguageID );
			SetTexture( LanguageData.GetTexturePage( _JapanesePage ) );
			_TextMesh.font = LanguageData._Font;
			break;
		case LocalizationManager.ELanguageID.KOREAN:
			LanguageData =  LocalizationManager.singleton.GetFontData( eLanguageID );
			SetTexture( LanguageData.GetTexturePage( _KoreanPage ) );
			_TextMesh.font = LanguageData._Font;
			break;
		case LocalizationManager.ELanguageID.RUSSIAN:
			LanguageData =  LocalizationManager.singleton.GetFontData( eLanguageID );
			SetTexture( LanguageData.GetTexturePage( _RussiamPage ) );
			_TextMesh.font = LanguageData._Font;
			break;
		case LocalizationManager.ELanguageID.POLISH:
			LanguageData =  LocalizationManager.singleton.GetFontData( eLanguageID );
			SetTexture( LanguageData.GetTexturePage( 0 ) ); //There is The same as Italian
			_TextMesh.font = LanguageData._Font;
			break;
		case LocalizationManager.ELanguageID.ARABIC:
			LanguageData =  LocalizationManager.singleton.GetFontData( eLanguageID );
			SetTexture( LanguageData.GetTexturePage( _ArabicPage ) );
			_TextMesh.font = LanguageData._Font;
			break;
		default:
			SetTexture( m_COFontTextureDefault );
			_TextMesh.font = m_COFontDefault;
			break;
		}
	}
	
	protected void SetTexture( Texture newTexture )
	{
		m_CORenderer.material.SetTexture( "_MainTex", newTexture );
	}
	
	protected virtual void UpdateText()
	{
		_TextMesh.text = LocalizationManager.singleton.GetText( _TextID );
		
		if ( _TextMesh.text.Length > 0 )
		{
				// While the object is inactive, the resize waits for OnEnable.
				if ( gameObject.active )
					UpdateCharacterSize();
				else
					m_bUpdateScale	= true;
		}
		else
		{
			// Empty text needs no fitting, so any pending resize is dropped.
			m_bUpdateScale			= false;
		}
	}
	
	public int GetPage( LocalizationManager.ELanguageID eLanguageID )
	{
		// Returns the page each language uses in UpdateFontAndMaterial. Others, including POLISH,
		// give 0.
		switch ( eLanguageID )
		{
		case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED:
			return _ChineseSimpliefiedPage;
		case LocalizationManager.ELanguageID.CHINESE_TRADITIONAL:
			return _ChineseTraditionalPage;
		case LocalizationManager.ELanguageID.JAPANESE:
			return _JapanesePage;
		case LocalizationManager.ELanguageID.KOREAN:
			return _KoreanPage;
		case LocalizationManager.ELanguageID.RUSSIAN:
			return _RussiamPage;
		case LocalizationManager.ELanguageID.ARABIC:
			return _ArabicPage;
		default:
			return 0;
		}
	}
	
	public void UpdateCharacterSize()
	{
		Vector3	size	= m_CORenderer.bounds.size;
		// Zero-width or zero-height bounds skip fitting. This avoids dividing by zero.
		if ( size.x > 0.0f && size.y > 0.0f )
		{
			// Takes the smaller of the two axis ratios, scales the current size by it, then
			// clamps. Example: max (2,2) with bounds (4,1) gives 0.5 against 2, so a characterSize
			// of 1 becomes 0.5.
			float fScaleFactor = _MaxSize.x / size.x;
			if ( fScaleFactor > ( _MaxSize.y / size.y ) )
			{
				fScaleFactor = _MaxSize.y / size.y;
			}
			
			_TextMesh.characterSize *= fScaleFactor;
			
			if ( _TextMesh.characterSize > _MaxCharacterSize )
			{
				_TextMesh.characterSize = _MaxCharacterSize;
			}
		}
		
		m_bUpdateScale = false;
	}
	
	void OnDrawGizmos()
	{
		if ( _TextMesh )
		{
			Vector3	vPos	= _TextMesh.transform.position;
			// Shifts the anchor point by half the bounds so the cubes center on the text.
			// MiddleCenter needs no shift.
			switch( _TextMesh.anchor )
			{
			case TextAnchor.LowerLeft:
				vPos.x += (_TextMesh.renderer.bounds.size.x / 2.0f);
				vPos.y += (_TextMesh.renderer.bounds.size.y / 2.0f);
				break;
			case TextAnchor.LowerCenter:
				vPos.y += (_TextMesh.renderer.bounds.size.y / 2.0f);
				break;
			case TextAnchor.LowerRight:
				vPos.x -= (_TextMesh.renderer.bounds.size.x / 2.0f);
				vPos.y += (_TextMesh.renderer.bounds.size.y / 2.0f);
				break;
			case TextAnchor.MiddleLeft:
				vPos.x += (_TextMesh.renderer.bounds.size.x / 2.0f);
				break;
			case TextAnchor.MiddleCenter:
				break;
			case TextAnchor.MiddleRight:
				vPos.x -= (_TextMesh.renderer.bounds.size.x / 2.0f);
				break;
			case TextAnchor.UpperLeft:
				vPos.x += (_TextMesh.renderer.bounds.size.x / 2.0f);
				vPos.y -= (_TextMesh.renderer.bounds.size.y / 2.0f);
				break;
			case TextAnchor.UpperCenter:
				vPos.y -= (_TextMesh.renderer.bounds.size.y / 2.0f);
				break;
			case TextAnchor.UpperRight:
				vPos.x -= (_TextMesh.renderer.bounds.size.x / 2.0f);
				vPos.y -= (_TextMesh.renderer.bounds.size.y / 2.0f);
				break;
			}
			
			Gizmos.color = Color.blue;
			
			// The blue box shows the actual text bounds, and the red box shows the allowed
			// _MaxSize.
			Gizmos.DrawWireCube(vPos, _TextMesh.renderer.bounds.size);
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(vPos, _MaxSize);
		}
	}
	
	[ContextMenu("Init")]
	public void Init()
	{
		_TextMesh				= GetComponent<TextMesh>();
	}

	[ContextMenu("InitBoundingBox")]
	public void InitBoundingBox()
	{
		// Records the current bounds and character size as the fitting limits.
		_MaxSize				= renderer.bounds.size;
		_MaxCharacterSize		= _TextMesh.characterSize;
	}
}
