/*
 * Lists profile names in a fixed set of toggle rows and opens child popups to add, edit or delete
 * a profile. The list is refreshed when the window opens, when a toggle changes, and when the edit
 * or delete popup closes. Closing saves the profiles and reapplies the current profile's music and
 * sound volume, screen size and cursor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayersWindow : PopupWindow
{
    [SerializeField]
    private EditPlayerWindow EditPlayerWindow;
    [SerializeField]
    private DeletePlayerWindow DeletePlayerWindow;

    [SerializeField]
    private Button NewPlayerButton;
    [SerializeField]
    private Button DeletePlayerButton;

    /// <summary>
    /// The number of rows caps the number of profiles that can be shown.
    /// </summary>
    [SerializeField]
    private List<Text> PlayerItems;

    public override void Awake()
    {
        base.Awake();
        // Subscribing in Awake lets both popups refresh this list whenever they close.
        EditPlayerWindow.OnWindowClosed += WindowClosed;
        DeletePlayerWindow.OnWindowClosed += WindowClosed;
    }

    public void OnEnable()
    {
       UpdatePlayersList();
    }

    public override void Close()
    {
        base.Close();
        //Save options
        SceneSingleton<ProfileManager>.Instance.Save();
        SceneSingleton<AudioManager>.Instance.SetMusicVolume(ProfileManager.GetCurrentProfile().MusicVolume);
        SceneSingleton<AudioManager>.Instance.SetSoundVolume(ProfileManager.GetCurrentProfile().SoundVolume);
        ScreensizeManager.CheckScreenSize();
        SceneSingleton<GameCursorManager>.Instance.RefreshCursor();
    }

    public void OnNewPlayer()
    {
        EditPlayerWindow.Show(true);
    }

    public void OnEditPlayer()
    {
        EditPlayerWindow.Show(false);
    }

    public void OnDeletePlayer()
    {
        DeletePlayerWindow.Show();
    }

    public void OnToggleChange()
    {
        for (int i = 0; i < PlayerItems.Count; i++)
        {
            // The first visible, checked row becomes the active profile, and hidden rows are
            // skipped.
            if (PlayerItems[i].isActiveAndEnabled && PlayerItems[i].GetComponent<Toggle>().isOn)
            {
                ProfileManager.SetActiveProfileIndex(i);
                SceneSingleton<StorylineManager>.Instance.LoadLevels();
                break;
            }
        }
        // Saving and redrawing happen even when no row is checked.
        SceneSingleton<ProfileManager>.Instance.Save();
        UpdatePlayersList();
    }

    void WindowClosed(PopupWindow window)
    {
        if(window is EditPlayerWindow || window is DeletePlayerWindow)
        {
            UpdatePlayersList();
        }
    }

    void UpdatePlayersList()
    {
        // For example, with 4 rows, 3 profiles leave New enabled and 4 disable it. Delete needs at
        // least 2 profiles.
        var names = ProfileManager.GetProfilesNames();

        // active button for creating new profile
        NewPlayerButton.interactable = names.Count < PlayerItems.Count;

        // active delete player button
        DeletePlayerButton.interactable = names.Count > 1;

        // update player`s toggles
        for (int i = 0; i < names.Count; i++)
        {
            // The number of names must not exceed the number of rows, because each name takes the
            // row at its index.
            var text = PlayerItems[i];
            text.gameObject.SetActive(true);
            text.text = names[i];
            if (ProfileManager.GetActiveProfileIndex() == i)
            {
                // The active profile's row is selected and drawn in its toggle's highlighted
                // colour. Other rows use the normal colour.
                text.GetComponent<Toggle>().Select();
                text.color = text.GetComponent<Toggle>().colors.highlightedColor;
            }
            else
            {
                text.color = text.GetComponent<Toggle>().colors.normalColor;
            }
        }

        // Rows past the last name are hidden.
        for (int i = names.Count; i < PlayerItems.Count; i++)
        {
            PlayerItems[i].gameObject.SetActive(false);
        }
    }
}
