/*
 * Supplies the multiplier that LevelBonus.GetDuration multiplies into the duration of the bonuses
 * this one affects.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Increase Bonus Duration Bonus", fileName = "IncreaseBonusDurationBonus")]
public class IncreaseBonusDurationBonus : BonusModificatorBonus
{
	[SerializeField]
	private float IncreaseModifier;

    /// <summary>
    /// Список значений накопительного эффекта
    /// </summary>
	[SerializeField]
	private List<float> IncreaseModifiers;

	public float GetIncreaseModifier()
	{
		// With an inventory item and a non-empty graded list, the value comes from the list by
		// grade and is 0 when the item is not equipped or none is owned; otherwise the flat
		// IncreaseModifier is used.
		if (GetInventoryItem() != null && IncreaseModifiers != null && IncreaseModifiers.Count > 0) {
			if (ProfileManager.GetCurrentProfile ().IsItemEquipped (GetInventoryItem ().GetItemType ()) && ProfileManager.GetCurrentProfile().GetInventoryItemCount(GetInventoryItem().GetItemType()) > 0)
			{
				// Grades start at 1, so grade 2 reads index 1; out-of-range grades clamp to the
				// first or last entry.
				int grade = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(GetInventoryItem().GetItemType()) - 1;
			    grade = Mathf.Clamp(grade, 0, IncreaseModifiers.Count - 1);

				return IncreaseModifiers [grade];
			} else {
				return 0f;
			}
		}
		
		return IncreaseModifier;
	}
}
