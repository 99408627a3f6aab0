/*
 * A Drop subclass that carries a LevelBonus in its Bonus field.
 */
using UnityEngine;

public class BonusDrop : Drop 
{
	public LevelBonus Bonus;

}
