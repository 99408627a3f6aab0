/*
 * Modificator bonus asset carrying a single public, designer-editable TimeModifier value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/State With Workers Time Bonus", fileName = "StateWithWorkersTimeBonus")]
public class StateWithWorkersTimeBonus : ModificatorBonus
{
    public float TimeModifier;
}
