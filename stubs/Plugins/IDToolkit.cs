// Stand-in for the maker's native device toolkit (IDToolkit): avatar files. loadAvatar would download the
// picture into getFilesDir(); nothing is downloaded here, so none is ever loaded.
using UnityEngine;

public class IDToolkit
{
	public static IDToolkit singleton = new IDToolkit();

	public string getFilesDir()					{ return Application.persistentDataPath; }
	public void loadAvatar(string strUrl)		{ }
	public bool isAvatarLoaded(string strUrl)	{ return false; }
}
