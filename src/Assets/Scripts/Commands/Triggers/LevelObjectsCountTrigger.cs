/*
 * Tracks how many level objects of one type exist by recounting the whole level on every state
 * change; the trigger is complete while that number is at or below NeededCount.
 */
using System.Collections.Generic;

public class LevelObjectsCountTrigger : Trigger
{
	public string									LevelObjectType;
	public int										NeededCount;

	private int										_currentCount;
	private HashSet<LevelObject>					_levelObjects;
	
	public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
	{
		_levelObjects = new HashSet<LevelObject>();
		
		base.StartListening(updateDelegate, completeDelegate);

		StartListening(GameEventType.LevelObjectStateChanged);
	}

	private void OnDestroy()
	{
		StopListening(GameEventType.LevelObjectStateChanged);
	}

	public override int GetCountToComplete()
	{
		return 4;
	}

	public override int GetCurrentCount()
	{
		// Progress is measured as the drop from a ceiling of 4: with 3 matching objects this
		// returns 1 of 4.
		return 4 - _currentCount;
	}

	protected override void OnEvent(GameEvent gameEvent)
	{
		Level.Instance.GetLevelObjects(ref _levelObjects);
		_currentCount = 0;

		foreach (LevelObject levelObject in _levelObjects)
		{
			if (levelObject.LevelObjectType == LevelObjectType)
			{
				_currentCount++;
			}
		}

		// Clamped so that GetCurrentCount never drops below zero.
		if (_currentCount > 4)
		{
			_currentCount = 4;
		}
		
		// Completion is signalled through CallDelegate directly, because OnTrigger is empty here.
		// It can also be lost: if the count rises above NeededCount again, the flag is cleared and
		// only an update is sent.
		if (_currentCount <= NeededCount)
		{
			_Complete = true;
			CallDelegate();
		}
		else
		{
			if (_Complete)
			{
				_Complete = false;
			}
			
			OnUpdate();
		}
	}

	protected override void OnTrigger()
	{
		
	}
}
