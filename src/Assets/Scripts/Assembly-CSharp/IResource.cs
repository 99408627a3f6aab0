/*
 * Read-only resource data: icon, minimum tooltip count, score modifier, description.
 */
using UnityEngine;

public interface IResource
{
	Sprite ResourceIcon { get; }

	int MinimalCountToShowInTooltip { get; }

	int ScoresModifier { get; }

	string Description { get; }
}
