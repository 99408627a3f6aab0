/// <summary>
/// One worker slot of a queued task: the required worker type, the states to use during and after
/// the task, and the assigned worker, null until one is picked.
/// </summary>
public class TaskInQueueWorker
{
	public TaskWorker Worker;
	public string WorkerType;
	public string WorkerInTaskState;
	public string WorkerAfterTaskState;
}
