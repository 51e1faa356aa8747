using UnityEngine;
using System;

// The bonus a kebab combo drops (PowerUpManager.EvCombo): it shows one power-up and falls;
// tapped it is caught, else it goes when its time is out or it leaves the screen.
public class ExtraBonus : MonoBehaviour
{
	public static event Action<ExtraBonus> EventExtraBonusCatched;

	public PowerUpManager.EPowerupType[] _Powerups;		// one of them, at random
	public GameObject[] _Icons;							// the icon of each of _Powerups
	public float _LifeTime = 4.0f;
	public float _FallSpeed = 3.0f;

	private PowerUpManager.EPowerupType m_eCurrentPowerup;
	private float m_fTimer = 0.0f;
	private Transform m_COTransform;

	public PowerUpManager.EPowerupType CurrentPowerup { get { return m_eCurrentPowerup; } }

	void Awake()
	{
		m_COTransform = transform;
		// The int Range excludes its maximum, so the index lies in 0..Length-1. _Icons must follow
		// _Powerups' order, and an empty _Powerups throws.
		int nIndex = UnityEngine.Random.Range(0, _Powerups.Length);
		m_eCurrentPowerup = _Powerups[nIndex];
		for (int i = 0; i < _Icons.Length; ++i)
			_Icons[i].SetActive(i == nIndex);

		TheGame.EventGameOver += EvGameOver;
	}

	void OnDestroy()
	{
		TheGame.EventGameOver -= EvGameOver;
	}

	void Update()
	{
		// Outside game mode the bonus neither falls, ages nor reacts to taps.
		if (!TheGame.singleton.m_bGameMode)
			return;

		RaycastHit hit;
		if (Input.GetMouseButtonDown(0) && collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10000.0f))
		{
			// The event is raised before Destroy, so listeners can read CurrentPowerup.
			if (EventExtraBonusCatched != null)
				EventExtraBonusCatched(this);
			Destroy(gameObject);
			return;
		}

		m_fTimer += Time.deltaTime;
		Vector3 vPos = m_COTransform.position;
		vPos.y -= _FallSpeed * Time.deltaTime;
		m_COTransform.position = vPos;

		// The bonus goes at the end of its life or once below the bottom edge of the view.
		if (m_fTimer >= _LifeTime || vPos.y < TheGame.singleton.RightBottomPos.y)
			Destroy(gameObject);
	}

	void EvGameOver()
	{
		Destroy(gameObject);
	}
}
