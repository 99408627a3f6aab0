/*
 * Supplies a drop count modifier, either flat or chosen by the grade of the equipped inventory
 * item.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Drops Increase", fileName = "DropsIncrease")]
public class DropsIncreaseCountBonus : ModificatorBonus 
{

	[SerializeField]
	private float DropCountModifier;

	[SerializeField]
	private List<float> UpgradableDropCountModifier;

	public float GetModifier()
	{
		// The graded list is used only when an inventory item is set and the list is non-empty; an
		// unequipped or unowned item then yields 0.
		if (GetInventoryItem () != null && UpgradableDropCountModifier != null && UpgradableDropCountModifier.Count > 0) {
			if (ProfileManager.GetCurrentProfile ().IsItemEquipped (GetInventoryItem ().GetItemType()) && ProfileManager.GetCurrentProfile().GetInventoryItemCount(GetInventoryItem().GetItemType()) > 0)
			{
				// Grade 1 reads index 0; a grade past the list, such as 5 with three entries,
				// clamps to index 2.
				int grade = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(GetInventoryItem().GetItemType()) - 1;
                grade = Mathf.Clamp(grade, 0, UpgradableDropCountModifier.Count - 1);

				return UpgradableDropCountModifier [grade];
			} else {
				return 0f;
			}
		}

		return DropCountModifier;
	}
}
