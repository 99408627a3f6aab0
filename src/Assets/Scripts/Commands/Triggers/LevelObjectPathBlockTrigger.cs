/*
 * Completes when the described level object's path-blocked state changes to match the configured
 * Blocked value.
 */
using UnityEngine;

public class LevelObjectPathBlockTrigger : Trigger
{
	[SerializeField] private bool						Blocked;
	[SerializeField] private PossibleStatesDescription	PossibleStatesDescription;

	public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
	{
		base.StartListening(updateDelegate, completeDelegate);

		StartListening(GameEventType.LevelObjectBlockChanged);
	}

	public override void StopListening()
	{
		base.StopListening();

		StopListening(GameEventType.LevelObjectBlockChanged);
	}

	protected override void OnEvent(GameEvent gameEvent)
	{
		LevelObject lo = gameEvent.Target as LevelObject;
		// Every check must pass: the event's object is the described one, the description counts
		// it as affected, and its current blocked state equals Blocked. Only completion is
		// reported, with no update.
		if (lo != null && PossibleStatesDescription.LevelObject == lo &&
			PossibleStatesDescription.IsLevelObjectAffected(lo) && lo.IsPathBlocked() == Blocked)
		{
			OnTrigger();
		}
	}
}
