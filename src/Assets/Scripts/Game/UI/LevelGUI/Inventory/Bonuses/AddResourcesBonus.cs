/*
 * Bonus asset that, when enabled, runs the base LevelBonus enabling first and then applies its
 * resource list to the level.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Resources Bonus", fileName = "ResourcesBonus")]
public class AddResourcesBonus : LevelBonus
{
	[SerializeField]
	private List<LevelResource> Resources;

	public override void EnableBonus()
	{
		base.EnableBonus();

		foreach (LevelResource resource in Resources)
		{
			// Each entry's ResourceCount is passed to ModifyResourceCount for its type; an empty
			// list leaves the level unchanged.
			Level.Instance.ModifyResourceCount(resource.GetResourceType(), resource.ResourceCount);
		}
	}
}
