/*
 * An options popup. On enable it copies the current profile's music, sound, fullscreen and
 * tutorial settings into its controls, and each change handler writes that control's value back to
 * the profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsWindow : PopupWindow
{
    [SerializeField]
    private Slider MusicSlider;
    [SerializeField]
    private Slider SoundSlider;
    [SerializeField]
    private Toggle FullscreenToggle;
    [SerializeField]
    private Toggle ShowTutorToggle;

    public void OnEnable()
    {
        // The profile is read again each time the window is enabled, so the controls match it
        // whenever the window opens.
        var profile = ProfileManager.GetCurrentProfile();
        MusicSlider.value = profile.MusicVolume;
        SoundSlider.value = profile.SoundVolume;
        FullscreenToggle.isOn = profile.Fullscreen;
        ShowTutorToggle.isOn = profile.ShowTutor;
    }

    public void OnMusicChange()
    {
        ProfileManager.GetCurrentProfile().MusicVolume = MusicSlider.value;
    }

    public void OnSoundChange()
    {
        ProfileManager.GetCurrentProfile().SoundVolume = SoundSlider.value;
    }

    public void OnFullscreenChange()
    {
        ProfileManager.GetCurrentProfile().Fullscreen = FullscreenToggle.isOn;
    }

    public void OnShowTutorChange()
    {
        ProfileManager.GetCurrentProfile().ShowTutor = ShowTutorToggle.isOn;
    }
}
