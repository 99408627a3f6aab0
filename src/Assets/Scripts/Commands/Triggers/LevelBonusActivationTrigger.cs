/// <summary>
/// Counts BonusActivated events for one configured bonus and completes once the count reaches
/// NeededCount; the count also answers progress queries.
/// </summary>
public class LevelBonusActivationTrigger : Trigger
{
	public LevelBonus			LevelBonus;
	public int					NeededCount;

	private int					CurrentCount;

	public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
	{
		// Reset on every start, so re-enabling the owner counts again from zero.
		CurrentCount = 0;

		base.StartListening(updateDelegate, completeDelegate);

		StartListening(GameEventType.BonusActivated);
	}
	
	public override void StopListening()
	{
		base.StopListening();

		StopListening(GameEventType.BonusActivated);
	}

	protected override void OnEvent(GameEvent gameEvent)
	{
		LevelBonus bonus = gameEvent.Target as LevelBonus;
		// Bonuses match when their ToString results are equal, not by reference.
		if (bonus != null && bonus.ToString().Equals(LevelBonus.ToString()))
		{
			CurrentCount++;
			
			OnUpdate();
		}
		
		// Checked on every bonus event, matching or not. With NeededCount 3, the third matching
		// activation fires OnTrigger.
		if (CurrentCount >= NeededCount)
		{
			OnTrigger();
		}
	}

	public override void SetCurrentCount(int value)
	{
		CurrentCount = value;
	}

	public override int GetCountToComplete()
	{
		return NeededCount;
	}

	public override int GetCurrentCount()
	{
		return CurrentCount;
	}
}
