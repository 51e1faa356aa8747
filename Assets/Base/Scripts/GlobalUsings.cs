// The game's scripts call PlayerPrefsWrapper.SecurePrefs by its bare name.
global using SecurePrefs = TemplateValsanix.PlayerPrefsWrapper.SecurePrefs;
