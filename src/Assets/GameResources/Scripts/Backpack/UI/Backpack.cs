/*
 * Backpack screen with male and female tabs. Opening it resets to the male tab, clears the
 * new-items flag and shows the boy tutorial once. The first switch to the female tab shows the
 * girl tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class Backpack : MonoBehaviour {
    [SerializeField]
    private Toggle MaleToggle;
    [SerializeField]
    private Toggle FemaleToggle;
    [SerializeField]
    private CanvasRenderer MaleTab;
    [SerializeField]
    private CanvasRenderer FemaleTab;
    [SerializeField]
    private AudioClip ClickSound;
    [SerializeField]
    private Dialog BoyTutor;
    [SerializeField]
    private Dialog GirlTutor;



    public void OnEnable() {
        MaleToggle.isOn = true;
        MaleTab.gameObject.SetActive(true);
        FemaleTab.gameObject.SetActive(false);
        ProfileManager.GetCurrentProfile().NewInBackpack = false;
        if (!ProfileManager.GetCurrentProfile().BoyTutorComplete) {
            // The flag is set before the dialog opens and saved below, so the tutorial shows only
            // once.
            ProfileManager.GetCurrentProfile().BoyTutorComplete = true;
            BoyTutor.Show();
        }
        SceneSingleton<ProfileManager>.Instance.Save();
    }

    public void MaleToggleChanged(bool value) {
        MaleTab.gameObject.SetActive(value);
        if (value) {
            // Sound plays only when a tab turns on, not when its toggle turns off.
            SceneSingleton<AudioManager>.Instance.PlaySound(ClickSound, 1, -1, -1);
        }
    }
    public void FemaleToggleChanged(bool value) {
        if (value && !ProfileManager.GetCurrentProfile().GirlTutorComplete) {
            ProfileManager.GetCurrentProfile().GirlTutorComplete = true;
            SceneSingleton<ProfileManager>.Instance.Save();
            GirlTutor.Show();
        }
        if (value) {
            SceneSingleton<AudioManager>.Instance.PlaySound(ClickSound, 1, -1, -1);
        }
        FemaleTab.gameObject.SetActive(value);
    }
}
