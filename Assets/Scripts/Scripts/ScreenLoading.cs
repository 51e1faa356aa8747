/*
 * Shows a loading screen: Awake reads the target scene name from the PlayerPrefs key ScreenToLoad
 * and schedules an asynchronous load half a second later, while Update cycles the bird's animation
 * frames.
 */
using UnityEngine;

public class ScreenLoading : MonoBehaviour {
	public GameObject 		_AngryBird;
	public GUITexture		_GUITexture;

	public float 			_AngryBirdFrameTime = 0.5f;
	public int				_AngryBirdNumFrames = 2;
			
	float 					m_fBirdTimer = 0.0f;
	int						m_nAngryBirdFrame;

	string					m_strScreenToLoad;
	
	Material				m_COAngryBirdMaterial;

	// Use this for initialization
	void Awake () {

		m_strScreenToLoad = PlayerPrefs.GetString("ScreenToLoad", "Bird Game - Halloween" );

		m_COAngryBirdMaterial = _AngryBird.renderer.material;

		_GUITexture.pixelInset = new Rect(0.0f, 0.0f, Screen.width, Screen.width );
		Invoke("LoadScene", 0.5f );
	}
	
	void Update () {
		 
		m_fBirdTimer += Time.deltaTime;
		if ( m_fBirdTimer >= _AngryBirdFrameTime )
		{
			m_nAngryBirdFrame++;
			if ( m_nAngryBirdFrame>= _AngryBirdNumFrames )
			{
				m_nAngryBirdFrame = 0;
			}
			
			// Frames sit side by side in the texture; with 2 frames the offset alternates between
			// 0 and 0.5.
			m_COAngryBirdMaterial.SetTextureOffset("_MainTex", new Vector2(m_nAngryBirdFrame*( 1.0f/_AngryBirdNumFrames) ,0.0f ) );
			m_fBirdTimer = 0.0f;
		}
	}

	void LoadScene() {
		Application.LoadLevelAsync(m_strScreenToLoad);
	}
}
