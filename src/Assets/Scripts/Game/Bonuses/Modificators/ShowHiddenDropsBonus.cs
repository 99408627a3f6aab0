/*
 * Adds no members of its own. It is a distinct ModificatorBonus asset type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Show Hidden Drops", fileName = "ShowHiddenDrops")]
public class ShowHiddenDropsBonus : ModificatorBonus
{
}
