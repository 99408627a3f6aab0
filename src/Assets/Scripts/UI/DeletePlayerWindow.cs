/*
 * On confirm, deletes the current profile, saves the profiles, reloads levels and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeletePlayerWindow : PopupWindow
{
    public void OnOkClick()
    {
        ProfileManager.DeleteCurrentProfile();
        SceneSingleton<ProfileManager>.Instance.Save();
        SceneSingleton<StorylineManager>.Instance.LoadLevels();
        Close();
    }
}
