/*
 * Runs a level object as a state machine over the LevelObjectState components on its GameObject.
 * Awake keeps the first enabled state as current. SetState switches by disabling the old state,
 * playing the same-named animator state, enabling the new one and dispatching
 * LevelObjectStateChanged. States passed to RemoveState drop out of every lookup. While enabled,
 * the object recomputes whether the road reaches its first working point whenever a pathblocker
 * changes, and it hands out working points as world-space copies while keeping occupancy on the
 * stored points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A level object: its states are the LevelObjectState components beside it, one of them current.
public class LevelObject : MonoBehaviour, IOnLevelMouseHandler
{
    [SerializeField] private string _LevelObjectType;
    [SerializeField] private int _LevelObjectGrade;
    [SerializeField] private Animator _LevelObjectAnimator;
    [SerializeField] private List<Behaviour> _FadeEffects = new List<Behaviour>();
    // Working points, relative to the object's position.
    [SerializeField] private List<WorkingPoint> _WorkingPoints = new List<WorkingPoint>();
    [SerializeField] private GameObject _TaskMark;
    [SerializeField] private GameObject _Dust;
    [SerializeField] private LevelObjectSortablePart _SortablePart;

    /// <summary>
    /// States listed here count as absent for lookups and for both setters; the components stay on
    /// the object, and nothing here takes a state off the list.
    /// </summary>
    private readonly List<LevelObjectState> _RemovedStates = new List<LevelObjectState>();
    /// <summary>
    /// Result of the last UpdatePathBlocked; it starts false, so the first blocked result
    /// dispatches LevelObjectBlockChanged.
    /// </summary>
    private bool _PathBlocked;
    /// <summary>
    /// Makes the tooltip show once per hover instead of on every MouseOver call; MouseOut clears
    /// it.
    /// </summary>
    private bool _MouseIsOver;
    private Coroutine _DustCoroutine;

    public string LevelObjectType => _LevelObjectType;
    public int LevelObjectGrade => _LevelObjectGrade;
    public Animator LevelObjectAnimator => _LevelObjectAnimator;
    public List<Behaviour> FadeEffects => _FadeEffects;

    public LevelObjectState CurrentState { get; private set; }

    // A hidden object takes no mouse; the fog's mask and the hiding areas' sprite alpha are its looks.
    public bool Hidden { get; set; }

    /// <summary>
    /// An unknown or removed name reaches SetState as null, which logs a warning and keeps the
    /// current state.
    /// </summary>
    public string CurrentStateName
    {
        get { return CurrentState != null ? CurrentState.StateName : null; }
        set { SetState(GetStateComponentByName(value)); }
    }

    public Type CurrentStateType
    {
        get { return CurrentState != null ? CurrentState.GetType() : null; }
        set
        {
            // GetComponent returns the first component of that type; if it is not a
            // LevelObjectState or was removed, only a warning follows.
            LevelObjectState state = gameObject.GetComponent(value) as LevelObjectState;
            SetState(_RemovedStates.Contains(state) ? null : state);
        }
    }

    // The state enabled in the scene or prefab is the first current state.
    public void Awake()
    {
        foreach (LevelObjectState state in GetComponents<LevelObjectState>())
        {
            // Only the first enabled state is kept and every other state is disabled: with A off,
            // B on and C on, B becomes current and C is switched off. With none enabled,
            // CurrentState stays null and no animation plays.
            if (state.enabled && CurrentState == null)
            {
                CurrentState = state;
            }
            else
            {
                state.enabled = false;
            }
        }
        PlayStateAnimation();
    }

    // The animator has a state of the same name for each of the object's states.
    private void PlayStateAnimation()
    {
        if (_LevelObjectAnimator != null && CurrentState != null)
        {
            _LevelObjectAnimator.Play(AnimatorStringsHashesCache.GetStringHash(CurrentState.StateName));
        }
    }

    public void OnEnable()
    {
        // Subscribed only while enabled, so a disabled object does not recompute path blocking.
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.PathblockerAdded, OnPathblockersChanged);
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.PathblockerRemoved, OnPathblockersChanged);
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectEnable, this));
    }

    public void OnDisable()
    {
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.PathblockerAdded, OnPathblockersChanged);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.PathblockerRemoved, OnPathblockersChanged);
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectDisable, this));
        }
    }

    public void OnDestroy()
    {
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectDestroyed, this));
        }
    }

    private void SetState(LevelObjectState newState)
    {
        if (newState == null)
        {
            Debug.LogWarning(name + ": no such state");
            return;
        }
        // The old state is disabled before CurrentState changes and the new one is enabled
        // afterwards, so the new state's OnEnable already sees itself as current. Setting the
        // current state again disables it, re-enables it and still dispatches the event.
        LevelObjectState oldState = CurrentState;
        if (oldState != null)
        {
            oldState.enabled = false;
            if (Level.Instance != null && Level.Instance.LevelUi != null)
            {
                Level.Instance.ContextMenu.HideMenu(oldState);
            }
        }
        CurrentState = newState;
        PlayStateAnimation();
        newState.enabled = true;
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectStateChanged, this));
    }

    public bool HasState(string stateName)
    {
        return GetStateComponentByName(stateName) != null;
    }

    public LevelObjectState GetStateComponentByName(string stateName)
    {
        // Scans the components on every call; the first non-removed match wins, and no match gives
        // null.
        foreach (LevelObjectState state in GetComponents<LevelObjectState>())
        {
            if (state.StateName == stateName && !_RemovedStates.Contains(state))
            {
                return state;
            }
        }
        return null;
    }

    public T GetStateComponentByType<T>() where T : LevelObjectState
    {
        // Only the first component of type T is considered: if it was removed, the result is null
        // even when another T is present.
        T state = GetComponent<T>();
        return _RemovedStates.Contains(state) ? null : state;
    }

    // The state is gone for good: no task or transition reaches it again.
    public void RemoveState(LevelObjectState state)
    {
        // Duplicates are ignored, and CurrentState is left as it is even when it is the removed
        // state.
        if (!_RemovedStates.Contains(state))
        {
            _RemovedStates.Add(state);
        }
    }

    #region Mouse

    public int GetOrder()
    {
        // One above the sortable part's order, so an Order of 5 gives 6; without a sortable part
        // the result is 1.
        return _SortablePart != null ? _SortablePart.Order + 1 : 1;
    }

    public void MouseOver()
    {
        if (Hidden || CurrentState == null)
        {
            return;
        }
        if (!_MouseIsOver)
        {
            _MouseIsOver = true;
            ShowTooltips();
        }
        // A left-button press in this frame hides the tooltip and passes the click to the current
        // state; the tooltip shows again only after MouseOut and a new hover.
        if (Input.GetMouseButtonDown(0))
        {
            Level.Instance.ContextMenu.HideTooltip();
            CurrentState.OnCollidersMouseDown();
        }
    }

    public void MouseOut()
    {
        _MouseIsOver = false;
        Level.Instance.ContextMenu.HideTooltip();
    }

    // Hovering shows what the object is producing, or signals its tasks that have a cloud tooltip.
    private void ShowTooltips()
    {
        StateProducingDrops producing = CurrentState as StateProducingDrops;
        // A producing state wins: it shows its production and returns before any task signals are
        // sent.
        if (producing != null)
        {
            List<IResource> resources = new List<IResource>();
            List<int> counts = new List<int>();
            foreach (DropToProduce drop in producing.GetDropsToProduce())
            {
                resources.Add(drop.DropPrefab.GetComponent<IResource>());
                counts.Add(drop.GetDropCount());
            }
            Level.Instance.ContextMenu.ShowTooltipProduce(_LevelObjectType, resources, counts);
            return;
        }
        foreach (Task task in CurrentState.Tasks)
        {
            Level.Instance.ContextMenu.ShowSignalForTask(task, this);
        }
    }

    #endregion

    #region Path blocking

    public bool IsPathBlocked()
    {
        return _PathBlocked;
    }

    // Blocked when no road leads from the road's start to this object.
    public void UpdatePathBlocked()
    {
        if (Level.Instance == null || Level.Instance.Road == null)
        {
            // Without a level or a road, the cached flag is left as it was.
            return;
        }
        // Working point 0 is used, and with no working points that falls back to the object's own
        // position. The event is dispatched only when the result flips.
        bool blocked = !Level.Instance.Road.HasPathFromStart(GetWorkingPointInWorldSpace(0), false);
        if (blocked != _PathBlocked)
        {
            _PathBlocked = blocked;
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectBlockChanged, this));
        }
    }

    private void OnPathblockersChanged(GameEvent gameEvent)
    {
        UpdatePathBlocked();
    }

    #endregion

    #region Drops

    public List<DropToProduce> GetProducingDrops()
    {
        // Finds the producing state whether or not it is current; the result is null when there is
        // none or it was removed.
        StateProducingDrops producing = GetStateComponentByType<StateProducingDrops>();
        return producing != null ? producing.GetDropsToProduce() : null;
    }

    // The drops of the producing state that the task's target state leads to.
    public List<DropToProduce> GetTaskDrops(Task task)
    {
        // Follows the first next state of each own state, starting from the task's target, until a
        // producing state turns up. A next state on another prefab, or a missing one, ends the
        // walk with an empty list. The number of steps is capped at the number of state
        // components, so a loop ends: if A leads to B and B leads back to A, the walk returns
        // empty.
        LevelObjectState state = GetStateComponentByName(task.TargetStateDescription.GetStateName());
        int statesCount = GetComponents<LevelObjectState>().Length;
        for (int i = 0; state != null && i < statesCount; i++)
        {
            if (state is StateProducingDrops)
            {
                return (state as StateProducingDrops).GetDropsToProduce();
            }
            ExtendedStateDescription next = state.GetNextState();
            state = next != null && next.IsOwnState() ? GetStateComponentByName(next.GetStateName()) : null;
        }
        return new List<DropToProduce>();
    }

    #endregion

    #region Working points

    public WorkingPoint GetNearestWorkingPoint(LevelObject worker, string workerState)
    {
        int index = GetNearestWorkingPointIndex(worker, workerState);
        return index < 0 ? null : GetWorkingPointInWorldSpace(index);
    }

    public WorkingPoint GetNearestWorkingPointForOccupying(LevelObject worker, string workerState)
    {
        int index = GetNearestWorkingPointIndex(worker, workerState);
        if (index < 0)
        {
            return null;
        }
        // Marks the stored point, not the returned copy; FreeWorkingPoints clears every mark.
        _WorkingPoints[index].Occupied = true;
        return GetWorkingPointInWorldSpace(index);
    }

    // An object without working points is reached at its own position.
    public WorkingPoint GetWorkingPointInWorldSpace(int index)
    {
        // Any index past the end of the list, not only on an empty list, gives an unoccupied,
        // unblocked point at the object's position. Each call returns a new WorkingPoint.
        if (index >= _WorkingPoints.Count)
        {
            return new WorkingPoint(transform.position, 1, false, false);
        }
        WorkingPoint point = _WorkingPoints[index];
        WorkingPoint result = new WorkingPoint(transform.position + point.Position, 1, point.Occupied, point.Blocked);
        result.WorkerDirection = point.WorkerDirection;
        return result;
    }

    public void InheritWorkingPoints(LevelObject other)
    {
        // Copies occupancy pairwise up to the shorter list: with three points here and two on the
        // other object, points 0 and 1 are copied and point 2 keeps its own flag.
        for (int i = 0; i < _WorkingPoints.Count && i < other._WorkingPoints.Count; i++)
        {
            _WorkingPoints[i].Occupied = other._WorkingPoints[i].Occupied;
        }
    }

    public void FreeWorkingPoints()
    {
        foreach (WorkingPoint point in _WorkingPoints)
        {
            point.Occupied = false;
        }
    }

    private int GetNearestWorkingPointIndex(LevelObject worker, string workerState)
    {
        // Blocked is recomputed on each copy and never stored. A strict less-than keeps the lower
        // index on a tie. With no points, or none that qualify, the result is -1, so
        // GetNearestWorkingPoint returns null despite the fallback for an empty list.
        int nearest = -1;
        float distance = float.MaxValue;
        for (int i = 0; i < _WorkingPoints.Count; i++)
        {
            WorkingPoint point = GetWorkingPointInWorldSpace(i);
            point.Blocked = Level.Instance.Road.HasBlockerNear(point);
            if (point.Occupied || point.Blocked || !_WorkingPoints[i].IsLevelObjectAllowed(worker, workerState))
            {
                continue;
            }
            float pointDistance = Level.Instance.Road.GetDistance(worker.transform.position, point);
            if (pointDistance < distance)
            {
                distance = pointDistance;
                nearest = i;
            }
        }
        return nearest;
    }

    #endregion

    public void ShowTaskMark(bool show)
    {
        if (_TaskMark != null)
        {
            _TaskMark.SetActive(show);
        }
    }

    // Dust rises over the object for the time of the work.
    public void ShowDust(float time)
    {
        if (_Dust != null)
        {
            _Dust.SetActive(true);
            // Any earlier pending hide is stopped, so the latest call sets the time: ShowDust(5)
            // followed one second later by ShowDust(1) hides the dust at the two-second mark.
            if (_DustCoroutine != null)
            {
                StopCoroutine(_DustCoroutine);
            }
            _DustCoroutine = StartCoroutine(HideDustAfter(time));
        }
    }

    public void HideDust()
    {
        if (_Dust != null)
        {
            _Dust.SetActive(false);
        }
    }

    private System.Collections.IEnumerator HideDustAfter(float time)
    {
        yield return new WaitForSeconds(time);
        HideDust();
    }
}
