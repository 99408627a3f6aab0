/// <summary>
/// Splits bonuses into active ones, which BonusPanel gives an indicator, and passive ones.
/// </summary>
public enum BonusType
{
    ActiveBonus,
    PassiveBonus
}
