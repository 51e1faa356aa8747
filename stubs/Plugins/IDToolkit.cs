// Stand-in for the maker's native device toolkit (IDToolkit): avatar files. loadAvatar would download the
// picture into getFilesDir(); nothing is downloaded here, so the asked-for avatars are only remembered and
// none is ever loaded.
using System.Collections.Generic;
using UnityEngine;

public class IDToolkit
{
	public static IDToolkit singleton = new IDToolkit();

	public List<string> requestedAvatars = new List<string>();

	public string getFilesDir()					{ return Application.persistentDataPath; }
	public void loadAvatar(string strUrl)		{ requestedAvatars.Add(strUrl); }
	public bool isAvatarLoaded(string strUrl)	{ return false; }
}
