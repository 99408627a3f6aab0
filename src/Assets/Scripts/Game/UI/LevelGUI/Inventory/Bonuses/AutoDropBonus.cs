/*
 * Bonus asset type with no members of its own, inheriting everything from LevelBonus.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/AutoDrop", fileName = "AutoDropBonus")]
public class AutoDropBonus : LevelBonus 
{
}
