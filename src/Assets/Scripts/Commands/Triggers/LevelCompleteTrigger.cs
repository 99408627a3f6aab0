/*
 * Listens for LevelComplete events and, when the event's target is the configured storyline level,
 * reports an update and then completion; other levels are ignored.
 */
using UnityEngine;

public class LevelCompleteTrigger : Trigger
{
	[SerializeField] private StorylineLevel			TargetLevel;
	
	public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
	{
		base.StartListening(updateDelegate, completeDelegate);

		StartListening(GameEventType.LevelComplete);
	}

	public override void StopListening()
	{
		base.StopListening();

		StopListening(GameEventType.LevelComplete);
	}

	protected override void OnEvent(GameEvent gameEvent)
	{
		if (TargetLevel == gameEvent.Target)
		{
			OnUpdate();
			OnTrigger();
		}
	}
}
