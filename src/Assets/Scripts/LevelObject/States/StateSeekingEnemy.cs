/*
 * Running state that wanders at random and, each frame it has no target, searches for a level
 * object matching one of PossibleTargets within LineOfSightRadius, then runs to that object's
 * working point. On arriving near the point it hands the target to the next state when that is a
 * DamagingState, then moves on. Otherwise it drops the target and starts seeking again. The
 * next-state component is resolved once in Awake and used for restricting bonuses and working
 * points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StateSeekingEnemy : WorkerRunningState
{
    // Дальность "радиуса обрнаружения".
    [SerializeField]
    private float LineOfSightRadius = 0;
    [SerializeField]
    private List<PossibleStatesTransitionDescription> PossibleTargets;

    private LevelObject _TargetObject;
    private Coroutine _SeekingCoroutine;
    private LevelObjectState _NextState;

    private HashSet<LevelObject> _levelObjects;
    private HashSet<RestrictStateBonus> _activeBonuses;

    public override void Awake()
    {
        base.Awake();
        _NextState = _LevelObject.GetStateComponentByName(GetNextState().GetStateName());
    }
    public override void OnEnable()
    {
        base.OnEnable();
        _TargetObject = null;
        _SeekingCoroutine = StartCoroutine(StartSeeking());
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (_TargetObject != null)
        {
            _TargetObject.FreeWorkingPoints();
        }
        StopCoroutine(_SeekingCoroutine);
    }

    /// <summary>
    /// Target search runs before base movement each frame, and only while no target is held.
    /// </summary>
    public override void Update()
    {
        if (_TargetObject == null)
        {
            FindTarget();
        }
        base.Update();
    }

    /// <summary>
    /// The base call first fires and clears the running handlers and the path. Arrival counts only
    /// within Road.NearestPointDistance of the target's nearest working point.
    /// </summary>
    protected override void WayComplete()
    {
        base.WayComplete();
        if (_TargetObject != null)
        {
            _TargetObject.FreeWorkingPoints();
        }
        if (_TargetObject != null && Vector3.Distance(transform.position, _TargetObject.GetNearestWorkingPoint(LevelObject, GetNextState().GetStateName()).Position) < Road.NearestPointDistance)
        {
            var affectedTargets = new List<PossibleStatesTransitionDescription>();
            foreach (var possibleTarget in PossibleTargets)
            {
                if (possibleTarget.IsLevelObjectAffected(_TargetObject))
                {
                    affectedTargets.Add(new PossibleStatesTransitionDescription(possibleTarget, _TargetObject));
                    break;
                }
            }
            if (_NextState is DamagingState)
            {
                (_NextState as DamagingState).SetTarget(_TargetObject);
            }

            GotoNextState();
        }
        else
        {
            _TargetObject = null;
            _SeekingCoroutine = StartCoroutine(StartSeeking());
        }
    }

    /// <summary>
    /// Алгоритм бицезрения.
    /// </summary>
    private IEnumerator StartSeeking()
    {
        // Random wandering starts only after a 0.2-second delay, and only if the state is still
        // enabled, unblocked and without a target. Prefabs for every possible target are preloaded
        // either way.
        yield return new WaitForSeconds(0.2f);
        if (isActiveAndEnabled && !_LevelObject.IsPathBlocked() && _TargetObject == null)
        {
            while (!RunToRandomPoint())
            {
                RunToRandomPoint();
            }
        }
        
        //Предзагрузка всех обьектов, исходя из того, что нас может ждать.
        foreach (var possibleTarget in PossibleTargets)
        {
            possibleTarget.CheckForCache();
        }
    }

    private void FindTarget()
    {
        if (_levelObjects == null)
        {
            _levelObjects = new HashSet<LevelObject>();
        }
        if (_activeBonuses == null)
        {
            _activeBonuses = new HashSet<RestrictStateBonus>();
        }
        // Any active RestrictStateBonus for the next state's name clears the target and skips the
        // search for this frame.
        Level.Instance.GetActiveBonuses<RestrictStateBonus>(LevelObject, ref _activeBonuses, _NextState.StateName);
        if (_activeBonuses.Count > 0)
        {
            _TargetObject = null;
            return;
        }
        foreach (var target in PossibleTargets)
        {
            Level.Instance.GetLevelObjectsOfType(target.GetAffectedObjectType(), ref _levelObjects);

            // The reused set is refilled for each description and then narrowed to objects whose
            // type and state match.
            _levelObjects.RemoveWhere(levelObject => !target.IsLevelObjectAffected(levelObject));
            
            // Targets are taken only when matches exceed MinimumNotAffectedCount; e.g. a minimum
            // of 1 needs at least two matching objects.
            if (_levelObjects.Count > target.MinimumNotAffectedCount)
            {
                foreach (var levelObject in _levelObjects)
                {
                    if (!levelObject.IsPathBlocked())
                    {
                        var workingPoint = levelObject.GetNearestWorkingPoint(LevelObject, GetNextState().GetStateName());
                        if (workingPoint != null)
                        {
                            // Distance comes from Road.GetDistance to the nearest working point
                            // and is compared with LineOfSightRadius.
                            float levelObjectDistance = Level.Instance.Road.GetDistance(transform.position, levelObject.GetNearestWorkingPoint(LevelObject, _NextState.StateName));
                            if (levelObjectDistance <= LineOfSightRadius)
                            {
                                // A previous target's working points are freed before switching. A
                                // DamagingState next state uses the overload that occupies a point
                                // for its state name; other states run to the found point. The
                                // first qualifying object ends the search.
                                if (_TargetObject != null)
                                {
                                    _TargetObject.FreeWorkingPoints();
                                }
                                _TargetObject = levelObject;
                                if (_NextState is DamagingState)
                                {
                                    RunTo(_TargetObject, _NextState.StateName);
                                }
                                else
                                {
                                    RunTo(workingPoint);
                                }
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
