/*
 * Runs a friends-challenge dialog as a state machine stepped from Update. ShowDialog activates the
 * object and starts ENTERING, where a shared timer slides the window in along an animation curve
 * until it becomes ACTIVE. Cancel or Escape switches to HIDING, which runs the same timer back to
 * zero, raises EventWindowHided and deactivates the object. While ACTIVE, mouse drags inside the
 * friends area scroll the list and leave a decaying fling. The window callbacks share
 * m_vScrollPos, rects captured on Repaint and the two friend collections, and DrawFriends lays out
 * only the rows that can be seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogFriendsToChallenge : MonoBehaviour
{
	/// <summary>
	/// Per-device window rectangles for portrait and landscape; m_niOSDrawRectIndex picks one
	/// entry.
	/// </summary>
	[Serializable]
	public class iOSDrawRect
	{
		public iPhoneGeneration _Generation;
		public Rect _PortraitRect;
		public Rect _LandscapeRect;
	}

	/// <summary>
	/// One friend row: the player, their score, whether a challenge goes to them, and whether
	/// "Select Lower Scores" should pick them.
	/// </summary>
	public class FriendsData
	{
		public GameCenterPlayer _FriendData;
		public long _Score;
		public bool _SendChallenge;
		public bool _WithLowerScore;
		public FriendsData(GameCenterPlayer coPlayer)
		{
			_FriendData = coPlayer;
		}
	}

	public enum EEnterSide
	{
		FROM_TOP, FROM_BOTTOM, FROM_LEFT, FROM_RIGHT
	}

	/// <summary>
	/// The two UPDATING states behave the same in Update: they track orientation, animate the dots
	/// and allow Escape.
	/// </summary>
	private enum EState
	{
		HIDE, ENTERING, UPDATING_FRIENDS, UPDATING_SCORES, ACTIVE, HIDING
	}

	#region EVENTS

	public static event Action<List<GameCenterPlayer>> EventFriendsLoaded;
	public static event Action EventWindowHided;
	public static event Action EventChallengeSubmited;

	#endregion

	private const int m_nWindowId = 9999;
	public iOSDrawRect[] _iOSDrawRect;
	public GUISkin _DialogSkin;
	public AnimationCurve _EnteringAnim;
	public GUISkin _Skin3GS;

	public EEnterSide _EnterSide;

	/// <summary>
	/// Passed as the t of Mathf.Lerp toward zero each frame, so the fling keeps 1 - 0.96 = 4% of
	/// its speed per frame: 10 px, then 0.4, then 0.016. Values closer to 1 stop the fling sooner.
	/// </summary>
	public float _ScrollFriction = 0.96f;
	public bool _DownloadPictures = true;

	public int _NumDots = 4;
	public float _TimeSwitchDots = 1f;
	public float _TimeEntering = 0.5f;

	public string _WindowTitle = "Challenge Your Zombie Friends!\nYour Best Score: ";

	/// <summary>
	/// Index into _iOSDrawRect; -1 makes every rect computation use the full screen instead.
	/// </summary>
	private int m_niOSDrawRectIndex = -1;

	public bool Visible
	{
		get
		{
			return m_eState != EState.HIDE;
		}
	}

	private bool m_bDragEnabled;
	private EState m_eState;
	/// <summary>
	/// Orientation the window rect was last built for; UpdateWindowRect rebuilds the rect only when
	/// Screen.orientation differs.
	/// </summary>
	private ScreenOrientation m_eScreenOrientation;
	private string m_strLeaderboadrID = "";
	private int m_nNumDots;
	/// <summary>
	/// Fling speed in pixels per frame, taken from the last drag step on release.
	/// </summary>
	private float m_fDeltaScroll;
	private float m_fTimerUpdate;
	/// <summary>
	/// Shared by entering and hiding: it counts up to _TimeEntering while entering and down to 0
	/// while hiding, so cancelling mid-entry slides back out from the current point.
	/// </summary>
	private float m_fTimerEntering;
	private Vector3 m_vScrollPos = Vector3.zero;
	private Vector3 m_vLastMousePos = Vector3.zero;

	private Rect m_vWindowRect;
	private Rect m_recBeforeFriends;
	/// <summary>
	/// GUI-space rect of the friends box, captured on Repaint and hit-tested against the flipped
	/// mouse position to start drags.
	/// </summary>
	private Rect m_recDrawFriends = new Rect();

	/// <summary>
	/// Visible row range, computed only during the Layout event so Layout and Repaint draw the same
	/// controls.
	/// </summary>
	private int m_nNumRowsToDraw;
	private int m_nDrawRowStartIndex;
	private int m_nDrawRowEndIndex;

	/// <summary>
	/// Toggles in drawn rows write to m_vSortedFriendsList entries, while the select buttons and
	/// EvSendChallenge read this dictionary. Both must therefore hold the same FriendsData
	/// instances, and the sorted list needs at least as many entries as the dictionary count that
	/// DrawFriends uses.
	/// </summary>
	private Dictionary<string, FriendsData> m_vFriendsList = new Dictionary<string, FriendsData>();
	private List<FriendsData> m_vSortedFriendsList = new List<FriendsData>();

	/// <summary>
	/// The handler is attached in Awake and detached in OnDestroy, so it works while the object is
	/// inactive and the static event drops the destroyed component.
	/// </summary>
	void Awake()
	{
		GameMenu.EventBtnSubmitChallengePressed += GameMenuBtnSubmitChallengePressed;
	}

	void OnDestroy()
	{
		GameMenu.EventBtnSubmitChallengePressed -= GameMenuBtnSubmitChallengePressed;
	}

	/// <summary>
	/// Starts hidden and deactivated; Update stops running until ShowDialog reactivates the object.
	/// </summary>
	private void Start()
	{
		m_vWindowRect = new Rect(0, 0, Screen.width, Screen.height);
		m_eState = EState.HIDE;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		switch (m_eState)
		{
			case EState.HIDE:
				gameObject.SetActive(false);
				break;
			case EState.ENTERING:
				UpdateEntering();
				break;
			case EState.UPDATING_FRIENDS:
				UpdateWindowRect();
				UpdateUpdating();
				break;
			case EState.UPDATING_SCORES:
				UpdateWindowRect();
				UpdateUpdating();
				break;
			case EState.ACTIVE:
				UpdateWindowRect();
				UpdateActive();
				break;
			case EState.HIDING:
				UpdateHiding();
				break;
		}
	}

	/// <summary>
	/// With _NumDots 4 and _TimeSwitchDots 1, the count goes 0 (set by ShowDialog), then 1, 2, 3,
	/// 4, 1, one step per second.
	/// </summary>
	private void UpdateUpdating()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) EvBtnCancelPressed();
		m_fTimerUpdate += Time.deltaTime;
		if (m_fTimerUpdate >= _TimeSwitchDots)
		{
			m_fTimerUpdate = 0f;
			m_nNumDots++;
			if (m_nNumDots > _NumDots) m_nNumDots = 1;
		}
	}

	private void UpdateEntering()
	{
		if (m_niOSDrawRectIndex != -1)
		{
			if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeLeft)
			{
				m_vWindowRect = _iOSDrawRect[m_niOSDrawRectIndex]._LandscapeRect;
			}
			else
			{
				m_vWindowRect = _iOSDrawRect[m_niOSDrawRectIndex]._LandscapeRect;
			}
		}
		else
		{
			m_vWindowRect = new Rect(0, 0, Screen.width, Screen.height);
		}
		m_eScreenOrientation = Screen.orientation;

		// The timer is clamped, and the state switches to ACTIVE on the frame it is reached. The
		// switch below still places the window at its final position on that frame.
		m_fTimerEntering += Time.deltaTime;
		if (m_fTimerEntering >= _TimeEntering)
		{
			m_fTimerEntering = _TimeEntering;
			EvWindowEndEntering();
		}
		switch (_EnterSide)
		{
			case EEnterSide.FROM_LEFT:
				// Example: width 400, target x 0, curve value 0.5 gives x = Lerp(-400, 0, 0.5) =
				// -200.
				m_vWindowRect.x = Mathf.Lerp(-m_vWindowRect.width, m_vWindowRect.x, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
			case EEnterSide.FROM_RIGHT:
				m_vWindowRect.x = Mathf.Lerp(Screen.width, m_vWindowRect.x, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
			case EEnterSide.FROM_TOP:
				m_vWindowRect.y = Mathf.Lerp(-m_vWindowRect.height, m_vWindowRect.y, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
			case EEnterSide.FROM_BOTTOM:
				m_vWindowRect.y = Mathf.Lerp(Screen.height, m_vWindowRect.x, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
		}
	}

	/// <summary>
	/// Mirrors UpdateEntering with the timer counting down. The curve ratio falls toward 0, so the
	/// window slides back to the side it entered from, and at 0 EvWindowEndHiding ends the dialog.
	/// </summary>
	private void UpdateHiding()
	{
		if (m_niOSDrawRectIndex != -1)
		{
			if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				m_vWindowRect = _iOSDrawRect[m_niOSDrawRectIndex]._LandscapeRect;
			}
			else
			{
				m_vWindowRect = _iOSDrawRect[m_niOSDrawRectIndex]._PortraitRect;
			}
		}
		else
		{
			m_vWindowRect = new Rect(0, 0, Screen.width, Screen.height);
		}
		m_eScreenOrientation = Screen.orientation;

		m_fTimerEntering -= Time.deltaTime;
		if (m_fTimerEntering <= 0)
		{
			m_fTimerEntering = 0f;
			EvWindowEndHiding();
		}

		switch (_EnterSide)
		{
			case EEnterSide.FROM_LEFT:
				m_vWindowRect.x = Mathf.Lerp(-m_vWindowRect.width, m_vWindowRect.x, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
			case EEnterSide.FROM_RIGHT:
				m_vWindowRect.x = Mathf.Lerp(Screen.width, m_vWindowRect.x, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
			case EEnterSide.FROM_TOP:
				m_vWindowRect.y = Mathf.Lerp(-m_vWindowRect.height, m_vWindowRect.y, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
			case EEnterSide.FROM_BOTTOM:
				m_vWindowRect.y = Mathf.Lerp(Screen.height, m_vWindowRect.x, _EnteringAnim.Evaluate(m_fTimerEntering / _TimeEntering));
				break;
		}
	}

	private void UpdateActive()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) EvBtnCancelPressed();

		#region DRAG_LOGIC

		// Input.mousePosition has its origin at the bottom-left and GUI rects have theirs at the
		// top-left, so y is flipped before the test.
		if (Input.GetMouseButtonDown(0) && m_recDrawFriends.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			m_vLastMousePos = Input.mousePosition;
			m_bDragEnabled = true;
		}
		else if (m_bDragEnabled && Input.GetMouseButton(0))
		{
			// Mouse y grows upward, so dragging up raises the scroll offset.
			m_vScrollPos.y += (Input.mousePosition - m_vLastMousePos).y;
			m_vLastMousePos = Input.mousePosition;
		}
		else if (m_bDragEnabled && Input.GetMouseButtonUp(0))
		{
			m_fDeltaScroll = (Input.mousePosition - m_vLastMousePos).y;
			m_bDragEnabled = false;
		}
		else if (m_fDeltaScroll != 0f)
		{
			m_fDeltaScroll = Mathf.Lerp(m_fDeltaScroll, 0f, _ScrollFriction);
			m_vScrollPos.y += m_fDeltaScroll;
		}

		#endregion

	}

	private void OnGUI()
	{
	}

	/// <summary>
	/// GUI.enabled stays false until just before Cancel, so Cancel is the only control that can
	/// respond while loading.
	/// </summary>
	private void OnGUIUpdating(int nWindowId)
	{
		GUI.enabled = false;

		GUILayout.Label(_WindowTitle + SaveGame.HighScore);

		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Select All", GUILayout.Height(64)))
		{
		}
		if (GUILayout.Button("Select None", GUILayout.Height(64)))
		{
		}
		if (GUILayout.Button("Select Lower Scores", GUILayout.Height(64)))
		{
		}
		GUILayout.EndHorizontal();

		m_vScrollPos = GUILayout.BeginScrollView(m_vScrollPos);
		GUILayout.BeginVertical("Box");
		DrawUpdating();
		GUILayout.EndVertical();
		GUILayout.EndScrollView();

		GUILayout.BeginHorizontal(string.Empty);
		GUILayout.Button("Send Challenge", GUILayout.Height(64));
		GUI.enabled = true;
		if (GUILayout.Button("Cancel", GUILayout.Height(64)))
		{
			EvBtnCancelPressed();
		}
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}

	/// <summary>
	/// Draws "Updating" and m_nNumDots dots, for example 3 gives "...", centred by the flexible
	/// spaces.
	/// </summary>
	private void DrawUpdating()
	{
		if (m_eState == EState.UPDATING_FRIENDS || m_eState == EState.UPDATING_SCORES)
		{
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();

			GUILayout.Label("Updating");
			string strDots = string.Empty;
			for (int i = 0; i < m_nNumDots; i++) strDots += ".";
			GUILayout.Label(strDots);

			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}
		else
		{
			GUILayout.FlexibleSpace();
		}
	}

	private void OnGUIActive(int nWindowId)
	{
		GUILayout.Label(_WindowTitle + SaveGame.HighScore);

		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Select All", GUILayout.Height(64)))
		{
			EvBtnAllPressed();
		}
		if (GUILayout.Button("Select None", GUILayout.Height(64)))
		{
			EvBtnNonePressed();
		}
		if (GUILayout.Button("Select Lower Scores", GUILayout.Height(64)))
		{
			EvBtnLowerScorePressed();
		}
		// GetLastRect gives a real rect only during Repaint. This one is the last select button,
		// whose y DrawFriends uses to estimate the visible list height.
		if (Event.current.type == EventType.Repaint)
		{
			m_recBeforeFriends = GUILayoutUtility.GetLastRect();
		}

		GUILayout.EndHorizontal();

		m_vScrollPos = GUILayout.BeginScrollView(m_vScrollPos);
		DrawFriends();
		if (Event.current.type == EventType.Repaint)
		{
			m_recDrawFriends = GUILayoutUtility.GetLastRect();
		}
		GUILayout.EndScrollView();

		GUILayout.BeginHorizontal(string.Empty);
		// When nothing can be sent, a disabled copy of the button keeps the layout the same.
		if (m_vFriendsList.Count > 0 && IsAnySelected())
		{
			if (GUILayout.Button("Send Challenge", GUILayout.Height(64)))
			{
				// The dialog closes only after a successful send.
				if (EvSendChallenge())
				{
					ShowInfoChallengeSubmited();
					EvBtnCancelPressed();
				}
			}
		}
		else
		{
			GUI.enabled = false;
			GUILayout.Button("Send Challenge", GUILayout.Height(64));
			GUI.enabled = true;
		}
		if (GUILayout.Button("Cancel", GUILayout.Height(64)))
		{
			EvBtnCancelPressed();
		}
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}

	public int GetNumSelectedFriends()
	{
		int nNumSelected = 0;
		for (int i = 0; i < m_vSortedFriendsList.Count; i++)
		{
			if (m_vSortedFriendsList[i]._SendChallenge) nNumSelected++;
		}

		return nNumSelected;
	}

	public bool IsAnySelected()
	{
		for (int i = 0; i < m_vSortedFriendsList.Count; i++)
		{
			if (m_vSortedFriendsList[i]._SendChallenge) return true;
		}

		return false;
	}

	/// <summary>
	/// Lays out the same controls as the active window, all disabled, so the window looks unchanged
	/// while it slides out.
	/// </summary>
	private void OnGUIHiding(int nWindowId)
	{
		GUI.enabled = false;

		GUILayout.Label(_WindowTitle + SaveGame.HighScore);

		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Select All", GUILayout.Height(64)))
		{
		}
		if (GUILayout.Button("Select None", GUILayout.Height(64)))
		{
		}
		if (GUILayout.Button("Select Lower Scores", GUILayout.Height(64)))
		{
		}
		if (Event.current.type == EventType.Repaint) m_recBeforeFriends = GUILayoutUtility.GetLastRect();

		GUILayout.EndHorizontal();

		m_vScrollPos = GUILayout.BeginScrollView(m_vScrollPos);
		DrawFriends();
		GUILayout.EndScrollView();

		GUILayout.BeginHorizontal(string.Empty);
		GUILayout.Button("Send Challenge", GUILayout.Height(64));
		if (GUILayout.Button("Cancel", GUILayout.Height(64)))
		{
			EvBtnCancelPressed();
		}
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
		GUI.enabled = true;
	}

	/// <summary>
	/// Landscape, LandscapeLeft and LandscapeRight count as landscape; any other orientation uses
	/// the portrait rect.
	/// </summary>
	private void UpdateWindowRect()
	{
		if (m_eScreenOrientation != Screen.orientation)
		{
			if (m_niOSDrawRectIndex != -1)
			{
				if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
				{
					m_vWindowRect = _iOSDrawRect[m_niOSDrawRectIndex]._LandscapeRect;
				}
				else
				{
					m_vWindowRect = _iOSDrawRect[m_niOSDrawRectIndex]._PortraitRect;
				}
			}
			else
			{
				m_vWindowRect = new Rect(0, 0, Screen.width, Screen.height);
			}
			m_eScreenOrientation = Screen.orientation;
		}
	}

	private void EvBtnAllPressed()
	{
		foreach (KeyValuePair<string, FriendsData> item in m_vFriendsList)
		{
			item.Value._SendChallenge = true;
		}
	}

	private void EvBtnNonePressed()
	{
		foreach (KeyValuePair<string, FriendsData> item in m_vFriendsList)
		{
			item.Value._SendChallenge = false;
		}
	}

	private void EvBtnLowerScorePressed()
	{
		foreach (KeyValuePair<string, FriendsData> item in m_vFriendsList)
		{
			// Replaces the whole selection, so friends without _WithLowerScore are deselected.
			item.Value._SendChallenge = item.Value._WithLowerScore;
		}
	}

	/// <summary>
	/// Repeated calls while hiding or hidden do nothing, so the slide-out is not restarted.
	/// </summary>
	private void EvBtnCancelPressed()
	{
		if (m_eState != EState.HIDING && m_eState != EState.HIDE)
		{
			m_eState = EState.HIDING;
		}
	}

	/// <summary>
	/// Draws a virtualized list. The box is sized for every row so the scroll view has the full
	/// extent, and a leading Space stands in for the skipped rows.
	/// </summary>
	private void DrawFriends()
	{
		int nNumFriendsToDraw = m_vFriendsList.Count;
		float fFriendHeight = GUI.skin.toggle.fixedHeight;
		#region COMPUTE_DRAWABLE_FRIENDS
		GUILayout.BeginVertical("Box", GUILayout.Height(fFriendHeight * nNumFriendsToDraw));

		if (Event.current.type == EventType.Layout)
		{
			// Adds two rows of margin. Example: window height 800, list top 100, row height 50, 30
			// friends gives 700/50 + 2 = 16 rows. A scroll of 300 gives 6 - 2 = 4 as the first
			// row, so rows 4 to 19 are drawn after a 200 px space. With no friends, the range is
			// empty and the flexible space fills the box.
			m_nNumRowsToDraw = Mathf.Clamp((int)((m_vWindowRect.height - (m_recBeforeFriends.y)) / fFriendHeight) + 2, 0, nNumFriendsToDraw);
			m_nDrawRowStartIndex = Mathf.Clamp((int)(m_vScrollPos.y / fFriendHeight) - 2, 0, nNumFriendsToDraw - m_nNumRowsToDraw);
			m_nDrawRowEndIndex = Mathf.Clamp(m_nDrawRowStartIndex + m_nNumRowsToDraw, 0, nNumFriendsToDraw);
		}

		GUILayout.Space(fFriendHeight * m_nDrawRowStartIndex);
		#endregion

		for (int i = m_nDrawRowStartIndex; i < m_nDrawRowEndIndex; i++)
		{
			GUILayout.BeginHorizontal(string.Empty);
			m_vSortedFriendsList[i]._SendChallenge = GUILayout.Toggle(m_vSortedFriendsList[i]._SendChallenge, m_vSortedFriendsList[i]._FriendData.displayName + ": " + m_vSortedFriendsList[i]._Score);
			GUILayout.EndHorizontal();
		}


		if (nNumFriendsToDraw == 0)
		{
			GUILayout.FlexibleSpace();
		}

		GUILayout.EndVertical();
	}

	/// <summary>
	/// Resets timers and dots, so calling it while visible restarts the entry. Calling
	/// UpdateEntering at once places the window at its off-screen start before the first frame.
	/// </summary>
	public void ShowDialog(string strLeaderboardID)
	{
		m_fTimerUpdate = 0f;
		m_nNumDots = 0;
		m_fTimerEntering = 0f;

		gameObject.SetActive(true);
		m_strLeaderboadrID = strLeaderboardID;
		m_eState = EState.ENTERING;
		UpdateEntering();
	}

	private void EvWindowEndEntering()
	{
		UpdateWindowRect();
		m_eState = EState.ACTIVE;
	}

	/// <summary>
	/// The state changes before the event fires, so handlers already see Visible as false.
	/// </summary>
	private void EvWindowEndHiding()
	{
		m_eState = EState.HIDE;
		if (EventWindowHided != null)
		{
			EventWindowHided();
		}
		gameObject.SetActive(false);
	}

	private void GameMenuBtnSubmitChallengePressed()
	{
		ShowDialog("Zombirds.Leaderboard.Scores");
	}

	/// <summary>
	/// Returns true and raises EventChallengeSubmited only when the network is reachable and at
	/// least one friend is flagged; otherwise the dialog stays open.
	/// </summary>
	private bool EvSendChallenge()
	{
		Debug.Log("EvSendChallenge !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		if (CanSubmitData(true, 0f))
		{
			List<string> vFriends = new List<string>();
			foreach (KeyValuePair<string, FriendsData> item in m_vFriendsList)
			{
				if (item.Value._SendChallenge) vFriends.Add(item.Value._FriendData.playerId);
			}

			if (vFriends.Count > 0)
			{
				if (EventChallengeSubmited != null)
				{
					EventChallengeSubmited();
				}
				return true;
			}
		}

		return false;
	}

	private void ShowInfoChallengeSubmited()
	{
	}

	/// <summary>
	/// Sorts by descending score: 100 against 50 returns -1, so 100 comes first, and equal scores
	/// return 0.
	/// </summary>
	private int SortFriends(FriendsData cFr1, FriendsData cFr2)
	{
		if (cFr1._Score < cFr2._Score) return 1;
		if (cFr1._Score > cFr2._Score) return -1;
		return 0;
	}

	/// <summary>
	/// Returns false only when Application.internetReachability reports NotReachable.
	/// </summary>
	public bool CanSubmitData(bool bShowAlert, float fAlertDelaySeconds)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			if (bShowAlert)
			{
			}
			return false;
		}
		return true;
	}

	private IEnumerator ShowDelayedAlert(float fDelaySeconds, string strText)
	{
		yield return null;
	}
}
