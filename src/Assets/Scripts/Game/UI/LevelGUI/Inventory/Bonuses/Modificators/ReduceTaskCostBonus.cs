/*
 * Supplies a task cost modifier: from the graded list by the equipped item's grade when an item is
 * set and the list is non-empty, otherwise the flat CostModifier.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Reduce Task Cost", fileName = "ReduceTaskCostBonus")]
public class ReduceTaskCostBonus : ModificatorBonus
{
	[SerializeField]
	private float CostModifier;

	[SerializeField]
	private List<float> CostModifiers;


	public float GetCostModifier()
	{
		if (GetInventoryItem () != null && CostModifiers != null && CostModifiers.Count > 0) {
			if (ProfileManager.GetCurrentProfile ().IsItemEquipped (GetInventoryItem ().GetItemType ()) && ProfileManager.GetCurrentProfile().GetInventoryItemCount(GetInventoryItem().GetItemType()) > 0)
			{
				// Grade 3 with two entries gives index 2, clamped to 1.
				int grade = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(GetInventoryItem().GetItemType()) - 1;
                grade = Mathf.Clamp(grade, 0, CostModifiers.Count - 1);

				return CostModifiers [grade];
			} else {
				// Returns 0 when the item is not equipped or the profile owns none.
				return 0f;
			}
		}

		return CostModifier;
	}
}
