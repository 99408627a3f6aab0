/*
 * While enabled, repeatedly queues the first task of each affected level object's current state,
 * for as long as that object stays in that state. EnableBonus starts a watcher for each affected
 * object on the level and subscribes to state changes, so an object entering a new state gets a
 * new watcher. DisableBonus unsubscribes, and running watchers end at their next IsActive check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Auto Task Bonus", fileName = "AutoTaskBonus")]
public class AutoTaskBonus : ModificatorBonus
{
	[SerializeField]
	private float TimeDelay;

	/// <summary>
	/// The level objects.
	/// </summary>
	private HashSet<LevelObject> _levelObjects;

	public override void EnableBonus ()
	{
		base.EnableBonus ();
		if (_levelObjects == null)
		{
			_levelObjects = new HashSet<LevelObject>();
		}
		_levelObjects.Clear();
		if (Level.Instance != null)
		{
			Level.Instance.GetLevelObjects(ref _levelObjects);
		}
		foreach (LevelObject levelObject in _levelObjects)
		{
			if (IsLevelObjectAffected(levelObject) && Level.Instance != null)
			{
				// Coroutines run on Level because a ScriptableObject cannot start them itself.
				Level.Instance.StartCoroutine(PerformTask(levelObject));
			}
		}
		if (SceneSingleton<GameEventDispatcher>.Instance != null)
		{
			SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectStateChanged, OnLevelObjectStateChanged);
		}
	}

	public override void DisableBonus ()
	{
		base.DisableBonus ();

		if (SceneSingleton<GameEventDispatcher>.Instance != null)
		{
			SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectStateChanged, OnLevelObjectStateChanged);
		}
	}

	/// <summary>
	/// Определят, показывать ли бонус в панели инвентаря
	/// </summary>
	/// <returns><c>true</c>, if in panel was actived, <c>false</c> otherwise.</returns>
	public override bool ActiveInPanel ()
	{
		return Level.Instance != null && Level.Instance.HasOnLevelBonuses ();
	}

	/// <summary>
	/// Handles event of OnLevelObjectStateChanged.
	/// </summary>
	/// <param name="gameEvent">Game event.</param>
	private void OnLevelObjectStateChanged(GameEvent gameEvent)
	{
		LevelObject levelObject = gameEvent.Target as LevelObject;

		if (IsLevelObjectAffected(levelObject) && Level.Instance != null)
		{
			Level.Instance.StartCoroutine(PerformTask(levelObject));
		}
	}

	/// <summary>
	/// Performs the task.
	/// </summary>
	/// <returns>The task.</returns>
	/// <param name="targetLevelObject">Target level object.</param>
	private IEnumerator PerformTask(LevelObject targetLevelObject)
	{
		string startStateName = targetLevelObject.CurrentStateName;

		WaitForSeconds wait = new WaitForSeconds(TimeDelay);

		// With TimeDelay 2, a task is added every 2 seconds until the state changes or the bonus
		// is disabled; the loop then ends, leaving any new state to the watcher started by
		// OnLevelObjectStateChanged.
		while (IsActive() && startStateName == targetLevelObject.CurrentStateName)
		{
			yield return wait;

			// Rechecked after the wait so no task is queued for a state the object left in the
			// meantime.
			if (startStateName == targetLevelObject.CurrentStateName && Level.Instance != null)
			{
				Level.Instance.TaskManager.AddTask(targetLevelObject, targetLevelObject.CurrentState.Tasks[0]);
			}
		}
	}
}
