/*
 * Bonus asset that carries a single public AdditionalTime value set in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Level Time Bonus", fileName = "LevelTimeBonus")]
public class LevelTimeBonus : LevelBonus 
{
	public float AdditionalTime;
}
