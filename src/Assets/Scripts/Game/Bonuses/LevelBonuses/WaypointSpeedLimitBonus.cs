/*
 * Clamps a speed modifier between a minimum and MaximumSpeedModifier. The minimum comes from the
 * profile's inventory item grade when a per-grade list is set, and from the fixed
 * MinimumSpeedModifier otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Waypoint Speed Limit Bonus", fileName = "WaypointSpeedLimitBonus")]
public class WaypointSpeedLimitBonus : LevelBonus
{
    [SerializeField]
    private float MinimumSpeedModifier;
    [SerializeField]
    private float MaximumSpeedModifier;
    [SerializeField]
    private List<float> MinimumSpeedModifiers;

    public float GetLimitedSpeed(float currentSpeedModifier)
    {
        return Mathf.Clamp(currentSpeedModifier, GetMinimal(), MaximumSpeedModifier);
    }

    public float GetMinimal()
    {
        // With a per-grade list, an item that is unequipped or has zero count gives a minimum of
        // 0. Grade 1 maps to index 0, and grade 5 with 3 entries clamps to index 2.
        if (GetInventoryItem() != null && MinimumSpeedModifiers != null && MinimumSpeedModifiers.Count > 0)
        {
            if (ProfileManager.GetCurrentProfile().IsItemEquipped(GetInventoryItem().GetItemType()) &&
              ProfileManager.GetCurrentProfile().GetInventoryItemCount(GetInventoryItem().GetItemType()) > 0)
            {
                int grade = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(GetInventoryItem().GetItemType()) - 1;
                grade = Mathf.Clamp(grade, 0, MinimumSpeedModifiers.Count - 1);
                return MinimumSpeedModifiers[grade];
            }
            return 0f;
        }
        return MinimumSpeedModifier;
    }
}
