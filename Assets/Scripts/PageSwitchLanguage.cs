/*
 * Shows a set of language buttons that stay idle until Show runs. Show tints the button for the
 * current language as selected and turns on polling. After that, each left click is raycast
 * against the button colliders; the hit language is loaded and the highlight moves to it.
 */
using UnityEngine;

public class PageSwitchLanguage : MonoBehaviour {
	
	[System.Serializable]
	public class Button
	{
		public Collider		_Collider;
		public LocalizationManager.ELanguageID _LanguageID;
	}
	
	public Color		_Selected;
	public Color		_NotSelected;
	
	public Camera		_GUICamera;
	
	public Button[]		_Buttons;
	
	// Private stuff
	int	m_nSelectedLanguage;
	
	void Awake()
	{
		// Stays off until Show has colored the buttons and recorded the selected index.
		enabled = false;
	}
	
	void Update ()
	{
		if (Input.GetMouseButtonDown (0))
		{
			Ray ray = _GUICamera.ScreenPointToRay (Input.mousePosition);
			RaycastHit info;

			for(int i=0; i < _Buttons.Length; i++)
			{
				if(_Buttons[i]._Collider.Raycast (ray, out info, Mathf.Infinity))
				{
					// language selected
					LocalizationManager.singleton.LoadLanguage(_Buttons[i]._LanguageID);
					
					// The language is loaded again even when the current button is clicked; only
					// the tint swap is skipped.
					if(i!=m_nSelectedLanguage)
					{
						SetButtonColor(_Buttons[i]._Collider.gameObject, _Selected);
						SetButtonColor(_Buttons[m_nSelectedLanguage]._Collider.gameObject, _NotSelected);
						
						m_nSelectedLanguage = i;
						
					}
					
					break;
				}
			}
		}
	}
	
	public void Show()
	{
		for(int i=0; i < _Buttons.Length; i++)
		{
			if(_Buttons[i]._LanguageID != LocalizationManager.singleton.SelectedLanguage)
				SetButtonColor(_Buttons[i]._Collider.gameObject, _NotSelected);
			else
			{
				m_nSelectedLanguage = i;
				SetButtonColor(_Buttons[i]._Collider.gameObject, _Selected);
			}
		}
			
		enabled = true;
	}
	
	public void Hide()
	{
		enabled = false;
	}
	
	
	void SetButtonColor (GameObject goButton, Color vColor)
	{
		// Reading renderer.material gives this renderer its own material instance, so a tint
		// change does not spread to other objects that share the material.
		goButton.renderer.material.SetColor ("_TintColor", vColor);
	}
}
