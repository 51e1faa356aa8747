using UnityEngine;

// The out-of-arrows popup of the summary: its PopupAnim flies it in and out again
// when the round ended with no arrows left.
[RequireComponent(typeof(PopupAnim))]
public class OutOfArrows : MonoBehaviour {

	private PopupAnim	m_COPopupAnim;

	public bool IsVisible { get { return m_COPopupAnim.Visible; } }

	void Awake () {
		m_COPopupAnim = GetComponent<PopupAnim>();
	}

	/// <summary>
	/// Shows the popup only when the arrow count is zero or below; otherwise the call does nothing.
	/// </summary>
	public void Show()
	{
		if (TheGame.singleton.ArrowsNo <= 0)
			m_COPopupAnim.Show();
	}

	void Hide()
	{
		m_COPopupAnim.InstantHide();
	}
}
