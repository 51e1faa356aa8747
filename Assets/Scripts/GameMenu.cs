/*
 * Routes input and game events to the menu screens. Awake subscribes to static events of Button,
 * TheGame, Tutorial and Arrow, and OnDestroy removes the same handlers. EvBtnPressed maps each
 * button ID to a hide, raise and show sequence, while the game's events end rounds, update coins
 * and bring up the main menu. m_goMenu records the last menu shown through ShowMenu, so the shop,
 * IAP, credits, statistics and language pages each return to whichever of main menu or summary
 * opened them. Showing and hiding never toggle objects directly; they broadcast messages that each
 * part handles itself.
 */
using UnityEngine;

// The menus: turns Button presses into the GameMenu events, shows and hides the groups of buttons
// and menu parts (by the "Show"/"Hide" messages Button, MenuAnim, SummaryMenu and PageSwitchLanguage take),
// opens and closes the pages (by their "OpenShop"/"CloseShop" messages) and keeps the HUD texts.
public class GameMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Bowman reads GuiCamera and IsTutorialVisible through it, so it must exist
    /// before aiming starts.
    /// </summary>
    public static GameMenu singleton;

    /// <summary>
    /// Raised only through Raise, so a press with no handler attached does nothing beyond the menu
    /// change.
    /// </summary>
    public static event System.Action EventBtnPlayPressed;
    public static event System.Action EventBtnPausePressed;
    public static event System.Action EventBtnResumePressed;
    public static event System.Action EventBtnNewGamePressed;
    public static event System.Action EventBtnMainMenuPressed;
    public static event System.Action EventBtnExitSummaryPressed;
    public static event System.Action EventBtnExitObjectivePressed;
    public static event System.Action EventBtnHelpPressed;
    public static event System.Action EventBtnSwitchSoundPressed;
    public static event System.Action EventBtnSubmitChallengePressed;

    /// <summary>
    /// Bowman.CanAim casts its pointer ray from this camera to find visible Button colliders under
    /// a press.
    /// </summary>
    public Camera GuiCamera;

    public GameObject _MainMenu;
    public GameObject _GameHud;
    public GameObject _PauseMenu;
    public GameObject _ObjectiveDone;
    public SummaryMenu _Summary;
    public PageSwitchLanguage _PageSwitchLanguage;

    public MenuPage _ShopPage;
    public MenuPage _IAPPage;
    public MenuPage _CreditsPage;
    public MenuPage _StatisticsPage;

    public TextMesh _TextScore;
    public TextMesh _TextArrows;
    public TextMesh _TextCoins;
    public TextMesh _TextBirdsInARow;
    public GameObject _CounterBirds;
    public TextMesh _TextObjectiveDone;

    public string _WebPageURL = "http://www.example.com/zombirds";
    public string _FaceBookURL = "http://www.facebook.com/zombirds";
    public string _MoreGamesURL = "http://www.example.com/games";
    /// <summary>
    /// A LocalizationManager key. The text it returns is used as a string.Format pattern whose one
    /// argument is SaveGame.HighScore.
    /// </summary>
    public string _TwitterTextID = "STZ_M_030";

    /// <summary>
    /// Only SetVisibleTutorial changes it. While it is true, Bowman neither starts an aim nor keeps
    /// one going.
    /// </summary>
    bool m_bTutorialVisible = false;
    GameObject m_goMenu;            // main menu or summary: left for a page, back after it

    public bool IsTutorialVisible
    {
        get
        {
            return m_bTutorialVisible;
        }
    }

    /// <summary>
    /// Write-only: it just puts the number into _TextBirdsInARow. Whether that counter is visible
    /// is set separately through SetVisibleCounterBirds.
    /// </summary>
    public int NumBirdsInARow
    {
        set
        {
            _TextBirdsInARow.text = value.ToString();
        }
    }

    /// <summary>
    /// Each subscription here is undone in OnDestroy. The events are static, so a handler left
    /// attached would keep calling into a destroyed menu.
    /// </summary>
    void Awake()
    {
        singleton = this;
        Button.EventBtnPressed += EvBtnPressed;
        TheGame.EventGameOver += EvGameOver;
        TheGame.EventObjectiveAchieved += EvObjectiveAchieved;
        TheGame.EventUpdateNumCoins += EvUpdateNumCoins;
        TheGame.EventCameraReachedLeft += EvCameraReachedLeft;
        TheGame.EventCameraReachedRight += EvCameraReachedRight;
        Tutorial.EventTutorialClosed += EvTutorialClosed;
        Arrow.EventArrowHitNothing += EvArrowHitNothing;
    }

    void OnDestroy()
    {
        Button.EventBtnPressed -= EvBtnPressed;
        TheGame.EventGameOver -= EvGameOver;
        TheGame.EventObjectiveAchieved -= EvObjectiveAchieved;
        TheGame.EventUpdateNumCoins -= EvUpdateNumCoins;
        TheGame.EventCameraReachedLeft -= EvCameraReachedLeft;
        TheGame.EventCameraReachedRight -= EvCameraReachedRight;
        Tutorial.EventTutorialClosed -= EvTutorialClosed;
        Arrow.EventArrowHitNothing -= EvArrowHitNothing;
    }

    /// <summary>
    /// Calling EvCameraReachedRight shows the main menu through ShowMenu, so m_goMenu is set before
    /// any page or language button can use it.
    /// </summary>
    void Start()
    {
        SetVisibleCounterBirds(false);
        EvCameraReachedRight();
    }

    /// <summary>
    /// Only shows the HUD when asked and never hides it; the flag is stored either way.
    /// </summary>
    public void SetVisibleTutorial(bool bShowGameHud, bool bVisible)
    {
        m_bTutorialVisible = bVisible;
        if (bShowGameHud)
            ShowGroup(_GameHud);
    }

    public void SetVisibleCounterBirds(bool bVisible)
    {
        _CounterBirds.SetActive(bVisible);
    }

    public void SetTextNumArrows(int nArrows)
    {
        _TextArrows.text = nArrows.ToString();
    }

    public void UpdateScore(int nScore)
    {
        _TextScore.text = nScore.ToString();
    }

    /// <summary>
    /// IDs without a case are ignored. Where a group is hidden, that happens before the event is
    /// raised. In NewGame the HUD is shown only after StartRound has reset the score.
    /// </summary>
    void EvBtnPressed(Button.EButtonID eID)
    {
        switch (eID)
        {
            case Button.EButtonID.Play:
                HideGroup(_MainMenu);
                Raise(EventBtnPlayPressed);
                StartRound();
                break;
            case Button.EButtonID.NewGame:
                // NewGame can come from the pause menu or the summary; PauseMode chooses which of
                // the two to hide.
                HideGroup(TheGame.singleton.PauseMode ? _PauseMenu : _Summary.gameObject);
                Raise(EventBtnNewGamePressed);
                StartRound();
                ShowGroup(_GameHud);
                break;
            case Button.EButtonID.Pause:
                HideGroup(_GameHud);
                Raise(EventBtnPausePressed);
                ShowGroup(_PauseMenu);
                break;
            case Button.EButtonID.Resume:
                HideGroup(_PauseMenu);
                ShowGroup(_GameHud);
                Raise(EventBtnResumePressed);
                break;
            case Button.EButtonID.MainMenu:
                HideGroup(_PauseMenu);
                Raise(EventBtnMainMenuPressed);
                break;
            case Button.EButtonID.PAUSE_MENU_HELP:
                HideGroup(_PauseMenu);
                Raise(EventBtnHelpPressed);
                // The pause menu stays hidden while the help shows. EvTutorialClosed shows it
                // again when a HELP tutorial closes.
                Tutorial.singleton.ShowTutorial(Tutorial.EType.HELP);
                break;
            case Button.EButtonID.ExitObjectivesDone:
                HideGroup(_ObjectiveDone);
                Raise(EventBtnExitObjectivePressed);
                // Goes through ShowMenu so the summary becomes m_goMenu, the menu that pages
                // return to.
                ShowMenu(_Summary.gameObject);
                break;
            case Button.EButtonID.ExitSummary:
                HideGroup(_Summary.gameObject);
                TheGame.singleton.isObjectivesdDone();
                Raise(EventBtnExitSummaryPressed);
                break;
            case Button.EButtonID.SWITCH_SOUND:
                Raise(EventBtnSwitchSoundPressed);
                break;
            case Button.EButtonID.Score:
                TGameCenterWrapper.singleton.ShowLeaderboard();
                break;
            case Button.EButtonID.GOOGLE_PLUS:
                TGameCenterWrapper.LoginToGameCenter();
                break;
            case Button.EButtonID.Twitter:
            case Button.EButtonID.Twitter_Summary:
                if (SecurePrefs.GetInt("TwitterHiscore", -1) < SaveGame.HighScore) // once per high score, as the summary offers it
                    GCZombirds.LaunchTwitter(string.Format(LocalizationManager.singleton.GetText(_TwitterTextID), SaveGame.HighScore));
                break;
            case Button.EButtonID.WebPage:
                Application.OpenURL(_WebPageURL);
                break;
            case Button.EButtonID.FaceBook:
                Application.OpenURL(_FaceBookURL);
                break;
            case Button.EButtonID.MoreGames:
                Application.OpenURL(_MoreGamesURL);
                break;
            case Button.EButtonID.Shop:
                OpenPage(_ShopPage);
                break;
            case Button.EButtonID.ExitShop:
                ClosePage(_ShopPage);
                break;
            case Button.EButtonID.IAPs:
                OpenPage(_IAPPage);
                break;
            case Button.EButtonID.ExitIAPs:
                ClosePage(_IAPPage);
                break;
            case Button.EButtonID.Credits:
                OpenPage(_CreditsPage);
                break;
            case Button.EButtonID.CreditsExit:
                ClosePage(_CreditsPage);
                break;
            case Button.EButtonID.GO_TO_STATISTICS:
                OpenPage(_StatisticsPage);
                break;
            case Button.EButtonID.EXIT_STATISTICS:
                ClosePage(_StatisticsPage);
                break;
            case Button.EButtonID.SWITCH_LANGUAGE:
                // Hides whichever menu m_goMenu holds; BACK_FROM_SWITCH_LANGUAGE shows that same
                // one again.
                HideGroup(m_goMenu);
                ShowGroup(_PageSwitchLanguage.gameObject);
                break;
            case Button.EButtonID.BACK_FROM_SWITCH_LANGUAGE:
                HideGroup(_PageSwitchLanguage.gameObject);
                PlayerPrefs.SetInt("ShowCountingSummary", 0);
                ShowGroup(m_goMenu);
                break;
            case Button.EButtonID.CHALLENGE:
                Raise(EventBtnSubmitChallengePressed);
                break;
            case Button.EButtonID.DEBUG_ADD_MONEY:
                // DebugAddMoney carries Conditional("DEBUG_MODE"), so without that symbol this
                // call is dropped and the case does nothing.
                DebugAddMoney();
                break;
        }
    }

    /// <summary>
    /// Shared by Play and NewGame: resets the score text to 0 and hides the bird counter. The
    /// interstitial is requested only when an IDAdsManager instance exists.
    /// </summary>
    void StartRound()
    {
        UpdateScore(0);
        SetVisibleCounterBirds(false);
        if (IDAdsManager.instance)
            IDAdsManager.instance.DisplayInterstitialForLevels();
    }

    /// <summary>
    /// Order matters: the current menu is hidden, the page gets OpenShop, and only then are its
    /// parts shown. SendMessage here uses its default options, which expect a receiver on the page
    /// object.
    /// </summary>
    void OpenPage(MenuPage coPage)
    {
        HideGroup(m_goMenu);
        coPage.SendMessage("OpenShop");
        ShowGroup(coPage.gameObject);
    }

    void ClosePage(MenuPage coPage)
    {
        HideGroup(coPage.gameObject);
        coPage.SendMessage("CloseShop");
        PlayerPrefs.SetInt("ShowCountingSummary", 0);   // back to the summary: shown whole, not counted again
        ShowGroup(m_goMenu);
    }

    /// <summary>
    /// The only place m_goMenu changes. EvCameraReachedRight passes the main menu; EvGameOver and
    /// ExitObjectivesDone pass the summary.
    /// </summary>
    void ShowMenu(GameObject goMenu)
    {
        m_goMenu = goMenu;
        ShowGroup(goMenu);
    }

    /// <summary>
    /// BroadcastMessage reaches this object and its children. DontRequireReceiver lets parts
    /// without a Show method pass silently.
    /// </summary>
    void ShowGroup(GameObject goGroup)
    {
        goGroup.BroadcastMessage("Show", SendMessageOptions.DontRequireReceiver);
    }

    void HideGroup(GameObject goGroup)
    {
        goGroup.BroadcastMessage("Hide", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The event is passed by value, so the null test and the call see the same delegate.
    /// </summary>
    void Raise(System.Action evEvent)
    {
        if (evEvent != null)
            evEvent();
    }

    /// <summary>
    /// With the objective done, the _ObjectiveDone panel comes first and the summary follows from
    /// its exit button. Otherwise the summary opens at once.
    /// </summary>
    void EvGameOver()
    {
        HideGroup(_GameHud);
        PlayerPrefs.SetInt("ShowCountingSummary", 1);   // the round's summary counts up
        if (TheGame.singleton.ObjectiveDone)
            ShowGroup(_ObjectiveDone);
        else
            ShowMenu(_Summary.gameObject);
    }

    void EvObjectiveAchieved(string strObjective)
    {
        _TextObjectiveDone.text = strObjective;
    }

    void EvUpdateNumCoins(int nCoins)
    {
        _TextCoins.text = nCoins.ToString();
    }

    /// <summary>
    /// The HUD appears when the camera reaches the left side, except while Tutorial marks the first
    /// run.
    /// </summary>
    void EvCameraReachedLeft()
    {
        if (!Tutorial.singleton.FirstTime)
            ShowGroup(_GameHud);
    }

    void EvCameraReachedRight()
    {
        ShowMenu(_MainMenu);
    }

    void EvTutorialClosed(Tutorial.EType eType)
    {
        if (eType == Tutorial.EType.HELP)
            ShowGroup(_PauseMenu);
    }

    /// <summary>
    /// A missed arrow hides the bird counter; the arrow passed in is not used.
    /// </summary>
    void EvArrowHitNothing(Arrow coArrow)
    {
        SetVisibleCounterBirds(false);
    }

    /// <summary>
    /// Adds 1000 coins straight to SaveGame; the attribute limits it to DEBUG_MODE builds.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_MODE")]
    void DebugAddMoney()
    {
        SaveGame.Coins += 1000;
    }
}
