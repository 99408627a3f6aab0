/*
 * The main menu controller. It opens the player-name editor when the profile has no name and warns
 * when the profile was loaded corrupt. Through the windows' close events, it chains to game mode
 * selection and clears the corrupt flag.
 */
using UnityEngine;


public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private OptionsWindow OptionsWindow;

    [SerializeField]
    private EditPlayerWindow EditPlayerWindow;

    [SerializeField]
    private PlayersWindow PlayersWindow;

    [SerializeField]
    private GameModeWindow GameModeWindow;

    [SerializeField]
    private ExitGameWindow ExitGameWindow;

    [SerializeField]
    private LocalizedText PlayerNameText;

    [SerializeField]
    private RectTransform CELevelsMessage;

    [SerializeField]
    private PopupWindow ProfileCorruptMessage;
    public void Awake()
    {
        if (ProfileManager.GetCurrentProfile().PlayerName == null)
        {
            EditPlayerWindow.Show(true);
        }

        if (ProfileManager.CorruptProfile)
        {
            ProfileCorruptMessage.Show();
        }

        // Subscribes after the windows are shown, so it relies on them closing later rather than
        // at once.
        ProfileCorruptMessage.OnWindowClosed += this.OnWindowClosed;
        PlayersWindow.OnWindowClosed += this.OnWindowClosed;
        EditPlayerWindow.OnWindowClosed += this.OnWindowClosed;
    }

    private void OnEnable()
    {
        // Shows the completion message once, then clears the flag and saves so it does not appear
        // again.
        if (ProfileManager.GetCurrentProfile().MainGameComplete)
        {
            CELevelsMessage.gameObject.SetActive(true);
            ProfileManager.GetCurrentProfile().MainGameComplete = false;
            SceneSingleton<ProfileManager>.Instance.Save();
        }
    }
    public void OnExitClick()
    {
        ExitGameWindow.Show();
    }

    public void OnPlayerClick()
    {
        PlayersWindow.Show();
    }

    private void OnWindowClosed(PopupWindow window)
    {
        if(window is EditPlayerWindow || window is PlayersWindow)
        {
            // Game mode is asked for only after the name editor closes, while no mode is set (-1)
            // and the corrupt warning has been dismissed.
            if (window is EditPlayerWindow && ProfileManager.GetCurrentProfile().GameMode == -1 && !ProfileManager.CorruptProfile)
            {
                GameModeWindow.Show();
            }
            // Refreshes the displayed name after either player window closes.
            PlayerNameText.OnEnable();
        }else if (window == ProfileCorruptMessage)
        {
            // Clearing this allows the game mode prompt on a later close of the name editor.
            ProfileManager.CorruptProfile = false;
        }
    }
}
