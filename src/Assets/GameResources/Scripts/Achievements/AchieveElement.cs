/*
 * Fills one achievement card: completion in the current profile picks the background and icon
 * sprites, and localization turns the achievement's name and description keys into text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchieveElement : MonoBehaviour {
    public Sprite ActiveBackground;
    public Sprite InactiveBackground;
    public Image Background;
    public Image Icon;
    public Text Title;
    public Text Text;

    public void SetAchievement(Achievement achievement) {
        bool complete = ProfileManager.GetCurrentProfile().GetAchievementResult(achievement.name).Complete;
        // Background is optional and skipped when unassigned; Icon, Title and Text must be set.
        if (Background != null) {
            Background.sprite = complete ? ActiveBackground : InactiveBackground;
        }
        Icon.sprite = complete ? achievement.ActiveIcon : achievement.InactiveIcon;
        Title.text = SceneSingleton<LocalizationManager>.Instance.GetString(achievement.Name);
        Text.text = SceneSingleton<LocalizationManager>.Instance.GetString(achievement.Description);
    }
}
