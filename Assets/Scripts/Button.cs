/*
 * Turns a mouse press-and-release on this object's collider, seen through the GUI camera of
 * GameMenu.singleton, into a static EventBtnPressed broadcast carrying the button's ID. Update
 * polls input only while the component is enabled: Show turns that on and Hide turns it off.
 * Pressing over the collider sets Selected, which swaps the Podswietlenie and Nadswietlenie
 * objects. Releasing plays the sound and fires the event only if the pointer is still over the
 * collider, then clears the selection either way.
 */
using UnityEngine;
public class Button : MonoBehaviour {
    public enum EButtonID
    {
        WybierzMnie,
        Play,
        Score,
        Credits,
        Pause,
        Resume,
        NewGame,
        MainMenu,
        ExitSummary,
        ExitObjectivesDone,
        WebPage,
        Twitter,
        FaceBook,
        HelpNext,
        HelpPrev,
        CreditsExit,
        MoreGames,
        Shop,
        ExitShop,
        IAPs,
        ExitIAPs,
        Twitter_Summary,
        SWITCH_SOUND,
        DEBUG_ADD_MONEY,
        BACK_FROM_NEWS,
        NEWS,
        PAUSE_MENU_HELP,
        SWITCH_LANGUAGE,
        BACK_FROM_SWITCH_LANGUAGE,
        GO_TO_STATISTICS,
        EXIT_STATISTICS,
        iCLOUD,
        CHALLENGE,
        GOOGLE_PLUS,
    };

    public EButtonID ID;
    public GameObject Podswietlenie;
    public GameObject Nadswietlenie;
    bool m_bSelected = false;
    bool m_bVisible = false;
    /// <summary>
    /// Static, so one subscriber hears presses from every Button instance and tells them apart by
    /// the ID argument.
    /// </summary>
    public static event System.Action<EButtonID> EventBtnPressed;
    public AudioSource _SfxPressed;
    /// <summary>
    /// Static and shared, so setting it blocks input on all buttons at once.
    /// </summary>
    public static bool LockInput = false;

    public bool Visible
    {
        get
        {
            return m_bVisible;
        }
    }

    void Awake()
    {
        Selected = false;
        // Disabled until Show runs, so a freshly created button ignores clicks.
        enabled = false;
    }

    void Update()
    {
        // An open tutorial in GameMenu also blocks every button, even visible ones.
        if (LockInput || m_bVisible == false || GameMenu.singleton.IsTutorialVisible)
            return;

        RaycastHit hit;
        // Only this object's own collider is tested, within 10000 units along the camera ray, so
        // each button decides its hit on its own.
        if ( Input.GetMouseButtonDown(0) && 
            collider.Raycast( GameMenu.singleton.GuiCamera.ScreenPointToRay(Input.mousePosition), out hit, 10000 ))
        {
            Selected = true;
        }

        // Releasing away from the collider cancels the press without firing the event, so dragging
        // off a button backs out of it.
        if (Input.GetMouseButtonUp(0) && m_bSelected == true)
        {
            RaycastHit outhit;
            if (collider.Raycast(GameMenu.singleton.GuiCamera.ScreenPointToRay(Input.mousePosition), out outhit, 10000) == true)
            {
                if ( _SfxPressed != null)
                    _SfxPressed.Play();

                if (EventBtnPressed != null)
                    EventBtnPressed(ID);
            }

            Selected = false;
        }

    }

    bool Selected
    {
        set
        {
            m_bSelected = value;
            // The activeSelf check means Nadswietlenie changes only when Podswietlenie really
            // flips, and not at all if Podswietlenie is null.
            if (Podswietlenie != null && Podswietlenie.activeSelf != value)
            {
                Podswietlenie.SetActive(value);
                if (Nadswietlenie != null)
                    Nadswietlenie.SetActive(!value);
            }
        }
    }

    void Hide()
    {
        Selected = false;
        m_bVisible = false;
        this.enabled = false;
    }

    void Show()
    {
        this.enabled = true;
        m_bVisible = true;
    }

}
