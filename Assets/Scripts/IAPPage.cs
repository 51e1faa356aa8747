using System;
using UnityEngine;

// The buy-coins page (opens and closes as the credits page does): a tapped pack is bought through the store; a paid purchase adds its coins.
public class IAPPage : CreditsPage {

	[Serializable]
	public class CoinsPack
	{
		public Collider	_Button;
		public string	_ProductID;
		public int		_Coins;
	}

	public CoinsPack[]	_Packs;

	public static event Action<int>	EventExtraCoins;

	/// <summary>
	/// Subscribed only while enabled, so this page credits coins only for purchases that complete
	/// while it is active.
	/// </summary>
	void OnEnable ()
	{
		GoogleIABManager.purchaseSucceededEvent += EvPurchaseSucceeded;
	}

	void OnDisable ()
	{
		GoogleIABManager.purchaseSucceededEvent -= EvPurchaseSucceeded;
	}

	protected override void EvMouseBtnUp ()
	{
		base.EvMouseBtnUp();

		// A release after a drag of 0.1 or more is treated as a scroll, not a tap, so nothing is
		// bought.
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

	/// <summary>
	/// Only the first pack whose product ID matches is credited; an unknown ID adds no coins and
	/// raises no event.
	/// </summary>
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
