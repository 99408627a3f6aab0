/*
 * Task state whose timer starts when a task is set and is recomputed when each worker arrives or a
 * worker speed-up bonus changes. While active it hides the task mark and enables fade effects.
 * When the timer ends it completes the task through the task manager and moves to the next state.
 * Clicks are ignored in this state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Состояние ожидания и выполнения задачи с рабочим.
/// </summary>
[RequireComponent(typeof(LevelObjectTimer))]
public class StateWithWorkers : StateWaitingForWorkers
{
    // Время выполнения задачи.
    [SerializeField]
    private float TimeToComplete;
    [SerializeField]
    private bool ShowDust;

    private HashSet<SpeedUpWorkersBonus> _speedUpWorkersBonuses;
    private HashSet<StateWithWorkersTimeBonus> _stateWithWorkersTimeBonuses;


    // Ссылка  на компонент иконки отсчета.
    private LevelObjectTimer Timer;

    // Количество рабочих, прибывших на выполнение задачи.
    private int WorkersArrived;

    /// <summary>
    /// Получение задачи.
    /// </summary>
    /// <param name="taskInQueue">Задача</param>
    public override void SetWorkersTask(TaskInQueue taskInQueue)
    {
        base.SetWorkersTask(taskInQueue);
        RefreshTimer();
    }

    /// <summary>
    /// Один из рабочих добрался до обьекта.
    /// </summary>
    public override void OnWorkerRunningComplete(TaskWorker worker)
    {
        // Each arrival switches the worker's level object to the state the task assigns it, then
        // recomputes the time, which drops as reserveTime falls.
        WorkersArrived++;
        worker.LevelObject.CurrentStateName = CurrentTask.GetWorkerState(worker);
        RefreshTimer();
    }

    public override void Awake()
    {        
        base.Awake();
        Timer = GetComponent<LevelObjectTimer>();
    }


    public override void OnEnable()
    {        
        base.OnEnable();
        WorkersArrived = 1;
        _LevelObject.ShowTaskMark(false);
        foreach (var fade in _LevelObject.FadeEffects)
        {
            fade.enabled = true;
        }
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusActivated, OnBonus);
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusDeactivated, OnBonus);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Listeners are removed only while the dispatcher still exists.
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusActivated, OnBonus);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusDeactivated, OnBonus);
        }
    }

    /// <summary>
    /// Обработка взаимодействия с мышью уже после получения задачи - ничего не делаем.
    /// </summary>
    public override void OnCollidersMouseDown()
    {
    }

    /// <summary>
    /// Reacts to any SpeedUpWorkersBonus event, whichever object it affects.
    /// </summary>
    private void OnBonus(GameEvent gameEvent)
    {
        if (gameEvent.Target is SpeedUpWorkersBonus)
        {
            RefreshTimer();
        }
    }

    /// <summary>
    /// Запуск таймера.
    /// </summary>
    private void RefreshTimer()
    {
        // Averages the bonus-multiplied speeds of workers that are set, scales TimeToComplete by
        // state time bonuses, and adds one time unit per worker not yet arrived. E.g.
        // TimeToComplete 10 with a 0.5 bonus gives 5; speeds 1 and 2 average 1.5; 2 workers with 1
        // remaining and 1 arrived give reserveTime 2; value = 5 * 3 / 1.5 = 10.
        float countModifier = 0;
        int workersCount = 0;
        if (_speedUpWorkersBonuses == null)
        {
            _speedUpWorkersBonuses = new HashSet<SpeedUpWorkersBonus>();
        }
        foreach (var worker in CurrentTask.Workers)
        {
            if (worker.Worker != null)
            {
                float countSpeedModifier = 1;
                Level.Instance.GetActiveBonuses<SpeedUpWorkersBonus>(worker.Worker.LevelObject, ref _speedUpWorkersBonuses);
                foreach (SpeedUpWorkersBonus bonus in _speedUpWorkersBonuses)
                {
                    countSpeedModifier *= bonus.GetSpeedModifier();
                }
                countModifier += countSpeedModifier;
                workersCount++;
            }
        }
        float averageSpeedModifier = (countModifier / workersCount);
        float stateTimeModifier = TimeToComplete;
        if (_stateWithWorkersTimeBonuses == null)
        {
            _stateWithWorkersTimeBonuses = new HashSet<StateWithWorkersTimeBonus>();
        }
        Level.Instance.GetActiveBonuses<StateWithWorkersTimeBonus>(LevelObject, ref _stateWithWorkersTimeBonuses);
        foreach (StateWithWorkersTimeBonus bonus in _stateWithWorkersTimeBonuses)
        {
            stateTimeModifier *= bonus.TimeModifier;
        }
        float reserveTime = CurrentTask.Workers.Count + CurrentTask.GetRemainWorkersCount() - WorkersArrived;
        float value = stateTimeModifier * (1 + reserveTime) / averageSpeedModifier;

        // The timer resumes at its passed fraction. value is then cut by Timer.PercentPassed, e.g.
        // 10 at 0.4 gives 6, and that remainder drives the animation and the optional dust.
        Timer.StartTimer(value, Timer.PercentPassed, OnTimerComplete);
        value -= value * Timer.PercentPassed;
        LevelObject.LevelObjectAnimator.SetFloat("AnimationTime", value);
        if(ShowDust)
        {
            _LevelObject.ShowDust(value);
        }
    }

    /// <summary>
    /// Завершение таймера.
    /// </summary>
    private void OnTimerComplete()
    {   
        // Hides dust and disables fade effects before completing the task and leaving the state.
        _LevelObject.HideDust();     
        foreach(var fade in _LevelObject.FadeEffects)
        {
            fade.enabled = false;
        }
        Level.Instance.TaskManager.CompleteTask(CurrentTask);
        GotoNextState();
    }
	
}
