/*
 * Modificator bonus supplying a worker speed modifier. The value is taken from a per-grade list
 * when an inventory item and list are set, and is the fixed SpeedModifier otherwise. The bonus is
 * offered in the panel only when the level has spawn points.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/SpeedUp", fileName = "SpeedUpBonus")]
public class SpeedUpWorkersBonus : ModificatorBonus
{
    [SerializeField]
    private float SpeedModifier;
    [SerializeField]
    private List<float> SpeedModifiers;

    public override bool ActiveInPanel()
    {
        return Level.Instance != null && Level.Instance.HasSpawnPoints();
    }

    public float GetSpeedModifier()
    {
        if (GetInventoryItem() != null && SpeedModifiers != null && SpeedModifiers.Count > 0)
        {
            if (ProfileManager.GetCurrentProfile().IsItemEquipped(GetInventoryItem().GetItemType()) && 
                ProfileManager.GetCurrentProfile().GetInventoryItemCount(GetInventoryItem().GetItemType())>0)
            {
                // Grade is 1-based: a grade of 0 or less clamps to the first entry, and a grade
                // past the list uses the last entry.
                int grade = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(GetInventoryItem().GetItemType()) - 1;
                grade = Mathf.Clamp(grade, 0, SpeedModifiers.Count - 1);
                return SpeedModifiers[grade];
            }
            return 0f;
        }

        return SpeedModifier;
    }
}
