/*
 * Base bonus that decides whether a level object falls under it by checking its list of
 * possible-state descriptions.
 */
using System.Collections.Generic;

using UnityEngine;

public class ModificatorBonus : LevelBonus
{
	/// <summary>
	/// Список состояний LevelObject'а, к которым могут принадлежать цели LevelObject'ов
	/// </summary>
	[SerializeField]
	private List<PossibleStatesDescription> AffectedPossibleStates;

	/// <summary>
	/// Returns true at the first description that matches, passing targetState through and false as
	/// the third argument; an empty list gives false.
	/// </summary>
	public virtual bool IsLevelObjectAffected(LevelObject levelObject, string targetState = null)
	{
		foreach (PossibleStatesDescription _AffectedPossibleState in AffectedPossibleStates)
		{
			if (_AffectedPossibleState.IsLevelObjectAffected(levelObject, targetState, false))
			{
				return true;
			}
		}

		return false;
	}
}
