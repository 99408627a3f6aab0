/*
 * Builds the achievements list one frame after start. It first awards the tables achievement if
 * every listed table item is owned, then instantiates a card for each achievement, skipping hidden
 * ones the profile has not completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchieveWindow : MonoBehaviour {
    [SerializeField]
    private List<Achievement> Achievements;

    [SerializeField]
    private Achievement TablesAchievement;

    [SerializeField]
    private List<InventoryItem> Tables;

    [SerializeField]
    private GameObject AchieveObject;
    [SerializeField]
    private Transform AchievementsContainer;

    // Start is called before the first frame update
    void Start() {
        StartCoroutine(DelayedEnable());

    }

    private IEnumerator DelayedEnable() {
            yield return new WaitForEndOfFrame();
            // Stays true only if every table has a nonzero count; an empty Tables list leaves it
            // true and awards the achievement.
            bool ach = true;
            Profile.AchievementResult tablesAchievement = ProfileManager.GetCurrentProfile().GetAchievementResult(TablesAchievement.name);
            if (!tablesAchievement.Complete) {
                foreach (InventoryItem t in Tables) {
                    if (ProfileManager.GetCurrentProfile().GetInventoryItemCount(t.GetItemType()) == 0) {
                        ach = false;
                        break;
                    }
                }
                if (ach) {
                    tablesAchievement.Complete = true;
                    // Saves before showing the popup, which must already be registered in
                    // Instance.
                    SceneSingleton<ProfileManager>.Instance.Save();
                    AchievementsPopup.Instance.Show(TablesAchievement);
                }
            }
            foreach (Achievement a in Achievements) {
                // Achievements flagged ShowOnlyIfGet get no card until completed; others show in
                // either state.
                if (a.ShowOnlyIfGet) {
                    if (!ProfileManager.GetCurrentProfile().GetAchievementResult(a.name).Complete) {
                        continue;
                    }
                }
                GameObject achieveObj = Instantiate(AchieveObject);
                // Passing false keeps the prefab's local layout instead of its world position.
                achieveObj.transform.SetParent(AchievementsContainer, false);
                achieveObj.GetComponent<AchieveElement>().SetAchievement(a);
            }
        }
    }
