/*
 * Mirrors the current profile's game mode in two toggles and writes the choice back when OK is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeWindow : PopupWindow
{
    [SerializeField]
    private Toggle CasualToggle;
    [SerializeField]
    private Toggle RelaxToggle;

    public void OnEnable()
    {
        // A mode of -1 is shown as Casual, the same as 0.
        CasualToggle.isOn = ProfileManager.GetCurrentProfile().GameMode == 0 || ProfileManager.GetCurrentProfile().GameMode == -1;
        RelaxToggle.isOn = ProfileManager.GetCurrentProfile().GameMode == 1;
    }

    public void OnOnClick()
    {
        // Only the Casual toggle is read: on gives 0, anything else gives 1. Levels reload before
        // the profile is saved.
        ProfileManager.GetCurrentProfile().GameMode = CasualToggle.isOn ? 0 : 1;
        SceneSingleton<StorylineManager>.Instance.LoadLevels();
        SceneSingleton<ProfileManager>.Instance.Save();
        Close();
    }
}
