/// <summary>
/// Completes when a DialogHide event targets the assigned dialog: it reports an update and then
/// completion for that event, and ignores hides of other dialogs.
/// </summary>
public class DialogClosedTrigger : Trigger
{
	public LevelMessage				TargetDialog;

	public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
	{
		base.StartListening(updateDelegate, completeDelegate);
		
		StartListening(GameEventType.DialogHide);
	}

	public override void StopListening()
	{
		base.StopListening();
		
		StopListening(GameEventType.DialogHide);
	}

	protected override void OnEvent(GameEvent gameEvent)
	{
		LevelMessage dialog = gameEvent.Target as LevelMessage;
		if (dialog == TargetDialog)
		{
			OnUpdate();
			OnTrigger();
		}
	}
}
