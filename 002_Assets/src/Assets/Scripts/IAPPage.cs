using System;
using UnityEngine;

// The buy-coins page: a tapped pack is bought through the store; a paid purchase adds its coins.
public class IAPPage : MenuPage {

	[Serializable]
	public class CoinsPack
	{
		public Collider	_Button;
		public string	_ProductID;
		public int		_Coins;
	}

	public CoinsPack[]	_Packs;

	public static event Action<int>	EventExtraCoins;

	void OnEnable ()
	{
		GoogleIABManager.purchaseSucceededEvent += EvPurchaseSucceeded;
	}

	void OnDisable ()
	{
		GoogleIABManager.purchaseSucceededEvent -= EvPurchaseSucceeded;
	}

	void OpenShop ()
	{
		_MenuRoot.SetActive(true);
		_MenuRoot.transform.localPosition = m_vOrgPos - Vector3.up * 30;
		m_vPosTarget = _MenuRoot.transform.localPosition;
		_Chains.SetActive(false);
		m_vChainsMaterialOffset = Vector2.zero;
		m_COBackChainMaterial.mainTextureOffset = m_vChainsMaterialOffset;
		Invoke("_Activate", 0.7f);
	}

	void _Activate ()
	{
		m_vPosTarget = m_vOrgPos;
		Invoke("ShowBottomChains", 0.9f);
	}

	void ShowBottomChains ()
	{
		m_bActivated = true;
		_Chains.SetActive(true);
	}

	void CloseShop ()
	{
		_Chains.SetActive(false);
		CancelInvoke("ShowBottomChains");
		m_vPosTarget = m_vOrgPos - Vector3.up * (30 + PercentDelta * 10);
		m_fSpeed = 0;
		Invoke("_CloseShop", 0.5f);
		m_bActivated = false;
	}

	void _CloseShop ()
	{
		_MenuRoot.SetActive(false);
	}

	protected override void EvMouseBtnUp ()
	{
		base.EvMouseBtnUp();

		if (m_fTotalDelta >= 0.1f)
			return;

		Ray ray = _GUICamera.ScreenPointToRay(Input.mousePosition);
		for (int i = 0; i < _Packs.Length; i++)
		{
			if (_Packs[i]._Button.Raycast(ray, out hit, 1000f))
			{
				GoogleIAB.purchaseProduct(_Packs[i]._ProductID);
				break;
			}
		}
	}

	void EvPurchaseSucceeded (string strProductID)
	{
		for (int i = 0; i < _Packs.Length; i++)
		{
			if (_Packs[i]._ProductID == strProductID)
			{
				SaveGame.Coins += _Packs[i]._Coins;
				SaveGame.BoughtCoins = true;
				if (EventExtraCoins != null)
					EventExtraCoins(_Packs[i]._Coins);
				break;
			}
		}
	}
}
