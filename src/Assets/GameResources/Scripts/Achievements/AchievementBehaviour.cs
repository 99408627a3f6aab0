/*
 * Ties an achievement to the first trigger of a TriggeredBehaviour. Enabling restores saved
 * progress into that trigger, and trigger updates copy the count back. Completion marks the
 * achievement done, flags it as new, saves and shows the popup.
 */
using UnityEngine;

public class AchievementBehaviour : TriggeredBehaviour {

    [SerializeField]
    private Achievement _achievement;

    private Profile.AchievementResult _achievementResult;

    public override void OnEnable() {
        base.OnEnable();
        _achievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(_achievement.name);
        if (_achievementResult.Complete) {
            // Already earned achievements disable their own object so triggers no longer track
            // them.
            gameObject.SetActive(false);
        }
        else if (Triggers != null && Triggers.Count > 0) {
            Triggers[0].SetCurrentCount(_achievementResult.CurrentCount);
        }
    }

    protected override void OnTriggerUpdate() {
        _achievementResult.CurrentCount =  Triggers[0].GetCurrentCount();
    }

    protected override void TriggersComplete() {
        _achievementResult.Complete = true;
        ProfileManager.GetCurrentProfile().NewInAchievements = true;
        SceneSingleton<ProfileManager>.Instance.Save();
        if (AchievementsPopup.Instance != null) {
            AchievementsPopup.Instance.Show(_achievement);
        }
    }
}
