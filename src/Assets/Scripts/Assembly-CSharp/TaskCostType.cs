/// <summary>
/// Kinds of task cost: ResourceCost 0, WorkerCost 1, LevelGoalCost 2.
/// </summary>
public enum TaskCostType
{
	ResourceCost,
	WorkerCost,
	LevelGoalCost
}
