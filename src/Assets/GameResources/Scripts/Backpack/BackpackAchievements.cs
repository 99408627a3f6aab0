/*
 * Tracks six backpack achievements against the current profile: three craft-count tiers, every
 * slot item crafted, every slot item at grade 3, and owning every girl-slot item. OnEnable loads
 * the achievement assets, keeps the results the profile returns for them and subscribes to craft
 * and upgrade events. The handlers update those results, set the profile's new-achievement flag,
 * show the popup when one exists and save. An upgrade counts as a craft and then also checks the
 * grade-3 condition. The girl-slot check runs once per enable, one second after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackpackAchievements : MonoBehaviour {
    [SerializeField]
    private List<UpgradableItemSlot> slots;
    [SerializeField]
    private List<EquipableItemSlot> girlSlots;

    private Achievement craft1;
    private Profile.AchievementResult craft1Result;
    private Achievement craft2;
    private Profile.AchievementResult craft2Result;
    private Achievement craft3;
    private Profile.AchievementResult craft3Result;
    private Achievement runeMaster;
    private Profile.AchievementResult runeMasterResult;
    private Achievement allItems;
    private Profile.AchievementResult allItemsResult;
    private Achievement allStars;
    private Profile.AchievementResult allStarsResult;

    public void OnEnable() {
        craft1 = Resources.Load<Achievement>("Achievement48");
        craft2 = Resources.Load<Achievement>("Achievement49");
        craft3 = Resources.Load<Achievement>("Achievement50");
        allItems = Resources.Load<Achievement>("Achievement51");
        allStars = Resources.Load<Achievement>("Achievement52");
        runeMaster= Resources.Load<Achievement>("Achievement53");

        craft1Result = ProfileManager.GetCurrentProfile().GetAchievementResult(craft1.name);
        craft2Result = ProfileManager.GetCurrentProfile().GetAchievementResult(craft2.name);
        craft3Result = ProfileManager.GetCurrentProfile().GetAchievementResult(craft3.name);

        allItemsResult= ProfileManager.GetCurrentProfile().GetAchievementResult(allItems.name);
        allStarsResult = ProfileManager.GetCurrentProfile().GetAchievementResult(allStars.name);
        runeMasterResult = ProfileManager.GetCurrentProfile().GetAchievementResult(runeMaster.name);

        // These listeners are added on every enable and removed in OnDisable whenever the
        // dispatcher instance still exists.
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.InventoryItemCraft, OnItemCraft);
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.InventoryItemUpgrade, OnItemUpgrade);

        
        // Only schedules the ownership check while that achievement is still incomplete.
        if (!runeMasterResult.Complete) {
            StartCoroutine(DelayRune());
        }
    }

    public void OnDisable() {
        if (GameEventDispatcher.Instance != null) {
            GameEventDispatcher.Instance.RemoveEventListener(GameEventType.InventoryItemCraft, OnItemCraft);
            GameEventDispatcher.Instance.RemoveEventListener(GameEventType.InventoryItemUpgrade, OnItemUpgrade);
        }
    }

    IEnumerator DelayRune() {
        // After one second, every girl-slot item must be held at least once. The first missing
        // item ends the coroutine, with no retry until the next enable.
        yield return new WaitForSeconds(1f);
        foreach (EquipableItemSlot eis in girlSlots) {
            if (ProfileManager.GetCurrentProfile().GetInventoryItemCount(eis.Item.GetItemType())<1) {
                yield break;
            }
        }
        runeMasterResult.Complete = true;
        ProfileManager.GetCurrentProfile().NewInAchievements = true;
        if (AchievementsPopup.Instance != null) {
            AchievementsPopup.Instance.Show(runeMaster);
        }
        SceneSingleton<ProfileManager>.Instance.Save();
    }

    /// <summary>
    /// The optional argument lets OnItemUpgrade call this without an event.
    /// </summary>
    private void OnItemCraft(GameEvent gameEvent = null) {
        // The three tiers count independently, and each incomplete tier increments on every craft.
        // After the 10th craft, tier one completes while the others stand at 10/30 and 10/50. The
        // 30th craft completes tier two, and the 50th tier three.
        if (!craft1Result.Complete) {
            craft1Result.CurrentCount++;
            if (craft1Result.CurrentCount >= 10) {
                craft1Result.Complete = true;
                ProfileManager.GetCurrentProfile().NewInAchievements = true;
                if (AchievementsPopup.Instance != null) {
                    AchievementsPopup.Instance.Show(craft1);
                }
            }
        }
        if (!craft2Result.Complete) {
            craft2Result.CurrentCount++;
            if (craft2Result.CurrentCount >= 30) {
                craft2Result.Complete = true;
                ProfileManager.GetCurrentProfile().NewInAchievements = true;
                if (AchievementsPopup.Instance != null) {
                    AchievementsPopup.Instance.Show(craft2);
                }
            }
        }
        if (!craft3Result.Complete) {
            craft3Result.CurrentCount++;
            if (craft3Result.CurrentCount >= 50) {
                craft3Result.Complete = true;
                ProfileManager.GetCurrentProfile().NewInAchievements = true;
                if (AchievementsPopup.Instance != null) {
                    AchievementsPopup.Instance.Show(craft3);
                }
            }
        }
        // Saves after every craft, even when all three tiers were already complete.
        SceneSingleton<ProfileManager>.Instance.Save();
        // A new craft may complete the set of slot items, so that condition is checked here.
        CheckItems();
    }

    private void OnItemUpgrade(GameEvent gameEvent) {
        // Upgrades advance the craft counters and the all-items check before the grade-3 check
        // runs.
        OnItemCraft();
        CheckStars();
    }

    private void CheckItems() {
        if (allItemsResult.Complete) {
            return;
        }
        foreach (UpgradableItemSlot uis in slots) {
            // Every slot item needs grade 1 or higher. With an empty slot list the loop passes and
            // the achievement completes.
            if (ProfileManager.GetCurrentProfile().GetInventoryItemGrade(uis.Item.GetItemType()) < 1) {
                return;
            }
        }
        allItemsResult.Complete = true;
        ProfileManager.GetCurrentProfile().NewInAchievements = true;
        if (AchievementsPopup.Instance != null) {
            AchievementsPopup.Instance.Show(allItems);
        }
        SceneSingleton<ProfileManager>.Instance.Save();
    }

    private void CheckStars() {
        if (allStarsResult.Complete) {
            return;
        }
        foreach (UpgradableItemSlot uis in slots) {
            // Same pattern with grade 3 or higher; it is only reached through an upgrade event.
            if (ProfileManager.GetCurrentProfile().GetInventoryItemGrade(uis.Item.GetItemType()) < 3) {
                return;
            }
        }
        allStarsResult.Complete = true;
        ProfileManager.GetCurrentProfile().NewInAchievements = true;
        if (AchievementsPopup.Instance != null) {
            AchievementsPopup.Instance.Show(allStars);
        }
        SceneSingleton<ProfileManager>.Instance.Save();
    }



    
}
