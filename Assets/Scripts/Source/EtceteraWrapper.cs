// Shows a native alert through the Etcetera plugin (one or two buttons).
public static class EtceteraWrapper
{
	public static void ShowAlertWithTitleMessageAndButtons(string strTitle, string strMessage, string[] tButtons)
	{
		// Needs at least one button, since index 0 is always read. Only the first two buttons are
		// ever shown.
		if (tButtons.Length > 1)
			EtceteraAndroid.showAlert(strTitle, strMessage, tButtons[0], tButtons[1]);
		else
			EtceteraAndroid.showAlert(strTitle, strMessage, tButtons[0]);
	}
}
