/*
 * Generic MonoBehaviour singleton: the first instance to Awake becomes the static instance and
 * later ones destroy their GameObject; reading singleton with none set creates a GameObject
 * carrying T.
 */
using UnityEngine;

public class TSingleton<T> : MonoBehaviour
	where T : class
{
	private static T	ms_Singleton;

	public static T singleton
	{
		get
		{
			if (ms_Singleton == null)
			{
				GameObject coToAdd = new GameObject();
				coToAdd.AddComponent(typeof(T));
			}

			return ms_Singleton;
		}
	}

	protected virtual void Awake()
	{
		if (ms_Singleton == null)
		{ ms_Singleton = this as T; }
		else
		{ Destroy(gameObject); }
	}

	protected virtual void OnDestroy()
	{
		if ((object)ms_Singleton == (object)this)
		{ ms_Singleton = null; }
	}
}
