using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunningState : WorkerRunningState 
{
    // Целевая точка, куда должен направиться персонаж.
    [SerializeField]
    private Waypoint TargetPosition;

    public override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(PerformStartRunning());
    }

    /// <summary>
    /// Процесс перемещения персонажа. Персонаж запускается по уже известным параметрам.
    /// </summary>
    protected virtual void StartRunning()
    {
        // StopRunning drops every completion handler after each run, so the handler is added again
        // on every start.
        OnRunningCompleteHandler += OnArrival;
        // With no target, RunTo is never called and OnArrival never fires, so the state waits
        // here.
        if (TargetPosition != null)
        {
            RunTo(TargetPosition.GetParameters());
        }
    }
    private IEnumerator PerformStartRunning()
    {
        // We need to wait to make state componentа has been completelly activated.
        yield return new WaitForEndOfFrame();
        StartRunning();
    }

    /// <summary>
    /// Завершился процесс перемещения персонажа, перходим в следующее состояние.
    /// </summary>
    private void OnArrival()
    {
        // Cleared so enabling again does not run to the same point.
        TargetPosition = null;
        GotoNextState();
    }
}
