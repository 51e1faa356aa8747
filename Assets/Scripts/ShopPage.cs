/*
 * Scrolling shop menu page that shows the coin balance and turns short taps into a buy broadcast.
 * Opening builds the shop controls and drops the menu root 60 units. After 0.7 s the root returns
 * to its resting spot, and 0.9 s later the page is enabled and the chains appear. Closing hides
 * the chains, drops the root and destroys the controls after 0.5 s. The coin label refreshes after
 * each purchase and on EventEnterOverWeek.
 */
using System;
using UnityEngine;

public class ShopPage : MenuPage {
	
	#region Vars
		
	public TextMesh		Coins;
	private string		m_strOrgCoinsString;
	
	public static event Action	EventBtnBuyPressed;
	#endregion
	
	#region MonoBehaviour functions
	protected override void Start () 
	{
		m_vOrgPos = _MenuRoot.transform.localPosition;
		m_vPosTarget = m_vOrgPos;

		// The label's starting text serves as the format string for the coin count.
		m_strOrgCoinsString = Coins.text;
	}
	
	void OnEnable ()
	{
		ShopCtrl.EventItemBought +=	UpdateCoins;
		TheGame.EventEnterOverWeek += UpdateCoins;
	}

	void OnDisable ()
	{
		ShopCtrl.EventItemBought -=	UpdateCoins;
		TheGame.EventEnterOverWeek -= UpdateCoins;
	}

	#endregion
	
	#region MenuPage functions
	private void OpenShop ()
	{
		Shop.singleton.CreateCtrls ();
		
		m_COBackChainMaterial = Shop.singleton.COChainMaterial;
		
		_MaxY = Shop.singleton.ShopHeight ();
		// The scroll range runs from the resting y up to the shop height.
		m_fMaxDelta = _MaxY - m_vOrgPos.y;
		
		UpdateCoins (String.Empty, 0);
		_MenuRoot.transform.localPosition = m_vOrgPos - Vector3.up * 60;
		m_vPosTarget = _MenuRoot.transform.localPosition;
		
		Shop.singleton.TopChainsVisible = false;
		
		m_vChainsMaterialOffset = Vector2.zero;
		m_COBackChainMaterial.mainTextureOffset = m_vChainsMaterialOffset;
		
		Invoke ("_Activate", 0.7f);
	}
	
	private void _Activate ()
	{
		m_vPosTarget = m_vOrgPos;
		
		Invoke ("ShowBottomChains", 0.9f);
	}
	
	private void ShowBottomChains()
	{
		m_bActivated = true;
		Shop.singleton.TopChainsVisible = true;
	}
	
	private void CloseShop ()
	{
		m_vPosTarget = m_vOrgPos - Vector3.up * (30 + PercentDelta * 20);
		m_fSpeed = 0;
		
		// disable chains
		CancelInvoke ("ShowBottomChains");
		Shop.singleton.TopChainsVisible = false;
		
		Invoke ("_CloseShop", 0.5f);
		m_bActivated = false;
	}
	
	private void _CloseShop ()
	{
		Shop.singleton.DestroyCtrls ();
	}
	
	/// <summary>
	/// The signature matches ShopCtrl.EventItemBought; the arguments are unused.
	/// </summary>
	public void	UpdateCoins (string strItemName, int nCena)
	{
		Coins.text = string.Format (m_strOrgCoinsString, SaveGame.Coins);
	}
	
	public void	UpdateCoins ()
	{
		Coins.text = string.Format (m_strOrgCoinsString, SaveGame.Coins);
	}
	
	protected override void EvMouseBtnUp ()
	{
		m_bGrabbed = false;
		m_vPosTarget.y = Mathf.Clamp (m_vPosTarget.y, m_vOrgPos.y, _MaxY);
		
		// A release after almost no drag counts as a tap and is broadcast to all controls, each of
		// which checks its own button.
		if( (m_fTotalDelta < 0.1f) &&
		    (EventBtnBuyPressed != null))
		{
			EventBtnBuyPressed();
			m_fSpeed = 0;
		}
		
		
		if((m_vPosTarget.y <= m_vOrgPos.y) ||
		   (m_vPosTarget.y >= _MaxY))
		{
			// target is at a limit -> stop movement
			m_fSpeed = 0;
		}
	}
	#endregion
}
