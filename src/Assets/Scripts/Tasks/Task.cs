/*
 * Describes a task placed on a level object: its costs, whether it can start now, and its costs
 * after active reduction bonuses. SetOwner must be called first, since both queries use the owner
 * to find bonuses and attackers. The hash sets are created on first use and refilled through Level
 * on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Task
{
	[SerializeField] private List<TaskCost>		TaskCosts;
	public TooltipType							TooltipType;
	public TaskIcon								TaskIcon;
	public string								TaskName;
	public BaseStateDescription					TargetStateDescription;

	private LevelObject							Owner;

	private HashSet<ReduceTaskCostBonus>		_bonuses;
	private HashSet<LevelObject>				_gangsters;
	private HashSet<LevelObject>				_ghosts;
	private HashSet<LevelObject>				_tornados;
	
	public List<TaskCost> GetCurrentCosts()
	{
		List<TaskCost> currentCosts = new List<TaskCost>();
		
		if (_bonuses == null)
		{
			_bonuses = new HashSet<ReduceTaskCostBonus>();
		}
		// Fills the set with the reduction bonuses active for the owner.
		Level.Instance.GetActiveBonuses(Owner, ref _bonuses);

		for (int i = 0; i < TaskCosts.Count; i++)
		{
			TaskCost cost = TaskCosts[i];
			// Each cost is copied so the serialized list keeps its base values.
			TaskCost newCost = new TaskCost(cost);
			
			if (cost.GetCostType() == TaskCostType.ResourceCost)
			{
				float modifier = 1.0f;
				
				foreach (ReduceTaskCostBonus bonus in _bonuses)
				{
					modifier *= bonus.GetCostModifier();
				}
				
				if (cost.GetCostType() == TaskCostType.ResourceCost)
				{
					// Bonus modifiers multiply together and divide the count: 10 with two
					// modifiers of 1.25 gives 10 / 1.5625 = 6.4, rounded to 6.
					newCost.SetCount(Mathf.RoundToInt(cost.GetCount() / modifier));
				}
			}

			currentCosts.Add(newCost);
		}
		
		return currentCosts;
	}

	public void SetOwner(LevelObject owner)
	{
		Owner = owner;
	}
	
	public bool IsTaskAvailable()
	{
		if (_gangsters == null)
		{
			_gangsters = new HashSet<LevelObject>();
		}
		if (_ghosts == null)
		{
			_ghosts = new HashSet<LevelObject>();
		}
		if (_tornados == null)
		{
			_tornados = new HashSet<LevelObject>();
		}
		Level.Instance.GetLevelObjectsOfType("Gangster", ref _gangsters);
		Level.Instance.GetLevelObjectsOfType("Ghost", ref _ghosts);
		Level.Instance.GetLevelObjectsOfType("Tornado", ref _tornados);

		// A gangster, ghost or tornado in a DamagingState aimed at the owner blocks the task
		// whatever the costs are.
		foreach (LevelObject gangster in _gangsters)
		{
			if (gangster.CurrentState is DamagingState && (gangster.CurrentState as DamagingState).Target == Owner)
			{
				return false;
			}
		}

		foreach (LevelObject ghost in _ghosts)
		{
			if (ghost.CurrentState is DamagingState && (ghost.CurrentState as DamagingState).Target == Owner)
			{
				return false;
			}
		}
		
		foreach (LevelObject tornado in _tornados)
		{
			if (tornado.CurrentState is DamagingState && (tornado.CurrentState as DamagingState).Target == Owner)
			{
				return false;
			}
		}

		// Availability checks the base costs, not the bonus-reduced ones.
		for (int i = 0; i < TaskCosts.Count; i++)
		{
			TaskCost cost = TaskCosts[i];
			if (!cost.IsAvailable())
			{
				return false;
			}
		}

		return true;
	}
}
