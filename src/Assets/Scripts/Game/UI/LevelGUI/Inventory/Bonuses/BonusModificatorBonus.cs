using System.Collections.Generic;

public class BonusModificatorBonus : LevelBonus
{
	/// <summary>
	/// Список бонусов, на которые влияет данный бонус
	/// </summary>
	[UnityEngine.SerializeField]
	private List<LevelBonus> AffectedBonuses;

	public virtual bool IsBonusAffected(LevelBonus levelBonus)
	{
		foreach (LevelBonus _AffectedBonus in AffectedBonuses)
		{
			if (_AffectedBonus.name == levelBonus.name)
			{
				return true;
			}
		}

		return false;
	}
}
