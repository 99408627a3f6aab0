/*
 * Holds one serialized requirement of a task, either a resource amount or a level goal, plus the
 * worker state names used during and after the work.
 */
using UnityEngine;

[System.Serializable]
public class TaskCost
{
	[SerializeField] private TaskCostType		CostType;
	[SerializeField] private GameObject			ResourcePrefab;
	[SerializeField] private int				ResourceCount;
	[SerializeField] private string				_TaskWorkerState;
	[SerializeField] private string				_TaskWorkerStateAfter;
	[SerializeField] private int				GoalIndex;

	/// <summary>
	/// Copy constructor, so a count can be changed without touching the source.
	/// </summary>
	public TaskCost(TaskCost taskCost)
	{
		CostType = taskCost.CostType;
		ResourcePrefab = taskCost.ResourcePrefab;
		ResourceCount = taskCost.ResourceCount;
		_TaskWorkerState = taskCost._TaskWorkerState;
		_TaskWorkerStateAfter = taskCost._TaskWorkerStateAfter;
		GoalIndex = taskCost.GoalIndex;
	}
	
	public TaskCostType GetCostType()
	{
		return CostType;
	}
	
	public bool IsAvailable()
	{
		// Goal costs ignore the resource fields and depend only on the goal at GoalIndex.
		if (CostType == TaskCostType.LevelGoalCost)
		{
			return Level.Instance.IsGoalComplete(GoalIndex);
		}
		// A resource cost is met when the level holds at least ResourceCount of that prefab.
		return ResourceCount <= Level.Instance.GetResourceCount(ResourcePrefab);
	}
	
	public Sprite GetIcon()
	{
		return ResourcePrefab.GetComponentInChildren<IResource>().ResourceIcon;
	}

	public int GetMinimalCountToShowInTooltip()
	{
		return ResourcePrefab != null
			? ResourcePrefab.GetComponentInChildren<IResource>().MinimalCountToShowInTooltip
			: 0;
	}
	
	public void SetCount(int count)
	{
		ResourceCount = count;
	}

	public int GetCount()
	{
		// Goal costs report a one-based number: GoalIndex 0 gives 1.
		return CostType == TaskCostType.LevelGoalCost ? GoalIndex + 1 : ResourceCount;
	}

	public string GetResourceType()
	{
		return ResourcePrefab != null ? ResourcePrefab.name : "Goal";
	}

	public string TaskWorkerState => _TaskWorkerState;

	public string TaskWorkerStateAfter => _TaskWorkerStateAfter;
}
