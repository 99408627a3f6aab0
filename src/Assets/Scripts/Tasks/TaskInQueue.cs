/*
 * Holds one queued task: the target object, its state name before the task, the costs taken when
 * it was queued, and one worker slot per required worker. The lookups scan the slots in order and
 * return null when the worker holds none of them.
 */
using System.Collections.Generic;

public class TaskInQueue
{
	public LevelObject LevelObject;
	public Task Task;
	public List<TaskInQueueWorker> Workers;
	public string PreviousStateName;
	public List<TaskCost> ActualCosts;

	public string GetWorkerState(TaskWorker taskWorker)
	{
		for (int i = 0; i < Workers.Count; i++)
		{
			TaskInQueueWorker worker = Workers[i];
			if (worker.Worker == taskWorker)
			{
				return worker.WorkerInTaskState;
			}
		}
		
		return null;
	}
	
	public string GetWorkerAfterState(TaskWorker taskWorker)
	{
		for (int i = 0; i < Workers.Count; i++)
		{
			TaskInQueueWorker worker = Workers[i];
			if (worker.Worker == taskWorker)
			{
				return worker.WorkerAfterTaskState;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Counts slots still waiting for a worker; a task that needs three workers and has one
	/// assigned returns 2.
	/// </summary>
	public int GetRemainWorkersCount()
	{
		int result = 0;
		
		for (int i = 0; i < Workers.Count; i++)
		{
			TaskInQueueWorker worker = Workers[i];
			if (worker.Worker == null)
			{
				result++;
			}
		}
		
		return result;
	}
}
