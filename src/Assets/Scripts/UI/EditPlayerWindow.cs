/*
 * Popup for naming a new profile or renaming the current one. Show(bool) stores the mode before
 * opening, and OnEnable then fills the name field and button states. OnInputChange enables OK only
 * for a non-empty name that is either unused or unchanged. OnOk adds a profile when needed, stores
 * the name, saves and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditPlayerWindow : PopupWindow
{
    [SerializeField]
    private Text Header;

    [SerializeField]
    private Button OkButton;
    [SerializeField]
    private Button CancelButton;

    [SerializeField]
    private InputField PlayerName;

    private bool NewPlayer;
    private string originalName;

    private List<string> _profileNames;
    public void OnEnable()
    {
        bool firstTime = false;
        _profileNames = ProfileManager.GetProfilesNames();
        // First run means a single profile with an empty name. It forces rename mode, disables
        // Cancel, and keeps OK off until a name is typed.
        if (ProfileManager.GetProfilesNames().Count == 1 && string.IsNullOrEmpty(ProfileManager.GetCurrentProfile().PlayerName))
        {
            NewPlayer = false;
            CancelButton.interactable = false;
            firstTime = true;
        }
        else
        {
            CancelButton.interactable = true;
        }
        OkButton.interactable = false;

        // In rename mode the field starts with the current name. Outside first run, OK starts
        // enabled because the unchanged name is valid.
        if (!NewPlayer)
        {
            PlayerName.text = ProfileManager.GetCurrentProfile().PlayerName;
            originalName = PlayerName.text;
            if(!firstTime)
                OkButton.interactable = true;
        }
        else
        {
            originalName = null;
            PlayerName.text = string.Empty;
        }
    }

    public void OnInputChange()
    {
        // For example, renaming "A" to "A" is allowed, while renaming "A" to another existing
        // profile's name is refused.
        OkButton.interactable = !string.IsNullOrEmpty(PlayerName.text) && (!_profileNames.Contains(PlayerName.text) || originalName == PlayerName.text);
    }

    public void OnCancel()
    {
        Close();
    }

    public void OnOk()
    {
        // Returns early so a disabled OK can never commit a name.
        if (!OkButton.interactable)
            return;
        ProfileManager.ProfilesAreDirty = true;
        if (NewPlayer)
        {
            ProfileManager.AddNewProfile();
        }
        ProfileManager.GetCurrentProfile().PlayerName = PlayerName.text;
        SceneSingleton<ProfileManager>.Instance.Save();

        if(NewPlayer)
        {
            // Levels are reloaded only when a profile was added.
            SceneSingleton<StorylineManager>.Instance.LoadLevels();
        }
        Close();
    }

    public void Show(bool newPlayer)
    {
        NewPlayer = newPlayer;
        Show();
        Header.gameObject.SetActive(newPlayer);
    }
}
