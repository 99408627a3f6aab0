/*
 * Queues tasks on level objects and assigns idle workers to them. AddTask checks the costs, moves
 * the object into the task's target state, queues the task and deducts resources. A coroutine then
 * fills open worker slots each frame with the nearest matching idle worker. CancelTask restores
 * the state and refunds resources, while CompleteTask only releases workers and working points, so
 * resources stay spent.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class TaskManager
{
	private System.Collections.Generic.List<TaskWorker>		TaskWorkers;
	private System.Collections.Generic.List<TaskInQueue>	TasksQueue;

	public TaskManager()
	{
		TaskWorkers = new System.Collections.Generic.List<TaskWorker>();
		TasksQueue = new System.Collections.Generic.List<TaskInQueue>();
		// The loop runs on the level's MonoBehaviour, so Level.Instance must exist when a
		// TaskManager is built. The loop stops if that object is destroyed or deactivated.
		Level.Instance.StartCoroutine(CheckTasksToStart());
	}

	public bool ContainsWorker(TaskWorker worker)
	{
		return TaskWorkers.Contains(worker);
	}
	
	public void AddWorker(TaskWorker newWorker)
	{
		TaskWorkers.Add(newWorker);
	}
	
	public void RemoveWorker(TaskWorker worker)
	{
		TaskWorkers.Remove(worker);
	}
	
	public void AddTask(LevelObject levelObject, Task task)
	{
		TaskInQueue newTask = new TaskInQueue();
		newTask.Workers = new System.Collections.Generic.List<TaskInQueueWorker>();
		
		newTask.ActualCosts = task.GetCurrentCosts();
		// Each worker cost adds one slot per unit of its count, so a cost of 2 workers adds two
		// slots with the same states. Any unavailable cost returns before the state, the queue or
		// the resources are touched.
		for (int i = 0; i < newTask.ActualCosts.Count; i++)
		{
			TaskCost cost = newTask.ActualCosts[i];
			if (cost.GetCostType() == TaskCostType.WorkerCost)
			{
				for (int j = 0; j < cost.GetCount(); j++)
				{
					TaskInQueueWorker worker = new TaskInQueueWorker();
					worker.WorkerType = cost.GetResourceType();
					worker.WorkerInTaskState = cost.TaskWorkerState;
					worker.WorkerAfterTaskState = cost.TaskWorkerStateAfter;
					newTask.Workers.Add(worker);
				}
			}

			if (!cost.IsAvailable())
			{
				return;
			}
		}
		
		// Saved before the state changes so that CancelTask can restore it.
		newTask.PreviousStateName = levelObject.CurrentStateName;
		newTask.LevelObject = levelObject;
		newTask.Task = task;
		levelObject.CurrentStateName = task.TargetStateDescription.GetStateName();
		if (levelObject.CurrentState is StateWaitingForWorkers)
		{
			(levelObject.CurrentState as StateWaitingForWorkers).SetWorkersTask(newTask);
		}
		
		TasksQueue.Add(newTask);
		// Resource costs are subtracted as count times -1, and CancelTask adds them back with +1.
		// Worker costs are skipped here.
		UpdateLevelResources(newTask, -1);
	}
	
	public void CancelTask(TaskInQueue taskInQueue)
	{
		taskInQueue.LevelObject.CurrentStateName = taskInQueue.PreviousStateName;
		
		for (int i = 0; i < taskInQueue.Workers.Count; i++)
		{
			TaskInQueueWorker worker = taskInQueue.Workers[i];
			if (worker.Worker != null)
			{
				worker.Worker.CancelTask();
			}
		}
		
		taskInQueue.LevelObject.FreeWorkingPoints();
		TasksQueue.Remove(taskInQueue);
		UpdateLevelResources(taskInQueue, 1);
	}
	
	public void CompleteTask(TaskInQueue taskInQueue)
	{
		taskInQueue.LevelObject.FreeWorkingPoints();
		
		for (int i = 0; i < taskInQueue.Workers.Count; i++)
		{
			TaskInQueueWorker worker = taskInQueue.Workers[i];
			if (worker.Worker != null)
			{
				worker.Worker.CompleteTask();
			}
		}
		
		TasksQueue.Remove(taskInQueue);
	}
	
	private void UpdateLevelResources(TaskInQueue taskInQueue, int modifier)
	{
		for (int i = 0; i < taskInQueue.ActualCosts.Count; i++)
		{
			TaskCost cost = taskInQueue.ActualCosts[i];
			if (cost.GetCostType() == TaskCostType.ResourceCost)
			{
				Level.Instance.ModifyResourceCount(cost.GetResourceType(), cost.GetCount() * modifier);
			}
		}
	}
	
	private IEnumerator CheckTasksToStart()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();

		while (true)
		{
			yield return wait;
			// Each task gets at most one worker per frame. The chosen worker is idle, has an
			// unblocked path, and has the shortest road distance to a working point for an open
			// slot of its type. For example, with idle workers at distances 5 and 3, the worker at
			// 3 takes the slot, and the other can fill a remaining slot on a later frame.
			for (int i = 0; i < TasksQueue.Count; i++)
			{
				TaskInQueue task = TasksQueue[i];
				float distance = float.MaxValue;
				TaskWorker nearestWorker = null;
				TaskInQueueWorker nearestTaskWorker = null;
				
				for (int j = 0; j < TaskWorkers.Count; j++)
				{
					TaskWorker worker = TaskWorkers[j];
					
					if (!worker.LevelObject.IsPathBlocked() && worker.CurrentTask == null)
					{
						for (int k = 0; k < task.Workers.Count; k++)
						{
							TaskInQueueWorker taskInQueueWorker = task.Workers[k];
							if (taskInQueueWorker.Worker == null)
							{
								if (taskInQueueWorker.WorkerType == worker.ResourceType)
								{
									WorkingPoint point = task.LevelObject.GetNearestWorkingPoint(worker.LevelObject,
										taskInQueueWorker.WorkerInTaskState);
									if (point != null)
									{
										float checkDistance = Level.Instance.Road.GetDistance(worker.transform.position, point);

										if (checkDistance < distance)
										{
											distance = checkDistance;
											nearestWorker = worker;
											nearestTaskWorker = taskInQueueWorker;
										}
										
										// Stops at the first open slot of this worker's type that
										// has a working point, so each worker is measured against
										// one slot only.
										break;
									}
								}
							}
						}
					}
				}
				
				if (nearestWorker != null)
				{
					nearestTaskWorker.Worker = nearestWorker;
					SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelTaskStarted, task.Task));
					nearestWorker.StartTask(task);
				}
			}
		}
	}
}
