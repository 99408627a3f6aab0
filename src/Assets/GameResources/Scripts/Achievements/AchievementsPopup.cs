/*
 * Card that announces a newly earned achievement: it fills itself, plays a sound loaded in Start
 * and runs an animation chosen by context.
 */
using UnityEngine;

public class AchievementsPopup : AchieveElement {
    public static AchievementsPopup Instance;
    [SerializeField]
    private Animator _animator;
    private AudioData sound;

    void Start() {
        Instance = this;
        sound = Resources.Load<AudioData>("Achievement");
    }

    void OnDestroy() {
        Instance = null;
    }

    public void Show(Achievement achievement) {
        SetAchievement(achievement);
        SceneSingleton<AudioManager>.Instance.PlaySound(sound);
        // No Level instance picks ShowMap; inside a level it plays ShowLevel.
        if (Level.Instance==null) {
            _animator.Play("ShowMap");
        }
        else {
            _animator.Play("ShowLevel");
        }
        
    }
}
