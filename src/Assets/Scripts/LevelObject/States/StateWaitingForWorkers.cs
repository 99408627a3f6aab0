/*
 * Waiting state that shows the task mark while enabled and holds the task assigned to it. One
 * worker arriving moves it on, and a click cancels the task.
 */
using UnityEngine;

public class StateWaitingForWorkers : LevelObjectState
{
    // Задача.
    protected TaskInQueue CurrentTask;
    public override void OnEnable()
    {
        base.OnEnable();
        _LevelObject.ShowTaskMark(true);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        _LevelObject.ShowTaskMark(false);
    }

    /// <summary>
    /// Получение задачи.
    /// </summary>
    /// <param name="taskInQueue">Задача</param>
    public virtual void SetWorkersTask(TaskInQueue taskInQueue)
    {
        CurrentTask = taskInQueue;
    }

    /// <summary>
    /// Один из рабочих добрался до обьекта.
    /// </summary>
    public virtual void OnWorkerRunningComplete(TaskWorker worker)
    {
        GotoNextState();
    }

    /// <summary>
    /// Before this object is replaced, the task is repointed at the next object and its working
    /// points are handed over.
    /// </summary>
    protected override void PrepareForDestroyBeforeNextPrefab(LevelObject nextLevelObject)
    {
        base.PrepareForDestroyBeforeNextPrefab(nextLevelObject);
        CurrentTask.LevelObject = nextLevelObject;

        nextLevelObject.InheritWorkingPoints(_LevelObject);
    }

    /// <summary>
    /// Passes the task on only when the new object's current state is also a waiting state.
    /// </summary>
    protected override void PrepareNextPrefab(LevelObject nextLevelObject)
    {
        if (nextLevelObject.CurrentState is StateWaitingForWorkers)
        {
            (nextLevelObject.CurrentState as StateWaitingForWorkers).SetWorkersTask(CurrentTask);
        }
    }

    /// <summary>
    /// Обработка взаимодействия с мышью.
    /// </summary>
    public override void OnCollidersMouseDown()
    {
        base.OnCollidersMouseDown();

        Level.Instance.TaskManager.CancelTask(CurrentTask);
    }
}
