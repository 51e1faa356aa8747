/*
 * On every language event, puts the current language's texture for _TextID on this renderer's
 * material.
 */
using UnityEngine;

[ RequireComponent( typeof( MeshRenderer ) )]
public class LocalizationTexture : MonoBehaviour
{
	public string							_TextID;
	

	Material								m_COMaterial;

	void Awake()
	{
		// Reading renderer.material gives this object its own material instance to change.
		m_COMaterial = renderer.material;
		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
	}

	void Start()
	{
		EvNewLanguageLoaded( LocalizationManager.singleton.SelectedLanguage );
	}
	
	void OnDestroy()
	{		
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
	}
	
	private void EvNewLanguageLoaded( LocalizationManager.ELanguageID eLanguageID )
	{
		UpdateText();
	}

	protected virtual void UpdateText()
	{
		Texture oldTexture = m_COMaterial.GetTexture( "_MainTex" );
		Texture newTexture = LocalizationManager.singleton.GetTextureText( _TextID );
		
		// The old asset is unloaded only when the texture actually changes. This includes the
		// texture the material started with.
		if ( oldTexture != newTexture )
		{
			m_COMaterial.SetTexture( "_MainTex", newTexture );
			Resources.UnloadAsset( oldTexture );
		}
	}
}
