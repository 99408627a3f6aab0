/*
 * Modificator bonus asset with no members of its own, matching level objects through the inherited
 * state list.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Restrict State Bonus", fileName = "RestrictStateBonus")]
public class RestrictStateBonus : ModificatorBonus 
{
}
