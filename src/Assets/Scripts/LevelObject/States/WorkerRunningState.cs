/*
 * Base running state that moves its object along a stack of waypoints filled by the level's road,
 * with the top being the next point. Update steps toward the top each frame and pops it within 0.1
 * units. When the stack empties it calls WayComplete, which fires OnRunningCompleteHandler and
 * then unsubscribes every handler, so listeners must re-register for each run. Disabling the state
 * also clears the path.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerRunningState : LevelObjectState 
{
    // Скорость передвижения.
    [SerializeField]
    private float BaseSpeed;

    // Список пройденных вейпоинтов.
    private System.Collections.Generic.Stack<WaypointParameters> Way;

    //Пока что эта переменная используется в состоянии Waiting for workers. Нужна для оповещения, что у одного из рабочих биржа кончилась.
    public bool NeedToCancelTask; 

    private float SpeedModifier = 1;

    private int CurrentAnimationIndex;

    private TaskWorker _taskWorker;

    private HashSet<SpeedUpWorkersBonus> _speedUpWorkersBonuses;

    public override void Awake()
    {
        base.Awake();
        _taskWorker = GetComponent<TaskWorker>();
        Way = new System.Collections.Generic.Stack<WaypointParameters>();
        if (_StateName == null)
        {
            enabled = false;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        StopRunning();
    }

    public void SetStateName(string newStateName)
    {
        _StateName = newStateName;
    }

    /// <summary>
    /// Succeeds only when the random path from working point 0 has more than one waypoint; the
    /// speed modifier is taken from the top one.
    /// </summary>
    public bool RunToRandomPoint()
    {
        if (Level.Instance != null)
        {
            Level.Instance.Road.GetRandomPath(_LevelObject.GetWorkingPointInWorldSpace(0), _LevelObject, ref Way);
        }
        
        if (Way.Count > 1)
        {
            SpeedModifier = Way.Peek().GetSpeedModifier();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills Way from working point 0 to targetWaypoint. An empty result leaves the object still,
    /// since Update does nothing without waypoints.
    /// </summary>
    public void RunTo(WaypointParameters targetWaypoint, bool ignoreObstacles = false)
    {
        if (Level.Instance != null)
        {
            Level.Instance.Road.GetDistanceAndFillPath(_LevelObject.GetWorkingPointInWorldSpace(0), targetWaypoint, false, ref Way, null, ignoreObstacles);
        }
        
        if (Way.Count > 0)
        {
            SpeedModifier = Way.Peek().GetSpeedModifier();
        }
    }

    public void RunTo(LevelObject levelObject, string workerState)
    {
        RunTo(levelObject.GetNearestWorkingPointForOccupying(LevelObject, workerState));
    } 

    protected virtual void WayComplete()
    {
        if (OnRunningCompleteHandler != null)
        {
            OnRunningCompleteHandler();
        }        
        StopRunning();     
        
    }

    public delegate void RunningCompleteDelegate();
    public event RunningCompleteDelegate OnRunningCompleteHandler;

    /// <summary>
    /// Removing each delegate in the invocation list clears all subscribers. The path-blocked flag
    /// is refreshed after the path is cleared.
    /// </summary>
    private void StopRunning()
    {
        Way.Clear();
        if (OnRunningCompleteHandler != null)
        {
            foreach (var d in OnRunningCompleteHandler.GetInvocationList())
            {
                OnRunningCompleteHandler -= (RunningCompleteDelegate)d;
            }
        }
        _LevelObject.UpdatePathBlocked();
    }

    /// <summary>
    /// Stopping is allowed only on animation index 0, the same condition the deferred
    /// NeedToCancelTask waits for.
    /// </summary>
    public bool CanStop()
    {
        return CurrentAnimationIndex == 0;
    }

    public virtual void Update()
    {
        if (Way.Count > 0)
        {
            if (CurrentAnimationIndex != Way.Peek().MultipleAnimationsIndex)
            {
                CurrentAnimationIndex = Way.Peek().MultipleAnimationsIndex;
                LevelObject.LevelObjectAnimator.SetInteger("AnimationIndex", CurrentAnimationIndex);
            }
                       

            float distance = Vector3.Distance(transform.position, Way.Peek().Position);

            if (distance < 0.1f)
            {
                SpeedModifier = Way.Peek().GetSpeedModifier();
                CurrentAnimationIndex = Way.Peek().MultipleAnimationsIndex;
                // On the final waypoint, a WorkingPoint turns the animator to its WorkerDirection
                // before the pop.
                if (Way.Count == 1 && Way.Peek() is WorkingPoint)
                {
                    AnimationWithDirection.SetAnimatorAngle(LevelObject.LevelObjectAnimator, (Way.Peek() as WorkingPoint).WorkerDirection);
                }
                Way.Pop();

                if (Way.Count == 0)
                {
                    WayComplete();
                    return;
                }
            }

            if (_speedUpWorkersBonuses == null)
            {
                _speedUpWorkersBonuses = new HashSet<SpeedUpWorkersBonus>();
            }
            // The stored modifier applies only while it equals the current waypoint's modifier,
            // otherwise 1 is used, and bonuses then multiply. E.g. BaseSpeed 2, deltaTime 0.02, a
            // matching modifier of 1.5 and a bonus of 2 move 0.12 units this frame.
            float currentSpeed = BaseSpeed * Time.deltaTime * (SpeedModifier == Way.Peek().GetSpeedModifier() ? SpeedModifier : 1);
            if (Level.Instance != null)
            {
                Level.Instance.GetActiveBonuses<SpeedUpWorkersBonus>(LevelObject, ref _speedUpWorkersBonuses);
            }
            foreach(SpeedUpWorkersBonus speedUpWorkerBonus in _speedUpWorkersBonuses)
            {
                currentSpeed *= speedUpWorkerBonus.GetSpeedModifier();
            }
            AnimationWithDirection.SetAnimatorAngle(LevelObject.LevelObjectAnimator, transform.position, Way.Peek().Position);
            transform.position = Vector3.MoveTowards(transform.position, Way.Peek().Position, currentSpeed);

            // A pending cancel waits until the worker is on animation index 0 and a TaskWorker is
            // attached.
            if (NeedToCancelTask && CurrentAnimationIndex == 0 && _taskWorker != null)
            {
                NeedToCancelTask = false;
                _taskWorker.CancelTask();
            }
        }
    }
}
