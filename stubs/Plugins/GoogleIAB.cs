// Stand-in for the Google Play in-app billing plugin (GoogleIAB, GoogleIABManager) that IAPPage calls.
// Every purchase answers "not paid" (purchaseFailedEvent) unless a test has called AnswerNextPurchasePaid
// first; only tests may call it (nothing in the game, the host or the scenes does).
using System;

public static class GoogleIAB
{
	static bool m_bNextPurchasePaid;

	// For tests only: the next purchase is paid.
	public static void AnswerNextPurchasePaid()	{ m_bNextPurchasePaid = true; }

	public static void purchaseProduct(string strProductId)
	{
		bool bPaid = m_bNextPurchasePaid;
		m_bNextPurchasePaid = false;
		if (bPaid)
			GoogleIABManager.PurchaseSucceeded(strProductId);
		else
			GoogleIABManager.PurchaseFailed("purchase cancelled: " + strProductId);
	}
}

public static class GoogleIABManager
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void PurchaseSucceeded(string strProductId)	{ purchaseSucceededEvent?.Invoke(strProductId); }
	internal static void PurchaseFailed(string strError)			{ purchaseFailedEvent?.Invoke(strError); }
}
