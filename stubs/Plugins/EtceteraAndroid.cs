// Stand-in for the Etcetera Android plugin (EtceteraAndroid, EtceteraAndroidManager): native alerts and toasts.
// The alert on screen is kept (title, message, buttons) until a button is pressed through PressAlertButton,
// which raises alertButtonClickedEvent with the button's text, as the device does when the user taps it.
using System;

public static class EtceteraAndroid
{
	public static string alertTitle;
	public static string alertMessage;
	public static string[] alertButtons;			// null when no alert is shown
	public static string lastToast;

	public static void showAlert(string strTitle, string strMessage, string strPositiveButton)
	{
		ShowAlert(strTitle, strMessage, new string[] { strPositiveButton });
	}

	public static void showAlert(string strTitle, string strMessage, string strPositiveButton, string strNegativeButton)
	{
		ShowAlert(strTitle, strMessage, new string[] { strPositiveButton, strNegativeButton });
	}

	public static void showToast(string strText, bool bUseShortDuration)
	{
		lastToast = strText;
	}

	// Presses button nIndex (0 = the first) of the alert shown; false when there is no such button.
	public static bool PressAlertButton(int nIndex)
	{
		if (alertButtons == null || nIndex < 0 || nIndex >= alertButtons.Length)
			return false;
		string strButton = alertButtons[nIndex];
		alertTitle = alertMessage = null;
		alertButtons = null;
		EtceteraAndroidManager.AlertButtonClicked(strButton);
		return true;
	}

	static void ShowAlert(string strTitle, string strMessage, string[] tButtons)
	{
		alertTitle = strTitle;
		alertMessage = strMessage;
		alertButtons = tButtons;
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void AlertButtonClicked(string strButton)	{ alertButtonClickedEvent?.Invoke(strButton); }
}
