using UnityEngine;
using System.Collections.Generic;

// A pool of copies of one prefab (birds, arrows, pumpkids). A free copy is an inactive one.
public class Kontener : MonoBehaviour {

	public GameObject Prefab;
	public int _NumItems = 5;		// copies made at the start
	public int _MaxItems = 20;		// GetItemCanBeNull makes no more than this

	private List<GameObject> m_vItems = new List<GameObject>();

	void Awake () {
		for(int i = 0; i < _NumItems; ++i) AddItem();
	}

	// the copies start active, as in a loaded scene: their own Start puts them away
	private GameObject AddItem () {
		GameObject coItem = Instantiate(Prefab) as GameObject;
		coItem.transform.parent = transform;
		coItem.SetActive(true);
		m_vItems.Add(coItem);
		return coItem;
	}

	/// <summary>
	/// Returns the first inactive copy. A copy becomes free again by being deactivated.
	/// </summary>
	private GameObject GetFreeItem () {
		for(int i = 0; i < m_vItems.Count; ++i) {
			if(!m_vItems[i].activeSelf) return m_vItems[i];
		}
		return null;
	}

	/// <summary>
	/// Never returns null: when every copy is busy it makes a new one, even beyond _MaxItems.
	/// </summary>
	public GameObject GetItem () {
		GameObject coItem = GetFreeItem();
		if(coItem == null) {
			coItem = Instantiate(Prefab) as GameObject;
			coItem.transform.parent = transform;
			m_vItems.Add(coItem);
		}
		return coItem;
	}

	public GameObject GetItemCanBeNull () {
		GameObject coItem = GetFreeItem();
		// Returns null once every copy is in use and the pool already holds _MaxItems.
		if(coItem == null && m_vItems.Count < _MaxItems) return GetItem();
		return coItem;
	}
}
