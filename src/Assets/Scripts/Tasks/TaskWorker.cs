/*
 * Makes a level object a worker resource. It joins the level's task manager while its path is
 * clear, claims a slot in the nearest home with room, runs to task targets and switches to the
 * task's worker states. Enabling defers setup by a frame and then subscribes to bonus and block
 * events; disabling undoes each step. Every add to the task manager is paired with +1 to the
 * level's count of this worker type and every removal with -1, so that count tracks pooled
 * workers. Speed is the product of the active SpeedUpWorkersBonus modifiers, written to the
 * animator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(LevelObject))]
public class TaskWorker : MonoBehaviour, IResource
{
	[SerializeField] private string			_WorkerType;
	[SerializeField] private Sprite			_WorkerIcon;
	[SerializeField] private int			_MinimalCountToShowInTooltip;
	[SerializeField] private int			_ScoresModifier;
	[SerializeField] private GameObject		_WorkerHomePrefab;
	[SerializeField] private string			_Description;
	
	private LevelObject						_LevelObject;
	private TaskInQueue						_CurrentTask;
	private string							PreviousStateName;
	private string							_WorkerHomeLevelObjectType;
	private LevelObjectUnits				_WorkerHome;
	private HashSet<LevelObject>			_possibleHomes;
	private HashSet<SpeedUpWorkersBonus>	_speedUpWorkersBonuses;
	private Coroutine						_delay;
	
	private int								currentTaskInSequenceIndex;

	public LevelObject LevelObject => _LevelObject;
	public Sprite ResourceIcon => _WorkerIcon;
	public string ResourceType => _WorkerType;
	public int MinimalCountToShowInTooltip => _MinimalCountToShowInTooltip;
	public int ScoresModifier => _ScoresModifier;
	public string Description => _Description;
	public TaskInQueue CurrentTask => _CurrentTask;
	
	public void Awake()
	{
		_speedUpWorkersBonuses = new HashSet<SpeedUpWorkersBonus>();
		_possibleHomes = new HashSet<LevelObject>();
		// The home type is read from the prefab once so homes can be looked up by type later.
		_WorkerHomeLevelObjectType = _WorkerHomePrefab.GetComponent<LevelObject>().LevelObjectType;
	}

	public void OnEnable()
	{
		_delay = StartCoroutine(DelayedEnable());
	}

	private IEnumerator DelayedEnable()
	{
		// Setup waits until the end of the frame; _LevelObject stays null until then.
		yield return new WaitForEndOfFrame();
		
		_LevelObject = gameObject.GetComponent<LevelObject>();
		SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusActivated, OnBonus);
		SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusDeactivated, OnBonus);
		SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectBlockChanged, UpdateBlocked);
		FindNearestHome();
		UpdateBlocked();
		UpdateSpeed();
	}
	
	public void OnDisable()
	{
		if (Level.Instance)
		{
			// Stops the deferred setup if the object is disabled before it ran.
			if (_delay != null)
			{
				StopCoroutine(_delay);
			}

			if (Level.Instance.TaskManager.ContainsWorker(this))
			{
				Level.Instance.ModifyResourceCount(_WorkerType, -1);
				Level.Instance.TaskManager.RemoveWorker(this);
			}

			if (SceneSingleton<GameEventDispatcher>.Instance != null)
			{
				SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusActivated, OnBonus);
				SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusDeactivated,
					OnBonus);
				SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectBlockChanged,
					UpdateBlocked);
			}

			if (_WorkerHome != null)
			{
				_WorkerHome.RemoveUnit(gameObject);
			}
		}
	}
	
	public void StartTask(TaskInQueue newTask)
	{
		_CurrentTask = newTask;
		// The prior state is kept so CancelTask can restore it.
		PreviousStateName = _LevelObject.CurrentStateName;
		_LevelObject.CurrentStateType = typeof(WorkerRunningState);
		if (_LevelObject.CurrentState != null && _LevelObject.CurrentState is WorkerRunningState)
		{
			(_LevelObject.CurrentState as WorkerRunningState).OnRunningCompleteHandler += OnRunningComplete;
			(_LevelObject.CurrentState as WorkerRunningState).RunTo(_CurrentTask.LevelObject, _CurrentTask.GetWorkerState(this));
		}
	}
	
	public void CompleteTask()
	{
		WorkerRunningState currentWorkerState = _LevelObject.CurrentState as WorkerRunningState;
		// If the running state cannot stop now, the flag is set on it instead and the state change
		// is not made here.
		if (currentWorkerState == null || currentWorkerState.CanStop())
		{
			LevelObject.CurrentStateName = CurrentTask.GetWorkerAfterState(this);
			_CurrentTask = null;
		}
		else if (currentWorkerState != null)
		{
			currentWorkerState.NeedToCancelTask = true;
		}
	}
	
	public void CancelTask()
	{
		WorkerRunningState currentWorkerState = _LevelObject.CurrentState as WorkerRunningState;
		if (currentWorkerState == null || currentWorkerState.CanStop())
		{
			// Cancelling returns to the state saved in StartTask, whereas completing moves to the
			// task's after-state.
			LevelObject.CurrentStateName = PreviousStateName;
			_CurrentTask = null;
		}
		else if (currentWorkerState != null)
		{
			currentWorkerState.NeedToCancelTask = true;
		}
	}

	public void OnRunningComplete()
	{
		// Ignores a run that finishes after the task was cleared.
		if (_CurrentTask == null)
		{
			return;
		}
		LevelObject.CurrentStateName = CurrentTask.GetWorkerState(this);
		// The target is told of the arrival only while it is waiting for workers.
		if (_CurrentTask != null && _CurrentTask.LevelObject != null && _CurrentTask.LevelObject.CurrentState != null 
		    && _CurrentTask.LevelObject.CurrentState is StateWaitingForWorkers)
		{
			(_CurrentTask.LevelObject.CurrentState as StateWaitingForWorkers).OnWorkerRunningComplete(this);
		}
	}

	private void UpdateBlocked(GameEvent gameEvent = null)
	{
		LevelObject lvlObject = gameEvent?.Target as LevelObject;
		// A null event means a direct call from setup, so the check runs for this worker; events
		// about other objects are ignored.
		if (lvlObject == _LevelObject || gameEvent == null)
		{
			if (!_LevelObject.IsPathBlocked())
			{
				if (!Level.Instance.TaskManager.ContainsWorker(this))
				{
					Level.Instance.ModifyResourceCount(_WorkerType, 1);
					Level.Instance.TaskManager.AddWorker(this);
				}
			}
			else
			{
				if (Level.Instance.TaskManager.ContainsWorker(this))
				{
					Level.Instance.ModifyResourceCount(_WorkerType, -1);
					Level.Instance.TaskManager.RemoveWorker(this);
				}
			}
		}
	}

	private void FindNearestHome()
	{
		Level.Instance.GetLevelObjectsOfType(_WorkerHomeLevelObjectType, ref _possibleHomes);
		_WorkerHome = null;
		float nearest = float.MaxValue;
		foreach (LevelObject home in _possibleHomes)
		{
			float distance = Vector3.Distance(transform.position, home.transform.position);
			LevelObjectUnits unitsScript = home.GetComponent<LevelObjectUnits>();
			// Picks the closest home with a free slot; if none has room, the worker is left
			// without a home.
			if (distance < nearest && unitsScript.GetFreeSlotsCount() > 0)
			{
				nearest = distance;
				_WorkerHome = unitsScript;
			}
		}
		
		if (_WorkerHome != null)
		{
			// The chosen home records this object so OnDisable can release the slot.
			_WorkerHome.AddUnit(gameObject);
		}
	}

	private void OnBonus(GameEvent gameEvent)
	{
		if (gameEvent.Target is SpeedUpWorkersBonus)
		{
			UpdateSpeed();
		}
	}

	private void UpdateSpeed()
	{
		float speedModifier = 1f;
		// Refills the set with the speed bonuses active for this object; modifiers 1.5 and 2 give
		// 3.
		Level.Instance.GetActiveBonuses(LevelObject, ref _speedUpWorkersBonuses);
		foreach (SpeedUpWorkersBonus bonus in _speedUpWorkersBonuses)
		{
			speedModifier *= bonus.GetSpeedModifier();
		}

		if (LevelObject == null || LevelObject.LevelObjectAnimator == null || LevelObject.LevelObjectAnimator.parameters == null)
		{
			return;
		}
		
		// Only animators that declare a SpeedMultiplier parameter are updated.
		if (LevelObject.LevelObjectAnimator.parameters.Any(x => x.name.Equals("SpeedMultiplier")))
		{
			LevelObject.LevelObjectAnimator.SetFloat("SpeedMultiplier", speedModifier);
		}
	}
}
