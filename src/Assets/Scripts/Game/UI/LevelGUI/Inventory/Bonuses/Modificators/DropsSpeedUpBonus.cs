/*
 * Modificator bonus that only holds a public drop speed modifier.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/SpeeUp Drops", fileName = "SpeedUpDropsBonus")]
public class DropsSpeedUpBonus : ModificatorBonus 
{
	public float SpeedModifier; 
}
